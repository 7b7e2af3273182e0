/*
 * Drives the screen where the user picks a value for one configured submit group and then submits
 * an expense sheet. The constructor reads the field definition and submit group number from the
 * current profile and builds the commands. InitEditViewData must finish before those commands are
 * used. It loads groups and group linkages, creates the group search view model, and seeds a
 * one-entry selection list. GroupFocus opens the group search page, and the chosen value comes
 * back through the SelectedGroupClicked handler into SelectedGroupItem1. SubmitExpenseSheet then
 * sends SelectedGroupItem1 with the sheet's sequence number.
 */
using FenteRio.Data;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models;
using PortableResources.Resources;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CommonUI.Views;
using Xamarin.Forms;
using System.Windows.Input;
using FenteRio.Data.Models.ExpenseModel;
using FenteRio.Data.Models.GroupModel;
using FenteRio.Data.Models.TimesheetModel;
using FenteRio.Data.Models.WebApiModel;

namespace CommonUI.ViewModels
{
    public class ExpenseSubmitViewModel : BaseViewModel
    {
        ObservableCollection<Group> _groupList;
        ObservableCollection<GroupLinkage> _groupLinkageDefinition;
        private string _fieldDefinition;
        private string _status;
        private readonly TaskScheduler _scheduler = TaskScheduler.FromCurrentSynchronizationContext();
        int SubmitGroupNum;
        private bool _isIOS;
        private string _MenuTitle;

