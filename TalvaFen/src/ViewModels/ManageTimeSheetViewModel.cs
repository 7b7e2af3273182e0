/*
 * Drives a supervisor screen that lists timesheet summaries for a chosen pay period and approves
 * them, one row at a time by tap or swipe, or in bulk through checkboxes. InitData is the hub. On
 * the first call, or after a period change, it fetches pay cycle descriptions and summaries
 * through GetTimeSheet and fills and selects the period picker. It then rebuilds the grouped list
 * for the mode held in nType: 1 by group, 2 by name, 3 by exception, and 4 and 5 for bulk
 * selection. Commands, the period picker and the filter page all re-enter InitData through
 * CallTimeSheet or LoadData, so nType, SelectedPeriodEnum, selectedPayCycleDesc and
 * _timesheetSummaryList are state shared between those calls. Approvals collect timesheet sequence
 * numbers in cTimeSheetNumber, which WriteApproval sends and then empties, and a page timer closes
 * the screen after the clock profile's key-press timeout.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using static CommonUI.Controls.RensaLio;
using CommonUI.Models;
using CommonUI.ViewModels;
using FenteRio.Data.Models.TimesheetModel;
using FenteRio.Data.Enumerations;
using FenteRio.DataAccess.Helpers;
using FenteRio.Data.Models.PayPeriodModel;
using System.Text.RegularExpressions;
using CommonUI.Views;
using TalvaFen.Views;
using FenteRio.Data.Models.GroupModel;
using FenteRio.Data.Models.WebApiModel;
using PortableResources.Resources;
using PayPeriod = FenteRio.Data.Enumerations.PayPeriod;
using GroupFilterView = TalvaFen.Views.GroupFilterView;
using Group = FenteRio.Data.Models.GroupModel.Group;

namespace TalvaFen.ViewModels
{
    public class ManageTimeSheetViewModel : CommonUI.ViewModels.BaseViewModel
    {
        #region Data
        public bool NotDone { get; set; }
        /// <summary>
        /// Set while the filter page is being prepared and pushed, so a second tap on the filter
        /// button does nothing until that work finishes.
        /// </summary>
        public bool FilterAlreadyClicked = false;
        /// <summary>
        /// Default check state for rows in bulk modes 4 and 5. SelectAllAction and
        /// DeselectAllAction change it, and rows take it up on the next rebuild of those modes.
        /// </summary>
        public bool SelectAll = true;
        /// <summary>
        /// When true, the bulk modes keep each row's existing Checked value instead of applying
        /// SelectAll to every row.
        /// </summary>
        public bool SelectOne = false;
        /// <summary>
        /// Becomes false after GetTimeSheet gets an empty or failed result, or after a rebuild
        /// counts no rows. While it is false, the tap and swipe handlers skip their row lookups and
        /// updates.
        /// </summary>
        public bool RecordFound = true;
        /// <summary>
        /// Holds the CheckApprovable result for the row most recently processed in modes 1 to 3.
        /// </summary>
        public bool Approvable;
        /// <summary>
        /// Rule switches and the approver's level, passed to CheckApprovable for every row. Nothing
        /// in this class assigns them, so they keep their defaults unless they are set from
        /// outside.
        /// </summary>
        public bool RequireProgressive;
        public bool RequireMissingPunchCheck;
        public bool RequireAbsentCheck;
        public int ApprovalLevel;

        /// <summary>
        /// Count of rows placed in the list by the latest rebuild. A count of zero makes the end of
        /// InitData clear the list.
        /// </summary>
        public int TotalRecord = 0;
        /// <summary>
        /// Pay cycle descriptions, fetched only on the first InitData call. Each one yields a
        /// previous-period and a current-period entry in PayPeriodList.
        /// </summary>
        public ObservableCollection<PayCycleDescription> PayCycleDesc = new ObservableCollection<PayCycleDescription>();
        /// <summary>
        /// Filter page state: name fields, eight group selections and picker lists. Its
        /// FilterClicked event triggers LoadData.
        /// </summary>
        public GroupFilterViewModel _filterViewModel;
        /// <summary>
        /// Recomputed at each InitData call from the filter fields.
        /// </summary>
        public bool FilterStatus = false;
        /// <summary>
        /// Platform folder prefix for row icons, set by InitData before any rows are built.
        /// </summary>
        public string ImagePath;

        private string _MenuTitle;
        public string MenuTitle
        {
            get { return this._MenuTitle; }
            set
            {
                this._MenuTitle = value;
                this.OnPropertyChanged("MenuTitle");
            }
        }
        private bool _ShowSelect = true;
        public bool ShowSelect
        {
            get { return this._ShowSelect; }
            set
            {
                this._ShowSelect = value;
                this.OnPropertyChanged("ShowSelect");
            }
        }

        private bool _ShowPicker = true;
        public bool ShowPicker
        {
            get { return this._ShowPicker; }
            set
            {
                this._ShowPicker = value;
                this.OnPropertyChanged("ShowPicker");
            }
        }

        private string _GroupCaption;
        public string GroupCaption
        {
            get { return this._GroupCaption; }
            set
            {
                this._GroupCaption = value;
                this.OnPropertyChanged("GroupCaption");
            }
        }

        private string _NameOrId;
        /// <summary>
        /// Recomputed from the employee display setting on every read, so a value given to the
        /// setter lasts only until the next read. Setting 0 gives the ID label; any other value
        /// gives the Name label.
        /// </summary>
        public string NameOrId
        {
            get
            {
                if (App.Context.Settings.nEmployeeDisplayEnum == 0)
                    this._NameOrId = PortableResources.Resources.AppResources.ID;
                else
                    this._NameOrId = PortableResources.Resources.AppResources.Name;

                return this._NameOrId;
            }
            set
            {
                this._NameOrId = value;
                this.OnPropertyChanged("NameOrId");
            }
        }

        private string _DescOrCode;
        /// <summary>
        /// Same pattern as NameOrId, driven by the group display setting: 0 gives the Code label,
        /// any other value gives the Description label.
        /// </summary>
        public string DescOrCode
        {
            get
            {
                if (App.Context.Settings.nGroupDisplayEnum == 0)
                    this._DescOrCode = PortableResources.Resources.AppResources.Code;
                else
                    this._DescOrCode = PortableResources.Resources.AppResources.Description;

                return this._DescOrCode;
            }
            set
            {
                this._DescOrCode = value;
                this.OnPropertyChanged("DescOrCode");
            }
        }

        private string _SelectedFilter;
        public string SelectedFilter
        {
            get { return this._SelectedFilter; }
            set
            {
                this._SelectedFilter = value;
                this.OnPropertyChanged("SelectedFilter");
            }
        }

        public ICommand FilterAction { get; protected set; }

        /// <summary>
        /// First and second lines of the message announced by the "Error" message. The same pair
        /// carries success, failure and no-record texts.
        /// </summary>
        private string _errorMessage1 = "";
        public string errorMessage1
        {
            get { return _errorMessage1; }
            set
            {
                _errorMessage1 = value;
                this.OnPropertyChanged("errorMessage1");
            }
        }

        private string _errorMessage2 = "";
        public string errorMessage2
        {
            get { return _errorMessage2; }
            set
            {
                _errorMessage2 = value;
                this.OnPropertyChanged("errorMessage2");
            }
        }

        /// <summary>
        /// The group, exception and approval commands set View1A and clear View1B. Sort by name
        /// does the reverse.
        /// </summary>
        private bool _View1A = true;
        public bool View1A
        {
            get { return _View1A; }
            set
            {
                _View1A = value;
                this.OnPropertyChanged("View1A");
            }
        }

        private bool _View1B = false;
        public bool View1B
        {
            get { return _View1B; }
            set
            {
                _View1B = value;
                this.OnPropertyChanged("View1B");
            }
        }

        public int taps = 0;

        /// <summary>
        /// Set to 1 by approveClean and to 2 by approveSelect.
        /// </summary>
        public int nApproveType = 0;
        public int nNotApproved = 0;
        /// <summary>
        /// Set to 1 when a bulk approval mode starts. It returns to 0 on cancel or after a
        /// successful approval.
        /// </summary>
        public int nTapOn = 0;

        private bool _isSwipe = false;
        public bool isSwipe
        {
            get { return _isSwipe; }
            set
            {
                _isSwipe = value;
                this.OnPropertyChanged("isSwipe");
            }
        }
        /// <summary>
        /// Comma-separated timesheet sequence numbers waiting to be approved, for example "12,15".
        /// The tap, swipe and ApproveIt paths append to it, and WriteApproval sends and empties it.
        /// Modes 4 and 5 also reset it when they start.
        /// </summary>
        public string cTimeSheetNumber = "";

        /// <summary>
        /// View3 is on outside the bulk modes and View4 inside them. Modes 4 and 5 swap them, while
        /// cancel, submit and the start of every InitData call restore View3.
        /// </summary>
        private bool _View3 = true;
        public bool View3
        {
            get { return _View3; }
            set
            {
                _View3 = value;
                this.OnPropertyChanged("View3");
            }
        }

        private bool _View4 = false;
        public bool View4
        {
            get { return _View4; }
            set
            {
                _View4 = value;
                this.OnPropertyChanged("View4");
            }
        }

        /// <summary>
        /// Only ever cleared here, by cancel and submit.
        /// </summary>
        private bool _View5 = false;
        public bool View5
        {
            get { return _View5; }
            set
            {
                _View5 = value;
                this.OnPropertyChanged("View5");
            }
        }

        private ICommand _submitApproval;
        private ICommand _cancelApproval;
        private ICommand _approveClean;
        private ICommand _approveSelect;
        private ICommand _sortByGroup;
        private ICommand _sortByName;
        private ICommand _sortByException;

        public ICommand submitApproval
        {
            get
            {
                return this._submitApproval;
            }

            set
            {
                this._submitApproval = value;
                this.OnPropertyChanged("submitApproval");
            }
        }
        public ICommand cancelApproval
        {
            get
            {
                return this._cancelApproval;
            }

            set
            {
                this._cancelApproval = value;
                this.OnPropertyChanged("cancelApproval");
            }
        }
        public ICommand approveClean
        {
            get
            {
                return this._approveClean;
            }

            set
            {
                this._approveClean = value;
                this.OnPropertyChanged("approveClean");
            }
        }
        public ICommand approveSelect
        {
            get
            {
                return this._approveSelect;
            }

            set
            {
                this._approveSelect = value;
                this.OnPropertyChanged("approveSelect");
            }
        }
        public ICommand sortByGroup
        {
            get
            {
                return this._sortByGroup;
            }

            set
            {
                this._sortByGroup = value;
                this.OnPropertyChanged("sortByGroup");
            }
        }

        public ICommand sortByName
        {
            get
            {
                return this._sortByName;
            }

            set
            {
                this._sortByName = value;
                this.OnPropertyChanged("sortByName");
            }
        }

        public ICommand sortByException
        {
            get
            {
                return this._sortByException;
            }

            set
            {
                this._sortByException = value;
                this.OnPropertyChanged("sortByException");
            }
        }

        public ICommand OpenTimesheetCommand { get; protected set; }

        public ICommand SelectAllAction { get; protected set; }
        public ICommand DeselectAllAction { get; protected set; }

        public ICommand BackTap { get; set; }


        private bool _CheckedAll;
        private bool _CheckedGroup;
        private bool _CheckedAllVisible = true;
        public bool CheckedAllVisible
        {
            get { return _CheckedAllVisible; }
            set
            {
                _CheckedAllVisible = value;
                OnPropertyChanged("CheckedAllVisible");
            }
        }

        private bool _CheckedGroupVisible = true;
        public bool CheckedGroupVisible
        {
            get { return _CheckedGroupVisible; }
            set
            {
                _CheckedGroupVisible = value;
                OnPropertyChanged("CheckedGroupVisible");
            }
        }

        private PayPeriod _pSelectedPeriod;
        public PayPeriod pSelectedPeriod
        {
            get
            {
                return this._pSelectedPeriod;
            }
            set
            {
                this._pSelectedPeriod = value;
                this.OnPropertyChanged("pSelectedPeriod");
            }
        }

        private ObservableCollection<PickerItem> _PayPeriodList = new ObservableCollection<PickerItem>();
        public ObservableCollection<PickerItem> PayPeriodList
        {
            get { return _PayPeriodList; }
            set
            {
                _PayPeriodList = value;
                OnPropertyChanged("PayPeriodList");
            }
        }

        /// <summary>
        /// Grouped query for the current mode. ApproveIt enumerates it again to find the checked
        /// rows.
        /// </summary>
        public IEnumerable<Grouping<string, TimesheetSummary>> sorted;

        /// <summary>
        /// Summaries from the last GetTimeSheet call. Every mode queries this list.
        /// </summary>
        public ObservableCollection<TimesheetSummary> _timesheetSummaryList;

        private ObservableCollection<Grouping<string, TimesheetSummary>> _EmployeesGrouped;
        public ObservableCollection<Grouping<string, TimesheetSummary>> EmployeesGrouped
        {
            get { return _EmployeesGrouped; }
            set
            {
                _EmployeesGrouped = value;
                OnPropertyChanged("EmployeesGrouped");
            }
        }

        /// <summary>
        /// Reads as true whenever CheckedAll is true, and that forced value is written back to the
        /// field.
        /// </summary>
        public bool CheckedGroup
        {
            get
            {
                if (CheckedAll) { _CheckedGroup = true; }

                return _CheckedGroup;
            }
            set { _CheckedGroup = value; }
        }

        public bool CheckedAll
        {
            get { return _CheckedAll; }
            set { _CheckedAll = value; }
        }

        private bool _Sort1;
        private bool _Sort2;
        private bool _Sort3;
        private bool PeriodChanged;

        /// <summary>
        /// Each Sort setter sets check-all and check-group visibility whatever value it receives.
        /// So the last of Sort1, Sort2 and Sort3 to be assigned decides visibility: Sort2 hides the
        /// controls, and the other two show them.
        /// </summary>
        public bool Sort1
        {
            get { return _Sort1; }
            set
            {
                _Sort1 = value;

                CheckedAllVisible = true;
                CheckedGroupVisible = true;

                OnPropertyChanged("Sort1");
            }
        }
        public bool Sort2
        {
            get { return _Sort2; }
            set
            {
                _Sort2 = value;

                CheckedAllVisible = false;
                CheckedGroupVisible = false;

                OnPropertyChanged("Sort2");
            }
        }
        public bool Sort3
        {
            get { return _Sort3; }
            set
            {
                _Sort3 = value;

                CheckedAllVisible = true;
                CheckedGroupVisible = true;

                OnPropertyChanged("Sort3");
            }
        }

        private PickerItem _selectedPayPeriod;
        /// <summary>
        /// Expects a non-null item from PayPeriodList. It records the item's index in
        /// App.nPeriodSession so later visits reopen the same entry. A negative ID maps to the
        /// previous period and a positive ID to the current one, and the item's Code becomes the
        /// pay cycle filter. For example, ID -2 with Code B selects the previous period of cycle B.
        /// </summary>
        public PickerItem SelectedPayPeriod
        {
            get { return _selectedPayPeriod; }
            set
            {
                _selectedPayPeriod = value;

                var selectedpayperiod = PayPeriodList.Where(x => x.ID == _selectedPayPeriod.ID && x.Code == _selectedPayPeriod.Code).FirstOrDefault();
                App.nPeriodSession = PayPeriodList.IndexOf(selectedpayperiod);

                this.SelectedPeriodEnum = (_selectedPayPeriod.ID < 0) ? FenteRio.Data.Enumerations.PayPeriod.Previous : FenteRio.Data.Enumerations.PayPeriod.Current;
                selectedPayCycleDesc = _selectedPayPeriod.Code;

                // While nType is still 0, which holds when InitData sets the first selection
                // itself, no reload starts. After that, a change marks PeriodChanged so InitData
                // refetches before rebuilding the current mode.
                if(nType > 0)
                {
                    this.PeriodChanged = true;
                    CallTimeSheet(this.SelectedPeriodEnum, nType);
                }

                this.OnPropertyChanged("SelectedPayPeriod");
            }
        }

        public int selectedPayCycle;
        /// <summary>
        /// Current list mode. It stays 0 until the first InitData call reaches its assignment.
        /// Values: 1 by group, 2 by name, 3 by exception, 4 bulk approval of clean rows, 5 bulk
        /// approval of any approvable row.
        /// </summary>
        public int nType = 0;
        /// <summary>
        /// Period sent with the summary request. It follows the sign of the selected picker ID.
        /// </summary>
        public PayPeriod SelectedPeriodEnum;
        /// <summary>
        /// Value that every list query compares with cPayCycleDescription. It is null when the
        /// picker holds the fallback entries, which have no Code.
        /// </summary>
        private string selectedPayCycleDesc; 

        private void selectedEmployeeSwiped(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Takes an employee sequence number as text and appends that employee's timesheet sequence
        /// to cTimeSheetNumber. It moves the row from its first to its second tap state, then
        /// rebuilds the current mode. The number must belong to a row in _timesheetSummaryList,
        /// because an unmatched number gives index -1. The approval itself is sent later, by
        /// WriteApproval.
        /// </summary>
        public void OnSwiped(object s)
        {
            string id = s.ToString();
            int iSeq = Convert.ToInt32(id);

            int iId = _timesheetSummaryList.IndexOf(_timesheetSummaryList.Where(q => q.iEmployeeSeq == iSeq).FirstOrDefault());

            // The first entry goes in without a leading comma; later entries are joined with
            // commas.
            if (cTimeSheetNumber == "")
            {
                cTimeSheetNumber = _timesheetSummaryList[iId].iTimesheetSeq.ToString();
            }
            else
            {
                cTimeSheetNumber = cTimeSheetNumber + "," + _timesheetSummaryList[iId].iTimesheetSeq.ToString();
            }

            if (RecordFound)
            {
                _timesheetSummaryList[iId].Tap1 = false;
                _timesheetSummaryList[iId].Tap2 = true;
            }

            CallTimeSheet(SelectedPeriodEnum, nType);
        }

        /// <summary>
        /// First tap on an approve icon. It queues the row's timesheet the same way OnSwiped does,
        /// then goes straight on to OnTapped2, which sends the queue, and then rebuilds the current
        /// mode. WriteApproval is async void, so this rebuild starts without waiting for the
        /// server's reply.
        /// </summary>
        void OnTapped1(object s)
        {
            string id = s.ToString();
            int iSeq = Convert.ToInt32(id);

            int iId = _timesheetSummaryList.IndexOf(_timesheetSummaryList.Where(q => q.iEmployeeSeq == iSeq).FirstOrDefault());

            if (cTimeSheetNumber == "")
            {
                cTimeSheetNumber = _timesheetSummaryList[iId].iTimesheetSeq.ToString();
            }
            else
            {
                cTimeSheetNumber = cTimeSheetNumber + "," + _timesheetSummaryList[iId].iTimesheetSeq.ToString();
            }

            if (RecordFound) {
                _timesheetSummaryList[iId].Tap1 = false;
                _timesheetSummaryList[iId].Tap2 = true;
            }

            OnTapped2(s);

            CallTimeSheet(SelectedPeriodEnum, nType);
        }

        /// <summary>
        /// Second tap state: clears Tap2 on the row and sends whatever cTimeSheetNumber holds. When
        /// RecordFound is false the row lookup is skipped, and only the send happens.
        /// </summary>
        void OnTapped2(object s)
        {
            string id = s.ToString();
            int iSeq = Convert.ToInt32(id);

            int iId = 0;
            if (RecordFound)
                iId = _timesheetSummaryList.IndexOf(_timesheetSummaryList.Where(q => q.iEmployeeSeq == iSeq).FirstOrDefault());

            if (RecordFound)
                _timesheetSummaryList[iId].Tap2 = false;

            WriteApproval();
        }
        #endregion
        #region Constructor
        /// <summary>
        /// Starts the group caption lookup without awaiting it, connects the filter page's
        /// FilterClicked event to LoadData, and creates the commands. The sort and approval
        /// commands pass their mode number to CallTimeSheet, which hands it to InitData.
        /// </summary>
        public ManageTimeSheetViewModel(INavigation navigation)
        {
            GetGroup();
            _navigation = navigation;
            _filterViewModel = new GroupFilterViewModel(_navigation);
            this._filterViewModel.FilterClicked += _filterViewModel_FilterClicked;

            sortByGroup = new Command(() =>
            {
                this.View1A = true;
                this.View1B = false;
                CallTimeSheet(SelectedPeriodEnum, 1);
            });

            sortByName = new Command(() =>
            {
                this.View1A = false;
                this.View1B = true;
                CallTimeSheet(SelectedPeriodEnum, 2);
            });

            sortByException = new Command(() =>
            {
                this.View1A = true;
                this.View1B = false;
                CallTimeSheet(SelectedPeriodEnum, 3);
            });

            // Mode 4 shows only unapproved, approvable rows without missing-punch or absence
            // flags, taken from the list already loaded. A normal list must therefore have been
            // built first, so that lApprovable is set on the rows.
            approveClean = new Command(() =>
            {
                this.View1A = true;
                this.View1B = false;
                nApproveType = 1;
                CallTimeSheet(SelectedPeriodEnum, 4);
                View4 = true;
                nTapOn = 1;
            });

            // Mode 5 makes the same selection as mode 4 but keeps rows that carry exception flags.
            approveSelect = new Command(() =>
            {
                this.View1A = true;
                this.View1B = false;
                nApproveType = 2;
                CallTimeSheet(SelectedPeriodEnum, 5);
                View4 = true;
                nTapOn = 1;
            });

            // Leaves bulk approval without sending anything and returns to the group-sorted list.
            // cTimeSheetNumber is left unchanged until the next bulk mode or send clears it.
            cancelApproval = new Command(() =>
            {
                View3 = true;
                View4 = false;
                View5 = false;
                CallTimeSheet(SelectedPeriodEnum, 1);
                nTapOn = 0;
            });


            // Collects the checked rows into cTimeSheetNumber, sends them, then returns to mode 1.
            // ApproveIt ends in the async void WriteApproval, so the mode 1 rebuild starts before
            // the approval reply arrives; WriteApproval rebuilds again once the approval succeeds.
            submitApproval = new Command(() =>
            {
                View3 = true;
                View4 = false;
                View5 = false;

                ApproveIt();

                nType = 1;

                CallTimeSheet(SelectedPeriodEnum, nType);
            });

            // FilterAlreadyClicked ignores repeated taps while the awaits run. On first use this
            // fills the paycode list and builds the status picker once, then pushes the filter
            // page. The flag clears when the push returns or fails, not when the filter page
            // closes.
            FilterAction = new Command(async () =>
            {
                if (!FilterAlreadyClicked)
                {
                    FilterAlreadyClicked = true;

                    try
                    {
                        if (_filterViewModel.PaycodePickerItemList == null)
                        {
                            await _filterViewModel.InitData();
                            // Defaults the paycode picker to its first entry, so InitData must
                            // have produced at least one item.
                            _filterViewModel.SelectedPaycodePickerItem = _filterViewModel.PaycodePickerItemList[0];

                        }

                        if (_filterViewModel.StatusPickerItemList == null)
                        {
                            // Status choices with IDs 0 to 4. ID 0 is the All entry, which is
                            // selected by default and also used as the picker's All caption.
                            List<PickerItem> ePickerItems = new List<PickerItem>();
                            ePickerItems.Add(new PickerItem() { ID = 0, Description = PortableResources.Resources.AppResources.All});
                            ePickerItems.Add(new PickerItem() { ID = 1, Description = PortableResources.Resources.AppResources.Approved });
                            ePickerItems.Add(new PickerItem() { ID = 2, Description = PortableResources.Resources.AppResources.CleanPunch });
                            ePickerItems.Add(new PickerItem() { ID = 3, Description = PortableResources.Resources.AppResources.MissingPunch });
                            ePickerItems.Add(new PickerItem() { ID = 4, Description = PortableResources.Resources.AppResources.Absent});

                            _filterViewModel.StatusPickerItemList = new ObservableCollection<PickerItem>(ePickerItems);
                            _filterViewModel.SelectedStatusPickerItem = _filterViewModel.StatusPickerItemList[0];
                            _filterViewModel.PickerAll = _filterViewModel.StatusPickerItemList[0].Description;
                        }



                        await _navigation.PushAsync(new GroupFilterView(_filterViewModel) { Title = PortableResources.Resources.AppResources.FilterGroup });
                    }
                    catch (Exception ex)
                    {
                        this.DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                        this.PostError(ex);
                    }

                    FilterAlreadyClicked = false;
                }
            });

            // Pushes the view for timesheets not yet opened, passing the selected period and
            // _functionKeyObj. The push is not awaited.
            OpenTimesheetCommand = new Command(() =>
            {
                this._navigation.PushAsync(new TimesheetUnopenedView(SelectedPeriodEnum, this._functionKeyObj));
            });

            // Changes only the default check state. Rows follow it on the next mode 4 or 5
            // rebuild, and only while SelectOne is false.
            SelectAllAction = new Command(async () =>
            {
                SelectAll = true;
            });

            DeselectAllAction = new Command(async () =>
            {
                SelectAll = false;
            });



            // Stops the page timer first, so it cannot close the screen a second time. With more
            // than two pages on the stack, the page just below this one is removed before
            // CloseScreen; for a stack of three, the page at index 1 goes.
            BackTap = new Command(() =>
            {
                DisableTimer();

                if (_navigation.NavigationStack.Count > 2)
                {
                    Page page = _navigation.NavigationStack[_navigation.NavigationStack.Count - 2];
                    this._navigation.RemovePage(page);
                    CloseScreen();
                }
                else
                {
                    CloseScreen();
                }

            });

        }
        #endregion

        #region Methods

        #region Timer
        /// <summary>
        /// Event data carrying a single time value.
        /// </summary>
        public class TimeOfTick : EventArgs
        {
            DateTime TimeNow;
            public DateTime Time
            {
                get { return this.TimeNow; }
                set { TimeNow = value; }
            }

            public TimeOfTick()
            { }
        }

        /// <summary>
        /// Inactivity timer for this page. EnableTimer creates it and DisableTimer releases it.
        /// </summary>
        private Timer_PageDisplay PageDisplayTimer;
        /// <summary>
        /// Disables any existing timer, creates a new one and enables it. The clock profile's
        /// key-press timeout is in seconds and becomes the interval in milliseconds: 30 gives
        /// 30000. The start delay is 500 ms, and OnTick is the callback. Errors are posted, not
        /// rethrown.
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
                PageDisplayTimer.DelayStartInMilliSeconds = 500;
                PageDisplayTimer.Timing(OnTick, null);
            }
            catch (Exception ex)
            {
                this.PostError(ex);
            }
        }

        /// <summary>
        /// Disables, stops and disposes the timer, then drops the reference so the next EnableTimer
        /// starts fresh. Nothing happens when no timer exists.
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
                this.PostError(ex);
            }
        }

        /// <summary>
        /// Closes the screen when the timer fires. With more than two pages stacked, the page right
        /// below is removed first, but only when its ToString matches the function key view's full
        /// type name, which is what ToString returns for a type that does not override it. Returns
        /// false on every path.
        /// </summary>
        private bool OnPunchTimerTick()
        {
            try
            {
                if (_navigation.NavigationStack.Count > 2)
                {
                    Page page = _navigation.NavigationStack[_navigation.NavigationStack.Count - 2];

                    if (page.ToString() == "TalvaFen.Views.FunckeyView")
                    {
                        this._navigation.RemovePage(page);
                    }
                    CloseScreen();
                }
                else
                {
                    CloseScreen();
                }

                // Stops the timer after the screen closes, so it does not fire again for this
                // page.
                PageDisplayTimer.StopTiming();
            }
            catch (Exception ex)
            {
                this.PostError(ex);
            }

            return false;

        }

        /// <summary>
        /// Timer callback. Any exception from closing the screen shows the generic error and is
        /// posted.
        /// </summary>
        private void OnTick(object args)
        {
            try

            {
                OnPunchTimerTick();
            }
            catch (Exception ex)
            {
                this.DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                this.PostError(ex);
            }
        }
        #endregion

        #region OpenTimesheet
        private void CallAddTimesheet()
        {
            this._navigation.PushAsync(new TimesheetUnopenedView(SelectedPeriodEnum, this._functionKeyObj));
        }
        #endregion


        #region InitData

        #region callInitData
        /// <summary>
        /// Fire-and-forget entry into InitData for commands and setters that cannot await.
        /// payPeriod is not read, because InitData uses SelectedPeriodEnum. This nType parameter is
        /// the requested mode and hides the field of the same name.
        /// </summary>
        private async void CallTimeSheet(PayPeriod payPeriod, int nType)
        {
            await this.InitData(nType); 
        }
        #endregion

        /// <summary>
        /// Walks the current sorted query, which is deferred and so runs again here against the
        /// rows' current values, and appends the timesheet sequence of each checked row to
        /// cTimeSheetNumber before sending. Starting from an empty queue, checked sequences 12 and
        /// 15 give "12,15".
        /// </summary>
        private void ApproveIt()
        {
            foreach (Grouping<string, TimesheetSummary> EmployeeGroup in sorted)
            {
                foreach (var Timesheet in EmployeeGroup.GroupItems)
                {
                    if (Timesheet.Checked == false)
                    {
                        continue;
                    }

                    if (cTimeSheetNumber == "")
                    {
                        cTimeSheetNumber = Timesheet.iTimesheetSeq.ToString();
                    }
                    else
                    {
                        cTimeSheetNumber = cTimeSheetNumber + "," + Timesheet.iTimesheetSeq.ToString();
                    }
                }
            }
            WriteApproval();
        }

        /// <summary>
        /// Does nothing when the queue is empty. Otherwise it sends the queue with the current
        /// network state. The result counts as approved when the reply code is Success and at least
        /// one returned item reports Success; it then shows the success text, refetches, rebuilds
        /// the current mode and resets nTapOn. Any other outcome shows an error, and the queue is
        /// cleared once the request returns.
        /// </summary>
        public async void WriteApproval()
        {
            if (cTimeSheetNumber != "")
            {
                IsBusy = true;
                var Response = await App.Context.ApproveTimesheets(cTimeSheetNumber, CheckNetworkConnection(), "");
                IsBusy = false;

                if (Response._errorCode == ErrorCodes.Success)
                {
                    if (Response.DataList != null)
                    {
                        // One successful item is enough for the whole request to take the success
                        // path.
                        var rDataList = Response.DataList.Where(x => x.Success == true).ToList();

                        if (rDataList != null && rDataList.Count > 0)
                        {
                            errorMessage1 = PortableResources.Resources.AppResources.Success;
                            errorMessage2 = PortableResources.Resources.AppResources.ApprovalUpdated;

                            // The same message name is sent for success and failure; errorMessage1
                            // and errorMessage2 tell the two apart.
                            MessagingCenter.Send<ManageTimeSheetViewModel>(this, "Error");

                            // GetTimeSheet is awaited so the rebuild that follows sees the fresh
                            // list; CallTimeSheet itself is not awaited.
                            await GetTimeSheet(); 
                            CallTimeSheet(this.SelectedPeriodEnum, nType);

                            nTapOn = 0;
                            cTimeSheetNumber = "";
                        }
                        else
                        {
                            errorMessage1 = PortableResources.Resources.AppResources.Error;
                            errorMessage2 = PortableResources.Resources.AppResources.ApprovalFailed;
                            MessagingCenter.Send<ManageTimeSheetViewModel>(this, "Error");
                        }
                    }
                    else
                    {
                        errorMessage1 = PortableResources.Resources.AppResources.Error;
                        errorMessage2 = PortableResources.Resources.AppResources.ApprovalFailed;
                        MessagingCenter.Send<ManageTimeSheetViewModel>(this, "Error");
                    }
                }
                else
                {
                    this.DisplayError(Response._errorCode);
                }

                cTimeSheetNumber = "";
            }
        }


        /// <summary>
        /// Replaces the three sort commands with versions that only rebuild the list and leave
        /// View1A and View1B unchanged.
        /// </summary>
        public void InitButton()
        {
            sortByGroup = new Command(() =>
            {
                CallTimeSheet(SelectedPeriodEnum, 1);
            });

            sortByName = new Command(() =>
            {
                CallTimeSheet(SelectedPeriodEnum, 2);
            });

            sortByException = new Command(() =>
            {
                CallTimeSheet(SelectedPeriodEnum, 3);
            });
        }


        /// <summary>
        /// Raised by the filter page. It rebuilds the current mode with the new filter values.
        /// </summary>
        private void _filterViewModel_FilterClicked(object sender, EventArgs e)
        {
            this.LoadData();
        }

        /// <summary>
        /// Rebuilds the current mode. Modes 1 to 3 refetch from the server inside InitData; modes 4
        /// and 5 reuse the list already in memory.
        /// </summary>
        public async void LoadData()
        {
            await InitData(nType);
        }

        /// <summary>
        /// Fetches the group definitions and, when a group-by number is configured, shows that
        /// group's caption. If no group matches, reading the caption of the null result throws.
        /// SingleOrDefault also throws when several groups match. Either way the catch shows the
        /// generic error.
        /// </summary>
        public async void GetGroup()
        {
            try
            {
                ObservableCollection<Group> _groupList = new ObservableCollection<Group>();

                this.IsBusy = true;
                _groupList = await App.Context.GetGroup();
                this.IsBusy = false;

                if (App.Context.Settings.nGroupNumberToGroupBy > 0)
                {
                    this.GroupCaption = _groupList.SingleOrDefault(s => s.iGroupNumber == App.Context.Settings.nGroupNumberToGroupBy).cGroupCaption;
                }
            }
            catch (Exception ex)
            {
                this.DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                this.PostError(ex);
            }
        }

        /// <summary>
        /// Decides whether the approver may approve one timesheet. With progressive approval
        /// required, the approver's level must be exactly one above the timesheet's status: level 2
        /// passes a status of 1 but not 0 or 2. A missing-punch or absence flag blocks approval
        /// only when the matching check is required. With no rule switched on, every timesheet
        /// passes.
        /// </summary>
        private bool CheckApprovable(bool _RequireProgressive, bool _RequireMissingPunchCheck, bool _RequireAbsentCheck, int _ApprovalLevel, int _nApprovalStatus, bool _lAbsenceException, bool _lMissPunchException)
        {
            if (_RequireProgressive == true)
            {
                if (_ApprovalLevel != _nApprovalStatus + 1)
                {
                    return false;
                }
            }

            if (_RequireMissingPunchCheck == true && _lMissPunchException == true)
            {
                return false;
            }

            if (_RequireAbsentCheck == true && _lAbsenceException == true)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fetches summaries for SelectedPeriodEnum, narrowed by the filter page's group values,
        /// into _timesheetSummaryList and sets RecordFound. On an error code the list becomes empty
        /// and the error is shown. On an exception, busy is cleared and the list keeps its previous
        /// value.
        /// </summary>
        public async Task GetTimeSheet()
        {
            ObservableCollection<GroupValue> _GroupValueList = new ObservableCollection<GroupValue>();

            // Slots 1 to 8 map to the filter page's eight group fields. A slot is sent only when
            // its text is non-empty, using the selected item's group number and value. Case 0 adds
            // nothing.
            for (int i = 0; i <= 8; i++)
            {
                switch (i)
                {
                    case 0:   //Do nothing
                        break;
                    case 1:
                        // Reads SelectedGroupItem1 whenever GroupText1 has text, so a group item
                        // must be selected with the text; the same holds for every slot.
                        if (_filterViewModel.GroupText1 != null && _filterViewModel.GroupText1 != "")
                            _GroupValueList.Add(new GroupValue
                            {
                                iGroupNumber = _filterViewModel.SelectedGroupItem1.iGroupNumber,
                                cGroupValue = _filterViewModel.SelectedGroupItem1.cGroupValue,
                            });
                        break;
                    case 2:
                        if (_filterViewModel.GroupText2 != null && _filterViewModel.GroupText2 != "")
                            _GroupValueList.Add(new GroupValue
                            {
                                iGroupNumber = _filterViewModel.SelectedGroupItem2.iGroupNumber,
                                cGroupValue = _filterViewModel.SelectedGroupItem2.cGroupValue,
                            });
                        break;
                    case 3:
                        if (_filterViewModel.GroupText3 != null && _filterViewModel.GroupText3 != "")
                            _GroupValueList.Add(new GroupValue
                            {
                                iGroupNumber = _filterViewModel.SelectedGroupItem3.iGroupNumber,
                                cGroupValue = _filterViewModel.SelectedGroupItem3.cGroupValue,
                            });
                        break;
                    case 4:
                        if (_filterViewModel.GroupText4 != null && _filterViewModel.GroupText4 != "")
                            _GroupValueList.Add(new GroupValue
                            {
                                iGroupNumber = _filterViewModel.SelectedGroupItem4.iGroupNumber,
                                cGroupValue = _filterViewModel.SelectedGroupItem4.cGroupValue,
                            });
                        break;
                    case 5:
                        if (_filterViewModel.GroupText5 != null && _filterViewModel.GroupText5 != "")
                            _GroupValueList.Add(new GroupValue
                            {
                                iGroupNumber = _filterViewModel.SelectedGroupItem5.iGroupNumber,
                                cGroupValue = _filterViewModel.SelectedGroupItem5.cGroupValue,
                            });
                        break;
                    case 6:
                        if (_filterViewModel.GroupText6 != null && _filterViewModel.GroupText6 != "")
                            _GroupValueList.Add(new GroupValue
                            {
                                iGroupNumber = _filterViewModel.SelectedGroupItem6.iGroupNumber,
                                cGroupValue = _filterViewModel.SelectedGroupItem6.cGroupValue,
                            });
                        break;
                    case 7:
                        if (_filterViewModel.GroupText7 != null && _filterViewModel.GroupText7 != "")
                            _GroupValueList.Add(new GroupValue
                            {
                                iGroupNumber = _filterViewModel.SelectedGroupItem7.iGroupNumber,
                                cGroupValue = _filterViewModel.SelectedGroupItem7.cGroupValue,
                            });
                        break;
                    case 8:
                        if (_filterViewModel.GroupText8 != null && _filterViewModel.GroupText8 != "")
                            _GroupValueList.Add(new GroupValue
                            {
                                iGroupNumber = _filterViewModel.SelectedGroupItem8.iGroupNumber,
                                cGroupValue = _filterViewModel.SelectedGroupItem8.cGroupValue,
                            });
                        break;

                    default: //Do nothing
                        break;
                }
            }


            List<GroupValue> _GroupValueList1 = _GroupValueList.ToList();

            try
            {
                this.IsBusy = true;

                // Only the period and the group values vary; the other arguments are fixed as an
                // empty string and two zeros.
                DataResponseList<TimesheetSummary> TimesheetSummaryResult = await App.Context.GetTimesheetSummary<TimesheetSummary>(SelectedPeriodEnum, "", 0, _GroupValueList1 , 0); 

                this.IsBusy = false;

                if (TimesheetSummaryResult._errorCode == ErrorCodes.Success)
                {
                    _timesheetSummaryList = TimesheetSummaryResult.DataList;
                }
                else
                {
                    _timesheetSummaryList = new ObservableCollection<TimesheetSummary>();
                    this.DisplayError(TimesheetSummaryResult._errorCode);
                }


                // An empty or null list also clears the shown groups at once, so old rows do not
                // remain on screen when the mode branches skip their work.
                if (_timesheetSummaryList == null || _timesheetSummaryList.Count() == 0)
                {
                    RecordFound = false;
                    EmployeesGrouped = new ObservableCollection<Grouping<string, TimesheetSummary>>();
                }
                else
                {
                    RecordFound = true;
                }
            }
            catch (Exception ex)
            {
                this.IsBusy = false;
                this.DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                this.PostError(ex);
            }
        }
        #endregion

        #region DisplayMessage
        /// <summary>
        /// Sends the no-record text through the same message WriteApproval uses.
        /// </summary>
        private void ShowMessage()
        {
            errorMessage1 = PortableResources.Resources.AppResources.NoRecordFound;
            errorMessage2 = PortableResources.Resources.AppResources.FilterNoData;
            MessagingCenter.Send<ManageTimeSheetViewModel>(this, "Error");
        }
        #endregion

        #region InitData
        private async void callInitData(int _Type)
        {
            await InitData(_Type);
        }

        /// <summary>
        /// Rebuilds the list for mode _Type. The first block runs while the field nType is still 0
        /// or after SelectedPayPeriod has marked a change. It fetches data and, on the first call,
        /// also fills and selects the period picker. Only after that block is nType set to _Type,
        /// so the checks inside the block see the previous mode.
        /// </summary>
        public async Task InitData(int _Type)
        {
            View3 = true;
            View4 = false;

            // Tests the field nType, not the requested _Type. The field is 0 only until the first
            // call passes its assignment below.
            if (nType == 0 || this.PeriodChanged == true)
            {
                if (nType == 0)
                {
                    IsBusy = true;

                    DataResponseList<PayCycleDescription> PayCycleResult = await App.Context.GetPayCycleDescriptions<PayCycleDescription>();

                    IsBusy = false;

                    if (PayCycleResult._errorCode == ErrorCodes.Success)
                    {
                        PayCycleDesc = PayCycleResult.DataList;
                    }
                    else
                    {
                        this.DisplayError(PayCycleResult._errorCode);
                    }
                }

                try
                {
                    await GetTimeSheet(); //Need await because we need the return result of _timesheetSummaryList before we go further

                    if (nType == 0)
                    {
                        // Builds two entries per pay cycle. For cycles A and B the IDs are -1, 1,
                        // -2, 2, where a negative ID means the previous period, and each entry's
                        // Code is its cycle description. With no cycles, a plain previous and
                        // current pair without Code is added.
                        PayPeriodList.Clear();
                        int i = 1;
                        int nPayPeriodSetting;
                        string cCurrentPeriod;
                        int nPeriodSelected = 0;
                        int NewFlag = 0;

                        if (PayCycleDesc.Count() > 0)
                        {
                            foreach (var item in PayCycleDesc)
                            {
                                PayPeriodList.Add(new PickerItem { ID = i * -1, Description = "[" + PortableResources.Resources.AppResources.Previous_Pay_Period + "] - " + item.cDescription, Code = item.cDescription });
                                PayPeriodList.Add(new PickerItem { ID = i, Description = "[" + PortableResources.Resources.AppResources.Current_Pay_Period + "] - " + item.cDescription, Code = item.cDescription });
                                i++;
                            }
                        }
                        else
                        {
                            PayPeriodList.Add(new PickerItem { ID = -1, Description = "[" + PortableResources.Resources.AppResources.Previous_Pay_Period + "]"});
                            PayPeriodList.Add(new PickerItem { ID = 1, Description = "[" + PortableResources.Resources.AppResources.Current_Pay_Period + "]"});
                        }


                        // These settings supply the default cycle description and period direction
                        // used to choose the initial entry.
                        nPayPeriodSetting = App.Context.Settings.nPayPeriodEnum;
                        cCurrentPeriod = App.Context.Settings.cPayCycleDescription;

                        if (nType == 0)
                        {
                            // Looks for the entry whose Code is the configured cycle and whose ID
                            // sign matches the setting. Trace with cycles A and B, configured
                            // cycle B and setting 1: at index 2 NewFlag becomes -1 and does not
                            // match; at index 3 it becomes 1 and matches, so index 3, the current
                            // period of B, is chosen. If no Code matches, index 0 stays selected.
                            for (int j = 0; j < PayPeriodList.Count(); j++)
                            {
                                if (PayPeriodList[j].Code == cCurrentPeriod && NewFlag == nPayPeriodSetting)
                                {
                                    nPeriodSelected = j;
                                }

                                if (PayPeriodList[j].Code == cCurrentPeriod)
                                {
                                    if (PayPeriodList[j].ID > 0)
                                    {
                                        NewFlag = 1;
                                    }
                                    else
                                    {
                                        NewFlag = -1;
                                    }

                                    if (NewFlag == nPayPeriodSetting)
                                    {
                                        nPeriodSelected = j;
                                    }
                                }
                            }
                        
                            // A value of -1 means no period has been chosen yet this session.
                            // Otherwise the stored index is reused, so it must still be valid in
                            // the rebuilt list. Assigning SelectedPayPeriod here does not reload,
                            // because nType is still 0.
                            if (App.nPeriodSession == -1)
                            {
                                SelectedPayPeriod = PayPeriodList[nPeriodSelected];
                                App.nPeriodSession = nPeriodSelected;
                            }
                            else
                            {
                                SelectedPayPeriod = PayPeriodList[App.nPeriodSession];
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    // The summary list is dropped, the generic error is shown and the exception is
                    // posted. The mode branches below still run.
                    _timesheetSummaryList = null;
                    this.DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                    this.PostError(ex);
                }

                // Cleared whether or not the fetch succeeded, so one period change leads to one
                // pass through this block.
                PeriodChanged = false;
            }

            // From here on the requested mode is the current mode, which LoadData and
            // WriteApproval reuse.
            nType = _Type;

            // Device.OnPlatform takes its values in the order iOS, Android, Windows Phone. Icons
            // get no prefix on iOS, "Drawable/" on Android and "Assets/" on Windows.
            ImagePath = Device.OnPlatform(
                "",
                "Drawable/",
                "Assets/"
                );

            // The non-short-circuit | reads every field. A null field also sets FilterStatus,
            // because null is not equal to the empty string.
            if (_filterViewModel.FirstName != "" | _filterViewModel.LastName != "" |
                _filterViewModel.GroupText1 != "" | _filterViewModel.GroupText2 != "" |
                _filterViewModel.GroupText3 != "" | _filterViewModel.GroupText4 != "" |
                _filterViewModel.GroupText5 != "" | _filterViewModel.GroupText6 != "" |
                _filterViewModel.GroupText7 != "" | _filterViewModel.GroupText8 != "")
            {
                FilterStatus = true;
            }
            else
            {
                FilterStatus = false;
            }

            // Mode 1 shows every row of the selected cycle, grouped by cFullGroup and ordered by
            // group, then by full name.
            if (nType == 1)
            {
                Sort1 = true;
                Sort2 = false;
                Sort3 = false;

                // Outside the bulk modes the picker flag is on and the select flag is off.
                ShowPicker = true;
                ShowSelect = !ShowPicker;

                // Refetches with the period now selected. On the first InitData call this is a
                // second fetch, because the earlier one ran before SelectedPayPeriod had set
                // SelectedPeriodEnum.
                await GetTimeSheet();
                TotalRecord = 0;

                if (RecordFound == true)
                {
                    try
                    {
                        string cFN = _filterViewModel.FirstName;
                        string cLN = _filterViewModel.LastName; 
                        // A first-name filter takes precedence over a last-name filter. Both match
                        // as a substring, case-insensitively, by upper-casing both sides.
                        if (cFN != null && cFN.Length > 0)
                        {
                            this.sorted = from TimesheetSummary in _timesheetSummaryList
                                where TimesheetSummary.cPayCycleDescription == selectedPayCycleDesc
                                && TimesheetSummary.cEmployeeFirstName.ToUpper().Contains(cFN.ToUpper())
                                orderby TimesheetSummary.cFullGroup, TimesheetSummary.cFullName
                                group TimesheetSummary by TimesheetSummary.cFullGroup into EmployeeGroup
                                select new Grouping<string, TimesheetSummary>(EmployeeGroup.Key, EmployeeGroup);
                        }
                        else if (cLN != null  && cLN.Length > 0)
                        {
                            this.sorted = from TimesheetSummary in _timesheetSummaryList
                                where TimesheetSummary.cPayCycleDescription == selectedPayCycleDesc
                                && TimesheetSummary.cEmployeeLastName.ToUpper().Contains(cLN.ToUpper())
                                orderby TimesheetSummary.cFullGroup, TimesheetSummary.cFullName
                                group TimesheetSummary by TimesheetSummary.cFullGroup into EmployeeGroup
                                select new Grouping<string, TimesheetSummary>(EmployeeGroup.Key, EmployeeGroup);
                        }
                        else
                        {
                            this.sorted = from TimesheetSummary in _timesheetSummaryList
                                where TimesheetSummary.cPayCycleDescription == selectedPayCycleDesc
                                orderby TimesheetSummary.cFullGroup, TimesheetSummary.cFullName
                                group TimesheetSummary by TimesheetSummary.cFullGroup into EmployeeGroup
                                select new Grouping<string, TimesheetSummary>(EmployeeGroup.Key, EmployeeGroup);

                        }
                    

                        // Each row gets fresh display state: normal-list view flags, approvability
                        // and tap commands, an alternating colour and status icons. The row
                        // counter restarts in every group, so rows 1 and 3 of a group get #FFFFFF
                        // and row 2 gets #E1E1FE.
                        foreach (Grouping<string, TimesheetSummary> EmployeeGroup in sorted)
                        {
                            int iRow = 0;
                            foreach (TimesheetSummary Timesheet in EmployeeGroup.GroupItems)
                            {
                                Timesheet.View1 = true;
                                Timesheet.View2a = false;
                                Timesheet.View2b = false;

                                Approvable = CheckApprovable(RequireProgressive, RequireMissingPunchCheck, RequireAbsentCheck, ApprovalLevel, Timesheet.nApprovalStatus, Timesheet.lAbsenceException, Timesheet.lMissPunchException);

                                // Tap commands are attached only to unapproved rows that pass
                                // CheckApprovable. Other rows get no new command and are marked
                                // not approvable.
                                if (Approvable == true && Timesheet.lApprovalStatus == false)
                                {
                                    Timesheet._OnTapApprove1 = new Command(new Action<object>(OnTapped1));
                                    Timesheet._OnTapApprove2 = new Command(new Action<object>(OnTapped2));
                                    Timesheet.lApprovable = true;
                                }
                                else
                                {
                                    Timesheet.lApprovable = false;
                                }

                                TotalRecord++;

                                iRow++;

                                if (iRow % 2 == 1)
                                {
                                    Timesheet.rowColor = "#FFFFFF";
                                }
                                else
                                {
                                    Timesheet.rowColor = "#E1E1FE";
                                }

                                // Unapproved rows get the _bw approve icon and have Tap1 turned
                                // on. Approved rows get the plain icon, and their Tap1 is not
                                // changed here.
                                if (Timesheet.lApprovalStatus == false)
                                {
                                    Timesheet.icon1Source = ImagePath + "approval2_bw.png";
                                    Timesheet.Tap1 = true;
                                }
                                else
                                {
                                    Timesheet.icon1Source = ImagePath + "approval2.png";
                                }

                                if (Timesheet.lMissPunchException == true)
                                {
                                    Timesheet.icon2Source = ImagePath + "Missing.png";
                                }

                                if (Timesheet.lAbsenceException == true)
                                {
                                    Timesheet.icon3Source = ImagePath + "Absent.png";
                                }
                            }

                        }
                        // sorted is a deferred query, so building this collection runs it again.
                        // The rows are the same objects, so the values set in the loop carry over.
                        EmployeesGrouped = new ObservableCollection<Grouping<string, TimesheetSummary>>(this.sorted);
                    }
                    catch (Exception ex)
                    {
                        this.DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                        this.PostError(ex);
                    }
                }
            }

            // Mode 2 puts all matching rows into one group with an empty key, ordered by full
            // name.
            if (nType == 2)
            {
                Sort1 = false;
                Sort2 = true;
                Sort3 = false;

                ShowPicker = true;
                ShowSelect = !ShowPicker;

                TotalRecord = 0;

                await GetTimeSheet();

                if (RecordFound == true)
                {
                    try
                    {
                        string cFN = _filterViewModel.FirstName;
                        string cLN = _filterViewModel.LastName;
                        if (cFN != null && cFN.Length > 0)
                        {
                            this.sorted = from TimesheetSummary in _timesheetSummaryList
                                where TimesheetSummary.cPayCycleDescription == selectedPayCycleDesc
                                && TimesheetSummary.cEmployeeFirstName.ToUpper().Contains(cFN.ToUpper())
                                orderby TimesheetSummary.cFullName
                                group TimesheetSummary by "" into EmployeeGroup
                                select new Grouping<string, TimesheetSummary>(EmployeeGroup.Key, EmployeeGroup);
                        }
                        else if (cLN != null && cLN.Length > 0)
                        {
                            this.sorted = from TimesheetSummary in _timesheetSummaryList
                                where TimesheetSummary.cPayCycleDescription == selectedPayCycleDesc
                                && TimesheetSummary.cEmployeeLastName.ToUpper().Contains(cLN.ToUpper())
                                orderby TimesheetSummary.cFullName
                                group TimesheetSummary by "" into EmployeeGroup
                                select new Grouping<string, TimesheetSummary>(EmployeeGroup.Key, EmployeeGroup);
                        }
                        else
                        {
                            this.sorted = from TimesheetSummary in _timesheetSummaryList
                                where TimesheetSummary.cPayCycleDescription == selectedPayCycleDesc
                                orderby TimesheetSummary.cFullName
                                group TimesheetSummary by "" into EmployeeGroup
                                select new Grouping<string, TimesheetSummary>(EmployeeGroup.Key, EmployeeGroup);
                        }



                        foreach (Grouping<string, TimesheetSummary> EmployeeGroup in sorted)
                        {
                            int iRow = 0;
                            foreach (TimesheetSummary Timesheet in EmployeeGroup.GroupItems)
                            {
                                TotalRecord++;

                                iRow++;

                                if (iRow % 2 == 1)
                                {
                                    Timesheet.rowColor = "#FFFFFF";
                                }
                                else
                                {
                                    Timesheet.rowColor = "#E1E1FE";
                                }

                                if (Timesheet.lApprovalStatus == false)
                                {
                                    Timesheet.icon1Source = ImagePath + "approval2_bw.png";
                                    Timesheet.Tap1 = true;
                                }
                                else
                                {
                                    Timesheet.icon1Source = ImagePath + "approval2.png";
                                }

                                if (Timesheet.lMissPunchException == true)
                                {
                                    Timesheet.icon2Source = ImagePath + "Missing.png";
                                }

                                if (Timesheet.lAbsenceException == true)
                                {
                                    Timesheet.icon3Source = ImagePath + "Absent.png";
                                }

                                Timesheet.View1 = true;
                                Timesheet.View2a = false;
                                Timesheet.View2b = false;

                                Approvable = CheckApprovable(RequireProgressive, RequireMissingPunchCheck, RequireAbsentCheck, ApprovalLevel, Timesheet.nApprovalStatus, Timesheet.lAbsenceException, Timesheet.lMissPunchException);

                                if (Approvable == true && Timesheet.lApprovalStatus == false)
                                {
                                    Timesheet._OnTapApprove1 = new Command(new Action<object>(OnTapped1));
                                    Timesheet._OnTapApprove2 = new Command(new Action<object>(OnTapped2));
                                    Timesheet.lApprovable = true;
                                }
                                else
                                {
                                    Timesheet.lApprovable = false;
                                }
                            }

                        }
                        EmployeesGrouped = new ObservableCollection<Grouping<string, TimesheetSummary>>(this.sorted);
                    }
                    catch(Exception ex)
                    {
                        this.DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                        this.PostError(ex);
                    }
                }
            }

            // Mode 3 first labels every row by exception; a missing punch takes precedence over an
            // absence.
            if (nType == 3)
            {
                Sort1 = false;
                Sort2 = false;
                Sort3 = true;

                ShowPicker = true;
                ShowSelect = !ShowPicker;

                TotalRecord = 0;


                await GetTimeSheet();

                if (RecordFound == true)
                {
                    try
                    {
                        foreach (TimesheetSummary Timesheet in _timesheetSummaryList)
                        {
                            Timesheet.sortByException = "No Exception";
                            if (Timesheet.lMissPunchException == true)
                                Timesheet.sortByException = "Missing Punch";
                            else if (Timesheet.lAbsenceException == true)
                                Timesheet.sortByException = "Absent";
                        }
                        string cFN = _filterViewModel.FirstName;
                        string cLN = _filterViewModel.LastName;
                        if (cFN != null && cFN.Length > 0)
                        {
                            // The order key joins the label, both exception descriptions and the
                            // full name, so groups come out as Absent, Missing Punch, No
                            // Exception. Within a label, rows sort by exception text before name.
                            // Grouping keeps groups in order of first appearance.
                            this.sorted = from TimesheetSummary in _timesheetSummaryList
                                where TimesheetSummary.cPayCycleDescription == selectedPayCycleDesc
                                && TimesheetSummary.cEmployeeFirstName.ToUpper().Contains(cFN.ToUpper())
                                orderby TimesheetSummary.sortByException + TimesheetSummary.cExceptionDesc2 + TimesheetSummary.cExceptionDesc1 + TimesheetSummary.cFullName
                                group TimesheetSummary by TimesheetSummary.sortByException into EmployeeGroup
                                select new Grouping<string, TimesheetSummary>(EmployeeGroup.Key, EmployeeGroup);
                        }
                        else if (cLN != null && cLN.Length > 0)
                        {
                            this.sorted = from TimesheetSummary in _timesheetSummaryList
                                where TimesheetSummary.cPayCycleDescription == selectedPayCycleDesc
                                 && TimesheetSummary.cEmployeeLastName.ToUpper().Contains(cLN.ToUpper())
                                orderby TimesheetSummary.sortByException + TimesheetSummary.cExceptionDesc2 + TimesheetSummary.cExceptionDesc1 + TimesheetSummary.cFullName
                                group TimesheetSummary by TimesheetSummary.sortByException into EmployeeGroup
                                select new Grouping<string, TimesheetSummary>(EmployeeGroup.Key, EmployeeGroup);
                        }
                        else
                        { 
                            this.sorted = from TimesheetSummary in _timesheetSummaryList
                                where TimesheetSummary.cPayCycleDescription == selectedPayCycleDesc
                                orderby TimesheetSummary.sortByException + TimesheetSummary.cExceptionDesc2 + TimesheetSummary.cExceptionDesc1 + TimesheetSummary.cFullName
                                group TimesheetSummary by TimesheetSummary.sortByException into EmployeeGroup
                                select new Grouping<string, TimesheetSummary>(EmployeeGroup.Key, EmployeeGroup);
                        }

                        foreach (Grouping<string, TimesheetSummary> EmployeeGroup in sorted)
                        {
                            int iRow = 0;
                            foreach (TimesheetSummary Timesheet in EmployeeGroup.GroupItems)
                            {
                                TotalRecord++;

                                iRow++;

                                if (iRow % 2 == 1)
                                {
                                    Timesheet.rowColor = "#FFFFFF";
                                }
                                else
                                {
                                    Timesheet.rowColor = "#E1E1FE";
                                }

                                if (Timesheet.lApprovalStatus == false)
                                {
                                    Timesheet.icon1Source = ImagePath + "approval2_bw.png";
                                    Timesheet.Tap1 = true;
                                }
                                else
                                {
                                    Timesheet.icon1Source = ImagePath + "approval2.png";
                                }

                                if (Timesheet.lMissPunchException == true)
                                {
                                    Timesheet.icon2Source = ImagePath + "Missing.png";
                                }

                                if (Timesheet.lAbsenceException == true)
                                {
                                    Timesheet.icon3Source = ImagePath + "Absent.png";
                                }


                                Timesheet.View1 = true;
                                Timesheet.View2a = false;
                                Timesheet.View2b = false;

                                Approvable = CheckApprovable(RequireProgressive, RequireMissingPunchCheck, RequireAbsentCheck, ApprovalLevel, Timesheet.nApprovalStatus, Timesheet.lAbsenceException, Timesheet.lMissPunchException);

                                if (Approvable == true && Timesheet.lApprovalStatus == false)
                                {
                                    Timesheet._OnTapApprove1 = new Command(new Action<object>(OnTapped1));
                                    Timesheet._OnTapApprove2 = new Command(new Action<object>(OnTapped2));
                                    Timesheet.lApprovable = true;
                                }
                                else
                                {
                                    Timesheet.lApprovable = false;
                                }
                            }
                        }
                        EmployeesGrouped = new ObservableCollection<Grouping<string, TimesheetSummary>>(this.sorted);
                    }
                    catch (Exception ex)
                    {
                        this.DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                        this.PostError(ex);
                    }
                }
            }



            // Mode 4 does not refetch; it filters the list already in memory. Its lApprovable
            // condition relies on values set by an earlier mode 1 to 3 build. The loop then
            // recomputes lApprovable, and the final collection, which runs the query again, sees
            // those new values.
            if (nType == 4)
            {
                View3 = false;
                View4 = true;
                ShowPicker = false;
                ShowSelect = !ShowPicker;
                cTimeSheetNumber = "";
                // Counts the unapproved rows shown. The query admits only unapproved rows, so this
                // count ends equal to TotalRecord.
                nNotApproved = 0;

                TotalRecord = 0;


                try
                {
                    string cFN = _filterViewModel.FirstName;
                    string cLN = _filterViewModel.LastName;
                    if (cFN != null && cFN.Length > 0)
                    {
                        // Unlike modes 1 to 3, rows here are grouped by cGroupByDescription.
                        this.sorted = from TimesheetSummary in _timesheetSummaryList
                            orderby TimesheetSummary.cFullName
                            where TimesheetSummary.cPayCycleDescription == selectedPayCycleDesc
                                  && TimesheetSummary.lAbsenceException == false
                                  && TimesheetSummary.lMissPunchException == false
                                  && TimesheetSummary.lApprovalStatus == false
                                  && TimesheetSummary.cEmployeeFirstName.ToUpper().Contains(cFN.ToUpper())
                                  && TimesheetSummary.lApprovable == true
                            group TimesheetSummary by TimesheetSummary.cGroupByDescription into EmployeeGroup
                            select new Grouping<string, TimesheetSummary>(EmployeeGroup.Key, EmployeeGroup);
                    }
                    else if (cLN != null && cLN.Length > 0)
                    {
                        this.sorted = from TimesheetSummary in _timesheetSummaryList
                            orderby TimesheetSummary.cFullName
                            where TimesheetSummary.cPayCycleDescription == selectedPayCycleDesc
                                  && TimesheetSummary.lAbsenceException == false
                                  && TimesheetSummary.lMissPunchException == false
                                  && TimesheetSummary.lApprovalStatus == false
                                  && TimesheetSummary.cEmployeeLastName.ToUpper().Contains(cLN.ToUpper())
                                  && TimesheetSummary.lApprovable == true
                            group TimesheetSummary by TimesheetSummary.cGroupByDescription into EmployeeGroup
                            select new Grouping<string, TimesheetSummary>(EmployeeGroup.Key, EmployeeGroup);
                    }
                    else
                    {
                        this.sorted = from TimesheetSummary in _timesheetSummaryList
                            orderby TimesheetSummary.cFullName
                            where TimesheetSummary.cPayCycleDescription == selectedPayCycleDesc
                                  && TimesheetSummary.lAbsenceException == false
                                  && TimesheetSummary.lMissPunchException == false
                                  && TimesheetSummary.lApprovalStatus == false
                                  && TimesheetSummary.lApprovable == true
                            group TimesheetSummary by TimesheetSummary.cGroupByDescription into EmployeeGroup
                            select new Grouping<string, TimesheetSummary>(EmployeeGroup.Key, EmployeeGroup);
                    }

                    foreach (Grouping<string, TimesheetSummary> EmployeeGroup in sorted)
                    {
                        int iRow = 0;
                        foreach (TimesheetSummary Timesheet in EmployeeGroup.GroupItems)
                        {
                            TotalRecord++;

                            iRow++;

                            if (iRow % 2 == 1)
                            {
                                Timesheet.rowColor = "#FFFFFF";
                            }
                            else
                            {
                                Timesheet.rowColor = "#E1E1FE";
                            }

                            Timesheet.icon1Source = ImagePath + "approval2_bw.png";

                            if (Timesheet.lApprovalStatus == false)
                            {
                                nNotApproved++;
                            }

                            if (Timesheet.lMissPunchException == true)
                            {
                                Timesheet.icon2Source = ImagePath + "Missing.png";
                            }

                            if (Timesheet.lAbsenceException == true)
                            {
                                Timesheet.icon3Source = ImagePath + "Absent.png";
                            }

                            Timesheet.lApprovable = CheckApprovable(RequireProgressive, RequireMissingPunchCheck, RequireAbsentCheck, ApprovalLevel, Timesheet.nApprovalStatus, Timesheet.lAbsenceException, Timesheet.lMissPunchException);

                            // Both tap states are cleared, so single-row approval is off while the
                            // checkboxes are shown.
                            Timesheet.Tap1 = false;
                            Timesheet.Tap2 = false;

                            Timesheet.View1 = false;
                            Timesheet.View2a = true;
                            Timesheet.View2b = false;
                            // SelectAll overrides every row's check unless SelectOne is set, which
                            // keeps the choice made on each row.
                            if (SelectOne == false)
                            {
                                if (SelectAll == true)
                                {
                                    Timesheet.Checked = true;
                                }
                                else
                                {
                                    Timesheet.Checked = false;
                                }
                            }

                            // The checkbox icon follows Checked: the _bw image when unchecked, the
                            // plain one when checked.
                            if (Timesheet.Checked == false)
                            {
                                Timesheet.CheckBox1 = ImagePath + "approval3_bw.png";
                            }
                            else
                            {
                                Timesheet.CheckBox1 = ImagePath + "approval3.png";
                            }

                        }
                    }
                    EmployeesGrouped = new ObservableCollection<Grouping<string, TimesheetSummary>>(this.sorted);
                }
                catch (Exception ex)
                {
                    this.DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                    this.PostError(ex);
                }
            }

            // Mode 5 works like mode 4 but keeps rows with missing-punch or absence flags, and
            // uses View2b and CheckBox2.
            if (nType == 5)
            {
                View3 = false;
                View4 = true;
                ShowPicker = false;
                ShowSelect = !ShowPicker;
                cTimeSheetNumber = "";
                nNotApproved = 0;

                TotalRecord = 0;

                try
                {
                    string cFN = _filterViewModel.FirstName;
                    string cLN = _filterViewModel.LastName;
                    if (cFN != null && cFN.Length > 0)
                    {
                        this.sorted = from TimesheetSummary in _timesheetSummaryList
                            orderby TimesheetSummary.cFullName
                            where TimesheetSummary.cPayCycleDescription == selectedPayCycleDesc
                                  && TimesheetSummary.lApprovalStatus == false
                                  && TimesheetSummary.cEmployeeFirstName.ToUpper().Contains(cFN.ToUpper())
                                  && TimesheetSummary.lApprovable == true
                            group TimesheetSummary by TimesheetSummary.cGroupByDescription into EmployeeGroup
                            select new Grouping<string, TimesheetSummary>(EmployeeGroup.Key, EmployeeGroup);
                    }
                    else if (cLN != null && cLN.Length > 0)
                    {
                        this.sorted = from TimesheetSummary in _timesheetSummaryList
                            orderby TimesheetSummary.cFullName
                            where TimesheetSummary.cPayCycleDescription == selectedPayCycleDesc
                                  && TimesheetSummary.lApprovalStatus == false
                                  && TimesheetSummary.cEmployeeLastName.ToUpper().Contains(cLN.ToUpper())
                                  && TimesheetSummary.lApprovable == true
                            group TimesheetSummary by TimesheetSummary.cGroupByDescription into EmployeeGroup
                            select new Grouping<string, TimesheetSummary>(EmployeeGroup.Key, EmployeeGroup);
                    }
                    else
                    {
                        this.sorted = from TimesheetSummary in _timesheetSummaryList
                            orderby TimesheetSummary.cFullName
                            where TimesheetSummary.cPayCycleDescription == selectedPayCycleDesc
                                  && TimesheetSummary.lApprovalStatus == false
                                  && TimesheetSummary.lApprovable == true
                            group TimesheetSummary by TimesheetSummary.cGroupByDescription into EmployeeGroup
                            select new Grouping<string, TimesheetSummary>(EmployeeGroup.Key, EmployeeGroup);
                    }

                    foreach (Grouping<string, TimesheetSummary> EmployeeGroup in sorted)
                    {
                        int iRow = 0;
                        foreach (TimesheetSummary Timesheet in EmployeeGroup.GroupItems)
                        {
                            TotalRecord++;

                            iRow++;

                            if (iRow % 2 == 1)
                            {
                                Timesheet.rowColor = "#FFFFFF";
                            }
                            else
                            {
                                Timesheet.rowColor = "#E1E1FE";
                            }

                            Timesheet.icon1Source = ImagePath + "approval2_bw.png";

                            if (Timesheet.lApprovalStatus == false)
                            {
                                nNotApproved++;
                            }

                            if (Timesheet.lMissPunchException == true)
                            {
                                Timesheet.icon2Source = ImagePath + "Missing.png";
                            }

                            if (Timesheet.lAbsenceException == true)
                            {
                                Timesheet.icon3Source = ImagePath + "Absent.png";
                            }

                            Timesheet.lApprovable = CheckApprovable(RequireProgressive, RequireMissingPunchCheck, RequireAbsentCheck, ApprovalLevel, Timesheet.nApprovalStatus, Timesheet.lAbsenceException, Timesheet.lMissPunchException);

                            Timesheet.Tap1 = false;
                            Timesheet.Tap2 = false;

                            Timesheet.View1 = false;
                            Timesheet.View2a = false;
                            Timesheet.View2b = true;
                            if (SelectOne == false)
                            {
                                if (SelectAll == true)
                                {
                                    Timesheet.Checked = true;
                                }
                                else
                                {
                                    Timesheet.Checked = false;
                                }
                            }

                            if (Timesheet.Checked == false)
                            {
                                Timesheet.CheckBox2 = ImagePath + "approval3_bw.png";
                            }
                            else
                            {
                                Timesheet.CheckBox2 = ImagePath + "approval3.png";
                            }
                        }
                    }
                    EmployeesGrouped = new ObservableCollection<Grouping<string, TimesheetSummary>>(this.sorted);
                }
                catch (Exception ex)
                {
                    this.DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                    this.PostError(ex);
                }
            }

            // After any list mode, a build with no rows leaves an empty list and sets RecordFound
            // to false, which turns off the row updates in the tap handlers.
            if (nType > 0)
            {
                if (EmployeesGrouped.Count() == 0 || TotalRecord == 0)
                {
                    EmployeesGrouped = new ObservableCollection<Grouping<string, TimesheetSummary>>();
                    RecordFound = false;
                }
            }
        }
        #endregion
        #endregion
    }
}
