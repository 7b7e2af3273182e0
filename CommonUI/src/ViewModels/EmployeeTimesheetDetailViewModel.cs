/*
 * Holds the state behind the employee timesheet detail screen: the pay-period picker, the list of
 * timesheet rows, and the record being edited. ProcessPayPeriod builds the period picker from
 * _payPeriodObjList on the first call and chooses a starting period. It does this through the
 * SelectedPayPeriod setter, then fixes PPStartDate and PPEndDate and sends "PAYPERIODREADY". Later
 * changes to SelectedPayPeriod run ProcessPayPeriod again, which then only refreshes the dates,
 * followed by InitLoadingData. PopulateTimeSheetList stores the period's approval status in the
 * static timesheetApprovalStatus before loading the rows, and SetDefaultTimesheetObject reads that
 * status when it prepares a new record. App.nPeriodSession holds the chosen period index between
 * loads.
 */
using System;
using static CommonUI.Controls.RensaLio;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using FenteRio.Data;
using FenteRio.Data.Models.PayCodeModel;
using FenteRio.Data.Models.ReasonModel;
using FenteRio.Data.Models.TimesheetModel;
using FenteRio.Data.Models.GroupModel;
using FenteRio.Data.Models.PayPeriodModel;
using FenteRio.Data.Models.ExpenseModel;
using FenteRio.Data.Models.WebApiModel;
using FenteRio.Data.Models;
using Xamarin.Essentials;
using Timesheet = FenteRio.Data;
using ErrorCodes = FenteRio.Data.Enumerations.ErrorCodes;
using System.Text.RegularExpressions;
using PortableResources.Resources;
using Group = FenteRio.Data.Models.GroupModel.Group;

namespace CommonUI.ViewModels {
    public partial class EmployeeTimesheetDetailViewModel : BaseViewModel {

        /// <summary>
        /// Static, so one value is shared by every instance of this view model.
        /// </summary>
        public static bool IsThereExpenseFunctionKey = false;

        //To determine if the employee has the approval status of the selected pay period
        public static int timesheetApprovalStatus;

        /// <summary>
        /// Pay codes loaded for the picker. DefaultPayCode is the code that
        /// SetDefaultTimesheetObject puts on a new record.
        /// </summary>
        private ObservableCollection<PayCode> _paycodeList;
        public PayCode DefaultPayCode;

        private ObservableCollection<Reason> _reasonCodeList;

        private ObservableCollection<GroupLinkage> _groupLinkageDefinition;
        private ObservableCollection<GroupLinkage> _cascadeGroupLinkageDefinition;

        /// <summary>
        /// The record being shown or edited. GetTimesheetDetail reads its iTimeSeq and
        /// SetDefaultTimesheetObject overwrites its fields in place, so it must already exist
        /// before either runs.
        /// </summary>
        public TimesheetDetail _timesheetDetailObj;
        /// <summary>
        /// Id of the chosen time record. It is reset to 0 whenever a different pay period is
        /// picked.
        /// </summary>
        public int TimeRecordId;

        private ObservableCollection<TimesheetField> _fieldDefinition;

        /// <summary>
        /// Starts null, unlike the list of the current record's group values, which starts empty.
        /// </summary>
        private List<GroupValue> _selectedGroupValueList = null;
        private List<GroupValue> _currentTimesheetGroupValueList = new List<GroupValue>();
        private ObservableCollection<Group> _groupList;

        /// <summary>
        /// Bounds of the chosen pay period. When the period or its dates are missing, each falls
        /// back to today. They also serve as the default work date for a new record.
        /// </summary>
        public DateTime PPStartDate;
        public DateTime PPEndDate;

        /// <summary>
        /// Employee sequence sent with the summary request and stamped on new records.
        /// </summary>
        private int _IEMPSEQ;
        private string _CEMPID;
        /// <summary>
        /// Access sequence passed to the timesheet summary request.
        /// </summary>
        private int _accessSeq;
        /// <summary>
        /// Pay period object matching the picker selection. It is found by comparing its enum value
        /// with the picker ID, and it supplies PPStartDate and PPEndDate.
        /// </summary>
        private PayPeriod _selectedPayPeriodObj;
        /// <summary>
        /// Source list for the period picker. Null entries are removed on the first
        /// ProcessPayPeriod call, and if the list is null ProcessPayPeriod does nothing.
        /// </summary>
        private List<PayPeriod> _payPeriodObjList;
        private EmployeeTimesheetDetailViewModel pEmployeeTimesheetDetailViewModel;

