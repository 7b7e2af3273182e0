/*
 * Backs the group fields 4 to 20 of the timesheet detail screen and opens the search page for one
 * group. Each group has three bindable properties: the chosen GroupValue, a caption string and an
 * unauthorized flag, and every setter raises OnPropertyChanged with the property's name so bound
 * views refresh. Changing a selection calls DispalySaveButton before the new value is stored, so
 * the save control reacts to every edit. When HasNoPayCodeAccess is true, every unauthorized flag
 * set through its setter is forced to true. GroupFocus reads those flags and the selections: any
 * set flag blocks navigation, and a linkage entry lets a secondary group's search start from its
 * primary group's chosen value.
 */
using System;
using System.Linq;

using Xamarin.Forms;

using FenteRio.Data.Models.GroupModel;
using CommonUI.Views;
using CommonUI.Utilities;
using FenteRio.Data.Models.TimesheetModel;

namespace CommonUI.ViewModels
{
    public partial class EmployeeTimesheetDetailViewModel : BaseViewModel
    {
        #region Property

        /// <summary>
        /// Flag for group 4, read by GroupFocus; when true, no group search page can be opened from
        /// this screen.
        /// </summary>
        public Boolean UnauthorizedGroupItem4
        {
            get { return _unauthorizedGroupItem4; }
            set
            {
                // HasNoPayCodeAccess overrides the caller, so assigning false still stores true;
                // with that access missing, every flag set through its setter ends up true and
                // GroupFocus always returns early.
                if (HasNoPayCodeAccess)
                {
                    _unauthorizedGroupItem4 = true;
                }
                else
                {
                    _unauthorizedGroupItem4 = value;
                }
                // Raised on every set, even when the stored value does not change, so bindings
                // re-read the flag after each assignment.
                OnPropertyChanged("UnauthorizedGroupItem4");

            }
        }

        /// <summary>
        /// Chosen value for group 5; the getter never returns null, because a missing value is
        /// replaced by a new GroupValue that is stored in the field and kept.
        /// </summary>
        public GroupValue SelectedGroupItem5
        {
            get
            {
                // Lazy creation means GroupFocus can read iGroupValueSeq from any group without a
                // null check; for a group never chosen it reads whatever a freshly constructed
                // GroupValue holds.
                if (_selectedGroupItem5 == null)
                {
                    _selectedGroupItem5 = new GroupValue();
                }
                return _selectedGroupItem5;
            }
            set
            {
                try
                {
                    // Compares against the raw field, not the getter, so while the field is still
                    // null, assigning null does not call DispalySaveButton, but assigning any
                    // GroupValue does, even an empty one.
                    if (_selectedGroupItem5 != value)
                    {
                        // Called before the field is updated; if it throws, the catch below runs
                        // and the old selection stays in place with no property change raised.
                        DispalySaveButton();
                    }
                    _selectedGroupItem5 = value;
                    // Raised whenever the assignment succeeds, whether or not the value changed;
                    // assigning null stores null, and the next read replaces it with a new
                    // GroupValue.
                    OnPropertyChanged("SelectedGroupItem5");
                }
                catch (Exception ex)
                {
                    // Errors are shown as the generic resource message and then reported through
                    // PostError; the setter never rethrows, so a binding that assigns here does
                    // not see the exception.
                    DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                    PostError(ex);
                }
            }
        }
        /// <summary>
        /// Plain text label for group 5; there is no check or default, so null is stored and raised
        /// as given.
        /// </summary>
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
        /// <summary>
        /// Same forcing rule as group 4: with HasNoPayCodeAccess true, setting false is ignored and
        /// true is stored; otherwise the given value is kept.
        /// </summary>
        public Boolean UnauthorizedGroupItem5
        {
            get { return _unauthorizedGroupItem5; }
            set
            {
                if (HasNoPayCodeAccess)
                {
                    _unauthorizedGroupItem5 = true;
                }
                else
                {
                    _unauthorizedGroupItem5 = value;
                }
                // The notification name must match the property name exactly, because bindings
                // find the property by this string.
                OnPropertyChanged("UnauthorizedGroupItem5");

            }
        }

