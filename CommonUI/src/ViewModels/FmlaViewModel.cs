/*
 * Loads FMLA case summaries through App.Context, sorts and groups them by employee full name, and
 * gives each row an alternating background colour within its group. The result is exposed as
 * EmployeesGrouped for binding. InitData does the fetch and grouping; LoadData wraps it so
 * property setters can start it without awaiting. Selecting a record with a positive case id
 * pushes an FmlaDetailView. Changing StartDate or EndDate starts a reload, and OnTapCommand sends
 * a "Hamburger" message.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using CommonUI.Views;
using PortableResources;
using FenteRio.Data.Models.WebApiModel;
using FenteRio.Data.Enumerations;
using FenteRio.DataAccess.Helpers;
using FenteRio.Data.Models.FMLAModel;
using FenteRio.DataAccess.Helpers;


namespace CommonUI.ViewModels
{
    using Resources = PortableResources.Resources;

    public class FmlaViewModel : BaseViewModel
    {
        #region "Variable declaration"
        private int _IEMPSEQ;
        private string _CEMPID;

        /// <summary>
        /// Holds a deferred LINQ query, so it runs again when EmployeesGrouped is built. The row
        /// colours survive that second run because they are set on the summary objects, not on the
        /// groupings.
        /// </summary>
        public IEnumerable<Grouping<string, FMLACasesSummary>> sorted;
        private FMLACasesSummary _selectedRecord;
        private ObservableCollection<FMLACasesSummary> _fmlaSummary;
        private DateTime _startDate;
        private DateTime _endDate;
        private ObservableCollection<Grouping<string, FMLACasesSummary>> _EmployeesGrouped;
        private bool _isIOS;
        private string _MenuTitle;
        #endregion


        #region "Constructor"
        public FmlaViewModel(INavigation navigation, int pIEMPSEQ, string pCEMPID, PayPeriod pSelectedPeriod)
        {
            try
            {
                // Device.OnPlatform takes the iOS, Android and Windows Phone values in that order,
                // so this is true on iOS and Windows Phone and false on Android.
                this.isIOS = Device.OnPlatform<bool>(true, false, true);
                this.CheckNetworkStatus();

                _navigation = navigation;
                _IEMPSEQ = pIEMPSEQ;
                _CEMPID = pCEMPID;
                // Today minus one month plus one day, so the default window covers one month
                // ending today.
                _startDate = DateTime.Today.AddMonths(-1).AddDays(1);
                _endDate = DateTime.Today;

                OnTapCommand = new Command(() =>
                {
                    MessagingCenter.Send(this, "Hamburger");
                });
            }
            catch (Exception ex)
            {
                // Errors are shown and posted rather than rethrown, so the view model is still
                // created with whatever fields were set before the failure.
                this.DisplayError(Resources.AppResources.UnexpectedErrorMsg);
                this.PostError(ex);
            }        
        }

        #endregion

        #region "Methods"
        public async Task InitData()
        {
            try
            {
                this.isIOS = Device.OnPlatform<bool>(true, false, true);
                IsBusy = true;

                //First get the data from the endpoint
                DataResponseList<FMLACasesSummary> responseResult = await App.Context.GetFMLACasesSummary<FMLACasesSummary>();
                if (responseResult._errorCode == ErrorCodes.Succesful)
                {
                    FmlaSummary = responseResult.DataList;
                }
                else
                {
                    // On a failed call an empty collection is used instead of leaving the old or
                    // null list, so the grouping below yields no groups rather than failing.
                    FmlaSummary = new ObservableCollection<FMLACasesSummary>();
                    DisplayError(responseResult._errorCode);
                }

                // Sorting by cFullName before grouping puts the groups in name order, one group
                // per distinct name.
                sorted = from FMLASummary in _fmlaSummary
                         orderby FMLASummary.cFullName
                         group FMLASummary by FMLASummary.cFullName into EmployeeGroup
                         select new Grouping<string, FMLACasesSummary>(EmployeeGroup.Key,
                                                        EmployeeGroup);
                foreach (var Emp in sorted)
                {
                    // The counter restarts for each employee, so rows 1 and 3 of every group get
                    // AlternateRowColor and rows 2 and 4 get RegularRowColor.
                    var count = 0;
                    foreach (var item in Emp.GroupItems)
                    {
                        count += 1;
                        if ((count % 2) == 1)
                        {
                            // The resource value is cast to Color and stored as a hex string on
                            // the item.
                            item.rowColor = ((Color)App.MergedDictionary["AlternateRowColor"]).ToHex();
                        }
                        else
                        {
                            item.rowColor = ((Color)App.MergedDictionary["RegularRowColor"]).ToHex();
                        }
                    }
                }
                // Assigning a new collection through the property raises PropertyChanged once for
                // the whole list.
                EmployeesGrouped = new ObservableCollection<Grouping<string, FMLACasesSummary>>(sorted);

                IsBusy = false;
            }
            catch (System.Exception ex)
            {
                this.DisplayError(Resources.AppResources.UnexpectedErrorMsg);
                this.PostError(ex);
            }
        }

        /// <summary>
        /// Being async void, callers return at the first await and cannot observe completion.
        /// Exceptions from the fetch are already caught inside InitData.
        /// </summary>
        public async void LoadData()
        {
            IsBusy = true;
            await InitData();
            IsBusy = false;
        }
        #endregion

        #region "FMLA Summary List"
        public FMLACasesSummary SelectedRecord
        {
            get { return _selectedRecord; }
            set
            {
                // Null and a repeat of the current record are ignored, so clearing the selection
                // never triggers navigation.
                if (_selectedRecord != value && value != null)
                {
                    _selectedRecord = value;
                    NavigateToFmlaViewDetail(_selectedRecord);                 
                }
            }
        }

        private async void NavigateToFmlaViewDetail(FMLACasesSummary pSelectedRecord)
        {
            try
            {
                String ltitle = pSelectedRecord.cFullName;
                // A null case id counts as 0, so records without a positive id are not opened,
                // though the selection is still cleared below.
                if ((pSelectedRecord.iCaseID ?? 0) > 0)
                {
                    await _navigation.PushAsync(new FmlaDetailView(pSelectedRecord) { Title = ltitle });
                }
                // Writing the field directly skips the setter, so no navigation runs here and the
                // same record can open again on the next tap.
                _selectedRecord = null;
            }
            catch (Exception ex)
            {
                this.DisplayError(Resources.AppResources.UnexpectedErrorMsg);
                this.PostError(ex);
            }  
        }
        #endregion


        #region "Commands"


        public ICommand AddExpenseAction { protected set; get; }
        public ICommand FilterDate { get; protected set; }
        #endregion


        #region "Properties"

        public ObservableCollection<FMLACasesSummary> FmlaSummary
        {
            get { return _fmlaSummary; }
            set
            {
                _fmlaSummary = value;
                OnPropertyChanged("FmlaSummary");
            }
        }
        public DateTime StartDate
        {
            get { return _startDate; }
            set
            {
                // Reloads only on a real change. LoadData is started before PropertyChanged is
                // raised and returns at its first await.
                if (_startDate != value)
                {
                    _startDate = value;
                    LoadData();
                    OnPropertyChanged("StartDate");
                }
            }
        }

        public DateTime EndDate
        {
            get { return _endDate; }
            set
            {
                if (_endDate != value)
                {
                    _endDate = value;
                    LoadData();
                    OnPropertyChanged("EndDate");
                }
            }
        }

        public ObservableCollection<Grouping<string, FMLACasesSummary>> EmployeesGrouped 
        {
            get { return _EmployeesGrouped; }
            set
            {
                _EmployeesGrouped = value;
                OnPropertyChanged("EmployeesGrouped");
            }
        }

        public bool isIOS
        {
            get { return _isIOS; }
            set
            {
                _isIOS = value;
                OnPropertyChanged("isIOS");
            }
        }

        public string MenuTitle
        {
            get { return _MenuTitle; }
            set
            {
                _MenuTitle = value;
                OnPropertyChanged("MenuTitle");
            }
        }

        //To hamburger menu
        public ICommand OnTapCommand { protected set; get; }

        #endregion
    }
}
