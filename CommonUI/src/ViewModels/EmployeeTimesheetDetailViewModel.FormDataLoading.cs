/*
 * Loads the timesheet detail form and fills its bound properties from `_timesheetDetailObj`.
 * `InitLoadingData` first sets the overtime captions and populates the timesheet list. It then
 * loads groups, pay codes, reason codes and group linkages, keeping each in a field and fetching
 * only while that field is null. After the access checks it calls `LoadFormData`, which copies the
 * record's values into properties, pickers and permission flags. `RefreshData` passes a
 * force-reload flag so `LoadFormData` fetches the record again first. Failures are shown through
 * `DisplayError` and logged with `PostError` rather than thrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using FenteRio.Data.Models;
using FenteRio.Data.Models.TimesheetModel;
using FenteRio.Data.Models.PayCodeModel;
using FenteRio.Data.Models.ReasonModel;
using FenteRio.Data.Models.GroupModel;
using static CommonUI.Controls.RensaLio;
using FenteRio.Data.Enumerations;
using Plugin.Media;

namespace CommonUI.ViewModels
{
    public partial class EmployeeTimesheetDetailViewModel : BaseViewModel
    {

        #region Load/Refresh Data
        /// <summary>
        /// Reads from `_timesheetDetailObj` and from the picker and code lists that
        /// `GetPayCodeReasonCodeAndGroupLinkage` fills, so those lists are expected to be loaded
        /// before the first call. The first try block fills the form; the second, which runs even
        /// when the first throws, settles the work date. `IsFirstTimeLoading` is only handed on to
        /// `PopulateGroupValue`.
        /// </summary>
        private async Task LoadFormData(bool pForceReload, bool IsFirstTimeLoading = false)
        {
            try
            {
                // Returning here leaves the whole method, so neither try block runs and
                // `IsSBShown` is not set back to true.
                if (_terminatePage) { return; }
                IsBusy = true;
                NoteEditable = true;
                // The punch date goes into both the plain and the nullable property, so both hold
                // the same value.
                PunchDate = _timesheetDetailObj.dPunchDate;
                PunchDateNullable = _timesheetDetailObj.dPunchDate;
                QuantityGoodCaption = App.Context.SystemSettings.cQuantityGoodCaption;
                QuantityScrapCaption = App.Context.SystemSettings.cQuantityScrapCaption;
                if (pForceReload)
                { //Refresh Data
                    // With force reload, the record is fetched again by its `iTimeSeq`. A null
                    // result keeps the old object but marks it as pending calculation, which later
                    // flows into `PendingCalc`.
                    TimesheetDetail td = await LoadTimesheetObject(_timesheetDetailObj.iTimeSeq);
                    if (td != null)
                        _timesheetDetailObj = td;
                    else
                        _timesheetDetailObj.lPendingCalc = true; //can't find after submit then pendingcalc = true
                }

                // The picker collection is built only once from `_PPaycodePickerItemList`; later
                // calls keep the same collection instance.
                if (PaycodePickerItemList == null)
                {
                    PaycodePickerItemList = new ObservableCollection<PickerItem>(_PPaycodePickerItemList); //this prevent picker display updating data again and again when in List mode.
                }

                if (_timesheetDetailObj != null)
                {
                    // `IsSBShown` is cleared before many of the property assignments below and set
                    // back to true only at the very end of the method.
                    IsSBShown = false;
                    // Only the time-of-day part of the punch is kept; for example an in-punch at
                    // 08:30 on any date gives a `TimeSpan` of 08:30:00. A missing punch gives
                    // null.
                    if (_timesheetDetailObj.dIn != null)
                        In = new TimeSpan(_timesheetDetailObj.dIn.Value.TimeOfDay.Ticks);
                    else
                        In = null;

                    IsSBShown = false;
                    if (_timesheetDetailObj.dOut != null)
                        Out = new TimeSpan(_timesheetDetailObj.dOut.Value.TimeOfDay.Ticks);
                    else
                        Out = null;

                    nInPunchException = _timesheetDetailObj.nInPunchException;
                    nOutPunchException = _timesheetDetailObj.nOutPunchException;
                    IsSBShown = false;
                    // "N2" formats with two decimals and the current culture's group separator;
                    // for example 1234.5 becomes "1,234.50" under en-US.
                    Amount = _timesheetDetailObj.nPayAmount.ToString("N2");
                    IsCalcOverride = _timesheetDetailObj.lCalcOverride;
                    IsSBShown = false;
                    if (_timesheetDetailObj.cUnauthorizedOT != null)
                    {
                        // Only the exact text "TRUE" counts as yes under this case-sensitive
                        // comparison; "true" or "Yes" fall to the no branch. When
                        // `cUnauthorizedOT` is null, the flag is cleared but `UnauthorizedOTText`
                        // keeps its previous value.
                        if (_timesheetDetailObj.cUnauthorizedOT.CompareTo("TRUE") == 0)
                        {
                            UnauthorizedOTText = PortableResources.Resources.AppResources.Yes;
                            IsUnauthorizedOT = true;
                        }
                        else
                        {
                            UnauthorizedOTText = PortableResources.Resources.AppResources.No;
                            IsUnauthorizedOT = false;
                        }
                        
                    }
                    else
                        IsUnauthorizedOT = false;

                    IsSBShown = false;
                    QuantityGood = _timesheetDetailObj.nQuantityGoodDL.ToString();
                    IsSBShown = false;
                    QuantityScrap = _timesheetDetailObj.nQuantityBadDL.ToString();
                    IsSBShown = false;
                    Notes = _timesheetDetailObj.cNotes;
                    
                    // The selected pay code is a new `PayCode` carrying only the code number,
                    // expense code and code type of the record.
                    var SelectedPayCode = new PayCode()
                    {
                        nPayCode = _timesheetDetailObj.nPayCode,
                        cExpCode = _timesheetDetailObj.cExpCode,
                        nCodeType = _timesheetDetailObj.nCodeType
                    };
                    SelectedPaycode = SelectedPayCode;
                    GPSIn = _timesheetDetailObj.cInGPS;
                    GPSOut = _timesheetDetailObj.cOutGPS;
                    PendingCalc = _timesheetDetailObj.lPendingCalc;
                    IsSBShown = false;
                    RegHours = _timesheetDetailObj.nWorkHours.ToString("N2");
                    IsSBShown = false;
                    OT1Hours = _timesheetDetailObj.nOT1Hours.ToString("N2");
                    IsSBShown = false;
                    OT2Hours = _timesheetDetailObj.nOT2Hours.ToString("N2");
                    IsSBShown = false;
                    OT3Hours = _timesheetDetailObj.nOT3Hours.ToString("N2");
                    IsSBShown = false;
                    OT4Hours = _timesheetDetailObj.nOT4Hours.ToString("N2");
                    IsSBShown = false;
                    OT5Hours = _timesheetDetailObj.nOT5Hours.ToString("N2");
                    // Editing the unauthorized-OT flag is allowed when any of the five OT buckets
                    // is above zero. For example, OT1 "0.00" and OT2 "1.50" turn it on. The
                    // strings are parsed back with the current culture, matching the "N2"
                    // formatting above.
                    AllowUnauthorizedOTEdit = false;
                    if (OT1Hours != null && Convert.ToDouble(OT1Hours) > 0)
                        AllowUnauthorizedOTEdit = true;
                    if (OT2Hours != null && Convert.ToDouble(OT2Hours) > 0)
                        AllowUnauthorizedOTEdit = true;
                    if (OT3Hours != null && Convert.ToDouble(OT3Hours) > 0)
                        AllowUnauthorizedOTEdit = true;
                    if (OT4Hours != null && Convert.ToDouble(OT4Hours) > 0)
                        AllowUnauthorizedOTEdit = true;
                    if (OT5Hours != null && Convert.ToDouble(OT5Hours) > 0)
                        AllowUnauthorizedOTEdit = true;

                    // A positive `iTimeSeq` takes the stored-record path. Zero or below goes to
                    // the clear-data branch, which picks default picker entries instead.
                    if (_timesheetDetailObj.iTimeSeq > 0)
                    {
                            // A record whose pay code is not in the employee's pay code list is
                            // flagged unauthorized and cannot be deleted. `SingleOrDefault` throws
                            // if two entries share the code, and that exception ends in the outer
                            // catch.
                            if (_paycodeList.SingleOrDefault(p => p.nPayCode == _timesheetDetailObj.nPayCode) == null)
                            {
                                UnauthorizedPaycode = true;
                                AllowDelete = false;
                            }
                            IsSBShown = false;
                            SelectedPaycodePickerItem = PaycodePickerItemList.SingleOrDefault(p => p.ID == _timesheetDetailObj.nPayCode);
                            // When the record's pay code has no picker entry, the form drops to
                            // partial edit and marks all twenty group items as unauthorized as
                            // well as the pay code.
                            if (SelectedPaycodePickerItem == null)
                            {
                                AllowPartialEdit = true;
                                AllowDelete = false;
                                UnauthorizedPaycode = true;
                                UnauthorizedGroupItem1 = true;
                                UnauthorizedGroupItem2 = true;
                                UnauthorizedGroupItem3 = true;
                                UnauthorizedGroupItem4 = true;
                                UnauthorizedGroupItem5 = true;
                                UnauthorizedGroupItem6 = true;
                                UnauthorizedGroupItem7 = true;
                                UnauthorizedGroupItem8 = true;
                                UnauthorizedGroupItem9 = true;
                                UnauthorizedGroupItem10 = true;
                                UnauthorizedGroupItem11 = true;
                                UnauthorizedGroupItem12 = true;
                                UnauthorizedGroupItem13 = true;
                                UnauthorizedGroupItem14 = true;
                                UnauthorizedGroupItem15 = true;
                                UnauthorizedGroupItem16 = true;
                                UnauthorizedGroupItem17 = true;
                                UnauthorizedGroupItem18 = true;
                                UnauthorizedGroupItem19 = true;
                                UnauthorizedGroupItem20 = true;
                            }
                                                       
                            // The reason picker is set only when reason codes are displayed and
                            // loaded. An unmatched reason code selects index 0, which is the blank
                            // entry with ID 0 that `GetPayCodeReasonCodeAndGroupLinkage` inserts.
                            if (_reasonCodeList != null && _displayReasonCode)
                            {
                                Reason reasonModel = _reasonCodeList.SingleOrDefault(r => r.cReasonCode == _timesheetDetailObj.cReasonCode);
                                IsSBShown = false;
                                if (reasonModel == null && ReasonCodePickerItemList.Count > 0)
                                    SelectedReasonCodePickerItem = ReasonCodePickerItemList[0]; // bypass to 1st item in the list                                    
                                else
                                    SelectedReasonCodePickerItem = ReasonCodePickerItemList.SingleOrDefault(r => r.ID == reasonModel.iReasonSeq);
                            }

                            IsSBShown = false;
                            // `Notes` is assigned a second time here for stored records, after the
                            // picker and reason selections.
                            Notes =  Convert.ToString(_timesheetDetailObj.cNotes);
                                      
                    }
                    else
                    {
                        //clear data
                        if (PaycodePickerItemList != null && PaycodePickerItemList.Count > 0)
                        {
                            // For the clear-data path, the picker uses the record's pay code if it
                            // exists and otherwise falls back to the first entry. Because the list
                            // is sorted by `nPayCode`, that first entry is the lowest code.
                            SelectedPaycodePickerItem = PaycodePickerItemList.SingleOrDefault(p => p.ID == _timesheetDetailObj.nPayCode);
                            IsSBShown = false;
                            if (SelectedPaycodePickerItem == null)
                                SelectedPaycodePickerItem = PaycodePickerItemList[0];
                        }
                        if (ReasonCodePickerItemList != null && ReasonCodePickerItemList.Count > 0)
                        {
                            IsSBShown = false;
                            SelectedReasonCodePickerItem = ReasonCodePickerItemList[0];
                        }
                        IsSBShown = false;
                        Notes = "";
                    }
                    
                    // The comp-time values are formatted the same way as the hours above, with two
                    // decimals.
                    COMPOT1 = _timesheetDetailObj.nRawCompOT1Hours.ToString("N2");
                    COMPOT2 = _timesheetDetailObj.nRawCompOT2Hours.ToString("N2");
                    COMPOT3 = _timesheetDetailObj.nRawCompOT3Hours.ToString("N2");
                    COMPOT4 = _timesheetDetailObj.nRawCompOT4Hours.ToString("N2");
                    COMPOT5 = _timesheetDetailObj.nRawCompOT5Hours.ToString("N2");
                    COMPTotalHour = _timesheetDetailObj.nCompOTTotalHours.ToString("N2");

                    ApprovalStatus = CommonUITools.GetStatusText(_timesheetDetailObj.nApprovalStatus);
                    // `ProceEmployeeHomeGroup` is async void and is not awaited, so `EmpHomeGrp`
                    // may still be filling after this method returns.
                    PopulateGroupValue(IsFirstTimeLoading);
                    ProceEmployeeHomeGroup();
                }
                // `LOADGPSMAP` is sent both here and in the catch, so subscribers receive it
                // whether or not filling the form failed.
                MessagingCenter.Send<EmployeeTimesheetDetailViewModel>(this, "LOADGPSMAP");
                IsBusy = false;

            }

            catch (Exception e)
            {
                MessagingCenter.Send<EmployeeTimesheetDetailViewModel>(this, "LOADGPSMAP");
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                // Log error
                PostError(e);
            }

            // This block runs after the first try even when that one failed, so the work date is
            // still set.
            try
            {
                        if (!bMarkedCurrentWorkDate)
                        {
                        // A work date earlier than 1/1/1999, such as the `DateTime` default value,
                        // is treated as unset and takes the punch date. Any real date is instead
                        // broadcast as `INITLOADINGTIMESHEET` with the current `WorkDate`.
                        if (WorkDate < Convert.ToDateTime("1/1/1999"))
                        {
                            WorkDate = PunchDate;
                        }
                        else
                        {
                            MessagingCenter.Send<EmployeeTimesheetDetailViewModel, DateTime?>(this, "INITLOADINGTIMESHEET", WorkDate);
                        }
                        // "MM/dd/yyyy" puts month first; the "/" in a custom format is replaced by
                        // the current culture's date separator.
                        _grpViewModel.Date = WorkDate.ToString("MM/dd/yyyy");
                        
                    }

            }
            catch (Exception e)
            {
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                // Log error
                PostError(e);
            }

            // Set true only after both blocks, including after caught errors, but not after the
            // early return.
            IsSBShown = true;
         }

        /// <summary>
        /// Runs fire-and-forget from `LoadFormData`, so exceptions are caught and logged here
        /// because no caller can observe them. The employee's groups are fetched only while
        /// `EmpHomeGrp` is null. A non-success response leaves it null, so a later call fetches
        /// again.
        /// </summary>
        private async void ProceEmployeeHomeGroup()
        {
            try
            {
                if (EmpHomeGrp == null)
                {
                    var apiResponse = await App.Context.GetEmployeeGroups<EmployeeGroup>(_timesheetDetailObj.iEmployeeSeq);
                    if (apiResponse._errorCode == ErrorCodes.Success)
                    {
                        EmpHomeGrp = apiResponse.DataList.ToList();
                    }
                }
            }
            catch (Exception e)
            {
                PostError(e);
            }
        }

        /// <summary>
        /// Looks up the record by the employee sequence in `_IEMPSEQ` and the given time sequence.
        /// `LoadFormData` treats a null result as not found.
        /// </summary>
        private async Task<TimesheetDetail> LoadTimesheetObject(int pTimeSeq)
        {
                return await App.Context.GetTimesheet<TimesheetDetail>(_IEMPSEQ, pTimeSeq);
        }

        
        /// <summary>
        /// Reloads the record from the server and then refills the form, without repeating the list
        /// loading done by `InitLoadingData`.
        /// </summary>
        public async Task RefreshData()
        {
            try
            {
                if (_terminatePage) { return; }
                IsBusy = true;
                await LoadFormData(true, false);
                IsBusy = false;
            }
            catch (Exception e)
            {
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                // Log error
                PostError(e);
            }
        }
        #endregion

        #region Init Loading Data

        /// <summary>
        /// Sets up everything `LoadFormData` depends on, then calls it once with first-time loading
        /// on. A group-list failure returns early, so the form is not filled in that case.
        /// </summary>
        public async Task InitLoadingData()
        {
            try
            {
                if (_terminatePage) { return; }
                IsBusy = true;
                OT1Caption = PortableResources.Resources.AppResources.OT1;
                OT2Caption = PortableResources.Resources.AppResources.OT2;
                OT3Caption = PortableResources.Resources.AppResources.OT3;
                OT4Caption = PortableResources.Resources.AppResources.OT4;
                OT5Caption = PortableResources.Resources.AppResources.OT5;
                if (App.Context.Profile.Employee != null)
                {
                    // Comma-separated captions override the defaults in order, and only the first
                    // five are used. For example "Daily,Weekly" sets OT1 and OT2 and leaves OT3 to
                    // OT5 at their resource text. Items are not trimmed, so "A, B" gives OT2 the
                    // caption " B", and an empty segment gives an empty caption.
                    if (App.Context.Profile.Employee.cOvertimeCaptions != null)
                    {
                        var Captions = App.Context.Profile.Employee.cOvertimeCaptions.Split(',').ToList();
                        int iIndex = 0;
                        foreach (var item in Captions)
                        {
                            switch (iIndex)
                            {
                                case 0:
                                    OT1Caption = Captions[iIndex];
                                    break;
                                case 1:
                                    OT2Caption = Captions[iIndex];
                                    break;
                                case 2:
                                    OT3Caption = Captions[iIndex];
                                    break;
                                case 3:
                                    OT4Caption = Captions[iIndex];
                                    break;
                                case 4:
                                    OT5Caption = Captions[iIndex];
                                    break;

                            }
                            iIndex++;
                        }
                    }
                }

                await PopulateTimeSheetList(_IEMPSEQ, _selectedPayPeriod.ID);
                SetTimesheetObject();
                InitControlVisibility();
                // The shared group list in `App.Context` is used only when it has items; otherwise
                // the groups are fetched. On failure an empty collection is stored, so later calls
                // do not fetch again.
                if (_groupList == null && App.Context.Groups != null && App.Context.Groups.Count > 0)
                    _groupList = App.Context.Groups;

                if (_groupList == null)
                {
                    var apiResponse = await App.Context.GetGroups<Group>();
                    if (apiResponse._errorCode == ErrorCodes.Success)
                    {
                        _groupList = apiResponse.DataList;
                    }
                    else
                    {
                        _groupList = new ObservableCollection<Group>();
                        DisplayError(apiResponse._errorCode);
                        IsBusy = false;
                        return;
                    }
                }
                // Must finish before `LoadFormData`, which copies `_PPaycodePickerItemList` and
                // searches `_paycodeList`, both filled there.
                await GetPayCodeReasonCodeAndGroupLinkage();

                // Linkage type 3 uses the cascade definition, from the shared context when it is
                // non-empty, otherwise fetched. A failed fetch leaves the field null without an
                // error message, so the next call tries again.
                if (App.Context.nGroupLinkageType == 3)
                {
                    if (_cascadeGroupLinkageDefinition == null && App.Context.CascadeGroupLinkage != null && App.Context.CascadeGroupLinkage.Count > 0)
                    {
                        _cascadeGroupLinkageDefinition = App.Context.CascadeGroupLinkage;
                    }
                    if (_cascadeGroupLinkageDefinition == null)
                    {
                        var apiResponse = await App.Context.GetCascadeGroupLinkages<GroupLinkage>();
                        if (apiResponse._errorCode == ErrorCodes.Success)
                        {
                            _cascadeGroupLinkageDefinition = apiResponse.DataList;
                        }
                        else
                        {
                            _cascadeGroupLinkageDefinition = null;
                        }
                    }
                }
                // Access checks run only when `IsClock` is off. Group access is checked only for
                // records with a positive `iTimeSeq`.
                if (!IsClock)
                {
                    CheckPayCodeAccess(_timesheetDetailObj.nPayCode);
                    if (_timesheetDetailObj.iTimeSeq > 0)
                        CheckGroupAccess(_timesheetDetailObj.GroupValueList);
                }
                await LoadFormData(false, true);
                IsBusy = false;
            }
            catch (Exception e)
            {
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                // Log error
                PostError(e);
            }
        }



        /// <summary>
        /// Each list is fetched only while its field is null, so repeated calls reuse earlier
        /// results. Exceptions are only logged here, unlike API error codes, which are also shown
        /// to the user.
        /// </summary>
        private async Task GetPayCodeReasonCodeAndGroupLinkage()
        {
            try
            {
                if (_paycodeList == null)
                {
                    var apiResponse = await App.Context.GetPayCodes<PayCode>(_timesheetDetailObj.iEmployeeSeq);
                    if (apiResponse._errorCode == ErrorCodes.Success)
                    {
                        // Pay codes are sorted ascending by `nPayCode`, and the picker built below
                        // keeps that order.
                        _paycodeList = new ObservableCollection<PayCode>(apiResponse.DataList.OrderBy(p=> p.nPayCode));
                    }
                    else
                    {
                        // On failure an empty list is stored and the method returns early. That
                        // skips the default pay code, the picker, the linkages and the reason
                        // codes, and the non-null empty list stops later calls from retrying.
                        _paycodeList = new ObservableCollection<PayCode>();
                        DisplayError(apiResponse._errorCode);
                        return;
                    }
                }
                // The first pay code numbered 0, if any, is passed to `CopyPayCode` on a new
                // `PayCode`, which becomes `DefaultPayCode`. When none exists, `DefaultPayCode` is
                // left unchanged.
                var lstDefaultPayCode = _paycodeList.Where(a => a.nPayCode == 0);
                if (lstDefaultPayCode.ToList().Count > 0)
                {
                    PayCode pc = new PayCode();
                    pc.CopyPayCode(lstDefaultPayCode.ToList()[0]);
                    DefaultPayCode = pc;
                }
                // Each picker item carries the expense code, the pay code number as ID and the
                // display text. The list is built only once, even if `_paycodeList` changes later.
                if (_PPaycodePickerItemList == null)
                {
                    var paycodePickerList = _paycodeList.Select(p => new PickerItem()
                    {
                        Code = p.cExpCode,
                        ID = p.nPayCode,
                        Description = p.cPaycodeDisplayText
                    }).ToList();

                    _PPaycodePickerItemList = new ObservableCollection<PickerItem>(paycodePickerList);
                }
                // Linkage types 1 and 2 share the plain group linkage, taken from the context when
                // it is non-empty or fetched otherwise. A failed fetch stores an empty list, shows
                // the error and returns before the reason codes are loaded.
                if (App.Context.nGroupLinkageType == 1 || App.Context.nGroupLinkageType == 2)
                {
                    if (_groupLinkageDefinition == null)
                    {
                        if (App.Context.GroupLinkage != null && App.Context.GroupLinkage.Count > 0)
                        {
                            _groupLinkageDefinition = App.Context.GroupLinkage;
                        }
                        if (_groupLinkageDefinition == null)
                        {
                            var apiResponse = await App.Context.GetGroupLinkages<GroupLinkage>();
                            if (apiResponse._errorCode == ErrorCodes.Success)
                            {
                                _groupLinkageDefinition = apiResponse.DataList;
                            }
                            else
                            {
                                _groupLinkageDefinition = new ObservableCollection<GroupLinkage>();
                                DisplayError(apiResponse._errorCode);
                                return;
                            }
                        }
                    }
                }

                // Reason codes are fetched and turned into picker items only while they are
                // displayed and not yet loaded.
                if (_reasonCodeList == null && _displayReasonCode) //Load Reason code list only when display is on
                {
                    var apiResponse = await App.Context.GetReasonCodes();
                    if (apiResponse._errorCode == ErrorCodes.Success)
                    {
                        _reasonCodeList = apiResponse.DataList;
                    }
                    else
                    {
                        _reasonCodeList = new ObservableCollection<Reason>();
                        DisplayError(apiResponse._errorCode);
                        return;
                    }

                    var reasonCodePickerList = _reasonCodeList.Select(r => new PickerItem()
                    {
                        ID = r.iReasonSeq,
                        Description = r.cDescription
                    }).ToList();

                    // A blank entry with ID 0 goes in front of the reasons; for example reasons
                    // with IDs 5 and 9 give picker IDs 0, 5, 9. `LoadFormData` relies on index 0
                    // being this blank entry.
                    reasonCodePickerList.Insert(0, new PickerItem()
                    {
                        ID = 0,
                        Description = ""
                    });
                    ReasonCodePickerItemList = new ObservableCollection<PickerItem>(reasonCodePickerList);
                }
            }
            catch (Exception e)
            {
                // Log error
                PostError(e);
            }
        }

        #endregion
    }
}
