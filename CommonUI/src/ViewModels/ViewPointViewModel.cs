/*
 * Shows an employee's point summary, one row per point rule, and opens the detail page for a
 * tapped row. When IsEmployee is true, InitData builds the employee from App.Context.Profile.
 * Otherwise the employee arrives through SelectedEmployeeItem, whose setter starts LoadData.
 * InitData then requests GetPointSummary, stripes the rows, builds each cPointRuleDesc, publishes
 * PointList and sets HasRecords. Tapping a row pushes ViewPointDetailsView with the current
 * employee and that row's rule. EmployeeFocusAction pops this page after half a second.
 */
using FenteRio.Data;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.Base;
using FenteRio.Data.Models.EmployeeModel;
using FenteRio.Data.Models.PointModel;
using FenteRio.Data.Models.WebApiModel;
using PortableResources.Resources;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using CommonUI.Views;
using Xamarin.Forms;
using Point = FenteRio.Data.Models.PointModel.Point;

namespace CommonUI.ViewModels
{
    public class ViewPointViewModel : BaseViewModel
    {
        private Employee _selectedEmployeeItem;
        private ObservableCollection<Point> _PointList;
        /// <summary>
        /// Holds the last tapped row. NavigateToDetail resets it to null, so tapping the same row
        /// again still counts as a change.
        /// </summary>
        private Point _selectedRecord;

        #region Command Handler

        public ICommand EmployeeFocusAction { get; protected set; }
        public ICommand OnTapCommand { get; protected set; }

        #endregion

        #region Constructor

        public ViewPointViewModel(INavigation navigation)
            : base()
        {
            try
            {
                this.CheckNetworkStatus();
                _navigation = navigation;

                this.isIOS = Device.OnPlatform<bool>(true, false, true);

                // Runs EmployeeFocus, which pops this page after a delay.
                EmployeeFocusAction = new Command(() =>
                {
                    EmployeeFocus();
                });

                OnTapCommand = new Command(() =>
                {
                    // The sender type is part of the message key, so subscribers must register for
                    // ViewPointViewModel.
                    MessagingCenter.Send<ViewPointViewModel>(this, "Hamburger");
                });
            }
            catch (Exception ex)
            {
                this.DisplayError(AppResources.UnexpectedErrorMsg);
                this.PostError(ex);
            }
        }

        #endregion

        #region InitData

        private async Task InitData()
        {
            try
            {
                if (_terminatePage)
                    return;

                // Assigning through the property is safe here. The setter reloads only when
                // IsEmployee is false, so this path does not call LoadData again.
                if (IsEmployee)
                {
                    String EmployeeDisplay = "";
                    // With cLogin "u01" and cName "Sample", a setting of 0 gives "[u01] Sample"
                    // and any other value gives "Sample [u01]".
                    if (App.Context.Settings.nEmployeeDisplayEnum == 0)
                    {
                        EmployeeDisplay = "[" + App.Context.Profile.Employee.cLogin + "] " + App.Context.Profile.Employee.cName;
                    }
                    else
                    {
                        EmployeeDisplay = App.Context.Profile.Employee.cName + " [" + App.Context.Profile.Employee.cLogin + "]";
                    }

                    // A new Employee is built on each load, so the setter's reference comparison
                    // always sees a change.
                    SelectedEmployeeItem = new Employee() { iSeq = App.Context.Profile.Employee.iSeq, cEmployeeDisplayText = EmployeeDisplay };
                }
                else
                {
                    // Waits, one second per try, for up to HttpClientTimeout tries while an
                    // employee-list fetch is in progress. Then it reads the local list before the
                    // summary request.
                    for (int i = 0; i < App.Context.HttpClientTimeout; i++)
                    {
                        if (App.Context.GetEmployeeListWait)
                            await Task.Delay(1000);
                        else
                            break;
                    }

                    await App.Context.GetEmployeeListFromLocal(EmployeeKeyType.cEmployeeName);
                }

                ObservableCollection<Point> tmpPointList = new ObservableCollection<Point>();

                // Needs _selectedEmployeeItem to be set already. If it is null, this throws and
                // the catch reports an unexpected error.
                DataResponseList<Point> response = await App.Context.GetPointSummary<Point>(_selectedEmployeeItem.iSeq);

                if (response._errorCode == ErrorCodes.None)
                    tmpPointList = response.DataList;
                else
                {
                    // Returns before PointList is replaced. Because LoadData already cleared the
                    // old collection, the page shows no rows.
                    this.DisplayError(response._errorCode);
                    return;
                }

                for (int i = 0; i < tmpPointList.Count; i++)
                {
                    if ((i % 2) == 1)
                    {
                        // Odd indexes get AlternateRowColor and even ones get RegularRowColor. The
                        // colour is stored as hex text.
                        tmpPointList[i].cRowColor = ((Color)App.MergedDictionary["AlternateRowColor"]).ToHex();
                    }
                    else
                    {
                        tmpPointList[i].cRowColor = ((Color)App.MergedDictionary["RegularRowColor"]).ToHex();
                    }

                    // Both parts are trimmed before joining. For example, cPointRule "R1 " with
                    // cDescription " Late" gives "R1[Late]". A null in either field throws and is
                    // caught below.
                    tmpPointList[i].cPointRuleDesc = tmpPointList[i].cPointRule.Trim() + "[" + tmpPointList[i].cDescription.Trim() + "]";
                }

                PointList = tmpPointList;

                // HasRecords starts true, so an empty-state view bound to it stays hidden until a
                // load finds no rows.
                if (PointList.Count > 0)
                {
                    HasRecords = true;
                }
                else
                {
                    HasRecords = false;
                }

            }
            catch (Exception ex)
            {
                this.DisplayError(AppResources.UnexpectedErrorMsg);
                this.PostError(ex);
            }
        }

