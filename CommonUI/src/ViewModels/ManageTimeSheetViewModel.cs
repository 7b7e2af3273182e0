/*
 * Drives a supervisor's timesheet approval screen. It loads a paged summary of employee timesheets
 * for a chosen pay period and shows it sorted by group, by name or by exception, or filtered into
 * the approveClean and approveSelect lists. InitData() builds the pay-period picker once.
 * InitData(int) then fetches page one through GetTimeSheet for modes 1 to 3 and sets up each row's
 * colours, icons, approvability and tap commands, while LoadMoreData appends later pages. nType,
 * the sorted query, _timesheetSummaryList and the comma-separated cTimeSheetNumber queue are
 * shared by all of these. Approvals go from row taps or ApproveIt through MessagingCenter
 * confirmations to WriteApproval, which posts the queue and reloads; when the user's profile asks
 * for it, a tap opens the timesheet agreement page instead.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using System.Reflection;

using FenteRio.Data;
using FenteRio.DataAccess;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.WebApiModel;
using FenteRio.Data.Models.TimesheetModel;
using FenteRio.Data.Models.FunctionKeyModel;
using FenteRio.Data.Models.PayPeriodModel;
using FenteRio.Data.Models.PayTypeModel;
using FenteRio.Data.Models.GroupModel;
using FenteRio.Data.Models.AccessModel;
using static CommonUI.Controls.RensaLio;
using CommonUI.Views;
using FenteRio.DataAccess.Helpers;
using PayPeriod = FenteRio.Data.Enumerations.PayPeriod;

namespace CommonUI.ViewModels
{
    /// <summary>
    /// Screen state is kept in bindable properties that raise OnPropertyChanged with their own
    /// names. Several plain public fields (nType, cTimeSheetNumber, SelectAll, SelectOne,
    /// RecordFound) are read and written by the methods below without any change notification, so
    /// the view only sees their effects through the properties those methods set.
    /// </summary>
    public class ManageTimeSheetViewModel : BaseViewModel
    {
        /// <summary>
        /// Guards FilterAction against re-entry. It is set before the filter page is pushed and
        /// cleared once PushAsync returns, so a second tap while the push is still running does
        /// nothing.
        /// </summary>
        public Boolean FilterAlreadyClicked;
        /// <summary>
        /// Starts true and is set by SelectAllAction and DeselectAllAction. In modes 4 and 5,
        /// InitData(int) copies it into each row's Checked unless SelectOne is true; mode 4 also
        /// needs NoExceptionClick to be false before it checks anything.
        /// </summary>
        public Boolean SelectAll;
        /// <summary>
        /// When true, InitData(int) leaves each row's Checked as it is in modes 4 and 5 instead of
        /// applying SelectAll.
        /// </summary>
        public Boolean SelectOne;
        /// <summary>
        /// Scratch result of CheckApprovable for the row being set up; after a rebuild it holds the
        /// value for the last row walked.
        /// </summary>
        public Boolean Approvable;
        /// <summary>
        /// Progressive approval from the user's profile. When it is on, CheckApprovable only lets
        /// through rows whose approval status is exactly one below ApprovalLevel.
        /// </summary>
        public Boolean RequireProgressive;
        /// <summary>
        /// True when the user's profile does not allow approving with a missing punch;
        /// CheckApprovable then rejects any row with lMissPunchException set.
        /// </summary>
        public Boolean RequireMissingPunchCheck;
        /// <summary>
        /// True when the profile does not allow approving with an unconfirmed punch. It stays false
        /// when the user or that setting is null.
        /// </summary>
        public Boolean RequireUnconfirmPunchCheck { get; set; }
        /// <summary>
        /// True when the profile does not allow approving with an absence; CheckApprovable then
        /// rejects rows flagged as absent.
        /// </summary>
        public Boolean RequireAbsentCheck;
        public Boolean NotDone { get; set; }
        /// <summary>
        /// The user's approval level. When RequireProgressive is on, CheckApprovable compares it
        /// with a row's approval status plus one.
        /// </summary>
        public int ApprovalLevel;
        /// <summary>
        /// Starts true. GetTimeSheet sets it from whether page one returned rows, and InitData(int)
        /// clears it when the built list ends up empty. OnSwiped, OnTapped1Confirm and OnTapped2
        /// only change Tap1 and Tap2 while it is true.
        /// </summary>
        public Boolean RecordFound;
        /// <summary>
        /// Number of rows placed into the list by the last rebuild. Each mode resets it to 0, and
        /// together with EmployeesGrouped it decides whether the list counts as empty.
        /// </summary>
        public int TotalRecord;
        /// <summary>
        /// Filter page state shared with GroupFilterView. Its names, group texts, pay types and
        /// exception flags feed every paged query and FilterStatus, and its FilterClicked event
        /// reloads this screen.
        /// </summary>
        public GroupFilterViewModel _filterViewModel;
        /// <summary>
        /// True when any filter name, group text or exception flag is set. InitData(int) recomputes
        /// it at the start of every call.
        /// </summary>
        public Boolean FilterStatus;
        /// <summary>
        /// Pay-cycle descriptions from the server. Each description yields one Previous and one
        /// Current entry in PayPeriodList.
        /// </summary>
        public ObservableCollection<PayCycleDescription> PayCycleDesc;
        /// <summary>
        /// Platform folder prefix for the row icon file names, set at the start of InitData(int).
        /// </summary>
        public string ImagePath;
        // need PayPeriod with agreement
        private List<FenteRio.Data.Models.PayPeriodModel.PayPeriod> _payPeriodObjList;
        /// <summary>
        /// Pay period used for the agreement page. CheckRequireAgreement seeds it with a
        /// placeholder, and the SelectedPayPeriodwithAgreement setter replaces it with the matching
        /// fetched period.
        /// </summary>
        private FenteRio.Data.Models.PayPeriodModel.PayPeriod _selectedPayPeriodObj;
        /// <summary>
        /// Timesheet detail rows fetched for the agreement page and handed to
        /// TimesheetAgreementViewModel.
        /// </summary>
        private ObservableCollection<TimesheetDetail> _timesheetList;
        /// <summary>
        /// Timesheet sequence of the row whose agreement page is being opened.
        /// </summary>
        private int _timesheetSeq;
        /// <summary>
        /// Set by approveClean so that the first build of mode 4 leaves every row unchecked.
        /// InitData(int) clears it after that build, so a later Select All does check the rows.
        /// </summary>
        public Boolean NoExceptionClick;

        /// <summary>
        /// Set by CheckRequireAgreement from the detail fetch; a failed fetch leaves an empty
        /// collection and no navigation.
        /// </summary>
        public ObservableCollection<TimesheetDetail> TimesheetList
        {
            get
            {
                return this._timesheetList;
            }
            set
            {
                this._timesheetList = value;
                OnPropertyChanged("TimesheetList");
            }
        }

        private PickerItem _selectedPayPeriodwithAgreement;
        /// <summary>
        /// Picker item for the agreement page. Its ID is the integer value of a PayPeriod enum,
        /// which is how it is matched back to the fetched pay periods.
        /// </summary>
        public PickerItem SelectedPayPeriodwithAgreement
        {
            get
            {
                return this._selectedPayPeriodwithAgreement;
            }
            set
            {
                try
                {
                    // Only a different item triggers the lookup. CheckRequireAgreement builds new
                    // PickerItem objects on every call, so each call hands this setter a new
                    // object.
                    if (this._selectedPayPeriodwithAgreement != value)
                    {
                        this._selectedPayPeriodwithAgreement = value;
                        // SingleOrDefault leaves null when no fetched period has this enum value
                        // and throws when two do; the catch below reports any exception as the
                        // generic error. _payPeriodObjList must already be filled, which
                        // CheckRequireAgreement does before it sets this property.
                        _selectedPayPeriodObj = _payPeriodObjList.SingleOrDefault(p => (int)p.PayPeriodEnum == value.ID);
                        OnPropertyChanged("SelectedPayPeriodwithAgreement");
                    }
                }
                catch (Exception ex)
                {
                    DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                    PostError(ex);
                }
            }
        }

        private Boolean _ShowSelect;
        /// <summary>
        /// Visible in the approval modes 4 and 5. InitData(int) always sets it to the opposite of
        /// ShowPicker.
        /// </summary>
        public Boolean ShowSelect
        {
            get
            {
                return this._ShowSelect;
            }
            set
            {
                this._ShowSelect = value;
                OnPropertyChanged("ShowSelect");
            }
        }

        private Boolean _ShowPicker;
        /// <summary>
        /// Pay-period picker visibility: true in the sort modes 1 to 3, false in the approval modes
        /// 4 and 5.
        /// </summary>
        public Boolean ShowPicker
        {
            get
            {
                return this._ShowPicker;
            }
            set
            {
                this._ShowPicker = value;
                OnPropertyChanged("ShowPicker");
            }
        }

        private string _GroupCaption;
        /// <summary>
        /// Caption of the group the list is grouped by. GetGroup fills it from the group whose
        /// number equals the nGroupNumberToGroupBy setting.
        /// </summary>
        public string GroupCaption
        {
            get
            {
                return this._GroupCaption;
            }
            set
            {
                this._GroupCaption = value;
                OnPropertyChanged("GroupCaption");
            }
        }
        private string _NameOrId;
        public string NameOrId
        {
            get
            {
                // The getter ignores any earlier set: every read re-derives the label, ID when
                // nEmployeeDisplayEnum is 0 and Name for any other value, so a value from the
                // setter only lasts until the next read.
                if (App.Context.Settings.nEmployeeDisplayEnum == 0)
                {
                    this._NameOrId = PortableResources.Resources.AppResources.ID;
                }
                else
                {
                    this._NameOrId = PortableResources.Resources.AppResources.Name;
                }
                return this._NameOrId;
            }
            set
            {
                this._NameOrId = value;
                OnPropertyChanged("NameOrId");
            }
        }
        private string _DescOrCode;
        public string DescOrCode
        {
            get
            {
                // Same pattern as NameOrId: Code when nGroupDisplayEnum is 0, Description for any
                // other value, recomputed on each read.
                if (App.Context.Settings.nGroupDisplayEnum == 0)
                {
                    this._DescOrCode = PortableResources.Resources.AppResources.Code;
                }
                else
                {
                    this._DescOrCode = PortableResources.Resources.AppResources.Description;
                }
                return this._DescOrCode;
            }
            set
            {
                this._DescOrCode = value;
                OnPropertyChanged("DescOrCode");
            }
        }
        private String _SelectedFilter;
        public String SelectedFilter
        {
            get
            {
                return this._SelectedFilter;
            }
            set
            {
                this._SelectedFilter = value;
                OnPropertyChanged("SelectedFilter");
            }
        }

        private String _errorMessage1;
        /// <summary>
        /// First line of the message shown after a MessagingCenter "Error" send. WriteApproval and
        /// ShowMessage fill both lines before sending, for success as well as failure.
        /// </summary>
        public String errorMessage1
        {
            get
            {
                return this._errorMessage1;
            }
            set
            {
                this._errorMessage1 = value;
                OnPropertyChanged("errorMessage1");
            }
        }
        private String _errorMessage2;
        public String errorMessage2
        {
            get
            {
                return this._errorMessage2;
            }
            set
            {
                this._errorMessage2 = value;
                OnPropertyChanged("errorMessage2");
            }
        }
        private Boolean _View1A;
        /// <summary>
        /// sortByName turns View1B on and View1A off; the group, exception, approveClean and
        /// approveSelect commands do the opposite.
        /// </summary>
        public Boolean View1A
        {
            get
            {
                return this._View1A;
            }
            set
            {
                this._View1A = value;
                OnPropertyChanged("View1A");
            }
        }
        private Boolean _View1B;
        public Boolean View1B
        {
            get
            {
                return this._View1B;
            }
            set
            {
                this._View1B = value;
                OnPropertyChanged("View1B");
            }
        }

        public int taps = 0;
        /// <summary>
        /// Comma-separated queue of timesheet sequences waiting for WriteApproval, growing e.g.
        /// from "" to "512" to "512,734". OnSwiped, OnTapped1Confirm and ApproveIt append to it;
        /// modes 4 and 5 of InitData(int) and WriteApproval clear it.
        /// </summary>
        public string cTimeSheetNumber = "";
        /// <summary>
        /// 1 after approveClean, 2 after approveSelect.
        /// </summary>
        public int nApproveType;
        /// <summary>
        /// Count of unapproved rows in the last list built by mode 4 or 5.
        /// </summary>
        public int nNotApproved;
        /// <summary>
        /// 1 while a list opened by approveClean or approveSelect is active; 0 after cancelApproval
        /// or after a successful WriteApproval.
        /// </summary>
        public int nTapOn = 0;

        // Screen Controls
        ///////////////////////////////////////////////////

        public ICommand OnTapCommand { get; protected set; }

        private Boolean _isSwipe;
        public Boolean isSwipe
        {
            get
            {
                return this._isSwipe;
            }
            set
            {
                this._isSwipe = value;
                OnPropertyChanged("isSwipe");
            }
        }

        private Boolean _View3;
        /// <summary>
        /// View3 and View4 switch between the sorted list and the approval list. InitData(int)
        /// starts every call with View3 on and View4 off, and modes 4 and 5 flip both.
        /// </summary>
        public Boolean View3
        {
            get
            {
                return this._View3;
            }
            set
            {
                this._View3 = value;
                OnPropertyChanged("View3");
            }
        }
        private Boolean _View4;
        public Boolean View4
        {
            get
            {
                return this._View4;
            }
            set
            {
                this._View4 = value;
                OnPropertyChanged("View4");
            }
        }
        private Boolean _View5;
        /// <summary>
        /// Only ever set to false in this class, by cancelApproval.
        /// </summary>
        public Boolean View5
        {
            get
            {
                return this._View5;
            }
            set
            {
                this._View5 = value;
                OnPropertyChanged("View5");
            }
        }
        public ICommand FilterAction { get; protected set; }

        //Approval Buttons
        private ICommand _submitApproval; //Send to NOVA
        public ICommand submitApproval
        {
            get
            {
                return _submitApproval;
            }
            set
            {
                _submitApproval = value;
                OnPropertyChanged("submitApproval");
            }
        }
        private ICommand _cancelApproval;  //NOVA logo
        public ICommand cancelApproval
        {
            get
            {
                return _cancelApproval;
            }
            set
            {
                _cancelApproval = value;
                OnPropertyChanged("cancelApproval");
            }
        }
        private ICommand _approveClean;
        public ICommand approveClean
        {
            get
            {
                return _approveClean;
            }
            set
            {
                _approveClean = value;
                OnPropertyChanged("approveClean");
            }
        }

        private ICommand _approveSelect;
        public ICommand approveSelect
        {
            get
            {
                return _approveSelect;
            }
            set
            {
                _approveSelect = value;
                OnPropertyChanged("approveSelect");
            }
        }

        // Sort Buttons
        private ICommand _sortByGroup;
        /// <summary>
        /// These command properties raise OnPropertyChanged, so when InitButton swaps in new sort
        /// commands the bound buttons pick them up.
        /// </summary>
        public ICommand sortByGroup
        {
            get
            {
                return _sortByGroup;
            }
            set
            {
                _sortByGroup = value;
                OnPropertyChanged("sortByGroup");
            }
        }

        private ICommand _sortByName;
        public ICommand sortByName
        {
            get
            {
                return _sortByName;
            }
            set
            {
                _sortByName = value;
                OnPropertyChanged("sortByName");
            }
        }

        private ICommand _sortByException;
        public ICommand sortByException
        {
            get
            {
                return _sortByException;
            }
            set
            {
                _sortByException = value;
                OnPropertyChanged("sortByException");
            }
        }

        ///////////////////////////////////////
        // Handle Button Actions

        public ICommand OpenTimesheetCommand { get; protected set; }

        public ICommand SelectAllAction { get; protected set; }

        public ICommand DeselectAllAction { get; protected set; }

        private Boolean _CheckedAllVisible;
        /// <summary>
        /// Set by the Sort1, Sort2 and Sort3 setters on every assignment, whatever value those
        /// setters receive.
        /// </summary>
        public Boolean CheckedAllVisible
        {
            get
            {
                return this._CheckedAllVisible;
            }
            set
            {
                this._CheckedAllVisible = value;
                OnPropertyChanged("CheckedAllVisible");
            }
        }

        private Boolean _CheckedGroupVisible;
        public Boolean CheckedGroupVisible
        {
            get
            {
                return this._CheckedGroupVisible;
            }
            set
            {
                this._CheckedGroupVisible = value;
                OnPropertyChanged("CheckedGroupVisible");
            }
        }

        private PayPeriod _pSelectedPeriod;
        public PayPeriod pSelectedPeriod
        {
            get
            {
                return this._pSelectedPeriod;
            }
            set
            {
                this._pSelectedPeriod = value;
                OnPropertyChanged("pSelectedPeriod");
            }
        }

        private ObservableCollection<PickerItem> _PayPeriodList = new ObservableCollection<PickerItem>();
        public ObservableCollection<PickerItem> PayPeriodList
        {
            get
            {
                return this._PayPeriodList;
            }
            set
            {
                this._PayPeriodList = value;
                OnPropertyChanged("PayPeriodList");
            }
        }


        public ObservableCollection<TimesheetSummary> _timesheetSummaryList;
        private ObservableCollection<Grouping<string, TimesheetSummary>> _EmployeesGrouped;

        private Boolean _CheckedGroup;
        /// <summary>
        /// Reading it while CheckedAll is true latches the backing field to true, so it stays true
        /// after CheckedAll is cleared until something sets it false. Neither this property nor
        /// CheckedAll raises a change notification.
        /// </summary>
        public Boolean CheckedGroup
        {
            get
            {
                if (CheckedAll)
                {
                    _CheckedGroup = true;
                }
                return _CheckedGroup;
            }
            set
            {
                _CheckedGroup = value;
            }
        }


        private Boolean _CheckedAll;
        public Boolean CheckedAll
        {
            get
            {
                return _CheckedAll;
            }
            set
            {
                _CheckedAll = value;
            }
        }

        /// <summary>
        /// The grouped list bound to the view. Every rebuild assigns a new collection instead of
        /// editing the old one, so the view sees one change per rebuild.
        /// </summary>
        public ObservableCollection<Grouping<string, TimesheetSummary>> EmployeesGrouped
        {
            get
            {
                return this._EmployeesGrouped;
            }
            set
            {
                this._EmployeesGrouped = value;
                OnPropertyChanged("EmployeesGrouped");
            }
        }

        private Boolean _Sort1;
        /// <summary>
        /// Any assignment, true or false, makes both the select-all and the group check boxes
        /// visible. Sort3 does the same, and Sort2 hides both.
        /// </summary>
        public Boolean Sort1
        {
            get
            {
                return this._Sort1;
            }
            set
            {
                this._Sort1 = value;
                CheckedAllVisible = true;
                CheckedGroupVisible = true;
                OnPropertyChanged("Sort1");
            }
        }

        private Color _sort1TextColor;
        public Color Sort1TextColor
        {
            get { return this._sort1TextColor; }
            set { this._sort1TextColor = value; OnPropertyChanged("Sort1TextColor"); }
        }
        private Color _sort1BackgroundColor;
        public Color Sort1BackgroundColor
        {
            get { return this._sort1BackgroundColor; }
            set { this._sort1BackgroundColor = value; OnPropertyChanged("Sort1BackgroundColor"); }
        }

        private Boolean _Sort2;
        public Boolean Sort2
        {
            get
            {
                return this._Sort2;
            }
            set
            {
                this._Sort2 = value;
                CheckedAllVisible = false;
                CheckedGroupVisible = false;
                OnPropertyChanged("Sort2");
            }
        }

        private Color _sort2TextColor;
        public Color Sort2TextColor
        {
            get { return this._sort2TextColor; }
            set { this._sort2TextColor = value; OnPropertyChanged("Sort2TextColor"); }
        }
        private Color _sort2BackgroundColor;
        public Color Sort2BackgroundColor
        {
            get { return this._sort2BackgroundColor; }
            set { this._sort2BackgroundColor = value; OnPropertyChanged("Sort2BackgroundColor"); }
        }

        private Boolean _Sort3;
        public Boolean Sort3
        {
            get
            {
                return this._Sort3;
            }
            set
            {
                this._Sort3 = value;
                CheckedAllVisible = true;
                CheckedGroupVisible = true;
                OnPropertyChanged("Sort3");
            }
        }

        private Color _sort3TextColor;
        public Color Sort3TextColor
        {
            get { return this._sort3TextColor; }
            set { this._sort3TextColor = value; OnPropertyChanged("Sort3TextColor"); }
        }
        private Color _sort3BackgroundColor;
        public Color Sort3BackgroundColor
        {
            get { return this._sort3BackgroundColor; }
            set { this._sort3BackgroundColor = value; OnPropertyChanged("Sort3BackgroundColor"); }
        }

        /// <summary>
        /// Set by SelectedPayPeriod when the period changes after the first load; InitData() clears
        /// it.
        /// </summary>
        private Boolean PeriodChanged;

        private PickerItem _selectedPayPeriod;
        /// <summary>
        /// Current pay-period picker choice. PayPeriodList holds one pair per pay cycle, so with
        /// cycles A and B the items are (-1, A), (1, A), (-2, B), (2, B); choosing (-2, B) gives
        /// SelectedPeriodEnum Previous, selectedPayCycleDesc B and App.nPeriodSession 2.
        /// </summary>
        public PickerItem SelectedPayPeriod
        {
            get
            {
                return this._selectedPayPeriod;
            }
            set
            {
                if (this._selectedPayPeriod != value)
                {
                    this._selectedPayPeriod = value;
                    // App.nPeriodSession remembers the index so a later InitData() restores the
                    // same choice. It is -1 when no item matches both ID and Code.
                    PickerItem _app = PayPeriodList.Where(x => x.ID == _selectedPayPeriod.ID && x.Code == _selectedPayPeriod.Code).FirstOrDefault();
                    App.nPeriodSession = PayPeriodList.IndexOf(_app);

                    int i = value.ID;
                    // Only the sign of the ID matters here: negative IDs are the Previous entries
                    // and positive ones the Current entries.
                    if (i < 0) { SelectedPeriodEnum = PayPeriod.Previous; } else { SelectedPeriodEnum = PayPeriod.Current; }
                    selectedPayCycleDesc = value.Code;

                    // During the first load nType is still 0, so selecting the default period
                    // there does not trigger a fetch. After that, a change reloads the current
                    // mode.
                    if (nType > 0) //then is already selected an option
                    {
                        PeriodChanged = true;
                        CallTimeSheet(SelectedPeriodEnum, nType);

                    }

                    OnPropertyChanged("SelectedPayPeriod");
                }
            }
        }

        private Color _selectedTabTextColor;
        private Color _unSelectedTabTextColor;
        private Color _selectedTabBackgroundColor;
        private Color _unSelectedTabBackgroundColor;

        public int selectedPayCycle;
        public ICommand LoadMoreCommand { get; set; }
        /// <summary>
        /// List mode shared by all methods: 0 before the first load, 1 by group, 2 by name, 3 by
        /// exception, 4 the approveClean list, 5 the approveSelect list. InitData() moves it from 0
        /// to 1, and InitData(int) sets it to its argument.
        /// </summary>
        public int nType = 0;

        /// <summary>
        /// Previous or Current, derived from the sign of the picker ID. It is passed to every paged
        /// query and to TimesheetUnopenedView.
        /// </summary>
        public PayPeriod SelectedPeriodEnum;
        /// <summary>
        /// Pay-cycle description (the picker item's Code) sent with the paged queries. It is null
        /// when only the generic Previous/Current items, which have no Code, were built.
        /// </summary>
        private string selectedPayCycleDesc;

        ////////////////////////
        Boolean AllowLoadMoreData;
        /// <summary>
        /// Page counter for GetPagedTimesheetSummary. GetTimeSheet resets it to 1, and LoadMoreData
        /// increments it before each fetch.
        /// </summary>
        int CurrentPage = 1;
        /// <summary>
        /// Rows per page. With 250 matching rows, page one gives 100 and AllowLoadMoreData stays
        /// true, page two brings the list to 200, and page three brings it to 250, which stops
        /// further loading.
        /// </summary>
        int PageSize = 100;
        ////////////////////////

        private void selectedEmployeeSwiped(Object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Queues the swiped employee's timesheet for approval and reloads the current mode; unlike
        /// OnTapped1Confirm it does not post the queue itself. s must print as an integer employee
        /// sequence present in _timesheetSummaryList: otherwise Convert.ToInt32 throws or the index
        /// is -1 and the indexer throws, and this method catches neither.
        /// </summary>
        public void OnSwiped(Object s)
        {
            string _tappedID = s.ToString();
            int iSeq = Convert.ToInt32(_tappedID);
            int i = _timesheetSummaryList.IndexOf(_timesheetSummaryList.Where(q => q.iEmployeeSeq == iSeq).FirstOrDefault());

            if (cTimeSheetNumber == "")
            {
                cTimeSheetNumber = _timesheetSummaryList[i].iTimesheetSeq.ToString();
            }
            else
            {
                cTimeSheetNumber = cTimeSheetNumber + "," + _timesheetSummaryList[i].iTimesheetSeq.ToString();
            }
            //then set tap2
            if (RecordFound == true)
            {
                // Moves the row from its first-tap state to its second-tap state.
                _timesheetSummaryList[i].Tap1 = false;
                _timesheetSummaryList[i].Tap2 = true;
            }
            // CallTimeSheet is async void, so the reload starts here and finishes later without
            // being awaited.
            CallTimeSheet(SelectedPeriodEnum, nType);
        }

        /// <summary>
        /// Bound as _OnTapApprove1 on approvable rows. It approves nothing itself; it only sends
        /// the row argument with ConfirmOnTapped to subscribers. OnTapped1Confirm takes the same
        /// argument.
        /// </summary>
        private void OnTapped1(Object s)
        {
            MessagingCenter.Send<ManageTimeSheetViewModel, Object>(this, "ConfirmOnTapped", s);
        }

        /// <summary>
        /// Opens the timesheet agreement page for one employee. It fetches that employee's pay
        /// periods, builds their picker items, picks the one matching pSelectedPeriod, fetches the
        /// timesheet detail for it, looks up the row's timesheet sequence and pushes
        /// TimesheetAgreementView. A failed fetch shows the server error and stops before
        /// navigation.
        /// </summary>
        private async Task CheckRequireAgreement(int iSeq)
        {
            try
            {
                string _title = "";
                // The title is copied only when the top page is ManageTimeSheetView; otherwise the
                // agreement page gets an empty title.
                Page currentPage = _navigation.NavigationStack[_navigation.NavigationStack.Count - 1];
                if (currentPage.GetType() == typeof(ManageTimeSheetView))
                {
                    _title = currentPage.Title;
                }

                DataResponseList<FenteRio.Data.Models.PayPeriodModel.PayPeriod> response = await App.Context.GetPayPeriods<FenteRio.Data.Models.PayPeriodModel.PayPeriod>(iSeq);
                if (response._errorCode == ErrorCodes.OK)
                {
                    _payPeriodObjList = response.DataList.ToList();
                }
                else
                {
                    _payPeriodObjList = new List<FenteRio.Data.Models.PayPeriodModel.PayPeriod>();
                    DisplayError(response._errorCode);
                    return;
                }

                // Nulls are dropped here, so the null check inside the loop below never finds one.
                _payPeriodObjList = _payPeriodObjList.Where(p => p != null).ToList();

                List<PickerItem> _payPeriodList = new List<PickerItem>();
                foreach (FenteRio.Data.Models.PayPeriodModel.PayPeriod payPeriodObj in _payPeriodObjList)
                {
                    if (payPeriodObj != null)
                    {
                        // A missing date prints as an empty string. For example, a Current period
                        // from 3 March to 16 March reads "03/03 - 03/16 (Current)", with the
                        // localized word.
                        String strStartDate = (payPeriodObj.dStartDate == null) ? "" : payPeriodObj.dStartDate.Value.ToString("MM/dd");
                        String strEndDate = (payPeriodObj.dEndDate == null) ? "" : payPeriodObj.dEndDate.Value.ToString("MM/dd");
                        // Any enum value other than Previous gets the Current label.
                        string strPeriodEnum = (payPeriodObj.PayPeriodEnum == FenteRio.Data.Enumerations.PayPeriod.Previous) ? PortableResources.Resources.AppResources.Previous : PortableResources.Resources.AppResources.Current;
                        _payPeriodList.Add(new PickerItem()
                        {
                            ID = (int)payPeriodObj.PayPeriodEnum,
                            Description = strStartDate + " - " + strEndDate + " (" + strPeriodEnum + ")"
                        });
                    }
                }

                // Sorted by the enum's integer value.
                _payPeriodList = _payPeriodList.OrderBy(p => p.ID).ToList();
                // A placeholder period that carries only pSelectedPeriod. Setting
                // SelectedPayPeriodwithAgreement on the next line swaps it for the fetched period
                // with the same enum value.
                _selectedPayPeriodObj = new FenteRio.Data.Models.PayPeriodModel.PayPeriod() { PayPeriodEnum = pSelectedPeriod }; // status
                SelectedPayPeriodwithAgreement = _payPeriodList.SingleOrDefault(p => p.ID == (int)_selectedPayPeriodObj.PayPeriodEnum);
                // If no picker item matched, the selection is null and this read throws, which the
                // catch reports as the generic error.
                var defaultPayPeriod = (PayPeriod)Enum.ToObject(typeof(PayPeriod), _selectedPayPeriodwithAgreement.ID);

                DataResponseList<TimesheetDetail> detailResponse = await App.Context.GetTimesheetDetail<TimesheetDetail>(iSeq, defaultPayPeriod);
                if (detailResponse._errorCode == ErrorCodes.OK)
                {
                    TimesheetList = detailResponse.DataList;
                }
                else
                {
                    TimesheetList = new ObservableCollection<TimesheetDetail>();
                    DisplayError(detailResponse._errorCode);
                    return;
                }

                // The employee must be in _timesheetSummaryList, because the agreement page needs
                // the row's timesheet sequence, not the employee sequence.
                int i = _timesheetSummaryList.IndexOf(_timesheetSummaryList.Where(q => q.iEmployeeSeq == iSeq).FirstOrDefault());
                _timesheetSeq = _timesheetSummaryList[i].iTimesheetSeq;

                TimesheetAgreementViewModel viewModel = new TimesheetAgreementViewModel(_navigation, TimesheetList, _selectedPayPeriodObj, _timesheetSeq, iSeq, "", "");
                await _navigation.PushAsync(new TimesheetAgreementView(viewModel) { Title = _title });
            }
            catch (Exception ex)
            {
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Confirms an _OnTapApprove1 tap for the employee whose sequence s carries. When the
        /// user's lTimesheetMessage is set, the agreement page is opened and nothing is queued;
        /// otherwise the row's timesheet is added to cTimeSheetNumber and marked as tapped. In both
        /// cases OnTapped2 then posts whatever is queued, and the current mode is reloaded.
        /// </summary>
        public async void OnTapped1Confirm(Object s)
        {
            try 
            {
                string _tappedID = s.ToString();
                int iSeq = Convert.ToInt32(_tappedID);

                bool require = false;
                if (App.Context.Access.User != null)
                {
                    require = App.Context.Access.User.lTimesheetMessage;
                }

                if (require)
                {
                    // Awaited, so the agreement page is pushed before OnTapped2 and the reload
                    // run.
                    await CheckRequireAgreement(iSeq);
                }
                else
                {
                    int i = _timesheetSummaryList.IndexOf(_timesheetSummaryList.Where(q => q.iEmployeeSeq == iSeq).FirstOrDefault());
                    if (cTimeSheetNumber == "")
                    {
                        cTimeSheetNumber = _timesheetSummaryList[i].iTimesheetSeq.ToString();
                    }
                    else
                    {
                        cTimeSheetNumber = cTimeSheetNumber + "," + _timesheetSummaryList[i].iTimesheetSeq.ToString();
                    }

                    //then set tap2
                    if (RecordFound == true)
                    {
                        _timesheetSummaryList[i].Tap1 = false;
                        _timesheetSummaryList[i].Tap2 = true;
                    }
                }

                // OnTapped2 starts WriteApproval without awaiting it, and CallTimeSheet is async
                // void, so the post and the reload run interleaved. WriteApproval reloads again by
                // itself when a post succeeds.
                OnTapped2(s);
                CallTimeSheet(SelectedPeriodEnum, nType);
            }
            catch (Exception ex)
            {
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Handler for _OnTapApprove2 and the last step of OnTapped1Confirm. It clears the row's
        /// Tap2 and hands the queue to WriteApproval, which does nothing while cTimeSheetNumber is
        /// empty.
        /// </summary>
        private void OnTapped2(Object s)
        {
            try
            {
                string _tappedID = s.ToString();
                int iSeq = Convert.ToInt32(_tappedID);
                int i = 0;

                // With no records, the row is not looked up and index 0 is never used.
                if (RecordFound == true) { i = _timesheetSummaryList.IndexOf(_timesheetSummaryList.Where(q => q.iEmployeeSeq == iSeq).FirstOrDefault()); }

                //then set tap2
                if (RecordFound == true) { _timesheetSummaryList[i].Tap2 = false; }

                //Notice that Approve button is not enabled until the user taps twice
                WriteApproval();
            }
            catch (Exception ex)
            {
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Sets defaults, reads the tab colours from App.MergedDictionary, starts GetGroup without
        /// awaiting it, subscribes to the filter page's FilterClicked and copies the approval rules
        /// from the user's profile, then wires every command. The constructor itself fetches no
        /// timesheet rows.
        /// </summary>
        public ManageTimeSheetViewModel(INavigation navigation, FunctionKey pFunctionKeyObj)
        {
            SelectAll = true;
            RecordFound = true;
            PayCycleDesc = new ObservableCollection<PayCycleDescription>();
            _ShowSelect = true;
            _ShowPicker = true;
            _errorMessage1 = "";
            _errorMessage2 = "";
            _View1A = true;
            cTimeSheetNumber = "";
            _View3 = true;
            _CheckedAllVisible = true;
            _CheckedGroupVisible = true;
            // The four tab colours are read once here; SetTabSelected paints the three sort tabs
            // from them.
            _selectedTabTextColor = (Color)App.MergedDictionary["Link"];
            _unSelectedTabTextColor = (Color)App.MergedDictionary["DefaultText"];
            _selectedTabBackgroundColor = (Color)App.MergedDictionary["TabSelectedBackground"];
            _unSelectedTabBackgroundColor = (Color)App.MergedDictionary["TabBackground"];

            // Paging System
            AllowLoadMoreData = true;
            // Paging starts at page 1 of 100 rows, with loading more allowed until a first fetch
            // reports the total.
            CurrentPage = 1;
            PageSize = 100;
            /////////////////////////////////////////////////////////////////////

            CheckNetworkStatus();
            GetGroup();
            _navigation = navigation;
            // Device.OnPlatform takes the iOS, Android and Windows Phone values in that order, so
            // isIOS is true on iOS and false on Android.
            isIOS = Device.OnPlatform(true, false, true);
            OnTapCommand = new Command(() => { MessagingCenter.Send <ManageTimeSheetViewModel>(this, "Hamburger"); });
            _filterViewModel = new GroupFilterViewModel(_navigation, FilterType.Timesheet);
            // Applying a filter reloads the current mode through LoadData().
            _filterViewModel.FilterClicked += _filterViewModel_FilterClicked;
            _functionKeyObj = pFunctionKeyObj;
            Approvable = true;
            ApprovalLevel = App.Context.Access.User.nApprovalLevel;

            RequireProgressive = false;
            if (App.Context.Access.User != null) 
            {
                RequireProgressive = App.Context.Access.User.lProgressiveApproval;
            }

            RequireMissingPunchCheck = false;
            if (App.Context.Access.User != null)  {
                RequireMissingPunchCheck = !App.Context.Access.User.lAllowApproveWithMissingPunch;
            }

            RequireAbsentCheck = false;
            if (App.Context.Access.User != null)  {
                RequireAbsentCheck = !App.Context.Access.User.lAllowApproveWithAbsent;
            }

            // lAllowApproveWithUnconfirmedPunch is read through ?., so a missing user or a null
            // setting gives false, and a set value is negated like the two checks above.
            RequireUnconfirmPunchCheck = App.Context.Access.User?.lAllowApproveWithUnconfirmedPunch != null ? !(bool)App.Context.Access.User?.lAllowApproveWithUnconfirmedPunch : false;

            //////////////////////////////////////////////////////////
            sortByGroup = new Command(() =>
            {
                View1A = true;
                View1B = false;
                // Mode 1 groups the rows by cFullGroup.
                CallTimeSheet(SelectedPeriodEnum, 1);
            });

            sortByName = new Command(() =>
            {
                View1A = false;
                View1B = true;
                CallTimeSheet(SelectedPeriodEnum, 2);
            });

            sortByException = new Command(() =>
            {
                View1A = true;
                View1B = false;
                CallTimeSheet(SelectedPeriodEnum, 3);
            });

            // Opens the approveClean list (mode 4) from the rows already loaded, with no new
            // fetch. NoExceptionClick makes this first build leave every row unchecked.
            approveClean = new Command(() =>
            {
                NoExceptionClick = true;
                View1A = true;
                View1B = false;
                nApproveType = 1;
                CallTimeSheet(SelectedPeriodEnum, 4);
                View4 = true;
                nTapOn = 1;
            });

            // Opens the approveSelect list (mode 5) of every unapproved, approvable row already
            // loaded, checked or unchecked according to SelectAll.
            approveSelect = new Command(() =>
            {
                View1A = true;
                View1B = false;
                nApproveType = 2;
                CallTimeSheet(SelectedPeriodEnum, 5);
                View4 = true;
                nTapOn = 1;
            });

            // Leaves the approval list and reloads mode 1 from page one.
            cancelApproval = new Command(() =>
            {
                View3 = true;
                View4 = false;
                View5 = false;
                CallTimeSheet(SelectedPeriodEnum, 1);
                nTapOn = 0;
            });

            submitApproval = new Command(() =>
            {
                ApproveIt();
            });

            FilterAction = new Command(async () =>
            {
                if (!FilterAlreadyClicked)
                {
                    FilterAlreadyClicked = true;
                    try
                    {
                        // The pay-code and status pickers are built only the first time; later
                        // opens reuse them and keep the user's choices.
                        if (_filterViewModel.PaycodePickerItemList == null)
                        {
                            await _filterViewModel.InitData();
                            _filterViewModel.SelectedPaycodePickerItem = _filterViewModel.PaycodePickerItemList[0];
                        }

                        if (_filterViewModel.StatusPickerItemList == null)
                        {
                            List<PickerItem> _statusItemList = new List<PickerItem>();
                            // Status choices by ID: 0 All, 1 Approved, 2 CleanPunch, 3
                            // MissingPunch, 4 Absent. All is preselected and also stored as
                            // PickerAll.
                            _statusItemList.Add(new PickerItem { ID = 0, Description = PortableResources.Resources.AppResources.All });
                            _statusItemList.Add(new PickerItem { ID = 1, Description = PortableResources.Resources.AppResources.Approved});
                            _statusItemList.Add(new PickerItem { ID = 2, Description = PortableResources.Resources.AppResources.CleanPunch});
                            _statusItemList.Add(new PickerItem { ID = 3, Description = PortableResources.Resources.AppResources.MissingPunch}); 
                            _statusItemList.Add(new PickerItem { ID = 4, Description = PortableResources.Resources.AppResources.Absent});
                            _filterViewModel.StatusPickerItemList = new ObservableCollection<PickerItem>(_statusItemList);
                            _filterViewModel.SelectedStatusPickerItem = _filterViewModel.StatusPickerItemList[0];
                            _filterViewModel.PickerAll = _filterViewModel.StatusPickerItemList[0].Description;
                        }

                        await _navigation.PushAsync(new GroupFilterView(_filterViewModel) { Title = PortableResources.Resources.AppResources.FilterTimesheets });

                    }
                    catch (Exception ex)
                    {
                        DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                        PostError(ex);
                    }
                    // Reset once the push completes, not when the filter page closes.
                    FilterAlreadyClicked = false;
                }
            });

            // Opens the unopened-timesheet page for the current period; the push is not awaited.
            OpenTimesheetCommand = new Command(() => { _navigation.PushAsync(new TimesheetUnopenedView(SelectedPeriodEnum, _functionKeyObj)); });

            // Re-runs the current mode, so modes 4 and 5 check every row again; in modes 1 to 3
            // this also refetches page one.
            SelectAllAction = new Command(async () =>
            {
                SelectAll = true;
                await InitData(nType);
            });

            DeselectAllAction = new Command(async () =>
            {
                SelectAll = false;
                await InitData(nType);
            });

            // Paging applies only to the sort modes 1 to 3; the approval lists work on rows
            // already loaded.
            LoadMoreCommand = new Command(() =>
            {
                if (AllowLoadMoreData)
                {
                    if (nType == 1 || nType == 2 || nType == 3)
                        LoadMoreData();
                }

            });
        }

        /// <summary>
        /// Same navigation as OpenTimesheetCommand.
        /// </summary>
        private void CallAddTimesheet()
        {
            _navigation.PushAsync(new TimesheetUnopenedView(SelectedPeriodEnum, _functionKeyObj));
        }

        /// <summary>
        /// Wraps InitData(int) with the busy indicator. The fetch itself reads SelectedPeriodEnum
        /// rather than payPeriod. The nType parameter hides the field of the same name, and
        /// InitData(int) stores it into the field.
        /// </summary>
        public async void CallTimeSheet(PayPeriod payPeriod, int nType)
        {
            IsBusy = true;
            await InitData(nType);
            IsBusy = false;
        }


        /// <summary>
        /// Timesheet approvals: Confirm dialog
        /// </summary>
        public void ApproveIt()
        {
            // Adds the timesheet of every checked row in the current sorted query to
            // cTimeSheetNumber, then sends "Confirm" with the count, or "ConfirmZeroCounter" when
            // no row is checked. Nothing is posted here; WriteApproval does that. sorted is a
            // deferred LINQ query, so walking it runs the grouping again over the collection it
            // was built from.
            int _cIndex = 0;
            try
            {
                foreach (Grouping<string, TimesheetSummary> item in sorted)
                {
                    foreach (TimesheetSummary item2 in item.GroupItems)
                    {
                        if (item2.Checked)
                        {
                            if (cTimeSheetNumber == "")
                            {
                                cTimeSheetNumber = item2.iTimesheetSeq.ToString();
                            }
                            else
                            {
                                cTimeSheetNumber = cTimeSheetNumber + "," + item2.iTimesheetSeq.ToString();
                            }
                            _cIndex++;
                        }
                    }
                }


                // Entries already queued stay in front: a queue of "512" plus checked rows 734 and
                // 901 gives "512,734,901", with a count of 2.
                if (_cIndex > 0)
                {
                    MessagingCenter.Send<ManageTimeSheetViewModel, int>(this, "Confirm", _cIndex);

                }
                else if (_cIndex == 0)
                {
                    MessagingCenter.Send<ManageTimeSheetViewModel>(this, "ConfirmZeroCounter");
                }

            }
            catch (Exception ex)
            {
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Posts the queued timesheet sequences in one call and empties the queue whatever the
        /// outcome. At least one success in the returned list counts as success for the whole
        /// batch: the success message is sent, page one is refetched and the current mode is
        /// rebuilt. An OK response with no successes or no list shows the failure message; any
        /// other error code goes to DisplayError.
        /// </summary>
        public async void WriteApproval()
        {
            try
            {
                if (cTimeSheetNumber != "")
                {
                    DataResponseList<PostResponseObject> response;

                    IsBusy = true;
                    response = await App.Context.ApproveTimesheets(cTimeSheetNumber, CheckNetworkConnection(), "");
                    IsBusy = false;
                    // Cleared right after the post, so the next call starts from an empty queue.
                    cTimeSheetNumber = "";

                    if (response._errorCode == ErrorCodes.OK)
                    {
                        if (response.DataList != null)
                        {
                            List<PostResponseObject> successList = response.DataList.Where(x => x.Success == true).ToList();

                            if (successList != null && successList.Count > 0)
                            {
                                errorMessage1 = PortableResources.Resources.AppResources.Success;
                                errorMessage2 = PortableResources.Resources.AppResources.ApprovalUpdated;
                                // The same message name carries both outcomes; the text to show is
                                // in errorMessage1 and errorMessage2.
                                MessagingCenter.Send<ManageTimeSheetViewModel>(this, "Error");
                                // GetTimeSheet refreshes page one, and CallTimeSheet then rebuilds
                                // the current mode, which in modes 1 to 3 fetches page one again.
                                await GetTimeSheet();
                                CallTimeSheet(SelectedPeriodEnum, nType);
                                nTapOn = 0;
                                cTimeSheetNumber = "";
                            }
                            else
                            {
                                errorMessage1 = PortableResources.Resources.AppResources.Error;
                                errorMessage2 = PortableResources.Resources.AppResources.ApprovalFailed;
                                MessagingCenter.Send<ManageTimeSheetViewModel>(this, "Error");
                                return;
                            }
                        }
                        else
                        {
                            errorMessage1 = PortableResources.Resources.AppResources.Error;
                            errorMessage2 = PortableResources.Resources.AppResources.ApprovalFailed;
                            MessagingCenter.Send<ManageTimeSheetViewModel>(this, "Error");
                            return;
                        }
                    }
                    else
                    {
                        DisplayError(response._errorCode);
                    }
                }
            }
            catch (Exception ex)
            {
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Replaces the three sort commands with versions that only reload, without the
        /// View1A/View1B switching done by the constructor's versions.
        /// </summary>
        public void InitButton()
        {
            sortByGroup = new Command(() =>
            {
                CallTimeSheet(SelectedPeriodEnum, 1);
            });
            sortByName = new Command(() =>
            {
                CallTimeSheet(SelectedPeriodEnum, 2);
            });
            sortByException = new Command(() =>
            {
                CallTimeSheet(SelectedPeriodEnum, 3);
            });
        }

        /// <summary>
        /// Raised by the filter page; reloads the current mode with the new filter values.
        /// </summary>
        void _filterViewModel_FilterClicked(object sender, EventArgs e)
        {
            LoadData();
        }

        /// <summary>
        /// Reloads the current mode without the busy indicator.
        /// </summary>
        public async void LoadData()
        {
            await InitData(nType);
        }

        /// <summary>
        /// Mode 0 builds the pay-period picker through InitData(); any other mode reloads that mode
        /// with the busy indicator.
        /// </summary>
        public async Task LoadData(int _nType)
        {
            if(_nType == 0)
                await InitData();
            else
            {
                IsBusy = true;
                await InitData(_nType);
                IsBusy = false;
            }
        }

        /// <summary>
        /// Uses the cached App.Context.Groups when it has entries, otherwise fetches the groups,
        /// then sets GroupCaption for the group-by setting. Exactly one group must carry that
        /// number: none or several end in the generic error. The constructor does not await this
        /// method, so GroupCaption may arrive after the first list.
        /// </summary>
        public async void GetGroup()
        {
            try
            {
                ObservableCollection<FenteRio.Data.Models.GroupModel.Group> groupList = new ObservableCollection<FenteRio.Data.Models.GroupModel.Group>();
                if (App.Context.Groups != null && App.Context.Groups.Count > 0)
                {
                    groupList = App.Context.Groups;
                }
                if (groupList.Count == 0)
                {
                    DataResponseList<FenteRio.Data.Models.GroupModel.Group> response = await App.Context.GetGroups<FenteRio.Data.Models.GroupModel.Group>();
                    if (response._errorCode == ErrorCodes.OK)
                    {
                        groupList = response.DataList;
                    }
                    else
                    {
                        DisplayError(response._errorCode);
                    }
                }

                if (App.Context.Settings.nGroupNumberToGroupBy > 0)
                {
                    GroupCaption = groupList.SingleOrDefault(s => s.iGroupNumber == App.Context.Settings.nGroupNumberToGroupBy).cGroupCaption;
                }
            }
            catch (Exception ex)
            {
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }


        /// <summary>
        /// Decides whether this user may approve a row by checking the profile rules in turn; the
        /// first failing rule returns false. With progressive approval and ApprovalLevel 2, a row
        /// with status 1 passes, while status 0 or 2 fails. The &amp; operators on bools evaluate
        /// both sides but give the same result as &amp;&amp;.
        /// </summary>
        private Boolean CheckApprovable(int _ApprovalLevel, int _nApprovalStatus, Boolean _lAbsenceException, Boolean _lMissPunchException, Boolean lUnconfirmPunchException)
        {
            if (RequireProgressive)
            {
                if (_ApprovalLevel != (_nApprovalStatus + 1))
                {
                    return (false);
                }
            }

            if (RequireMissingPunchCheck & _lMissPunchException)
            {
                return (false);
            }

            if (RequireAbsentCheck & _lAbsenceException)
            {
                return (false);
            }

            if (RequireUnconfirmPunchCheck & lUnconfirmPunchException)
            {
                return (false);
            }

            return (true);
        }

        /// <summary>
        /// Fetches page one of the timesheet summary with the current sort, period, pay cycle and
        /// all filter values, and replaces _timesheetSummaryList with it. It returns the server's
        /// total row count, or 0 on error. An empty or failed result clears EmployeesGrouped and
        /// sets RecordFound to false.
        /// </summary>
        public async Task<int> GetTimeSheet()
        {
            int totalCount = 0;
            try
            {
                

                CurrentPage = 1;
                // Besides the two zeros, the arguments are page, page size, sort code, period,
                // pay-cycle description, group filters, first and last name, pay types, then the
                // tardy, absent, missing-punch, overtime and early-out flags.
                DataResponse<PagedResponse<TimesheetSummary>> response = await App.Context.GetPagedTimesheetSummary<TimesheetSummary>(
                    CurrentPage, PageSize, GetSortBy(), SelectedPeriodEnum, selectedPayCycleDesc, 0, GetGroupFilterList(), 0,
                    _filterViewModel.FirstName, _filterViewModel.LastName, GetPayTypeList(),
                    _filterViewModel.Tardy.IsSelected, _filterViewModel.Absent.IsSelected, _filterViewModel.MissingPunch.IsSelected, _filterViewModel.Overtime.IsSelected, _filterViewModel.Earlyout.IsSelected);
             
                if (response._errorCode == ErrorCodes.OK)
                {
                    _timesheetSummaryList = new ObservableCollection<TimesheetSummary>(response.Data.PagedList);

                    AllowLoadMoreData = _timesheetSummaryList.Count < response.Data.ItemTotal; //true if more data is available.
                    totalCount = response.Data.ItemTotal;
                }
                else
                {
                    _timesheetSummaryList = new ObservableCollection<TimesheetSummary>();
                    DisplayError(response._errorCode);
                }


                if (_timesheetSummaryList == null || _timesheetSummaryList.Count() == 0)
                {
                    RecordFound = false;
                    EmployeesGrouped = new ObservableCollection<Grouping<string, TimesheetSummary>>();
                }
                else
                {
                    RecordFound = true;
                }
            }
            catch (Exception ex)
            {
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
            return (totalCount);
        }

        /// <summary>
        /// Shows the no-record message through the same "Error" channel that WriteApproval uses.
        /// </summary>
        private void ShowMessage()
        {
            errorMessage1 = PortableResources.Resources.AppResources.NoRecordFound;
            errorMessage2 = PortableResources.Resources.AppResources.FilterNoData;
            MessagingCenter.Send<ManageTimeSheetViewModel>(this, "Error");
        }

        private async void callInitData(int _Type)
        {
            await InitData(_Type);
        }

        /// <summary>
        /// Event arguments carrying a single time value.
        /// </summary>
        public class TimeOfTick : EventArgs
        {
            private DateTime TimeNow;
            public DateTime Time
            {
                get { return TimeNow; }
                set { TimeNow = value; }
            }
        }

        /// <summary>
        /// First-load setup of the pay-period picker. It does work only while nType is 0, when it
        /// builds the picker and selects the default or remembered period, or while PeriodChanged
        /// is set; either way it ends by clearing PeriodChanged and setting nType to 1. When
        /// entered only because PeriodChanged is set, nothing is rebuilt.
        /// </summary>
        public async Task InitData()
        {
            if (nType == 0 || PeriodChanged)
            {
                if (nType == 0)
                {
                    // Pay-cycle descriptions are fetched on every first load. A failure shows the
                    // error and keeps the previous PayCycleDesc.
                    DataResponseList<PayCycleDescription> response1 = await App.Context.GetPayCycleDescriptions<PayCycleDescription>();
                    if (response1._errorCode == ErrorCodes.OK)
                    {
                        PayCycleDesc = response1.DataList;
                    }
                    else
                    {
                        DisplayError(response1._errorCode);
                    }
                }

                try
                {
                    if (nType == 0)
                    {
                        // Cleared first so that a repeated first load does not duplicate entries.
                        PayPeriodList.Clear();
                        int nPay = 1;

                        if (PayCycleDesc.Count() > 0)
                        {
                            foreach (PayCycleDescription employeeRecord in PayCycleDesc)
                            {
                                // Cycle n gets ID -n for Previous and n for Current, and both
                                // carry the cycle's description as Code.
                                PayPeriodList.Add(new PickerItem() { ID = -(nPay), Description = "[" + PortableResources.Resources.AppResources.Previous_Pay_Period + "] - " + employeeRecord.cDescription, Code = employeeRecord.cDescription });
                                PayPeriodList.Add(new PickerItem() { ID = (nPay), Description = "[" + PortableResources.Resources.AppResources.Current_Pay_Period + "] - " + employeeRecord.cDescription, Code = employeeRecord.cDescription });
                                nPay++;
                            }
                        }
                        else
                        {
                            // An empty description list gets one more fetch attempt.
                            DataResponseList<PayCycleDescription> response1 = await App.Context.GetPayCycleDescriptions<PayCycleDescription>();
                            if (response1._errorCode == ErrorCodes.OK)
                            {
                                PayCycleDesc = response1.DataList;
                            }
                            else
                            {
                                DisplayError(response1._errorCode);
                            }

                            if (PayCycleDesc.Count() > 0)
                            {
                                foreach (PayCycleDescription employeeRecord in PayCycleDesc)
                                {
                                    PayPeriodList.Add(new PickerItem() { ID = -(nPay), Description = "[" + PortableResources.Resources.AppResources.Previous_Pay_Period + "] - " + employeeRecord.cDescription, Code = employeeRecord.cDescription });
                                    PayPeriodList.Add(new PickerItem() { ID = (nPay), Description = "[" + PortableResources.Resources.AppResources.Current_Pay_Period + "] - " + employeeRecord.cDescription, Code = employeeRecord.cDescription });
                                    nPay++;
                                }
                            }
                            else
                            {
                                // With no pay cycles at all, a single generic pair with IDs -1 and
                                // 1 and no Code is offered.
                                PayPeriodList.Add(new PickerItem() { ID = -1, Description = "[" + PortableResources.Resources.AppResources.Previous_Pay_Period + "]" });
                                PayPeriodList.Add(new PickerItem() { ID = 1, Description = "[" + PortableResources.Resources.AppResources.Current_Pay_Period + "]" });
                            }
                        }

                        int dflt = App.Context.Settings.nPayPeriodEnum; // Timesheet preferable period            
                        string dfltCode = App.Context.Settings.cPayCycleDescription;

                        // The scan looks for entries whose Code equals the saved description and
                        // compares the sign of their ID (1 Current, -1 Previous) with the saved
                        // setting. With setting 1 and the saved cycle at indexes 2 (ID -2) and 3
                        // (ID 2), index 2 sets the sign to -1 and index 3 sets it to 1, which
                        // matches, so index 3 is chosen.
                        int _SelectedPayPeriodIndex = -1;
                        int _currentSet = 0;
                        if (nType == 0)
                        {

                            //Figure out the default value
                            for (int cID = 0; cID < PayPeriodList.Count(); cID++)
                            {
                                if (PayPeriodList[cID].Code == dfltCode && _currentSet == dflt)
                                {
                                    _SelectedPayPeriodIndex = cID;
                                }

                                if (PayPeriodList[cID].Code == dfltCode)
                                {
                                    if (PayPeriodList[cID].ID > 0)
                                        _currentSet = 1;
                                    else
                                        _currentSet = -1;

                                    if (_currentSet == dflt)
                                    {
                                        _SelectedPayPeriodIndex = cID;
                                    }
                                }
                            }

                            // App.nPeriodSession is -1 when no period has been remembered;
                            // otherwise the remembered index is restored instead of the default.
                            if (App.nPeriodSession == -1)
                            {
                                if (_SelectedPayPeriodIndex >= 0)
                                {

                                    SelectedPayPeriod = PayPeriodList[_SelectedPayPeriodIndex];
                                    App.nPeriodSession = _SelectedPayPeriodIndex;
                                }
                                else if ((dflt < PayPeriodList.Count()) && (dflt >= 0))
                                {
                                    // Without a matching entry, the saved setting is used as a
                                    // list index when it falls inside the list; otherwise the
                                    // first entry is selected.
                                    SelectedPayPeriod = PayPeriodList[dflt];
                                    App.nPeriodSession = dflt;
                                }
                                else
                                {
                                    dflt = 0;
                                    SelectedPayPeriod = PayPeriodList[dflt];
                                    App.nPeriodSession = dflt;
                                }

                            }
                            else
                            {
                                // The remembered index must be valid in the rebuilt list; an
                                // out-of-range index throws and is reported by the catch below.
                                SelectedPayPeriod = PayPeriodList[App.nPeriodSession];
                            }
                        }
                    } //End
                }
                catch (Exception ex)
                {
                    // A failure here leaves no summary list at all.
                    _timesheetSummaryList = null;
                    DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                    PostError(ex);
                }
                PeriodChanged = false;
                // Later LoadData() and CallTimeSheet calls therefore start from the group-sorted
                // mode.
                nType = 1;
            }
        }

        /// <summary>
        /// Marks one of the three sort tabs as selected and paints it with the selected colours,
        /// and the other two with the unselected ones. Any other string changes nothing.
        /// </summary>
        private void SetTabSelected(String selectedTab)
        {
            if (selectedTab == "Sort1")
            {
                Sort1 = true;
                Sort2 = false;
                Sort3 = false;
                Sort1TextColor = _selectedTabTextColor;
                Sort1BackgroundColor = _selectedTabBackgroundColor;
                Sort2TextColor = _unSelectedTabTextColor;
                Sort2BackgroundColor = _unSelectedTabBackgroundColor;
                Sort3TextColor = _unSelectedTabTextColor;
                Sort3BackgroundColor = _unSelectedTabBackgroundColor;
            }
            else if (selectedTab == "Sort2")
            {
                Sort1 = false;
                Sort2 = true;
                Sort3 = false;
                Sort1TextColor = _unSelectedTabTextColor;
                Sort1BackgroundColor = _unSelectedTabBackgroundColor;
                Sort2TextColor = _selectedTabTextColor;
                Sort2BackgroundColor = _selectedTabBackgroundColor;
                Sort3TextColor = _unSelectedTabTextColor;
                Sort3BackgroundColor = _unSelectedTabBackgroundColor;
            }
            else if (selectedTab == "Sort3")
            {
                Sort1 = false;
                Sort2 = false;
                Sort3 = true;
                Sort1TextColor = _unSelectedTabTextColor;
                Sort1BackgroundColor = _unSelectedTabBackgroundColor;
                Sort2TextColor = _unSelectedTabTextColor;
                Sort2BackgroundColor = _unSelectedTabBackgroundColor;
                Sort3TextColor = _selectedTabTextColor;
                Sort3BackgroundColor = _selectedTabBackgroundColor;
            }
        }

        /// <summary>
        /// The last grouping query built by InitData(int). It is deferred: each enumeration (the
        /// row set-up loop, the EmployeesGrouped copy, ApproveIt) runs it again over the collection
        /// it was created from.
        /// </summary>
        public IEnumerable<Grouping<String, TimesheetSummary>> sorted;

        /// <summary>
        /// Rebuilds the list for mode _Type. Modes 1 to 3 fetch page one, then group, sort and set
        /// up every row; modes 4 and 5 filter the rows already loaded into an approval list with
        /// check boxes and clear the approval queue. A mode left with no rows ends with an empty
        /// EmployeesGrouped and RecordFound false. Modes 4 and 5 reach no await, so they complete
        /// synchronously.
        /// </summary>
        public async Task InitData(int _Type)
        {
            try
            {
                // Every call starts on the sorted-list view; modes 4 and 5 switch it.
                View3 = true;
                View4 = false;

                nType = _Type;

                // Empty prefix on iOS, Drawable/ on Android, Assets/ on Windows Phone.
                ImagePath = Device.OnPlatform<String>("", "Drawable/", "Assets/");
                // | evaluates every test. A null text also counts as set, because null != "" is
                // true.
                if (_filterViewModel.FirstName != "" |
                    _filterViewModel.LastName != "" |
                    _filterViewModel.GroupText1 != "" |
                    _filterViewModel.GroupText2 != "" |
                    _filterViewModel.GroupText3 != "" |
                    _filterViewModel.GroupText4 != "" |
                    _filterViewModel.GroupText5 != "" |
                    _filterViewModel.GroupText6 != "" |
                    _filterViewModel.GroupText7 != "" |
                    _filterViewModel.GroupText8 != "" |
                    _filterViewModel.Absent.IsSelected == true |
                    _filterViewModel.Tardy.IsSelected == true |
                    _filterViewModel.MissingPunch.IsSelected == true |
                    _filterViewModel.Earlyout.IsSelected == true |
                    _filterViewModel.Overtime.IsSelected == true)
                {

                    FilterStatus = true;
                }
                else
                {

                    FilterStatus = false;
                }
                if (nType == 1)
                {
                    SetTabSelected("Sort1");
                    ShowPicker = true;
                    // The pay-period picker is shown in the sort modes, and the select controls
                    // are hidden.
                    ShowSelect = !ShowPicker;

                    await GetTimeSheet();
                    TotalRecord = 0;

                    if (RecordFound == true)
                    {
                        try
                        {
                            // Ordered by group and then name, and grouped by cFullGroup. Groups
                            // come out in the order of their first row, which makes them
                            // alphabetical by group.
                            sorted =
                                (from timesheetSummary in _timesheetSummaryList
                                 orderby timesheetSummary.cFullGroup, timesheetSummary.cFullName, timesheetSummary.cFullGroup
                                 group timesheetSummary by timesheetSummary.cFullGroup into EmployeeGroup
                                 select new Grouping<String, TimesheetSummary>(EmployeeGroup.Key, EmployeeGroup));

                            foreach (Grouping<string, TimesheetSummary> item in sorted)
                            {
                                // The counter restarts in each group, so within a group rows 1, 3
                                // and 5 get RegularRowColor and rows 2 and 4 get
                                // AlternateRowColor.
                                int _Counter = 0;

                                foreach (TimesheetSummary item2 in item.GroupItems)
                                {
                                    item2.View1 = true;
                                    item2.View2a = false;
                                    item2.View2b = false;

                                    // For the approval rule, absence here comes from the count
                                    // nAbsenceException being above zero.
                                    Boolean _lAbsenceException = false;
                                    if (item2.nAbsenceException > 0)
                                    {
                                        _lAbsenceException = true;
                                    }

                                    Approvable = CheckApprovable(ApprovalLevel, item2.nApprovalStatus, _lAbsenceException, item2.lMissPunchException, item2.lUnConfirmPunchException);
                                    // Only rows that pass the rules and are not yet approved get
                                    // the two tap commands and lApprovable set to true.
                                    if (Approvable)
                                    {
                                        if (item2.lApprovalStatus == false)
                                        {
                                            item2._OnTapApprove1 = new Command<object>(OnTapped1);
                                            item2._OnTapApprove2 = new Command<object>(OnTapped2);

                                            item2.lApprovable = true;
                                        }
                                        else
                                        {
                                            item2.lApprovable = false;
                                        }
                                    }
                                    else
                                    {
                                        item2.lApprovable = false;
                                    }

                                    TotalRecord++;
                                    _Counter++;
                                    if (_Counter % 2 == 1)
                                    {
                                        item2.rowColor = ((Color)App.MergedDictionary["RegularRowColor"]).ToHex();
                                    }
                                    else
                                    {
                                        item2.rowColor = ((Color)App.MergedDictionary["AlternateRowColor"]).ToHex();
                                    }

                                    // Icon 1 shows the approval state: grey and tappable while
                                    // unapproved, the approved image once approved, and a separate
                                    // image whenever nApprovalStatus is 1, which overrides both.
                                    if (!item2.lApprovalStatus)
                                    {
                                        item2.icon1Source = ImagePath + "approval2_bw.png";
                                        item2.Tap1 = true;
                                    }
                                    else
                                    {
                                        item2.icon1Source = ImagePath + "approval2.png";
                                    }
                                    if (item2.nApprovalStatus == 1)
                                    {
                                        item2.icon1Source = ImagePath + "approval2_1b.png";
                                    }

                                    if (item2.lMissPunchException == true)
                                    {
                                        item2.icon2Source = ImagePath + "Missing.png";
                                    }
                                    if (item2.lAbsenceException == true)
                                    {
                                        item2.icon3Source = ImagePath + "Absent.png";
                                    }
                                    if (item2.lTardyException == true)
                                    {
                                        item2.icon4Source = ImagePath + "Tardy.png";
                                    }
                                    if (item2.lEarlyOutException == true)
                                    {
                                        item2.icon5Source = ImagePath + "EarlyOut.png";
                                    }
                                    if (item2.lOvertimeException == true)
                                    {
                                        item2.icon6Source = ImagePath + "Overtime.png";
                                    }
                                    // Checked after the missing-punch test, so an unconfirmed
                                    // punch replaces the missing-punch image in icon 2.
                                    if (item2.lUnConfirmPunchException == true)
                                    {
                                        item2.icon2Source = ImagePath + "rightarrowp.png";
                                    }
                                }
                            }
                            EmployeesGrouped = new ObservableCollection<Grouping<string, TimesheetSummary>>(sorted);
                            
                        }
                        catch (Exception ex)
                        {
                            DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                            PostError(ex);
                        }
                    }
                }


                if (nType == 2)
                {
                    SetTabSelected("Sort2");
                    ShowPicker = true;
                    ShowSelect = !ShowPicker;
                    TotalRecord = 0;

                    await GetTimeSheet();

                    if (RecordFound == true)
                    {
                        try
                        {
                            
                            // All rows go into one group with an empty key, ordered by name.
                            sorted =
                                (from timesheetSummary in _timesheetSummaryList
                                 orderby timesheetSummary.cFullName
                                 group timesheetSummary by "" into EmployeeGroup
                                 select new Grouping<String, TimesheetSummary>(EmployeeGroup.Key, EmployeeGroup));


                            foreach (Grouping<string, TimesheetSummary> item in sorted)
                            {
                                int _Counter = 0;

                                foreach (TimesheetSummary item2 in item.GroupItems)
                                {
                                    TotalRecord++;
                                    _Counter++;
                                    if (_Counter % 2 == 1)
                                    {
                                        item2.rowColor = ((Color)App.MergedDictionary["RegularRowColor"]).ToHex();
                                    }
                                    else
                                    {
                                        item2.rowColor = ((Color)App.MergedDictionary["AlternateRowColor"]).ToHex();
                                    }

                                    if (!item2.lApprovalStatus)
                                    {
                                        item2.icon1Source = ImagePath + "approval2_bw.png";
                                        item2.Tap1 = true;
                                    }
                                    else
                                    {
                                        item2.icon1Source = ImagePath + "approval2.png";
                                    }
                                    if (item2.nApprovalStatus == 1)
                                    {
                                        item2.icon1Source = ImagePath + "approval2_1b.png";
                                    }

                                    if (item2.lMissPunchException == true)
                                    {
                                        item2.icon2Source = ImagePath + "Missing.png";
                                    }
                                    if (item2.lAbsenceException == true)
                                    {
                                        item2.icon3Source = ImagePath + "Absent.png";
                                    }
                                    if (item2.lTardyException == true)
                                    {
                                        item2.icon4Source = ImagePath + "Tardy.png";
                                    }
                                    if (item2.lEarlyOutException == true)
                                    {
                                        item2.icon5Source = ImagePath + "EarlyOut.png";

                                    }
                                    if (item2.lOvertimeException == true)
                                    {
                                        item2.icon6Source = ImagePath + "Overtime.png";
                                    }
                                    if (item2.lUnConfirmPunchException == true)
                                    {
                                        item2.icon2Source = ImagePath + "rightarrowp.png";
                                    }

                                    item2.View1 = true;
                                    item2.View2a = false;
                                    item2.View2b = false;
                                    // In this mode CheckApprovable receives lAbsenceException
                                    // directly.
                                    Approvable = CheckApprovable(ApprovalLevel, item2.nApprovalStatus, item2.lAbsenceException, item2.lMissPunchException, item2.lUnConfirmPunchException);
                                    if (Approvable)
                                    {
                                        if (item2.lApprovalStatus == false)
                                        {
                                            item2._OnTapApprove1 = new Command<object>(OnTapped1);
                                            item2._OnTapApprove2 = new Command<object>(OnTapped2);

                                            item2.lApprovable = true;
                                        }
                                        else
                                        {
                                            item2.lApprovable = false;
                                        }
                                    }
                                    else
                                    {
                                        item2.lApprovable = false;
                                    }
                                }
                            }
                            EmployeesGrouped = new ObservableCollection<Grouping<string, TimesheetSummary>>(sorted);
                        }
                        catch (Exception ex)
                        {
                            DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                            PostError(ex);
                        }
                    }
                }

                if (nType == 3)
                {
                    SetTabSelected("Sort3");
                    ShowPicker = true;
                    ShowSelect = !ShowPicker;
                    TotalRecord = 0;

                    await GetTimeSheet();

                    if (RecordFound == true)
                    {
                        try
                        {
                            // Each row gets a group label, and missing punch takes priority over
                            // absence: a row with both flags goes under Missing Punch.
                            foreach (TimesheetSummary item2 in _timesheetSummaryList)
                            {
                                item2.sortByException = "No Exception";
                                if (item2.lMissPunchException == true)
                                {
                                    item2.sortByException = "Missing Punch";
                                }
                                else if (item2.lAbsenceException == true)
                                {
                                    item2.sortByException = "Absent";
                                }
                            }
                            // The sort key concatenates the label, both exception descriptions and
                            // the name. Rows therefore order first by label, which puts the
                            // Absent, Missing Punch and No Exception groups in that order.
                            sorted =
                                (from timesheetSummary in _timesheetSummaryList
                                 orderby timesheetSummary.sortByException + timesheetSummary.cExceptionDesc2 + timesheetSummary.cExceptionDesc1 + timesheetSummary.cFullName
                                 group timesheetSummary by timesheetSummary.sortByException into EmployeeGroup
                                 select new Grouping<String, TimesheetSummary>(EmployeeGroup.Key, EmployeeGroup));

                            foreach (Grouping<string, TimesheetSummary> item in sorted)
                            {

                                int _Counter = 0;

                                foreach (TimesheetSummary item2 in item.GroupItems)
                                {
                                    TotalRecord++;
                                    _Counter++;
                                    if (_Counter % 2 == 1)
                                    {
                                        item2.rowColor = ((Color)App.MergedDictionary["RegularRowColor"]).ToHex();
                                    }
                                    else
                                    {
                                        item2.rowColor = ((Color)App.MergedDictionary["AlternateRowColor"]).ToHex();
                                    }

                                    if (!item2.lApprovalStatus)
                                    {
                                        item2.icon1Source = ImagePath + "approval2_bw.png";
                                        item2.Tap1 = true;
                                    }
                                    else
                                    {
                                        item2.icon1Source = ImagePath + "approval2.png";
                                    }
                                    if (item2.nApprovalStatus == 1)
                                    {
                                        item2.icon1Source = ImagePath + "approval2_1b.png";
                                    }

                                    if (item2.lMissPunchException == true)
                                    {
                                        item2.icon2Source = ImagePath + "Missing.png";
                                    }
                                    if (item2.lAbsenceException == true)
                                    {
                                        item2.icon3Source = ImagePath + "Absent.png";
                                    }
                                    if (item2.lTardyException == true)
                                    {
                                        item2.icon4Source = ImagePath + "Tardy.png";
                                    }
                                    if (item2.lEarlyOutException == true)
                                    {
                                        item2.icon5Source = ImagePath + "EarlyOut.png";
                                    }
                                    if (item2.lOvertimeException == true)
                                    {
                                        item2.icon6Source = ImagePath + "Overtime.png";
                                    }

                                    item2.View1 = true;
                                    item2.View2a = false;
                                    item2.View2b = false;
                                    Approvable = CheckApprovable(ApprovalLevel, item2.nApprovalStatus, item2.lAbsenceException, item2.lMissPunchException, item2.lUnConfirmPunchException);
                                    if (Approvable)
                                    {
                                        if (item2.lApprovalStatus == false)
                                        {
                                            item2._OnTapApprove1 = new Command<object>(OnTapped1);
                                            item2._OnTapApprove2 = new Command<object>(OnTapped2);

                                            item2.lApprovable = true;
                                        }
                                        else
                                        {
                                            item2.lApprovable = false;
                                        }
                                    }
                                    else
                                    {
                                        item2.lApprovable = false;
                                    }
                                }
                            }
                            EmployeesGrouped = new ObservableCollection<Grouping<string, TimesheetSummary>>(sorted);
                        }
                        catch (Exception ex)
                        {
                            DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                            PostError(ex);
                        }
                    }
                }



                if (nType == 4)
                {
                    // Approval list view: picker hidden, select controls shown.
                    View3 = false;
                    View4 = true;

                    ShowPicker = false;
                    ShowSelect = !ShowPicker;
                    // The queue is cleared so that ApproveIt starts from the check boxes alone.
                    cTimeSheetNumber = "";
                    nNotApproved = 0;
                    TotalRecord = 0;
                    try
                    {
                        // Takes the rows from the pages already loaded that have no tardy,
                        // missing-punch, absence, early-out or overtime exception, are unapproved
                        // and are marked lApprovable by the last sort-mode build. They are ordered
                        // by name and grouped by cGroupByDescription.
                        sorted =
                                (from timesheetSummary in _timesheetSummaryList
                                 orderby timesheetSummary.cFullName
                                 where (!timesheetSummary.lTardyException &
                                 !timesheetSummary.lMissPunchException &
                                 !timesheetSummary.lAbsenceException &
                                 !timesheetSummary.lEarlyOutException &
                                 !timesheetSummary.lOvertimeException &
                                 !timesheetSummary.lApprovalStatus &
                                 timesheetSummary.lApprovable)
                                 group timesheetSummary by timesheetSummary.cGroupByDescription into EmployeeGroup
                                 select new Grouping<String, TimesheetSummary>(EmployeeGroup.Key, EmployeeGroup));

                        foreach (Grouping<string, TimesheetSummary> item in sorted)
                        {
                            int _Counter = 0;

                            foreach (TimesheetSummary item2 in item.GroupItems)
                            {
                                TotalRecord++;
                                _Counter++;
                                if (_Counter % 2 == 1)
                                {
                                    item2.rowColor = ((Color)App.MergedDictionary["RegularRowColor"]).ToHex();
                                }
                                else
                                {
                                    item2.rowColor = ((Color)App.MergedDictionary["AlternateRowColor"]).ToHex();
                                }

                                item2.icon1Source = ImagePath + "approval2_bw.png";
                                if (item2.nApprovalStatus == 1)
                                {
                                    item2.icon1Source = ImagePath + "approval2_1b.png";
                                }

                                if (item2.lApprovalStatus == false)
                                {
                                    nNotApproved++;
                                }

                                if (item2.lMissPunchException == true)
                                {
                                    item2.icon2Source = ImagePath + "Missing.png";
                                }
                                if (item2.lAbsenceException == true)
                                {
                                    item2.icon3Source = ImagePath + "Absent.png";
                                }
                                if (item2.lTardyException == true)
                                {
                                    item2.icon4Source = ImagePath + "Tardy.png";
                                }
                                if (item2.lEarlyOutException == true)
                                {
                                    item2.icon5Source = ImagePath + "EarlyOut.png";
                                }
                                if (item2.lOvertimeException == true)
                                {
                                    item2.icon6Source = ImagePath + "Overtime.png";
                                }
                                if (item2.lUnConfirmPunchException == true)
                                {
                                    item2.icon2Source = ImagePath + "rightarrowp.png";
                                }
                                // lApprovable is recomputed here from the profile rules alone; the
                                // unapproved test lives in the where clause.
                                item2.lApprovable = CheckApprovable(ApprovalLevel, item2.nApprovalStatus, item2.lAbsenceException, item2.lMissPunchException, item2.lUnConfirmPunchException);
                                item2.Tap1 = false;
                                item2.Tap2 = false;
                                item2.View1 = false;
                                item2.View2a = true;
                                item2.View2b = false;

                                // When SelectOne is set, the current check marks are kept.
                                // Otherwise every row is checked when SelectAll is on and this is
                                // not the build right after approveClean.
                                if (SelectOne == false)
                                {
                                    if (SelectAll == true && NoExceptionClick == false)
                                    {
                                        item2.Checked = true;
                                    }
                                    else
                                    {
                                        item2.Checked = false;
                                    }
                                }
                            }
                        }
                        EmployeesGrouped = new ObservableCollection<Grouping<string, TimesheetSummary>>(sorted);
                        // Cleared after the first build, so Select All works on the next one.
                        NoExceptionClick = false;
                    }
                    catch (Exception ex)
                    {
                        DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                        PostError(ex);
                    }
                }



                if (nType == 5)
                {
                    View3 = false;
                    View4 = true;

                    ShowPicker = false;
                    ShowSelect = !ShowPicker;
                    cTimeSheetNumber = "";
                    nNotApproved = 0;
                    TotalRecord = 0;
                    try
                    {
                        // Takes every unapproved row marked lApprovable, whatever its exceptions.
                        sorted =
                            (from timesheetSummary in _timesheetSummaryList
                             orderby timesheetSummary.cFullName
                             where (!timesheetSummary.lApprovalStatus &
                             timesheetSummary.lApprovable)
                             group timesheetSummary by timesheetSummary.cGroupByDescription into EmployeeGroup
                             select new Grouping<String, TimesheetSummary>(EmployeeGroup.Key, EmployeeGroup));

                        foreach (Grouping<string, TimesheetSummary> item in sorted)
                        {
                            int _Counter = 0;
                            foreach (TimesheetSummary item2 in item.GroupItems)
                            {
                                TotalRecord++;
                                _Counter++;
                                if (_Counter % 2 == 1)
                                {
                                    item2.rowColor = ((Color)App.MergedDictionary["RegularRowColor"]).ToHex();
                                }
                                else
                                {
                                    item2.rowColor = ((Color)App.MergedDictionary["AlternateRowColor"]).ToHex();
                                }

                                item2.icon1Source = ImagePath + "approval2_bw.png";

                                if (item2.lApprovalStatus == false)
                                {
                                    nNotApproved++;
                                }

                                if (item2.lMissPunchException == true)
                                {
                                    item2.icon2Source = ImagePath + "Missing.png";
                                }
                                if (item2.lAbsenceException == true)
                                {
                                    item2.icon3Source = ImagePath + "Absent.png";
                                }
                                if (item2.lTardyException == true)
                                {
                                    item2.icon4Source = ImagePath + "Tardy.png";
                                }
                                if (item2.lEarlyOutException == true)
                                {
                                    item2.icon5Source = ImagePath + "EarlyOut.png";
                                }
                                if (item2.lOvertimeException == true)
                                {
                                    item2.icon6Source = ImagePath + "Overtime.png";
                                }
                                if (item2.lUnConfirmPunchException == true)
                                {
                                    item2.icon2Source = ImagePath + "rightarrowp.png";
                                }

                                item2.lApprovable = CheckApprovable(ApprovalLevel, item2.nApprovalStatus, item2.lAbsenceException, item2.lMissPunchException, item2.lUnConfirmPunchException);
                                item2.Tap1 = false;
                                item2.Tap2 = false;
                                item2.View1 = false;
                                item2.View2a = false;
                                item2.View2b = true;

                                if (SelectOne == false)
                                {
                                    // Check marks follow SelectAll alone in this mode.
                                    if (SelectAll == true)
                                    {
                                        item2.Checked = true;
                                    }
                                    else
                                    {
                                        item2.Checked = false;
                                    }
                                }

                                if (item2.nApprovalStatus == 1)
                                {
                                    item2.icon1Source = ImagePath + "approval2_1b.png";
                                }
                            }
                        }
                        EmployeesGrouped = new ObservableCollection<Grouping<string, TimesheetSummary>>(sorted);
                    }
                    catch (Exception ex)
                    {
                        DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                        PostError(ex);
                    }
                }


                // A mode with no rows is shown as an empty list, and RecordFound goes false, which
                // OnSwiped and the tap handlers read.
                if (nType > 0)
                {
                    if (EmployeesGrouped.Count() == 0 || TotalRecord == 0)
                    {
                        EmployeesGrouped = new ObservableCollection<Grouping<string, TimesheetSummary>>();
                        RecordFound = false;
                    }
                }
            }
            catch (Exception ex)
            {
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }
        
        /// <summary>
        /// Fetches the next page with the same query as GetTimeSheet, merges it into
        /// _timesheetSummaryList and rebuilds EmployeesGrouped for the current mode with the
        /// sort-mode row set-up. CurrentPage is incremented before the fetch; a failed fetch shows
        /// the error and leaves the list as it was.
        /// </summary>
        private async void LoadMoreData()
        {
            IsBusy = true;
            try
            {
                CurrentPage++; //Increment CurrentPage when user scrolls through more data.

                DataResponse<PagedResponse<TimesheetSummary>> response = await App.Context.GetPagedTimesheetSummary<TimesheetSummary>(
                                        CurrentPage, PageSize, GetSortBy(), SelectedPeriodEnum, selectedPayCycleDesc, 0, GetGroupFilterList(), 0, _filterViewModel.FirstName, _filterViewModel.LastName, GetPayTypeList(),
                    _filterViewModel.Tardy.IsSelected, _filterViewModel.Absent.IsSelected, _filterViewModel.MissingPunch.IsSelected, _filterViewModel.Overtime.IsSelected, _filterViewModel.Earlyout.IsSelected);

                if (response._errorCode == ErrorCodes.OK)
                {
                    ObservableCollection<TimesheetSummary> _response = new ObservableCollection<TimesheetSummary>(response.Data.PagedList);
                    int itemTotal = response.Data.ItemTotal;

                    // By using Union below, any duplicates from the response will be excluded.
                    _timesheetSummaryList = new ObservableCollection<TimesheetSummary>((_timesheetSummaryList.Union(_response).ToList()));

                    AllowLoadMoreData = _timesheetSummaryList.Count < itemTotal; //true if more data is available.
                }
                else
                {
                    DisplayError(response._errorCode);
                    IsBusy = false;
                    return;
                }

                // Declared locally, so the sorted field is left unchanged.
                IEnumerable<Grouping<String, TimesheetSummary>> sorted = new List<Grouping<String, TimesheetSummary>>();

                if (nType == 1)
                {
                    sorted =
                       (from timesheetSummary in _timesheetSummaryList
                        orderby timesheetSummary.cFullGroup, timesheetSummary.cFullName, timesheetSummary.cFullGroup
                        group timesheetSummary by timesheetSummary.cFullGroup into EmployeeGroup
                        select new Grouping<String, TimesheetSummary>(EmployeeGroup.Key, EmployeeGroup));
                }
                else if (nType == 2)
                {
                    sorted =
                       (from timesheetSummary in _timesheetSummaryList
                        orderby timesheetSummary.cFullName
                        group timesheetSummary by "" into EmployeeGroup
                        select new Grouping<String, TimesheetSummary>(EmployeeGroup.Key, EmployeeGroup));
                }
                else if (nType == 3)
                {
                    sorted =
                     (from timesheetSummary in _timesheetSummaryList
                      orderby timesheetSummary.sortByException + timesheetSummary.cExceptionDesc2 + timesheetSummary.cExceptionDesc1 + timesheetSummary.cFullName
                      group timesheetSummary by timesheetSummary.sortByException into EmployeeGroup
                      select new Grouping<String, TimesheetSummary>(EmployeeGroup.Key, EmployeeGroup));

                    // The labels are assigned while walking the query, after its sort has already
                    // run for this pass. The EmployeesGrouped copy below enumerates the query
                    // again and so groups by the labels set here.
                    foreach (var group in sorted)
                    {
                        foreach (TimesheetSummary item2 in group.GroupItems)
                        {
                            item2.sortByException = "No Exception";
                            if (item2.lMissPunchException == true)
                            {
                                item2.icon2Source = ImagePath + "Missing.png";
                                item2.sortByException = "Missing Punch";
                            }
                            if (item2.lAbsenceException == true)
                            {
                                item2.icon3Source = ImagePath + "Absent.png";
                                if (item2.sortByException != "Missing Punch")
                                {
                                    item2.sortByException = "Absent";
                                }
                            }
                        }
                    }
                }
                else if (nType == 4)
                {
                    sorted =
                       (from timesheetSummary in _timesheetSummaryList
                        orderby timesheetSummary.cFullName
                        where (!timesheetSummary.lTardyException &
                        !timesheetSummary.lMissPunchException &
                        !timesheetSummary.lAbsenceException &
                        !timesheetSummary.lEarlyOutException &
                        !timesheetSummary.lOvertimeException &
                        !timesheetSummary.lApprovalStatus &
                        timesheetSummary.lApprovable)
                        group timesheetSummary by timesheetSummary.cGroupByDescription into EmployeeGroup
                        select new Grouping<String, TimesheetSummary>(EmployeeGroup.Key, EmployeeGroup));
                }
                else if (nType == 5)
                {
                    sorted =
                       (from timesheetSummary in _timesheetSummaryList
                        orderby timesheetSummary.cFullName
                        where (!timesheetSummary.lApprovalStatus &
                        timesheetSummary.lApprovable)
                        group timesheetSummary by timesheetSummary.cGroupByDescription into EmployeeGroup
                        select new Grouping<String, TimesheetSummary>(EmployeeGroup.Key, EmployeeGroup));
                }

                // The sort-mode row set-up is applied to every row in the merged list, including
                // rows from earlier pages.
                foreach (Grouping<string, TimesheetSummary> item in sorted)
                {
                    int _Counter = 0;

                    foreach (TimesheetSummary item2 in item.GroupItems)
                    {
                        item2.View1 = true;
                        item2.View2a = false;
                        item2.View2b = false;

                        // As in mode 1, absence for the approval rule comes from nAbsenceException
                        // being above zero.
                        Boolean _lAbsenceException = false;
                        if (item2.nAbsenceException > 0)
                        {
                            _lAbsenceException = true;
                        }

                        Approvable = CheckApprovable(ApprovalLevel, item2.nApprovalStatus, _lAbsenceException, item2.lMissPunchException, item2.lUnConfirmPunchException);
                        if (Approvable)
                        {
                            if (item2.lApprovalStatus == false)
                            {
                                item2._OnTapApprove1 = new Command<object>(OnTapped1);
                                item2._OnTapApprove2 = new Command<object>(OnTapped2);

                                item2.lApprovable = true;
                            }
                            else
                            {
                                item2.lApprovable = false;
                            }
                        }
                        else
                        {
                            item2.lApprovable = false;
                        }

                        TotalRecord++;
                        _Counter++;
                        if (_Counter % 2 == 1)
                        {
                            item2.rowColor = ((Color)App.MergedDictionary["RegularRowColor"]).ToHex();
                        }
                        else
                        {
                            item2.rowColor = ((Color)App.MergedDictionary["AlternateRowColor"]).ToHex();
                        }
                        if (!item2.lApprovalStatus)
                        {
                            item2.icon1Source = ImagePath + "approval2_bw.png";
                            item2.Tap1 = true;
                        }
                        else
                        {
                            item2.icon1Source = ImagePath + "approval2.png";
                        }
                        if (item2.nApprovalStatus == 1)
                        {
                            item2.icon1Source = ImagePath + "approval2_1b.png";
                        }

                        if (item2.lMissPunchException == true)
                        {
                            item2.icon2Source = ImagePath + "Missing.png";
                        }
                        if (item2.lAbsenceException == true)
                        {
                            item2.icon3Source = ImagePath + "Absent.png";
                        }
                        if (item2.lTardyException == true)
                        {
                            item2.icon4Source = ImagePath + "Tardy.png";
                        }
                        if (item2.lEarlyOutException == true)
                        {
                            item2.icon5Source = ImagePath + "EarlyOut.png";

                        }
                        if (item2.lOvertimeException == true)
                        {
                            item2.icon6Source = ImagePath + "Overtime.png";
                        }
                        if (item2.lUnConfirmPunchException == true)
                        {
                            item2.icon2Source = ImagePath + "rightarrowp.png";
                        }
                    }
                }
                EmployeesGrouped = new ObservableCollection<Grouping<string, TimesheetSummary>>(sorted);
            }
            catch (Exception ex)
            {
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
            IsBusy = false;
        }

        /// <summary>
        /// Returns the pay-type codes of the up to four filter checkboxes that are both visible and
        /// selected. When none are, an empty list is sent.
        /// </summary>
        private List<int> GetPayTypeList()
        {
            List<int> paycode = new List<int>();

            if (_filterViewModel.PayType1.IsVisible && _filterViewModel.PayType1.IsSelected)
            {
                paycode.Add(_filterViewModel.PayType1.nPayType);
            }
            if (_filterViewModel.PayType2.IsVisible && _filterViewModel.PayType2.IsSelected)
            {
                paycode.Add(_filterViewModel.PayType2.nPayType);
            }
            if (_filterViewModel.PayType3.IsVisible && _filterViewModel.PayType3.IsSelected)
            {
                paycode.Add(_filterViewModel.PayType3.nPayType);
            }
            if (_filterViewModel.PayType4.IsVisible && _filterViewModel.PayType4.IsSelected)
            {
                paycode.Add(_filterViewModel.PayType4.nPayType);
            }

            return paycode;
        }

        /// <summary>
        /// Server sort code: 1 for mode 1, 3 for mode 3, and 2 for every other mode, including 0, 4
        /// and 5.
        /// </summary>
        private int GetSortBy()
        {
            int sortBy = 2;

            if (nType == 1)
            {
                sortBy = 1;
            }
            else if (nType == 3)
            {
                sortBy = 3;
            }

            return sortBy;
        }

        /// <summary>
        /// Collects a group number and value for each of the eight filter groups whose text is
        /// non-empty; i = 0 falls to the default case and adds nothing. For example, texts only in
        /// groups 2 and 5 give two entries, taken from SelectedGroupItem2 and SelectedGroupItem5.
        /// </summary>
        private List<GroupValue> GetGroupFilterList()
        {
            List<GroupValue> groups = new List<GroupValue>();
            for (int i = 0; i <= 8; i++) // i = nGroupNumber, always 8 in Timesheet
            {
                switch (i)
                {
                    case 1:
                        if (_filterViewModel.GroupText1 != null && _filterViewModel.GroupText1 != "")
                        {
                            // The text decides whether a group is included, but the number and
                            // value come from the selected group item, which must then be
                            // non-null.
                            groups.Add(new GroupValue { iGroupNumber = _filterViewModel.SelectedGroupItem1.iGroupNumber, cGroupValue = _filterViewModel.SelectedGroupItem1.cGroupValue });
                        }
                        break;
                    case 2:
                        if (_filterViewModel.GroupText2 != null && _filterViewModel.GroupText2 != "")
                        {
                            groups.Add(new GroupValue { iGroupNumber = _filterViewModel.SelectedGroupItem2.iGroupNumber, cGroupValue = _filterViewModel.SelectedGroupItem2.cGroupValue });
                        }
                        break;
                    case 3:
                        if (_filterViewModel.GroupText3 != null && _filterViewModel.GroupText3 != "")
                        {
                            groups.Add(new GroupValue { iGroupNumber = _filterViewModel.SelectedGroupItem3.iGroupNumber, cGroupValue = _filterViewModel.SelectedGroupItem3.cGroupValue });
                        }
                        break;
                    case 4:
                        if (_filterViewModel.GroupText4 != null && _filterViewModel.GroupText4 != "")
                        {
                            groups.Add(new GroupValue { iGroupNumber = _filterViewModel.SelectedGroupItem4.iGroupNumber, cGroupValue = _filterViewModel.SelectedGroupItem4.cGroupValue });
                        }
                        break;
                    case 5:
                        if (_filterViewModel.GroupText5 != null && _filterViewModel.GroupText5 != "")
                        {
                            groups.Add(new GroupValue { iGroupNumber = _filterViewModel.SelectedGroupItem5.iGroupNumber, cGroupValue = _filterViewModel.SelectedGroupItem5.cGroupValue });
                        }
                        break;
                    case 6:
                        if (_filterViewModel.GroupText6 != null && _filterViewModel.GroupText6 != "")
                        {
                            groups.Add(new GroupValue { iGroupNumber = _filterViewModel.SelectedGroupItem6.iGroupNumber, cGroupValue = _filterViewModel.SelectedGroupItem6.cGroupValue });
                        }
                        break;
                    case 7:
                        if (_filterViewModel.GroupText7 != null && _filterViewModel.GroupText7 != "")
                        {
                            groups.Add(new GroupValue { iGroupNumber = _filterViewModel.SelectedGroupItem7.iGroupNumber, cGroupValue = _filterViewModel.SelectedGroupItem7.cGroupValue });
                        }
                        break;
                    case 8:
                        if (_filterViewModel.GroupText8 != null && _filterViewModel.GroupText8 != "")
                        {
                            groups.Add(new GroupValue { iGroupNumber = _filterViewModel.SelectedGroupItem8.iGroupNumber, cGroupValue = _filterViewModel.SelectedGroupItem8.cGroupValue });
                        }
                        break;
                    default:
                        break;
                }
            }

            return groups;
        }

        private Boolean _isIOS;
        public Boolean isIOS
        {
            get
            {
                return this._isIOS;
            }
            set
            {
                this._isIOS = value;
                OnPropertyChanged("isIOS");
            }
        }

        private string _MenuTitle;
        public string MenuTitle
        {
            get
            {
                return this._MenuTitle;
            }
            set
            {
                this._MenuTitle = value;
                OnPropertyChanged("MenuTitle");
            }
        }
    }
}
