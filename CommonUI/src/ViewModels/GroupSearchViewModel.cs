/*
 * Loads the group values a user can pick for one group number, lets the user narrow them by text,
 * and hands the chosen value to a listener before closing the screen. The constructor wires
 * commands and can check the network, and InitData must then be awaited to fill the lists.
 * InitData picks its data source from the current profile type, the ABC check and the group
 * linkage setting. It can then merge in an employee's home group value and filter the result by
 * access rules. _allGroupList holds the full result and GroupList is the bound list, which
 * SearchGroup replaces and SearchText resets. SelectedGroupValue reports a pick and closes the
 * screen, and the optional timer started by EnableTimer closes it after the key press timeout.
 */
using FenteRio.Data.Models.GroupModel;
using FenteRio.Data.Models.WebApiModel;
using PortableResources;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Data = FenteRio.Data;

namespace CommonUI.ViewModels
{
    public class GroupSearchViewModel : BaseViewModel
    {
        string _searchText;
        /// <summary>
        /// Full, unfiltered result of the last InitData run. SearchGroup and the SearchText setter
        /// rebuild GroupList from it, so it stays null until one of the InitData data paths assigns
        /// it.
        /// </summary>
        ObservableCollection<GroupValue> _allGroupList;
        /// <summary>
        /// Created by EnableTimer and released by DisableTimer; null means no timer has been set up
        /// or it was disabled.
        /// </summary>
        Timer_PageDisplay PageDisplayTimer;
        ObservableCollection<GroupValue> _groupList;
        GroupValue _selectedGroupValue;
        bool _isIOS;
        string _MenuTitle;
        /// <summary>
        /// Set from pDate in the constructor and sent unchanged as pDateTime to GetAbcGroupValues;
        /// the Date property exposes it.
        /// </summary>
        string _date;
       
