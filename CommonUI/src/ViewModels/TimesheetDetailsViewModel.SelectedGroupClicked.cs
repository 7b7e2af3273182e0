/*
 * Handles a click on a group value and pushes that choice on to the other selected groups linked
 * to it. The clicked GroupValue first overwrites the matching entry in _selectedGroupValueList and
 * sets the SelectedGroupItem1 to SelectedGroupItem8 property for that entry's position. Cascade
 * linkage definitions are loaded into _cascadeGroupLinkageDefinition when first needed. While they
 * are present, each linked secondary group may take the value the server returns for the clicked
 * value, and the handler ends there. Only when those definitions are null does it fall back to
 * _groupLinkageDefinition, following a chain of primary-to-secondary links and filling each linked
 * group from filtered server values or from EmpHomeGrp. A failed server fetch shown through
 * DisplayError ends the handler, and any exception is reported by the catch block.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models;
using FenteRio.Data.Models.Base;
using FenteRio.Data.Models.GroupModel;
using FenteRio.Data.Models.WebApiModel;
using PortableResources.Resources;
using Xamarin.Forms;

namespace CommonUI.ViewModels
{
    public partial class TimesheetDetailsViewModel : BaseViewModel
    {
        /// <summary>
        /// Runs for the SelectedGroupClicked event, with sender carrying the clicked GroupValue.
        /// Because it is async void, no caller can await it or observe its exceptions. That makes
        /// the try/catch below the place where every failure, including one from an awaited call,
        /// is handled.
        /// </summary>
        private async void _grpViewModel_SelectedGroupClicked(object sender, System.EventArgs e)
        {
            // Everything sits inside one try so that an exception from any lookup, LINQ call or
            // server request turns into an error message instead of escaping the event handler.
            try
            {
				// item is null when sender is not a GroupValue. Later, in the linkage fallback, it
				// is reassigned to each linked value that gets set, so it always points at the
				// group the next link is followed from.
				var item = sender as GroupValue;
                // Keeps the reference to the value actually clicked, so the loop-end check in the
                // linkage fallback can tell whether any linked value has replaced item.
                var itemCheckDup = sender as GroupValue;
				// SingleOrDefault expects at most one selected entry per group number; two entries
				// with the same number throw InvalidOperationException, which the catch reports.
				// find is null when the clicked group is not among the selected groups, and then
				// the cascade loop below skips every definition.
				var find = _selectedGroupValueList.SingleOrDefault(s => s.iGroupNumber == item.iGroupNumber);
				if (find != null)
				{
					// The clicked sequence and value are copied onto the existing entry instead of
					// swapping the object, so the list keeps the same entries in the same order
					// for the position lookups that follow.
					find.iGroupValueSeq = item.iGroupValueSeq;
					find.cGroupValue = item.cGroupValue;
					// The entry's position picks the bound slot: index 0 sets SelectedGroupItem1
					// and so on up to index 7 for SelectedGroupItem8. An entry at index 8 or
					// beyond is updated in the list but matches no case, so no slot property
					// changes.
					switch (_selectedGroupValueList.IndexOf(find))
					{
						case 0: SelectedGroupItem1 = item; break;
						case 1: SelectedGroupItem2 = item; break;
						case 2: SelectedGroupItem3 = item; break;
						case 3: SelectedGroupItem4 = item; break;
						case 4: SelectedGroupItem5 = item; break;
						case 5: SelectedGroupItem6 = item; break;
						case 6: SelectedGroupItem7 = item; break;
						case 7: SelectedGroupItem8 = item; break;
					}
				}

				// Definitions are requested only while the field is null. A successful load is
				// reused on later clicks, and a failed load leaves the field null so the next
				// click asks again.
				if (_cascadeGroupLinkageDefinition == null)
                {
                    // IsBusy is raised just around this request and cleared once the await
                    // returns, whatever the error code.
                    IsBusy = true;
                    var result = await App.Context.GetCascadeGroupLinkages<GroupLinkage>();
                    IsBusy = false;
                    // Only an OK result stores the list. Any other code leaves the field null,
                    // which sends this click to the group-linkage fallback in the else branch
                    // below.
                    if (result._errorCode == ErrorCodes.OK)
                    {
                        _cascadeGroupLinkageDefinition = result.DataList;
                    }
                    else
                    {
                        _cascadeGroupLinkageDefinition = null;
                    }
                }

                // With definitions present only the cascade path runs; the linkage fallback is
                // reached only when they are null, so a click never goes through both paths.
                if (_cascadeGroupLinkageDefinition != null)
                {
                    // Gathers at most one new value per matching definition; they are written back
                    // to the entries and slots only after every definition has been checked.
                    var SelectedGroupList = new List<GroupValue>();
                    // The group numbers of all selected entries are joined into one
                    // comma-separated string, e.g. groups 2, 5 and 7 give "2,5,7".
                    string SelectedGroupNums = "";
                    if (_selectedGroupValueList != null)
                    {
                        foreach (GroupValue grp in _selectedGroupValueList)
                        {
                            SelectedGroupNums += (SelectedGroupNums == "" ? "" : ",") + grp.iGroupNumber;
                        }
                    }
                    // Splitting gives text tokens that are compared with each definition's
                    // secondary number as text. With no selected entries the only token is empty,
                    // which no number's text equals, so no definition passes the filter.
                    var GrpsFilterArr = SelectedGroupNums.Split(',');
                    // Keeps only definitions whose secondary group is currently selected, e.g.
                    // with tokens 2, 5 and 7 a definition with secondary 5 stays and one with
                    // secondary 9 is dropped.
                    var filteredDef = _cascadeGroupLinkageDefinition.Where(x => GrpsFilterArr.Contains(x.iSecondaryGroupNumber.ToString().Trim())).ToList();
                    foreach (var item2 in filteredDef)
                    {
                        // Only definitions whose primary group is the clicked group act. find's
                        // group number equals item's because find was located by it, and a null
                        // find skips every definition.
                        if (find != null && item2.iPrimaryGroupNumber == find.iGroupNumber)
                        {
                            // The secondary group number is used both to ask for the cascade value
                            // and to load and match that group's values.
                            var cascadeGroupIndex = item2.iSecondaryGroupNumber;
                            ObservableCollection<GroupValue> filteredGroupValueList = null;
                            string secGroupValue = "";
                            // Asks the server which secondary value belongs with the clicked
                            // value, passing the primary group number, the trimmed clicked value
                            // and the secondary group number. A non-OK result leaves secGroupValue
                            // empty, so this definition adds nothing and no error is shown.
                            var secGroupValueResult = await App.Context.GetCascadingGroupValue<string>(item2.iPrimaryGroupNumber, item.cGroupValue.Trim(), cascadeGroupIndex);
                            if (secGroupValueResult._errorCode == ErrorCodes.OK)
                            {
                                secGroupValue = secGroupValueResult.Data;
                            }
                            // A null or blank answer means there is no cascade value for this
                            // secondary group, so its values are not fetched.
                            if (secGroupValue != null && secGroupValue.Trim() != "")
                            {
                                IsBusy = true;
                                // Loads the secondary group's values with both sequence arguments
                                // zero. The second argument is true only for a profile other than
                                // Supervisor while CheckNetworkConnection reports a connection;
                                // the same expression is passed on every fetch in this handler.
                                var resultGrp = await App.Context.GetCurrentGroupValues<GroupValue>(cascadeGroupIndex, App.Context.CurrentProfileType != ProfileType.Supervisor && CheckNetworkConnection(), 0, 0, false, false, 0);
                                if (resultGrp._errorCode == ErrorCodes.OK)
                                {
                                    filteredGroupValueList = resultGrp.DataList;
                                }
                                else
                                {
                                    // On failure the error is shown and the whole handler returns.
                                    // The entry and slot already updated from the clicked value
                                    // stay as they are, and cascade values gathered from earlier
                                    // definitions are not applied.
                                    filteredGroupValueList = new ObservableCollection<GroupValue>();
                                    DisplayError(resultGrp._errorCode);
                                    IsBusy = false;
									return;
                                }
                                // Builds a new ObservableCollection from the returned items before
                                // filtering.
                                filteredGroupValueList = new ObservableCollection<GroupValue>(filteredGroupValueList);
                                IsBusy = false;
                                // The match is exact and case-sensitive on both the group number
                                // and the trimmed server value, e.g. an answer of " B12 " matches
                                // a stored "B12" but not "b12". Only the first match is kept.
                                var secGroups = filteredGroupValueList.Where(x => x.iGroupNumber == cascadeGroupIndex && x.cGroupValue == secGroupValue.Trim()).ToList();
                                if (secGroups.Count > 0)
                                {
                                    SelectedGroupList.Add(secGroups[0]);
                                }
                            }
                        }
                    }
                    // When nothing was gathered the clicked value has no cascade effect, and the
                    // handler reaches its end without running the linkage fallback.
                    if (SelectedGroupList.Count > 0)
                    {
						if (_selectedGroupValueList != null)
						{
							//loop thru the selected items and see which is matched from the cascade def list
							int resetGroupCount = 0;
							// resetGroupCount tracks each entry's position, so a match at index 2
							// sets SelectedGroupItem3, the same index-to-slot mapping used for the
							// clicked value.
							foreach (var GrpsItem in _selectedGroupValueList)
							{
								// SingleOrDefault throws if two definitions produced values for
								// the same group number; the catch reports that as an unexpected
								// error.
								var newGroup = SelectedGroupList.SingleOrDefault(s => s.iGroupNumber == GrpsItem.iGroupNumber);
								if (newGroup != null)
								{
									// As with the clicked value, the cascade value is copied onto
									// the existing entry, and only then is the slot property for
									// its position set.
									GrpsItem.iGroupValueSeq = newGroup.iGroupValueSeq;
									GrpsItem.cGroupValue = newGroup.cGroupValue;
									// Indexes 0 to 7 map to SelectedGroupItem1 to
									// SelectedGroupItem8; an entry at index 8 or later has its
									// fields updated but no slot set.
									switch (resetGroupCount)
									{
										case 0: SelectedGroupItem1 = newGroup; break;
										case 1: SelectedGroupItem2 = newGroup; break;
										case 2: SelectedGroupItem3 = newGroup; break;
										case 3: SelectedGroupItem4 = newGroup; break;
										case 4: SelectedGroupItem5 = newGroup; break;
										case 5: SelectedGroupItem6 = newGroup; break;
										case 6: SelectedGroupItem7 = newGroup; break;
										case 7: SelectedGroupItem8 = newGroup; break;
									}
								}
								// Incremented for every entry, matched or not, so the counter
								// always equals the current entry's index.
								resetGroupCount++;
							}
						}
						SelectedGroupList = new List<GroupValue>();
                        // Ends the click once the cascade values are applied; nothing further runs
                        // for this path.
                        return;
					}
                }
                else
                {
                    // This fallback runs only when the cascade definitions could not be loaded.
                    var linkageFilter = false;
                    var employeeFilter = false;
                    // The active profile's nEnabledGroupLinkageType chooses the mode: 1 sets
                    // linkageFilter and 2 sets employeeFilter. A null setting, any other number,
                    // or a profile type other than Employee or User leaves both false.
                    if (App.Context.CurrentProfileType == ProfileType.Employee)
                    {
                        if (App.Context.Profile.Employee.nEnabledGroupLinkageType.HasValue && App.Context.Profile.Employee.nEnabledGroupLinkageType == 1) linkageFilter = true;
                        if (App.Context.Profile.Employee.nEnabledGroupLinkageType.HasValue && App.Context.Profile.Employee.nEnabledGroupLinkageType == 2) employeeFilter = true;
                    }
                    else if (App.Context.CurrentProfileType == ProfileType.User)
                    {
                        if (App.Context.Profile.User.nEnabledGroupLinkageType.HasValue && App.Context.Profile.User.nEnabledGroupLinkageType == 1) linkageFilter = true;
                        if (App.Context.Profile.User.nEnabledGroupLinkageType.HasValue && App.Context.Profile.User.nEnabledGroupLinkageType == 2) employeeFilter = true;
                    }
                    // Only linkageFilter leads to further work. Without it, or with no selected
                    // list, the click ends after the clicked value has been stored.
                    if (linkageFilter && _selectedGroupValueList != null)
                    {
                        // GroupCheck only counts passes; it is not used as a position.
                        int GroupCheck = 0;
                        // Each pass follows one link from the current item's group to its
                        // secondary group. The number of passes is capped at the number of
                        // selected groups, so a chain such as group 1 to 3 to 6 can be followed to
                        // its end but never loops forever.
                        for (; GroupCheck < (_selectedGroupValueList.Count); GroupCheck++)
                        {
                            // Finds the links whose primary is the current item's group; only the
                            // first one is used below. After a pass sets a linked value, item
                            // points at that value, so the next pass starts from the linked group.
                            var SecGroupNum = _groupLinkageDefinition.Where(x => x.iPrimaryGroupNumber == item.iGroupNumber)?.ToList();

                            if (SecGroupNum == null)
                            {
                                break;
                            }

                            // A pass changes nothing when the group has no link or its first link
                            // names secondary group zero. The check at the loop's end then decides
                            // whether to stop.
                            if (SecGroupNum.Count > 0 && SecGroupNum[0].iSecondaryGroupNumber != 0)
                            {
                                ObservableCollection<GroupValue> filteredGroupValueList = null;
                                // Requests the secondary group's values narrowed by the current
                                // item's group number and sequence. Unlike the other fetches, a
                                // non-OK result here is not shown and simply skips the rest of the
                                // pass.
                                var result = await App.Context.GetCurrentGroupValues<GroupValue>(SecGroupNum[0].iSecondaryGroupNumber, App.Context.CurrentProfileType != ProfileType.Supervisor && CheckNetworkConnection(), item.iGroupNumber, item.iGroupValueSeq, false, false, 0);
                                if (result._errorCode == ErrorCodes.OK)
                                {
                                    filteredGroupValueList = result.DataList;
                                    filteredGroupValueList = new ObservableCollection<GroupValue>(filteredGroupValueList);
                                    IsBusy = false;
                                    // The selected entry for the secondary group is the one that
                                    // may be refilled. If that group is not selected, this pass
                                    // changes nothing.
                                    var findSecondGrp = _selectedGroupValueList.SingleOrDefault(s => s.iGroupNumber == SecGroupNum[0].iSecondaryGroupNumber);
                                    if (findSecondGrp != null)
                                    {
                                        // Set when the secondary entry has to be refilled from the
                                        // filtered list or from the employee's home value.
                                        var findEmptyValFrmDef = false;
                                        // An entry with sequence zero or a null value counts as
                                        // empty and is always refilled. A filled entry is refilled
                                        // only when its value is missing from the filtered list
                                        // and EmpHomeGrp holds a different sequence for that
                                        // group.
                                        if (findSecondGrp.iGroupValueSeq != 0 && findSecondGrp.cGroupValue != null)
                                        {
                                            // The comparison upper-cases and trims both sides, so
                                            // "ab1 " and "AB1" count as the same value.
                                            if (filteredGroupValueList.Where(x => x.cGroupValue.ToUpper().Trim() == findSecondGrp.cGroupValue.ToUpper().Trim()).ToList().Count < 1)
                                            {
                                                if (EmpHomeGrp != null)
                                                {
                                                    var EmployeeGroupTuple = EmpHomeGrp.Where(x => x.iGroupNumber == findSecondGrp.iGroupNumber).FirstOrDefault();
                                                    // E.g. a current value absent from the filtered list
                                                    // with a home sequence of 4 against a current
                                                    // sequence of 9 is refilled. With a home sequence of
                                                    // 9, or no home entry at all, the entry keeps its
                                                    // value.
                                                    if (EmployeeGroupTuple != null && EmployeeGroupTuple.iGroupValueSeq != findSecondGrp.iGroupValueSeq)
                                                    {
                                                        findEmptyValFrmDef = true;
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            findEmptyValFrmDef = true;
                                        }
                                        // When no refill is needed the pass ends here with item
                                        // unchanged, which stops the loop if item is still the
                                        // clicked value.
                                        if (findEmptyValFrmDef)
                                        {
                                            // Rebuilds the comma list of selected group numbers in
                                            // list order, so a token's place in the list equals
                                            // its entry's index.
                                            string SelectedGroupNums = "";
                                            if (_selectedGroupValueList != null)
                                            {
                                                foreach (GroupValue grp in _selectedGroupValueList)
                                                {
                                                    SelectedGroupNums += (SelectedGroupNums == "" ? "" : ",") + grp.iGroupNumber;
                                                }
                                            }
                                            // Each token is parsed back to a number and compared
                                            // with the secondary group number to find its
                                            // position.
                                            var GrpsFilterArr = SelectedGroupNums.Split(',');
                                            int CheckCount = 0;
                                            // CheckCount counts the tokens before the match, and
                                            // the break after the switch leaves the loop before
                                            // incrementing. So for "2,5,7" and secondary group 5
                                            // the switch sees 1 and fills SelectedGroupItem2.
                                            foreach (var grpStrNum in GrpsFilterArr)
                                            {
                                                int grpNum = 0;
                                                // Tokens come from integers, so parsing fails only
                                                // for an empty token.
                                                if (int.TryParse(grpStrNum, out grpNum))
                                                {
                                                    if (grpNum == SecGroupNum[0].iSecondaryGroupNumber)
                                                    {
                                                        // Each case runs the same steps for one slot,
                                                        // position 0 for SelectedGroupItem1 through position
                                                        // 7 for SelectedGroupItem8. A position of 8 or more
                                                        // matches no case, and nothing is set.
                                                        switch (CheckCount)
                                                        {
                                                            case 0:
																// An empty filtered list means the link offered no
																// value, so the employee's home value for this group
																// is used if EmpHomeGrp has one. Without a home
																// entry the slot is left alone.
																if (filteredGroupValueList.Count < 1)
																{
																	if (EmpHomeGrp != null)
																	{
																		var EmpHomeGrpNum = EmpHomeGrp.Where(x => x.iGroupNumber == grpNum).FirstOrDefault();
																		if (EmpHomeGrpNum != null)
																		{
																			// Fetches the group's whole value list, with zero
																			// group and sequence arguments and the fifth
																			// argument true, so that the home sequence can be
																			// looked up in it.
																			var value = await App.Context.GetCurrentGroupValues<GroupValue>(grpNum, App.Context.CurrentProfileType != ProfileType.Supervisor && CheckNetworkConnection(), 0, 0, true, false, 0);
																			if (value._errorCode == ErrorCodes.OK)
																			{
																				filteredGroupValueList = value.DataList;
																			}
																			else
																			{
																				// A failed fetch is shown and ends the handler.
																				// Slots set earlier in this click stay as they are,
																				// and IsBusy is not changed here.
																				filteredGroupValueList = new ObservableCollection<GroupValue>();
																				DisplayError(value._errorCode);
																				return;
																			}
																			// Matches by sequence number only. If the home
																			// sequence is not in the fetched list, neither the
																			// slot nor item changes, and the loop-end check may
																			// stop the chain.
																			var fillterVarl = filteredGroupValueList.Where(x => x.iGroupValueSeq == EmpHomeGrpNum.iGroupValueSeq).ToList();
																			if (fillterVarl.Count > 0)
																			{
																				// Only the slot property is assigned here.
																				SelectedGroupItem1 = fillterVarl[0];
																				// Reassigning item makes the next pass follow links
																				// from this group and tells the loop-end check that
																				// a value was set.
																				item = SelectedGroupItem1;
																			}
																		}
																	}
																}
																else if (filteredGroupValueList[0].isGroupLinkageFiltered)
																{
																	// A non-empty filtered list fills the slot only when
																	// its first value has isGroupLinkageFiltered set;
																	// otherwise the entry keeps its current value and
																	// item is not changed.
																	SelectedGroupItem1 = filteredGroupValueList[0];
																	item = SelectedGroupItem1;
																}
																// Leaves the switch; the outer break then stops the
																// token scan.
																break;
                                                            // Position 1 follows the same home-value and
                                                            // isGroupLinkageFiltered rules, writing to
                                                            // SelectedGroupItem2.
                                                            case 1:
                                                                if (filteredGroupValueList.Count < 1)
                                                                {
                                                                    if (EmpHomeGrp != null)
                                                                    {
                                                                        var EmpHomeGrpNum = EmpHomeGrp.Where(x => x.iGroupNumber == grpNum).FirstOrDefault();
                                                                        if (EmpHomeGrpNum != null)
                                                                        {
                                                                            var value = await App.Context.GetCurrentGroupValues<GroupValue>(grpNum, App.Context.CurrentProfileType != ProfileType.Supervisor && CheckNetworkConnection(), 0, 0, true, false, 0);

                                                                            if (value._errorCode == ErrorCodes.OK)
                                                                            {
                                                                                filteredGroupValueList = value.DataList;
                                                                            }
                                                                            else
                                                                            {
                                                                                filteredGroupValueList = new ObservableCollection<GroupValue>();
                                                                                DisplayError(value._errorCode);
                                                                                // As in every case, a failed fetch shows the error
                                                                                // and ends the whole handler.
                                                                                return;
                                                                            }
                                                                            var fillterVarl = filteredGroupValueList.Where(x => x.iGroupValueSeq == EmpHomeGrpNum.iGroupValueSeq).ToList();
                                                                            if (fillterVarl.Count > 0)
                                                                            {
                                                                                SelectedGroupItem2 = fillterVarl[0];
                                                                                item = SelectedGroupItem2;
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                                else if (filteredGroupValueList[0].isGroupLinkageFiltered)
                                                                {
                                                                    SelectedGroupItem2 = filteredGroupValueList[0];
                                                                    item = SelectedGroupItem2;
                                                                }
                                                                break;
                                                            // Position 2 follows the same rules, writing to
                                                            // SelectedGroupItem3.
                                                            case 2:
                                                                if (filteredGroupValueList.Count < 1)
                                                                {
                                                                    if (EmpHomeGrp != null)
                                                                    {
                                                                        var EmpHomeGrpNum = EmpHomeGrp.Where(x => x.iGroupNumber == grpNum).FirstOrDefault();
                                                                        if (EmpHomeGrpNum != null)
                                                                        {
                                                                            var value = await App.Context.GetCurrentGroupValues<GroupValue>(grpNum, App.Context.CurrentProfileType != ProfileType.Supervisor && CheckNetworkConnection(), 0, 0, true, false, 0);

                                                                            if (value._errorCode == ErrorCodes.OK)
                                                                            {
                                                                                filteredGroupValueList = value.DataList;
                                                                            }
                                                                            else
                                                                            {
                                                                                filteredGroupValueList = new ObservableCollection<GroupValue>();
                                                                                DisplayError(value._errorCode);
                                                                                return;
                                                                            }
                                                                            var fillterVarl = filteredGroupValueList.Where(x => x.iGroupValueSeq == EmpHomeGrpNum.iGroupValueSeq).ToList();
                                                                            if (fillterVarl.Count > 0)
                                                                            {
                                                                                SelectedGroupItem3 = fillterVarl[0];
                                                                                item = SelectedGroupItem3;
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                                else if (filteredGroupValueList[0].isGroupLinkageFiltered)
                                                                {
                                                                    SelectedGroupItem3 = filteredGroupValueList[0];
                                                                    item = SelectedGroupItem3;
                                                                }
                                                                break;
                                                            // Position 3 follows the same rules, writing to
                                                            // SelectedGroupItem4.
                                                            case 3:
                                                                if (filteredGroupValueList.Count < 1)
                                                                {
                                                                    if (EmpHomeGrp != null)
                                                                    {
                                                                        var EmpHomeGrpNum = EmpHomeGrp.Where(x => x.iGroupNumber == grpNum).FirstOrDefault();
                                                                        if (EmpHomeGrpNum != null)
                                                                        {
                                                                            var value = await App.Context.GetCurrentGroupValues<GroupValue>(grpNum, App.Context.CurrentProfileType != ProfileType.Supervisor && CheckNetworkConnection(), 0, 0, true, false, 0);

                                                                            if (value._errorCode == ErrorCodes.OK)
                                                                            {
                                                                                filteredGroupValueList = value.DataList;
                                                                            }
                                                                            else
                                                                            {
                                                                                filteredGroupValueList = new ObservableCollection<GroupValue>();
                                                                                DisplayError(value._errorCode);
                                                                                return;
                                                                            }
                                                                            var fillterVarl = filteredGroupValueList.Where(x => x.iGroupValueSeq == EmpHomeGrpNum.iGroupValueSeq).ToList();
                                                                            if (fillterVarl.Count > 0)
                                                                            {
                                                                                SelectedGroupItem4 = fillterVarl[0];
                                                                                item = SelectedGroupItem4;
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                                else if (filteredGroupValueList[0].isGroupLinkageFiltered)
                                                                {
                                                                    SelectedGroupItem4 = filteredGroupValueList[0];
                                                                    item = SelectedGroupItem4;
                                                                }
                                                                break;
                                                            // Position 4 follows the same rules, writing to
                                                            // SelectedGroupItem5.
                                                            case 4:
                                                                if (filteredGroupValueList.Count < 1)
                                                                {
                                                                    if (EmpHomeGrp != null)
                                                                    {
                                                                        var EmpHomeGrpNum = EmpHomeGrp.Where(x => x.iGroupNumber == grpNum).FirstOrDefault();
                                                                        if (EmpHomeGrpNum != null)
                                                                        {
                                                                            var value = await App.Context.GetCurrentGroupValues<GroupValue>(grpNum, App.Context.CurrentProfileType != ProfileType.Supervisor && CheckNetworkConnection(), 0, 0, true, false, 0);

                                                                            if (value._errorCode == ErrorCodes.OK)
                                                                            {
                                                                                filteredGroupValueList = value.DataList;
                                                                            }
                                                                            else
                                                                            {
                                                                                filteredGroupValueList = new ObservableCollection<GroupValue>();
                                                                                DisplayError(value._errorCode);
                                                                                return;
                                                                            }
                                                                            var fillterVarl = filteredGroupValueList.Where(x => x.iGroupValueSeq == EmpHomeGrpNum.iGroupValueSeq).ToList();
                                                                            if (fillterVarl.Count > 0)
                                                                            {
                                                                                SelectedGroupItem5 = fillterVarl[0];
                                                                                item = SelectedGroupItem5;
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                                else if (filteredGroupValueList[0].isGroupLinkageFiltered)
                                                                {
                                                                    SelectedGroupItem5 = filteredGroupValueList[0];
                                                                    item = SelectedGroupItem5;
                                                                }
                                                                break;
                                                            // Position 5 follows the same rules, writing to
                                                            // SelectedGroupItem6.
                                                            case 5:
                                                                if (filteredGroupValueList.Count < 1)
                                                                {
                                                                    if (EmpHomeGrp != null)
                                                                    {
                                                                        var EmpHomeGrpNum = EmpHomeGrp.Where(x => x.iGroupNumber == grpNum).FirstOrDefault();
                                                                        if (EmpHomeGrpNum != null)
                                                                        {
                                                                            var value = await App.Context.GetCurrentGroupValues<GroupValue>(grpNum, App.Context.CurrentProfileType != ProfileType.Supervisor && CheckNetworkConnection(), 0, 0, true, false, 0);

                                                                            if (value._errorCode == ErrorCodes.OK)
                                                                            {
                                                                                filteredGroupValueList = value.DataList;
                                                                            }
                                                                            else
                                                                            {
                                                                                filteredGroupValueList = new ObservableCollection<GroupValue>();
                                                                                DisplayError(value._errorCode);
                                                                                return;
                                                                            }
                                                                            var fillterVarl = filteredGroupValueList.Where(x => x.iGroupValueSeq == EmpHomeGrpNum.iGroupValueSeq).ToList();
                                                                            if (fillterVarl.Count > 0)
                                                                            {
                                                                                SelectedGroupItem6 = fillterVarl[0];
                                                                                item = SelectedGroupItem6;
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                                else if (filteredGroupValueList[0].isGroupLinkageFiltered)
                                                                {
                                                                    SelectedGroupItem6 = filteredGroupValueList[0];
                                                                    item = SelectedGroupItem6;
                                                                }
                                                                break;
                                                            // Position 6 follows the same rules, writing to
                                                            // SelectedGroupItem7.
                                                            case 6:
                                                                if (filteredGroupValueList.Count < 1)
                                                                {
                                                                    if (EmpHomeGrp != null)
                                                                    {
                                                                        var EmpHomeGrpNum = EmpHomeGrp.Where(x => x.iGroupNumber == grpNum).FirstOrDefault();
                                                                        if (EmpHomeGrpNum != null)
                                                                        {
                                                                            var value = await App.Context.GetCurrentGroupValues<GroupValue>(grpNum, App.Context.CurrentProfileType != ProfileType.Supervisor && CheckNetworkConnection(), 0, 0, true, false, 0);
                                                                            if (value._errorCode == ErrorCodes.OK)
                                                                            {
                                                                                filteredGroupValueList = value.DataList;
                                                                            }
                                                                            else
                                                                            {
                                                                                filteredGroupValueList = new ObservableCollection<GroupValue>();
                                                                                DisplayError(value._errorCode);
                                                                                return;
                                                                            }
                                                                            var fillterVarl = filteredGroupValueList.Where(x => x.iGroupValueSeq == EmpHomeGrpNum.iGroupValueSeq).ToList();
                                                                            if (fillterVarl.Count > 0)
                                                                            {
                                                                                SelectedGroupItem7 = fillterVarl[0];
                                                                                item = SelectedGroupItem7;
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                                else if (filteredGroupValueList[0].isGroupLinkageFiltered)
                                                                {
                                                                    SelectedGroupItem7 = filteredGroupValueList[0];
                                                                    item = SelectedGroupItem7;
                                                                }
                                                                break;
                                                            // Position 7 is the last slot and writes to
                                                            // SelectedGroupItem8; no case exists for later
                                                            // positions.
                                                            case 7:
                                                                if (filteredGroupValueList.Count < 1)
                                                                {
                                                                    if (EmpHomeGrp != null)
                                                                    {
                                                                        var EmpHomeGrpNum = EmpHomeGrp.Where(x => x.iGroupNumber == grpNum).FirstOrDefault();
                                                                        if (EmpHomeGrpNum != null)
                                                                        {
                                                                            var value = await App.Context.GetCurrentGroupValues<GroupValue>(grpNum, App.Context.CurrentProfileType != ProfileType.Supervisor && CheckNetworkConnection(), 0, 0, true, false, 0);

                                                                            if (value._errorCode == ErrorCodes.OK)
                                                                            {
                                                                                filteredGroupValueList = value.DataList;
                                                                            }
                                                                            else
                                                                            {
                                                                                filteredGroupValueList = new ObservableCollection<GroupValue>();
                                                                                DisplayError(value._errorCode);
                                                                                return;
                                                                            }
                                                                            var fillterVarl = filteredGroupValueList.Where(x => x.iGroupValueSeq == EmpHomeGrpNum.iGroupValueSeq).ToList();
                                                                            if (fillterVarl.Count > 0)
                                                                            {
                                                                                SelectedGroupItem8 = fillterVarl[0];
                                                                                item = SelectedGroupItem8;
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                                else if (filteredGroupValueList[0].isGroupLinkageFiltered)
                                                                {
                                                                    SelectedGroupItem8 = filteredGroupValueList[0];
                                                                    item = SelectedGroupItem8;
                                                                }
                                                                break;
														}
                                                        // Stops scanning tokens once the secondary group's
                                                        // position has been handled, whether or not a value
                                                        // was set.
                                                        break;
                                                    }
                                                }
                                                // Reached only for tokens that did not match, so
                                                // CheckCount stays equal to the index of the token
                                                // being compared.
                                                CheckCount++;
                                            }
                                        }
                                    }
                                }
                            }
                            // itemCheckDup still holds the clicked value, so the loop stops as
                            // soon as a pass ends with item not replaced. Once any pass has
                            // replaced item this test stays false, and the loop runs until
                            // GroupCheck reaches the count of selected groups, each pass starting
                            // again from the last value set.
                            if (itemCheckDup == item)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every exception raised in the handler, including one from an awaited server call
                // or a SingleOrDefault that finds duplicates, ends here. The user sees the generic
                // UnexpectedErrorMsg and the exception is passed to PostError.
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }
    }
}