        /// <summary>
        /// Employee home groups that GetGroupValues searches by group number when no candidate list
        /// is given.
        /// </summary>
        private List<EmployeeGroup> EmpHomeGrp;

        private ObservableCollection<TimesheetDetail> _timesheetList;

        //Expense
        private ExpensePeriod objExpensePeroid;

        private string _EmpFullName;
        private bool _IsShowTitle;
        private DateTime _payPeriodStartDate;
        private DateTime _payPeriodEndDate;
        private DateTime _punchDate;
        private DateTime? _punchDateNullable;
        private PickerItem _selectedPaycodePickerItem;
        private PickerItem _selectedTimeRecordPickerItem;
        private PayCode _selectedPaycode;
        private string _selectedPaycodeStr;
        private ObservableCollection<PickerItem> _paycodePickerItemList;
        private ObservableCollection<PickerItem> _timeRecordPickerItemList;
        private PickerItem _selectedReasonCodePickerItem;
        private Reason _selectedReasonCode;
        private ObservableCollection<PickerItem> _reasonCodePickerItemList;
        private int _nInPunchException;
        private int _nOutPunchException;
        private TimeSpan? _in;
        private TimeSpan? _out;
        private int _nOutTextColorStatus;
        private bool _isCalcOverride;
        private bool _isregHoursFocused;
        private bool _isOT1HoursFocused;
        private bool _isOT2HoursFocused;
        private bool _isOT3HoursFocused;
        private bool _isOT4HoursFocused;
        private bool _isOT5HoursFocused;
        private bool _isUnauthorizedOT;
        public string _UnauthorizedOTText;
        private string _quantityGood;
        private string _quantityScrap;
        private string _notes;
        private string _approvalStatus;
        private string _gpsIn;
        private string _gpsOut;
        private bool _pendingCalc;
        private bool _isNew;
        private bool _displayCalculationOverride;
        private bool _displayRegHours;
        public bool _DisplayRegHoursEdit;
        private bool _displayOT1Hours;
        private bool _DisplayOT1HoursEdit;
        private bool _displayOT2Hours;
        public bool _DisplayOT2HoursEdit;
        private bool _displayOT3Hours;
        public bool _DisplayOT3HoursEdit;
        private bool _displayOT4Hours;
        public bool _DisplayOT4HoursEdit;
        private bool _displayOT5Hours;
        public bool _DisplayOT5HoursEdit;
        private bool _displayCompAdj;
        private bool _displayCOMPTotalHours;
        private bool _displayCOMPOT1Hours;
        private bool _displayCOMPOT2Hours;
        private bool _displayCOMPOT3Hours;
        private bool _displayCOMPOT4Hours;
        private bool _displayCOMPOT5Hours;
        private bool _displayNotes;
        private bool _displayPayamount;
        private bool _displayReasonCode;
        private bool _displayUnauthorizedOT;
        private bool _displayApprovalStatus;
        private bool _displayGroupField1;
        private bool _displayGroupField2;
        private bool _displayGroupField3;
        private bool _displayGroupField4;
        private bool _displayGroupField5;
        private bool _displayGroupField6;
        private bool _displayGroupField7;
        private bool _displayGroupField8;
        private bool _displayGroupField9;
        private bool _displayGroupField10;
        private bool _displayGroupField11;
        private bool _displayGroupField12;
        private bool _displayGroupField13;
        private bool _displayGroupField14;
        private bool _displayGroupField15;
        private bool _displayGroupField16;
        private bool _displayGroupField17;
        private bool _displayGroupField18;
        private bool _displayGroupField19;
        private bool _displayGroupField20;
        private bool _displayQuantityGood;
        private bool _displayQuantityScrap;
        private bool _allowEdit;
        private bool _allowDelete;
        private bool _allowAddExpense;
        private bool _AllowUnauthorizedOTEdit;
        private bool _allowPartialEdit;
        private bool _unauthorizedPaycode;
        private GroupSearchViewModel _grpViewModel;
        private GroupValue _selectedGroupItem1;
        private string _groupItem1Caption;
        private bool _unauthorizedGroupItem1;
        private GroupValue _selectedGroupItem2;
        private string _groupItem2Caption;
        private bool _unauthorizedGroupItem2;
        private GroupValue _selectedGroupItem3;
        private string _groupItem3Caption;
        private bool _unauthorizedGroupItem3;
        private GroupValue _selectedGroupItem4;
        private string _groupItem4Caption;
        private bool _unauthorizedGroupItem4;
        private GroupValue _selectedGroupItem5;
        private string _groupItem5Caption;
        private bool _unauthorizedGroupItem5;
        private GroupValue _selectedGroupItem6;
        private string _groupItem6Caption;
        private bool _unauthorizedGroupItem6;
        private GroupValue _selectedGroupItem7;
        private string _groupItem7Caption;
        private bool _unauthorizedGroupItem7;
        private GroupValue _selectedGroupItem8;
        private string _groupItem8Caption;
        private bool _unauthorizedGroupItem8;
        private GroupValue _selectedGroupItem9;
        private string _groupItem9Caption;
        private bool _unauthorizedGroupItem9;
        private GroupValue _selectedGroupItem10;
        private string _groupItem10Caption;
        private bool _unauthorizedGroupItem10;
        private GroupValue _selectedGroupItem11;
        private string _groupItem11Caption;
        private bool _unauthorizedGroupItem11;
        private GroupValue _selectedGroupItem12;
        private string _groupItem12Caption;
        private bool _unauthorizedGroupItem12;
        private GroupValue _selectedGroupItem13;
        private string _groupItem13Caption;
        private bool _unauthorizedGroupItem13;
        private GroupValue _selectedGroupItem14;
        private string _groupItem14Caption;
        private bool _unauthorizedGroupItem14;
        private GroupValue _selectedGroupItem15;
        private string _groupItem15Caption;
        private bool _unauthorizedGroupItem15;
        private GroupValue _selectedGroupItem16;
        private string _groupItem16Caption;
        private bool _unauthorizedGroupItem16;
        private GroupValue _selectedGroupItem17;
        private string _groupItem17Caption;
        private bool _unauthorizedGroupItem17;
        private GroupValue _selectedGroupItem18;
        private string _groupItem18Caption;
        private bool _unauthorizedGroupItem18;
        private GroupValue _selectedGroupItem19;
        private string _groupItem19Caption;
        private bool _unauthorizedGroupItem19;
        private GroupValue _selectedGroupItem20;
        private string _groupItem20Caption;
        private bool _unauthorizedGroupItem20;
        private string _quantityGoodCaption;
        private string _quantityScrapCaption;
        private Timer_PageDisplay PageDisplayTimer;
        private bool _EnabledEditing;
        private bool _ShowSaveButton;
        private bool _noteEditable;
        private bool _ShowCancelButton;
        private bool _ShowDeleteButton;
        private string _OT1Caption;
        private string _OT2Caption;
        private string _OT3Caption;
        private string _OT4Caption;
        private string _OT5Caption;
        private bool _MarkedCurrentWorkDate;