        /// <summary>
        /// Group 6 selection follows the same rules as group 5: it is never null when read, and it
        /// only triggers DispalySaveButton when the new value differs from the stored field by the
        /// != operator.
        /// </summary>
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
                try
                {
                    // With GroupValue a class, != here is a reference test unless that type
                    // overloads it, so assigning a different object with equal contents still
                    // counts as a change.
                    if (_selectedGroupItem6 != value)
                    {
                        DispalySaveButton();
                    }
                    _selectedGroupItem6 = value;
                    OnPropertyChanged("SelectedGroupItem6");
                }
                catch (Exception ex)
                {
                    DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                    PostError(ex);
                }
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
        /// <summary>
        /// When true, GroupFocus refuses to open the search for any group, not just group 6.
        /// </summary>
        public Boolean UnauthorizedGroupItem6
        {
            get { return _unauthorizedGroupItem6; }
            set
            {
                if (HasNoPayCodeAccess)
                {
                    _unauthorizedGroupItem6 = true;
                }
                else
                {
                    _unauthorizedGroupItem6 = value;
                }
                OnPropertyChanged("UnauthorizedGroupItem6");

            }
        }

        /// <summary>
        /// Group 7 selection, which GroupFocus reads when a linkage names 7 as the primary group of
        /// the group being searched.
        /// </summary>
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
                try
                {
                    if (_selectedGroupItem7 != value)
                    {
                        DispalySaveButton();
                    }
                    // The field is written only after DispalySaveButton returns, so a failure
                    // there leaves group 7 unchanged.
                    _selectedGroupItem7 = value;
                    OnPropertyChanged("SelectedGroupItem7");
                }
                catch (Exception ex)
                {
                    DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                    PostError(ex);
                }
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
        /// <summary>
        /// Group 7 flag; HasNoPayCodeAccess forces it true regardless of the assigned value.
        /// </summary>
        public Boolean UnauthorizedGroupItem7
        {
            get { return _unauthorizedGroupItem7; }
            set
            {
                if (HasNoPayCodeAccess)
                {
                    _unauthorizedGroupItem7 = true;
                }
                else
                {
                    _unauthorizedGroupItem7 = value;
                }
                OnPropertyChanged("UnauthorizedGroupItem7");

            }
        }

        /// <summary>
        /// Group 8 selection; reading it when nothing was chosen creates and stores a default
        /// GroupValue as a side effect.
        /// </summary>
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
                try
                {
                    // Reassigning the same instance skips DispalySaveButton but still reaches the
                    // notification below.
                    if (_selectedGroupItem8 != value)
                    {
                        DispalySaveButton();
                    }
                    _selectedGroupItem8 = value;
                    OnPropertyChanged("SelectedGroupItem8");
                }
                catch (Exception ex)
                {
                    DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                    PostError(ex);
                }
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
        /// Group 8 flag; one true flag among the twenty is enough for GroupFocus to return without
        /// navigating.
        /// </summary>
        public Boolean UnauthorizedGroupItem8
        {
            get { return _unauthorizedGroupItem8; }
            set
            {
                if (HasNoPayCodeAccess)
                {
                    _unauthorizedGroupItem8 = true;
                }
                else
                {
                    _unauthorizedGroupItem8 = value;
                }
                OnPropertyChanged("UnauthorizedGroupItem8");

            }
        }

        /// <summary>
        /// Group 9 selection, kept non-null for readers by the lazy getter and guarded by the same
        /// try and catch as the others.
        /// </summary>
        public GroupValue SelectedGroupItem9
        {
            get
            {
                if (_selectedGroupItem9 == null)
                {
                    _selectedGroupItem9 = new GroupValue();
                }
                return _selectedGroupItem9;
            }
            set
            {
                try
                {
                    if (_selectedGroupItem9 != value)
                    {
                        DispalySaveButton();
                    }
                    // Assignment and notification sit inside the try, so an exception from a
                    // property-changed handler is also caught and shown as the generic message.
                    _selectedGroupItem9 = value;
                    OnPropertyChanged("SelectedGroupItem9");
                }
                catch (Exception ex)
                {
                    DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                    PostError(ex);
                }
            }
        }
        public string GroupItem9Caption
        {
            get
            {
                return _groupItem9Caption;
            }
            set
            {
                _groupItem9Caption = value;
                OnPropertyChanged("GroupItem9Caption");
            }
        }
        /// <summary>
        /// Group 9 flag; the stored value is true whenever HasNoPayCodeAccess is true at the moment
        /// of setting.
        /// </summary>
        public Boolean UnauthorizedGroupItem9
        {
            get { return _unauthorizedGroupItem9; }
            set
            {
                if (HasNoPayCodeAccess)
                {
                    _unauthorizedGroupItem9 = true;
                }
                else
                {
                    // HasNoPayCodeAccess is checked only when this setter runs, so a later change
                    // of that property does not update a flag already stored.
                    _unauthorizedGroupItem9 = value;
                }
                OnPropertyChanged("UnauthorizedGroupItem9");

            }
        }

