/*
 * Holds the state behind a calendar screen for reporting a missed punch, and passes user actions
 * on to other code. The page binds to its properties, and each setter raises a change
 * notification. Taps and filter presses leave through MessagingCenter messages or the
 * FilterClicked event. The constructor wires the commands once, and InitData is then awaited to
 * set the time sequence and pay code and to create a new selection dictionary. Date taps need
 * CalendarDate and SelectedDateDict to be filled and isLoadingCalendar to be false.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Threading.Tasks;
using Xamarin.Forms;
using FenteRio.Data.Models;
using static CommonUI.Controls.RensaLio;
using PortableResources.Resources;
using FenteRio.Data.Models.PayCodeModel;


namespace CommonUI.ViewModels
{
    public class MissPunchCalendarViewModel : BaseViewModel
    {
        DateTime? _fromDate;
        DateTime? _toDate;
        string _name;
        ObservableCollection<PickerItem> _statusPickerItemList;
        PickerItem _selectedStatusPickerItem;
        PickerItem _selectedPaycodePickerItem;

        bool _isIOS;
        string _MenuTitle;
        string _PrevPageTitle;
        private bool _isLoadingCalendar;
        private Dictionary<string, string> _CalendarDate;
        private Dictionary<string, bool> _SelectedDateDict;
        private DateTime? _selectedMissPunchDate;
        private TimeSpan _selectedMissPunchTime;
        private int _selectedTimeSeq;
        private string _payCode;

        /// <summary>
        /// This is a public field rather than a property, so writing to it raises no change
        /// notification; it stays at DateTime.MinValue until a caller sets it.
        /// </summary>
        public DateTime CurrentStartDateCal = DateTime.MinValue;
        public MissPunchCalendarViewModel(INavigation navigation)
        {
            try
            {
                _navigation = navigation;

                // The FilterClicked handlers run first, and only after they return does
                // CloseScreen dismiss the screen.
                FilterAction = new Command(() => {
                    FilterClicked.Invoke(this, null);
                    CloseScreen();
                });

                // Broadcasts "Hamburger" with this view-model as the sender; the subscribers to
                // that message decide what happens.
                OnTapCommand = new Command(() =>
                {
                    MessagingCenter.Send(this, "Hamburger");
                });

                // The command body runs later, when a date is tapped, so it is outside the
                // constructor's try/catch and exceptions thrown here are not handled by it.
                SelectedCalDateAction = new Command<object>((obj) =>
                {
                    // Taps that arrive while the calendar is still loading are dropped, not
                    // queued.
                    if (!isLoadingCalendar)
                    {
                        // The command parameter must be a string that is a key of CalendarDate,
                        // because both the cast and the dictionary lookup below depend on it.
                        string datestring = (string)obj;
                        var dictval = SelectedDateDict.ContainsKey(CalendarDate[datestring]) ? SelectedDateDict[CalendarDate[datestring]] : false;
                        // Only the raw date string is forwarded with the "TestClick" message;
                        // SelectedDateDict is not changed here.
                        MessagingCenter.Send<MissPunchCalendarViewModel, String>(this, "TestClick", datestring);
                    }
                });
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }            
        }

        public async Task InitData(DateTime? defaultSelectedDate = null, int TimeSeq =-1, int payCodeSelected = -1, string payCodeStr = "")
        {
            try
            {
                // When the page is flagged to terminate, initialisation is skipped and IsBusy is
                // never set.
                if (_terminatePage) { return; }

                IsBusy = true;

                // OnPlatform takes the iOS, Android and Windows Phone values in that order, so
                // this gives true on iOS and Windows Phone and false on Android.
                isIOS = Device.OnPlatform(true, false, true);

                selectedTimeSeq = TimeSeq;
#pragma warning disable CS0618 // Type or member is obsolete
                payCode = payCodeStr;
#pragma warning restore CS0618 // Type or member is obsolete
                // Builds the selected pay-code item from the caller's ID and text, so with the
                // defaults its ID is -1.
                SelectedPaycodePickerItem = new PickerItem() { ID = payCodeSelected, Description = payCodeStr };

                // A new dictionary on every call discards any dates marked in an earlier
                // initialisation.
                SelectedDateDict = new Dictionary<string, bool>();
                // Without a default date, the previous selectedMissPunchDate is kept rather than
                // cleared.
                if (defaultSelectedDate != null)
                {
                    selectedMissPunchDate = defaultSelectedDate;
                }
                // Resets the chosen time to zero ticks, which is 00:00.
                selectedMissPunchTime = new TimeSpan();

                IsBusy = false;
            }
            catch (Exception ex)
            {
                // IsBusy is cleared on failure as well, so an error does not leave the busy state
                // set.
                IsBusy = false;
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        public DateTime? FromDate
        {
            get
            {
                // Lazily defaults to today's date, so setting null makes the next read return the
                // current day again.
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
                // Defaults to one year after today; for example, a read on the 5th of a month
                // returns the 5th of the same month next year.
                if (_toDate == null)
                {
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
                // The default is built on the first read, with ID 0 and the Pending text. It is
                // replaced by ID 1001 and the Pendingme text when the profile has a user whose
                // lEnableMultiLevelScheduleApproval is true. The result is cached, so a later
                // change to that flag has no effect until null is assigned.
                if (_selectedStatusPickerItem == null)
                {
                    _selectedStatusPickerItem = new PickerItem() { ID = 0, Description = AppResources.Pending };
                    if (App.Context.Profile.User != null)
                    {
                        if (App.Context.Profile.User.lEnableMultiLevelScheduleApproval)
                        {
                            _selectedStatusPickerItem = new PickerItem() { ID = 1001, Description = AppResources.Pendingme };
                        }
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

        public ICommand FilterAction { protected set; get; }

        public event EventHandler FilterClicked;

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

        public string MenuTitle
        {
            get
            {
                return _MenuTitle;
            }
            set
            {
                _MenuTitle = value;
                OnPropertyChanged("MenuTitle");
            }
        }

        public ICommand OnTapCommand { protected set; get; }

        public string PrevPageTitle
        {
            get
            {
                return _PrevPageTitle;
            }
            set
            {
                _PrevPageTitle = value;
                OnPropertyChanged("PrevPageTitle");
            }
        }


        public bool isLoadingCalendar
        {
            get
            {
                return _isLoadingCalendar;
            }
            set
            {
                _isLoadingCalendar = value;
                OnPropertyChanged("isLoadingCalendar");
            }
        }

        /// <summary>
        /// Maps the string that a tapped calendar cell passes in to the key used for that date in
        /// SelectedDateDict.
        /// </summary>
        public Dictionary<string, string> CalendarDate
        {
            get { return _CalendarDate; }
            set
            {
                _CalendarDate = value;
                OnPropertyChanged("CalendarDate");
            }
        }

        /// <summary>
        /// Replacing the whole dictionary raises a change notification, but adding or changing
        /// entries in place does not.
        /// </summary>
        public Dictionary<string, bool> SelectedDateDict
        {
            get { return _SelectedDateDict; }
            set
            {
                _SelectedDateDict = value;

                OnPropertyChanged("SelectedDateDict");
            }
        }

        public DateTime? selectedMissPunchDate
        {
            get
            {
                return _selectedMissPunchDate;
            }
            set
            {
                _selectedMissPunchDate = value;
                OnPropertyChanged("selectedMissPunchDate");
            }
        }

        public TimeSpan selectedMissPunchTime
        {
            get
            {
                return _selectedMissPunchTime;
            }
            set
            {
                _selectedMissPunchTime = value;
                OnPropertyChanged("selectedMissPunchTime");
            }
        }

        public int selectedTimeSeq
        {
            get
            {
                return _selectedTimeSeq;
            }
            set
            {
                _selectedTimeSeq = value;
                OnPropertyChanged("selectedTimeSeq");
            }
        }

        public string payCode
        {
            get
            {
                return _payCode;
            }
            set
            {
                _payCode = value;
                OnPropertyChanged("payCode");
            }
        }


        /// <summary>
        /// Unlike FilterAction and OnTapCommand, this setter is public, so outside code can replace
        /// the tap handler after construction.
        /// </summary>
        public ICommand SelectedCalDateAction { set; get; }


    }
}
