/*
 * Shows a paged list of paychecks, fetched through App.Context.GetPaycheckList in pages of
 * PageSize, and lets the user filter it and open a paycheck's details. It owns one
 * PaycheckFilterViewModel, shared with every filter screen it pushes. Both loading methods build
 * the request filter from that instance's current fields. LoadData restarts at page 1 and replaces
 * the list, while LoadMoreData, triggered by LoadMoreCommand, appends the next page. FilterClicked
 * from the filter view model only rebuilds the HasFilter flag and the FilterString summary.
 */
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models;
using PaycheckModel = FenteRio.Data.Models.PaycheckModel;
using WebApiModel = FenteRio.Data.Models.WebApiModel;
using FenteRio.DataAccess;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace CommonUI.ViewModels
{
    public class PaycheckListViewModel : BaseViewModel
    {
        #region Fields

        /// <summary>
        /// Created once in the constructor and handed to each pushed filter screen, so filter
        /// values persist between visits.
        /// </summary>
        public PaycheckFilterViewModel _filterViewModel;
        private string _MenuTitle;
        private ObservableCollection<PaycheckModel.Paycheck> _paycheckList;
        private PaycheckModel.Paycheck _selectedPaycheck;
        private bool _hasFilter;
        private string _filterString;
        /// <summary>
        /// Rows requested per call; LoadMoreData also uses it to derive the next page number.
        /// </summary>
        private int PageSize = 24;
        /// <summary>
        /// Recomputed after every successful load by comparing the loaded count with the server's
        /// ItemTotal, and checked by LoadMoreCommand.
        /// </summary>
        private bool AllowLoadMoreData = true;

        #endregion Fields


        #region Constructors

        public PaycheckListViewModel(INavigation navigation)
        {
            _navigation = navigation;
            _filterViewModel = new PaycheckFilterViewModel(_navigation);
            _filterViewModel.FilterClicked += _filterViewModel_FilterClicked;

            LoadMoreCommand = new Command(() =>
            {
                // LoadMoreData sets IsBusy to true before its first await, so a second trigger
                // during a fetch sees it and does nothing. Once every row is loaded,
                // AllowLoadMoreData blocks further calls.
                if (AllowLoadMoreData && !IsBusy)
                {
                    LoadMoreData();
                }
            });

            FilterAction = new Command(async () =>
            {
                await _navigation.PushAsync(new Views.PaycheckFilterView(_filterViewModel) {Title = PortableResources.Resources.AppResources.FilterDirectory });
            });

            // Resets the shared filter fields directly and clears the summary, then reloads page 1
            // without opening any paycheck.
            ClearAction = new Command(async () =>
            {
                HasFilter = false;
                FilterString = "";

                _filterViewModel.CheckNum = "";
                _filterViewModel.Amount = "";
                _filterViewModel.CheckFromDate = null;
                _filterViewModel.CheckToDate = null;

                await LoadData(false);
            });
        }

        #endregion Constructors


        #region Event Handlers

        /// <summary>
        /// Rebuilds the summary from scratch on each call, joining each active criterion with ", ".
        /// For example, check number 1001 and amount 50 give "Check #: 1001, Amount: 50". It sets
        /// HasFilter and FilterString only and does not fetch data.
        /// </summary>
        private void _filterViewModel_FilterClicked(object sender, EventArgs e)
        {
            HasFilter = false;
            FilterString = "";

            if (_filterViewModel.CheckNum != "")
            {
                HasFilter = true;
                if (FilterString != "")
                    FilterString += ", ";

                FilterString += "Check #: " + _filterViewModel.CheckNum;
            }

            // An amount of "0" counts as no filter, matching the filter screen, which shows a zero
            // amount as an empty box.
            if (_filterViewModel.Amount != "" && _filterViewModel.Amount != "0")
            {
                HasFilter = true;
                if (FilterString != "")
                    FilterString += ", ";

                FilterString += "Amount: " + _filterViewModel.Amount;
            }

            if (_filterViewModel.CheckFromDate.HasValue)
            {
                HasFilter = true;
                if (FilterString != "")
                    FilterString += ", ";

                // In a .NET custom format string the "/" is replaced by the current culture's date
                // separator.
                FilterString += "From: " + _filterViewModel.CheckFromDate.Value.ToString("MM/dd/yyyy");
            }

            if (_filterViewModel.CheckToDate.HasValue)
            {
                HasFilter = true;
                if (FilterString != "")
                    FilterString += ", ";

                FilterString += "To: " + _filterViewModel.CheckToDate.Value.ToString("MM/dd/yyyy");
            }
        }

        #endregion Event Handlers

        public async Task LoadData(bool OpenLatestPaycheck)
        {
            try
            {
                if (_terminatePage)
                {
                    return;
                }

                // A fresh collection is assigned before the call, so the bound list empties at
                // once and stays empty if the response is not Success.
                PaycheckList = new ObservableCollection<PaycheckModel.Paycheck>();

                IsBusy = true;

                PaycheckModel.PaycheckFilter filter = new PaycheckModel.PaycheckFilter();

                // The filter is rebuilt from the shared view model on every call, so the request
                // reflects the fields as they are at that moment.
                filter.cCheckNum = _filterViewModel.CheckNum.Trim();

                Decimal tempDec = 0;
                // Empty or unparseable amount text is sent as 0, the same value the filter screen
                // displays as an empty box.
                if (Decimal.TryParse(_filterViewModel.Amount.Trim(), out tempDec))
                    filter.nAmount = tempDec;
                else
                    filter.nAmount = 0;

                filter.dCheckFromDate = _filterViewModel.CheckFromDate;
                filter.dCheckToDate = _filterViewModel.CheckToDate;

                WebApiModel.DataResponse<WebApiModel.PagedResponse<PaycheckModel.Paycheck>> paycheckList = await App.Context.GetPaycheckList(
                                                                                                           1,
                                                                                                           PageSize,
                                                                                                           filter);

                if (paycheckList._errorCode == ErrorCodes.Success)
                {
                    PaycheckList.Clear();
                    // Each returned paycheck is copied into a new object carrying only these five
                    // properties.
                    foreach (PaycheckModel.Paycheck paycheck in paycheckList.Data.PagedList)
                    {
                        PaycheckList.Add(new PaycheckModel.Paycheck() { iPaycheckSeq = paycheck.iPaycheckSeq, 
                                                                        iEmployeeSeq = paycheck.iEmployeeSeq,
                                                                        cPaycheckNumber = paycheck.cPaycheckNumber,
                                                                        dPaycheckDate = paycheck.dPaycheckDate,
                                                                        nAmount = paycheck.nAmount
                        });
                    }

                    // Example: with an ItemTotal of 30, the first page of 24 leaves loading
                    // enabled. The next page adds 6 rows, reaching 30, which disables further
                    // loading.
                    if (PaycheckList.Count >= paycheckList.Data.ItemTotal)
                        AllowLoadMoreData = false;
                    else
                        AllowLoadMoreData = true;

                    // When asked, opens the first row of the returned page in server order. The
                    // push is not awaited, so IsBusy is cleared while the navigation is still in
                    // progress.
                    if (OpenLatestPaycheck && PaycheckList.Count > 0)
                    {
                        PaycheckModel.Paycheck paycheck = PaycheckList[0];
                        _navigation.PushAsync(new Views.PaycheckDetailsView(paycheck.iPaycheckSeq) {Title = PortableResources.Resources.AppResources.CheckNum + " " + paycheck.cPaycheckNumber });
                    }
                }
                IsBusy = false;
            }
            catch (Exception e)
            {
                IsBusy = false;
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(e);
            }
        }

        /// <summary>
        /// Declared async void, so callers cannot await it; IsBusy is the only sign that it has
        /// finished. Exceptions are handled by its own catch.
        /// </summary>
        public async void LoadMoreData()
        {
            try
            {
                if (_terminatePage)
                {
                    return;
                }

                IsBusy = true;

                PaycheckModel.PaycheckFilter filter = new PaycheckModel.PaycheckFilter();

                filter.cCheckNum = _filterViewModel.CheckNum.Trim();

                decimal tempDec = 0;
                if (Decimal.TryParse(_filterViewModel.Amount.Trim(), out tempDec))
                    filter.nAmount = tempDec;
                else
                    filter.nAmount = 0;

                filter.dCheckFromDate = _filterViewModel.CheckFromDate;
                filter.dCheckToDate = _filterViewModel.CheckToDate;

                // The next page number comes from the rows already loaded: 24 rows give page 2 and
                // 48 give page 3, with integer division dropping any partial page.
                int pageNum = (PaycheckList.Count / PageSize) + 1;

                WebApiModel.DataResponse<WebApiModel.PagedResponse<PaycheckModel.Paycheck>> paycheckList = await App.Context.GetPaycheckList(pageNum,
                                                                                                           PageSize,
                                                                                                           filter);

                if (paycheckList._errorCode == ErrorCodes.Success)
                {
                    // Appends to the existing collection without clearing it, so the list grows
                    // page by page.
                    foreach (PaycheckModel.Paycheck paycheck in paycheckList.Data.PagedList)
                    {
                        PaycheckList.Add(new PaycheckModel.Paycheck()
                        {
                            iPaycheckSeq = paycheck.iPaycheckSeq,
                            iEmployeeSeq = paycheck.iEmployeeSeq,
                            cPaycheckNumber = paycheck.cPaycheckNumber,
                            dPaycheckDate = paycheck.dPaycheckDate,
                            nAmount = paycheck.nAmount
                        });
                    }

                    if (PaycheckList.Count >= paycheckList.Data.ItemTotal)
                        AllowLoadMoreData = false;
                    else
                        AllowLoadMoreData = true;
                }
                IsBusy = false;
            }
            catch (Exception e)
            {
                IsBusy = false;
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(e);
            }
        }



        #region Properties

        public String MenuTitle
        {
            get { return _MenuTitle; }
            set
            {
                _MenuTitle = value;
                OnPropertyChanged("MenuTitle");
            }
        }






        public ObservableCollection<PaycheckModel.Paycheck> PaycheckList
        {
            get { return _paycheckList; }
            set { _paycheckList = value; OnPropertyChanged("PaycheckList"); }
        }





        public PaycheckModel.Paycheck SelectedPaycheck
        {
            get { return _selectedPaycheck; }
            set
            {
                _selectedPaycheck = value;
                // A non-null value pushes that paycheck's details page every time it is assigned.
                // Assigning null only raises the change notification.
                if (_selectedPaycheck != null)
                {
                    _navigation.PushAsync(new Views.PaycheckDetailsView(_selectedPaycheck.iPaycheckSeq) {Title = PortableResources.Resources.AppResources.CheckNum + " " + _selectedPaycheck.cPaycheckNumber});
                }
                OnPropertyChanged("SelectedPaycheck");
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

        public ICommand LoadMoreCommand { get; set; }

        public ICommand FilterAction { get; protected set; }

        public ICommand ClearAction { get; protected set; }

        #endregion Properties
    }
}