        /// <summary>
        /// Group 10 selection; a change of reference calls DispalySaveButton first, then the value
        /// is stored and announced.
        /// </summary>
        public GroupValue SelectedGroupItem10
        {
            get
            {
                if (_selectedGroupItem10 == null)
                {
                    _selectedGroupItem10 = new GroupValue();
                }
                return _selectedGroupItem10;
            }
            set
            {
                try
                {
                    if (_selectedGroupItem10 != value)
                    {
                        DispalySaveButton();
                    }
                    _selectedGroupItem10 = value;
                    OnPropertyChanged("SelectedGroupItem10");
                }
                catch (Exception ex)
                {
                    DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                    PostError(ex);
                }
            }
        }
        public string GroupItem10Caption
        {
            get
            {
                return _groupItem10Caption;
            }
            set
            {
                _groupItem10Caption = value;
                OnPropertyChanged("GroupItem10Caption");
            }
        }
        /// <summary>
        /// Group 10 flag; the getter returns the stored field without consulting
        /// HasNoPayCodeAccess.
        /// </summary>
        public Boolean UnauthorizedGroupItem10
        {
            get { return _unauthorizedGroupItem10; }
            set
            {
                if (HasNoPayCodeAccess)
                {
                    _unauthorizedGroupItem10 = true;
                }
                else
                {
                    _unauthorizedGroupItem10 = value;
                }
                OnPropertyChanged("UnauthorizedGroupItem10");

            }
        }

        /// <summary>
        /// Group 11 selection; GroupFocus takes its iGroupValueSeq when a linkage names 11 as the
        /// primary group.
        /// </summary>
        public GroupValue SelectedGroupItem11
        {
            get
            {
                if (_selectedGroupItem11 == null)
                {
                    _selectedGroupItem11 = new GroupValue();
                }
                return _selectedGroupItem11;
            }
            set
            {
                try
                {
                    if (_selectedGroupItem11 != value)
                    {
                        DispalySaveButton();
                    }
                    _selectedGroupItem11 = value;
                    OnPropertyChanged("SelectedGroupItem11");
                }
                catch (Exception ex)
                {
                    DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                    PostError(ex);
                }
            }
        }
        public string GroupItem11Caption
        {
            get
            {
                return _groupItem11Caption;
            }
            set
            {
                _groupItem11Caption = value;
                OnPropertyChanged("GroupItem11Caption");
            }
        }
        /// <summary>
        /// Group 11 flag, forced to true by the setter whenever HasNoPayCodeAccess is true.
        /// </summary>
        public Boolean UnauthorizedGroupItem11
        {
            get { return _unauthorizedGroupItem11; }
            set
            {
                if (HasNoPayCodeAccess)
                {
                    _unauthorizedGroupItem11 = true;
                }
                else
                {
                    _unauthorizedGroupItem11 = value;
                }
                OnPropertyChanged("UnauthorizedGroupItem11");

            }
        }

        /// <summary>
        /// Group 12 selection, with the same lazy creation, change check and error handling as the
        /// other groups.
        /// </summary>
        public GroupValue SelectedGroupItem12
        {
            get
            {
                if (_selectedGroupItem12 == null)
                {
                    _selectedGroupItem12 = new GroupValue();
                }
                return _selectedGroupItem12;
            }
            set
            {
                try
                {
                    if (_selectedGroupItem12 != value)
                    {
                        DispalySaveButton();
                    }
                    _selectedGroupItem12 = value;
                    OnPropertyChanged("SelectedGroupItem12");
                }
                catch (Exception ex)
                {
                    DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                    PostError(ex);
                }
            }
        }
        public string GroupItem12Caption
        {
            get
            {
                return _groupItem12Caption;
            }
            set
            {
                _groupItem12Caption = value;
                OnPropertyChanged("GroupItem12Caption");
            }
        }
        /// <summary>
        /// Group 12 flag; a true value here alone blocks GroupFocus for every group number.
        /// </summary>
        public Boolean UnauthorizedGroupItem12
        {
            get { return _unauthorizedGroupItem12; }
            set
            {
                if (HasNoPayCodeAccess)
                {
                    _unauthorizedGroupItem12 = true;
                }
                else
                {
                    _unauthorizedGroupItem12 = value;
                }
                OnPropertyChanged("UnauthorizedGroupItem12");

            }
        }

