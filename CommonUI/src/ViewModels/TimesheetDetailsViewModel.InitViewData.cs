/*
 * Fills the timesheet detail view model from the timesheet object and from reference lists fetched
 * through App.Context. InitEditViewData sets overtime captions, loads the form fields, then
 * ensures groups, paycodes, reason codes and group linkages are present before filling the group
 * slots and fetching cascade linkages. InitReadOnlyViewData loads the form fields, groups and
 * reason codes, taking cached app lists in clock mode. RefreshData reloads the form with a forced
 * fetch. Each reference list is fetched only while its field is null, so later calls reuse it. A
 * failed fetch shows its error code and stops the rest of the routine, and exceptions are posted
 * after a generic message.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.ComponentModel;

using FenteRio.Data.Enumerations;
using FenteRio.Data.Models;
using FenteRio.Data.Models.Base.WebApiModel;
using FenteRio.Data.Models.Base.GroupModel;

using Xamarin.Forms;

using static CommonUI.Controls.RensaLio;
using PortableResources.Resources;

namespace CommonUI.ViewModels
{
    //Model for Timesheet Details Screen
    public partial class TimesheetDetailsViewModel : BaseViewModel
    {

        /// <summary>
        /// Copies the timesheet's values into the bindable fields. When pForceReload is true it
        /// first replaces the timesheet with a fresh copy fetched by iTimeSeq. Once the page is
        /// marked for termination it does nothing.
        /// </summary>
        private async Task LoadFormData(bool pForceReload)
        {
            try
            {
                if (_terminatePage) { return;}

                IsBusy = true;

                this.PunchDate = (_timesheetDetailObj.dPunchDate);
                this.PunchDateNullable = (_timesheetDetailObj.dPunchDate);
                // If the fresh fetch returns null, the existing object is kept but flagged with
                // lPendingCalc, which then reaches PendingCalc below.
                if (pForceReload)
                {
                    var tTimesheet = await this.LoadTimesheetObject(_timesheetDetailObj.iTimeSeq);
                    if (tTimesheet != null) { _timesheetDetailObj = tTimesheet; }
                    else { _timesheetDetailObj.lPendingCalc = true; }
                }

                if (_timesheetDetailObj != null)
                {
                    // In and Out are assigned only when the timesheet has those stamps. A missing
                    // stamp leaves the property's previous value in place.
                    if (_timesheetDetailObj.dIn != null) this.In = _timesheetDetailObj.dIn.Value.TimeOfDay;
                    if (_timesheetDetailObj.dOut != null) this.Out = _timesheetDetailObj.dOut.Value.TimeOfDay;
                    this.nInPunchException = _timesheetDetailObj.nInPunchException;
                    this.nOutPunchException = _timesheetDetailObj.nOutPunchException;
                    // Amounts and hours are shown with two decimals using the current culture, so
                    // 7.5 becomes "7.50".
                    this.Amount = _timesheetDetailObj.nPayAmount.ToString("N2");
                    this.IsCalcOverride = _timesheetDetailObj.lCalcOverride;

                    // checking for unauthorized overtime
                    if (_timesheetDetailObj.cUnauthorizedOT != null)
                    {
                        // Only the exact text TRUE counts as unauthorized overtime, because
                        // CompareTo is case-sensitive. "true" or any other non-null value shows
                        // No.
                        if (_timesheetDetailObj.cUnauthorizedOT.CompareTo("TRUE") == 0)
                        {
                            UnauthorizedOTText = AppResources.Yes;
                            IsUnauthorizedOT = true;
                        }
                        else
                        {
                            UnauthorizedOTText = AppResources.No;
                            IsUnauthorizedOT = false;
                        }

                    }
                    else
                    {
                        // With no stored value the flag is cleared, but UnauthorizedOTText keeps
                        // whatever it held before.
                        IsUnauthorizedOT = false;
                    }

                    this.QuantityGood = _timesheetDetailObj.nQuantityGoodDL.ToString();
                    this.QuantityScrap = _timesheetDetailObj.nQuantityBadDL.ToString();
                    this.Notes = _timesheetDetailObj.cNotes;

                    FenteRio.Data.Models.PayCodeModel.PayCode paycode = new FenteRio.Data.Models.PayCodeModel.PayCode();
                    paycode.nPayCode = _timesheetDetailObj.nPayCode;
                    paycode.cExpCode = _timesheetDetailObj.cExpCode;
                    paycode.nCodeType = _timesheetDetailObj.nCodeType;
                    this.SelectedPaycode = paycode;
                    this.GPSIn = _timesheetDetailObj.cInGPS;
                    this.GPSOut = _timesheetDetailObj.cOutGPS;
                    this.PendingCalc = _timesheetDetailObj.lPendingCalc;

                    this.RegHours = _timesheetDetailObj.nWorkHours.ToString("N2");
                    this.OT1Hours = _timesheetDetailObj.nOT1Hours.ToString("N2");
                    this.OT2Hours = _timesheetDetailObj.nOT2Hours.ToString("N2");
                    this.OT3Hours = _timesheetDetailObj.nOT3Hours.ToString("N2");
                    this.OT4Hours = _timesheetDetailObj.nOT4Hours.ToString("N2");
                    this.OT5Hours = _timesheetDetailObj.nOT5Hours.ToString("N2");

                    this.AllowUnauthorizedOTEdit = false;
                    // The overtime strings are parsed back into numbers, and any bucket above zero
                    // enables the unauthorized overtime edit. For example, OT2 at "1.25" turns it
                    // on even when the other buckets read "0.00".
                    if (OT1Hours != null && Convert.ToDouble(OT1Hours) > 0.0)
                        this.AllowUnauthorizedOTEdit = true;
                    if (OT2Hours != null && Convert.ToDouble(OT2Hours) > 0.0)
                        this.AllowUnauthorizedOTEdit = true;
                    if (OT3Hours != null && Convert.ToDouble(OT3Hours) > 0.0)
                        this.AllowUnauthorizedOTEdit = true;
                    if (OT4Hours != null && Convert.ToDouble(OT4Hours) > 0.0)
                        this.AllowUnauthorizedOTEdit = true;
                    if (OT5Hours != null && Convert.ToDouble(OT5Hours) > 0.0)
                        this.AllowUnauthorizedOTEdit = true;

                    //Employee Home Group Integration
                    var tResult = await App.Context.GetEmployeeGroups<FenteRio.Data.Models.GroupModel.EmployeeGroup>(_timesheetDetailObj.iEmployeeSeq);
                    // Home groups are replaced only on success. On any other error code the
                    // previous EmpHomeGrp stays and no message is shown.
                    if (tResult._errorCode == ErrorCodes.OK)
                        this.EmpHomeGrp = tResult.DataList.ToList();
                }
                
                IsBusy = false;
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }

        }

        /// <summary>
        /// Forces a reload of the form fields. The cached paycode, reason and group lists are not
        /// cleared, so they are not fetched again.
        /// </summary>
        private async Task RefreshData()
        {
            try
            {
                if (_terminatePage) { return; }

                IsBusy = true;
               
                await LoadFormData(true);
                
                IsBusy = false;
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Prepares the edit screen. Form fields are loaded first, then each reference list. Group
        /// slots are filled only after _groupList is set, because InitGroupValueList looks up
        /// captions in it.
        /// </summary>
        public async Task InitEditViewData()
        {
            try
            {
                if (_terminatePage) { return; }
                IsBusy = true;

                //Customizble Overtime Description
                this.OT1Caption = AppResources.OT1;
                // Captions start from the resource defaults so that a missing or short employee
                // list still leaves every bucket labelled.
                this.OT2Caption = AppResources.OT2;
                this.OT3Caption = AppResources.OT3;
                this.OT4Caption = AppResources.OT4;
                this.OT5Caption = AppResources.OT5;

                if (App.Context.Profile.Employee != null && App.Context.Profile.Employee.cOvertimeCaptions != null)
                {
                    // The employee's comma-separated list overrides captions by position. "Time
                    // and a half,Double" sets OT1 and OT2 and keeps the defaults for OT3 to OT5.
                    // Entries after the fifth are ignored, and an empty entry gives an empty
                    // caption.
                    var OTCaptionList = App.Context.Profile.Employee.cOvertimeCaptions.Split(',').ToList();
                    int tIndex = 0;
                    foreach(var tOT in OTCaptionList)
                    {
                        switch(tIndex)
                        {
                            case 0:
                                this.OT1Caption = OTCaptionList[tIndex];
                                break;
                            case 1:
                                this.OT2Caption = OTCaptionList[tIndex];
                                break;
                            case 2:
                                this.OT3Caption = OTCaptionList[tIndex];
                                break;
                            case 3:
                                this.OT4Caption = OTCaptionList[tIndex];
                                break;

                            case 4:
                                this.OT5Caption = OTCaptionList[tIndex];
                                break;

                        }

                        tIndex += 1;
                    }
                }
                



                // The form is loaded before the paycode list exists, so at this point the picker
                // selection cannot yet map to a full paycode.
                await LoadFormData(false);

                // The app-wide group list is reused only when it is non-empty. An empty one falls
                // through to a fetch.
                if (this._groupList == null && App.Context.Groups != null && App.Context.Groups.Count > 0)
                {
                    this._groupList = App.Context.Groups;
                }

                if (this._groupList == null)
                {
                    var result = await App.Context.GetGroups<FenteRio.Data.Models.GroupModel.Group>();

                    if (result._errorCode == ErrorCodes.OK)
                    {
                        this._groupList = result.DataList;
                    }
                    else
                    {
                        // On failure the list becomes empty so later code has a non-null value,
                        // but the rest of this routine is skipped, including paycodes, group slots
                        // and cascade linkages.
                        this._groupList = new System.Collections.ObjectModel.ObservableCollection<FenteRio.Data.Models.GroupModel.Group>();
                        this.DisplayError(result._errorCode);
                        IsBusy = false;
                        return;
                    }
                }


                // Paycodes, the group linkage and reason codes are loaded here. Any failure inside
                // ends that step early without stopping this routine.
                await GetPayCodeReasonCodeAndGroupLinkage();

                InitGroupValueList();

                IsBusy = true;
                // A failed cascade linkage fetch shows no message. It leaves the definition null,
                // so code that reads it must allow for null.
                var tResult = await App.Context.GetCascadeGroupLinkages<FenteRio.Data.Models.GroupModel.GroupLinkage>();
                IsBusy = false;

                if (tResult._errorCode == ErrorCodes.OK)
                {
                    _cascadeGroupLinkageDefinition = tResult.DataList;
                }
                else
                {
                    _cascadeGroupLinkageDefinition = null;
                }

            
                IsBusy = false;
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Fetches each list only while it is null, so repeated calls reuse earlier results. An
        /// error code ends the method right after that list's failure, which skips every later list
        /// and the picker set-up that follows it.
        /// </summary>
        private async Task GetPayCodeReasonCodeAndGroupLinkage()
        {
            try
            {
                if (_paycodeList == null)
                {
                    var result = await App.Context.GetPayCodes<FenteRio.Data.Models.PayCodeModel.PayCode>(_timesheetDetailObj.iEmployeeSeq);

                    if (result._errorCode == ErrorCodes.OK)
                    {
                        // Paycodes are sorted by nPayCode, and that order is carried into the
                        // picker items and the default first selection.
                        this._paycodeList = new System.Collections.ObjectModel.ObservableCollection<FenteRio.Data.Models.PayCodeModel.PayCode>(result.DataList.OrderBy(p => p.nPayCode));
                    }
                    else
                    {
                        this._paycodeList = new System.Collections.ObjectModel.ObservableCollection<FenteRio.Data.Models.PayCodeModel.PayCode>();
                        DisplayError(result._errorCode);
                        return;
                    }

                    //check for unauthorized paycode
                    if (_timesheetDetailObj.iTimeSeq > 0)
                    {
                        if (_paycodeList.SingleOrDefault(p => p.nPayCode == _timesheetDetailObj.nPayCode) == null)
                        {
                            this.UnauthorizedPaycode = true;
                            this.AllowDelete = false;  //cannot delete unauthorized paycode
                        }
                    }
                }

                // The picker list is built only once. An existing timesheet selects its own
                // paycode, and a new one defaults to the lowest-numbered paycode.
                if (this._paycodePickerItemList == null)
                {
                    var tItemList = _paycodeList.Select(p => new PickerItem { ID = p.nPayCode, Description = p.cPaycodeDisplayText }).ToList();
                    PaycodePickerItemList = new System.Collections.ObjectModel.ObservableCollection<PickerItem>(tItemList);

                    if (_timesheetDetailObj.iTimeSeq > 0)
                    {
                        this.SelectedPaycodePickerItem = tItemList.SingleOrDefault(p => p.ID == _timesheetDetailObj.nPayCode);
                    }
                    else
                    {
                        this.SelectedPaycodePickerItem = this.PaycodePickerItemList.FirstOrDefault();
                    }
                }

                //Get group link definition
                if (_groupLinkageDefinition == null)
                {
                    var result = await App.Context.GetGroupLinkages<FenteRio.Data.Models.GroupModel.GroupLinkage>();

                    if (result._errorCode == ErrorCodes.OK)
                    {
                        this._groupLinkageDefinition = result.DataList;
                    }
                    else
                    {
                        this._groupLinkageDefinition = new System.Collections.ObjectModel.ObservableCollection<FenteRio.Data.Models.GroupModel.GroupLinkage>();
                        DisplayError(result._errorCode);
                        return;
                    }

                    // The group search view model is created together with the linkage, bound to
                    // the work date in MM/dd/yyyy form, and its selection event is wired to this
                    // view model.
                    this._grpViewModel = new GroupSearchViewModel(_navigation, false, this._timesheetDetailObj.dWorkDate.ToString("MM/dd/yyyy"));
                    this._grpViewModel.SelectedGroupClicked += new EventHandler(_grpViewModel_SelectedGroupClicked);
                }

                // Reason codes are loaded only when the field definition shows them, so
                // InitControlVisibility must have set _displayReasonCode before this call.
                if (_reasonCodeList == null && _displayReasonCode)
                {
                    var result = await App.Context.GetReasonCodes();

                    if (result._errorCode == ErrorCodes.OK)
                    {
                        this._reasonCodeList = result.DataList;
                    }
                    else
                    {
                        this._reasonCodeList = new System.Collections.ObjectModel.ObservableCollection<FenteRio.Data.Models.ReasonModel.Reason>();
                        DisplayError(result._errorCode);
                        return;
                    }

                    var tItemList = _reasonCodeList.Select(r => new PickerItem { ID = r.iReasonSeq, Description = r.cDescription }).ToList();
                    // The blank entry keeps index 0, which the fallbacks below rely on as the "no
                    // reason" choice.
                    tItemList.Insert(0, new PickerItem { ID = 0, Description = "" });       //add blank reasoncode

                    ReasonCodePickerItemList = new System.Collections.ObjectModel.ObservableCollection<PickerItem>(tItemList);

                    if (_timesheetDetailObj.iTimeSeq > 0)
                    {
                        // The timesheet stores the reason's code text, so that text is matched
                        // first and the picker item is then found through the reason's sequence.
                        // No match selects the blank entry.
                        var tReasonCode = this._reasonCodeList.SingleOrDefault(r => r.cReasonCode == _timesheetDetailObj.cReasonCode);

                        if (tReasonCode != null)
                        {
                            this.SelectedReasonCodePickerItem = tItemList.SingleOrDefault(r => r.ID == tReasonCode.iReasonSeq);
                        }
                        else
                        {
                            this.SelectedReasonCodePickerItem = this.ReasonCodePickerItemList[0];
                        }
                    }
                    else
                    {
                        this.SelectedReasonCodePickerItem = this.ReasonCodePickerItemList[0];
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike the other loaders, this routine only posts the exception and shows no
                // message.
                PostError(ex);
            }

        }

        //Load timesheet detail - for offline support
        public async Task InitReadOnlyViewData(bool pForceReload)
        {
            // Prepares the read-only view. In clock mode it reads cached app lists instead of
            // calling the service. It fills reason codes and group slots but builds no paycode
            // picker.
            try
            {
                IsBusy = true;

                // The title is shown only on the clock.
                if (IsClock)
                {
                    IsShowTitle = true;
                }
                else
                {
                    IsShowTitle = false;
                }

                await LoadFormData(pForceReload);

                if (this._groupList == null)
                {
                    // In clock mode the cached app groups are used even when empty. If none exist,
                    // an empty list is used, so no fetch is made and captions stay unset.
                    if (IsClock)
                    {
                        if (App.Context.Groups != null)
                            this._groupList = App.Context.Groups;
                        else
                        {
                            this._groupList = new System.Collections.ObjectModel.ObservableCollection<FenteRio.Data.Models.GroupModel.Group>();
                        }
                    }
                    else
                    {
                        // Outside clock mode the groups are resolved the same way as in
                        // InitEditViewData.
                        if (this._groupList == null && App.Context.Groups != null && App.Context.Groups.Count > 0)
                        {
                            this._groupList = App.Context.Groups;
                        }

                        if (this._groupList == null)
                        {
                            var result = await App.Context.GetGroups<FenteRio.Data.Models.GroupModel.Group>();

                            if (result._errorCode == ErrorCodes.OK)
                            {
                                this._groupList = result.DataList;
                            }
                            else
                            {
                                this._groupList = new System.Collections.ObjectModel.ObservableCollection<FenteRio.Data.Models.GroupModel.Group>();
                                this.DisplayError(result._errorCode);
                                IsBusy = false;
                                return;
                            }
                        }
                    }
                }

                if (_reasonCodeList == null && _displayReasonCode)
                {
                    // This branch tests App.IsClock, while the group branch above tests the view
                    // model's IsClock.
                    if (App.IsClock)
                    {
                        // The cached reason list is preferred. GetReasonCodeList is called only
                        // when no cached list exists.
                        if (App.Context.ReasonCodeList != null)
                            this._reasonCodeList = App.Context.ReasonCodeList;
                        else
                            this._reasonCodeList = await App.Context.GetReasonCodeList();
                    }
                    else
                    {
                        var result = await App.Context.GetReasonCodes();

                        if (result._errorCode == ErrorCodes.OK)
                        {
                            this._reasonCodeList = result.DataList;
                        }
                        else
                        {
                            this._reasonCodeList = new System.Collections.ObjectModel.ObservableCollection<FenteRio.Data.Models.ReasonModel.Reason>();
                            DisplayError(result._errorCode);
                            return;
                        }
                    }

                    // Built the same way as in the edit path, with the blank entry at index 0 as
                    // the fallback selection.
                    var tItemList = _reasonCodeList.Select(r => new PickerItem { ID = r.iReasonSeq, Description = r.cDescription }).ToList();
                    tItemList.Insert(0, new PickerItem { ID = 0, Description = "" });       //add blank reasoncode
                    this.ReasonCodePickerItemList = new System.Collections.ObjectModel.ObservableCollection<PickerItem>(tItemList);
                        
                    if (_timesheetDetailObj.iTimeSeq > 0)
                    {
                        var tReasonCode = this._reasonCodeList.SingleOrDefault(r => r.cReasonCode == _timesheetDetailObj.cReasonCode);

                        if (tReasonCode == null)
                        {
                            this.SelectedReasonCodePickerItem = this.ReasonCodePickerItemList[0];
                        }
                        else
                        {
                            this.SelectedReasonCodePickerItem = tItemList.SingleOrDefault(r => r.ID == tReasonCode.iReasonSeq);
                        }
                    }
                    else
                    {
                        this.SelectedReasonCodePickerItem = this.ReasonCodePickerItemList[0];
                    }
                }

                InitGroupValueList();

                IsBusy = false;
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Checks access for each group value by position, up to eight. If any slot is
        /// unauthorized, the whole entry is locked: every group slot and the paycode are marked
        /// unauthorized, and the in and out text status codes are chosen.
        /// </summary>
        private void CheckGroupAccess(ObservableCollection<GroupValue> pSelectedGroupValueList)
        {
            for (int i = 1; i <= pSelectedGroupValueList.Count; i++)
            {
                // Positions are 1-based, so slot i reads the list entry at index i - 1. Entries
                // after the eighth are not checked.
                GroupValue tGroupValue = pSelectedGroupValueList[i - 1];

                switch (i)
                {
                    case 1:
                        UnauthorizedGroupItem1 = (!HasAccessToGroup(tGroupValue.iGroupNumber));

                        if (UnauthorizedGroupItem1)
                        {
                            this.AllowDelete = false; //cannot delete unauthorized groups
                        }

                        break;

                    case 2:
                        UnauthorizedGroupItem2 = (!HasAccessToGroup(tGroupValue.iGroupNumber));

                        if (UnauthorizedGroupItem2)
                        {
                            this.AllowDelete = false; //cannot delete unauthorized groups
                        }

                        break;

                    case 3:
                        UnauthorizedGroupItem3 = (!HasAccessToGroup(tGroupValue.iGroupNumber));

                        if (UnauthorizedGroupItem3)
                        {
                            this.AllowDelete = false; //cannot delete unauthorized groups
                        }
                        break;

                    case 4:
                        UnauthorizedGroupItem4 = (!HasAccessToGroup(tGroupValue.iGroupNumber));

                        if (UnauthorizedGroupItem4)
                        {
                            this.AllowDelete = false; //cannot delete unauthorized groups
                        }
                        break;

                    case 5:
                        UnauthorizedGroupItem5 = (!HasAccessToGroup(tGroupValue.iGroupNumber));

                        if (UnauthorizedGroupItem5)
                        {
                            this.AllowDelete = false; //cannot delete unauthorized groups
                        }
                        break;

                    case 6:
                        UnauthorizedGroupItem6 = (!HasAccessToGroup(tGroupValue.iGroupNumber));

                        if (UnauthorizedGroupItem6)
                        {
                            this.AllowDelete = false; //cannot delete unauthorized groups
                        }
                        break;

                    case 7:
                        UnauthorizedGroupItem7 = (!HasAccessToGroup(tGroupValue.iGroupNumber));

                        if (UnauthorizedGroupItem7)
                        {
                            this.AllowDelete = false; //cannot delete unauthorized groups
                        }
                        break;

                    case 8:
                        UnauthorizedGroupItem8 = (!HasAccessToGroup(tGroupValue.iGroupNumber));

                        if (UnauthorizedGroupItem8)
                        {
                            this.AllowDelete = false; //cannot delete unauthorized groups
                        }

                        break;
                }
            }


            // The test also reads slots beyond the list's length, which keep whatever flag they
            // held before this call.
            if (UnauthorizedGroupItem1 || UnauthorizedGroupItem2 || UnauthorizedGroupItem3 || UnauthorizedGroupItem4 || UnauthorizedGroupItem5 || UnauthorizedGroupItem6 || UnauthorizedGroupItem7 || UnauthorizedGroupItem8)
            {
                this.UnauthorizedPaycode = true;

                this.UnauthorizedGroupItem1 = true;
                this.UnauthorizedGroupItem2 = true;
                this.UnauthorizedGroupItem3 = true;
                this.UnauthorizedGroupItem4 = true;
                this.UnauthorizedGroupItem5 = true;
                this.UnauthorizedGroupItem6 = true;
                this.UnauthorizedGroupItem7 = true;
                this.UnauthorizedGroupItem8 = true;
                // The status code depends on whether a stamp exists: 1 when In has a value, 3 when
                // it has none. Out follows the same rule.
                if (this.In != null && this.In.HasValue)
                {
                    this.nInTextColorStatus = 1;        //To display textBox but not an editable.
                }
                else if (this.In == null || !this.In.HasValue)
                {
                    this.nInTextColorStatus = 3;        //To display textbox but not an editable.
                }

                if (this.Out != null && this.Out.HasValue)
                {
                    this.nOutTextColorStatus = 1;       //To display textBox but not an editable.
                }
                else if (this.Out == null || !this.Out.HasValue)
                {
                    this.nOutTextColorStatus = 3;       //To display textBox but not an editable.
                }




            }
        }

        /// <summary>
        /// A null AccessibleGroupList grants every group. Otherwise the group number must be in the
        /// list: with {1, 3}, group 3 is allowed and group 2 is not.
        /// </summary>
        private bool HasAccessToGroup(int pGroupNumber)
        {
            return _timesheetDetailObj.AccessibleGroupList == null || _timesheetDetailObj.AccessibleGroupList.Contains(pGroupNumber);
        }
    }
}
