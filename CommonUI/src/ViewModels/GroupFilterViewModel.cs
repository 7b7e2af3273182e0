/*
 * Backs a filter screen for timesheet or scheduling lists. It holds a date range, a first or last
 * name (one at a time), a status pick, up to eight group-level value picks, four pay-type slots
 * and five exception flags, all as bindable properties. The constructor only wires the clear, tap
 * and apply commands, so InitData must be awaited next. InitData loads group numbers, groups,
 * group linkages and pay types, then calls InitGroupValueList and InitControlVisibility, and only
 * then creates the group-focus commands. A focus command calls GroupFocus, which pushes a search
 * page sharing one GroupSearchViewModel; that model's SelectedGroupClicked event writes the picked
 * value back into the matching row.
 */
using System;
using Xamarin.Forms;
using System.Windows.Input;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using FenteRio.Data.Models;
using FenteRio.Data;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.Base;
using static CommonUI.Controls.RensaLio;
using CommonUI.Views;
using FenteRio.Data.Models.GroupModel;
using FenteRio.Data.Models.TimesheetModel;
using FenteRio.Data.Models.ExceptionTypeModel;
using FenteRio.Data.Models.PayTypeModel;
using FenteRio.Data.Models.WebApiModel;
using PortableResources.Resources;
using TimesheetField = FenteRio.Data.Enumerations.TimesheetField;
using TimesheetFieldModel = FenteRio.Data.Models.TimesheetModel.TimesheetField;

namespace CommonUI.ViewModels {
	/// <summary>
	/// The group rows are positional. Entry i of _selectedGroupValueList drives row i+1 through
	/// SelectedGroupItemN, GroupItemNCaption, GroupTextN, lGroupN, DisplayGroupFieldN and
	/// cGroup[i]. Only the first eight entries ever reach a row, even though the timesheet mapping
	/// can list up to twenty group numbers.
	/// </summary>
	public class GroupFilterViewModel : BaseViewModel {
		/// <summary>
		/// Stores the navigation and filter type and builds the commands, but loads no data. The
		/// search view model, the linkages and the group-focus commands exist only after InitData
		/// has run.
		/// </summary>
		public GroupFilterViewModel (INavigation navigation, FilterType pFilterType) {
             
            // Used by GroupFocus to push the search page onto this stack, and handed to the
            // GroupSearchViewModel built in InitData.
            _navigation = navigation;
            // Decides whether InitData and InitGroupValueList read group numbers from timesheet
            // fields or from the scheduling setting, and whether the pay-type and exception
            // sections show.
            _filterType = pFilterType;

			// Subscribers are invoked with this view model as sender and null args before
			// CloseScreen runs, so they can read the final filter values while this instance is
			// still intact.
			FilterAction = new Command (() => 
                { 
                    FilterClicked(this, null);
                    CloseScreen();
                });
			// Going through the FirstName setter rather than the field also clears lFirstName and
			// raises the change notification; DelLastName below does the same for the last name.
			DelFirstName = new Command (() => { 
                FirstName = ""; 
            });
			DelLastName = new Command (() => { 
                LastName = ""; 
            });

			// Resets the status to the first entry of StatusPickerItemList, so that list must hold
			// at least one item when this command runs. The setter then recomputes lStatus from
			// that entry's description.
			DelStatus = new Command (() => { SelectedStatusPickerItem = StatusPickerItemList [0]; });

            // Each of these clears only the shown text of its row through GroupTextN, which also
            // drops lGroupN. The row's SelectedGroupItemN and its cGroup slot keep the last picked
            // value.
            DelGroup1 = new Command(() => { GroupText1 = ""; });
            DelGroup2 = new Command(() => { GroupText2 = ""; });
            DelGroup3 = new Command(() => { GroupText3 = ""; });
            DelGroup4 = new Command(() => { GroupText4 = ""; });
            DelGroup5 = new Command(() => { GroupText5 = ""; });
            DelGroup6 = new Command(() => { GroupText6 = ""; });
            DelGroup7 = new Command(() => { GroupText7 = ""; });
            DelGroup8 = new Command(() => { GroupText8 = ""; });

            // Xamarin.Forms OnPlatform takes the iOS, Android and Windows Phone values in that
            // order, so this is true on iOS and Windows Phone and false on Android.
            isIOS = Device.OnPlatform<bool>(true, false, true);

            // Publishes a "Hamburger" message through MessagingCenter with this view model as
            // sender. Whatever subscribes to that message decides what the tap does.
            OnTapCommand = new Command(() =>
            {
                MessagingCenter.Send(this, "Hamburger");

            });
                
		}

        /// <summary>
        /// Writes straight into backing fields, so no PropertyChanged fires and lFirstName,
        /// lLastName and lStatus are not recomputed for the copied values. Reading FromDate, ToDate
        /// and SelectedStatusPickerItem on the source goes through their getters. Where the source
        /// had no value, those getters store today, one year ahead or a Pending item on the source
        /// itself. Group picks, pay types and exception flags are not copied.
        /// </summary>
        public void CopyFromExisting(GroupFilterViewModel pCopyFrom)
        {
            _fromDate = pCopyFrom.FromDate;
            _toDate = pCopyFrom.ToDate;
            _Firstname = pCopyFrom.FirstName;
            _Lastname = pCopyFrom.LastName;
            _selectedStatusPickerItem = pCopyFrom.SelectedStatusPickerItem;
            _selectedPaycodePickerItem = pCopyFrom.SelectedPaycodePickerItem;
            _isIOS = pCopyFrom.isIOS;
            // Copying the filter type also changes which group source this instance's next
            // InitData uses and what the two section flags return.
            _filterType = pCopyFrom._filterType;

        }