        /// <summary>
        /// Group 13 selection; assigning null clears it until the next read, which stores a new
        /// GroupValue.
        /// </summary>
        public GroupValue SelectedGroupItem13
        {
            get
            {
                if (_selectedGroupItem13 == null)
                {
                    _selectedGroupItem13 = new GroupValue();
                }
                return _selectedGroupItem13;
            }
            set
            {
                try
                {
                    if (_selectedGroupItem13 != value)
                    {
                        DispalySaveButton();
                    }
                    _selectedGroupItem13 = value;
                    OnPropertyChanged("SelectedGroupItem13");
                }
                catch (Exception ex)
                {
                    DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                    PostError(ex);
                }
            }
        }
        public string GroupItem13Caption
        {
            get
            {
                return _groupItem13Caption;
            }
            set
            {
                _groupItem13Caption = value;
                OnPropertyChanged("GroupItem13Caption");
            }
        }
        /// <summary>
        /// Group 13 flag; setting false has effect only while HasNoPayCodeAccess is false.
        /// </summary>
        public Boolean UnauthorizedGroupItem13
        {
            get { return _unauthorizedGroupItem13; }
            set
            {
                if (HasNoPayCodeAccess)
                {
                    _unauthorizedGroupItem13 = true;
                }
                else
                {
                    _unauthorizedGroupItem13 = value;
                }
                OnPropertyChanged("UnauthorizedGroupItem13");

            }
        }

        /// <summary>
        /// Group 14 selection; DispalySaveButton runs only on a change of reference, while the
        /// notification runs on every successful set.
        /// </summary>
        public GroupValue SelectedGroupItem14
        {
            get
            {
                if (_selectedGroupItem14 == null)
                {
                    _selectedGroupItem14 = new GroupValue();
                }
                return _selectedGroupItem14;
            }
            set
            {
                try
                {
                    if (_selectedGroupItem14 != value)
                    {
                        DispalySaveButton();
                    }
                    _selectedGroupItem14 = value;
                    OnPropertyChanged("SelectedGroupItem14");
                }
                catch (Exception ex)
                {
                    DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                    PostError(ex);
                }
            }
        }
        public string GroupItem14Caption
        {
            get
            {
                return _groupItem14Caption;
            }
            set
            {
                _groupItem14Caption = value;
                OnPropertyChanged("GroupItem14Caption");
            }
        }
        /// <summary>
        /// Group 14 flag, one of the twenty conditions checked at the start of GroupFocus.
        /// </summary>
        public Boolean UnauthorizedGroupItem14
        {
            get { return _unauthorizedGroupItem14; }
            set
            {
                if (HasNoPayCodeAccess)
                {
                    _unauthorizedGroupItem14 = true;
                }
                else
                {
                    _unauthorizedGroupItem14 = value;
                }
                OnPropertyChanged("UnauthorizedGroupItem14");

            }
        }

        /// <summary>
        /// Group 15 selection; GroupFocus reads its sequence when group 15 is the primary of the
        /// group being searched.
        /// </summary>
        public GroupValue SelectedGroupItem15
        {
            get
            {
                if (_selectedGroupItem15 == null)
                {
                    _selectedGroupItem15 = new GroupValue();
                }
                return _selectedGroupItem15;
            }
            set
            {
                try
                {
                    if (_selectedGroupItem15 != value)
                    {
                        DispalySaveButton();
                    }
                    _selectedGroupItem15 = value;
                    OnPropertyChanged("SelectedGroupItem15");
                }
                catch (Exception ex)
                {
                    DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                    PostError(ex);
                }
            }
        }
        public string GroupItem15Caption
        {
            get
            {
                return _groupItem15Caption;
            }
            set
            {
                _groupItem15Caption = value;
                OnPropertyChanged("GroupItem15Caption");
            }
        }
        /// <summary>
        /// Group 15 flag; the setter's HasNoPayCodeAccess check makes true the only value stored
        /// while that access is missing.
        /// </summary>
        public Boolean UnauthorizedGroupItem15
        {
            get { return _unauthorizedGroupItem15; }
            set
            {
                if (HasNoPayCodeAccess)
                {
                    _unauthorizedGroupItem15 = true;
                }
                else
                {
                    _unauthorizedGroupItem15 = value;
                }
                OnPropertyChanged("UnauthorizedGroupItem15");

            }
        }