        /// <summary>
        /// When pAllowOffline is false, the network status is checked before anything else. The
        /// commands are created here, so SearchAction and OnTapCommand exist before InitData runs.
        /// An exception is shown as the generic unexpected error and posted, leaving later fields
        /// unset.
        /// </summary>
        public GroupSearchViewModel(INavigation navigation, bool pAllowOffline, string pDate)
        {
            try
            {
               
                if (!pAllowOffline)
                {
                    CheckNetworkStatus();
                }

                // Device.OnPlatform returns its iOS, Android or Windows Phone argument in that
                // order, so isIOS is true on iOS and Windows Phone and false on Android.
                isIOS = Device.OnPlatform(true, false, true);
                _navigation = navigation;
                _date = pDate;
                SearchAction = new Command(() => SearchGroup());
                OnTapCommand = new Command(() =>
                {
                    // Publishes the "Hamburger" message with this view model as sender; whatever
                    // subscribes to it decides what happens.
                    Xamarin.Forms.MessagingCenter.Send(this, "Hamburger");
                });
               
            }
            catch (Exception ex)
            {
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Returns at once when _terminatePage is set. A non-null GeoFencingGroupPicker becomes
        /// GroupList directly with no lookup. Otherwise the ABC check, the linkage flag and EmpSeq
        /// pick which calls run. Any failed call shows its error code and returns, leaving
        /// GroupList as it was. The finally block clears IsBusy on every exit, including early
        /// returns and exceptions.
        /// </summary>
        public async Task InitData(int iGroupNum, int pPrimaryGroupNum, int pPrimaryGroupSeq, ObservableCollection<GroupValue> GeoFencingGroupPicker = null, int EmpSeq = 0, List<GroupValue> SelectedGroupLists = null)
        {
            try
            {
                if (_terminatePage)
                {
                    return;
                }

                isIOS = Device.OnPlatform(true, false, true);

                if (GeoFencingGroupPicker != null)
                {
                    // The passed collection is copied into a new one and no lookup runs;
                    // _allGroupList is left as it was.
                    GroupList = new ObservableCollection<GroupValue>(GeoFencingGroupPicker);
                    return;
                }

                IsBusy = true;

                // Linkage is on only when the profile's nEnabledGroupLinkageType equals 2 and the
                // caller passed SelectedGroupLists. A Clock profile also needs a ClockProfile with
                // lSupportGroupLinkage set. Any other profile type leaves the flag false.
                bool isEnabledAdvanceGroupLinkage = false;
                if (App.Context.CurrentProfileType == Data.Enumerations.ProfileType.Clock)
                {
                    if (App.Context.ClockProfile != null && App.Context.ClockProfile.lSupportGroupLinkage)
                        isEnabledAdvanceGroupLinkage = (App.Context.ClockProfile.nEnabledGroupLinkageType == 2) && (SelectedGroupLists != null);
                }
                else if (App.Context.CurrentProfileType == Data.Enumerations.ProfileType.Employee)
                {
                    isEnabledAdvanceGroupLinkage = (App.Context.Profile.Employee.nEnabledGroupLinkageType.HasValue && App.Context.Profile.Employee.nEnabledGroupLinkageType == 2 && (SelectedGroupLists != null));
                }
                else if (App.Context.CurrentProfileType == Data.Enumerations.ProfileType.User)
                {
                    isEnabledAdvanceGroupLinkage = (App.Context.Profile.User.nEnabledGroupLinkageType.HasValue && App.Context.Profile.User.nEnabledGroupLinkageType == 2 && (SelectedGroupLists != null));
                }

                // Only the sequence that matches the profile type is filled; the other stays 0 and
                // is passed on as 0.
                int UserAccessSeq = 0;
                int EmpAccessSeq = 0;

                if (App.Context.CurrentProfileType == Data.Enumerations.ProfileType.Employee)
                {
                    EmpAccessSeq = App.Context.Profile.Employee.iAccessSeq;
                }
                else if (App.Context.CurrentProfileType == Data.Enumerations.ProfileType.User)
                {
                    UserAccessSeq = App.Context.Profile.User.iAccessSeq; 
                }
                // Builds "number:valueSeq" pairs for group numbers 1 to 20, separated by commas,
                // using 0 for numbers with no selection. Only the first match per number counts.
                // Example: selections of group 1 with seq 15 and group 3 with seq 7 give
                // "1:15,2:0,3:7,4:0" and so on up to "20:0". The string stays empty when
                // SelectedGroupLists is null.
                string AllGroupValueString = "";
                if (SelectedGroupLists != null)
                {
                    for (int i = 1; i <= 20; i++)
                    {
                        var SelectedValue = SelectedGroupLists.Where(x => x.iGroupNumber == i).FirstOrDefault();
                        if (SelectedValue != null)
                        {
                            AllGroupValueString = AllGroupValueString + (AllGroupValueString != "" ? "," : "") + i + ":" + SelectedValue.iGroupValueSeq;
                        }
                        else
                        {
                            AllGroupValueString = AllGroupValueString + (AllGroupValueString != "" ? "," : "") + i + ":0";
                        }
                    }
                }

                // Presetting Data to false means profiles other than Employee skip the ABC branch
                // without making the HasABC call.
                DataResponse<bool> CheckHasABCResult = new DataResponse<bool>();
                CheckHasABCResult.Data = false;
                if (App.Context.CurrentProfileType == Data.Enumerations.ProfileType.Employee)
                {
                    CheckHasABCResult = await App.Context.HasABC<bool>();
                }
               
                if (CheckHasABCResult._errorCode == Data.Enumerations.ErrorCodes.ValidationSuccessful && CheckHasABCResult.Data)
                {
                    // The ABC path uses only the group number, the selection string, the employee
                    // access sequence and _date. It skips the primary group filter, the linkage
                    // flag and the home group merge.
                    var GroupValueResult = await App.Context.GetAbcGroupValues<GroupValue>(iGroupNum, AllGroupValueString: AllGroupValueString, pAccessSeq: EmpAccessSeq, pDateTime: _date);
                    if (GroupValueResult._errorCode == Data.Enumerations.ErrorCodes.ValidationSuccessful)
                    {
                        _allGroupList = GroupValueResult.DataList;
                    }
                    else
                    {
                        _allGroupList = new ObservableCollection<GroupValue>();
                        DisplayError(GroupValueResult._errorCode);
                        return;
                    }

                }
                else
                {
                    if (!isEnabledAdvanceGroupLinkage)
                    {
                        // Regular path: current values filtered by the primary group number and
                        // sequence, with the online flag taken from the present connection.
                        // pEmpSeq is the signed-in employee's iSeq for Employee profiles and 0
                        // otherwise.
                        var output = await App.Context.GetCurrentGroupValues<GroupValue>(iGroupNum: iGroupNum, bOnline: CheckNetworkConnection(), pPrimaryGroupNum: pPrimaryGroupNum, pPrimaryGroupSeq: pPrimaryGroupSeq, pbSerialWhenConnectionFail: false, pSkipHideGroupCheck: false, pEmpSeq: (App.Context.CurrentProfileType == Data.Enumerations.ProfileType.Employee) ? App.Context.Profile.Employee.iSeq : 0);
                        if (output._errorCode == Data.Enumerations.ErrorCodes.ValidationSuccessful)
                        {
                            _allGroupList = output.DataList;
                        }
                        else
                        {
                            _allGroupList = new ObservableCollection<GroupValue>();
                            DisplayError(output._errorCode);
                            return;
                        }

                        //for get group from employee home group
                        if (EmpSeq > 0 && !IsClock)
                        {
                            // Home group merge: takes the first EmployeeGroup of EmpSeq for
                            // iGroupNum. If that value's seq is not yet listed, the values are
                            // fetched again without the primary group filter, so the home value
                            // can be added even when the first filter left it out.
                            List<EmployeeGroup> AllEmployeeHomeGroup = null;
                            if (EmpSeq > 0)
                            {
                                var result = await App.Context.GetEmployeeGroups<EmployeeGroup>(EmpSeq);

                                if (result._errorCode == Data.Enumerations.ErrorCodes.ValidationSuccessful)
                                {
                                    AllEmployeeHomeGroup = result.DataList.ToList();

                                    if (AllEmployeeHomeGroup != null)
                                    {
                                        //check home group number with primary group number
                                        var EmpHomeGrpNum = AllEmployeeHomeGroup.Where(x => x.iGroupNumber == iGroupNum).FirstOrDefault();
                                        if (EmpHomeGrpNum != null)
                                        {
                                            var IsAddedItemToListAlready = _allGroupList.Where(x => x.iGroupValueSeq == EmpHomeGrpNum.iGroupValueSeq).ToList();
                                            if (IsAddedItemToListAlready.Count < 1)
                                            {
                                                ObservableCollection<GroupValue> homeGroupList;
                                                // Passes 0 for both primary group arguments and true
                                                // for pbSerialWhenConnectionFail, unlike the first
                                                // fetch. A failure here ends InitData even though
                                                // the main list already loaded.
                                                var output1 = await App.Context.GetCurrentGroupValues<GroupValue>(iGroupNum: iGroupNum, bOnline: CheckNetworkConnection(), pPrimaryGroupNum: 0, pPrimaryGroupSeq: 0, pbSerialWhenConnectionFail: true, pSkipHideGroupCheck: false, pEmpSeq: (App.Context.CurrentProfileType == Data.Enumerations.ProfileType.Employee) ? App.Context.Profile.Employee.iSeq : 0);
                                                if (output1._errorCode == Data.Enumerations.ErrorCodes.ValidationSuccessful)
                                                {
                                                    homeGroupList = output1.DataList;
                                                }
                                                else
                                                {
                                                    homeGroupList = new ObservableCollection<GroupValue>();
                                                    DisplayError(output1._errorCode);
                                                    return;
                                                }

                                                var GetDefaultHomeGroupValue = homeGroupList.Where(x => x.iGroupValueSeq == EmpHomeGrpNum.iGroupValueSeq).ToList();
                                                if (GetDefaultHomeGroupValue.Count > 0)
                                                {
                                                    _allGroupList.Add(GetDefaultHomeGroupValue[0]);
                                                    // The sort builds a new collection ordered by
                                                    // cGroupValue, so the added entry takes its sorted
                                                    // place instead of staying last. Lists without a
                                                    // merged entry keep the order they were returned in.
                                                    _allGroupList = new ObservableCollection<GroupValue>(from x in _allGroupList orderby x.cGroupValue select x);
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                        }
                    }
                    else
                    {
                        //if enabled advance group linkage get all group value from secondary group value list table
                        var output = await App.Context.GetSecondaryGroupValues<GroupValue>(iGroupNum: iGroupNum, nTransType: 0, AllGroupValueString: AllGroupValueString, nUserAccessSeq: UserAccessSeq, nEmpAccessSeq: EmpAccessSeq, nDerivedSeq: 0, nEmployeeSeq: (App.Context.CurrentProfileType == Data.Enumerations.ProfileType.Employee) ? App.Context.Profile.Employee.iSeq : 0, nClientSeq: 0);
                        // Linkage path: secondary values are fetched with the selection string and
                        // both access sequences. Success with zero rows gives an empty list and no
                        // error. A failed call falls back to the unfiltered current values below.
                        if (output._errorCode == Data.Enumerations.ErrorCodes.ValidationSuccessful)
                        {
                            if (output.DataList.Count > 0)
                            {
                                _allGroupList = output.DataList;
                            }
                            else
                            {
                                _allGroupList = new ObservableCollection<GroupValue>();
                            }
                        }
                        else
                        {
                            // For Clock profiles the online flag is forced false; other profiles
                            // use the present connection.
                            var output1 = await App.Context.GetCurrentGroupValues<GroupValue>(iGroupNum: iGroupNum, bOnline: (App.Context.CurrentProfileType != Data.Enumerations.ProfileType.Clock) && CheckNetworkConnection(), pPrimaryGroupNum: 0, pPrimaryGroupSeq: 0, pbSerialWhenConnectionFail: false, pSkipHideGroupCheck: false, pEmpSeq: (App.Context.CurrentProfileType == Data.Enumerations.ProfileType.Employee) ? App.Context.Profile.Employee.iSeq : 0);
                            if (output1._errorCode == Data.Enumerations.ErrorCodes.ValidationSuccessful)
                            {
                                _allGroupList = output1.DataList;
                            }
                            else
                            {
                                _allGroupList = new ObservableCollection<GroupValue>();
                                DisplayError(output1._errorCode);
                                return;
                            }
                        }

                        //for get group from employee home group
                        if (EmpSeq > 0 && !IsClock)
                        {
                            List<EmployeeGroup> AllEmployeeHomeGroup = null;
                            if (EmpSeq > 0)
                            {
                                // Same home group merge as the regular path, except the refetch
                                // also forces the online flag false for Clock profiles.
                                var result1 = await App.Context.GetEmployeeGroups<EmployeeGroup>(EmpSeq);

                                if (result1._errorCode == Data.Enumerations.ErrorCodes.ValidationSuccessful)
                                {
                                    AllEmployeeHomeGroup = result1.DataList.ToList();

                                    if (AllEmployeeHomeGroup != null)
                                    {
                                        //check home group number with primary group number
                                        var EmpHomeGrpNum = AllEmployeeHomeGroup.Where(x => x.iGroupNumber == iGroupNum).FirstOrDefault();
                                        if (EmpHomeGrpNum != null)
                                        {
                                            var IsAddedItemToListAlready = _allGroupList.Where(x => x.iGroupValueSeq == EmpHomeGrpNum.iGroupValueSeq).ToList();
                                            if (IsAddedItemToListAlready.Count < 1)
                                            {
                                                ObservableCollection<GroupValue> homeGroupList;
                                                var output1 = await App.Context.GetCurrentGroupValues<GroupValue>(iGroupNum: iGroupNum, bOnline: (App.Context.CurrentProfileType != Data.Enumerations.ProfileType.Clock) && CheckNetworkConnection(), pPrimaryGroupNum: 0, pPrimaryGroupSeq: 0, pbSerialWhenConnectionFail: true, pSkipHideGroupCheck: false, pEmpSeq: (App.Context.CurrentProfileType == Data.Enumerations.ProfileType.Employee) ? App.Context.Profile.Employee.iSeq : 0);
                                                if (output1._errorCode == Data.Enumerations.ErrorCodes.ValidationSuccessful)
                                                {
                                                    homeGroupList = output1.DataList;
                                                }
                                                else
                                                {
                                                    homeGroupList = new ObservableCollection<GroupValue>();
                                                    DisplayError(output1._errorCode);
                                                    return;
                                                }

                                                var GetDefaultHomeGroupValue = homeGroupList.Where(x => x.iGroupValueSeq == EmpHomeGrpNum.iGroupValueSeq).ToList();
                                                if (GetDefaultHomeGroupValue.Count > 0)
                                                {
                                                    _allGroupList.Add(GetDefaultHomeGroupValue[0]);
                                                    _allGroupList = new ObservableCollection<GroupValue>(from x in _allGroupList orderby x.cGroupValue select x);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                if (_allGroupList != null)
                {
                    // Access filtering runs only for a positive EmpSeq, and its rules come from
                    // ClockProfile whatever the profile type.
                    if (EmpSeq > 0)
                    {
                        _allGroupList = GetGroupByEmployeeAccess(EmpSeq, iGroupNum, _allGroupList);
                    }
                    // GroupList gets its own copy, so rebuilding it for search does not change
                    // _allGroupList.
                    GroupList = new ObservableCollection<GroupValue>(_allGroupList);
                }
                else
                {
                    GroupList = new ObservableCollection<GroupValue>();
                }
                IsBusy = false;
                
            }
            catch (Exception ex)
            {
                // Any exception shows the generic message and is posted; the finally block still
                // clears IsBusy.
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Returns a copy of GrpValueList when lValidateGroup is not true or both validate-by flags
        /// are false. Otherwise it keeps the values allowed by access level rules or, failing that,
        /// by per-employee rules. Checking by access level wins when both flags are set. The result
        /// follows the order of the rule rows, not of the input. On an exception the error is
        /// posted and whatever finalList held so far is returned.
        /// </summary>
        private ObservableCollection<GroupValue> GetGroupByEmployeeAccess(int iEmpSeq, int nGroupNumber, ObservableCollection<GroupValue> GrpValueList)
        {
            ObservableCollection<GroupValue> finalList = new ObservableCollection<GroupValue>();
            try
            {
                if (App.Context.ClockProfile.lValidateGroup == true)
                {
                    if (App.Context.ClockProfile.lValidateGroupByAccessLevel == false && App.Context.ClockProfile.lValidateGroupByEmployee == false)
                    {
                        finalList = new ObservableCollection<GroupValue>(GrpValueList);
                    }
                    else
                    {

                        List<GroupAccess> ObjGrpAccList = new List<GroupAccess>();
                        // Looks the employee up in the cached EmployeeList by iSeq; both rule sets
                        // below key on this record.
                        var objEmployee = App.Context.EmployeeList.Where(x => x.iSeq == iEmpSeq).FirstOrDefault();
                        if (App.Context.ClockProfile.lValidateGroupByAccessLevel)
                        {
                            // Rows match the employee's iAccessSeq and the group number. For each
                            // row the inner loop finds the first value with the same seq, adds it
                            // unless already present, and stops. Example: rows with seqs 9, 4, 9
                            // over values [4, 9] give [9, 4]. With no matching rows the whole list
                            // is returned.
                            ObjGrpAccList = App.Context.GroupAccessList.Where(x => x.iAccessSeq == objEmployee.iAccessSeq && x.nGroupNumber == nGroupNumber).ToList();
                            if (ObjGrpAccList.Count > 0)
                            {
                                for (int i = 0; i < ObjGrpAccList.Count; i++)
                                {
                                    for (int j = 0; j < GrpValueList.Count; j++)
                                    {

                                        if (GrpValueList[j].iGroupValueSeq == ObjGrpAccList[i].iGroupValueSeq)
                                        {
                                            // Both branches add the value when it is not yet
                                            // present; the Count check only avoids calling
                                            // Contains on an empty list.
                                            if (finalList.Count > 0)
                                            {
                                                if (finalList.Contains(GrpValueList[j]))
                                                {
                                                    break;
                                                }
                                                else
                                                {
                                                    finalList.Add(GrpValueList[j]);
                                                    break;
                                                }
                                            }
                                            else
                                            {
                                                finalList.Add(GrpValueList[j]);
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                //set allgroupValuelist following normal process(All Group Value Records) when there is no matching records in GroupAccess Table for current employee group
                                finalList = new ObservableCollection<GroupValue>(GrpValueList);
                            }
                        }
                        else if (App.Context.ClockProfile.lValidateGroupByEmployee)
                        {
                            List<GroupEmployee> ObjGrpEmpList = new List<GroupEmployee>();
                            // Employee rows match on the trimmed employee ID against the trimmed
                            // cID and on the group number. The same first-match loop builds the
                            // list from them.
                            ObjGrpEmpList = App.Context.GroupEmployeeList.Where(x => x.cEmployeeID.Trim() == objEmployee.cID.Trim() && x.nGroupNumber == nGroupNumber).ToList();
                            if (ObjGrpEmpList.Count > 0)
                            {                               
                                for (int i = 0; i < ObjGrpEmpList.Count; i++)
                                {
                                    for (int j = 0; j < GrpValueList.Count; j++)
                                    {
                                        if (GrpValueList[j].iGroupValueSeq == ObjGrpEmpList[i].iGroupValueSeq)
                                        {
                                            if (finalList.Count > 0)
                                            {
                                                if (finalList.Contains(GrpValueList[j]))
                                                {
                                                    break;
                                                }
                                                else
                                                {
                                                    finalList.Add(GrpValueList[j]);
                                                    break;
                                                }
                                            }
                                            else
                                            {
                                                finalList.Add(GrpValueList[j]);
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // With no employee rows, the access level rules apply as a
                                // fallback, and with none of those either the full list is
                                // returned.
                                ObjGrpAccList = App.Context.GroupAccessList.Where(x => x.iAccessSeq == objEmployee.iAccessSeq && x.nGroupNumber == nGroupNumber).ToList();
                                if (ObjGrpAccList.Count > 0)
                                {
                                    for (int i = 0; i < ObjGrpAccList.Count; i++)
                                    {
                                        for (int j = 0; j < GrpValueList.Count; j++)
                                        {

                                            if (GrpValueList[j].iGroupValueSeq == ObjGrpAccList[i].iGroupValueSeq)
                                            {
                                                if (finalList.Count > 0)
                                                {
                                                    if (finalList.Contains(GrpValueList[j]))
                                                    {
                                                        break;
                                                    }
                                                    else
                                                    {
                                                        finalList.Add(GrpValueList[j]);
                                                        break;
                                                    }
                                                }
                                                else
                                                {
                                                    finalList.Add(GrpValueList[j]);
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    //set allgroupValuelist following normal process(All Group Value Records) when there is no matching records in GroupAccess Table for current employee group
                                    finalList = new ObservableCollection<GroupValue>(GrpValueList);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Group validation off: every value is kept, copied into a new collection.
                    finalList = new ObservableCollection<GroupValue>(GrpValueList);
                }
            }
            catch (Exception ex)
            {
                PostError(ex);
            }
            return finalList;
        }

        /// <summary>
        /// Setting null or empty text puts the full list back at once. Non-empty text only stores
        /// the value; filtering waits for SearchAction.
        /// </summary>
        public string SearchText
        {
            get { return _searchText; }
            set
            {
                _searchText = value;
                if(_searchText == "" || _searchText == null)
                {
                    if(_allGroupList != null)
                    {
                        GroupList = new ObservableCollection<GroupValue>(_allGroupList);
                    }
                }

                OnPropertyChanged(nameof(SearchText));
            }
        }

        public ObservableCollection<GroupValue> GroupList
        {
            get { return _groupList; }
            set
            {
                _groupList = value;
                OnPropertyChanged(nameof(GroupList));
            }
        }

        /// <summary>
        /// Only a non-null value that differs from the current one acts, so reselecting the same
        /// item or setting null does nothing. The event fires before the close, so the listener
        /// gets the value while the screen is still open.
        /// </summary>
        public GroupValue SelectedGroupValue
        {
            get
            {
                return _selectedGroupValue;
            }
            set
            {
                try
                {
                    if (_selectedGroupValue != value && value != null)
                    {
                        _selectedGroupValue = value;
                        OnPropertyChanged("SelectedGroupValue");

                        // The value is passed as the sender and the event args are null. With no
                        // subscriber the invocation throws, the catch below shows the generic
                        // error, and CloseScreen is skipped.
                        SelectedGroupClicked(_selectedGroupValue, null);
                        CloseScreen();
                    }
                }
                catch (Exception ex)
                {
                    DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                    PostError(ex);
                }
            }
        }

        /// <summary>
        /// Disables any existing timer before creating a new one, so only one ever ticks. Both the
        /// start delay and the interval are iKeyPressTimeout seconds; a value of 30 gives 30000 ms
        /// before the first tick and between ticks. Each tick runs OnTick.
        /// </summary>
        public void EnableTimer()
        {
            try
            {
                
                if (PageDisplayTimer != null)
                {
                    DisableTimer();
                    PageDisplayTimer = new Timer_PageDisplay();
                }
                else
                {
                    PageDisplayTimer = new Timer_PageDisplay();
                }
              
                PageDisplayTimer.TimerEnabled = true;
                PageDisplayTimer.IntervalInMilliSeconds = 1000 * App.Context.ClockProfile.iKeyPressTimeout;
                PageDisplayTimer.DelayStartInMilliSeconds = 1000 * App.Context.ClockProfile.iKeyPressTimeout;
                PageDisplayTimer.Timing(OnTick, null);
            }
            catch (Exception ex)
            {
                PostError(ex);
            }
        }

        /// <summary>
        /// Stops and disposes the timer, then drops it to null so EnableTimer and
        /// CloseCurrentScreen see that none is running.
        /// </summary>
        public void DisableTimer()
        {
            try
            {
                if (PageDisplayTimer != null)
                {
                    PageDisplayTimer.TimerEnabled = false;
                    PageDisplayTimer.StopTiming();
                    PageDisplayTimer.Dispose();
                    if (PageDisplayTimer != null)
                    {
                        PageDisplayTimer = null;
                    }
                }
            }
            catch (Exception ex)
            {
                PostError(ex);
            }
        }

        /// <summary>
        /// Awaits CloseScreen4Clock first, then stops the timer without disposing or clearing it,
        /// so a later EnableTimer disables it before making a new one. Returns true only when
        /// nothing threw.
        /// </summary>
        public async Task<bool> CloseCurrentScreen()
        {
            bool retVal = false;
            try
            {
                await CloseScreen4Clock();
                if (PageDisplayTimer != null)
                {
                    PageDisplayTimer.StopTiming();
                }
                retVal = true;
            }
            catch (Exception ex)
            {
                PostError(ex);
            }
            return retVal;
        }
        /// <summary>
        /// Timer callback, so it is async void; its own catch keeps any exception inside the
        /// callback.
        /// </summary>
        private async void OnTick(object args)
        {
            try
            {
                await CloseCurrentScreen();
            }
            catch (Exception ex)
            {
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
           
        }

        /// <summary>
        /// Set once in the constructor to run SearchGroup.
        /// </summary>
        public ICommand SearchAction { get; protected set; }
        /// <summary>
        /// Raised only from the SelectedGroupValue setter.
        /// </summary>
        public event EventHandler SelectedGroupClicked;

        /// <summary>
        /// Assigned in both the constructor and InitData.
        /// </summary>
        public bool isIOS
        {
            get { return _isIOS; }
            set
            {
                _isIOS = value;
                OnPropertyChanged(nameof(isIOS));
            }
        }

        public string MenuTitle
        {
            get { return _MenuTitle; }
            set
            {
                _MenuTitle = value;
                OnPropertyChanged(nameof(MenuTitle));
            }
        }

        /// <summary>
        /// InitData and GetAbcGroupValues read _date when called, so a change here affects only
        /// later loads.
        /// </summary>
        public string Date
        {
            get { return _date; }
            set
            {
                _date = value;
                OnPropertyChanged(nameof(Date));
            }
        }

        public ICommand OnTapCommand { get; protected set; }

        /// <summary>
        /// Case-insensitive substring match on cGroupDisplayText, made by upper-casing both sides;
        /// for example "ab" matches "Lab A". Results keep _allGroupList order. An exception, such
        /// as with null search text or a null full list, is posted and GroupList stays as it was.
        /// </summary>
        public void SearchGroup()
        {
            try
            {
                GroupList = new ObservableCollection<GroupValue>(_allGroupList.Where(g => g.cGroupDisplayText.ToUpper().Contains(_searchText.ToUpper())));
            }
            catch (Exception ex)
            {
                PostError(ex);
            }
        }
    }
}