        #region GettersSetters
        /// <summary>
        /// Replacing the collection raises a change notification, so bound views pick up the new
        /// instance.
        /// </summary>
        public ObservableCollection<TimesheetDetail> TimesheetList {
            get => _timesheetList; set {
                _timesheetList = value;
                OnPropertyChanged(nameof(TimesheetList));
            }
        }
        /// <summary>
        /// Set true by SetDefaultTimesheetObject before it picks the default time record.
        /// </summary>
        public bool IsBackEndSelected;

        public bool IsAddNewRecord;

        public bool HasNoPayCodeAccess;

        private ObservableCollection<PickerItem> _PPaycodePickerItemList;

        public bool bMarkedCurrentWorkDate;

        /// <summary>
        /// Public flag for a save in progress.
        /// </summary>
        public bool bProcessingSave;

        private bool bPageDisappearing;
        /// <summary>
        /// Picker entries built by ProcessPayPeriod, ordered by ID, so a period's ID doubles as its
        /// index when the IDs run 0, 1, 2 and so on.
        /// </summary>
        public ObservableCollection<PickerItem> _payPeriodList; //list of pay periods
        public ObservableCollection<PickerItem> PayPeriodList {
            get => _payPeriodList; set {
                _payPeriodList = value;
                OnPropertyChanged(nameof(PayPeriodList));
            }
        }