        /// <summary>
        /// Group 16 selection, never null when read through the getter.
        /// </summary>
        public GroupValue SelectedGroupItem16
        {
            get
            {
                if (_selectedGroupItem16 == null)
                {
                    _selectedGroupItem16 = new GroupValue();
                }
                return _selectedGroupItem16;
            }
            set
            {
                try
                {
                    if (_selectedGroupItem16 != value)
                    {
                        DispalySaveButton();
                    }
                    _selectedGroupItem16 = value;
                    OnPropertyChanged("SelectedGroupItem16");
                }
                catch (Exception ex)
                {
                    DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                    PostError(ex);
                }
            }
        }
        public string GroupItem16Caption
        {
            get
            {
                return _groupItem16Caption;
            }
            set
            {
                _groupItem16Caption = value;
                OnPropertyChanged("GroupItem16Caption");
            }
        }
        /// <summary>
        /// Group 16 flag; any true flag makes GroupFocus return without opening the search page.
        /// </summary>
        public Boolean UnauthorizedGroupItem16
        {
            get { return _unauthorizedGroupItem16; }
            set
            {
                if (HasNoPayCodeAccess)
                {
                    _unauthorizedGroupItem16 = true;
                }
                else
                {
                    _unauthorizedGroupItem16 = value;
                }
                OnPropertyChanged("UnauthorizedGroupItem16");

            }
        }

        /// <summary>
        /// Group 17 selection; a failure in DispalySaveButton is caught here and the previous value
        /// is kept.
        /// </summary>
        public GroupValue SelectedGroupItem17
        {
            get
            {
                if (_selectedGroupItem17 == null)
                {
                    _selectedGroupItem17 = new GroupValue();
                }
                return _selectedGroupItem17;
            }
            set
            {
                try
                {
                    if (_selectedGroupItem17 != value)
                    {
                        DispalySaveButton();
                    }
                    _selectedGroupItem17 = value;
                    OnPropertyChanged("SelectedGroupItem17");
                }
                catch (Exception ex)
                {
                    DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                    PostError(ex);
                }
            }
        }
        public string GroupItem17Caption
        {
            get
            {
                return _groupItem17Caption;
            }
            set
            {
                _groupItem17Caption = value;
                OnPropertyChanged("GroupItem17Caption");
            }
        }
        /// <summary>
        /// Group 17 flag, forced true when HasNoPayCodeAccess is true.
        /// </summary>
        public Boolean UnauthorizedGroupItem17
        {
            get { return _unauthorizedGroupItem17; }
            set
            {
                if (HasNoPayCodeAccess)
                {
                    _unauthorizedGroupItem17 = true;
                }
                else
                {
                    _unauthorizedGroupItem17 = value;
                }
                OnPropertyChanged("UnauthorizedGroupItem17");

            }
        }

        /// <summary>
        /// Group 18 selection, read by GroupFocus when a linkage names 18 as the primary group.
        /// </summary>
        public GroupValue SelectedGroupItem18
        {
            get
            {
                if (_selectedGroupItem18 == null)
                {
                    _selectedGroupItem18 = new GroupValue();
                }
                return _selectedGroupItem18;
            }
            set
            {
                try
                {
                    if (_selectedGroupItem18 != value)
                    {
                        DispalySaveButton();
                    }
                    _selectedGroupItem18 = value;
                    OnPropertyChanged("SelectedGroupItem18");
                }
                catch (Exception ex)
                {
                    DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                    PostError(ex);
                }
            }
        }
        public string GroupItem18Caption
        {
            get
            {
                return _groupItem18Caption;
            }
            set
            {
                _groupItem18Caption = value;
                OnPropertyChanged("GroupItem18Caption");
            }
        }
        /// <summary>
        /// Group 18 flag; it raises its change notification even when the stored value is already
        /// the same.
        /// </summary>
        public Boolean UnauthorizedGroupItem18
        {
            get { return _unauthorizedGroupItem18; }
            set
            {
                if (HasNoPayCodeAccess)
                {
                    _unauthorizedGroupItem18 = true;
                }
                else
                {
                    _unauthorizedGroupItem18 = value;
                }
                OnPropertyChanged("UnauthorizedGroupItem18");

            }
        }

