/*
 * Copies up to twenty selected group values of a timesheet into numbered slot properties on the
 * view model and, for each slot filled, looks up that group's caption in the group list. The slots
 * are handled one after another in ascending order, each behind a presence check on the selected
 * list; when the check fails, that slot and its caption are not assigned. GetGroupValue works on a
 * different list, the current timesheet's group values, and returns the entry for one group number
 * or a new entry carrying only that number and a sequence of zero. Both methods catch every
 * exception and pass it to PostError instead of letting it reach the caller.
 */
using FenteRio.Data.Models.GroupModel;
using FenteRio.Data.Models.TimesheetModel;
using FenteRio.DataAccess;
using PortableResources.Resources;
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Plugin.Media.Abstractions;

namespace CommonUI.ViewModels
{
    public partial class EmployeeTimesheetDetailViewModel : BaseViewModel
    {
        /// <summary>
        /// Reads _selectedGroupValueList and _groupList, so it is meant to run after both are
        /// loaded, and writes only the SelectedGroupItemN and GroupItemNCaption properties. A null
        /// _groupList makes SingleOrDefault throw, which ends up in the catch below.
        /// </summary>
        private void InitGroupValueList()
        {
            // One try covers all twenty slots, so an exception in any slot skips every later slot,
            // while slots already filled keep their new values.
            try
            {
                // Slot 1 differs from the other slots: once the check passes, it takes the first
                // entry of the list by position rather than searching by group number. The caption
                // lookup then uses whatever group number that entry carries.
                if (FenteRio.DataAccess.Tools.GroupExisted(_selectedGroupValueList, 1))
                {
                    SelectedGroupItem1 = _selectedGroupValueList[0];
                    // SingleOrDefault returns null when no group matches, which leaves the caption
                    // unchanged. It throws when two groups share the number, and that ends the
                    // whole method in the catch.
                    var result = _groupList.SingleOrDefault(s => s.iGroupNumber == SelectedGroupItem1.iGroupNumber);
                    if (result != null)
                    {
                        GroupItem1Caption = result.cGroupCaption;
                    }
                }
                // Slots 2 to 20 follow one pattern: find the entry whose iGroupNumber equals the
                // slot number, store it, then copy the matching group's cGroupCaption into that
                // slot's caption.
                if (FenteRio.DataAccess.Tools.GroupExisted(_selectedGroupValueList, 2))
                {
                    // If the selected list holds two entries with the same number, SingleOrDefault
                    // throws and every remaining slot stays unset.
                    SelectedGroupItem2 = _selectedGroupValueList.SingleOrDefault(s => s.iGroupNumber == 2);
                    // Example: with selected entries numbered 2 and 7, and a group list that has
                    // group 7 but not group 2, slot 7 gets its entry and caption. Slot 2 gets its
                    // entry but keeps its previous caption, provided GroupExisted reports both
                    // numbers.
                    var result = _groupList.SingleOrDefault(s => s.iGroupNumber == SelectedGroupItem2.iGroupNumber);
                    if (result != null)
                    {
                        GroupItem2Caption = result.cGroupCaption;
                    }
                }
                if (FenteRio.DataAccess.Tools.GroupExisted(_selectedGroupValueList, 3))
                {
                    SelectedGroupItem3 = _selectedGroupValueList.SingleOrDefault(s => s.iGroupNumber == 3);
                    var result = _groupList.SingleOrDefault(s => s.iGroupNumber == SelectedGroupItem3.iGroupNumber);
                    if (result != null)
                    {
                        GroupItem3Caption = result.cGroupCaption;
                    }
                }
                if (FenteRio.DataAccess.Tools.GroupExisted(_selectedGroupValueList, 4))
                {
                    SelectedGroupItem4 = _selectedGroupValueList.SingleOrDefault(s => s.iGroupNumber == 4);
                    var result = _groupList.SingleOrDefault(s => s.iGroupNumber == SelectedGroupItem4.iGroupNumber);
                    if (result != null)
                    {
                        GroupItem4Caption = result.cGroupCaption;
                    }
                }
                if (FenteRio.DataAccess.Tools.GroupExisted(_selectedGroupValueList, 5))
                {
                    SelectedGroupItem5 = _selectedGroupValueList.SingleOrDefault(s => s.iGroupNumber == 5);
                    var result = _groupList.SingleOrDefault(s => s.iGroupNumber == SelectedGroupItem5.iGroupNumber);
                    if (result != null)
                    {
                        GroupItem5Caption = result.cGroupCaption;
                    }
                }
                if (FenteRio.DataAccess.Tools.GroupExisted(_selectedGroupValueList, 6))
                {
                    SelectedGroupItem6 = _selectedGroupValueList.SingleOrDefault(s => s.iGroupNumber == 6);
                    var result = _groupList.SingleOrDefault(s => s.iGroupNumber == SelectedGroupItem6.iGroupNumber);
                    if (result != null)
                    {
                        GroupItem6Caption = result.cGroupCaption;
                    }
                }
                if (FenteRio.DataAccess.Tools.GroupExisted(_selectedGroupValueList, 7))
                {
                    SelectedGroupItem7 = _selectedGroupValueList.SingleOrDefault(s => s.iGroupNumber == 7);
                    var result = _groupList.SingleOrDefault(s => s.iGroupNumber == SelectedGroupItem7.iGroupNumber);
                    if (result != null)
                    {
                        GroupItem7Caption = result.cGroupCaption;
                    }
                }
                if (FenteRio.DataAccess.Tools.GroupExisted(_selectedGroupValueList, 8))
                {
                    SelectedGroupItem8 = _selectedGroupValueList.SingleOrDefault(s => s.iGroupNumber == 8);
                    var result = _groupList.SingleOrDefault(s => s.iGroupNumber == SelectedGroupItem8.iGroupNumber);
                    if (result != null)
                    {
                        GroupItem8Caption = result.cGroupCaption;
                    }
                }
                if (FenteRio.DataAccess.Tools.GroupExisted(_selectedGroupValueList, 9))
                {
                    SelectedGroupItem9 = _selectedGroupValueList.SingleOrDefault(s => s.iGroupNumber == 9);
                    var result = _groupList.SingleOrDefault(s => s.iGroupNumber == SelectedGroupItem9.iGroupNumber);
                    if (result != null)
                    {
                        GroupItem9Caption = result.cGroupCaption;
                    }
                }
                if (FenteRio.DataAccess.Tools.GroupExisted(_selectedGroupValueList, 10))
                {
                    SelectedGroupItem10 = _selectedGroupValueList.SingleOrDefault(s => s.iGroupNumber == 10);
                    var result = _groupList.SingleOrDefault(s => s.iGroupNumber == SelectedGroupItem10.iGroupNumber);
                    if (result != null)
                    {
                        GroupItem10Caption = result.cGroupCaption;
                    }
                }
                if (FenteRio.DataAccess.Tools.GroupExisted(_selectedGroupValueList, 11))
                {
                    SelectedGroupItem11 = _selectedGroupValueList.SingleOrDefault(s => s.iGroupNumber == 11);
                    var result = _groupList.SingleOrDefault(s => s.iGroupNumber == SelectedGroupItem11.iGroupNumber);
                    if (result != null)
                    {
                        GroupItem11Caption = result.cGroupCaption;
                    }
                }
                if (FenteRio.DataAccess.Tools.GroupExisted(_selectedGroupValueList, 12))
                {
                    SelectedGroupItem12 = _selectedGroupValueList.SingleOrDefault(s => s.iGroupNumber == 12);
                    var result = _groupList.SingleOrDefault(s => s.iGroupNumber == SelectedGroupItem12.iGroupNumber);
                    if (result != null)
                    {
                        GroupItem12Caption = result.cGroupCaption;
                    }
                }
                if (FenteRio.DataAccess.Tools.GroupExisted(_selectedGroupValueList, 13))
                {
                    SelectedGroupItem13 = _selectedGroupValueList.SingleOrDefault(s => s.iGroupNumber == 13);
                    var result = _groupList.SingleOrDefault(s => s.iGroupNumber == SelectedGroupItem13.iGroupNumber);
                    if (result != null)
                    {
                        GroupItem13Caption = result.cGroupCaption;
                    }
                }
                if (FenteRio.DataAccess.Tools.GroupExisted(_selectedGroupValueList, 14))
                {
                    SelectedGroupItem14 = _selectedGroupValueList.SingleOrDefault(s => s.iGroupNumber == 14);
                    var result = _groupList.SingleOrDefault(s => s.iGroupNumber == SelectedGroupItem14.iGroupNumber);
                    if (result != null)
                    {
                        GroupItem14Caption = result.cGroupCaption;
                    }
                }
                if (FenteRio.DataAccess.Tools.GroupExisted(_selectedGroupValueList, 15))
                {
                    SelectedGroupItem15 = _selectedGroupValueList.SingleOrDefault(s => s.iGroupNumber == 15);
                    var result = _groupList.SingleOrDefault(s => s.iGroupNumber == SelectedGroupItem15.iGroupNumber);
                    if (result != null)
                    {
                        GroupItem15Caption = result.cGroupCaption;
                    }
                }
                if (FenteRio.DataAccess.Tools.GroupExisted(_selectedGroupValueList, 16))
                {
                    SelectedGroupItem16 = _selectedGroupValueList.SingleOrDefault(s => s.iGroupNumber == 16);
                    var result = _groupList.SingleOrDefault(s => s.iGroupNumber == SelectedGroupItem16.iGroupNumber);
                    if (result != null)
                    {
                        GroupItem16Caption = result.cGroupCaption;
                    }
                }
                if (FenteRio.DataAccess.Tools.GroupExisted(_selectedGroupValueList, 17))
                {
                    SelectedGroupItem17 = _selectedGroupValueList.SingleOrDefault(s => s.iGroupNumber == 17);
                    var result = _groupList.SingleOrDefault(s => s.iGroupNumber == SelectedGroupItem17.iGroupNumber);
                    if (result != null)
                    {
                        GroupItem17Caption = result.cGroupCaption;
                    }
                }
                if (FenteRio.DataAccess.Tools.GroupExisted(_selectedGroupValueList, 18))
                {
                    SelectedGroupItem18 = _selectedGroupValueList.SingleOrDefault(s => s.iGroupNumber == 18);
                    var result = _groupList.SingleOrDefault(s => s.iGroupNumber == SelectedGroupItem18.iGroupNumber);
                    if (result != null)
                    {
                        GroupItem18Caption = result.cGroupCaption;
                    }
                }
                if (FenteRio.DataAccess.Tools.GroupExisted(_selectedGroupValueList, 19))
                {
                    SelectedGroupItem19 = _selectedGroupValueList.SingleOrDefault(s => s.iGroupNumber == 19);
                    var result = _groupList.SingleOrDefault(s => s.iGroupNumber == SelectedGroupItem19.iGroupNumber);
                    if (result != null)
                    {
                        GroupItem19Caption = result.cGroupCaption;
                    }
                }
                // This is the twentieth and last slot; selected entries with group numbers above
                // 20 are never copied into any slot.
                if (FenteRio.DataAccess.Tools.GroupExisted(_selectedGroupValueList, 20))
                {
                    SelectedGroupItem20 = _selectedGroupValueList.SingleOrDefault(s => s.iGroupNumber == 20);
                    var result = _groupList.SingleOrDefault(s => s.iGroupNumber == SelectedGroupItem20.iGroupNumber);
                    if (result != null)
                    {
                        GroupItem20Caption = result.cGroupCaption;
                    }
                }
            }
            catch (Exception ex)
            {
                // The user sees the generic message first, and only then is the exception itself
                // handed to PostError.
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Looks up one group number in _currentTimesheetGroupValueList. The method never returns
        /// null and never adds the entry it builds to the list.
        /// </summary>
        private GroupValue GetGroupValue(int GroupNumber)
        {
            // The default object is created before the try, so every path, including the catch,
            // has an object to return.
            GroupValue GV = new GroupValue();
            try
            {
                bool IsExisted = false;
                // A null or empty list skips the search and goes straight to building a new entry.
                if (_currentTimesheetGroupValueList != null && _currentTimesheetGroupValueList.Count > 0)
                {
                    foreach (GroupValue value in _currentTimesheetGroupValueList)
                    {
                        // Matching is by iGroupNumber alone; iGroupValueSeq and any other field
                        // play no part in the choice.
                        if (value.iGroupNumber == GroupNumber)
                        {
                            GV = value;
                            // The first entry with the number wins, and any later entries with the
                            // same number are ignored.
                            IsExisted = true; break;
                        }
                    }
                }

                // Example: GroupNumber 4 with a list holding numbers 1 and 3 gives a new
                // GroupValue with iGroupNumber 4 and iGroupValueSeq 0. With a list that holds
                // number 4, the list's entry is returned with its fields untouched.
                if (!IsExisted)
                {
                    GV.iGroupNumber = GroupNumber;
                    GV.iGroupValueSeq = 0;
                }
            }
            catch (Exception ex)
            { PostError(ex); }
            // After a caught exception, the constructor's defaults are returned, because the
            // number and sequence are assigned only once the search finishes. Unlike
            // InitGroupValueList, no message is shown to the user here.
            return GV;
        }

    }
}
