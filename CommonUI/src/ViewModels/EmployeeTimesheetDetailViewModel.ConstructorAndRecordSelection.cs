/*
 * Sets up the detail view model for one employee's timesheet and chooses which time record the
 * form shows, together with whether that record may be edited or deleted. The constructor finds
 * the user's approval level from the profile type and stores the employee, pay period and function
 * key. It also starts loading the employee's pay codes without waiting, settles WorkDate, and ties
 * a group search view model to that date. SetTimesheetObjectByDate and SetTimesheetObjectByTimeIID
 * replace _timesheetDetailObj, may build or extend the time record picker list, and set AllowEdit,
 * AllowDelete and AllowPartialEdit by comparing approval statuses with iUserApprovalLevel. The
 * Display methods call them and then await LoadFormData, and SetTimesheetObject picks between the
 * two by TimeRecordId.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using Xamarin.Forms;
using FenteRio.Data;
using FenteRio.Data.Models;
using FenteRio.Data.Models.Base;
using FenteRio.Data.Models.WebApiModel;
using FenteRio.DataAccess;
using FenteRio.Data.Enumerations;
using static CommonUI.Controls.RensaLio;
using FenteRio.Data.Models.PayCodeModel;
using FenteRio.Data.Models.TimesheetModel;
using FenteRio.Data.Models.PayPeriodModel;
using FenteRio.Data.Models.FunctionKeyModel;
using FenteRio.Data.Models.GroupModel;
using FenteRio.Data.Models.ExpenseModel;
using System.ComponentModel;
using PortableResources;

namespace CommonUI.ViewModels
{
    public partial class EmployeeTimesheetDetailViewModel : BaseViewModel
    {
        /// <summary>
        /// Set in the constructor to whether the function key's template type is the online
        /// read-only template.
        /// </summary>
        public bool IsOnlineReadOnlyFunctionKey = true;
        /// <summary>
        /// Threshold for editing: a record is editable or deletable only while its statuses are
        /// below this level. Kiosk profiles and any profile type the constructor does not match
        /// keep the value 1. Employee and manager profiles take the level from their access record.
        /// </summary>
        public int iUserApprovalLevel = 1;

        private bool _allowEditNote = true;
        public bool InitialLoading = true;
        private string _MenuTitle = "";
        private string _amount = "";
        private string _regHours = "0.0";
        private string _ot1Hours = "";
        private string _ot2Hours = "0.0";
        private string _ot3Hours = "0.0";
        private string _ot4Hours = "0.0";
        private string _ot5Hours = "0.0";

        #region Properties
        private bool _timeRecordSelectable = true;

        /// <summary>
        /// Starts at today, but the constructor always replaces it, either with the passed work
        /// date or with the pay period start date.
        /// </summary>
        private DateTime _WorkDate = DateTime.Today;

        #endregion

        bool IsSBShown = true;
        /// <summary>
        /// Starting grid row numbers for each form field in a fixed order. InitControlVisibility
        /// assigns new row numbers through the Row properties, but only for fields in the
        /// configured field definition. Fields left out keep these values.
        /// </summary>
        int _RowDWorkDate = 2;
        int _RowPaycode = 3;
        int _RowAmount = 4;
        int _RowTimeIn = 5;
        int _RowTimeOut = 6;
        int _RowCalculateOverride = 7;
        int _RowRegHour = 8;
        int _RowOT1 = 9;
        int _RowOT2 = 10;
        int _RowOT3 = 11;
        int _RowOT4 = 12;
        int _RowOT5 = 13;
        int _RowUNAUOT = 14;
        int _RowStatus = 15;
        int _RowQuantityGood = 16;
        int _RowQuantityScrap = 17;
        int _RowReasonCode = 18;
        int _RowNotes = 19;
        int _RowGroup1 = 20;
        int _RowGroup2 = 21;
        int _RowGroup3 = 22;
        int _RowGroup4 = 23;
        int _RowGroup5 = 24;
        int _RowGroup6 = 25;
        int _RowGroup7 = 26;
        int _RowGroup8 = 27;
        int _RowGroup9 = 28;
        int _RowGroup10 = 29;
        int _RowGroup11 = 30;
        int _RowGroup12 = 31;
        int _RowGroup13 = 32;
        int _RowGroup14 = 33;
        int _RowGroup15 = 34;
        int _RowGroup16 = 35;
        int _RowGroup17 = 36;
        int _RowGroup18 = 37;
        int _RowGroup19 = 38;
        int _RowGroup20 = 39;
        int _RowMap = 40;

        int _RowCOMPTotalHour = 41;
        int _RowCOMPOT1 = 42;
        int _RowCOMPOT2 = 43;
        int _RowCOMPOT3 = 44;
        int _RowCOMPOT4 = 45;
        int _RowCOMPOT5 = 46;
        int _RowCompAdj = 47;

        /// <summary>
        /// Compensation hour texts start at zero with two decimals, while the regular and overtime
        /// hour texts above start at one decimal.
        /// </summary>
        string _COMPTotalHour = "0.00";
        string _COMPOT1 = "0.00";
        string _COMPOT2 = "0.00";
        string _COMPOT3 = "0.00";
        string _COMPOT4 = "0.00";
        string _COMPOT5 = "0.00";

        /// <summary>
        /// An ID of zero or less opens the view model on a new record. pWorkdate, when given,
        /// overrides the default of the pay period start date.
        /// </summary>
        public EmployeeTimesheetDetailViewModel(INavigation navigation, int pTimeRecordID, int pIEMPSEQ, string pCEMPID,
                                                FenteRio.Data.Enumerations.PayPeriod pSelectedPeriod, List<FenteRio.Data.Models.PayPeriodModel.PayPeriod> pPayPeriodList, FunctionKey pFunctionKeyObj,
                                                string pageMode, DateTime? pWorkdate, int accessSeq = 0)
        {
            // IsBusy is cleared after the try/catch, so it goes back to false even when setup
            // throws.
            IsBusy = true;
            try
            {
                CheckNetworkStatus();
                IsThereExpenseFunctionKey = Tools.IsThereExpenseFunctionKey(App.Context);
                // The approval level must be known before any record is selected, because every
                // edit and delete decision below compares statuses with it.
                if (App.Context.CurrentProfileType == ProfileType.KIOSK)
                    iUserApprovalLevel = 1;
                else if (App.Context.CurrentProfileType == ProfileType.EMPLOYEE)
                    iUserApprovalLevel = App.Context.Access.Employee.nApprovalLevel;
                else if (App.Context.CurrentProfileType == ProfileType.MANAGER)
                    iUserApprovalLevel = App.Context.Access.User.nApprovalLevel;

                _navigation = navigation;

                _IEMPSEQ = pIEMPSEQ;
                _CEMPID = pCEMPID;
                _accessSeq = accessSeq;

                _payPeriodObjList = pPayPeriodList;
                _selectedPayPeriodObj = new FenteRio.Data.Models.PayPeriodModel.PayPeriod { PayPeriodEnum = pSelectedPeriod };

                // Because this method is async void, the constructor goes on before the pay codes
                // arrive. _paycodeList and HasNoPayCodeAccess are only set once the request
                // completes.
                LoadEmployeeAccessPaycode();

                _functionKeyObj = pFunctionKeyObj;

                pEmployeeTimesheetDetailViewModel = this;
                TimeRecordId = pTimeRecordID;

                // The new-record flag is only ever set here, never cleared. Any positive ID leaves
                // it as it stands.
                if (TimeRecordId <= 0)
                {
                    IsAddNewRecord = true;
                }

                AllowPartialEdit = false;

                IsOnlineReadOnlyFunctionKey = _functionKeyObj.nTemplateType == (int)TemplateType.ONLINEREADONLY;

                FocusBackgroundColor = Color.FromHex("#FFE87C");
                _fieldDefinition = App.Context.TimesheetFields;
                // WorkDate falls back to PayPeriodStartDate, so it reads that value as it stands
                // after ProcessPayPeriod has run.
                ProcessPayPeriod();

                if (pWorkdate.HasValue)
                    WorkDate = Convert.ToDateTime(pWorkdate);
                else
                    WorkDate = PayPeriodStartDate;

                // The group search gets the work date as month/day/year text, and the selection
                // methods keep its Date in step whenever WorkDate changes.
                _grpViewModel = new GroupSearchViewModel(_navigation, false, WorkDate.ToString("MM/dd/yyyy"));
                _grpViewModel.SelectedGroupClicked += _grpViewModel_SelectedGroupClicked;

                CommandAction();
            }
            catch (Exception exc)
            {
                // The user sees only the generic error message, while the exception itself is
                // posted.
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(exc);
            }
            IsBusy = false;
        }

        /// <summary>
        /// Get employee paycode access
        /// </summary>
        private async void LoadEmployeeAccessPaycode()
        {
            try
            {
                // The list is replaced only on a success code. On any other code, _paycodeList
                // keeps whatever it held before.
                var response = await App.Context.GetPayCodes<PayCode>(this._IEMPSEQ);
                if (response._errorCode == ErrorCodes.Success)
                    this._paycodeList = new ObservableCollection<PayCode>(response.DataList);

                // No access is flagged both when the list was never loaded and when it loaded
                // empty.
                if (_paycodeList != null)
                {
                    if (_paycodeList.Count > 0)
                        HasNoPayCodeAccess = false;
                    else
                        HasNoPayCodeAccess = true;
                }
                else
                    HasNoPayCodeAccess = true;
            }
            catch (Exception exc)
            {
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(exc);
            }
        }

        /// <summary>
        /// Display Timesheet information for a work date on the EmployeeTimesheetDetailPage.
        /// </summary>
        public void SetTimesheetObjectByDate(DateTime? workDate)
        {
            try
            {
                // Permissions start closed, and the branches below open them only when the
                // statuses allow it.
                AllowDelete = false;
                AllowEdit = false;
                TimeRecordSelectable = true;

                _timesheetDetailObj = new TimesheetDetail();

                if (!IsAddNewRecord)
                {
                    // With no records loaded, or in add-new mode, the form falls back to a default
                    // record for the date.
                    if (TimesheetList.Count > 0)
                    {
                        // A missing date means the first day of the pay period, but only on this
                        // path. The add-new path keeps a null date.
                        if (!workDate.HasValue)
                            workDate = PPStartDate;

                        // Records are matched by exact DateTime equality, so a dWorkDate with a
                        // time part does not match a midnight date.
                        var DailyTimesheet = TimesheetList.Where(e => e.dWorkDate == workDate).ToList<TimesheetDetail>();
                        if (DailyTimesheet.Count > 0)
                        {
                            // The first record of the day becomes the shown record, and it is also
                            // the one preselected in the picker below.
                            _timesheetDetailObj = new CommonUI.Models.TimesheetDetail(DailyTimesheet[0]);
                            if (_timesheetDetailObj.iTimeSeq > 0)
                            {
                                timesheetApprovalStatus = _timesheetDetailObj.nApprovalStatus;
                                // Both the daily status and the record status must be below the
                                // user's level. For example, with level 2, statuses 0 and 1 allow
                                // editing, while either status at 2 locks the record.
                                if (_timesheetDetailObj.nDailyTSApprovalStatus < iUserApprovalLevel && timesheetApprovalStatus < iUserApprovalLevel)
                                {
                                    AllowDelete = true;
                                    AllowEdit = true;
                                }
                                else { AllowDelete = false; AllowEdit = false; }
                                // Each picker entry shows the in and out times in the app's
                                // resource culture, or blanks when a time is missing, followed by
                                // the sequence number in parentheses.
                                var TrIdCollection = DailyTimesheet.Select(p => new PickerItem
                                {
                                    ID = p.iTimeSeq,
                                    Description = " In: " + (!p.dIn.HasValue ? "  " : p.dIn.Value.ToString("hh:mm tt", PortableResources.Resources.AppResources.Culture)) + "  -  Out: " + (!p.dOut.HasValue ? "  " : p.dOut.Value.ToString("hh:mm tt", PortableResources.Resources.AppResources.Culture)) + " (" + p.iTimeSeq.ToString() + ")"
                                }).ToList();


                                // The extra entry with ID 0 lets the user start another record for
                                // the same day, but only when the day is editable.
                                if (AllowEdit)
                                    TrIdCollection.Add(new PickerItem { ID = 0, Description = PortableResources.Resources.AppResources.ANewTimeRecord });

                                TimeRecordPickerItemList = new ObservableCollection<PickerItem>(TrIdCollection);

                                var SelectedTrCollection = TimeRecordPickerItemList.Where(a => a.ID == DailyTimesheet[0].iTimeSeq).ToList();
                                if (SelectedTrCollection.Count > 0)
                                {
                                    // Setting IsBackEndSelected before the selection stops the
                                    // picker setter from calling DisplayTimesheetByTimeIID again
                                    // for the record being set up here.
                                    IsBackEndSelected = true;
                                    SelectedTimeRecordPickerItem = SelectedTrCollection[0];
                                }
                            }
                            else
                            {
                                // A day entry without a sequence number is treated as unsaved, so
                                // the form may edit it but not delete it.
                                AllowDelete = false;
                                AllowEdit = true;
                                SetDefaultTimesheetObject(workDate);
                            }
                        }
                        else
                        {
                            SetDefaultTimesheetObject(workDate);
                        }
                    }
                    else
                    {
                        SetDefaultTimesheetObject(workDate);
                    }
                }
                else
                {
                    // In add-new mode the default record is prepared first. The day's existing
                    // records are then appended to the current picker list instead of replacing
                    // it, and no new-record entry is added.
                    SetDefaultTimesheetObject(workDate);
                    if (TimesheetList.Count > 0)
                    {
                        var DailyTimesheet1 = TimesheetList.Where(e => e.dWorkDate == workDate).ToList<TimesheetDetail>();
                        if (DailyTimesheet1.Count > 0)
                        {
                            ObservableCollection<PickerItem> TrIdCollection = new ObservableCollection<PickerItem>(DailyTimesheet1.Select(p => new PickerItem
                            {
                                ID = p.iTimeSeq,
                                Description = " In: " + (!p.dIn.HasValue ? "  " : p.dIn.Value.ToString("hh:mm tt", PortableResources.Resources.AppResources.Culture)) + "  -  Out: " + (!p.dOut.HasValue ? "  " : p.dOut.Value.ToString("hh:mm tt", PortableResources.Resources.AppResources.Culture)) + " (" + p.iTimeSeq.ToString() + ")"
                            }).ToList());
                            foreach (PickerItem tr in TrIdCollection)
                                TimeRecordPickerItemList.Add(tr);
                        }
                    }
                    IsNew = true; AllowEdit = true; AllowDelete = false;
                }

                // Permissions are worked out again from the final shown record. A saved record
                // needs both statuses below the level. An unsaved one uses timesheetApprovalStatus
                // as it stands after the branches above, and may be edited but never deleted.
                if (_timesheetDetailObj != null)
                {
                    if (_timesheetDetailObj.iTimeSeq > 0)
                    {
                        timesheetApprovalStatus = _timesheetDetailObj.nApprovalStatus;
                        if (_timesheetDetailObj.nDailyTSApprovalStatus < iUserApprovalLevel &&
                                 timesheetApprovalStatus < iUserApprovalLevel)
                        {
                            AllowEdit = true;
                            AllowDelete = true;
                        }
                        else
                        {
                            AllowEdit = false;
                            AllowDelete = false;
                        }
                    }
                    else if (timesheetApprovalStatus < iUserApprovalLevel)
                    {
                        AllowEdit = true;
                        AllowDelete = false;
                    }
                    else
                    {
                        AllowEdit = false;
                        AllowDelete = false;
                    }
                }
                else if (timesheetApprovalStatus < iUserApprovalLevel)
                {
                    IsNew = true;
                    AllowEdit = true;
                    AllowDelete = false;
                }
                // Convert.ToDateTime turns a null date into DateTime.MinValue, which can happen on
                // the add-new path when no date is passed.
                WorkDate = Convert.ToDateTime(workDate);
                _grpViewModel.Date = WorkDate.ToString("MM/dd/yyyy");
                // Partial editing is on exactly when full editing is off.
                AllowPartialEdit = !AllowEdit;
            }
            catch (Exception exc)
            {
                PostError(exc);
            }
        }

        /// <summary>
        /// Display Timesheet information for a work date and time record on the EmployeeTimesheetDetailPage.
        /// </summary>
        public async void DisplayTimesheetByDate(DateTime? workDate)
        {
            try
            {
                // The record is selected first and the form data loaded after it, so LoadFormData
                // sees the new _timesheetDetailObj and permissions.
                TimeRecordSelectable = true;
                SetTimesheetObjectByDate(workDate);
                await LoadFormData(false, false);
            }
            catch (Exception exc)
            {
                PostError(exc);
            }
        }


        /// <summary>
        /// Display a Time Record on the EmployeeTimesheetDetailPage.
        /// </summary>
        public async void DisplayTimesheetByTimeIID(int TimeRecordID)
        {
            try
            {
                TimeRecordSelectable = true;
                // Picker changes reach this method only when IsBackEndSelected is false, so a
                // selection made from code does not trigger a second load.
                SetTimesheetObjectByTimeIID(TimeRecordID);
                await LoadFormData(false, false);
            }
            catch (Exception exc)
            {
                PostError(exc);
            }
        }

        /// <summary>
        /// Display a Timesheet information on the EmployeeTimesheetDetailPage at mobile phone
        /// </summary>
        public void SetTimesheetObject()
        {
            try
            {
                // SetTimesheetObjectByTimeIID resets TimeRecordId to zero whenever records are
                // loaded, so only the first call goes by ID and later calls go by WorkDate.
                if (TimeRecordId > 0)
                    SetTimesheetObjectByTimeIID(TimeRecordId);
                else
                    SetTimesheetObjectByDate(WorkDate);
            }
            catch (Exception exc)
            {
                PostError(exc);
            }
        }

        /// <summary>
        /// Display a Timesheet information for a specific time record on the EmployeeTimesheetDetailPage at mobile phone
        /// </summary>
        public void SetTimesheetObjectByTimeIID(int TimeRecordID)
        {
            try
            {
                AllowDelete = false;
                AllowEdit = false;
                // Whether a pay code was already chosen is captured before _timesheetDetailObj is
                // replaced, because that check needs the old object.
                bool paycodeSelected = false;

                if (_timesheetDetailObj != null && SelectedPaycode != null)
                    paycodeSelected = true;

                this._timesheetDetailObj = new TimesheetDetail();
                // ID 0 is the new-record picker entry, which builds a blank record for the current
                // WorkDate.
                if (TimeRecordID == 0)
                {
                    this._timesheetDetailObj.iTimeSeq = 0;
                    IsNew = true;
                    // A pay code the user already picked carries over to the new record in place
                    // of the default.
                    if (paycodeSelected)
                        DefaultPayCode = SelectedPaycode;
                    this._timesheetDetailObj.dPunchDate = Convert.ToDateTime(WorkDate);
                    this._timesheetDetailObj.dWorkDate = Convert.ToDateTime(WorkDate);
                    this._timesheetDetailObj.iEmployeeSeq = this._IEMPSEQ;
                    this._timesheetDetailObj.cEmployeeID = this._CEMPID;

                    this._timesheetDetailObj.nApprovalStatus = 0;
                    // DefaultPayCode must be set by this point. If it is null, reading it throws,
                    // and the catch only posts the error.
                    this._timesheetDetailObj.nPayCode = this.DefaultPayCode.nPayCode;
                    this._timesheetDetailObj.cExpCode = this.DefaultPayCode.cExpCode;
                    this._timesheetDetailObj.cPaycode = this.DefaultPayCode.cDescription;
                    this._timesheetDetailObj.nCodeType = this.DefaultPayCode.nCodeType;
                }
                else
                {
                    if (this.TimesheetList.Count > 0)
                    {
                        // Unlike the by-date path, the matching record is used directly and is not
                        // wrapped in a new object.
                        var TSCollection = this.TimesheetList.Where(e => e.iTimeSeq == TimeRecordID).ToList<TimesheetDetail>();
                        if (TSCollection.Count > 0)
                        {
                            this._timesheetDetailObj = TSCollection[0];
                            timesheetApprovalStatus = _timesheetDetailObj.nApprovalStatus;
                            if (_timesheetDetailObj.nDailyTSApprovalStatus < iUserApprovalLevel &&
                                timesheetApprovalStatus < iUserApprovalLevel)
                            {
                                AllowDelete = true;
                                AllowEdit = true;
                            }
                            else
                            { AllowDelete = false; AllowEdit = false; }

                            // The shown day follows the selected record, and the group search date
                            // moves with it.
                            WorkDate = TSCollection[0].dWorkDate;
                            _grpViewModel.Date = WorkDate.ToString("MM/dd/yyyy");

                            TSCollection = TimesheetList.Where(e => e.dWorkDate == WorkDate).ToList<TimesheetDetail>();
                            if (TSCollection.Count > 0)
                            {
                                // The picker is only built when it is empty or missing. An
                                // existing list is kept as is, together with its selection.
                                if (TimeRecordPickerItemList == null || !TimeRecordPickerItemList.Any<PickerItem>())
                                {
                                    var Collection = TSCollection.Select(p => new PickerItem
                                    {
                                        ID = p.iTimeSeq,
                                        Description = " In: " + (!p.dIn.HasValue ? "  " : p.dIn.Value.ToString("hh:mm tt", PortableResources.Resources.AppResources.Culture)) + "  -  Out: " + (!p.dOut.HasValue ? "  " : p.dOut.Value.ToString("hh:mm tt", PortableResources.Resources.AppResources.Culture)) + " (" + p.iTimeSeq.ToString() + ")"
                                    }).ToList<PickerItem>();

                                    if (AllowEdit)
                                        Collection.Add(new PickerItem { ID = 0, Description = PortableResources.Resources.AppResources.ANewTimeRecord });

                                    TimeRecordPickerItemList = new ObservableCollection<PickerItem>(Collection);

                                    var PItemCollection = TimeRecordPickerItemList.Where(a => a.ID == _timesheetDetailObj.iTimeSeq).ToList();
                                    if (PItemCollection.Count > 0 && SelectedTimeRecordPickerItem != PItemCollection[0])
                                    {
                                        // The flag marks this as a selection made from code, so
                                        // the setter stores it without reloading the record.
                                        IsBackEndSelected = true;
                                        SelectedTimeRecordPickerItem = PItemCollection[0];
                                    }
                                }
                            }
                        }
                        // This runs whenever any records are loaded, even when no record matched
                        // the ID, which sends the next SetTimesheetObject call down the by-date
                        // path.
                        TimeRecordId = 0;
                    }
                }

                // Permissions are worked out again from the chosen record. A saved record needs
                // both statuses below the user's level, and an unsaved one may be edited but not
                // deleted.
                if (_timesheetDetailObj != null)
                {
                    if (_timesheetDetailObj.iTimeSeq > 0)
                    {
                        timesheetApprovalStatus = _timesheetDetailObj.nApprovalStatus;
                        if (_timesheetDetailObj.nDailyTSApprovalStatus < iUserApprovalLevel &&
                                 timesheetApprovalStatus < iUserApprovalLevel)
                        {
                            AllowEdit = true;
                            AllowDelete = true;
                        }
                        else
                        {
                            AllowEdit = false;
                            AllowDelete = false;
                        }
                    }
                    else if (timesheetApprovalStatus < iUserApprovalLevel)
                    {
                        IsNew = true;
                        AllowEdit = true;
                        AllowDelete = false;
                    }
                }
                else if (timesheetApprovalStatus < iUserApprovalLevel)
                {
                    IsNew = true;
                    AllowEdit = true;
                }

                // Partial editing is on exactly when full editing is off.
                AllowPartialEdit = !AllowEdit;
            }
            catch (Exception exc)
            {
                PostError(exc);
            }
        }
    }
}