        /// <summary>
        /// Group 19 selection, with the same lazy default and save-button behaviour as the other
        /// groups.
        /// </summary>
        public GroupValue SelectedGroupItem19
        {
            get
            {
                if (_selectedGroupItem19 == null)
                {
                    _selectedGroupItem19 = new GroupValue();
                }
                return _selectedGroupItem19;
            }
            set
            {
                try
                {
                    if (_selectedGroupItem19 != value)
                    {
                        DispalySaveButton();
                    }
                    _selectedGroupItem19 = value;
                    OnPropertyChanged("SelectedGroupItem19");
                }
                catch (Exception ex)
                {
                    DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                    PostError(ex);
                }
            }
        }
        public string GroupItem19Caption
        {
            get
            {
                return _groupItem19Caption;
            }
            set
            {
                _groupItem19Caption = value;
                OnPropertyChanged("GroupItem19Caption");
            }
        }
        /// <summary>
        /// Group 19 flag; the getter reports only what the setter stored.
        /// </summary>
        public Boolean UnauthorizedGroupItem19
        {
            get { return _unauthorizedGroupItem19; }
            set
            {
                if (HasNoPayCodeAccess)
                {
                    _unauthorizedGroupItem19 = true;
                }
                else
                {
                    _unauthorizedGroupItem19 = value;
                }
                OnPropertyChanged("UnauthorizedGroupItem19");

            }
        }

        /// <summary>
        /// Group 20 selection, the highest group that the GroupFocus switch can read a sequence
        /// from.
        /// </summary>
        public GroupValue SelectedGroupItem20
        {
            get
            {
                if (_selectedGroupItem20 == null)
                {
                    _selectedGroupItem20 = new GroupValue();
                }
                return _selectedGroupItem20;
            }
            set
            {
                try
                {
                    if (_selectedGroupItem20 != value)
                    {
                        DispalySaveButton();
                    }
                    _selectedGroupItem20 = value;
                    OnPropertyChanged("SelectedGroupItem20");
                }
                catch (Exception ex)
                {
                    DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                    PostError(ex);
                }
            }
        }
        public string GroupItem20Caption
        {
            get
            {
                return _groupItem20Caption;
            }
            set
            {
                _groupItem20Caption = value;
                OnPropertyChanged("GroupItem20Caption");
            }
        }
        /// <summary>
        /// Group 20 flag, the last of the twenty conditions checked before any navigation.
        /// </summary>
        public Boolean UnauthorizedGroupItem20
        {
            get { return _unauthorizedGroupItem20; }
            set
            {
                if (HasNoPayCodeAccess)
                {
                    _unauthorizedGroupItem20 = true;
                }
                else
                {
                    _unauthorizedGroupItem20 = value;
                }
                OnPropertyChanged("UnauthorizedGroupItem20");

            }
        }

        #endregion
        #region Public Method

