/*
 * Backs the page that lists the detail lines of one expense sheet and offers add, submit, approve
 * and reject actions. The constructor stores the employee identifiers and the sheet, and builds
 * commands that push the edit or submit page or call the approve or reject service and then pop
 * back. LoadData wraps InitData, which sets which buttons show from the profile type and the
 * sheet's approval status. InitData also takes the group list from the app context cache or the
 * service, loads the sheet's detail rows limited to its period, stripes the rows and fills the
 * header texts. Selecting a row pushes a list page for that detail and then clears the selection.
 */
using System;
using System.Windows.Input;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using FenteRio.Data.Models;
using FenteRio.Data.Enumerations;
using PortableResources;
using FenteRio.Data.Models.WebApiModel;
using CommonUI.Views;
using FenteRio.DataAccess;
using System.Threading.Tasks;
using FenteRio.Data.Models.ExpenseModel;
using System.Linq;
using PickerItem = CommonUI.Controls.RensaLio.PickerItem;
using System.Collections.Generic;
using FenteRio.Data.Models.GroupModel;
using FenteRio.Data;
using FenteRio.Data.Models.TimesheetModel;

namespace CommonUI.ViewModels
{
    using Resources = PortableResources.Resources;

    public class ExpenseDetailsViewModel : BaseViewModel
    {
        private int _IEMPSEQ;
        private string _CEMPID;
        private int _pExpenseSheetSeq;
        private ExpenseSheet _pExpenseSheet;

        private ObservableCollection<Group> _groupList;
        private List<ExpensePeriod> _expensePeriodObjList;
        private ExpenseDetail _selectedRecord;
        private string _expGroupName;
        private ObservableCollection<ExpenseDetail> _expDetail;
        private string _expShtDateInfo;
        private string _expShtDescInfo;
        private bool _IsReject;
        private bool _IsApprove;
        private bool _IsSubmit;
        private bool _IsAdd;

        /// <summary>
        /// Backing field of ExpensePeriodList; assigning it directly raises no change notification.
        /// </summary>
        public ObservableCollection<PickerItem> _expensePeriodList;

        private PickerItem _selectedExpensePeriod;
        private DateTime _DateTemp;
        private bool _isIOS;
        private string _MenuTitle;

        /// <summary>
        /// pSelectedRecord must not be null, because its iExpenseSheetSeq is read at once; a null
        /// throws and lands in the catch below, and the commands are then never created.
        /// </summary>
        public ExpenseDetailsViewModel(INavigation navigation, int pIEMPSEQ, string pCEMPID, PayPeriod pSelectedPeriod, ExpenseSheet pSelectedRecord)
        {
            try
            {
                // Device.OnPlatform takes the iOS, Android and Windows Phone values in that order,
                // so isIOS is true on iOS and Windows Phone and false on Android.
                isIOS = Xamarin.Forms.Device.OnPlatform<bool>(true, false, true);
                CheckNetworkStatus();
                _navigation = navigation;
                _IEMPSEQ = pIEMPSEQ;
                _CEMPID = pCEMPID;
                _pExpenseSheet = pSelectedRecord;
                _pExpenseSheetSeq = pSelectedRecord.iExpenseSheetSeq;

                AddExpenseDetailsAction = new Command(() =>
                {
                    // The title has the form "[ID] name", for example "[E12] " followed by the
                    // employee name formatted for the language setting; the ID comes from the
                    // sheet's employee, not from pCEMPID.
                    string cTitle = "[" + _pExpenseSheet.cEmployeeID + "] " + Tools.GetEmployeeNameDisplayString(_pExpenseSheet.cEmployeeFirstName, _pExpenseSheet.cEmployeeLastName, App.Context.Settings.cLanguage); ;

                    // The push is not awaited, because the command body is a synchronous lambda.
                    _navigation.PushAsync(new ExpenseDetailsEditView(pIEMPSEQ, pCEMPID, _pExpenseSheet, null)
                    {
                        Title = cTitle,
                    });
                });

                SubmitExpenseShtAction = new Command(() =>
                {
                    string cTitle = "Submit Expense Sheet";


                    _navigation.PushAsync(new ExpenseSubmitView(pIEMPSEQ, pCEMPID, _pExpenseSheet)
                    {
                        Title = cTitle
                    });
                });

                ApproveExpenseShtAction = new Command(() =>
                {
                    // The sheet's own iEmployeeSeq is passed, not the pIEMPSEQ given to the
                    // constructor.
                    ApproveExpenseSheet(_pExpenseSheet, _pExpenseSheet.iEmployeeSeq);
                });

                RejectExpenseShtAction = new Command(() =>
                {
                    RejectExpenseSheet(_pExpenseSheet, _pExpenseSheet.iEmployeeSeq);
                });

                OnTapCommand = new Command(() =>
                {
                    MessagingCenter.Send(this, "Hamburger");
                });
            }
            catch (Exception ex)
            {
                DisplayError(Resources.AppResources.UnexpectedErrorMsg);

                PostError(ex);
            }
        }


