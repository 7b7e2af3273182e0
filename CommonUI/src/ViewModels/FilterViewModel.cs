/*
 * Backs a filter screen: it loads the paycode, group and employee pickers, and lets the user
 * choose a date range, name, status, paycode, group, group value and employee. The choice goes
 * back to whoever listens to FilterClicked. A caller can seed it from an earlier instance with
 * CopyFromExisting and can set LastSelectedGroupPicker and LastSelectedGroupValuePicker. It must
 * then await InitData to fill the lists. Choosing a group runs GetCurrentGroupValues from the
 * SelectedGroupPickerItem setter, which fills and shows the group value picker only for a real
 * group. FilterAction raises FilterClicked before CloseScreen, so listeners read the values while
 * they are still set.
 */
using static CommonUI.Controls.RensaLio;
using FenteRio.Data;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models;
using FenteRio.Data.Models.EmployeeModel;
using FenteRio.Data.Models.GroupModel;
using FenteRio.Data.Models.PayCodeModel;
using FenteRio.Data.Models.WebApiModel;
using PortableResources.Resources;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace CommonUI.ViewModels
{
    public class FilterViewModel : BaseViewModel
    {
        private DateTime? _fromDate;
        private DateTime? _toDate;
        private string _name;
        private ObservableCollection<PickerItem> _statusPickerItemList;
        private PickerItem _selectedStatusPickerItem;
        private ObservableCollection<PickerItem> _paycodePickerItemList;
        private PickerItem _selectedPaycodePickerItem;
        /// <summary>
        /// IDs of the group and group value to restore when their lists are rebuilt. Only values
        /// above zero are searched for, so the default -1 (and also 0) leaves the first entry
        /// selected.
        /// </summary>
        public int LastSelectedGroupPicker = -1;
        public int LastSelectedGroupValuePicker = -1;
        public ICommand FilterAction { get; protected set; }
        /// <summary>
        /// Raised by FilterAction with null event args; subscribers read the chosen values from the
        /// sender.
        /// </summary>
        public event EventHandler FilterClicked;

        /// <summary>
        /// Set once in InitData from Device.OnPlatform(true, false, true): true on iOS and Windows
        /// Phone, false on Android.
        /// </summary>
        public bool isIOS
        {
            get
            {
                return _isIOS;
            }
            set
            {
                _isIOS = value;
                OnPropertyChanged("isIOS");
            }
        }
        private bool _isIOS;
        public string MenuTitle
        {
            get
            {
                return this._MenuTitle;
            }
            set
            {
                this._MenuTitle = value;
                base.OnPropertyChanged("MenuTitle");
            }
        }
        private string _MenuTitle;
        public ICommand OnTapCommand { get; protected set; }

        private ObservableCollection<PickerItem> _GroupPickerItemList;
        public ObservableCollection<PickerItem> GroupPickerItemList
        {
            get
            {
                return this._GroupPickerItemList;
            }
            set
            {
                this._GroupPickerItemList = value;                
                base.OnPropertyChanged("GroupPickerItemList");

            }
        }
        private PickerItem _SelectedGroupPickerItem;
        public PickerItem SelectedGroupPickerItem
        {
            get
            {
                return this._SelectedGroupPickerItem;
            }
            set
            {
                // A non-null group starts GetCurrentGroupValues without awaiting it, so the
                // notification below can fire while the value list is still loading. Setting null
                // leaves the value picker and its selection as they were.
                this._SelectedGroupPickerItem = value;
                if (_SelectedGroupPickerItem != null)
                {
                    GetCurrentGroupValues();
                }
                base.OnPropertyChanged("SelectedGroupPickerItem");

            }
        }
        private ObservableCollection<PickerItem> _GroupValuePickerItemList;
        public ObservableCollection<PickerItem> GroupValuePickerItemList
        {
            get
            {
                return this._GroupValuePickerItemList;
            }
            set
            {
                this._GroupValuePickerItemList = value;
                base.OnPropertyChanged("GroupValuePickerItemList");

            }
        }
        private PickerItem _SelectedGroupValuePickerItem;
        public PickerItem SelectedGroupValuePickerItem
        {
            get
            {
                return this._SelectedGroupValuePickerItem;
            }
            set
            {
                this._SelectedGroupValuePickerItem = value;
                base.OnPropertyChanged("SelectedGroupValuePickerItem");

            }
        }

        private bool _IsShowGroupValuePicker;
        /// <summary>
        /// Drives the visibility of the group value picker. It becomes true only after a group with
        /// a non-negative ID returned at least one value.
        /// </summary>
        public bool IsShowGroupValuePicker
        {
            get
            {
                return this._IsShowGroupValuePicker;
            }
            set
            {
                this._IsShowGroupValuePicker = value;
                base.OnPropertyChanged("IsShowGroupValuePicker");

            }
        }
        private ObservableCollection<PickerItem> _EmpList;
        public ObservableCollection<PickerItem> EmpList
        {
            get
            {
                return this._EmpList;
            }
            set
            {
                this._EmpList = value;
                base.OnPropertyChanged("EmpList");
            }
        }

        private PickerItem _selectedEmp;
        public PickerItem SelectedEmp
        {
            get
            {
                return _selectedEmp;
            }
            set
            {
                _selectedEmp = value;
                base.OnPropertyChanged("SelectedEmp");
            }
        }
        private string _PrevPageTitle;
        public string PrevPageTitle
        {
            get
            {
                return this._PrevPageTitle;
            }
            set
            {
                this._PrevPageTitle = value;
                base.OnPropertyChanged("PrevPageTitle");
            }
        }
        public FilterViewModel(INavigation navigation) : base()
        {
            try
            {
                _navigation = navigation;

                
                // Listeners run first and read the current selections; CloseScreen follows only
                // after every handler has returned.
                this.FilterAction = new Command(() =>
                {
                    this.FilterClicked.Invoke(this, null);
                    CloseScreen();
                });
                // Sends the "Hamburger" message through MessagingCenter, with this instance as the
                // sender.
                this.OnTapCommand = new Command(() =>
                {
                    MessagingCenter.Send(this, "Hamburger");                   
                });
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Copies the date range, name, status, paycode and employee into the backing fields, so no
        /// PropertyChanged is raised for them. Reading FromDate, ToDate and
        /// SelectedStatusPickerItem through their getters fills in their defaults on the source, so
        /// those never arrive as null. Groups are not copied; they come back through
        /// LastSelectedGroupPicker and LastSelectedGroupValuePicker instead.
        /// </summary>
        public void CopyFromExisting(FilterViewModel pCopyFrom)
        {
            try
            {
                this._fromDate = pCopyFrom.FromDate;
                this._toDate = pCopyFrom.ToDate;
                this._name = pCopyFrom.Name;
                this._selectedStatusPickerItem = pCopyFrom.SelectedStatusPickerItem;
                this._selectedPaycodePickerItem = pCopyFrom.SelectedPaycodePickerItem;
                this._selectedEmp = pCopyFrom.SelectedEmp;
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Fills the paycode, group and employee pickers and picks their starting selections. It
        /// awaits the server for paycodes, and for groups only when App.Context.Groups is empty,
        /// then reads employees from local storage.
        /// </summary>
        public async Task InitData()
        {
            try
            {
                // Returns before IsBusy is touched when the page has been flagged to terminate.
                if (_terminatePage) return;

                IsBusy = true;
                isIOS = Device.OnPlatform<bool>(true, false, true);

                ObservableCollection<PayCode> paycodeList = new ObservableCollection<PayCode>();
                // On a failed response the error is shown and paycodeList stays empty, but the
                // picker still gets its "All" entry below.
                var paycodeResponse = await App.Context.GetPayCodes<PayCode>();
                if (paycodeResponse._errorCode == ErrorCodes.Succeed)
                {
                    paycodeList = paycodeResponse.DataList;
                }
                else
                {
                    DisplayError(paycodeResponse._errorCode);
                }

                List<PickerItem> paycodePickerItemList = paycodeList.Select(p => new PickerItem()
                {
                    ID = p.nPayCode,
                    Description = p.cPaycodeDisplayText
                }).ToList();
                // "All" uses ID -1 and always sits at index 0. The count is therefore at least
                // one. A paycode copied in by CopyFromExisting is kept when it is still listed;
                // otherwise "All" is selected.
                paycodePickerItemList.Insert(0, new PickerItem()
                {
                    ID = -1,
                    Description = AppResources.All
                });
                this.PaycodePickerItemList = new ObservableCollection<PickerItem>(paycodePickerItemList);

                if (paycodePickerItemList.Count > 0)
                {
                    var copiedPaycode = _selectedPaycodePickerItem;
                    this.SelectedPaycodePickerItem = (copiedPaycode != null ? paycodePickerItemList.FirstOrDefault(p => p.ID == copiedPaycode.ID) : null) ?? paycodePickerItemList[0];
                }

                ObservableCollection<Group> groupList = new ObservableCollection<Group>();
                bool isGetGroupsFromServer = true;
                // Cached groups are preferred. A null or empty cache falls through to the server,
                // and a failed server call leaves an empty list with no error shown.
                if (App.Context.Groups != null && App.Context.Groups.Count > 0)
                {
                    // groupList is a copy of App.Context.Groups, so the trimming below leaves the
                    // cached list intact.
                    groupList = new ObservableCollection<Group>(App.Context.Groups);
                    isGetGroupsFromServer = false;
                }
                if (isGetGroupsFromServer == true)
                {
                    DataResponseList<Group> groupResponse = await App.Context.GetGroups<Group>();
                    if (groupResponse._errorCode == ErrorCodes.Succeed)
                    {
                        groupList = groupResponse.DataList;
                    }
                    else
                    {
                        groupList = new ObservableCollection<Group>();
                    }
                }
                #region "Limit group number"
                if (groupList != null)
                {
                    // Keeps only the first nMaxGroupNumber groups by removing from the end. For
                    // example, 12 groups with a maximum of 10 removes indexes 11 and 10, leaving
                    // indexes 0 to 9.
                    if (groupList.Count > App.Context.SystemSettings.nMaxGroupNumber)
                    {
                        for (int i = groupList.Count - 1; i >= 0; i--)
                        {
                            if (i >= App.Context.SystemSettings.nMaxGroupNumber)
                            {
                                groupList.RemoveAt(i);
                            }
                        }
                    }
                }
                #endregion
                List<PickerItem> tmpPickerItemList = groupList.Select(p => new PickerItem()
                {
                    ID = p.iGroupNumber,
                    Description = p.cGroupCaption
                }).ToList();
                // With no groups at all, GroupPickerItemList keeps its previous value and no group
                // is selected.
                if (tmpPickerItemList != null && tmpPickerItemList.Count > 0)
                {                    
                    tmpPickerItemList.Insert(0, new PickerItem()
                    {
                        ID = -1,
                        Description = AppResources.All
                    });
                    GroupPickerItemList = new ObservableCollection<PickerItem>(tmpPickerItemList);
                    if (GroupPickerItemList.Count > 0)
                    {
                        // Selecting "All" (ID -1) first makes GetCurrentGroupValues hide the value
                        // picker. A matching LastSelectedGroupPicker then replaces it, which
                        // starts a value load for that group.
                        SelectedGroupPickerItem = GroupPickerItemList[0];
                        if (LastSelectedGroupPicker > 0)
                        {
                            foreach (var tmpItem in this.GroupPickerItemList)
                            {
                                if (tmpItem.ID == LastSelectedGroupPicker)
                                {
                                    SelectedGroupPickerItem = tmpItem;
                                    break;
                                }
                            }
                        }
                    }
                }
                // This runs after the synchronous part of any value load started above. A load
                // still waiting on its response can set the flag back to true when it finishes.
                IsShowGroupValuePicker = false;

                ObservableCollection<Employee> dt = await App.Context.GetEmployeeListFromLocal(EmployeeKeyType.AsOrigin);
                List<PickerItem> tmpEmpList = new List<PickerItem>();
                int seq = 0;

                // The employee "All" entry uses ID 0 and Code "0", unlike the -1 used by the other
                // pickers.
                tmpEmpList.Add(new PickerItem()
                {
                    ID = 0,
                    Code = "0",
                    Description = "All"
                });
                seq++;

                // ID is just the list position, and Code carries the employee's iSeq. For example,
                // employees with iSeq 57 and 12 give (1, "57") and (2, "12") after (0, "0").
                foreach (Employee x in dt)
                {
                    tmpEmpList.Add(new PickerItem()
                    {
                        ID = seq,
                        Code = x.iSeq.ToString().Trim(),
                        Description = x.cEmployeeDisplayText
                    });
                    seq++;
                }
                EmpList = new ObservableCollection<PickerItem>(tmpEmpList);
                // An employee copied in by CopyFromExisting is kept; otherwise "All" is selected.
                if (SelectedEmp == null)
                {
                    SelectedEmp = EmpList[0];
                }

                // Not reached when an exception is thrown; the catch below clears IsBusy then.
                IsBusy = false;
            }
            catch (Exception ex)
            {
                IsBusy = false;
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }

        }

        /// <summary>
        /// Rebuilds the group value picker for the selected group. The picker is hidden and the
        /// value cleared for "All"; otherwise the values are fetched and the first one, or the one
        /// matching LastSelectedGroupValuePicker, is selected.
        /// </summary>
        public async Task GetCurrentGroupValues()
        {
            try
            {
                IsShowGroupValuePicker = false;
                // Negative IDs mean the "All" entry, so there are no values to load. The return
                // also skips the IsBusy reset at the end.
                if (SelectedGroupPickerItem.ID < 0)
                {                    
                    SelectedGroupValuePickerItem = null;
                    return;
                }
                else
                {
                    ObservableCollection<GroupValue> groupValueList;
                    // The second argument is true only when the profile is not Punch and
                    // CheckNetworkConnection reports a connection. The remaining arguments are
                    // passed as they stand.
                    var response = await App.Context.GetCurrentGroupValues<GroupValue>(SelectedGroupPickerItem.ID, App.Context.CurrentProfileType != ProfileType.Punch && CheckNetworkConnection(), 0, 0, true, false);
                    if (response._errorCode == ErrorCodes.Succeed)
                    {
                        groupValueList = response.DataList;
                    }
                    else
                    {
                        // A failed fetch yields no items, so the picker stays hidden and
                        // GroupValuePickerItemList keeps whatever list it held before.
                        groupValueList = new ObservableCollection<GroupValue>();
                    }
                    List<PickerItem> tmpPickerItemList = groupValueList.Select(p => new PickerItem()
                    {
                        ID = p.iGroupValueSeq,
                        Description = p.cGroupDisplayText
                    }).ToList();
                    if (tmpPickerItemList != null && tmpPickerItemList.Count > 0)
                    {
                        GroupValuePickerItemList = new ObservableCollection<PickerItem>(tmpPickerItemList);
                        if (GroupValuePickerItemList.Count > 0)
                        {
                            IsShowGroupValuePicker = true;
                            SelectedGroupValuePickerItem = GroupValuePickerItemList[0];
                            // Same restore rule as for groups: only IDs above zero are searched,
                            // and with no match the first value stays selected.
                            if (LastSelectedGroupValuePicker > 0)
                            {
                                foreach (var tmpItem in this.GroupValuePickerItemList)
                                {
                                    if (tmpItem.ID == LastSelectedGroupValuePicker)
                                    {
                                        SelectedGroupValuePickerItem = tmpItem;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        SelectedGroupValuePickerItem = null;
                    }
                }              
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
            // Reached after a fetch or an exception, but not after the early return for "All".
            IsBusy = false;            
        }


        public DateTime? FromDate
        {
            get
            {
                // The getter itself stores today's date on first read without raising
                // PropertyChanged, so FromDate is never null when read.
                if (_fromDate == null)
                {
                    _fromDate = DateTime.Today;
                }
                return _fromDate;
            }
            set
            {
                _fromDate = value;
                OnPropertyChanged("FromDate");
            }
        }

        public DateTime? ToDate
        {
            get
            {
                if (_toDate == null)
                {
                    // Defaults to one year after today, so the unset range is today to the same
                    // day next year.
                    _toDate = DateTime.Today.AddYears(1);
                }
                return _toDate;
            }
            set
            {
                _toDate = value;
                OnPropertyChanged("ToDate");
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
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
                OnPropertyChanged("StatusPickerItemList");
            }
        }

        public PickerItem SelectedStatusPickerItem
        {
            get
            {
                // The default status depends on the user: Pending (ID 0), or Pendingme (ID 1001)
                // when the user has multi-level schedule approval enabled. It is created once and
                // kept until replaced.
                if (_selectedStatusPickerItem == null)
                {
                    _selectedStatusPickerItem = new PickerItem()
                    {
                        ID = 0,
                        Description = AppResources.Pending
                    };
                    // With no profile user, the Pending default stays.
                    if (App.Context.Profile.User != null && App.Context.Profile.User.lEnableMultiLevelScheduleApproval)
                    {
                        _selectedStatusPickerItem = new PickerItem()
                        {
                            ID = 1001,
                            Description = AppResources.Pendingme
                        };
                    }
                }
                return _selectedStatusPickerItem;
            }
            set
            {
                _selectedStatusPickerItem = value;
                OnPropertyChanged("SelectedStatusPickerItem");
            }
        }

        public ObservableCollection<PickerItem> PaycodePickerItemList
        {
            get
            {
                return _paycodePickerItemList;
            }
            set
            {
                _paycodePickerItemList = value;
                OnPropertyChanged("PaycodePickerItemList");
            }
        }

        public PickerItem SelectedPaycodePickerItem
        {
            get
            {
                return _selectedPaycodePickerItem;
            }
            set
            {
                _selectedPaycodePickerItem = value;
                OnPropertyChanged("SelectedPaycodePickerItem");
            }
        }


        public class SelectedHomeGroup
        {
            public int HomeGroupNum;
            public int CurrentGroupValuesNum;
        }
    }
}
