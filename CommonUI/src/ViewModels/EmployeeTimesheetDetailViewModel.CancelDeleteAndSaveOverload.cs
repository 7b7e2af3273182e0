/*
 * Save, cancel and delete handlers of the timesheet detail editor, plus the first four group-value
 * properties. SaveClicked checks the edited punch times against the employee's other timesheet
 * rows, builds a new TimesheetDetail from the editor's fields, sends it through
 * App.Context.SaveTimesheetDetail and reports the outcome with MessagingCenter messages
 * (PunchOverlapped, SaveSuccess, AccrualHoursMsg, CustomErrorMsg, SaveError). CancelClicked copies
 * the loaded record's values back into the bound properties before closing, and DeleteClicked
 * removes the loaded record by its iTimeSeq. CheckErrorMsg maps known server texts to localized
 * messages. The SelectedGroupItemN properties feed SaveClicked's group list and show the save
 * button when they change.
 */
using System;
using System.Text.RegularExpressions;
using System.Timers;
using FenteRio.Data.Enumerations;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Xamarin.Forms;
using Plugin.Media.Abstractions;

using FenteRio.Data.Models.GroupModel;

using PortableResources.Resources;
using FenteRio.Data.Models.Base.ReasonModel;
using FenteRio.Data.Models.TimesheetModel;
using FenteRio.Data.Models.PayCodeModel;

namespace CommonUI.ViewModels
{
    public partial class EmployeeTimesheetDetailViewModel : BaseViewModel
    {
        #region Methods