        /// <summary>
        /// Runs the whole load sequence. _groupList and _groupLinkageDefinition are filled only
        /// while null, so a second call reuses them and does not create or subscribe a second
        /// search view model. The group lists, picker items, pay types and focus commands are
        /// rebuilt on every call.
        /// </summary>
        public async Task InitData()
        {
            // _terminatePage comes from the base class. When it is set, the method exits before
            // IsBusy is raised and before any state changes.
            if (_terminatePage == true)
            {
                return;
            }

            // Stays raised for the whole load and is lowered only after the pay types have been
            // read.
            IsBusy = true;

            // Set through the property, which raises the notification that CopyFromExisting's
            // direct write to _isIOS skips.
            isIOS = Device.OnPlatform<bool>(true, false, true);

            // Starts empty on every call. This first list feeds the captions and
            // PaycodePickerItemList below; InitGroupValueList then replaces it with a freshly
            // built list.
            _selectedGroupValueList = new List<GroupValue>();

            // Uses the field list already held by App.Context. InitGroupValueList later fetches
            // the DEFAULT profile fields itself and overwrites this.
            _fieldDefinition = App.Context.TimesheetFields;

            // Reading each exception property creates its ExceptionType on first use with
            // IsVisible true, so these lines also ensure all five exist. Each label is a short
            // code followed by the localized name in parentheses.
            Tardy.cDescription = "T(" + AppResources.Tardy + ")";
            Absent.cDescription = "A(" + AppResources.Absent + ")";
            MissingPunch.cDescription = "M(" + AppResources.MissingPunch + ")";
            Earlyout.cDescription = "EO(" + AppResources.EarlyOut + ")";
            Overtime.cDescription = "O(" + AppResources.Overtime + ")";

            // For timesheets, each field whose FieldEnum is one of GroupNumber1 to GroupNumber20
            // adds that number with sequence 0, in the order the fields appear; other fields are
            // ignored. For example, fields holding GroupNumber3 and then GroupNumber1 give the
            // list 3, 1, so row one shows group 3.
            if (_filterType == FilterType.TIMESHEET)  // otherwise its a scheduling level of group
            {
                foreach (TimesheetFieldModel lTField in _fieldDefinition)
                {
                    switch (lTField.FieldEnum)
                    {
                        case TimesheetField.GroupNumber1:
                            _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 1, iGroupValueSeq = 0 });
                            break;
                        case TimesheetField.GroupNumber2:
                            _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 2, iGroupValueSeq = 0 });
                            break;
                        case TimesheetField.GroupNumber3:
                            _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 3, iGroupValueSeq = 0 });
                            break;
                        case TimesheetField.GroupNumber4:
                            _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 4, iGroupValueSeq = 0 });
                            break;
                        case TimesheetField.GroupNumber5:
                            _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 5, iGroupValueSeq = 0 });
                            break;
                        case TimesheetField.GroupNumber6:
                            _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 6, iGroupValueSeq = 0 });
                            break;
                        case TimesheetField.GroupNumber7:
                            _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 7, iGroupValueSeq = 0 });
                            break;
                        case TimesheetField.GroupNumber8:
                            _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 8, iGroupValueSeq = 0 });
                            break;
                        case TimesheetField.GroupNumber9:
                            _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 9, iGroupValueSeq = 0 });
                            break;
                        case TimesheetField.GroupNumber10:
                            _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 10, iGroupValueSeq = 0 });
                            break;
                        case TimesheetField.GroupNumber11:
                            _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 11, iGroupValueSeq = 0 });
                            break;
                        case TimesheetField.GroupNumber12:
                            _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 12, iGroupValueSeq = 0 });
                            break;
                        case TimesheetField.GroupNumber13:
                            _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 13, iGroupValueSeq = 0 });
                            break;
                        case TimesheetField.GroupNumber14:
                            _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 14, iGroupValueSeq = 0 });
                            break;
                        case TimesheetField.GroupNumber15:
                            _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 15, iGroupValueSeq = 0 });
                            break;
                        case TimesheetField.GroupNumber16:
                            _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 16, iGroupValueSeq = 0 });
                            break;
                        case TimesheetField.GroupNumber17:
                            _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 17, iGroupValueSeq = 0 });
                            break;
                        case TimesheetField.GroupNumber18:
                            _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 18, iGroupValueSeq = 0 });
                            break;
                        case TimesheetField.GroupNumber19:
                            _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 19, iGroupValueSeq = 0 });
                            break;
                        case TimesheetField.GroupNumber20:
                            _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 20, iGroupValueSeq = 0 });
                            break;
                    }
                }
            }
            else if (_filterType == FilterType.SCHEDULE) 
            {
                // A null setting adds nothing, leaving the list empty and sending InitData into
                // the default-group fallback further down.
                if (App.Context.SystemSettings.cSchGrps != null)
                {
                    // Splits on commas and keeps every entry int.TryParse accepts. That parse
                    // allows surrounding spaces, so "2, x,5" yields 2 and 5, while "x" and empty
                    // entries from ",," are dropped.
                    foreach (string lGrp in App.Context.SystemSettings.cSchGrps.Split(",".ToCharArray()).ToList())
                    {
                        int lResult;
                        if (int.TryParse(lGrp, out lResult))
                        {
                            _selectedGroupValueList.Add(new GroupValue { iGroupNumber = lResult, iGroupValueSeq = 0 });
                        }
                    }
                }
            }

            // Prefers the group cache on App.Context, but only when it holds at least one group.
            // An empty cache falls through to a fetch.
            if ((_groupList == null) && (App.Context.Groups != null) && (App.Context.Groups.Count > 0))
            {
                _groupList = App.Context.Groups;
            }

            // On a failed fetch the list becomes empty rather than null, so the loops below and
            // the caption lookups in InitGroupValueList still run, but no caption is found. The
            // error is shown and loading continues.
            if (_groupList == null)
            {
                DataResponseList<Group> lGrps = await App.Context.GetGroups<Group>();
                if (lGrps._errorCode == ErrorCodes.OK)
                {
                    _groupList = lGrps.DataList;
                }
                else
                {
                    _groupList = new ObservableCollection<Group>();
                    DisplayError(lGrps._errorCode);
                }
            }

            //need to set the description of the items in the group value list as we can use it on the screen:
            for (int j = 0; j < _selectedGroupValueList.Count(); j++) 
            {
                // For every selected group, this scans all groups and copies the caption of each
                // match. If two groups share a number, the later one's caption wins; with no
                // match, the description stays unset.
                for (int i = 0; i < _groupList.Count; i++)
                {
                    if (_groupList[i].iGroupNumber == _selectedGroupValueList[j].iGroupNumber)
                    {
                        _selectedGroupValueList[j].cGroupValueDescription = _groupList[i].cGroupCaption;
                    }
                }
            }

            //populate the first group combobax , initialize it:
            PaycodePickerItemList = new ObservableCollection<PickerItem>();
            // One picker item per selected group: ID is the group number and Description the
            // caption found above, or null when no group matched.
            for (int i = 0; i < _selectedGroupValueList.Count(); i++)
            {
                PaycodePickerItemList.Add(new PickerItem()
                {
                    ID = _selectedGroupValueList[i].iGroupNumber,
                    Description = _selectedGroupValueList[i].cGroupValueDescription
                });
            }
            // Recreated on each call. It gets an entry only in the fallback branch below, and
            // GroupFocus1Action switches to it when the main list is empty.
            _selectedGroupValueList1 = new List<GroupValue>();

            // No group number came from fields or settings, so the filter falls back to the single
            // group App.Context.Settings.nGroupNumberToGroupBy.
            if (PaycodePickerItemList.Count() == 0)   //then we must use the default value set in the systempreferences....
            {
                ObservableCollection<Group> groupList = new ObservableCollection<Group>();
                // lresult true means the cache was empty and a fetch is needed. A failed fetch
                // leaves groupList empty, so TmpGrp is null and neither a picker item nor a
                // caption is added.
                bool lresult = true;
                if ((App.Context.Groups != null) && (App.Context.Groups.Count > 0))
                {
                    groupList = App.Context.Groups;
                    lresult = false;
                }
                if (lresult)
                {
                    DataResponseList<Group> lGrps = await App.Context.GetGroups<Group>();
                    if (lGrps._errorCode == ErrorCodes.OK)
                    {
                        groupList = lGrps.DataList;
                    }
                    else
                    {
                        DisplayError(lGrps._errorCode);
                    }
                }
                // SingleOrDefault throws InvalidOperationException if two groups carry the default
                // number. When none does, only the GroupValue below is created.
                Group TmpGrp = groupList.SingleOrDefault(s => s.iGroupNumber == App.Context.Settings.nGroupNumberToGroupBy);
                if (TmpGrp != null)
                {
                    PaycodePickerItemList.Add(new PickerItem()
                    {
                        ID = TmpGrp.iGroupNumber,
                        Description = TmpGrp.cGroupCaption
                    });
                    // Shows row one directly, since InitControlVisibility sizes rows from the main
                    // list, which may be empty here.
                    DisplayGroupField1 = true;
                    GroupItem1Caption = TmpGrp.cGroupCaption;
                }
                // Added even when no group matched, so row one still carries the default number.
                // With nGroupNumberToGroupBy 4, the fallback list holds group 4, sequence 0.
                _selectedGroupValueList1.Add(new GroupValue { iGroupNumber = App.Context.Settings.nGroupNumberToGroupBy, iGroupValueSeq = 0 });
                SelectedGroupItem1 = _selectedGroupValueList1[0];
            }

            // The linkages, the search view model and its event subscription are created together
            // on the first call only, which keeps the handler from being attached twice.
            if (_groupLinkageDefinition == null)
            {
                DataResponseList<GroupLinkage> lLinks = await App.Context.GetGroupLinkages<GroupLinkage>();
                if (lLinks._errorCode == ErrorCodes.OK)
                {
                    _groupLinkageDefinition = lLinks.DataList;
                }
                else
                {
                    // An empty linkage list makes GroupFocus find no primary group, so it passes 0
                    // for the primary number and sequence.
                    _groupLinkageDefinition = new ObservableCollection<GroupLinkage>();
                    DisplayError(lLinks._errorCode);
                }
                // The custom pattern MM/dd/yyyy replaces its slashes with the current culture's
                // date separator, so the string depends on the device culture.
                _grpViewModel = new GroupSearchViewModel(_navigation, false, DateTime.Now.ToString("MM/dd/yyyy"));
                // Every search page pushed by GroupFocus shares this view model, so this one
                // subscription catches picks from any row.
                _grpViewModel.SelectedGroupClicked += _grpViewModel_SelectedGroupClicked;
            }

            // Awaited before InitControlVisibility, because that method sizes the visible rows
            // from the list InitGroupValueList leaves behind.
            await InitGroupValueList();

            InitControlVisibility();

            // Pay types are fetched on every call. Each is reset to unselected and visible; the
            // first four fill PayType1 to PayType4 and any further ones are reset but not shown.
            // With only two pay types, PayType3 and PayType4 keep the hidden placeholders their
            // getters create.
            DataResponseList<PayType> lPayTypeList = await App.Context.GetPayTypes<PayType>();
            if (lPayTypeList._errorCode == ErrorCodes.OK)
            {
                ObservableCollection<PayType> payTypeList = lPayTypeList.DataList;
                for (int i = 0; i < payTypeList.Count; i++)
                {
                    payTypeList[i].IsSelected = false;
                    payTypeList[i].IsVisible = true;
                    if (i == 0) { PayType1 = payTypeList[i]; }
                    if (i == 1) { PayType2 = payTypeList[i]; }
                    if (i == 2) { PayType3 = payTypeList[i]; }
                    if (i == 3) { PayType4 = payTypeList[i]; }
                }
            }
            else
            {
                DisplayError(lPayTypeList._errorCode);
            }
            IsBusy = false;

            // The focus commands are created only after loading, so until InitData finishes these
            // properties are null and a bound row has no command to run.
            GroupFocus1Action = new Command(() =>
            {
                // When the main list is empty, the fallback list built from nGroupNumberToGroupBy
                // becomes the main list, so the selection handler and later focus calls work
                // against that entry.
                if (_selectedGroupValueList.Count > 0)
                {
                    GroupFocus(_selectedGroupValueList[0].iGroupNumber);
                }
                else
                {
                    _selectedGroupValueList = _selectedGroupValueList1;
                    // Indexing the adopted list needs it to hold an entry, which is the case only
                    // when the fallback branch in InitData ran.
                    GroupFocus(_selectedGroupValueList[0].iGroupNumber);
                }
            });

            // Rows two to eight are guarded by a count check, so tapping a row past the number of
            // selected groups does nothing.
            GroupFocus2Action = new Command(() =>
            {
                if (_selectedGroupValueList.Count > 1)
                {
                    GroupFocus(_selectedGroupValueList[1].iGroupNumber);
                }
            });

            GroupFocus3Action = new Command(() =>
            {
                if (_selectedGroupValueList.Count > 2)
                {
                    GroupFocus(_selectedGroupValueList[2].iGroupNumber);
                }
            });

            GroupFocus4Action = new Command(() =>
            {
                if (_selectedGroupValueList.Count > 3)
                {
                    GroupFocus(_selectedGroupValueList[3].iGroupNumber);
                }
            });

            GroupFocus5Action = new Command(() =>
            {
                if (_selectedGroupValueList.Count > 4)
                {
                    GroupFocus(_selectedGroupValueList[4].iGroupNumber);
                }
            });

            GroupFocus6Action = new Command(() =>
            {
                if (_selectedGroupValueList.Count > 5)
                {
                    GroupFocus(_selectedGroupValueList[5].iGroupNumber);
                }
            });

            GroupFocus7Action = new Command(() =>
            {
                if (_selectedGroupValueList.Count > 6)
                {
                    GroupFocus(_selectedGroupValueList[6].iGroupNumber);
                }
            });

            GroupFocus8Action = new Command(() =>
            {
                if (_selectedGroupValueList.Count > 7)
                {
                    GroupFocus(_selectedGroupValueList[7].iGroupNumber);
                }
            });
            IsBusy = false;
        }

        /// <summary>
        /// Rebuilds _selectedGroupValueList, publishes the matching picker items in GroupList, sets
        /// ActiveGroup and then binds the first eight entries to the rows. A return inside the try,
        /// on a terminated page or a failed field or group fetch, leaves the method before any row
        /// binding. A caught exception is reported, and the row binding then runs for whatever the
        /// list holds.
        /// </summary>
        async Task  InitGroupValueList() {

            try
            {
                if (_terminatePage == true)
                {
                    return;
                }

                // Replaces the list InitData built, so the GroupValue objects carrying the
                // captions from that pass are no longer referenced through this field.
                _selectedGroupValueList = new List<GroupValue>();

                // Fetched without awaiting. A failure empties _fieldDefinition and returns,
                // leaving the freshly cleared group list empty and every row untouched.
                DataResponseList<TimesheetFieldModel> lFields = App.Context.GetTimesheetFields(ProfileType.DEFAULT);
                if (lFields._errorCode == ErrorCodes.OK)
                {
                    _fieldDefinition = lFields.DataList;
                }
                else
                {
                    _fieldDefinition = new ObservableCollection<TimesheetFieldModel>();
                    DisplayError(lFields._errorCode);
                    return;
                }

                // Same mapping as in InitData: each GroupNumber1 to GroupNumber20 field adds its
                // number with sequence 0, in field order.
                if (_filterType == FilterType.TIMESHEET)  // otherwise its a scheduling level of group
                {
                    foreach (TimesheetFieldModel lTField in _fieldDefinition)
                    {
                        switch (lTField.FieldEnum)
                        {
                            case TimesheetField.GroupNumber1:
                                _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 1, iGroupValueSeq = 0 });
                                break;
                            case TimesheetField.GroupNumber2:
                                _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 2, iGroupValueSeq = 0 });
                                break;
                            case TimesheetField.GroupNumber3:
                                _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 3, iGroupValueSeq = 0 });
                                break;
                            case TimesheetField.GroupNumber4:
                                _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 4, iGroupValueSeq = 0 });
                                break;
                            case TimesheetField.GroupNumber5:
                                _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 5, iGroupValueSeq = 0 });
                                break;
                            case TimesheetField.GroupNumber6:
                                _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 6, iGroupValueSeq = 0 });
                                break;
                            case TimesheetField.GroupNumber7:
                                _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 7, iGroupValueSeq = 0 });
                                break;
                            case TimesheetField.GroupNumber8:
                                _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 8, iGroupValueSeq = 0 });
                                break;
                            case TimesheetField.GroupNumber9:
                                _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 9, iGroupValueSeq = 0 });
                                break;
                            case TimesheetField.GroupNumber10:
                                _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 10, iGroupValueSeq = 0 });
                                break;
                            case TimesheetField.GroupNumber11:
                                _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 11, iGroupValueSeq = 0 });
                                break;
                            case TimesheetField.GroupNumber12:
                                _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 12, iGroupValueSeq = 0 });
                                break;
                            case TimesheetField.GroupNumber13:
                                _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 13, iGroupValueSeq = 0 });
                                break;
                            case TimesheetField.GroupNumber14:
                                _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 14, iGroupValueSeq = 0 });
                                break;
                            case TimesheetField.GroupNumber15:
                                _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 15, iGroupValueSeq = 0 });
                                break;
                            case TimesheetField.GroupNumber16:
                                _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 16, iGroupValueSeq = 0 });
                                break;
                            case TimesheetField.GroupNumber17:
                                _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 17, iGroupValueSeq = 0 });
                                break;
                            case TimesheetField.GroupNumber18:
                                _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 18, iGroupValueSeq = 0 });
                                break;
                            case TimesheetField.GroupNumber19:
                                _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 19, iGroupValueSeq = 0 });
                                break;
                            case TimesheetField.GroupNumber20:
                                _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 20, iGroupValueSeq = 0 });
                                break;
                        }
                    }
                }
                else if (_filterType == FilterType.SCHEDULE) 
                {
                    // Same parsing as in InitData: entries of cSchGrps that int.TryParse rejects
                    // are dropped, and a null setting adds nothing.
                    if (App.Context.SystemSettings.cSchGrps != null)
                    {
                        foreach (string lGrp in App.Context.SystemSettings.cSchGrps.Split(",".ToCharArray()).ToList())
                        {
                            int lResult;
                            if (int.TryParse(lGrp, out lResult))
                            {
                                _selectedGroupValueList.Add(new GroupValue { iGroupNumber = lResult, iGroupValueSeq = 0 });
                            }
                        }
                    }
                }

                // A local list, separate from _groupList, used only to build the picker items. The
                // cache is taken when non-empty; otherwise the groups are fetched, and a failed
                // fetch ends the method.
                ObservableCollection<Group> groupList = new ObservableCollection<Group>();
                bool lresult = true;
                if ((App.Context.Groups != null) && (App.Context.Groups.Count > 0))
                {
                    groupList = App.Context.Groups;
                    lresult = false;
                }
                if (lresult)
                {
                    DataResponseList<Group> lGrps = await App.Context.GetGroups<Group>();
                    if (lGrps._errorCode == ErrorCodes.OK)
                    {
                        groupList = lGrps.DataList;
                    }
                    else
                    {
                        DisplayError(lGrps._errorCode);
                        // Returning here skips the row binding after the try block, so the rows
                        // keep whatever state they had.
                        return;
                    }
                }
               
                // Only selected groups found in groupList become items, so an unknown group number
                // is skipped and GroupList can be shorter than _selectedGroupValueList.
                List<PickerItem> TmpItems = new List<PickerItem>();
                if (_selectedGroupValueList.Count > 0)
                {
                   
                    for (int i = 0; i < _selectedGroupValueList.Count(); i++)
                    {
                        // SingleOrDefault throws if two groups share the number; the exception is
                        // caught below, and the row binding still runs.
                        Group thisgroup = groupList.SingleOrDefault(g => g.iGroupNumber == _selectedGroupValueList[i].iGroupNumber);
                        if (thisgroup != null)
                        {
                            TmpItems.Add(new PickerItem
                            {
                                ID = _selectedGroupValueList[i].iGroupNumber,
                                Description = thisgroup.cGroupCaption
                            });
                        }
                    }
                    
                }
                else  // if we did not select any group levels in the system preferences , then we should use the group levle from the payroll supervisor
                {
                    // With nothing selected, only the first group in loaded order is offered. For
                    // example, groups 4 and 7 give a single item with ID 4.
                    if (groupList.Count > 0)
                    {
                        TmpItems.Add(new PickerItem
                        {
                            ID = groupList[0].iGroupNumber,
                            Description = groupList[0].cGroupCaption
                        });
                    }
                }
                // GroupList is a plain field, so replacing it raises no PropertyChanged.
                GroupList = new ObservableCollection<PickerItem>(TmpItems);

                PickerItem lpicker = TmpItems.SingleOrDefault(s => s.ID == App.Context.Settings.nGroupNumberToGroupBy);
                
                // Counts every selected entry, including those beyond the eight rows and those
                // with no matching group.
                ActiveGroup = _selectedGroupValueList.Count();

            }
            catch (Exception ex)
            {
                // Any exception in the block above is shown with the generic message and passed to
                // PostError; execution then continues with the row binding below.
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }

            

            // The row binds to the list entry itself, so row and list share one GroupValue object.
            // Its value code goes into cGroup at index row minus one, and the caption comes from
            // _groupList, which InitData must have filled before this runs.
            if (_selectedGroupValueList.Count > 0)
            {
                SelectedGroupItem1 = _selectedGroupValueList[0];
                cGroup[0] = SelectedGroupItem1.cGroupValue;
                // SingleOrDefault throws here if _groupList holds two groups with the same number.
                // With no match, the previous caption stays.
                Group lGroup = _groupList.SingleOrDefault(s => s.iGroupNumber == SelectedGroupItem1.iGroupNumber);
                if (lGroup != null)
                {
                    GroupItem1Caption = lGroup.cGroupCaption;
                }
            }

            // Rows two to eight repeat the same binding when the list is long enough. A shorter
            // list leaves the later rows, captions and cGroup slots as they were.
            if (_selectedGroupValueList.Count > 1)
            {
                SelectedGroupItem2 = _selectedGroupValueList[1];
                cGroup[1] = SelectedGroupItem2.cGroupValue;
                Group lGroup = _groupList.SingleOrDefault(s => s.iGroupNumber == SelectedGroupItem2.iGroupNumber);
                if (lGroup != null)
                {
                    GroupItem2Caption = lGroup.cGroupCaption;
                }
            }

            if (_selectedGroupValueList.Count > 2)
            {
                SelectedGroupItem3 = _selectedGroupValueList[2];
                cGroup[2] = SelectedGroupItem3.cGroupValue;
                Group lGroup = _groupList.SingleOrDefault(s => s.iGroupNumber == SelectedGroupItem3.iGroupNumber);
                if (lGroup != null)
                {
                    GroupItem3Caption = lGroup.cGroupCaption;
                }
            }

            if (_selectedGroupValueList.Count > 3)
            {
                SelectedGroupItem4 = _selectedGroupValueList[3];
                cGroup[3] = SelectedGroupItem4.cGroupValue;
                Group lGroup = _groupList.SingleOrDefault(s => s.iGroupNumber == SelectedGroupItem4.iGroupNumber);
                if (lGroup != null)
                {
                    GroupItem4Caption = lGroup.cGroupCaption;
                }
            }

            if (_selectedGroupValueList.Count > 4)
            {
                SelectedGroupItem5 = _selectedGroupValueList[4];
                cGroup[4] = SelectedGroupItem5.cGroupValue;
                Group lGroup = _groupList.SingleOrDefault(s => s.iGroupNumber == SelectedGroupItem5.iGroupNumber);
                if (lGroup != null)
                {
                    GroupItem5Caption = lGroup.cGroupCaption;
                }
            }

            if (_selectedGroupValueList.Count > 5)
            {
                SelectedGroupItem6 = _selectedGroupValueList[5];
                cGroup[5] = SelectedGroupItem6.cGroupValue;
                Group lGroup = _groupList.SingleOrDefault(s => s.iGroupNumber == SelectedGroupItem6.iGroupNumber);
                if (lGroup != null)
                {
                    GroupItem6Caption = lGroup.cGroupCaption;
                }
            }

            if (_selectedGroupValueList.Count > 6)
            {
                SelectedGroupItem7 = _selectedGroupValueList[6];
                cGroup[6] = SelectedGroupItem7.cGroupValue;
                Group lGroup = _groupList.SingleOrDefault(s => s.iGroupNumber == SelectedGroupItem7.iGroupNumber);
                if (lGroup != null)
                {
                    GroupItem7Caption = lGroup.cGroupCaption;
                }
            }

            if (_selectedGroupValueList.Count > 7)
            {
                SelectedGroupItem8 = _selectedGroupValueList[7];
                cGroup[7] = SelectedGroupItem8.cGroupValue;
                Group lGroup = _groupList.SingleOrDefault(s => s.iGroupNumber == SelectedGroupItem8.iGroupNumber);
                if (lGroup != null)
                {
                    GroupItem8Caption = lGroup.cGroupCaption;
                }
            }
        }

        /// <summary>
        /// Turns on DisplayGroupFieldN for rows one to N, where N is the list count capped at eight
        /// by the switch. It never turns a row off, so rows shown by an earlier call stay visible.
        /// A list of three entries shows rows one to three.
        /// </summary>
        void InitControlVisibility()
        {
            //this will set up the controls based on the number of group levels to display!!!!
            for (int i = 1; i <= _selectedGroupValueList.Count(); i++)
            {
                switch (i)
                {
                    case 1:
                        DisplayGroupField1 = true;
                        break;
                    case 2:
                        DisplayGroupField2 = true;
                        break;
                    case 3:
                        DisplayGroupField3 = true;
                        break;
                    case 4:
                        DisplayGroupField4 = true;
                        break;
                    case 5:
                        DisplayGroupField5 = true;
                        break;
                    case 6:
                        DisplayGroupField6 = true;
                        break;
                    case 7:
                        DisplayGroupField7 = true;
                        break;
                    case 8:
                        DisplayGroupField8 = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Finds which primary group constrains the search, then opens the search page for
        /// pGroupNum. The linkage whose secondary group is pGroupNum names the primary group; if
        /// that group is a shown row, the sequence picked in that row is passed along. With a
        /// linkage from 2 to 5 and rows holding groups 2 and 5, focusing group 5 finds group 2 at
        /// index 0 and passes SelectedGroupItem1.iGroupValueSeq.
        /// </summary>
        public async void GroupFocus(int pGroupNum)
        {
            int iPrimaryGroupNum = 0;
            int iPrimaryGroupSeq = 0;

            // _groupLinkageDefinition is filled by InitData, which must have run first.
            // SingleOrDefault throws if more than one linkage names the same secondary group.
            GroupLinkage PrimaryGroup = _groupLinkageDefinition.SingleOrDefault(s => s.iSecondaryGroupNumber == pGroupNum);
            if (PrimaryGroup != null)
            {
                iPrimaryGroupNum = PrimaryGroup.iPrimaryGroupNumber;

                // If the primary group is not among the rows, the number is still passed on, but
                // its sequence stays 0.
                GroupValue lg = _selectedGroupValueList.SingleOrDefault(s => s.iGroupNumber == iPrimaryGroupNum);
                if (lg != null)
                {
                    // The primary row's position picks which SelectedGroupItem to read. A position
                    // beyond seven matches no case and leaves the sequence at 0.
                    switch ((_selectedGroupValueList.IndexOf(lg)))
                    {
                        case 0:
                            iPrimaryGroupSeq = SelectedGroupItem1.iGroupValueSeq;
                            break;
                        case 1:
                            iPrimaryGroupSeq = SelectedGroupItem2.iGroupValueSeq;
                            break;
                        case 2:
                            iPrimaryGroupSeq = SelectedGroupItem3.iGroupValueSeq;
                            break;
                        case 3:
                            iPrimaryGroupSeq = SelectedGroupItem4.iGroupValueSeq;
                            break;
                        case 4:
                            iPrimaryGroupSeq = SelectedGroupItem5.iGroupValueSeq;
                            break;
                        case 5:
                            iPrimaryGroupSeq = SelectedGroupItem6.iGroupValueSeq;
                            break;
                        case 6:
                            iPrimaryGroupSeq = SelectedGroupItem7.iGroupValueSeq;
                            break;
                        case 7:
                            iPrimaryGroupSeq = SelectedGroupItem8.iGroupValueSeq;
                            break;
                    }
                }
            }
            // Declared async void, so callers cannot await this push or catch its exceptions. The
            // same _grpViewModel is passed every time, so its SelectedGroupClicked event reaches
            // the handler below whichever row opened the page.
            await _navigation.PushAsync(new GroupSearchView(_grpViewModel, pGroupNum, iPrimaryGroupNum, iPrimaryGroupSeq, null, 0, null));
        }

        /// <summary>
        /// Receives the picked GroupValue as the event sender, not through the args. Its sequence
        /// and value code are copied into the list entry with the same group number. The row at
        /// that entry's position then takes the picked object, cGroup takes its value code and
        /// GroupTextN its description, which also sets lGroupN.
        /// </summary>
        void _grpViewModel_SelectedGroupClicked(object sender, EventArgs e)
        {
            GroupValue item = sender as GroupValue;
            GroupValue lg = _selectedGroupValueList.SingleOrDefault(s => s.iGroupNumber == item.iGroupNumber);
            if (lg != null)
            {
                // Updating the list entry keeps the list and the row in agreement on the picked
                // sequence and value code.
                lg.iGroupValueSeq = item.iGroupValueSeq;
                lg.cGroupValue = item.cGroupValue;
            }

            // A pick for a group number not in the list leaves lg null, IndexOf returns -1, no
            // case matches and nothing else changes.
            int index = _selectedGroupValueList.IndexOf(lg);
            switch (index)
            {
                case 0:
                    // After this assignment the row holds the picked object rather than the list
                    // entry, although both now carry the same sequence and value code.
                    SelectedGroupItem1 = item;
                    cGroup[index] = SelectedGroupItem1.cGroupValue;
                    GroupText1 = SelectedGroupItem1.cGroupValueDescription;
                    break;
                case 1:
                    SelectedGroupItem2 = item;
                    cGroup[index] = SelectedGroupItem2.cGroupValue;
                    GroupText2 = SelectedGroupItem2.cGroupValueDescription;
                    break;
                case 2:
                    SelectedGroupItem3 = item;
                    cGroup[index] = SelectedGroupItem3.cGroupValue;
                    GroupText3 = SelectedGroupItem3.cGroupValueDescription;
                    break;
                case 3:
                    SelectedGroupItem4 = item;
                    cGroup[index] = SelectedGroupItem4.cGroupValue;
                    GroupText4 = SelectedGroupItem4.cGroupValueDescription;
                    break;
                case 4:
                    SelectedGroupItem5 = item;
                    cGroup[index] = SelectedGroupItem5.cGroupValue;
                    GroupText5 = SelectedGroupItem5.cGroupValueDescription;
                    break;
                case 5:
                    SelectedGroupItem6 = item;
                    cGroup[index] = SelectedGroupItem6.cGroupValue;
                    GroupText6 = SelectedGroupItem6.cGroupValueDescription;
                    break;
                case 6:
                    SelectedGroupItem7 = item;
                    cGroup[index] = SelectedGroupItem7.cGroupValue;
                    GroupText7 = SelectedGroupItem7.cGroupValueDescription;
                    break;
                case 7:
                    SelectedGroupItem8 = item;
                    cGroup[index] = SelectedGroupItem8.cGroupValue;
                    GroupText8 = SelectedGroupItem8.cGroupValueDescription;
                    break;
            }
        }

        /// <summary>
        /// Defaults to today on the first read and stores it without a change notification.
        /// Assigning null makes the next read return today again.
        /// </summary>
        public DateTime? FromDate
        {
            get
            {
                if (_fromDate == null)
                    _fromDate = DateTime.Today;
                return _fromDate;
            }
            set
            {
                _fromDate = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Defaults to one year after today on the first read, in the same way FromDate defaults to
        /// today.
        /// </summary>
        public DateTime? ToDate
        {
            get
            {
                if (_toDate == null)
                    _toDate = DateTime.Today.AddYears(1);
                return _toDate;
            }
            set
            {
                _toDate = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// First and last name are alternatives. A non-empty first name clears a non-empty last
        /// name through the LastName setter, which sets lLastName false. The nested call does not
        /// bounce back, because when it runs the last name it checks is already empty.
        /// </summary>
        public string FirstName
        {
            get { return _Firstname; }
            set
            {
                _Firstname = value;
                if (value != "")
                {
                    lFirstName = true;
                }
                else
                {
                    lFirstName = false;
                }
                // Compares the stored field and the LastName getter, so the clear happens only
                // when both names are non-empty.
                if ((_Firstname != "") && (LastName != "")) { LastName = ""; };
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Mirror of FirstName: a non-empty last name clears a non-empty first name. The inner
        /// FirstName setter stops because the last name it checks is now set and the first name is
        /// empty.
        /// </summary>
        public string LastName
        {
            get { return _Lastname; }
            set
            {
                _Lastname = value;
                if (value != "")
                {
                    lLastName = true;
                }
                else
                {
                    lLastName = false;
                }
                if ((_Lastname != "") && (FirstName != "")) { FirstName = ""; };
                OnPropertyChanged();
            }
        }
        public ObservableCollection<PickerItem> StatusPickerItemList
        {
            get
            {
                return _statusPickerItemList;
            }
            set
            {
                _statusPickerItemList = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Reads return a Pending item with ID 0 until a value is set; creating that default does
        /// not touch lStatus. Setting an item whose Description differs from PickerAll sets lStatus
        /// true, so lStatus false means the PickerAll entry is chosen.
        /// </summary>
        public PickerItem SelectedStatusPickerItem
        {
            get
            {
                if (_selectedStatusPickerItem == null)
                {
                    _selectedStatusPickerItem = new PickerItem()
                    {
                        ID = (int)0,
                        Description = AppResources.Pending
                    };
                }
                return _selectedStatusPickerItem;
            }
            set
            {
                _selectedStatusPickerItem = value;
                if (_selectedStatusPickerItem.Description != PickerAll)
                {
                    lStatus = true;
                }
                else
                {
                    lStatus = false;
                }
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// InitData fills this list with one item per selected group: ID is the group number and
        /// Description its caption. When no group is selected, it holds the default group item
        /// instead.
        /// </summary>
        public ObservableCollection<PickerItem> PaycodePickerItemList
        {
            get
            {
                return _paycodePickerItemList;
            }
            set
            {
                _paycodePickerItemList = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Holds what the view picks from PaycodePickerItemList; within this class only
        /// CopyFromExisting reads it.
        /// </summary>
        public PickerItem SelectedPaycodePickerItem
        {
            get
            {
                return _selectedPaycodePickerItem;
            }
            set
            {
                _selectedPaycodePickerItem = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Assigned once in the constructor; the protected setter lets a derived class replace it.
        /// </summary>
        public ICommand FilterAction
        {
            get;
            protected set;
        }
        
        /// <summary>
        /// Raised by FilterAction with this view model as sender and null args, just before the
        /// screen closes.
        /// </summary>
        public event EventHandler FilterClicked;
    
        /// <summary>
        /// Clear commands for the eight group rows. Each is assigned in the constructor, and
        /// replacing one raises a change notification so a bound button picks up the new command.
        /// </summary>
        public ICommand DelGroup1
        {
            get { return _DelGroup1; }
            set
            {
                _DelGroup1 = value;
                OnPropertyChanged();
            }
        }
        public ICommand DelGroup2
        {
            get { return _DelGroup2; }
            set
            {
                _DelGroup2 = value;
                OnPropertyChanged();
            }
        }
        public ICommand DelGroup3
        {
            get { return _DelGroup3; }
            set
            {
                _DelGroup3 = value;
                OnPropertyChanged();
            }
        }
        public ICommand DelGroup4
        {
            get { return _DelGroup4; }
            set
            {
                _DelGroup4 = value;
                OnPropertyChanged();
            }
        }
        public ICommand DelGroup5
        {
            get { return _DelGroup5; }
            set
            {
                _DelGroup5 = value;
                OnPropertyChanged();
            }
        }
        public ICommand DelGroup6
        {
            get { return _DelGroup6; }
            set
            {
                _DelGroup6 = value;
                OnPropertyChanged();
            }
        }
        public ICommand DelGroup7
        {
            get { return _DelGroup7; }
            set
            {
                _DelGroup7 = value;
                OnPropertyChanged();
            }
        }
        public ICommand DelGroup8
        {
            get { return _DelGroup8; }
            set
            {
                _DelGroup8 = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Clear commands for the name and status fields, built in the constructor alongside the
        /// group ones.
        /// </summary>
        public ICommand DelFirstName
        {
            get { return _DelFirstName; }
            set
            {
                _DelFirstName = value;
                OnPropertyChanged();
            }
        }
        public ICommand DelLastName
        {
            get { return _DelLastName; }
            set
            {
                _DelLastName = value;
                OnPropertyChanged();
            }
        }
        public ICommand DelStatus
        {
            get { return _DelStatus; }
            set
            {
                _DelStatus = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Row visibility flags. InitControlVisibility and the fallback in InitData only ever set
        /// them to true.
        /// </summary>
        public bool DisplayGroupField1
        {
            get
            {
                return _displayGroupField1;
            }
            set
            {
                _displayGroupField1 = value;
                OnPropertyChanged();
            }
        }
        public bool DisplayGroupField2
        {
            get
            {
                return _displayGroupField2;
            }
            set
            {
                _displayGroupField2 = value;
                OnPropertyChanged();
            }
        }
        public bool DisplayGroupField3
        {
            get
            {
                return _displayGroupField3;
            }
            set
            {
                _displayGroupField3 = value;
                OnPropertyChanged();
            }
        }
        public bool DisplayGroupField4
        {
            get
            {
                return _displayGroupField4;
            }
            set
            {
                _displayGroupField4 = value;
                OnPropertyChanged();
            }
        }
        public bool DisplayGroupField5
        {
            get
            {
                return _displayGroupField5;
            }
            set
            {
                _displayGroupField5 = value;
                OnPropertyChanged();
            }
        }
        public bool DisplayGroupField6
        {
            get
            {
                return _displayGroupField6;
            }
            set
            {
                _displayGroupField6 = value;
                OnPropertyChanged();
            }
        }
        public bool DisplayGroupField7
        {
            get
            {
                return _displayGroupField7;
            }
            set
            {
                _displayGroupField7 = value;
                OnPropertyChanged();
            }
        }
        public bool DisplayGroupField8
        {
            get
            {
                return _displayGroupField8;
            }
            set
            {
                _displayGroupField8 = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Computed from _filterType on each read and raises no change notification; true only for
        /// TIMESHEET.
        /// </summary>
        public bool DisplayPayTypeSection
        {
            get
            {
                if (_filterType == FilterType.TIMESHEET)
                    return true;
                return false;
            }
        }
        /// <summary>
        /// Follows the same rule as DisplayPayTypeSection.
        /// </summary>
        public bool DisplayExceptionSection    // only display excpetions for Timsheets !!!!, not for scheduling
        {
            get
            {
                if (_filterType == FilterType.TIMESHEET)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Starts true from its field initializer.
        /// </summary>
        public bool DisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                _displayName = value;
                OnPropertyChanged();
            }
        }

        public bool DisplayOpenSchedules
        {
            get { return _displayOpenSchedules; }
            set
            {
                _displayOpenSchedules = value;
                OnPropertyChanged();
            }
        }

        public bool ShowOnlyOpenSchedules
        {
            get { return _showOnlyOpenSchedules; }
            set
            {
                _showOnlyOpenSchedules = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Lazily creates an empty GroupValue, so bindings and GroupFocus never get null from a row
        /// that was never bound.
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
                _selectedGroupItem1 = value;
                OnPropertyChanged("SelectedGroupItem1");
            }
        }
        /// <summary>
        /// Caption for row one, set from _groupList in InitGroupValueList or from the default group
        /// in InitData.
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
        /// Rows two to eight follow row one's pattern: a lazily created GroupValue, and a caption
        /// set in InitGroupValueList.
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
                _selectedGroupItem2 = value;
                OnPropertyChanged("SelectedGroupItem2");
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
                _selectedGroupItem3 = value;
                OnPropertyChanged("SelectedGroupItem3");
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
                _selectedGroupItem4 = value;
                OnPropertyChanged("SelectedGroupItem4");
            }
        }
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
        public GroupValue SelectedGroupItem5
        {
            get
            {
                if (_selectedGroupItem5 == null)
                {
                    _selectedGroupItem5 = new GroupValue();
                }
                return _selectedGroupItem5;
            }
            set
            {
                _selectedGroupItem5 = value;
                OnPropertyChanged("SelectedGroupItem5");
            }
        }
        public string GroupItem5Caption
        {
            get
            {
                return _groupItem5Caption;
            }
            set
            {
                _groupItem5Caption = value;
                OnPropertyChanged("GroupItem5Caption");
            }
        }
        public GroupValue SelectedGroupItem6
        {
            get
            {
                if (_selectedGroupItem6 == null)
                {
                    _selectedGroupItem6 = new GroupValue();
                }
                return _selectedGroupItem6;
            }
            set
            {
                _selectedGroupItem6 = value;
                OnPropertyChanged("SelectedGroupItem6");
            }
        }
        public string GroupItem6Caption
        {
            get
            {
                return _groupItem6Caption;
            }
            set
            {
                _groupItem6Caption = value;
                OnPropertyChanged("GroupItem6Caption");
            }
        }
        public GroupValue SelectedGroupItem7
        {
            get
            {
                if (_selectedGroupItem7 == null)
                {
                    _selectedGroupItem7 = new GroupValue();
                }
                return _selectedGroupItem7;
            }
            set
            {
                _selectedGroupItem7 = value;
                OnPropertyChanged("SelectedGroupItem7");
            }
        }
        public string GroupItem7Caption
        {
            get
            {
                return _groupItem7Caption;
            }
            set
            {
                _groupItem7Caption = value;
                OnPropertyChanged("GroupItem7Caption");
            }
        }
        public GroupValue SelectedGroupItem8
        {
            get
            {
                if (_selectedGroupItem8 == null)
                {
                    _selectedGroupItem8 = new GroupValue();
                }
                return _selectedGroupItem8;
            }
            set
            {
                _selectedGroupItem8 = value;
                OnPropertyChanged("SelectedGroupItem8");
            }
        }
        public string GroupItem8Caption
        {
            get
            {
                return _groupItem8Caption;
            }
            set
            {
                _groupItem8Caption = value;
                OnPropertyChanged("GroupItem8Caption");
            }
        }

        /// <summary>
        /// Shown text of row one, filled from the picked value's description by the selection
        /// handler. A non-empty value sets lGroup1; an empty string clears it.
        /// </summary>
        public string GroupText1
        {
            get { return _GroupText1; }
            set
            {
                _GroupText1 = value;
                if (value != "")
                {
                    lGroup1 = true;
                }
                else
                {
                    lGroup1 = false;
                }
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Rows two to eight behave like GroupText1, each driving its own lGroup flag.
        /// </summary>
        public string GroupText2
        {
            get { return _GroupText2; }
            set
            {
                _GroupText2 = value;
                if (value != "")
                {
                    lGroup2 = true;
                }
                else
                {
                    lGroup2 = false;
                }
                OnPropertyChanged();
            }
        }
        public string GroupText3
        {
            get { return _GroupText3; }
            set
            {
                _GroupText3 = value;
                if (value != "")
                {
                    lGroup3 = true;
                }
                else
                {
                    lGroup3 = false;
                }
                OnPropertyChanged();
            }
        }
        public string GroupText4
        {
            get { return _GroupText4; }
            set
            {
                _GroupText4 = value;
                if (value != "")
                {
                    lGroup4 = true;
                }
                else
                {
                    lGroup4 = false;
                }
                OnPropertyChanged();
            }
        }
        public string GroupText5
        {
            get { return _GroupText5; }
            set
            {
                _GroupText5 = value;
                if (value != "")
                {
                    lGroup5 = true;
                }
                else
                {
                    lGroup5 = false;
                }
                OnPropertyChanged();
            }
        }
        public string GroupText6
        {
            get { return _GroupText6; }
            set
            {
                _GroupText6 = value;
                if (value != "")
                {
                    lGroup6 = true;
                }
                else
                {
                    lGroup6 = false;
                }
                OnPropertyChanged();
            }
        }
        public string GroupText7
        {
            get { return _GroupText7; }
            set
            {
                _GroupText7 = value;
                if (value != "")
                {
                    lGroup7 = true;
                }
                else
                {
                    lGroup7 = false;
                }
                OnPropertyChanged();
            }
        }
        public string GroupText8
        {
            get { return _GroupText8; }
            set
            {
                _GroupText8 = value;
                if (value != "")
                {
                    lGroup8 = true;
                }
                else
                {
                    lGroup8 = false;
                }
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Within this class, lFirstName, lLastName and lStatus are set only by the FirstName,
        /// LastName and SelectedStatusPickerItem setters, so each one tracks whether its field
        /// holds a value.
        /// </summary>
        public bool lFirstName
        {
            get { return _lFirstName; }
            set
            {
                _lFirstName = value;
                OnPropertyChanged();
            }
        }
        public bool lLastName
        {
            get { return _lLastName; }
            set
            {
                _lLastName = value;
                OnPropertyChanged();
            }
        }
        public bool lStatus
        {
            get { return _lStatus; }
            set
            {
                _lStatus = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// lGroup1 to lGroup8 follow GroupText1 to GroupText8 and are cleared through those setters
        /// when the DelGroup commands run.
        /// </summary>
        public bool lGroup1
        {
            get
            {
                return _lGroup1;
            }
            set
            {
                _lGroup1 = value;
                OnPropertyChanged();
            }
        }
        public bool lGroup2
        {
            get
            {
                return _lGroup2;
            }
            set
            {
                _lGroup2 = value;
                OnPropertyChanged();
            }
        }
        public bool lGroup3
        {
            get
            {
                return _lGroup3;
            }
            set
            {
                _lGroup3 = value;
                OnPropertyChanged();
            }
        }
        public bool lGroup4
        {
            get
            {
                return _lGroup4;
            }
            set
            {
                _lGroup4 = value;
                OnPropertyChanged();
            }
        }
        public bool lGroup5
        {
            get
            {
                return _lGroup5;
            }
            set
            {
                _lGroup5 = value;
                OnPropertyChanged();
            }
        }
        public bool lGroup6
        {
            get
            {
                return _lGroup6;
            }
            set
            {
                _lGroup6 = value;
                OnPropertyChanged();
            }
        }
        public bool lGroup7
        {
            get
            {
                return _lGroup7;
            }
            set
            {
                _lGroup7 = value;
                OnPropertyChanged();
            }
        }
        public bool lGroup8
        {
            get
            {
                return _lGroup8;
            }
            set
            {
                _lGroup8 = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Returns a hidden placeholder while no loaded pay type fills this slot. InitData replaces
        /// it with the first loaded pay type, set visible and unselected.
        /// </summary>
        public PayType PayType1
        {
            get
            {
                if (_payType1 == null)
                {
                    _payType1 = new PayType();
                    _payType1.IsVisible = false;
                }
                return _payType1;
            }
            set
            {
                _payType1 = value;
                OnPropertyChanged("PayType1");
            }
        }
        /// <summary>
        /// Slots two to four work the same way with the second to fourth loaded pay types.
        /// </summary>
        public PayType PayType2
        {
            get
            {
                if (_payType2 == null)
                {
                    _payType2 = new PayType();
                    _payType2.IsVisible = false;
                }
                return _payType2;
            }
            set
            {
                _payType2 = value;
                OnPropertyChanged("PayType2");
            }
        }
        public PayType PayType3
        {
            get
            {
                if (_payType3 == null)
                {
                    _payType3 = new PayType();
                    _payType3.IsVisible = false;
                }
                return _payType3;
            }
            set
            {
                _payType3 = value;
                OnPropertyChanged("PayType3");
            }
        }
        public PayType PayType4
        {
            get
            {
                if (_payType4 == null)
                {
                    _payType4 = new PayType();
                    _payType4.IsVisible = false;
                }
                return _payType4;
            }
            set
            {
                _payType4 = value;
                OnPropertyChanged("PayType4");
            }
        }

        /// <summary>
        /// Exception flags default to visible on the first read. InitData reads each one to set its
        /// label, so all five exist after loading.
        /// </summary>
        public ExceptionType Tardy
        {
            get
            {
                if (_Tardy == null)
                {
                    _Tardy = new ExceptionType();
                    _Tardy.IsVisible = true;
                }
                return _Tardy;
            }
            set
            {
                _Tardy = value;
                OnPropertyChanged("Tardy");
            }
        }
        public ExceptionType Absent
        {
            get
            {
                if (_Absent == null)
                {
                    _Absent = new ExceptionType();
                    _Absent.IsVisible = true;
                }
                return _Absent;
            }
            set
            {
                _Absent = value;
                OnPropertyChanged("Absent");
            }
        }
        public ExceptionType MissingPunch
        {
            get
            {
                if (_MissingPunch == null)
                {
                    _MissingPunch = new ExceptionType();
                    _MissingPunch.IsVisible = true;
                }
                return _MissingPunch;
            }
            set
            {
                _MissingPunch = value;
                OnPropertyChanged("MissingPunch");
            }
        }
        public ExceptionType Overtime
        {
            get
            {
                if (_Overtime == null)
                {
                    _Overtime = new ExceptionType();
                    _Overtime.IsVisible = true;
                }
                return _Overtime;
            }
            set
            {
                _Overtime = value;
                OnPropertyChanged("Overtime");
            }
        }
        public ExceptionType Earlyout
        {
            get
            {
                if (_Earlyout == null)
                {
                    _Earlyout = new ExceptionType();
                    _Earlyout.IsVisible = true;
                }
                return _Earlyout;
            }
            set
            {
                _Earlyout = value;
                OnPropertyChanged("Earlyout");
            }
        }
        
        /// <summary>
        /// The focus commands are created at the end of InitData and stay null until it completes.
        /// </summary>
        public ICommand GroupFocus1Action
        {
            get;
            protected set;
        }
        public ICommand GroupFocus2Action
        {
            get;
            protected set;
        }
        public ICommand GroupFocus3Action
        {
            get;
            protected set;
        }
        public ICommand GroupFocus4Action
        {
            get;
            protected set;
        }
        public ICommand GroupFocus5Action
        {
            get;
            protected set;
        }
        public ICommand GroupFocus6Action
        {
            get;
            protected set;
        }
        public ICommand GroupFocus7Action
        {
            get;
            protected set;
        }
        public ICommand GroupFocus8Action
        {
            get;
            protected set;
        }
        
        /// <summary>
        /// Replaced by InitGroupValueList with picker items for the selected groups that were found
        /// in the group list.
        /// </summary>
        public ObservableCollection<PickerItem> GroupList;
      
        /// <summary>
        /// Entry count of _selectedGroupValueList after InitGroupValueList, which may exceed the
        /// eight rows shown.
        /// </summary>
        public int ActiveGroup;
        /// <summary>
        /// Shared by every GroupSearchView that GroupFocus pushes; created and subscribed once in
        /// InitData.
        /// </summary>
        private GroupSearchViewModel _grpViewModel;
        
        /// <summary>
        /// Null until the first InitData, and an empty collection after a failed fetch.
        /// </summary>
        ObservableCollection<GroupLinkage> _groupLinkageDefinition;

        /// <summary>
        /// Compared with the status description to decide lStatus; this class never assigns it.
        /// </summary>
        public string PickerAll;

        /// <summary>
        /// The setter raises the notification that CopyFromExisting's direct field write skips.
        /// </summary>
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
            get { return _MenuTitle; }
            set
            {
                _MenuTitle = value;
                OnPropertyChanged("MenuTitle");
            }
        }
        public ICommand OnTapCommand
        {
            get;
            protected set;
        }
        /// <summary>
        /// Null until first read, when the getters store today and one year ahead.
        /// </summary>
        private DateTime? _fromDate;
        private DateTime? _toDate;
		/// <summary>
		/// Start empty so the cross-clearing checks in the name setters see no value.
		/// </summary>
		private string _Firstname = "";
		private string _Lastname = "";
        private ObservableCollection<PickerItem> _statusPickerItemList;
        private PickerItem _selectedStatusPickerItem;

        private ObservableCollection<PickerItem> _paycodePickerItemList;
        private PickerItem _selectedPaycodePickerItem;

        /// <summary>
        /// Field list the timesheet group numbers come from. InitData takes
        /// App.Context.TimesheetFields, and InitGroupValueList replaces it with the DEFAULT profile
        /// fields.
        /// </summary>
        ObservableCollection<TimesheetFieldModel> _fieldDefinition;

        /// <summary>
        /// Ordered group numbers, one per row, with position deciding the row. After a pick, the
        /// entry also holds the picked sequence and value code.
        /// </summary>
        private List<GroupValue> _selectedGroupValueList;
        /// <summary>
        /// Holds only the default group from nGroupNumberToGroupBy and becomes the main list when
        /// GroupFocus1Action finds that list empty.
        /// </summary>
        private List<GroupValue> _selectedGroupValueList1;
        /// <summary>
        /// Null until InitData, then reused on later calls and read by InitGroupValueList for the
        /// row captions.
        /// </summary>
        private ObservableCollection<Group> _groupList;

        private ICommand _DelGroup1;
        private ICommand _DelGroup2;
        private ICommand _DelGroup3;
        private ICommand _DelGroup4;
        private ICommand _DelGroup5;
        private ICommand _DelGroup6;
        private ICommand _DelGroup7;
        private ICommand _DelGroup8;

        private ICommand _DelFirstName;
        private ICommand _DelLastName;
        private ICommand _DelStatus;

        private bool _displayGroupField1;
        private bool _displayGroupField2;
        private bool _displayGroupField3;
        private bool _displayGroupField4;
        private bool _displayGroupField5;
        private bool _displayGroupField6;
        private bool _displayGroupField7;
        private bool _displayGroupField8;

        private bool _displayOpenSchedules;
        private bool _showOnlyOpenSchedules;

        /// <summary>
        /// Row one's current pick and caption; rows two to eight use the matching pairs below.
        /// </summary>
        private GroupValue _selectedGroupItem1;
        private string _groupItem1Caption;
        private GroupValue _selectedGroupItem2;
        private string _groupItem2Caption;
        private GroupValue _selectedGroupItem3;
        private string _groupItem3Caption;
        private GroupValue _selectedGroupItem4;
        private string _groupItem4Caption;
        private GroupValue _selectedGroupItem5;
        private string _groupItem5Caption;
        private GroupValue _selectedGroupItem6;
        private string _groupItem6Caption;
        private GroupValue _selectedGroupItem7;
        private string _groupItem7Caption;
        private GroupValue _selectedGroupItem8;
        private string _groupItem8Caption;

        private bool _displayName = true;


        /// <summary>
        /// Row texts start empty, so their lGroup flags start false.
        /// </summary>
        private string _GroupText1 = "";
        private string _GroupText2 = "";
        private string _GroupText3 = "";
        private string _GroupText4 = "";
        private string _GroupText5 = "";
        private string _GroupText6 = "";
        private string _GroupText7 = "";
        private string _GroupText8 = "";

        private bool _lFirstName;
        private bool _lLastName;
        private bool _lStatus;
        private bool _lGroup1;
        private bool _lGroup2;
        private bool _lGroup3;
        private bool _lGroup4;
        private bool _lGroup5;
        private bool _lGroup6;
        private bool _lGroup7;
        private bool _lGroup8;
        /// <summary>
        /// One value code per row at index row minus one, written when rows are bound and when a
        /// value is picked.
        /// </summary>
        private String[] cGroup = new string[] { "", "", "", "", "", "", "", "" };

        /// <summary>
        /// Stay null until the getters create hidden placeholders or InitData assigns loaded pay
        /// types.
        /// </summary>
        private PayType _payType1;
        private PayType _payType2;
        private PayType _payType3;
        private PayType _payType4;

        private ExceptionType _Tardy;
        private ExceptionType _Absent;
        private ExceptionType _MissingPunch;
        private ExceptionType _Overtime;
        private ExceptionType _Earlyout;

        /// <summary>
        /// The constructor overwrites this default with the filter type it is given.
        /// </summary>
        private FilterType _filterType = FilterType.TIMESHEET;
		private bool _isIOS;
		private string _MenuTitle;
    }
    
 }