        #endregion

        #region LoadData

        /// <summary>
        /// Clears the old rows first so they are not shown during the reload. IsBusy is reset after
        /// InitData, which catches its own exceptions.
        /// </summary>
        public async void LoadData()
        {
            if (PointList != null)
                PointList.Clear();

            this.IsBusy = true;
            await InitData();
            this.IsBusy = false;
        }

        #endregion

        /// <summary>
        /// async void, so the caller continues at once. The 500 ms pause comes before the page is
        /// popped.
        /// </summary>
        private async void PutTaskDelay()
        {
            await Task.Delay(500);
            await _navigation.PopAsync();
        }

        #region Events

        public async void EmployeeFocus()
        {
            PutTaskDelay();
        }

        #endregion

        #region Properties

        public Employee SelectedEmployeeItem
        {
            get { return _selectedEmployeeItem; }
            set
            {
                try
                {
                    // Ignores null and the current employee. A new employee triggers a reload only
                    // when IsEmployee is false. The change notification is raised in every case.
                    if (value != null && _selectedEmployeeItem != value)
                    {
                        _selectedEmployeeItem = value;

                        if (!IsEmployee)
                            LoadData();
                    }

                    OnPropertyChanged("SelectedEmployeeItem");
                }
                catch (Exception ex)
                {
                    this.DisplayError(AppResources.UnexpectedErrorMsg);
                    this.PostError(ex);
                }
            }
        }

        public ObservableCollection<Point> PointList
        {
            get { return _PointList; }
            set
            {
                _PointList = value;
                OnPropertyChanged("PointList");
            }
        }

        public Point SelectedRecord
        {
            get { return _selectedRecord; }
            set
            {
                try
                {
                    // Only a new, non-null row opens the detail page. No change notification is
                    // raised for this property.
                    if (_selectedRecord != value && value != null)
                    {
                        _selectedRecord = value;
                        NavigateToDetail(_selectedRecord);
                    }
                }
                catch (Exception ex)
                {
                    this.DisplayError(AppResources.UnexpectedErrorMsg);
                    this.PostError(ex);
                }
            }
        }

        /// <summary>
        /// Starts true so the page does not show the empty state before the first load.
        /// </summary>
        private bool _hasRecords = true;
        public bool HasRecords
        {
            get { return _hasRecords; }
            set
            {
                _hasRecords = value;
                OnPropertyChanged("HasRecords");
            }
        }

        #endregion

        #region Navigation

        private async void NavigateToDetail(Point pSelectedRecord)
        {
            try
            {
                // The employee and the row's rule code are the two values the detail page needs
                // for its own request.
                await _navigation.PushAsync(new ViewPointDetailsView(_selectedEmployeeItem, pSelectedRecord.cPointRule));

                // Reset after the push finishes, so the same row can be opened again later.
                _selectedRecord = null;
            }
            catch (Exception ex)
            {
                this.DisplayError(AppResources.UnexpectedErrorMsg);
                this.PostError(ex);
            }
        }

        #endregion

        #region IOS Property
        private bool _isIOS;

        public bool isIOS
        {
            get
            {
                return _isIOS;
            }
            set
            {
                _isIOS = value;
                OnPropertyChanged("isIOS");
            }
        }
        #endregion

        #region MenuTitle
        private String _MenuTitle;

        public String MenuTitle
        {
            get { return _MenuTitle; }
            set
            {
                _MenuTitle = value;
                OnPropertyChanged("MenuTitle");
            }
        }
        #endregion

    }
}