        public ExpenseSubmitViewModel(INavigation navigation, ExpenseSheet pExpenseSheet)
        {
            try
            {
                CheckNetworkStatus();
                _navigation = navigation;

                // Admin profiles take the field definition and submit group number from the user
                // record; every other profile type takes them from the employee record.
                if (App.Context.CurrentProfileType == ProfileType.Admin)
                {
                    _fieldDefinition = App.Context.Access.User.cExpenseFields;
                    SubmitGroupNum = App.Context.Access.User.iExpenseSubmitGroupNumber;
                }
                else
                {
                    _fieldDefinition = App.Context.Access.Employee.cExpenseFields;
                    SubmitGroupNum = App.Context.Access.Employee.iExpenseSubmitGroupNumber;
                }

                // Opens group search for the first selected entry; relies on InitEditViewData
                // having created the selection list, and does nothing while it is empty.
                GroupFocus1Action = new Command(() =>
                {
                    if (_selectedGroupValueList.Count > 0)
                        GroupFocus(_selectedGroupValueList[0].iGroupNumber);
                });

                // The sheet handed to the constructor is captured here, so the submit command
                // always sends that same sheet.
                SubmitSheetAction = new Command(() =>
                    SubmitExpenseSheet(pExpenseSheet));

                OnTapCommand = new Command(() =>
                {
                    // Broadcasts "Hamburger" with this view model as sender so a subscriber can
                    // open the menu.
                    MessagingCenter.Send<ExpenseSubmitViewModel>(this, "Hamburger");
                });
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }
        /// <summary>
        /// Submits the Expense Sheet to Expense Escalation
        /// </summary>
        /// <param name="pExpenseSheet"></param>
        private async void SubmitExpenseSheet(ExpenseSheet pExpenseSheet)
        {
            try
            {
                // A null cGroupValue means nothing was picked in group search; because the
                // SelectedGroupItem1 getter never returns null, this check is safe to evaluate
                // even before initialisation.
                if (SelectedGroupItem1.cGroupValue != null)
                {
                    var response = await App.Context.SubmitExpenseSheet(pExpenseSheet.iExpenseSheetSeq, SelectedGroupItem1, CheckNetworkConnection());

                    // Removes the page just below this one and then closes this screen, so the
                    // user lands two levels back whether or not the submit succeeded; the stack
                    // must hold at least two pages.
                    var Nav = _navigation.NavigationStack[_navigation.NavigationStack.Count - 2];
                    _navigation.RemovePage(Nav);

                    CloseScreen();
                    // Success is announced with the "SuccessSubmit" message; any other error code
                    // is shown to the user.
                    if (response._errorCode == ErrorCodes.NoError)
                    {
                        var submitMsg = response.Data;
                        MessagingCenter.Send<ExpenseSubmitViewModel>(this, "SuccessSubmit");
                    }
                    else
                        DisplayError(response._errorCode);
                }
                else
                    MessagingCenter.Send<ExpenseSubmitViewModel>(this, "GroupError");
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        private void LoadFormData(TimesheetDetail pTimesheetDetailObj)
        {

        }

        /// <summary>
        /// Initialize all Edit View data
        /// </summary>
        /// <returns></returns>
        public async Task InitEditViewData()
        {
            IsBusy = true;
            try
            {
                // Device.OnPlatform takes iOS, Android and Windows Phone values in that order, so
                // this flag is true on iOS and Windows Phone and false on Android.
                isIOS = Device.OnPlatform<bool>(true, false, true); 

                // If the Groups are already set in the App Context, use the stored data
                if (_groupList == null && App.Context.Groups != null && App.Context.Groups.Count > 0)
                {
                    _groupList = App.Context.Groups;
                }

                // Reached only when no cached groups exist; on failure an empty list is stored so
                // the later caption lookup works on an empty collection instead of null.
                if (_groupList == null)
                {
                    var response = await App.Context.GetGroups<Group>();
                    if (response._errorCode == ErrorCodes.NoError)
                    {
                        _groupList = response.DataList;
                    }
                    else
                    {
                        _groupList = new ObservableCollection<Group>();
                        DisplayError(response._errorCode);
                    }
                }

                // Linkages and the group search view model are built only on the first call, so
                // calling this method again does not add a second SelectedGroupClicked
                // subscription.
                if (_groupLinkageDefinition == null)
                {
                    var response = await App.Context.GetGroupLinkages<GroupLinkage>();
                    if (response._errorCode == ErrorCodes.NoError)
                    {
                        _groupLinkageDefinition = response.DataList;
                    }
                    else
                    {
                        _groupLinkageDefinition = new ObservableCollection<GroupLinkage>();
                        DisplayError(response._errorCode);
                    }

                    // The group search is given today's date as an MM/dd/yyyy string.
                    _grpViewModel = new GroupSearchViewModel(_navigation, false, DateTime.Now.ToString("MM/dd/yyyy"));
                    _grpViewModel.SelectedGroupClicked += _grpViewModel_SelectedGroupClicked;
                }

                // Must run after the group list is set, because the caption lookup searches
                // _groupList.
                InitGroupValueList();
                InitControlVisibility();
            }
            catch (Exception ex)
            {
                var msg = ex.Message;

                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }

            IsBusy = false;
        }

        /// <summary>
        /// Initialize Group Value list if it is empty
        /// </summary>
        private void InitGroupValueList()
        {
            // Seeds one placeholder entry for the configured submit group with sequence 0 and no
            // value; the list is kept across calls, so a value already picked survives a later
            // re-init.
            if (_selectedGroupValueList == null)
            {
                _selectedGroupValueList = new List<GroupValue>();
                _selectedGroupValueList.Add(new GroupValue
                {
                    iGroupNumber = SubmitGroupNum,
                    iGroupValueSeq = 0
                });
            }

            if (_selectedGroupValueList.Count > 0)
            {
                SelectedGroupItem1 = _selectedGroupValueList[0];
                // SingleOrDefault throws if two groups share the number, and leaves the caption
                // unchanged if none match. For example, submit group 3 with caption "Approver"
                // gives AppResources.ExpenseSubmitted + " Approver".
                var groupItem = _groupList.SingleOrDefault(s => s.iGroupNumber == SelectedGroupItem1.iGroupNumber);
                if (groupItem != null)
                    GroupItem1Caption = AppResources.ExpenseSubmitted + " " + groupItem.cGroupCaption;
            }
        }

        /// <summary>
        /// Initialize control visibility flags
        /// </summary>
        private void InitControlVisibility()
        {
            // Only the first sub-group field is made visible.
            DisplaySubGroupField1 = true;
        }

        #region Event Handlers

        public ICommand EditAction { protected set; get; }
        public ICommand SaveAction { protected set; get; }
        public ICommand CancelAction { protected set; get; }
        public ICommand SubmitSheetAction { protected set; get; }
        public ICommand DeleteAction { protected set; get; }
        public ICommand GroupFocus1Action { protected set; get; }

        public bool isIOS
        {
            get { return _isIOS; }
            set
            {
                _isIOS = value;
                OnPropertyChanged(nameof(isIOS));
            }
        }

        #region HamburgerMenu
        public string MenuTitle
        {
            get { return _MenuTitle; }
            set
            {
                _MenuTitle = value;
                OnPropertyChanged(nameof(MenuTitle));
            }
        }
        public ICommand OnTapCommand { protected set; get; }

        #endregion

        private void CancelClicked()
        {
            CloseScreen();
        }

        /// <summary>
        /// The sender is the GroupValue chosen in group search. Its sequence and value are copied
        /// into the entry with the same group number, and a number not in the list is ignored. For
        /// the first entry, SelectedGroupItem1 is replaced by the sender object itself, which
        /// raises PropertyChanged for the bound field.
        /// </summary>
        private void _grpViewModel_SelectedGroupClicked(object sender, EventArgs e)
        {
            var groupValue = sender as GroupValue;
            var item = _selectedGroupValueList.SingleOrDefault(s => s.iGroupNumber == groupValue.iGroupNumber);
            if (item != null)
            {
                item.iGroupValueSeq = groupValue.iGroupValueSeq;
                item.cGroupValue = groupValue.cGroupValue;
                if (_selectedGroupValueList.IndexOf(item) == 0)
                {
                    SelectedGroupItem1 = groupValue;
                }
            }
        }

        public string GroupItem1Caption
        {
            get
            {
                return _groupItem1Caption;
            }
            set
            {
                _groupItem1Caption = value;
                OnPropertyChanged(nameof(GroupItem1Caption));
            }
        }

        /// <summary>
        /// Group Item 1
        /// </summary>
        /// 
        private string _groupItem1Caption;
        private GroupValue _selectedGroupItem1;
        private bool _displaySubGroupField1;

        /// <summary>
        /// Lazily creates an empty GroupValue so bindings and the submit check never receive null.
        /// </summary>
        public GroupValue SelectedGroupItem1
        {
            get
            {
                if (_selectedGroupItem1 == null)
                    _selectedGroupItem1 = new GroupValue();
                return _selectedGroupItem1;
            }
            set
            {
                _selectedGroupItem1 = value;
                OnPropertyChanged(nameof(SelectedGroupItem1));
            }
        }

        public bool DisplaySubGroupField1
        {
            get { return _displaySubGroupField1; }
            set
            {
                _displaySubGroupField1 = value;
                OnPropertyChanged(nameof(DisplaySubGroupField1));
            }
        }
        /// <summary>
        /// Display Group Search form
        /// </summary>
        /// 
        GroupSearchViewModel _grpViewModel;
        List<GroupValue> _selectedGroupValueList;

        /// <summary>
        /// Index 0 and sub-group level 0 open the search at the top level for the given group
        /// number; the shared _grpViewModel reports the pick back through SelectedGroupClicked.
        /// </summary>
        public async void GroupFocus(int pGroupNum)
        {
            int index = 0;
            int subgroupLevel = 0;

            await _navigation.PushAsync(new GroupSearchView(_grpViewModel, pGroupNum, index, subgroupLevel, null, 0, null));
        }
        #endregion
    }
}