        /// <summary>
        /// async void, so nothing is returned to the caller: every exception is caught below, and
        /// success or failure reaches the view only through MessagingCenter messages.
        /// </summary>
        private async void SaveClicked(TimesheetViewModel pTimesheetViewModel)
        {
            try
            {
                // The overlap check runs only when rows are passed in; with a null or empty
                // TimesheetList the save goes straight on to building the record.
                if(pTimesheetViewModel != null && pTimesheetViewModel.TimesheetList != null && pTimesheetViewModel.TimesheetList.Count > 0)
                {
                    // Full timestamps are the editor's time-of-day punches added to _punchDate,
                    // e.g. _punchDate at midnight plus an _in of 08:30 gives 08:30 that day. An
                    // empty punch leaves its timestamp null, and a lifted comparison with null is
                    // false, so the tests below only fire on punches that are set.
                    DateTime? tInTime = null;
                    DateTime? tOutTime = null;

                    if (_in != null)
                        tInTime = _punchDate + this._in;

                    if (this._out != null)
                        tOutTime = _punchDate + this._out;

                    foreach (TimesheetDetail _tsd in pTimesheetViewModel.TimesheetList)
                    {
                        // Skips the row being edited (same iTimeSeq), so a record never clashes
                        // with its own saved times; a new record has no saved row, so every row is
                        // checked.
                        if (IsNew || _tsd.iTimeSeq != this._timesheetDetailObj.iTimeSeq)
                        {
                            // Rows whose pay code text compares equal to Absent are never checked
                            // for overlap.
                            if (_tsd.cPaycode.CompareTo("Absent") != 0)
                            {
                                // Both edited punches set: the tests below run only against rows
                                // with a complete in/out pair, and the first match sends
                                // PunchOverlapped with the clashing time and stops the save.
                                if (this._in != null && this._out != null)
                                {
                                    if (_tsd.dIn != null && _tsd.dOut != null)  // valid in and out punch pair in exist record
                                    {
                                        // Edited in lies in the row's range, start included and
                                        // end excluded: row 09:00–12:00 against edit 10:00–13:00
                                        // reports 10:00.
                                        if (tInTime >= _tsd.dIn && tInTime < _tsd.dOut)
                                        {
                                            MessagingCenter.Send(this, "PunchOverlapped", tInTime.ToString()); // OverlappedIn
                                            return;
                                        }
                                        else if (tOutTime > _tsd.dIn && tOutTime <= _tsd.dOut)
                                        {
                                            // Reached when the edited out lies after the row's in
                                            // and at or before its out, e.g. edit 08:00–10:00
                                            // against row 09:00–12:00 reports 10:00.
                                            MessagingCenter.Send(this, "PunchOverlapped", tOutTime.ToString()); // OverlappedOut
                                            return;
                                        }
                                        else if (_tsd.dIn >= tInTime && _tsd.dOut <= tOutTime)
                                        {
                                            // Reached when the row lies wholly inside the edit,
                                            // e.g. row 10:00–11:00 within edit 09:00–12:00;
                                            // neither edited punch falls inside that row, so the
                                            // two tests above miss this case.
                                            MessagingCenter.Send(this, "PunchOverlapped", tInTime.ToString()); // OverlappedIn
                                            return;
                                        }
                                        else if (tInTime == _tsd.dIn || tInTime == tOutTime)
                                        {
                                            // Reached when the edited in equals the row's in, or
                                            // the edited in equals the edited out; the message
                                            // carries both edited times separated by a comma.
                                            MessagingCenter.Send(this, "PunchOverlapped", tInTime.ToString() + ", " + tOutTime.ToString()); // OverlappedInOrOut
                                            return;
                                        }
                                    }
                                }
                                else if (this._in == null && this._out != null)
                                {
                                    // Only an out punch edited: it clashes only when strictly
                                    // inside the row's pair, so an out equal to the row's in or
                                    // out passes.
                                    if (_tsd.dIn != null && _tsd.dOut != null)  // valid in and out punch pair in exist record
                                    {
                                        if (tOutTime > _tsd.dIn && tOutTime < _tsd.dOut)
                                        {
                                            MessagingCenter.Send(this, "PunchOverlapped", tOutTime.ToString()); // OverlappedOut
                                            return;
                                        }
                                    }
                                }
                                else if (this._in != null && this._out == null)
                                {
                                    // Only an in punch edited: the same strict test, applied to
                                    // the in time.
                                    if (_tsd.dIn != null && _tsd.dOut != null)  // valid in and out punch pair in exist record
                                    {
                                        if (tInTime > _tsd.dIn && tInTime < _tsd.dOut)
                                        {
                                            MessagingCenter.Send(this, "PunchOverlapped", tInTime.ToString()); // OverlappedIn
                                            return;
                                        }
                                    }
                                }

                                // Second pass, for rows holding a single punch: the row's lone out
                                // or lone in clashes when it lies strictly between the edited in
                                // and out. E.g. a row with only dOut 11:00 against edit
                                // 09:00–12:00 reports 11:00. Rows with one punch are never checked
                                // when only one edited punch is set.
                                if (this._in != null && this._out != null)
                                {
                                    if (_tsd.dIn == null && _tsd.dOut != null)      // complete out punch in exist record
                                    {
                                        if (_tsd.dOut > tInTime && _tsd.dOut < tOutTime)
                                        {
                                            MessagingCenter.Send(this, "PunchOverlapped", _tsd.dOut.ToString()); // OverlappedOut
                                            return;
                                        }
                                    }
                                    else if (_tsd.dIn != null && _tsd.dOut == null)       // complete in punch in exist record
                                    {
                                        if (_tsd.dIn > tInTime && _tsd.dIn < tOutTime)
                                        {
                                            MessagingCenter.Send(this, "PunchOverlapped", _tsd.dIn.ToString()); // OverlappedIn
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // From here on the form stays busy until the server answers; both the normal path
                // and the catch clear it.
                IsBusy = true;

                // A new object is filled instead of the loaded _timesheetDetailObj, which this
                // method only reads, so its values remain for CancelClicked.
                var tTimesheetDetailObj = new TimesheetDetail();

                // Configure time sheet detail obj
                if (IsNew == true)
                {
                    // A new record goes out with iTimeSeq 0 and zero approval status and pay rate;
                    // an existing one keeps its key, approval status and pay rate.
                    tTimesheetDetailObj.iTimeSeq = 0;
                    tTimesheetDetailObj.nApprovalStatus = 0;
                    tTimesheetDetailObj.nPayRate = 0M;
                }
                else
                {
                    tTimesheetDetailObj.iTimeSeq = _timesheetDetailObj.iTimeSeq;
                    tTimesheetDetailObj.nApprovalStatus = _timesheetDetailObj.nApprovalStatus;
                    tTimesheetDetailObj.nPayRate = _timesheetDetailObj.nPayRate;
                }

                // A punch left empty is not assigned, so dIn or dOut keeps whatever a new
                // TimesheetDetail starts with.
                if (_in != null)
                {
                    tTimesheetDetailObj.dIn = _punchDate + _in;
                }
                if (_out != null)
                {
                    tTimesheetDetailObj.dOut = _punchDate + _out;
                }

                // Hours arrive as editor text; text that does not parse as a decimal (empty,
                // letters) becomes 0 rather than failing the save. decimal.TryParse reads the
                // current culture, so "7.50" gives 7.5 where the dot is the decimal separator.
                decimal tWorkHours;
                if (!decimal.TryParse(_regHours, out tWorkHours))
                {
                    tWorkHours = 0;
                }
                decimal tOT1Hours;
                if (!decimal.TryParse(_ot1Hours, out tOT1Hours))
                {
                    tOT1Hours = 0;
                }
                decimal tOT2Hours;
                if (!decimal.TryParse(_ot2Hours, out tOT2Hours))
                {
                    tOT2Hours = 0;
                }
                decimal tOT3Hours;
                if (!decimal.TryParse(_ot3Hours, out tOT3Hours))
                {
                    tOT3Hours = 0;
                }
                decimal tOT4Hours;
                if (!decimal.TryParse(_ot4Hours, out tOT4Hours))
                {
                    tOT4Hours = 0;
                }
                decimal tOT5Hours;
                if (!decimal.TryParse(_ot5Hours, out tOT5Hours))
                {
                    tOT5Hours = 0;
                }

                tTimesheetDetailObj.nWorkHours = tWorkHours;
                tTimesheetDetailObj.nOT1Hours = tOT1Hours;
                tTimesheetDetailObj.nOT2Hours = tOT2Hours;
                tTimesheetDetailObj.nOT3Hours = tOT3Hours;
                tTimesheetDetailObj.nOT4Hours = tOT4Hours;
                tTimesheetDetailObj.nOT5Hours = tOT5Hours;

                decimal tAmount;

                // The pay amount is parsed the same way: "12.5" gives 12.5, empty text gives 0.
                if (!decimal.TryParse(_amount, out tAmount))
                {
                    tAmount = 0;
                }
                tTimesheetDetailObj.nPayAmount = tAmount;

                // The employee comes from the loaded record even for a new entry, so
                // _timesheetDetailObj must be set before saving; if it is null the catch shows the
                // unexpected-error message.
                tTimesheetDetailObj.iEmployeeSeq = _timesheetDetailObj.iEmployeeSeq;
                tTimesheetDetailObj.cEmployeeID = _timesheetDetailObj.cEmployeeID;
                // Punch date and work date both get the editor's _punchDate.
                tTimesheetDetailObj.dPunchDate = _punchDate;
                tTimesheetDetailObj.dWorkDate = _punchDate;
                // _selectedPaycode must be set; its nPayCode is the only pay-code field copied
                // onto the record.
                tTimesheetDetailObj.nPayCode = _selectedPaycode.nPayCode;

                // With no reason chosen the record gets an empty reason code, not null.
                if (_selectedReasonCode != null)
                    tTimesheetDetailObj.cReasonCode = _selectedReasonCode.cReasonCode;
                else
                    tTimesheetDetailObj.cReasonCode = "";

                tTimesheetDetailObj.lCalcOverride = _isCalcOverride;

                tTimesheetDetailObj.cNotes = _notes;


                // GPS text of the original punch is kept only while that punch still has a time;
                // clearing a punch in the editor also clears its GPS.
                if (_in != null)
                {
                    tTimesheetDetailObj.cInGPS = _timesheetDetailObj.cInGPS;
                }
                else
                {
                    tTimesheetDetailObj.cInGPS = "";
                }

                if (_out != null)
                {
                    tTimesheetDetailObj.cOutGPS = _timesheetDetailObj.cOutGPS;
                }
                else
                {
                    tTimesheetDetailObj.cOutGPS = "";
                }

                // Compose group values
                List<GroupValue> tSelectedGroupValueList = new List<GroupValue>();
                // Rebuilds the group list in the order of _selectedGroupValueList but takes each
                // value from the matching SelectedGroupItemN property, so the user's picks replace
                // the loaded values. Group numbers outside 1 to 20 match no case and are dropped.
                for (int i = 0; i < _selectedGroupValueList.Count; i++)
                {
                    switch (_selectedGroupValueList[i].iGroupNumber)
                    {
                        case 1:
                            tSelectedGroupValueList.Add(SelectedGroupItem1);
                            break;
                        case 2:
                            tSelectedGroupValueList.Add(SelectedGroupItem2);
                            break;
                        case 3:
                            tSelectedGroupValueList.Add(SelectedGroupItem3);
                            break;
                        case 4:
                            tSelectedGroupValueList.Add(SelectedGroupItem4);
                            break;
                        case 5:
                            tSelectedGroupValueList.Add(SelectedGroupItem5);
                            break;
                        case 6:
                            tSelectedGroupValueList.Add(SelectedGroupItem6);
                            break;
                        case 7:
                            tSelectedGroupValueList.Add(SelectedGroupItem7);
                            break;
                        case 8:
                            tSelectedGroupValueList.Add(SelectedGroupItem8);
                            break;
                        case 9:
                            tSelectedGroupValueList.Add(SelectedGroupItem9);
                            break;
                        case 10:
                            tSelectedGroupValueList.Add(SelectedGroupItem10);
                            break;
                        case 11:
                            tSelectedGroupValueList.Add(SelectedGroupItem11);
                            break;
                        case 12:
                            tSelectedGroupValueList.Add(SelectedGroupItem12);
                            break;
                        case 13:
                            tSelectedGroupValueList.Add(SelectedGroupItem13);
                            break;
                        case 14:
                            tSelectedGroupValueList.Add(SelectedGroupItem14);
                            break;
                        case 15:
                            tSelectedGroupValueList.Add(SelectedGroupItem15);
                            break;
                        case 16:
                            tSelectedGroupValueList.Add(SelectedGroupItem16);
                            break;
                        case 17:
                            tSelectedGroupValueList.Add(SelectedGroupItem17);
                            break;
                        case 18:
                            tSelectedGroupValueList.Add(SelectedGroupItem18);
                            break;
                        case 19:
                            tSelectedGroupValueList.Add(SelectedGroupItem19);
                            break;
                        case 20:
                            tSelectedGroupValueList.Add(SelectedGroupItem20);
                            break;
                    }
                }

                tTimesheetDetailObj.GroupValueList = new ObservableCollection<FenteRio.Data.Models.Base.GroupModel.GroupValue>(tSelectedGroupValueList);

                double tQuantityGood;
                double tQuantityScrap;

                // Good and scrap quantities are parsed as double the same way, unparsable text
                // giving 0, and are stored in the DL quantity fields.
                if (!double.TryParse(_quantityGood, out tQuantityGood))
                {
                    tQuantityGood = 0;
                }

                if (!double.TryParse(_quantityScrap, out tQuantityScrap))
                {
                    tQuantityScrap = 0;
                }

                tTimesheetDetailObj.nQuantityGoodDL = tQuantityGood;
                tTimesheetDetailObj.nQuantityBadDL = tQuantityScrap;


                // Unauthorized overtime is stored as the text TRUE or FALSE, not as a bool.
                if (IsUnauthorizedOT)
                {
                    tTimesheetDetailObj.cUnauthorizedOT = "TRUE";
                }
                else
                {
                    tTimesheetDetailObj.cUnauthorizedOT = "FALSE";
                }

                // iStatus stays 0 unless the save succeeds; only a value above 0 counts as saved.
                int iStatus = 0;

                string cMessage = "";
                string errorMessage = "";

                // The second argument is CheckNetworkConnection's result, taken at the moment of
                // saving.
                var response = await App.Context.SaveTimesheetDetail(tTimesheetDetailObj, CheckNetworkConnection());

                // Three outcomes: success sets TimeRecordModified and takes the status from
                // response.Data; ChildBirthDatePassed keeps the server's text as it is; any other
                // non-empty error text is kept only if CheckErrorMsg maps it to a known message.
                if (response._errorCode == ErrorCodes.Successful)
                {
                    App.Context.TimeRecordModified = true;
                    iStatus = response.Data;
                }
                else if(response._errorCode == ErrorCodes.ChildBirthDatePassed)
                {
                    errorMessage = response._errorDescription;
                }
                else if (response._errorDescription != "" && CheckErrorMsg(response._errorDescription) != "")
                {
                    // CheckErrorMsg runs twice on the same text, once in the test and once here to
                    // keep the result.
                    cMessage = CheckErrorMsg(response._errorDescription);
                }

                IsBusy = false;

                // On success the data is refreshed only when an existing row was edited (iTimeSeq
                // above 0), before the screen closes and SaveSuccess is sent.
                if (iStatus > 0)
                {
                    if (_timesheetDetailObj.iTimeSeq > 0)
                    {
                        await RefreshData();
                    }
                    CloseScreen();
                    MessagingCenter.Send<EmployeeTimesheetDetailViewModel>(this, "SaveSuccess");
                }
                else
                {
                    // Failure messages in order of preference: a mapped accrual message, then the
                    // ChildBirthDatePassed text, then a plain SaveError. A successful response
                    // whose Data is 0 or less also ends in SaveError.
                    if (cMessage != "")
                    {
                        MessagingCenter.Send<EmployeeTimesheetDetailViewModel,string>(this, "AccrualHoursMsg",cMessage);
                    }
                    else
                    {
                        if(!string.IsNullOrEmpty(errorMessage))
                        {
                            MessagingCenter.Send<EmployeeTimesheetDetailViewModel, string>(this, "CustomErrorMsg", errorMessage);
                        }
                        else
                        {
                            MessagingCenter.Send<EmployeeTimesheetDetailViewModel>(this, "SaveError");
                        }
                    }
                }
            }
            catch (Exception pEx)
            {
                // Any exception clears the busy state, shows the generic message and posts the
                // error.
                IsBusy = false;

                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(pEx);
            }
        }

        /// <summary>
        /// For an existing record, resets the bound fields from the loaded _timesheetDetailObj,
        /// which undoes unsaved edits on the view model, then closes; a new record just closes.
        /// </summary>
        private void CancelClicked()
        {
            try
            {
                if (IsNew == false)
                {
                    // A punch the record never had is not reset, so an In or Out typed into an
                    // empty slot stays on the view model.
                    if (_timesheetDetailObj.dIn.HasValue)
                        In = _timesheetDetailObj.dIn.Value.TimeOfDay;

                    if (_timesheetDetailObj.dOut.HasValue)
                        Out = _timesheetDetailObj.dOut.Value.TimeOfDay;

                    // The punch exception codes are restored along with the times.
                    nInPunchException = _timesheetDetailObj.nInPunchException;
                    nOutPunchException = _timesheetDetailObj.nOutPunchException;

                    // Numbers go back as text with two decimals in the current culture (N2): 7.5
                    // hours becomes "7.50".
                    Amount = _timesheetDetailObj.nPayAmount.ToString("N2");

                    IsCalcOverride = _timesheetDetailObj.lCalcOverride;

                    QuantityGood = _timesheetDetailObj.nQuantityGoodDL.ToString();
                    QuantityScrap = _timesheetDetailObj.nQuantityBadDL.ToString();

                    Notes = _timesheetDetailObj.cNotes;

                    // The pay code is rebuilt from the record's fields, not looked up, so
                    // SelectedPaycode gets a new PayCode with just nPayCode, cExpCode and
                    // nCodeType set.
                    var tTimesheetDetailObj = new PayCode();

                    tTimesheetDetailObj.nPayCode = _timesheetDetailObj.nPayCode;
                    tTimesheetDetailObj.cExpCode = _timesheetDetailObj.cExpCode;
                    tTimesheetDetailObj.nCodeType = _timesheetDetailObj.nCodeType;

                    SelectedPaycode = tTimesheetDetailObj;

                    RegHours = _timesheetDetailObj.nWorkHours.ToString("N2");
                    OT1Hours = _timesheetDetailObj.nOT1Hours.ToString("N2");
                    OT2Hours = _timesheetDetailObj.nOT2Hours.ToString("N2");
                    OT3Hours = _timesheetDetailObj.nOT3Hours.ToString("N2");
                    OT4Hours = _timesheetDetailObj.nOT4Hours.ToString("N2");
                    OT5Hours = _timesheetDetailObj.nOT5Hours.ToString("N2");

                }

                CloseScreen();
            }
            catch (Exception pEx)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(pEx);
            }
        }

        /// <summary>
        /// Deletes the loaded record by its iTimeSeq, sent as text. A response.Data above 0 means
        /// deleted: TimeRecordModified is set, the screen closes and DeleteSuccess is sent.
        /// </summary>
        public async void DeleteClicked()
        {
            try
            {
                IsBusy = true;

                int iStatus = 0;

                var response = await App.Context.DeleteTimesheetDetail(_timesheetDetailObj.iTimeSeq.ToString(), CheckNetworkConnection());

                if (response._errorCode == ErrorCodes.Successful)
                {
                    iStatus = response.Data;
                }
                else
                {
                    // A failed call shows the server's description and then, with iStatus still 0,
                    // also sends DeleteError.
                    DisplayError(response._errorDescription);
                }

                IsBusy = false;

                if (iStatus > 0)
                {
                    App.Context.TimeRecordModified = true;
                    
                    CloseScreen();

                    MessagingCenter.Send<EmployeeTimesheetDetailViewModel>(this, "DeleteSuccess");
                }
                else
                {
                    MessagingCenter.Send<EmployeeTimesheetDetailViewModel>(this, "DeleteError");
                }
            }
            catch (Exception pEx)
            {
                IsBusy = false;

                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(pEx);
            }
        }

        /// <summary>
        /// Maps server error text to localized messages by position: the three key phrases line up
        /// with RequestErrMsg1, RequestErrMsg2 and RequestErrMsg3 after both strings are split on
        /// semicolons. The first key contained in the text wins, and no match returns empty text.
        /// </summary>
        private string  CheckErrorMsg(string ErrorMsg)
        {
            string _errMsgKey = "Hours requested exceed Maximum usage hours;Hours must be in increment of;Request Hours exceed available hours";
            string _errMsgString = AppResources.RequestErrMsg1 + ";" + AppResources.RequestErrMsg2 + ";" + AppResources.RequestErrMsg3;

            string[] ErrMsgList = _errMsgKey.Split(';');
            string[] ResMsgList = _errMsgString.Split(';');

            int i = 0;

            foreach (string _key in ErrMsgList)
            {
                if (ErrorMsg.Contains(_key))
                {
                    // For the increment message the key is cut out and the rest is passed to
                    // String.Format with the resource text as format, e.g. "Hours must be in
                    // increment of 0.25" supplies "0.25".
                    if (i == 1)
                    {
                        string _opt = "0";
                        _opt = ErrorMsg.Replace(_key, "").Trim();
                        return String.Format(ResMsgList[i], _opt );
                    }
                    else
                    {
                        return ResMsgList[i];
                    }
                }
                i++;
            }

            return "";
        }
        #endregion

        #region Group Items

        /// <summary>
        /// Never returns null: a missing value is replaced on read by an empty GroupValue, so
        /// SaveClicked always has an object to add for group 1. Setting a value that compares
        /// unequal calls DispalySaveButton before it is stored; errors in the setter are shown and
        /// posted instead of thrown.
        /// </summary>
        public GroupValue SelectedGroupItem1
        {
            get
            {
                if (_selectedGroupItem1 == null)
                {
                    _selectedGroupItem1 = new GroupValue();
                }

                return _selectedGroupItem1;
            }
            set
            {
                try
                {
                    if (_selectedGroupItem1 != value)
                    {
                        DispalySaveButton();
                    }
                    _selectedGroupItem1 = value;
                    OnPropertyChanged("SelectedGroupItem1");
                }
                catch (Exception pEx)
                {
                    DisplayError(AppResources.UnexpectedErrorMsg);
                    PostError(pEx);
                }
            }
        }

        /// <summary>
        /// Caption shown for group 1.
        /// </summary>
        public string GroupItem1Caption
        {
            get
            {
                return _groupItem1Caption;
            }
            set
            {
                _groupItem1Caption = value;
                OnPropertyChanged("GroupItem1Caption");
            }
        }

        /// <summary>
        /// Forced to true while HasNoPayCodeAccess is true, whatever value is assigned.
        /// </summary>
        public bool UnauthorizedGroupItem1
        {
            get
            {
                return _unauthorizedGroupItem1;
            }
            set
            {
                if (HasNoPayCodeAccess == true)
                    _unauthorizedGroupItem1 = true;
                else
                    _unauthorizedGroupItem1 = value;

                OnPropertyChanged("UnauthorizedGroupItem1");
            }
        }

        /// <summary>
        /// Same pattern as SelectedGroupItem1, for group 2: never null on read, and a change shows
        /// the save button.
        /// </summary>
        public GroupValue SelectedGroupItem2
        {
            get
            {
                if (_selectedGroupItem2 == null)
                {
                    _selectedGroupItem2 = new GroupValue();
                }

                return _selectedGroupItem2;
            }
            set
            {
                try
                {
                    if (_selectedGroupItem2 != value)
                    {
                        DispalySaveButton();
                    }
                    _selectedGroupItem2 = value;
                    OnPropertyChanged("SelectedGroupItem2");
                }
                catch (Exception pEx)
                {
                    DisplayError(AppResources.UnexpectedErrorMsg);
                    PostError(pEx);
                }
            }
        }

        public string GroupItem2Caption
        {
            get
            {
                return _groupItem2Caption;
            }
            set
            {
                _groupItem2Caption = value;
                OnPropertyChanged("GroupItem2Caption");
            }
        }

        /// <summary>
        /// Forced to true while HasNoPayCodeAccess is true, as for group 1.
        /// </summary>
        public bool UnauthorizedGroupItem2
        {
            get
            {
                return _unauthorizedGroupItem2;
            }
            set
            {
                if (HasNoPayCodeAccess == true)
                    _unauthorizedGroupItem2 = true;
                else
                    _unauthorizedGroupItem2 = value;

                OnPropertyChanged("UnauthorizedGroupItem2");
            }
        }

        /// <summary>
        /// Same pattern as SelectedGroupItem1, for group 3.
        /// </summary>
        public GroupValue SelectedGroupItem3
        {
            get
            {
                if (_selectedGroupItem3 == null)
                {
                    _selectedGroupItem3 = new GroupValue();
                }

                return _selectedGroupItem3;
            }
            set
            {
                try
                {
                    if (_selectedGroupItem3 != value)
                    {
                        DispalySaveButton();
                    }
                    _selectedGroupItem3 = value;
                    OnPropertyChanged("SelectedGroupItem3");
                }
                catch (Exception pEx)
                {
                    DisplayError(AppResources.UnexpectedErrorMsg);
                    PostError(pEx);
                }
            }
        }

        public string GroupItem3Caption
        {
            get
            {
                return _groupItem3Caption;
            }
            set
            {
                _groupItem3Caption = value;
                OnPropertyChanged("GroupItem3Caption");
            }
        }

        public bool UnauthorizedGroupItem3
        {
            get
            {
                return _unauthorizedGroupItem3;
            }
            set
            {
                if (HasNoPayCodeAccess == true)
                    _unauthorizedGroupItem3 = true;
                else
                    _unauthorizedGroupItem3 = value;

                OnPropertyChanged("UnauthorizedGroupItem3");
            }
        }

        /// <summary>
        /// Same pattern as SelectedGroupItem1, for group 4; SaveClicked reads it for group number
        /// 4.
        /// </summary>
        public GroupValue SelectedGroupItem4
        {
            get
            {
                if (_selectedGroupItem4 == null)
                {
                    _selectedGroupItem4 = new GroupValue();
                }

                return _selectedGroupItem4;
            }
            set
            {
                try
                {
                    if (_selectedGroupItem4 != value)
                    {
                        DispalySaveButton();
                    }
                    _selectedGroupItem4 = value;
                    OnPropertyChanged("SelectedGroupItem4");
                }
                catch (Exception pEx)
                {
                    DisplayError(AppResources.UnexpectedErrorMsg);
                    PostError(pEx);
                }
            }
        }

        /// <summary>
        /// Caption shown for group 4.
        /// </summary>
        public string GroupItem4Caption
        {
            get
            {
                return _groupItem4Caption;
            }
            set
            {
                _groupItem4Caption = value;
                OnPropertyChanged("GroupItem4Caption");
            }
        }
        #endregion
    }
}
