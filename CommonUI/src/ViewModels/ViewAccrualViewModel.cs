/*
 * Shows the accrual summary for one employee, optionally with forecast rows, and opens the detail
 * page for a tapped row. For an employee profile InitData builds the employee from the logged-in
 * profile; otherwise it waits for the employee list and relies on SelectedEmployeeItem being set
 * from outside. RefreshAccrualList picks the access sequence from the IsEmployee, IsUser and
 * IsClock checks, colors the rows and sets AccrualList and HasRecords. Setting a new
 * SelectedEmployeeItem on a non-employee profile starts LoadData, and toggling IsForecastEnabled
 * fetches again without the full reload.
 */
using CommonUI.Views;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.AccrualModel;
using FenteRio.Data.Models.EmployeeModel;
using PortableResources.Resources;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace CommonUI.ViewModels
{
    public class ViewAccrualViewModel : BaseViewModel
    {
        private Employee _selectedEmployeeItem;
        private ObservableCollection<Accrual> _accrualList;

        private Accrual _selectedRecord;

        private bool _showForecast;
        private bool _isForecastEnabled;

        private bool _isIOS;
        private string _MenuTitle;

        /// <summary>
        /// Starts true so an empty-state display is not shown before the first load completes.
        /// </summary>
        private bool _hasRecords = true;
        #region Initialize

        public ViewAccrualViewModel(INavigation navigation)
        {
            try
            {
				CheckNetworkStatus();

				_navigation = navigation;

                isIOS = Device.OnPlatform<bool>(true, false, true);

                // EmployeeFocus pops this page after half a second, returning to whichever page
                // pushed it.
                EmployeeFocusAction = new Command(() => {
                    EmployeeFocus();
                });
                
                OnTapCommand = new Command(() =>
                {
                    MessagingCenter.Send(this, "Hamburger");
                });
            }
            catch (Exception exc)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(exc);
            }
        }

        private async Task InitData()
        {
            try
            {
                if (_terminatePage)
                    return;

                int count;


                if (IsEmployee)
                {
                    string employeeName = "";
                    // A display setting of 0 gives "[login] name"; any other value gives "name
                    // [login]".
                    if (App.Context.Settings.nEmployeeDisplayEnum == 0)
                    {
                        employeeName = "[" + App.Context.Profile.Employee.cLogin + "] " + App.Context.Profile.Employee.cName;
                    }
                    else
                    {
                        employeeName = App.Context.Profile.Employee.cName + " [" + App.Context.Profile.Employee.cLogin + "]";
                    }

                    // Only iSeq and the display text are filled; RefreshAccrualList reads just
                    // iSeq from this object.
                    SelectedEmployeeItem = new Employee() { iSeq = App.Context.Profile.Employee.iSeq, cEmployeeDisplayText = employeeName };
                }
                else
                {
                    //Check for wait
                    for (int i = 0; i < App.Context.HttpClientTimeout; i++)
                    {
                        // Polls once per second while the employee list is still being fetched,
                        // for at most HttpClientTimeout rounds, then continues regardless.
                        if (App.Context.GetEmployeeListWait == false)
                            break;

                        await Task.Delay(1000);
                    }

                    // The returned list is not stored; the call is awaited so it completes before
                    // the summary is requested.
                    await App.Context.GetEmployeeListFromLocal(EmployeeKeyType.Seq);
                }

                // Uses the current forecast toggle, so a reload keeps whatever the user last
                // chose.
                await RefreshAccrualList(IsForecastEnabled);

                //Get count of forecasted
                count = AccrualList == null ? 0 : AccrualList.Count(x => x.isForecast);
                // Trace: five rows with two marked isForecast give a count of 2 and ShowForecast
                // true; no forecast rows hide it. Only InitData recomputes this flag.
                ShowForecast = (count > 0);

            }
            catch (Exception exc)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(exc);
            }
        }

        private async Task RefreshAccrualList(bool IncludeForecast)
        {
            ObservableCollection<Accrual> accList = new ObservableCollection<Accrual>();

            // The three profile checks are separate ifs, so if more than one holds, the later
            // response replaces the earlier list. Employee profiles use the employee access
            // sequence, users the user access sequence, and clocks pass 0. If none holds, an empty
            // list is assigned and HasRecords becomes false.
            if (IsEmployee)
            {
                var response = await App.Context.GetAccrualSummary<Accrual>(_selectedEmployeeItem.iSeq, App.Context.Access.Employee.iAccessSeq, IncludeForecast);
                if (response._errorCode == ErrorCodes.Sucess)
                    accList = response.DataList;
                else
                {
                    // Returning here leaves AccrualList and HasRecords as they were before this
                    // refresh.
                    DisplayError(response._errorCode);
                    return;
                }
            }

            if (IsUser)
            {
                var response = await App.Context.GetAccrualSummary<Accrual>(_selectedEmployeeItem.iSeq, App.Context.Access.User.iAccessSeq, IncludeForecast);
                if (response._errorCode == ErrorCodes.Sucess)
                    accList = response.DataList;
                else
                {
                    DisplayError(response._errorCode);
                    return;
                }
            }

            if (IsClock)
            {
                var response = await App.Context.GetAccrualSummary<Accrual>(_selectedEmployeeItem.iSeq, 0, IncludeForecast);
                if (response._errorCode == ErrorCodes.Sucess)
                    accList = response.DataList;
                else
                {
                    DisplayError(response._errorCode);
                    return;
                }
            }

            //Set RowColor
            for (int ctr = 0; ctr < accList.Count; ctr++)
            {
                // Same parity rule as the detail view: odd indices get the alternate color.
                if (ctr % 2 == 1)
                    accList[ctr].cRowColor = ((Color)App.MergedDictionary["AlternateRowColor"]).ToHex();
                else
                    accList[ctr].cRowColor = ((Color)App.MergedDictionary["RegularRowColor"]).ToHex();
            }

            AccrualList = accList;
            HasRecords = AccrualList.Count > 0;
        }

        public async void LoadData()
        {
            // Clears the current collection in place so old rows disappear while the new load
            // runs.
            if (AccrualList != null)
                AccrualList.Clear();

            IsBusy = true;
            await InitData();
            IsBusy = false;
        }

        public async void EmployeeFocus()
        {
            // The delay task is started without awaiting, so this method returns at once.
            PutTaskDelay();
        }

        private async void PutTaskDelay()
        {
            await Task.Delay(500);
            await _navigation.PopAsync();
        }

        #endregion

        #region Properties/Functions

        public Employee SelectedEmployeeItem
        {
            get { return this._selectedEmployeeItem; }
            set
            {
                try
                {
                    // Null or the same instance is ignored. Employee profiles assign this property
                    // inside InitData, and the IsEmployee check stops that assignment from
                    // starting another load.
                    if (value != null && this._selectedEmployeeItem != value)
                    {
                        this._selectedEmployeeItem = value;
                        if (!IsEmployee)
                            LoadData();
                    }

                    // The notification is raised even when the value was ignored.
                    OnPropertyChanged("SelectedEmployeeItem");
                }
                catch (Exception exc)
                {
                    DisplayError(AppResources.UnexpectedErrorMsg);
                    PostError(exc);
                }
            }
        }

        public ObservableCollection<Accrual> AccrualList
        {
            get { return this._accrualList; }
            set { this._accrualList = value; OnPropertyChanged("AccrualList"); }
        }

        public Accrual SelectedRecord
        {
            get { return this._selectedRecord; }
            set
            {
                try
                {
                    // Only a new, non-null record navigates; NavigateToDetail clears the field
                    // afterwards so the same row can be tapped again.
                    if (this._selectedRecord != value && value != null)
                    {
                        this._selectedRecord = value;
                        NavigateToDetail(this._selectedRecord);                 
                    }
                }
                catch (Exception exc)
                {
                    DisplayError(AppResources.UnexpectedErrorMsg);
                    PostError(exc);
                }
            }
        }

        public bool HasRecords
        {
            get { return this._hasRecords; }
            set { this._hasRecords = value; OnPropertyChanged("HasRecords"); }
        }

        public bool ShowForecast
        {
            get { return this._showForecast; }
            set { this._showForecast = value; OnPropertyChanged("ShowForecast"); }
        }

        public bool IsForecastEnabled
        {
            get { return this._isForecastEnabled; }
            // The refresh is started without awaiting and does not recompute ShowForecast.
            set { this._isForecastEnabled = value; OnPropertyChanged("IsForecastEnabled"); RefreshAccrualListAndReport(this._isForecastEnabled); }
        }

        private async void RefreshAccrualListAndReport(bool includeForecast)
        {
            try
            {
                await RefreshAccrualList(includeForecast);
            }
            catch (Exception exc)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(exc);
            }
        }


        private async void NavigateToDetail(Accrual pSelectedRecord)
        {
            try
            {
                Accrual rec = pSelectedRecord as Accrual;
                // The detail page is built from the current employee and the tapped row's pay
                // code, which it uses to request its rows.
                await _navigation.PushAsync(new ViewAccrualDetailsView(_selectedEmployeeItem, rec.nPayCode));
                // Reset after the push so that selecting the same record again passes the
                // inequality check in SelectedRecord.
                _selectedRecord = null;
            }
            catch (Exception exc)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(exc);
            }
        }


        public ICommand EmployeeFocusAction { get; protected set; }
        #endregion

        public bool isIOS
        {
            get { return this._isIOS; }
            set { this._isIOS = value; OnPropertyChanged("isIOS"); }
        }

        public string MenuTitle
        {
            get { return this._MenuTitle; }
            set { this._MenuTitle = value; OnPropertyChanged("MenuTitle"); }
        }
        public ICommand OnTapCommand { get; protected set; }
    }

}