        public bool AllowEditNote {
            get => _allowEditNote;
            set {
                _allowEditNote = value;
                OnPropertyChanged(nameof(AllowEditNote));
            }
        }

        private PickerItem _selectedPayPeriod;
        /// <summary>
        /// The getter is plain, but setting a new value selects a pay period and, except on the
        /// first selection, reloads the page for it.
        /// </summary>
        public PickerItem SelectedPayPeriod {
            get => _selectedPayPeriod;
            set {
                IsBusy = true;
                try
                {
                    // Notes whether a period was already selected. The first assignment, made from
                    // inside ProcessPayPeriod, must not start a reload.
                    bool isSelectedPayPeriodNotNull = false;
                    if(_selectedPayPeriod != null)
                    {
                        isSelectedPayPeriodNotNull = true;
                    }
                    // Compares references, so assigning the item that is already selected does
                    // nothing.
                    if (_selectedPayPeriod != value)
                    {
                        InitialLoading = true;
                        _selectedPayPeriod = value;
                        // Matches the period object whose enum value equals the picker ID.
                        // SingleOrDefault returns null when none match.
                        _selectedPayPeriodObj = _payPeriodObjList.SingleOrDefault(p => (int)p.PayPeriodEnum == value.ID);
                        // Remembers the chosen period ID for the session, so later initial loads
                        // in ProcessPayPeriod reselect it.
                        App.nPeriodSession = value.ID;
                        OnPropertyChanged(nameof(SelectedPayPeriod));
                        
                        //InitLoadingData will clear selectedTimecode, skip this if initialise is not done. 
                        if (isSelectedPayPeriodNotNull)
                        {
                            // Need to update Start Date and End Date before calling PopulateTimeSheetList()
                            ProcessPayPeriod();
                            // Clears the chosen record before the reload, so no record id from the
                            // previous period carries over.
                            TimeRecordId = 0;
                            InitLoadingData();
                        }
                    }
                }
                catch (Exception ex)
                {
                    DisplayError(AppResources.UnexpectedErrorMsg);
                    PostError(ex);
                }
                // Reached after both success and a caught exception, so the busy flag is always
                // cleared.
                IsBusy = false;
            }
        }
        public string EmpFullName {
            get => _EmpFullName;
            set {
                _EmpFullName = value;
                OnPropertyChanged(nameof(EmpFullName));
            }
        }
        #endregion