        /// <summary>
        /// Opens the group search page for group number pGroupNum, passing the primary group number
        /// and that group's chosen sequence when a linkage defines one. Being async void, it
        /// returns to the caller at the first await; exceptions from the push are still caught by
        /// its own catch.
        /// </summary>
        public async void GroupFocus(int pGroupNum)
        {
            try
            {

                // Both stay 0 unless a matching linkage is found, so an unlinked group opens the
                // search with primary group 0 and sequence 0.
                int pGroupValueSeq = 0;
                int pPrimaryGroupNum = 0;

                // Navigation is blocked when any of the twenty flags is true, whatever group was
                // tapped; for example, with only UnauthorizedGroupItem12 true, tapping group 3
                // still does nothing.
                if (UnauthorizedGroupItem1 == true || UnauthorizedGroupItem2 == true || UnauthorizedGroupItem3 == true || UnauthorizedGroupItem4 == true
                    || UnauthorizedGroupItem5 == true || UnauthorizedGroupItem6 == true || UnauthorizedGroupItem7 == true || UnauthorizedGroupItem8 == true
                    || UnauthorizedGroupItem9 == true || UnauthorizedGroupItem10 == true || UnauthorizedGroupItem11 == true || UnauthorizedGroupItem12 == true
                    || UnauthorizedGroupItem13 == true || UnauthorizedGroupItem14 == true || UnauthorizedGroupItem15 == true || UnauthorizedGroupItem16 == true
                    || UnauthorizedGroupItem17 == true || UnauthorizedGroupItem18 == true || UnauthorizedGroupItem19 == true || UnauthorizedGroupItem20 == true)
                {
                    return;
                }

                // With no linkage definition loaded, the search opens without a primary group and
                // sequence.
                if (_groupLinkageDefinition != null)
                {
                    // Finds the linkage whose secondary group is the one being searched;
                    // SingleOrDefault returns null when none matches and throws when two or more
                    // match, which lands in the catch and shows the generic error with no
                    // navigation.
                    GroupLinkage GPLinkage = _groupLinkageDefinition.SingleOrDefault(s => s.iSecondaryGroupNumber == pGroupNum);

                    if (GPLinkage != null)
                    {
                        // The primary number is kept even when it falls outside 1 to 20; in that
                        // case no case below matches and the sequence stays 0.
                        pPrimaryGroupNum = GPLinkage.iPrimaryGroupNumber;
                        // Example: pGroupNum 7 with a linkage of secondary 7 and primary 3 sets
                        // pPrimaryGroupNum to 3 and reads SelectedGroupItem3.iGroupValueSeq, so
                        // the search for group 7 starts from the value chosen in group 3.
                        switch (pPrimaryGroupNum)
                        {
                            case 1:
                                // Reading through the property getters means a primary group with
                                // nothing chosen yields the sequence of a freshly created
                                // GroupValue instead of failing on null.
                                pGroupValueSeq = SelectedGroupItem1.iGroupValueSeq;
                                break;
                            case 2:
                                pGroupValueSeq = SelectedGroupItem2.iGroupValueSeq;
                                break;
                            case 3:
                                pGroupValueSeq = SelectedGroupItem3.iGroupValueSeq;
                                break;
                            case 4:
                                pGroupValueSeq = SelectedGroupItem4.iGroupValueSeq;
                                break;
                            case 5:
                                pGroupValueSeq = SelectedGroupItem5.iGroupValueSeq;
                                break;
                            case 6:
                                pGroupValueSeq = SelectedGroupItem6.iGroupValueSeq;
                                break;
                            case 7:
                                pGroupValueSeq = SelectedGroupItem7.iGroupValueSeq;
                                break;
                            case 8:
                                pGroupValueSeq = SelectedGroupItem8.iGroupValueSeq;
                                break;
                            case 9:
                                pGroupValueSeq = SelectedGroupItem9.iGroupValueSeq;
                                break;
                            case 10:
                                pGroupValueSeq = SelectedGroupItem10.iGroupValueSeq;
                                break;
                            case 11:
                                pGroupValueSeq = SelectedGroupItem11.iGroupValueSeq;
                                break;
                            case 12:
                                pGroupValueSeq = SelectedGroupItem12.iGroupValueSeq;
                                break;
                            case 13:
                                pGroupValueSeq = SelectedGroupItem13.iGroupValueSeq;
                                break;
                            case 14:
                                pGroupValueSeq = SelectedGroupItem14.iGroupValueSeq;
                                break;
                            case 15:
                                pGroupValueSeq = SelectedGroupItem15.iGroupValueSeq;
                                break;
                            case 16:
                                pGroupValueSeq = SelectedGroupItem16.iGroupValueSeq;
                                break;
                            case 17:
                                pGroupValueSeq = SelectedGroupItem17.iGroupValueSeq;
                                break;
                            case 18:
                                pGroupValueSeq = SelectedGroupItem18.iGroupValueSeq;
                                break;
                            case 19:
                                pGroupValueSeq = SelectedGroupItem19.iGroupValueSeq;
                                break;
                            case 20:
                                pGroupValueSeq = SelectedGroupItem20.iGroupValueSeq;
                                break;
                        }
                    }
                }

                // Pushes a new GroupSearchView with the shared _grpViewModel and
                // _selectedGroupValueList; the employee sequence falls back to 0 when
                // _timesheetDetailObj is null. The view is created on every call, so repeated taps
                // push repeated pages.
                await _navigation.PushAsync(new GroupSearchView(_grpViewModel, pGroupNum, pPrimaryGroupNum, pGroupValueSeq, null, _timesheetDetailObj != null ? _timesheetDetailObj.iEmployeeSeq : 0, _selectedGroupValueList));

            }

            catch (Exception ex)
            {
                // Any failure while checking linkage, reading selections or navigating is shown as
                // the generic message and then posted; the method never rethrows, which matters
                // because an async void method has no task for a caller to observe.
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        #endregion
    }
}
