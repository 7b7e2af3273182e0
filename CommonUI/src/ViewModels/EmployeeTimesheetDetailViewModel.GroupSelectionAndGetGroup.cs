/*
 * Reacts to the user picking a value for one of twenty numbered groups, then updates the groups
 * that depend on that pick. The picked GroupValue is first stored in the matching
 * SelectedGroupItemN property and copied into the same-numbered entry of _selectedGroupValueList.
 * The two are kept in step: later steps read the list, while the properties hold the current
 * picks. Dependent groups are then refreshed by one of three routes. Cached cascade linkage
 * definitions ask the server for the linked child value. A profile-enabled cascade fetches the
 * allowed child values and picks one through GetGroup. A filter-sort mode sends a snapshot of all
 * twenty groups and applies the values returned. GetGroup chooses a group's value from a fetched
 * list, creating an offline value or loading an error message when that value is missing.
 */
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models;
using FenteRio.Data.Models.Base.TimesheetModel;
using FenteRio.Data.Models.Base.WebApiModel;
using PortableResources.Resources;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;
using FenteRio.Data.Models.GroupModel;

namespace CommonUI.ViewModels
{
    public partial class EmployeeTimesheetDetailViewModel : BaseViewModel
    {
        /// <summary>
        /// Handles a group value being picked, with sender carrying the picked GroupValue. Because
        /// it is async void, the raiser cannot await it, so the catch at the end handles any
        /// failure: it clears IsBusy and shows a generic error. Only one dependent-update route
        /// runs per click. The cascade definition route runs when _cascadeGroupLinkageDefinition is
        /// set; otherwise the profile cascade or the filter-sort route runs.
        /// </summary>
        private async void _grpViewModel_SelectedGroupClicked(object sender, EventArgs e)
        {
            try
            {
                // If sender is not a GroupValue, item is null and reading iGroupNumber throws,
                // which ends in the catch below.
                var item = sender as GroupValue;

                // Group numbers 1 to 20 map to the same-numbered property, so a value with
                // iGroupNumber 4 replaces SelectedGroupItem4. Any other number falls to default
                // and changes no property, but the steps below still run with it.
                switch (item.iGroupNumber)
                {
                    case 1:
                        SelectedGroupItem1 = item;
                        break;
                    case 2:
                        SelectedGroupItem2 = item;
                        break;
                    case 3:
                        SelectedGroupItem3 = item;
                        break;
                    case 4:
                        SelectedGroupItem4 = item;
                        break;
                    case 5:
                        SelectedGroupItem5 = item;
                        break;
                    case 6:
                        SelectedGroupItem6 = item;
                        break;
                    case 7:
                        SelectedGroupItem7 = item;
                        break;
                    case 8:
                        SelectedGroupItem8 = item;
                        break;
                    case 9:
                        SelectedGroupItem9 = item;
                        break;
                    case 10:
                        SelectedGroupItem10 = item;
                        break;
                    case 11:
                        SelectedGroupItem11 = item;
                        break;
                    case 12:
                        SelectedGroupItem12 = item;
                        break;
                    case 13:
                        SelectedGroupItem13 = item;
                        break;
                    case 14:
                        SelectedGroupItem14 = item;
                        break;
                    case 15:
                        SelectedGroupItem15 = item;
                        break;
                    case 16:
                        SelectedGroupItem16 = item;
                        break;
                    case 17:
                        SelectedGroupItem17 = item;
                        break;
                    case 18:
                        SelectedGroupItem18 = item;
                        break;
                    case 19:
                        SelectedGroupItem19 = item;
                        break;
                    case 20:
                        SelectedGroupItem20 = item;
                        break;
                    default:
                        break;
                }

                // Mirrors the pick into the list entry for the same group by copying sequence and
                // text rather than replacing the object, so any other holder of that entry sees
                // the change. SingleOrDefault throws if two entries share the group number. If no
                // entry matches, find stays null and only the property above was updated.
                var find = _selectedGroupValueList.SingleOrDefault(s => s.iGroupNumber == item.iGroupNumber);

                if (find != null)
                {
                    find.iGroupValueSeq = item.iGroupValueSeq;
                    find.cGroupValue = item.cGroupValue;
                }
                // Linkage type 3 is the parent-to-child cascade. The definitions are copied from
                // App.Context only while the field is still null, so later clicks reuse the first
                // set cached. For any other linkage type the field is left untouched, and a value
                // cached earlier still selects the cascade route below.
                if (App.Context.nGroupLinkageType == 3) //Parent-->Child
                {
                    if (_cascadeGroupLinkageDefinition == null)
                    {
                        _cascadeGroupLinkageDefinition = App.Context.CascadeGroupLinkage;
                    }
                }
                // A non-null definition set sends the click down the cascade route. The profile
                // cascade and filter-sort handling in the else branch then never runs for this
                // click, even when no dependent value is found.
                if (_cascadeGroupLinkageDefinition != null)
                {
                    string GrpsFilter = "";
                    List<GroupValue> SelectedGroupList = new List<GroupValue>();
                    if (_selectedGroupValueList != null)
                    {
                        foreach (GroupValue Grps in _selectedGroupValueList)
                        {
                            // Joins the group numbers present in the list into a comma string;
                            // entries for groups 1, 3 and 5 give "1,3,5". With a null or empty
                            // list the string stays empty, and the split below yields a single
                            // empty element.
                            GrpsFilter = GrpsFilter + (GrpsFilter != "" ? "," : "") + Grps.iGroupNumber;
                        }
                    }

                    string[] GrpsFilterArr = GrpsFilter.Split(',');

                    // Keeps only definitions whose child group is one of those numbers, compared
                    // as trimmed text. With "1,3,5", a definition whose child is group 3 survives
                    // and one whose child is group 4 does not. The single empty element from an
                    // empty list matches nothing, because a number's text is never empty.
                    var cGL = _cascadeGroupLinkageDefinition.Where(x => GrpsFilterArr.Contains(x.iSecondaryGroupNumber.ToString().Trim())).ToList();

                    foreach (var pg in cGL)
                    {
                        // Only linkages whose parent is the group just picked are followed. With
                        // group 1 picked and definitions 1→3 and 5→3, only 1→3 is processed.
                        if (pg.iPrimaryGroupNumber == find.iGroupNumber)
                        {
                            int cascadeGroupIndex = pg.iSecondaryGroupNumber;
                            ObservableCollection<GroupValue> cascadeGrpValueList = null;
                            string secGroupValue = "";

                            // Asks for the child value linked to the picked value, passing the
                            // parent group, the trimmed picked text and the child group. Any error
                            // code leaves secGroupValue as "", so this linkage is skipped without
                            // a message.
                            var malOutput = await App.Context.GetCascadingGroupValue<string>(pg.iPrimaryGroupNumber, item.cGroupValue.Trim(), cascadeGroupIndex);
                            if (malOutput._errorCode == ErrorCodes.OK)
                            {
                                secGroupValue = malOutput.Data;
                            }

                            // A null or blank linked value means this linkage has nothing to
                            // change, so no child values are loaded for it.
                            if (secGroupValue != null && secGroupValue.Trim() != "")
                            {
                                // IsBusy is raised only while child values load for a non-blank
                                // linked value, and it is cleared on both success and failure.
                                IsBusy = true;
                                // Loads all current values of the child group so the linked text
                                // can be resolved to a full GroupValue with its sequence. The
                                // second argument is true only outside kiosk profiles and with a
                                // network connection. The employee sequence is sent only for the
                                // employee profile, and 0 otherwise.
                                var cascadeValuesResponse = await App.Context.GetCurrentGroupValues<GroupValue>(cascadeGroupIndex, App.Context.CurrentProfileType != ProfileType.Kiosk && CheckNetworkConnection(), 0, 0, false, false, App.Context.CurrentProfileType == ProfileType.Employee ? App.Context.Profile.Employee.iSeq : 0);
                                if (cascadeValuesResponse._errorCode == ErrorCodes.OK)
                                {
                                    cascadeGrpValueList = cascadeValuesResponse.DataList;
                                }
                                else
                                {
                                    cascadeGrpValueList = new ObservableCollection<GroupValue>();
                                    IsBusy = false;
                                    // A failed load shows the error and leaves the whole handler.
                                    // Child values already collected for earlier linkages in this
                                    // loop are then not applied.
                                    DisplayError(cascadeValuesResponse._errorCode);
                                    return;
                                }
                                cascadeGrpValueList = new ObservableCollection<GroupValue>(cascadeGrpValueList);
                                IsBusy = false;

                                // Matches on the child group number and the exact trimmed text,
                                // case-sensitive. When several values match only the first is
                                // used; when none matches, this linkage adds nothing.
                                var selectedCascadingGroup = cascadeGrpValueList.Where(x => x.iGroupNumber == cascadeGroupIndex && x.cGroupValue == secGroupValue.Trim()).ToList();

                                if (selectedCascadingGroup.Count > 0)
                                {
                                    SelectedGroupList.Add(selectedCascadingGroup[0]);
                                }
                            }
                        }
                    }

                    // Writes each found child value into both the list entry and the
                    // SelectedGroupItemN property for its group, the same pairing used for the
                    // pick itself. List entries with no found value keep what they had.
                    if (SelectedGroupList.Count > 0)
                    {
                        if (_selectedGroupValueList != null)
                        {
                            foreach (GroupValue GrpsItem in _selectedGroupValueList)
                            {
                                var find2 = SelectedGroupList.SingleOrDefault(s => s.iGroupNumber == GrpsItem.iGroupNumber);

                                if (find2 != null)
                                {
                                    GrpsItem.iGroupValueSeq = find2.iGroupValueSeq;
                                    GrpsItem.cGroupValue = find2.cGroupValue;


                                    if (GrpsItem.iGroupNumber == 1) SelectedGroupItem1 = find2;
                                    if (GrpsItem.iGroupNumber == 2) SelectedGroupItem2 = find2;
                                    if (GrpsItem.iGroupNumber == 3) SelectedGroupItem3 = find2;
                                    if (GrpsItem.iGroupNumber == 4) SelectedGroupItem4 = find2;
                                    if (GrpsItem.iGroupNumber == 5) SelectedGroupItem5 = find2;
                                    if (GrpsItem.iGroupNumber == 6) SelectedGroupItem6 = find2;
                                    if (GrpsItem.iGroupNumber == 7) SelectedGroupItem7 = find2;
                                    if (GrpsItem.iGroupNumber == 8) SelectedGroupItem8 = find2;
                                    if (GrpsItem.iGroupNumber == 9) SelectedGroupItem9 = find2;
                                    if (GrpsItem.iGroupNumber == 10) SelectedGroupItem10 = find2;
                                    if (GrpsItem.iGroupNumber == 11) SelectedGroupItem11 = find2;
                                    if (GrpsItem.iGroupNumber == 12) SelectedGroupItem12 = find2;
                                    if (GrpsItem.iGroupNumber == 13) SelectedGroupItem13 = find2;
                                    if (GrpsItem.iGroupNumber == 14) SelectedGroupItem14 = find2;
                                    if (GrpsItem.iGroupNumber == 15) SelectedGroupItem15 = find2;
                                    if (GrpsItem.iGroupNumber == 16) SelectedGroupItem16 = find2;
                                    if (GrpsItem.iGroupNumber == 17) SelectedGroupItem17 = find2;
                                    if (GrpsItem.iGroupNumber == 18) SelectedGroupItem18 = find2;
                                    if (GrpsItem.iGroupNumber == 19) SelectedGroupItem19 = find2;
                                    if (GrpsItem.iGroupNumber == 20) SelectedGroupItem20 = find2;
                                }
                            }
                        }
                        SelectedGroupList = new List<GroupValue>();
                        // Ends the handler after applying cascade values. When nothing was found,
                        // control falls out of this branch and the handler also ends, without
                        // trying the routes below.
                        return;
                    }
                }
                else
                {
                    // With no cascade definitions, the enabled linkage type of the current profile
                    // decides the route: cGL selects the profile cascade and GF selects
                    // filter-sort. Both flags stay false for any profile type other than employee
                    // or supervisor, and the click then ends after the property and list updates
                    // above.
                    var cGL = false;
                    var GF = false;

                    if (App.Context.CurrentProfileType == ProfileType.Employee)
                    {
                        if (App.Context.Profile.Employee.nEnabledGroupLinkageType != null)
                        {
                            // nEnabledGroupLinkageType is nullable, and a null value leaves the
                            // flag false.
                            if (App.Context.Profile.Employee.nEnabledGroupLinkageType == (int)GroupLinkageType.Cascade) cGL = true;
                        }
                        if (App.Context.Profile.Employee.nEnabledGroupLinkageType != null)
                        {
                            if (App.Context.Profile.Employee.nEnabledGroupLinkageType == (int)GroupLinkageType.GroupFilterSort) GF = true;
                        }
                    }
                    else if (App.Context.CurrentProfileType == ProfileType.Supervisor)
                    {
                        // For a supervisor, the cascade flag comes from the user profile but the
                        // filter-sort flag comes from the employee profile, if one is loaded. Both
                        // flags can therefore be true at once, and the cascade branch is the one
                        // taken.
                        if (App.Context.Profile.User.nEnabledGroupLinkageType != null)
                        {
                            if (App.Context.Profile.User.nEnabledGroupLinkageType == (int)GroupLinkageType.Cascade) cGL = true;
                        }
                        if (App.Context.Profile.Employee != null)
                        {
                            if (App.Context.Profile.Employee.nEnabledGroupLinkageType != null)
                            {
                                if (App.Context.Profile.Employee.nEnabledGroupLinkageType == (int)GroupLinkageType.GroupFilterSort) GF = true;
                            }
                        }
                    }

                    // The cascade branch also needs the selected list. With a null list it is
                    // skipped and control moves on to the filter-sort test, even when cGL is true.
                    if (cGL && _selectedGroupValueList != null)
                    {
                        // Each pass follows one parent-to-child link starting from item. A flagged
                        // pass below replaces item with the child's chosen value, so the next pass
                        // looks up the linkage whose parent is that child. A chain such as 1→2→3
                        // is therefore walked one level per pass, for at most as many levels as
                        // the list has entries. A pass that flags nothing leaves item unchanged,
                        // and the next pass repeats the same lookup.
                        for (int GroupCheck = 0; GroupCheck < _selectedGroupValueList.Count; GroupCheck++)
                        {
                            // Only the first linkage whose parent is item's group is used, so
                            // other children of the same parent are not refreshed by this route.
                            List<GroupLinkage> SecGroupNum = _groupLinkageDefinition.Where(x => x.iPrimaryGroupNumber == item.iGroupNumber).ToList();
                            if (SecGroupNum != null && SecGroupNum.Count > 0)
                            {
                                // A child group number of 0 is skipped, so nothing is fetched for
                                // it.
                                if (SecGroupNum[0].iSecondaryGroupNumber != 0)
                                {
                                    ObservableCollection<GroupValue> gData = null;
                                    // Fetches the child group's values filtered by the parent
                                    // group number and the parent value's sequence, so gData holds
                                    // only values allowed under the current parent value. The
                                    // online flag and employee sequence follow the same rules as
                                    // in the cascade definition route.
                                    var secondaryValuesResponse = await App.Context.GetCurrentGroupValues<GroupValue>(SecGroupNum[0].iSecondaryGroupNumber, App.Context.CurrentProfileType != ProfileType.Kiosk && CheckNetworkConnection(), item.iGroupNumber, item.iGroupValueSeq, false, false, App.Context.CurrentProfileType == ProfileType.Employee ? App.Context.Profile.Employee.iSeq : 0);

                                    if (secondaryValuesResponse._errorCode == ErrorCodes.OK)
                                    {
                                        gData = secondaryValuesResponse.DataList;
                                    }
                                    else
                                    {
                                        // A failed fetch skips this pass with no message, and the
                                        // next pass repeats the lookup with the same item.
                                        continue;
                                    }

                                    gData = new ObservableCollection<GroupValue>(gData);
                                    IsBusy = false;

                                    // Finds the child's current entry in the selected list. If the
                                    // list has none, the child is left alone on this pass.
                                    GroupValue findSecondGrp = _selectedGroupValueList.SingleOrDefault(s => s.iGroupNumber == SecGroupNum[0].iSecondaryGroupNumber);
                                    if (findSecondGrp != null)
                                    {
                                        bool GrpUpdatedFlag = false;
                                        // Decides whether the child's value must be replaced. A
                                        // child with sequence 0 or null text is always replaced. A
                                        // child with a value is replaced only when that value,
                                        // compared case-insensitively after trimming, is missing
                                        // from gData and the employee's home group for that number
                                        // exists with a different sequence. Example: the child
                                        // holds "A" with sequence 7 and gData lacks "A". A home
                                        // sequence of 9 replaces it; a home sequence of 7, no home
                                        // group, or a null EmpHomeGrp keeps it.
                                        if (findSecondGrp.iGroupValueSeq != 0 && findSecondGrp.cGroupValue != null)
                                        {
                                            if (gData.Where(x => x.cGroupValue.ToUpper().Trim() == findSecondGrp.cGroupValue.ToUpper().Trim()).ToList().Count < 1)
                                            {
                                                if (EmpHomeGrp != null)
                                                {
                                                    EmployeeGroup empHmGrp = EmpHomeGrp.Where(x => x.iGroupNumber == findSecondGrp.iGroupNumber).FirstOrDefault();
                                                    if (empHmGrp != null)
                                                    {
                                                        if (empHmGrp.iGroupValueSeq != findSecondGrp.iGroupValueSeq)
                                                        {
                                                            GrpUpdatedFlag = true;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            GrpUpdatedFlag = true;
                                        }

                                        if (GrpUpdatedFlag)
                                        {
                                            // Rebuilds the comma list of group numbers in the
                                            // selected list and scans it for the child group, so
                                            // the child is updated only if the list has an entry
                                            // for it.
                                            string GrpsFilter = "";
                                            if (_selectedGroupValueList != null)
                                            {
                                                foreach (GroupValue Grps in _selectedGroupValueList)
                                                {
                                                    GrpsFilter = GrpsFilter + (GrpsFilter != "" ? "," : "") + Grps.iGroupNumber;
                                                }
                                            }
                                            string[] GrpsFilterArr = GrpsFilter.Split(',');
                                            foreach (var num in GrpsFilterArr)
                                            {
                                                int grpNum = 0;
                                                if (int.TryParse(num, out grpNum))
                                                {
                                                    if (grpNum == SecGroupNum[0].iSecondaryGroupNumber)
                                                    {
                                                        // Each case asks GetGroup for the child's value in
                                                        // gData and keeps the current SelectedGroupItemN
                                                        // when GetGroup returns null. The result becomes
                                                        // both the property and the new item for the next
                                                        // pass of the outer loop. For example, if child
                                                        // group 2 has no value in gData and
                                                        // SelectedGroupItem2 is already set,
                                                        // SelectedGroupItem2 stays as it was.
                                                        switch (grpNum)
                                                        {
                                                            case 1:
                                                                item = await GetGroup(gData, grpNum) ?? SelectedGroupItem1;
                                                                SelectedGroupItem1 = item;
                                                                break;
                                                            case 2:
                                                                item = await GetGroup(gData, grpNum) ?? SelectedGroupItem2;
                                                                SelectedGroupItem2 = item;
                                                                break;
                                                            case 3:
                                                                item = await GetGroup(gData, grpNum) ?? SelectedGroupItem3;
                                                                SelectedGroupItem3 = item;
                                                                break;
                                                            case 4:
                                                                item = await GetGroup(gData, grpNum) ?? SelectedGroupItem4;
                                                                SelectedGroupItem4 = item;
                                                                break;
                                                            case 5:
                                                                item = await GetGroup(gData, grpNum) ?? SelectedGroupItem5;
                                                                SelectedGroupItem5 = item;
                                                                break;
                                                            case 6:
                                                                item = await GetGroup(gData, grpNum) ?? SelectedGroupItem6;
                                                                SelectedGroupItem6 = item;
                                                                break;
                                                            case 7:
                                                                item = await GetGroup(gData, grpNum) ?? SelectedGroupItem7;
                                                                SelectedGroupItem7 = item;
                                                                break;
                                                            case 8:
                                                                item = await GetGroup(gData, grpNum) ?? SelectedGroupItem8;
                                                                SelectedGroupItem8 = item;
                                                                break;
                                                            case 9:
                                                                item = await GetGroup(gData, grpNum) ?? SelectedGroupItem9;
                                                                SelectedGroupItem9 = item;
                                                                break;
                                                            case 10:
                                                                item = await GetGroup(gData, grpNum) ?? SelectedGroupItem10;
                                                                SelectedGroupItem10 = item;
                                                                break;
                                                            case 11:
                                                                item = await GetGroup(gData, grpNum) ?? SelectedGroupItem11;
                                                                SelectedGroupItem11 = item;
                                                                break;
                                                            case 12:
                                                                item = await GetGroup(gData, grpNum) ?? SelectedGroupItem12;
                                                                SelectedGroupItem12 = item;
                                                                break;
                                                            case 13:
                                                                item = await GetGroup(gData, grpNum) ?? SelectedGroupItem13;
                                                                SelectedGroupItem13 = item;
                                                                break;
                                                            case 14:
                                                                item = await GetGroup(gData, grpNum) ?? SelectedGroupItem14;
                                                                SelectedGroupItem14 = item;
                                                                break;
                                                            case 15:
                                                                item = await GetGroup(gData, grpNum) ?? SelectedGroupItem15;
                                                                SelectedGroupItem15 = item;
                                                                break;
                                                            case 16:
                                                                item = await GetGroup(gData, grpNum) ?? SelectedGroupItem16;
                                                                SelectedGroupItem16 = item;
                                                                break;
                                                            case 17:
                                                                item = await GetGroup(gData, grpNum) ?? SelectedGroupItem17;
                                                                SelectedGroupItem17 = item;
                                                                break;
                                                            case 18:
                                                                item = await GetGroup(gData, grpNum) ?? SelectedGroupItem18;
                                                                SelectedGroupItem18 = item;
                                                                break;
                                                            case 19:
                                                                item = await GetGroup(gData, grpNum) ?? SelectedGroupItem19;
                                                                SelectedGroupItem19 = item;
                                                                break;
                                                            case 20:
                                                                item = await GetGroup(gData, grpNum) ?? SelectedGroupItem20;
                                                                SelectedGroupItem20 = item;
                                                                break;
                                                        }
                                                        // Stops scanning the group numbers after the first
                                                        // match to the child group.
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Ends the handler once every pass of the profile cascade has run.
                        return;
                    }
                    else if (GF)
                    {
                        // In the filter-sort route, the picked group number and a snapshot of
                        // current selections are sent to the server, and the values it returns are
                        // applied per group.
                        var curGrp = item;
                        string GrpsIterate = "";
                        if (_selectedGroupValueList != null)
                        {
                            // The snapshot covers groups 1 to 20 as "number:sequence" pairs, using
                            // 0 for a group missing from the list. A list holding group 1 with
                            // sequence 12 and group 3 with sequence 5 gives
                            // "1:12,2:0,3:5,4:0,…,20:0". With a null list the snapshot stays "".
                            for (int i = 1; i <= 20; i++)
                            {
                                var curGrpGP = _selectedGroupValueList.Where(x => x.iGroupNumber == i).FirstOrDefault();
                                if (curGrpGP != null)
                                {
                                    GrpsIterate = GrpsIterate + (GrpsIterate != "" ? "," : "") + i + ":" + curGrpGP.iGroupValueSeq;
                                }
                                else
                                {
                                    GrpsIterate = GrpsIterate + (GrpsIterate != "" ? "," : "") + i + ":" + "0";
                                }
                            }
                        }
                        IsBusy = true;
                        // Only the picked group number and the snapshot carry data; the other
                        // arguments are fixed zeros and false.
                        var allSecondaryValuesResponse = await App.Context.GetAllGroupSecondaryValues(curGrp.iGroupNumber, 0, GrpsIterate, 0, 0, 0, 0, 0, false);
                        if (allSecondaryValuesResponse._errorCode == ErrorCodes.OK)
                        {
                            var grpsFiltered = allSecondaryValuesResponse.DataList.ToList<GroupValue>();
                            // An empty result changes nothing, and control drops to clearing
                            // IsBusy.
                            if (grpsFiltered.Count > 0)
                            {
                                string GrpsFilter = "";
                                if (_selectedGroupValueList != null)
                                {
                                    foreach (GroupValue Grps in _selectedGroupValueList)
                                    {
                                        GrpsFilter = GrpsFilter + (GrpsFilter != "" ? "," : "") + Grps.iGroupNumber;
                                    }
                                }
                                string[] GrpsFilterArr = GrpsFilter.Split(',');
                                // For each group present in the selected list, a returned value
                                // for that group overwrites the entry's sequence and text and the
                                // matching SelectedGroupItemN property. Groups with no returned
                                // value keep theirs. With a null list the split yields one empty
                                // element, TryParse fails, and nothing is updated.
                                foreach (var num in GrpsFilterArr)
                                {
                                    int grpNum = 0;
                                    if (int.TryParse(num, out grpNum))
                                    {
                                        var StorGrpSingle = grpsFiltered.SingleOrDefault(s => s.iGroupNumber == grpNum);

                                        if (StorGrpSingle != null)
                                        {
                                            // The entry exists because grpNum was taken from this
                                            // same list.
                                            var _selectedGroupSingle = _selectedGroupValueList.SingleOrDefault(s => s.iGroupNumber == grpNum);

                                            _selectedGroupSingle.iGroupValueSeq = StorGrpSingle.iGroupValueSeq;
                                            _selectedGroupSingle.cGroupValue = StorGrpSingle.cGroupValue;

                                            if (grpNum == 1) SelectedGroupItem1 = StorGrpSingle;
                                            if (grpNum == 2) SelectedGroupItem2 = StorGrpSingle;
                                            if (grpNum == 3) SelectedGroupItem3 = StorGrpSingle;
                                            if (grpNum == 4) SelectedGroupItem4 = StorGrpSingle;
                                            if (grpNum == 5) SelectedGroupItem5 = StorGrpSingle;
                                            if (grpNum == 6) SelectedGroupItem6 = StorGrpSingle;
                                            if (grpNum == 7) SelectedGroupItem7 = StorGrpSingle;
                                            if (grpNum == 8) SelectedGroupItem8 = StorGrpSingle;
                                            if (grpNum == 9) SelectedGroupItem9 = StorGrpSingle;
                                            if (grpNum == 10) SelectedGroupItem10 = StorGrpSingle;
                                            if (grpNum == 11) SelectedGroupItem11 = StorGrpSingle;
                                            if (grpNum == 12) SelectedGroupItem12 = StorGrpSingle;
                                            if (grpNum == 13) SelectedGroupItem13 = StorGrpSingle;
                                            if (grpNum == 14) SelectedGroupItem14 = StorGrpSingle;
                                            if (grpNum == 15) SelectedGroupItem15 = StorGrpSingle;
                                            if (grpNum == 16) SelectedGroupItem16 = StorGrpSingle;
                                            if (grpNum == 17) SelectedGroupItem17 = StorGrpSingle;
                                            if (grpNum == 18) SelectedGroupItem18 = StorGrpSingle;
                                            if (grpNum == 19) SelectedGroupItem19 = StorGrpSingle;
                                            if (grpNum == 20) SelectedGroupItem20 = StorGrpSingle;
                                        }
                                    }
                                }

                            }
                        }
                        // IsBusy is cleared whether or not the call succeeded. A failed call shows
                        // no message and leaves the selections as the earlier steps set them.
                        IsBusy = false;
                    }
                }//->Group Link Definition Null
            }
            catch (Exception exception)
            {
                // Any exception in the handler, including from the awaited calls, lands here. Busy
                // state is cleared, a generic message is shown, and the exception is passed to
                // PostError.
                IsBusy = false;
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(exception);
            }
        }
        /// <summary>
        /// Picks the value for group grpNum from GroupList, the child values fetched by the profile
        /// cascade route, and returns a value found there as is. When the list has no value for
        /// that group, the outcome depends on SelectedGroupItemN. If that property is already set,
        /// null is returned and the caller keeps the existing selection. If it is not set, an empty
        /// list loads an error message and returns null, while a non-empty list yields
        /// CreateOfflineGroupValue(grpNum).
        /// </summary>
        private async Task<GroupValue> GetGroup(ObservableCollection<GroupValue> GroupList, int grpNum)
        {
            var emp_NGrp = GroupList.SingleOrDefault(s => s.iGroupNumber == grpNum);

            if (emp_NGrp == null)
            {
                // Each group number has its own message code, rising by two from 5126 for group 1
                // to 5164 for group 20; group 3 uses 5130.
                if (grpNum == 1)
                {
                    if (SelectedGroupItem1 == null)
                    {
                        // An empty list means the fetch produced no values at all, so a message is
                        // loaded and emp_NGrp stays null. A list holding only other groups' values
                        // gets an offline value instead.
                        if (GroupList.Count == 0)
                        {
                            await LoadErrorMessages(5126);
                        }
                        else
                        {
                            emp_NGrp = CreateOfflineGroupValue(grpNum);
                        }
                    }
                }
                if (grpNum == 2)
                {
                    if (SelectedGroupItem2 == null)
                    {
                        if (GroupList.Count == 0)
                        {
                            await LoadErrorMessages(5128);
                        }
                        else
                        {
                            emp_NGrp = CreateOfflineGroupValue(grpNum);
                        }
                    }
                }
                if (grpNum == 3)
                {
                    if (SelectedGroupItem3 == null)
                    {
                        if (GroupList.Count == 0)
                        {
                            await LoadErrorMessages(5130);
                        }
                        else
                        {
                            emp_NGrp = CreateOfflineGroupValue(grpNum);
                        }
                    }
                }
                if (grpNum == 4)
                {
                    if (SelectedGroupItem4 == null)
                    {
                        if (GroupList.Count == 0)
                        {
                            await LoadErrorMessages(5132);
                        }
                        else
                        {
                            emp_NGrp = CreateOfflineGroupValue(grpNum);
                        }
                    }
                }
                if (grpNum == 5)
                {
                    if (SelectedGroupItem5 == null)
                    {
                        if (GroupList.Count == 0)
                        {
                            await LoadErrorMessages(5134);
                        }
                        else
                        {
                            emp_NGrp = CreateOfflineGroupValue(grpNum);
                        }
                    }
                }
                if (grpNum == 6)
                {
                    if (SelectedGroupItem6 == null)
                    {
                        if (GroupList.Count == 0)
                        {
                            await LoadErrorMessages(5136);
                        }
                        else
                        {
                            emp_NGrp = CreateOfflineGroupValue(grpNum);
                        }
                    }
                }
                if (grpNum == 7)
                {
                    if (SelectedGroupItem7 == null)
                    {
                        if (GroupList.Count == 0)
                        {
                            await LoadErrorMessages(5138);
                        }
                        else
                        {
                            emp_NGrp = CreateOfflineGroupValue(grpNum);
                        }
                    }
                }
                if (grpNum == 8)
                {
                    if (SelectedGroupItem8 == null)
                    {
                        if (GroupList.Count == 0)
                        {
                            await LoadErrorMessages(5140);
                        }
                        else
                        {
                            emp_NGrp = CreateOfflineGroupValue(grpNum);
                        }
                    }
                }
                if (grpNum == 9)
                {
                    if (SelectedGroupItem9 == null)
                    {
                        if (GroupList.Count == 0)
                        {
                            await LoadErrorMessages(5142);
                        }
                        else
                        {
                            emp_NGrp = CreateOfflineGroupValue(grpNum);
                        }
                    }
                }
                if (grpNum == 10)
                {
                    if (SelectedGroupItem10 == null)
                    {
                        if (GroupList.Count == 0)
                        {
                            await LoadErrorMessages(5144);
                        }
                        else
                        {
                            emp_NGrp = CreateOfflineGroupValue(grpNum);
                        }
                    }
                }
                if (grpNum == 11)
                {
                    if (SelectedGroupItem11 == null)
                    {
                        if (GroupList.Count == 0)
                        {
                            await LoadErrorMessages(5146);
                        }
                        else
                        {
                            emp_NGrp = CreateOfflineGroupValue(grpNum);
                        }
                    }
                }

                if (grpNum == 12)
                {
                    if (SelectedGroupItem12 == null)
                    {
                        if (GroupList.Count == 0)
                        {
                            await LoadErrorMessages(5148);
                        }
                        else
                        {
                            emp_NGrp = CreateOfflineGroupValue(grpNum);
                        }
                    }
                }
                if (grpNum == 13)
                {
                    if (SelectedGroupItem13 == null)
                    {
                        if (GroupList.Count == 0)
                        {
                            await LoadErrorMessages(5150);
                        }
                        else
                        {
                            emp_NGrp = CreateOfflineGroupValue(grpNum);
                        }
                    }
                }
                if (grpNum == 14)
                {
                    if (SelectedGroupItem14 == null)
                    {
                        if (GroupList.Count == 0)
                        {
                            await LoadErrorMessages(5152);
                        }
                        else
                        {
                            emp_NGrp = CreateOfflineGroupValue(grpNum);
                        }
                    }
                }
                if (grpNum == 15)
                {
                    if (SelectedGroupItem15 == null)
                    {
                        if (GroupList.Count == 0)
                        {
                            await LoadErrorMessages(5154);
                        }
                        else
                        {
                            emp_NGrp = CreateOfflineGroupValue(grpNum);
                        }
                    }
                }
                if (grpNum == 16)
                {
                    if (SelectedGroupItem16 == null)
                    {
                        if (GroupList.Count == 0)
                        {
                            await LoadErrorMessages(5156);
                        }
                        else
                        {
                            emp_NGrp = CreateOfflineGroupValue(grpNum);
                        }
                    }
                }
                if (grpNum == 17)
                {
                    if (SelectedGroupItem17 == null)
                    {
                        if (GroupList.Count == 0)
                        {
                            await LoadErrorMessages(5158);
                        }
                        else
                        {
                            emp_NGrp = CreateOfflineGroupValue(grpNum);
                        }
                    }
                }
                if (grpNum == 18)
                {
                    if (SelectedGroupItem18 == null)
                    {
                        if (GroupList.Count == 0)
                        {
                            await LoadErrorMessages(5160);
                        }
                        else
                        {
                            emp_NGrp = CreateOfflineGroupValue(grpNum);
                        }
                    }
                }
                if (grpNum == 19)
                {
                    if (SelectedGroupItem19 == null)
                    {
                        if (GroupList.Count == 0)
                        {
                            await LoadErrorMessages(5162);
                        }
                        else
                        {
                            emp_NGrp = CreateOfflineGroupValue(grpNum);
                        }
                    }
                }
                if (grpNum == 20)
                {
                    if (SelectedGroupItem20 == null)
                    {
                        if (GroupList.Count == 0)
                        {
                            await LoadErrorMessages(5164);
                        }
                        else
                        {
                            emp_NGrp = CreateOfflineGroupValue(grpNum);
                        }
                    }
                }
            }
            // Returns null when a selection already existed, when the list was empty, or when
            // grpNum lies outside 1 to 20 and was not found.
            return emp_NGrp;
        }
    }
}
