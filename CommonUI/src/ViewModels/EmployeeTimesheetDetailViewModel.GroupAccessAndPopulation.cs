/*
 * Decides which of the twenty group slots on a timesheet detail are marked unauthorized and fills
 * those slots from the timesheet's group values. PopulateGroupValue copies the detail object's
 * group values into _selectedGroupValueList and routes each one, by its group number, into the
 * matching SelectedGroupItem property, fetching captions through GetGroupCaption only on the
 * initial load. CheckGroupAccess walks a selected group list and tests each entry with
 * HasAccessToGroup against the detail object's accessible group list. If any slot is unauthorized,
 * it calls SetGroupEditability to mark every slot and switches the view into partial-edit mode.
 * The twenty UnauthorizedGroupItem flags are shared state: SetGroupEditability and
 * CheckGroupAccess both write them, and CheckGroupAccess reads all twenty at its end.
 */
using static FenteRio.DataAccess.Tools;
using System;
using System.Collections.ObjectModel;
using System.Dynamic;
using System.Linq;
using FenteRio.Data.Models.GroupModel;
using PortableResources.Resources;

namespace CommonUI.ViewModels;

public partial class EmployeeTimesheetDetailViewModel : BaseViewModel
{
    /// <summary>
    /// Sets the per-slot unauthorized flags from the given list and, as a side effect, may clear
    /// AllowDelete and set AllowPartialEdit, UnauthorizedPaycode and the In/Out text colors. The
    /// flags are written as the loop goes and read together afterwards, so their final values
    /// depend on both passes.
    /// </summary>
    void CheckGroupAccess( ObservableCollection<FenteRio.Data.Models.Base.GroupModel.GroupValue> pSelectedGroupValueList )
    {
        // When editing is not allowed at all, every slot is flagged unauthorized and no per-group
        // check runs, so AllowDelete and the partial-edit settings below are left untouched in
        // this case.
        if ( !AllowEdit )
        {
            SetGroupEditability( true );
            return;
        }

        // The index is one-based so it matches the slot numbers in the case labels. The slot is
        // chosen by the entry's position in the list, not by its iGroupNumber; entry three sets
        // UnauthorizedGroupItem3 whatever group it holds. Entries past the twentieth match no case
        // and are ignored. Slots beyond the list's count are not written here and keep their
        // previous values into the combined check below.
        for ( int i = 1; i <= pSelectedGroupValueList.Count; i++ )
        {
            FenteRio.Data.Models.Base.GroupModel.GroupValue Obj = pSelectedGroupValueList[ i - 1 ];
            switch ( i )
            {
                case 1:
                    // The flag is the negation of the access test. For example, with an accessible
                    // list of {1, 3}, an entry whose iGroupNumber is 2 gives HasAccessToGroup
                    // false, so the flag becomes true.
                    UnauthorizedGroupItem1 = !HasAccessToGroup( Obj.iGroupNumber );
                    if ( UnauthorizedGroupItem1 )
                    {
                        // AllowDelete is only ever cleared in this method, never set back to true.
                        // One unauthorized entry anywhere in the list therefore disables deletion
                        // for the whole record until other code resets it.
                        AllowDelete = false;
                    }
                    break;
                case 2:
                    UnauthorizedGroupItem2 = !HasAccessToGroup( Obj.iGroupNumber );
                    if ( UnauthorizedGroupItem2 )
                    {
                        AllowDelete = false;
                    }
                    break;
                case 3:
                    UnauthorizedGroupItem3 = !HasAccessToGroup( Obj.iGroupNumber );
                    if ( UnauthorizedGroupItem3 )
                    {
                        AllowDelete = false;
                    }
                    break;
                case 4:
                    UnauthorizedGroupItem4 = !HasAccessToGroup( Obj.iGroupNumber );
                    if ( UnauthorizedGroupItem4 )
                    {
                        AllowDelete = false;
                    }
                    break;
                case 5:
                    UnauthorizedGroupItem5 = !HasAccessToGroup( Obj.iGroupNumber );
                    if ( UnauthorizedGroupItem5 )
                    {
                        AllowDelete = false;
                    }
                    break;
                case 6:
                    UnauthorizedGroupItem6 = !HasAccessToGroup( Obj.iGroupNumber );
                    if ( UnauthorizedGroupItem6 )
                    {
                        AllowDelete = false;
                    }
                    break;
                case 7:
                    UnauthorizedGroupItem7 = !HasAccessToGroup( Obj.iGroupNumber );
                    if ( UnauthorizedGroupItem7 )
                    {
                        AllowDelete = false;
                    }
                    break;
                case 8:
                    UnauthorizedGroupItem8 = !HasAccessToGroup( Obj.iGroupNumber );
                    if ( UnauthorizedGroupItem8 )
                    {
                        AllowDelete = false;
                    }
                    break;
                case 9:
                    UnauthorizedGroupItem9 = !HasAccessToGroup( Obj.iGroupNumber );
                    if ( UnauthorizedGroupItem9 )
                    {
                        AllowDelete = false;
                    }
                    break;
                case 10:
                    UnauthorizedGroupItem10 = !HasAccessToGroup( Obj.iGroupNumber );
                    if ( UnauthorizedGroupItem10 )
                    {
                        AllowDelete = false;
                    }
                    break;
                case 11:
                    UnauthorizedGroupItem11 = !HasAccessToGroup( Obj.iGroupNumber );
                    if ( UnauthorizedGroupItem11 )
                    {
                        AllowDelete = false;
                    }
                    break;
                case 12:
                    UnauthorizedGroupItem12 = !HasAccessToGroup( Obj.iGroupNumber );
                    if ( UnauthorizedGroupItem12 )
                    {
                        AllowDelete = false;
                    }
                    break;
                case 13:
                    UnauthorizedGroupItem13 = !HasAccessToGroup( Obj.iGroupNumber );
                    if ( UnauthorizedGroupItem13 )
                    {
                        AllowDelete = false;
                    }
                    break;
                case 14:
                    UnauthorizedGroupItem14 = !HasAccessToGroup( Obj.iGroupNumber );
                    if ( UnauthorizedGroupItem14 )
                    {
                        AllowDelete = false;
                    }
                    break;
                case 15:
                    UnauthorizedGroupItem15 = !HasAccessToGroup( Obj.iGroupNumber );
                    if ( UnauthorizedGroupItem15 )
                    {
                        AllowDelete = false;
                    }
                    break;
                case 16:
                    UnauthorizedGroupItem16 = !HasAccessToGroup( Obj.iGroupNumber );
                    if ( UnauthorizedGroupItem16 )
                    {
                        AllowDelete = false;
                    }
                    break;
                case 17:
                    UnauthorizedGroupItem17 = !HasAccessToGroup( Obj.iGroupNumber );
                    if ( UnauthorizedGroupItem17 )
                    {
                        AllowDelete = false;
                    }
                    break;
                case 18:
                    UnauthorizedGroupItem18 = !HasAccessToGroup( Obj.iGroupNumber );
                    if ( UnauthorizedGroupItem18 )
                    {
                        AllowDelete = false;
                    }
                    break;
                case 19:
                    UnauthorizedGroupItem19 = !HasAccessToGroup( Obj.iGroupNumber );
                    if ( UnauthorizedGroupItem19 )
                    {
                        AllowDelete = false;
                    }
                    break;
                case 20:
                    UnauthorizedGroupItem20 = !HasAccessToGroup( Obj.iGroupNumber );
                    if ( UnauthorizedGroupItem20 )
                    {
                        AllowDelete = false;
                    }
                    break;
            }
        }

        // This reads all twenty flags, including any that the loop did not write because the list
        // was shorter than twenty. A true value left from an earlier call can therefore still
        // trigger the block below.
        if ( UnauthorizedGroupItem1 || UnauthorizedGroupItem2 || UnauthorizedGroupItem3 || UnauthorizedGroupItem4 || UnauthorizedGroupItem5 || UnauthorizedGroupItem6 || UnauthorizedGroupItem7 || UnauthorizedGroupItem8 || UnauthorizedGroupItem9 || UnauthorizedGroupItem10 || UnauthorizedGroupItem11 || UnauthorizedGroupItem12 ||
            UnauthorizedGroupItem13 || UnauthorizedGroupItem14 || UnauthorizedGroupItem15 || UnauthorizedGroupItem16 || UnauthorizedGroupItem17 || UnauthorizedGroupItem18 || UnauthorizedGroupItem19 || UnauthorizedGroupItem20 )
        {
            // Together with UnauthorizedPaycode, this puts the record into a restricted state
            // instead of rejecting it outright.
            AllowPartialEdit = true;
            UnauthorizedPaycode = true;
            // This overwrites the per-slot results from the loop and marks every slot
            // unauthorized. One inaccessible group is enough to affect all twenty slots, not only
            // the offending one.
            SetGroupEditability( true );
            // A time that is present keeps the normal color, and a missing time shows the
            // forbidden color. The same rule is applied to Out just below.
            if ( In.HasValue )
            {
                nInTextColorStatus = (int) InOutTextColorStatus.Normal;
            }
            else if ( !In.HasValue )
            {
                nInTextColorStatus = (int) InOutTextColorStatus.Forbidden;
            }
            if ( Out.HasValue )
            {
                nOutTextColorStatus = (int) InOutTextColorStatus.Normal;
            }
            else if ( !Out.HasValue )
            {
                nOutTextColorStatus = (int) InOutTextColorStatus.Forbidden;
            }
        }
    }
    /// <summary>
    /// Writes the same value into all twenty unauthorized flags. CheckGroupAccess calls it with
    /// true, both for the read-only case and after finding any inaccessible group. Nothing in the
    /// methods shown calls it with false.
    /// </summary>
    void SetGroupEditability( bool Unauthorized )
    {
        try
        {
            UnauthorizedGroupItem1 = Unauthorized;
            UnauthorizedGroupItem2 = Unauthorized;
            UnauthorizedGroupItem3 = Unauthorized;
            UnauthorizedGroupItem4 = Unauthorized;
            UnauthorizedGroupItem5 = Unauthorized;
            UnauthorizedGroupItem6 = Unauthorized;
            UnauthorizedGroupItem7 = Unauthorized;
            UnauthorizedGroupItem8 = Unauthorized;
            UnauthorizedGroupItem9 = Unauthorized;
            UnauthorizedGroupItem10 = Unauthorized;
            UnauthorizedGroupItem11 = Unauthorized;
            UnauthorizedGroupItem12 = Unauthorized;
            UnauthorizedGroupItem13 = Unauthorized;
            UnauthorizedGroupItem14 = Unauthorized;
            UnauthorizedGroupItem15 = Unauthorized;
            UnauthorizedGroupItem16 = Unauthorized;
            UnauthorizedGroupItem17 = Unauthorized;
            UnauthorizedGroupItem18 = Unauthorized;
            UnauthorizedGroupItem19 = Unauthorized;
            UnauthorizedGroupItem20 = Unauthorized;
        }
        catch ( Exception ex )
        {
            // Any exception raised while setting the flags is reported through PostError and not
            // rethrown. Flags assigned before the failure keep their new value, and the remaining
            // flags keep their old one.
            PostError( ex );
        }
    }
    /// <summary>
    /// A null AccessibleGroupList means no restriction, so every group number passes. Otherwise the
    /// result is plain membership: with {1, 3}, group 3 returns true and group 5 returns false. An
    /// empty but non-null list denies every group.
    /// </summary>
    bool HasAccessToGroup( int pGroupNumber )
    {
        return _timesheetDetailObj.AccessibleGroupList == null
            || _timesheetDetailObj.AccessibleGroupList.Contains( pGroupNumber );
    }
    /// <summary>
    /// Returns an empty string when bGrpCaption is false or when the lookup throws.
    /// PopulateGroupValue treats an empty string as "keep the existing caption", so both cases
    /// leave the caption property unchanged.
    /// </summary>
    string GetGroupCaption( bool bGrpCaption, ObservableCollection<Group> GroupList, int nGroupNumber )
    {
        string strGroupCaption = "";
        try
        {
            // The call has to be qualified because, inside this class, the simple name
            // GetGroupCaption resolves to this instance method and hides the statically imported
            // Tools method of the same name.
            if ( bGrpCaption )
                strGroupCaption = FenteRio.DataAccess.Tools.GetGroupCaption( GroupList, nGroupNumber );
        }
        catch ( Exception ex )
        {
            // A failed lookup is logged and an empty caption is returned, so one bad group does
            // not stop PopulateGroupValue from filling the other slots.
            PostError( ex );
        }
        return strGroupCaption;
    }
    /// <summary>
    /// Rebuilds _selectedGroupValueList and pushes each entry into its SelectedGroupItem slot.
    /// IsInitial controls only whether captions are fetched: later calls refresh the selections but
    /// leave the captions as they were.
    /// </summary>
    void PopulateGroupValue( bool IsInitial = false )
    {
        string strGroupCaption = "";
        try
        {
            if ( _timesheetDetailObj.GroupValueList != null )
            {
                // The entries are projected into new GroupValue objects rather than reused, and
                // the display text is built as "[value] description". For example, value A1 with
                // description Main gives "[A1] Main".
                _selectedGroupValueList = _timesheetDetailObj.GroupValueList.Select( x => new FenteRio.Data.Models.GroupModel.GroupValue()
                {
                    iGroupNumber = x.iGroupNumber,
                    iGroupValueSeq = x.iGroupValueSeq,
                    cGroupValue = x.cGroupValue,
                    cGroupValueDescription = x.cGroupValueDescription,
                    cGroupDisplayText = "[" + x.cGroupValue + "] " + x.cGroupValueDescription
                } ).ToList();
            }
            else
            {
                // When the detail object carries no group values, LoadDefaultGroup is called
                // instead. The loop below then reads whatever _selectedGroupValueList holds after
                // that call.
                LoadDefaultGroup();
            }

            // The list is walked in order, and each entry is routed by its own group number rather
            // than by its position. This differs from CheckGroupAccess, which uses the position.
            for ( int i = 0 ; i < _selectedGroupValueList.Count ; i++ )
            {
                // Null entries are skipped, so gaps in the list leave the corresponding slot's
                // previous selection in place.
                if ( _selectedGroupValueList[ i ] != null )
                {
                    // Group numbers outside 1 through 20 match no case and are silently dropped.
                    // If two entries share a group number, the later one wins, because each
                    // assignment overwrites the slot.
                    switch ( _selectedGroupValueList[ i ].iGroupNumber )
                    {
                        case 1:
                            // IsSBShown is set to false as soon as any entry lands in a slot. If
                            // no entry matches a slot, the property keeps its previous value.
                            IsSBShown = false;
                            SelectedGroupItem1 = _selectedGroupValueList[ i ];
                            // The caption lookup uses the enumGroup member for this slot and the
                            // shared _groupList. When IsInitial is false, it returns an empty
                            // string without any lookup.
                            strGroupCaption = GetGroupCaption( IsInitial, _groupList, (int) enumGroup.GroupItem1 );
                            // Only a non-empty caption replaces GroupItem1Caption, so a missing
                            // caption never blanks a label that is already shown. The same rule
                            // applies to every slot below.
                            if ( strGroupCaption != "" )
                            {
                                GroupItem1Caption = strGroupCaption;
                            }
                            break;
                        case 2:
                            IsSBShown = false;
                            SelectedGroupItem2 = _selectedGroupValueList[ i ];
                            strGroupCaption = GetGroupCaption( IsInitial, _groupList, (int) enumGroup.GroupItem2 );
                            if ( strGroupCaption != "" )
                            {
                                GroupItem2Caption = strGroupCaption;
                            }
                            break;
                        case 3:
                            IsSBShown = false;
                            SelectedGroupItem3 = _selectedGroupValueList[ i ];
                            strGroupCaption = GetGroupCaption( IsInitial, _groupList, (int) enumGroup.GroupItem3 );
                            if ( strGroupCaption != "" )
                            {
                                GroupItem3Caption = strGroupCaption;
                            }
                            break;
                        case 4:
                            IsSBShown = false;
                            SelectedGroupItem4 = _selectedGroupValueList[ i ];
                            strGroupCaption = GetGroupCaption( IsInitial, _groupList, (int) enumGroup.GroupItem4 );
                            if ( strGroupCaption != "" )
                            {
                                GroupItem4Caption = strGroupCaption;
                            }
                            break;
                        case 5:
                            IsSBShown = false;
                            SelectedGroupItem5 = _selectedGroupValueList[ i ];
                            strGroupCaption = GetGroupCaption( IsInitial, _groupList, (int) enumGroup.GroupItem5 );
                            if ( strGroupCaption != "" )
                            {
                                GroupItem5Caption = strGroupCaption;
                            }
                            break;
                        case 6:
                            IsSBShown = false;
                            SelectedGroupItem6 = _selectedGroupValueList[ i ];
                            strGroupCaption = GetGroupCaption( IsInitial, _groupList, (int) enumGroup.GroupItem6 );
                            if ( strGroupCaption != "" )
                            {
                                GroupItem6Caption = strGroupCaption;
                            }
                            break;
                        case 7:
                            IsSBShown = false;
                            SelectedGroupItem7 = _selectedGroupValueList[ i ];
                            strGroupCaption = GetGroupCaption( IsInitial, _groupList, (int) enumGroup.GroupItem7 );
                            if ( strGroupCaption != "" )
                            {
                                GroupItem7Caption = strGroupCaption;
                            }
                            break;
                        case 8:
                            IsSBShown = false;
                            SelectedGroupItem8 = _selectedGroupValueList[ i ];
                            strGroupCaption = GetGroupCaption( IsInitial, _groupList, (int) enumGroup.GroupItem8 );
                            if ( strGroupCaption != "" )
                            {
                                GroupItem8Caption = strGroupCaption;
                            }
                            break;
                        case 9:
                            IsSBShown = false;
                            SelectedGroupItem9 = _selectedGroupValueList[ i ];
                            strGroupCaption = GetGroupCaption( IsInitial, _groupList, (int) enumGroup.GroupItem9 );
                            if ( strGroupCaption != "" )
                            {
                                GroupItem9Caption = strGroupCaption;
                            }
                            break;
                        case 10:
                            IsSBShown = false;
                            SelectedGroupItem10 = _selectedGroupValueList[ i ];
                            strGroupCaption = GetGroupCaption( IsInitial, _groupList, (int) enumGroup.GroupItem10 );
                            if ( strGroupCaption != "" )
                            {
                                GroupItem10Caption = strGroupCaption;
                            }
                            break;
                        case 11:
                            IsSBShown = false;
                            SelectedGroupItem11 = _selectedGroupValueList[ i ];
                            strGroupCaption = GetGroupCaption( IsInitial, _groupList, (int) enumGroup.GroupItem11 );
                            if ( strGroupCaption != "" )
                            {
                                GroupItem11Caption = strGroupCaption;
                            }
                            break;
                        case 12:
                            IsSBShown = false;
                            SelectedGroupItem12 = _selectedGroupValueList[ i ];
                            strGroupCaption = GetGroupCaption( IsInitial, _groupList, (int) enumGroup.GroupItem12 );
                            if ( strGroupCaption != "" )
                            {
                                GroupItem12Caption = strGroupCaption;
                            }
                            break;
                        case 13:
                            IsSBShown = false;
                            SelectedGroupItem13 = _selectedGroupValueList[ i ];
                            strGroupCaption = GetGroupCaption( IsInitial, _groupList, (int) enumGroup.GroupItem13 );
                            if ( strGroupCaption != "" )
                            {
                                GroupItem13Caption = strGroupCaption;
                            }
                            break;
                        case 14:
                            IsSBShown = false;
                            SelectedGroupItem14 = _selectedGroupValueList[ i ];
                            strGroupCaption = GetGroupCaption( IsInitial, _groupList, (int) enumGroup.GroupItem14 );
                            if ( strGroupCaption != "" )
                            {
                                GroupItem14Caption = strGroupCaption;
                            }
                            break;
                        case 15:
                            IsSBShown = false;
                            SelectedGroupItem15 = _selectedGroupValueList[ i ];
                            strGroupCaption = GetGroupCaption( IsInitial, _groupList, (int) enumGroup.GroupItem15 );
                            if ( strGroupCaption != "" )
                            {
                                GroupItem15Caption = strGroupCaption;
                            }
                            break;
                        case 16:
                            IsSBShown = false;
                            SelectedGroupItem16 = _selectedGroupValueList[ i ];
                            strGroupCaption = GetGroupCaption( IsInitial, _groupList, (int) enumGroup.GroupItem16 );
                            if ( strGroupCaption != "" )
                            {
                                GroupItem16Caption = strGroupCaption;
                            }
                            break;
                        case 17:
                            IsSBShown = false;
                            SelectedGroupItem17 = _selectedGroupValueList[ i ];
                            strGroupCaption = GetGroupCaption( IsInitial, _groupList, (int) enumGroup.GroupItem17 );
                            if ( strGroupCaption != "" )
                            {
                                GroupItem17Caption = strGroupCaption;
                            }
                            break;
                        case 18:
                            IsSBShown = false;
                            SelectedGroupItem18 = _selectedGroupValueList[ i ];
                            strGroupCaption = GetGroupCaption( IsInitial, _groupList, (int) enumGroup.GroupItem18 );
                            if ( strGroupCaption != "" )
                            {
                                GroupItem18Caption = strGroupCaption;
                            }
                            break;
                        case 19:
                            IsSBShown = false;
                            SelectedGroupItem19 = _selectedGroupValueList[ i ];
                            strGroupCaption = GetGroupCaption( IsInitial, _groupList, (int) enumGroup.GroupItem19 );
                            if ( strGroupCaption != "" )
                            {
                                GroupItem19Caption = strGroupCaption;
                            }
                            break;
                        case 20:
                            IsSBShown = false;
                            SelectedGroupItem20 = _selectedGroupValueList[ i ];
                            strGroupCaption = GetGroupCaption( IsInitial, _groupList, (int) enumGroup.GroupItem20 );
                            if ( strGroupCaption != "" )
                            {
                                GroupItem20Caption = strGroupCaption;
                            }
                            break;
                    }
                }
            }
        }
        catch ( Exception ex )
        {
            // Any failure, including a null _selectedGroupValueList reaching the loop, shows the
            // generic error message to the user and is then logged. Slots assigned before the
            // exception keep their new values.
            DisplayError( AppResources.UnexpectedErrorMsg );
            PostError( ex );
        }
    }
}