        /// <summary>
        /// Loads the approval status first and the rows second. If the summary call fails, the
        /// error is shown and the current list is left unchanged.
        /// </summary>
        public async Task PopulateTimeSheetList(int iEmpSeq, int iSelectPayPeriodId) {
            ObservableCollection<TimesheetDetail> timeSheetObj = new ObservableCollection<TimesheetDetail>();
            try {
                // Converts the integer straight to the pay-period enum without checking that it
                // names a defined member.
                FenteRio.Data.Enumerations.PayPeriod selectedPayPeriodEnum = (FenteRio.Data.Enumerations.PayPeriod)Enum.ToObject(typeof(FenteRio.Data.Enumerations.PayPeriod), iSelectPayPeriodId);

                //To determine if the employee has the approval status of the selected pay period
                // 0 - open (Not submitted)
                // 1 - pending
                // 2 - approved (submitted)
                //And if timesheetApprovalStatus > 0
                //The system will only allow edit the notes and the date and time
                timesheetApprovalStatus = 0;
                // The summary request uses the _IEMPSEQ field, while the detail request below uses
                // the iEmpSeq parameter.
                DataResponseList<TimesheetSummary> arrTimesheets = await App.Context.GetTimesheetSummary<TimesheetSummary>(selectedPayPeriodEnum, "", _IEMPSEQ, null, _accessSeq);
                if(arrTimesheets._errorCode == ErrorCodes.Normal) { //for IOS plz do not change this to Convert.ToInt16(ErrorCodes.Normal) == Convert.ToInt16(arrTimesheets._errorCode) else it will have exception at IOS
                    ObservableCollection<TimesheetSummary> ob = arrTimesheets.DataList;
                    if(ob != null && ob.Count > 0) {
                        // Only the first summary row's status is kept.
                        timesheetApprovalStatus = ob[0].nApprovalStatus;
                        System.Diagnostics.Debug.WriteLine("ob[0].nApprovalStatus: "+ob[0].nApprovalStatus);
                        System.Diagnostics.Debug.WriteLine("timesheetApprovalStatus: "+timesheetApprovalStatus);
                    }
                } else {
                    DisplayError(arrTimesheets._errorCode);
                    return;
                }
                DataResponseList<TimesheetDetail> arrTimesheetData = await App.Context.GetTimesheetDetail<TimesheetDetail>(iEmpSeq, selectedPayPeriodEnum);

                // If the detail call fails, nothing is shown to the user and TimesheetList keeps
                // its old contents.
                if (arrTimesheetData._errorCode == ErrorCodes.Normal) {
                    timeSheetObj = arrTimesheetData.DataList;

                    if (timeSheetObj != null && timeSheetObj.Count > 0) {
                        DateTime? lastDate = null;
                        string rowColor = "";
                        // Rows with the same punch date share one background color, and the color
                        // alternates at each new date. For example, dates A, A, B give white with
                        // the date shown, white with the date hidden, then #E1E1FE with the date
                        // shown. This works only if the service returns rows grouped by date.
                        foreach (TimesheetDetail td in timeSheetObj) {
                            if (td.dPunchDate != lastDate) {
                                if (rowColor == "#FFFFFF") {
                                    rowColor = "#E1E1FE";
                                } else {
                                    rowColor = "#FFFFFF";
                                }
                                lastDate = td.dPunchDate;
                                td.showDate = true;
                            } else {
                                td.showDate = false;
                            }
                            td.rowColor = rowColor;

                            // Code type 1 shows the regular and overtime hours summed to two
                            // decimals, so 8 and 1.5 give "9.50" followed by the hours label.
                            // Other types show the pay amount as currency in the current culture.
                            if (td.nCodeType == 1) {
                                td.cAmount = (td.nWorkHours + td.nOT1Hours + td.nOT2Hours + td.nOT3Hours + td.nOT4Hours + td.nOT5Hours).ToString("N2") + " " + AppResources.Hrs;
                            } else {
                                td.cAmount = td.nPayAmount.ToString("C2");
                            }

                            // A negative sequence number marks an absence row, and its pay code
                            // text is replaced with the Absent label.
                            if (td.iTimeSeq < 0) {
                                td.cPaycode = AppResources.Absent;
                            }

                            // While a calculation is pending, the amount is hidden and the row is
                            // flagged as pending instead.
                            if (td.lPendingCalc) {
                                td.cAmountShow = false;
                                td.PendingCalc = true;
                            } else {
                                td.cAmountShow = true;
                                td.PendingCalc = false;
                            }

                            // The one-punch overtime total is filled in only for rows with an
                            // overtime exception. Other rows keep the value they came with.
                            if (td.lOvertimeException) {
                                td.OTTotalHoursOnePunch = td.nOT1Hours + td.nOT2Hours + td.nOT3Hours + td.nOT4Hours + td.nOT5Hours;
                            }
                        }
                    }
                    // The old collection is cleared before it is replaced, so anything still bound
                    // to it sees it emptied. If DataList is null, TimesheetList becomes null.
                    if (TimesheetList != null) {
                        TimesheetList.Clear();
                    }
                    // Overwrite ObservableCollection<TimesheetDetail>
                    TimesheetList = timeSheetObj;
                }
            } catch (Exception ex) {
                // Exceptions are only posted here, with no message to the user.
                PostError(ex);
            }
        }

