/*
 * Drives a paged, searchable employee directory list. The constructor wires the filter view
 * model's FilterClicked event and builds the commands for loading more rows, opening the filter
 * page and clearing the filter. LoadData starts over from page one and LoadMoreData appends the
 * next page; both go through GetData. GetData reads the company directory display settings,
 * derives the page number from the rows already held, fetches that page for the current search
 * text and builds each row's info line. Changing SearchText triggers LoadData, and IsBusy with
 * AllowLoadMoreData decide when LoadMoreCommand may fetch.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using CommonUI.Views;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.EmployeeModel;
using FenteRio.Data.Models.WebApiModel;
using Xamarin.Forms;

namespace CommonUI.ViewModels
{
    public class EmployeeDirectoryViewModel : BaseViewModel
    {
        /// <summary>
        /// The same instance is handed to the filter page in FilterAction, so whatever is picked
        /// there is read back in _filterViewModel_FilterClicked.
        /// </summary>
        public EmployeeDirectoryFilterViewModel _filterViewModel;

        ObservableCollection<EmployeeHRProfile> _employeeList;
        Employee _selectedEmployee;

        string _MenuTitle;

        private bool _showPicture;
        private bool _showJobTitle;
        private bool _showLocation;
        private bool _showEmployeeInfo;

        /// <summary>
        /// Used both as the requested page size and as the divisor that turns the current row count
        /// into the next page number.
        /// </summary>
        private int PageSize = 15;
        /// <summary>
        /// Recomputed after every successful fetch; while false, LoadMoreCommand does nothing.
        /// </summary>
        private bool AllowLoadMoreData = true;

        private bool _hasFilter;
        private string _filterString;

        private string _searchText = "";

        public EmployeeDirectoryViewModel(INavigation navigation)
        {
            try
            {
                _navigation = navigation;

                // Init employee filter
                this._filterViewModel = new EmployeeDirectoryFilterViewModel(this._navigation);
                // Subscribed once here, so every filter confirmation updates HasFilter and
                // FilterString through the handler below.
                this._filterViewModel.FilterClicked += this._filterViewModel_FilterClicked;

                this.HasFilter = false;

                if (App.Context.CurrentProfileType == ProfileType.Company)
                {
                    ShowBackButton = true;
                }
                else
                {
                    ShowBackButton = false;
                }

                // The IsBusy check keeps a second page request from starting while GetData is
                // still awaiting one, since GetData sets IsBusy for the whole fetch.
                LoadMoreCommand = new Command(() =>
                {
                    if (AllowLoadMoreData && !IsBusy)
                    {
                        LoadMoreData();
                    }
                });

                this.FilterAction = new Command(async () =>
                {
                    await this._navigation.PushAsync(new EmployeeDirectoryFilterView(_filterViewModel)
                    {
                        Title = PortableResources.Resources.AppResources.FilterDirectory
                    });
                });

                // Resets only the filter display state and the selected value; the loaded list is
                // not refetched here.
                this.ClearAction = new Command(() =>
                {
                    this.HasFilter = false;
                    this.FilterString = "";
                    this._filterViewModel.SelectedSearchValue = null;
                });
            }
            catch (Exception ex)
            {
                this.DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                this.PostError(ex);
            }
        }

        /// <summary>
        /// A selected value whose ID is 0 counts the same as no selection, so the filter banner is
        /// hidden in both cases.
        /// </summary>
        private void _filterViewModel_FilterClicked(object sender, EventArgs e)
        {
            if (this._filterViewModel.SelectedSearchValue != null)
            {
                if (this._filterViewModel.SelectedSearchValue.ID == 0)
                {
                    this.HasFilter = false;
                    this.FilterString = "";
                }
                else
                {
                    this.HasFilter = true;
                    // Shows the chosen category and value joined by " - ", for example "Department
                    // - Sales".
                    this.FilterString = this._filterViewModel.SelectedSearchBy.Description + " - " + this._filterViewModel.SelectedSearchValue.Description;
                }
            }
            else
            {
                this.HasFilter = false;
                this.FilterString = "";
            }

        }

        /// <summary>
        /// Declared async void, so callers cannot await it; every exception is caught and reported
        /// here instead of escaping.
        /// </summary>
        public async void LoadData()
        {
            try
            {
                if ( _terminatePage )
                {
                    // Synch got executed before page was fully loaded. Stop Current function immediately
                    return;
                }
                AutoPostOfflinePunches();

                // A fresh empty collection is assigned before the fetch, so the bound list empties
                // at once while the first page loads.
                EmployeeList = new ObservableCollection<EmployeeHRProfile>();

                await GetData( true );
            }
            catch (Exception ex)
            {
                this.DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                this.PostError(ex);
            }
        }

        /// <summary>
        /// Appends the next page to EmployeeList without clearing it, relying on GetData to work
        /// out which page comes next.
        /// </summary>
        public async void LoadMoreData()
        {
            try
            {
                if (_terminatePage)
                {
                    // Synch got executed before page was fully loaded. Stop Current function immediately
                    return;
                }

                await GetData(false);
            }
            catch (Exception ex)
            {
                // IsBusy is cleared here because a throwing GetData never reaches its own reset,
                // and LoadMoreCommand would otherwise stay blocked.
                IsBusy = false;
                this.DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                this.PostError(ex);
            }
        }

        public string SearchText
        {
            get { return _searchText; }
            set
            {
                // Only a real change reloads, and each change starts a new first-page load even if
                // an earlier one is still running.
                if (_searchText != value)
                {
                    _searchText = value;
                    OnPropertyChanged("SearchText");
                    LoadData();
                }
            }
        }

        public async Task GetData(bool pFirstTime)
        {
            // Snapshot of the search text at request time, compared again after the await to spot
            // a newer search.
            string searchText = SearchText;
            IsBusy = true;
            
            // Display flags start false and only become true once directory settings are
            // available.
            ShowPicture = false;
            ShowEmployeeInfo = false;

            bool showJobTitle = false;
            bool showLocation = false;

            // Missing directory settings are fetched only on a first-page load; if that fetch
            // fails or returns no data, or this is a later page, every display flag stays false.
            if (App.Context.MyCompanyConfig.CompanyDirectory == null)
            {
                if (pFirstTime)
                {
                    var confirmResult = await App.Context.GetMyCompanyConfig();

                    if (confirmResult._errorCode == ErrorCodes.Success && confirmResult.Data != null)
                    {
                        App.Context.MyCompanyConfig = confirmResult.Data;

                        ShowPicture = App.Context.MyCompanyConfig.CompanyDirectory.ShowPicture;
                        ShowEmployeeInfo = App.Context.MyCompanyConfig.CompanyDirectory.ShowJobTitle || App.Context.MyCompanyConfig.CompanyDirectory.ShowLocation;
                        showJobTitle = App.Context.MyCompanyConfig.CompanyDirectory.ShowJobTitle;
                        showLocation = App.Context.MyCompanyConfig.CompanyDirectory.ShowLocation;
                    }
                }
            }
            else
            {
                ShowPicture = App.Context.MyCompanyConfig.CompanyDirectory.ShowPicture;
                ShowEmployeeInfo = App.Context.MyCompanyConfig.CompanyDirectory.ShowJobTitle || App.Context.MyCompanyConfig.CompanyDirectory.ShowLocation;
                showJobTitle = App.Context.MyCompanyConfig.CompanyDirectory.ShowJobTitle;
                showLocation = App.Context.MyCompanyConfig.CompanyDirectory.ShowLocation;
            }

            int _pageNumber = 1;

            if (!pFirstTime)
            {
                // Integer division gives the next page from the rows held: 30 rows with PageSize
                // 15 gives 30 / 15 + 1 = 3.
                _pageNumber = EmployeeList.Count / PageSize + 1;
            }

            DataResponse<PagedResponse<EmployeeHRProfile>> confirmResult2 = await App.Context.GetEmployeeDirectory(_pageNumber, PageSize, searchText);

            // If SearchText changed while waiting, this response belongs to an old search and is
            // dropped, leaving the list to the newer load.
            if (searchText != SearchText)
            {
                return;
            }


            if (confirmResult2._errorCode == ErrorCodes.Success)
            {
                if (pFirstTime)
                {
                    // Makes the first page replace whatever is in the list rather than add to it.
                    this.EmployeeList.Clear();
                }

                foreach (EmployeeHRProfile entry in confirmResult2.Data.PagedList)
                {
                    string firstItem = "";
                    string secondItem = "";

                    string jobTitleText = "";

                    if (entry.cJobTitle != null)
                    {
                        firstItem = entry.cJobTitle.Trim();
                    }

                    if (entry.cLocation != null)
                    {
                        secondItem = entry.cLocation.Trim();
                    }

                    // With both flags set, the trimmed values are joined, so job title "Manager "
                    // and location " Office" give "Manager, Office"; an empty side is left out.
                    if (showJobTitle & showLocation)
                    {
                        if (firstItem != "" && secondItem != "")
                        {
                            jobTitleText = firstItem + ", " + secondItem;
                        }
                        else if (firstItem != "")
                        {
                            jobTitleText = firstItem;
                        }
                        else if (secondItem != "")
                        {
                            jobTitleText = secondItem;
                        }
                    }
                    else if (showJobTitle)
                    {
                        if (firstItem != "")
                        {
                            jobTitleText = firstItem;
                        }
                    }
                    else
                    {
                        // Reached when job titles are off, so the location is used only if its own
                        // flag is set.
                        if (showLocation && secondItem != "")
                        {
                            jobTitleText = secondItem;
                        }
                    }

                    // A new profile is built copying only the listed fields, with the composed
                    // text placed in cEmployeeInfoText.
                    EmployeeList.Add(new EmployeeHRProfile() { cFullName = entry.cFullName, ImageData = entry.ImageData, cEmployeeInfoText = jobTitleText, iSeq = entry.iSeq, cID = entry.cID });

                }

                // Paging stops once the rows held reach the server total: with a total of 32,
                // pages of 15, 15 and 2 bring the count to 32 and disable further loads.
                if (EmployeeList.Count >= confirmResult2.Data.ItemTotal )
                {
                    AllowLoadMoreData = false;
                }
                else
                {
                    AllowLoadMoreData = true;
                }
            }

            // Not reached when the stale-search check returns early or when an exception is thrown
            // above.
            IsBusy = false;



        }

        public ObservableCollection<EmployeeHRProfile> EmployeeList
        {
            get { return _employeeList; }
            set
            {
                _employeeList = value;
                OnPropertyChanged("EmployeeList");
            }
        }

        public Employee SelectedEmployee
        {
            get { return _selectedEmployee; }
            set
            {
                _selectedEmployee = value;
                OnPropertyChanged("SelectedEmployee");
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


        public bool ShowPicture
        {
            get { return _showPicture; }
            set
            {
                _showPicture = value;
                OnPropertyChanged("ShowPicture");
            }
        }

        public bool ShowJobTitle
        {
            get { return _showJobTitle; }
            set
            {
                _showJobTitle = value;
                OnPropertyChanged("ShowJobTitle");
            }
        }

        public bool ShowLocation
        {
            get { return _showLocation; }
            set
            {
                _showLocation = value;
                OnPropertyChanged("ShowLocation");
            }
        }

        public bool ShowEmployeeInfo
        {
            get { return _showEmployeeInfo; }
            set
            {
                _showEmployeeInfo = value;
                OnPropertyChanged("ShowEmployeeInfo");
            }
        }

        public bool HasFilter
        {
            get { return _hasFilter; }
            set
            {
                _hasFilter = value;
                OnPropertyChanged("HasFilter");
            }
        }

        public string FilterString
        {
            get { return _filterString; }
            set
            {
                _filterString = value;
                OnPropertyChanged("FilterString");
            }
        }

        /// <summary>
        /// Bound to the list's load-more trigger; the command built in the constructor applies the
        /// busy and end-of-data checks.
        /// </summary>
        public ICommand LoadMoreCommand { get; set; }

        /// <summary>
        /// Opens the filter page, reusing the shared filter view model.
        /// </summary>
        public ICommand FilterAction { get; protected set; }
        public ICommand ClearAction { get; protected set; }

    }
}