        /// <summary>
        /// async void, so callers cannot await it; it catches its own exceptions. A non-success
        /// error code is shown, but the page is still popped.
        /// </summary>
        private async void ApproveExpenseSheet(ExpenseSheet pExpenseSheet, int IEMPSEQ)
        {
            try
            {
                var o = await App.Context.ApproveExpenseSheet(pExpenseSheet.iExpenseSheetSeq, IEMPSEQ, CheckNetworkConnection());

                if (o._errorCode != ErrorCodes.SUCCESS)
                {
                    DisplayError(o._errorCode);
                }

                // Runs on both success and a returned error code; only a thrown exception skips
                // the pop.
                await _navigation.PopAsync();

            }
            catch (Exception ex)
            {
                DisplayError(Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Mirrors ApproveExpenseSheet: it shows the error code, pops the page either way, and
        /// catches its own exceptions.
        /// </summary>
        private async void RejectExpenseSheet(ExpenseSheet pExpenseSheet, int IEMPSEQ)
        {
            try
            {
                var o = await App.Context.RejectExpenseSheet(pExpenseSheet.iExpenseSheetSeq, IEMPSEQ, CheckNetworkConnection());

                if (o._errorCode != ErrorCodes.SUCCESS)
                {
                    DisplayError(o._errorCode);
                }

                await _navigation.PopAsync();

            }
            catch (Exception ex)
            {
                DisplayError(Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Each call recomputes the button flags and reloads the rows, so it can be run again after
        /// an edit or submit page returns.
        /// </summary>
        public async Task InitData()
        {
            try
            {
                isIOS = Xamarin.Forms.Device.OnPlatform<bool>(true, false, true);

                // Managers never see Submit; they see Approve, Reject and Add while
                // nApprovalStatus is 0 or 1. Other profiles never see Approve or Reject; they see
                // Submit and Add only while the status is 0. For example, status 1 shows the three
                // buttons to a manager and none to an employee.
                if (App.Context.CurrentProfileType == ProfileType.MANAGER)
                {
                    IsSubmit = false;
                    if (_pExpenseSheet.nApprovalStatus == 0 || _pExpenseSheet.nApprovalStatus == 1)
                    {
                        IsApprove = true;
                        IsReject = true;
                        IsAdd = true;
                    }
                    else
                    {
                        IsApprove = false;
                        IsReject = false;
                        IsAdd = false;
                    }
                }
                else
                {
                    IsApprove = false;
                    IsReject = false;

                    if (_pExpenseSheet.nApprovalStatus == 0)
                    {
                        IsSubmit = true;
                        IsAdd = true;
                    }
                    else
                    {
                        IsSubmit = false;
                        IsAdd = false;
                    }
                }

                // A cached context list is reused only when it is non-empty; otherwise the groups
                // are fetched.
                if (_groupList == null && App.Context.Groups != null && App.Context.Groups.Count > 0)
                    _groupList = App.Context.Groups;

                if (_groupList == null)
                {
                    DataResponseList<Group> groupResponse = await App.Context.GetGroups<Group>();

                    if (groupResponse._errorCode == ErrorCodes.SUCCESS)
                    {
                        _groupList = groupResponse.DataList;
                    }
                    else
                    {
                        // A failed fetch leaves an empty, non-null list, so later calls to
                        // InitData do not try the service again.
                        _groupList = new ObservableCollection<Group>();
                        DisplayError(groupResponse._errorCode);
                    }
                }

                DataResponseList<ExpenseDetail> expenseDetailResponse = await App.Context.GetExpenseDetail<ExpenseDetail>(_pExpenseSheetSeq);

                if (expenseDetailResponse._errorCode == ErrorCodes.SUCCESS)
                {
                    // The date range is inclusive at both ends. dExpenseDate and both period
                    // bounds must have values; if one is missing, Value throws and the catch below
                    // shows the generic error.
                    var expenseDetailList = expenseDetailResponse.DataList.Where(x => x.dExpenseDate.Value >= _pExpenseSheet.dExpensePeriodStart.Value && x.dExpenseDate.Value <= _pExpenseSheet.dExpensePeriodEnd.Value).ToList();
                    ExpDetail = new ObservableCollection<ExpenseDetail>(expenseDetailList);
                }
                else
                {
                    ExpDetail = new ObservableCollection<ExpenseDetail>();
                    DisplayError(expenseDetailResponse._errorCode);
                }

                string cCurrColour = "";
                // The shared context counter is reset and counted up, so it ends equal to
                // ExpDetail.Count.
                App.Context.ExpenseDetailRecordAmount = 0;

                foreach (ExpenseDetail o in ExpDetail)
                {
                    App.Context.ExpenseDetailRecordAmount++;
                    // The colours alternate and start with white, because the empty start value is
                    // not "#FFFFFF": row one is "#FFFFFF", row two is "#E1E1FE", row three is
                    // white again.
                    if (cCurrColour == "#FFFFFF")
                        cCurrColour = "#E1E1FE";
                    else
                        cCurrColour = "#FFFFFF";

                    o.rowColor = cCurrColour;
                }

                string sw_start = "N/A";
                string sw_end = "N/A";

                // With no rows, the header texts keep whatever values they already had.
                if (ExpDetail.Count > 0)
                {
                    // The group name comes from the first group value of the first row. If no
                    // group matches that number, ExpGroupName keeps its previous value; it is
                    // cleared only when no group list exists or the row has no group values.
                    if (_groupList != null && ExpDetail[0].GroupValueList.Count > 0)
                    {
                        Group oSelectedGroup = _groupList.SingleOrDefault(s => s.iGroupNumber == ExpDetail[0].GroupValueList[0].iGroupNumber);

                        if (oSelectedGroup != null)
                        {
                            ExpGroupName = oSelectedGroup.cGroupCaption;
                        }
                    }
                    else
                    {
                        ExpGroupName = "";
                    }

                    // In the "MM/dd" format, "/" is replaced by the culture's date separator; a
                    // period from March 1 to March 15 gives "03/01 - 03/15" under a "/" culture.
                    sw_start = _pExpenseSheet.dExpensePeriodStart.Value.ToString("MM/dd");
                    sw_end = _pExpenseSheet.dExpensePeriodEnd.Value.ToString("MM/dd");

                    ExpShtDateInfo = sw_start + " - " + sw_end;
                    ExpShtDescInfo = _pExpenseSheet.cExpenseSheetDescription;
                }
            }
            catch (Exception ex)
            {
                DisplayError(Resources.AppResources.UnexpectedErrorMsg);

                PostError(ex);
            }
        }

        /// <summary>
        /// async void wrapper. IsBusy is reset afterwards because InitData catches its own
        /// exceptions.
        /// </summary>
        public async void LoadData()
        {
            IsBusy = true;

            await InitData();

            IsBusy = false;
        }

        /// <summary>
        /// The setter ignores null and the current value, and it raises no change notification; a
        /// new value triggers navigation at once.
        /// </summary>
        public ExpenseDetail SelectedRecord
        {
            get
            {
                return _selectedRecord;
            }
            set
            {
                if (_selectedRecord != value && value != null)
                {
                    _selectedRecord = value;
                    NavigateToExpenseDetailsListView(_pExpenseSheet, _selectedRecord);
                }
            }
        }

        /// <summary>
        /// The title is copied only when the top page of the navigation stack is an
        /// ExpenseDetailsView; otherwise the pushed page has an empty title.
        /// </summary>
        private async void NavigateToExpenseDetailsListView(ExpenseSheet _pExpenseSheetSeq, ExpenseDetail pSelectedRecord)
        {
            string cTitle = "";

            var oPrevPage = _navigation.NavigationStack[_navigation.NavigationStack.Count - 1];

            if (oPrevPage.GetType() == typeof(ExpenseDetailsView))
            {
                cTitle = oPrevPage.Title;
            }

            // Rows with iExpenseSeq of 0 or less do not navigate, but the selection is still
            // cleared below.
            if (pSelectedRecord.iExpenseSeq > 0)
            {
                IsBusy = true;

                // Pauses briefly after IsBusy is set, before the page push starts.
                await Task.Delay(20);

                try
                {
                    await _navigation.PushAsync(new ExpenseDetailsListView(_pExpenseSheet, pSelectedRecord, _IEMPSEQ, _CEMPID)
                    {
                        Title = cTitle
                    });
                }
                catch (Exception ex)
                {
                    // A failed push is only posted, not displayed, and IsBusy is still reset.
                    PostError(ex);
                }

                IsBusy = false;
            }

            // The backing field is cleared without notification, so choosing the same row again
            // passes the inequality check in SelectedRecord.
            _selectedRecord = null;
        }

        public ICommand AddExpenseDetailsAction { get; protected set; }
        public ICommand SubmitExpenseShtAction { get; protected set; }
        public ICommand ApproveExpenseShtAction { get; protected set; }
        public ICommand RejectExpenseShtAction { get; protected set; }

        public string ExpGroupName
        {
            get { return _expGroupName; }
            set
            {
                _expGroupName = value;
                OnPropertyChanged("ExpGroupName");
            }
        }

        public ObservableCollection<ExpenseDetail> ExpDetail
        {
            get { return _expDetail; }
            set
            {
                _expDetail = value;
                OnPropertyChanged("ExpDetail");
            }
        }

        public string ExpShtDateInfo
        {
            get { return _expShtDateInfo; }
            set
            {
                _expShtDateInfo = value;
                OnPropertyChanged("ExpShtDateInfo");
            }
        }

        public string ExpShtDescInfo
        {
            get { return _expShtDescInfo; }
            set
            {
                _expShtDescInfo = value;
                OnPropertyChanged("ExpShtDescInfo");
            }
        }

        public bool IsReject
        {
            get { return _IsReject; }
            set
            {
                _IsReject = value;
                OnPropertyChanged("IsReject");
            }
        }

        public bool IsApprove
        {
            get { return _IsApprove; }
            set
            {
                _IsApprove = value;
                OnPropertyChanged("IsApprove");
            }
        }

        public bool IsSubmit
        {
            get { return _IsSubmit; }
            set
            {
                _IsSubmit = value;
                OnPropertyChanged("IsSubmit");
            }
        }

        public bool IsAdd
        {
            get { return _IsAdd; }
            set
            {
                _IsAdd = value;
                OnPropertyChanged("IsAdd");
            }
        }

        public ObservableCollection<PickerItem> ExpensePeriodList
        {
            get
            {
                return _expensePeriodList;
            }
            set
            {
                _expensePeriodList = value;
                OnPropertyChanged("ExpensePeriodList");
            }
        }

        /// <summary>
        /// Raises the change only when a different item is assigned; nothing else reacts to the new
        /// period.
        /// </summary>
        public PickerItem SelectedExpensePeriod
        {
            get
            {
                return _selectedExpensePeriod;
            }
            set
            {
                try
                {
                    if (_selectedExpensePeriod != value)
                    {
                        _selectedExpensePeriod = value;
                        OnPropertyChanged("SelectedExpensePeriod");


                    }
                }
                catch (Exception ex)
                {
                    DisplayError(Resources.AppResources.UnexpectedErrorMsg);

                    PostError(ex);
                }
            }
        }


        public DateTime DateTemp
        {
            get
            {
                return _DateTemp;
            }
            set
            {
                _DateTemp = value;

                OnPropertyChanged("DateTemp");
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
            get
            {
                return _MenuTitle;
            }
            set
            {
                _MenuTitle = value;
                OnPropertyChanged("MenuTitle");
            }
        }

        public ICommand OnTapCommand { get; protected set; }
    }
}