        /// <summary>
        /// The picker is built only while nothing is selected. Calls made after a selection,
        /// including the one from the SelectedPayPeriod setter, skip straight to refreshing the
        /// period dates.
        /// </summary>
        public void ProcessPayPeriod() {
            try {
                if(_payPeriodObjList == null) {
                    return;
                }
                //Add Previous and Current filter
                if(SelectedPayPeriod == null) {
                    // Drops null periods before they are turned into picker entries.
                    _payPeriodObjList = _payPeriodObjList.Where(p => p != null).ToList();

                    List<PickerItem> _payPeriodPickerItemList = new List<PickerItem>();

                    string dateFrom;
                    string dateTo;
                    string suffix;

                    foreach(PayPeriod payPeriod in _payPeriodObjList) {
                        if(payPeriod != null) {
                            // Missing start or end dates show as empty text, giving a label such
                            // as " - 07/14 (Current)".
                            dateFrom = payPeriod.dStartDate == null ? "" : payPeriod.dStartDate.Value.ToString("MM/dd");
                            dateTo = payPeriod.dEndDate == null ? "" : payPeriod.dEndDate.Value.ToString("MM/dd");
                            // Only the previous-period enum is labelled Previous. Every other
                            // period is labelled Current.
                            suffix = payPeriod.PayPeriodEnum == FenteRio.Data.Enumerations.PayPeriod.NCLPreviousPayPeriod ? AppResources.Previous : AppResources.Current;
                            _payPeriodPickerItemList.Add(new PickerItem { ID = (int)payPeriod.PayPeriodEnum, Description = $"{dateFrom} - {dateTo} ({suffix})" });
                        }
                    }
                    _payPeriodPickerItemList = _payPeriodPickerItemList.OrderBy(s => s.ID).ToList();
                    PayPeriodList = new ObservableCollection<PickerItem>(_payPeriodPickerItemList);

                    // A period object already chosen, for example from a selected timesheet, takes
                    // priority over the session and settings.
                    if(_selectedPayPeriodObj != null) { // reminder from current pay period, update to the selected pay period from selected timesheet.
                        int selectedPayPeriod = (int)_selectedPayPeriodObj.PayPeriodEnum;
                        // The enum value is used as a list index. Out of range falls back to the
                        // first entry.
                        if (selectedPayPeriod >= 0 && selectedPayPeriod < PayPeriodList.Count())
                        {
                            SelectedPayPeriod = PayPeriodList[selectedPayPeriod];
                            App.nPeriodSession = selectedPayPeriod;
                        }
                        else
                        {
                            selectedPayPeriod = 0;
                            SelectedPayPeriod = PayPeriodList[selectedPayPeriod];
                            App.nPeriodSession = selectedPayPeriod;
                        }
                    } else {    // from initial load
                        int nCurrentPeriod = App.Context.Settings.nPayPeriodEnum;
                        string cPeriodDesc = App.Context.Settings.cPayCycleDescription;

                        // -1 means no period has been chosen in this session, so the period from
                        // settings is used if it is in range, and otherwise the first entry.
                        if (App.nPeriodSession == -1)
                        {
                            if(nCurrentPeriod >= 0 && nCurrentPeriod < PayPeriodList.Count())
                            {
                                SelectedPayPeriod = PayPeriodList[nCurrentPeriod];
                                App.nPeriodSession = nCurrentPeriod;
                            }
                            else
                            {
                                nCurrentPeriod = 0;
                                SelectedPayPeriod = PayPeriodList[nCurrentPeriod];
                                App.nPeriodSession = nCurrentPeriod;
                            }
                        }
                        else if (App.nPeriodSession < PayPeriodList.Count())
                        {
                            // Reuses the session's period when it is a valid index. The setter
                            // then stores the chosen item's ID back into App.nPeriodSession.
                            SelectedPayPeriod = PayPeriodList[App.nPeriodSession];
                        }
                        else if (nCurrentPeriod >= 0 && nCurrentPeriod < PayPeriodList.Count())
                        {
                            SelectedPayPeriod = PayPeriodList[nCurrentPeriod];
                        }
                        else
                        {
                            nCurrentPeriod = 0;
                            SelectedPayPeriod = PayPeriodList[nCurrentPeriod];
                        }
                    }
                }
                if (_selectedPayPeriodObj != null)
                {
                    // Each missing bound becomes today. The ready message below goes out only when
                    // a period object exists.
                    PPStartDate = _selectedPayPeriodObj.dStartDate == null ? DateTime.Today : _selectedPayPeriodObj.dStartDate.Value;
                    PPEndDate = _selectedPayPeriodObj.dEndDate == null ? DateTime.Today : _selectedPayPeriodObj.dEndDate.Value;
                    PayPeriodStartDate = this.PPStartDate;
                    PayPeriodEndDate = this.PPEndDate;
                    // Telling time sheet select page to ready
                    MessagingCenter.Send(this, "PAYPERIODREADY");
                }
                else
                {
                    // Without a period object, both bounds are today and no ready message is sent.
                    PPStartDate = DateTime.Today;
                    PPEndDate = DateTime.Today;
                }
            } catch (Exception ex) {
                PostError(ex);
            }
        }
        /// <summary>
        /// Resets the shared _timesheetDetailObj into a blank new record and shows a single "new
        /// record" choice in the time-record picker. A null workDate takes PPStartDate, so
        /// ProcessPayPeriod should have run first.
        /// </summary>
        public void SetDefaultTimesheetObject(DateTime? workDate) {
            try
            {
                IsNew = true;

                if (workDate == null)
                {
                    workDate = PPStartDate;
                }

                IsBackEndSelected = true;

                // Sequence 0 marks the record as not yet saved. Punch date and work date both
                // start as the chosen day.
                _timesheetDetailObj.iTimeSeq = 0;
                _timesheetDetailObj.dPunchDate = Convert.ToDateTime(workDate);
                _timesheetDetailObj.dWorkDate = Convert.ToDateTime(workDate);
                _timesheetDetailObj.iEmployeeSeq = _IEMPSEQ;
                _timesheetDetailObj.cEmployeeID = _CEMPID;

                _timesheetDetailObj.nApprovalStatus = 0;

                // When no pay codes have loaded, a work-hours code is made up with type 1, which
                // PopulateTimeSheetList shows as hours rather than currency.
                if (DefaultPayCode == null)
                {
                    DefaultPayCode = new PayCode();
                    DefaultPayCode.nPayCode             = 0;
                    DefaultPayCode.nCodeType            = 1;
                    DefaultPayCode.nCalculate           = 1;
                    DefaultPayCode.cExpCode             = "WKHR";
                    DefaultPayCode.cDescription         = "WORK HOURS";
                }

                if (DefaultPayCode != null) {
                    _timesheetDetailObj.nPayCode        = DefaultPayCode.nPayCode;
                    _timesheetDetailObj.cExpCode        = DefaultPayCode.cExpCode;
                    _timesheetDetailObj.cPaycode        = DefaultPayCode.cDescription;
                    _timesheetDetailObj.nCodeType       = DefaultPayCode.nCodeType;
                }

                // The single picker entry has ID 0, matching the unsaved record's sequence.
                PickerItem DefaultItem = new PickerItem();
                DefaultItem.ID = 0;
                DefaultItem.Description = AppResources.ANewTimeRecord;

                List<PickerItem> DefaultList = new List<PickerItem>();
                DefaultList.Add(DefaultItem);

                TimeRecordPickerItemList = new ObservableCollection<PickerItem>(DefaultList);

                // With the period pending or approved, the record picker is locked. Otherwise it
                // stays selectable and delete is turned off for the unsaved record.
                if (timesheetApprovalStatus > 0)
                {
                    TimeRecordSelectable = false;
                }
                else
                {
                    TimeRecordSelectable = true;
                    IsNew = true;
                    AllowDelete = false;
                }

                // dIn and dOut are not cleared here, so times left over from the previous record
                // make the Save button appear.
                if (_timesheetDetailObj.dIn != null || _timesheetDetailObj.dOut != null)
                {
                    ShowSaveButton = true;
                }

                // The list was just built with one entry, so that entry is selected, with the
                // back-end flag set right before the selection.
                if (TimeRecordPickerItemList.Count == 1)
                {
                    IsBackEndSelected = true;
                    SelectedTimeRecordPickerItem = TimeRecordPickerItemList[0];
                }
            }
            catch(Exception ex)
            {
                PostError(ex);
            }
        }
    }
}
