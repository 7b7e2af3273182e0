/*
 * View model for a screen that shows an FMLA leave request's eligibility results and lets the user
 * submit or cancel it. The constructor takes the request fields, the eligibility info, the active
 * rule id and the navigation object, and wires the submit, cancel and hamburger commands. InitData
 * must run after construction to copy the eligibility info into bindable properties. Submit sends
 * the request and reports the outcome only by MessagingCenter messages. Each pass/fail check is
 * exposed as a pair of opposite properties over one backing field, so both names can be bound.
 */
using static CommonUI.Controls.RensaLio;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.FMLAModel;
using PortableResources.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace CommonUI.ViewModels
{
    #region space holder class

    /// <summary>
    /// Pairs a display description with an integer ID; before the constructor runs, the fields hold
    /// an empty string and -1.
    /// </summary>
    public class FMLATimePeriod
    {
        public string Description = "";
        public int ID = -1;
        public FMLATimePeriod(string _Description, int _ID)
        {
            Description = _Description;
            ID = _ID;
        }
    }

    #endregion

    public class SubmitRequestTimeOffViewModel : BaseViewModel
    {
        public bool SaveAlreadyClicked = false;
        private List<DateTime> _datePicked = new List<DateTime>();
        /// <summary>
        /// The setter raises a change only when the whole list is replaced, so adding to or
        /// removing from the current list in place does not notify bindings.
        /// </summary>
        public List<DateTime> datePicked
        {
            get
            {
                return _datePicked;
            }
            set
            {
                _datePicked = value;
                OnPropertyChanged("datePicked");
            }
        }

        public string FMLADateControl = "";
        /// <summary>
        /// Seven flags, all false at start, one slot per day of the week.
        /// </summary>
        public bool[] WeekDayOff = new bool[7] { false, false, false, false, false, false, false };

        public bool CanContinue { get; set; }
        public ICommand SubmitAction { get; protected set; }
        public ICommand CancelAction { get; protected set; }

        private string cEmployeeId { get; set; }

        public string cEmployeeDetail { get; set; }
        public int nMealMinutes { get; set; }
        public TimeSpan tMealStartTime { get; set; }
        public TimeSpan tMealEndTime { get; set; }
        private Color _bgColor = Color.FromHex("FFFFFF");
        public int nPayCode { get; set; }
        /// <summary>
        /// Stays -1 until the constructor stores the caller's rule id, and Submit copies it into
        /// the request fields before sending.
        /// </summary>
        public int ActiveFmlaRuleId = -1;
        /// <summary>
        /// These default instances are replaced by the constructor's arguments, so InitData and
        /// Submit work on whatever the caller passed in.
        /// </summary>
        private FMLARequestFields FMLARequestFields = new FMLARequestFields();
        private FMLARequestEligibilityInfo FMLARequestEligibilityInfo = new FMLARequestEligibilityInfo();

        #region control validate

        #region approve
        private bool _isLoading;
        public bool isLoading
        {
            get
            {
                return _isLoading;
            }
            set
            {
                _isLoading = value;
                OnPropertyChanged("isLoading");
            }
        }

        /// <summary>
        /// IsApproved and IsDeclined share this one field, so IsDeclined always reads as its
        /// opposite.
        /// </summary>
        private bool _IsApproved;
        public bool IsApproved
        {
            set
            {
                _IsApproved = value;
                OnPropertyChanged("IsApproved");
            }
            get
            {
                return _IsApproved;
            }
        }
        /// <summary>
        /// Setting IsDeclined stores the negated value but raises a change only for "IsDeclined".
        /// For this reason InitData sets both names. For example, IsApproved = true followed by
        /// IsDeclined = false leaves the field true and notifies both bindings.
        /// </summary>
        public bool IsDeclined
        {
            set
            {
                _IsApproved = !value;
                OnPropertyChanged("IsDeclined");
            }
            get
            {
                return !_IsApproved;
            }
        }
        #endregion

        private bool _IsServiceMonthPass;
        public bool IsServiceMonthPass
        {
            set
            {
                _IsServiceMonthPass = value;
                OnPropertyChanged("IsServiceMonthPass");
            }
            get
            {
                return _IsServiceMonthPass;
            }
        }
        /// <summary>
        /// Same pattern as IsDeclined: it writes the negation into _IsServiceMonthPass and notifies
        /// only its own name.
        /// </summary>
        public bool IsServiceMonthNotPass
        {
            set
            {
                _IsServiceMonthPass = !value;
                OnPropertyChanged("IsServiceMonthNotPass");
            }
            get
            {
                return !_IsServiceMonthPass;
            }
        }

        private bool _IsWorkHourPass;
        public bool IsWorkHourPass
        {
            set
            {
                _IsWorkHourPass = value;
                OnPropertyChanged("IsWorkHourPass");
            }
            get
            {
                return _IsWorkHourPass;
            }
        }
        /// <summary>
        /// Negated view of _IsWorkHourPass. Setting it to true makes IsWorkHourPass read false, but
        /// no change is raised for "IsWorkHourPass".
        /// </summary>
        public bool IsWorkHourNotPass
        {
            set
            {
                _IsWorkHourPass = !value;
                OnPropertyChanged("IsWorkHourNotPass");
            }
            get
            {
                return !_IsWorkHourPass;
            }
        }

        private bool _IsAvailableBalanceHourPass;
        public bool IsAvailableBalanceHourPass
        {
            set
            {
                _IsAvailableBalanceHourPass = value;
                OnPropertyChanged("IsAvailableBalanceHourPass");
            }
            get
            {
                return _IsAvailableBalanceHourPass;
            }
        }
        /// <summary>
        /// Negated view of _IsAvailableBalanceHourPass. It notifies only
        /// "IsAvailableBalanceHourNotPass" when set.
        /// </summary>
        public bool IsAvailableBalanceHourNotPass
        {
            set
            {
                _IsAvailableBalanceHourPass = !value;
                OnPropertyChanged("IsAvailableBalanceHourNotPass");
            }
            get
            {
                return !_IsAvailableBalanceHourPass;
            }
        }
        public Color bgColor
        {
            set
            {
                _bgColor = value;
                OnPropertyChanged("bgColor");
            }
            get
            {
                return _bgColor;
            }
        }

        #endregion

        #region choose eligibility reason
        private double _nHourFMLA;
        public double nHourFMLA
        {
            set
            {
                _nHourFMLA = value;
                OnPropertyChanged("nHourFMLA");
            }
            get
            {
                return _nHourFMLA;
            }
        }

        private PickerItem _SelectedFMLATimePeriod;
        public PickerItem SelectedFMLATimePeriod
        {
            set
            {
                _SelectedFMLATimePeriod = value;
                OnPropertyChanged("SelectedFMLATimePeriod");
            }
            get
            {
                return _SelectedFMLATimePeriod;
            }
        }

        private PickerItem _SelectedExistFMLARequest;
        public PickerItem SelectedExistFMLARequest
        {
            set
            {
                _SelectedExistFMLARequest = value;
                OnPropertyChanged("SelectedExistFMLARequest");
            }
            get
            {
                return _SelectedExistFMLARequest;
            }
        }
        #endregion


        #region view validate result
        private string _sPeriod;
        public string sPeriod
        {
            set
            {
                _sPeriod = value;
                OnPropertyChanged("sPeriod");
            }
            get
            {
                return _sPeriod;
            }
        }

        private double _nRequestHour;
        public double nRequestHour
        {
            set
            {
                _nRequestHour = value;
                OnPropertyChanged("nRequestHour");
            }
            get
            {
                return _nRequestHour;
            }
        }

        private double _nLast12MonthWorkHours;
        public double nLast12MonthWorkHours
        {
            set
            {
                _nLast12MonthWorkHours = value;
                OnPropertyChanged("nLast12MonthWorkHours");
            }
            get
            {
                return _nLast12MonthWorkHours;
            }
        }

        private double _nAvailableBalanceHour;
        public double nAvailableBalanceHour
        {
            set
            {
                _nAvailableBalanceHour = value;
                OnPropertyChanged("nAvailableBalanceHour");
            }
            get
            {
                return _nAvailableBalanceHour;
            }
        }

        private int _nServiceMonthCount;
        public int nServiceMonthCount
        {
            set
            {
                _nServiceMonthCount = value;
                OnPropertyChanged("nServiceMonthCount");
            }
            get
            {
                return _nServiceMonthCount;
            }
        }

        private DateTime _dFromDate_FMLA;
        public DateTime dFromDate_FMLA
        {
            set
            {
                _dFromDate_FMLA = value;
                OnPropertyChanged("dFromDate_FMLA");
            }
            get
            {
                return _dFromDate_FMLA;
            }
        }

        private DateTime _dToDate_FMLA;
        public DateTime dToDate_FMLA
        {
            set
            {
                _dToDate_FMLA = value;
                OnPropertyChanged("dToDate_FMLA");
            }
            get
            {
                return _dToDate_FMLA;
            }
        }

        private TimeSpan _tFromTimeFMLA;
        public TimeSpan tFromTimeFMLA
        {
            set
            {
                _tFromTimeFMLA = value;
                OnPropertyChanged("tFromTimeFMLA");
            }
            get
            {
                return _tFromTimeFMLA;
            }
        }

        private TimeSpan _tToTimeFMLA;
        public TimeSpan tToTimeFMLA
        {
            set
            {
                _tToTimeFMLA = value;
                OnPropertyChanged("tToTimeFMLA");
            }
            get
            {
                return _tToTimeFMLA;
            }
        }
        #endregion

        /// <summary>
        /// Device.OnPlatform takes the iOS, Android and WinPhone values in that order. Here isIOS
        /// becomes true on iOS and WinPhone and false on Android. The commands only wrap Submit and
        /// Cancel. OnTapCommand publishes a "Hamburger" message with this view model as sender, for
        /// whichever subscriber handles the menu.
        /// </summary>
        public SubmitRequestTimeOffViewModel(FMLARequestFields _FMLARequestFields, FMLARequestEligibilityInfo _FMLARequestEligibilityInfo,int _ActiveFmlaRuleId,
            INavigation Navigation)
        {
            FMLARequestFields = _FMLARequestFields;
            isIOS = Device.OnPlatform<bool>(true, false, true);
            FMLARequestEligibilityInfo = _FMLARequestEligibilityInfo;
            ActiveFmlaRuleId = _ActiveFmlaRuleId;
            CheckNetworkStatus();
            _navigation = Navigation;
            OnTapCommand = new Command(() => {
                MessagingCenter.Send<SubmitRequestTimeOffViewModel>(this, "Hamburger");
            });
            SubmitAction = new Command(() => { Submit(); });
            CancelAction = new Command(() => { Cancel(); });
        }

        /// <summary>
        /// The rule id and getReasonCode = false are written into the request fields just before
        /// the call, so they override any earlier values. The pay code is passed both inside the
        /// fields and as a separate argument. The outcome is published rather than returned:
        /// "FMLARequestSubmitSuccess" only when the error code is ErrorCodes.Succeed, and
        /// "FMLARequestSubmitFailure" for every other code.
        /// </summary>
        public async void Submit()
        {
            FMLARequestFields.fmlaRuleId = ActiveFmlaRuleId;
            FMLARequestFields.getReasonCode = false;
            var result = await App.Context.SubmitFMLARequest<int>(FMLARequestFields, FMLARequestFields.payCode);
            if (result._errorCode == ErrorCodes.Succeed)
            {
                MessagingCenter.Send<SubmitRequestTimeOffViewModel>(this, "FMLARequestSubmitSuccess");
            }
            else
            {
                MessagingCenter.Send<SubmitRequestTimeOffViewModel>(this, "FMLARequestSubmitFailure");
            }
        }

        /// <summary>
        /// It first removes the top page of the navigation stack and then runs CloseScreen4Clock.
        /// LINQ's Last() throws InvalidOperationException if the stack is empty.
        /// </summary>
        public async Task CloseScreenToMainPage()
        {
            _navigation.RemovePage(_navigation.NavigationStack.Last());
            await CloseScreen4Clock();
        }

        /// <summary>
        /// Unlike CloseScreenToMainPage, this removes no page first and only runs
        /// CloseScreen4Clock.
        /// </summary>
        public async void Cancel()
        {
            await CloseScreen4Clock();
        }

        /// <summary>
        /// It reads FMLARequestEligibilityInfo, so it must run after the constructor. Any
        /// exception, such as a missing nested eligibility object, is caught, and the user sees the
        /// generic error message while the exception is posted. Properties already set before the
        /// failure keep their new values.
        /// </summary>
        public void InitData()
        {
            try
            {
                // The period text is the start and end values joined by " - ", for example "A" and
                // "B" give "A - B".
                sPeriod = FMLARequestEligibilityInfo.Period_startDate + " - " + FMLARequestEligibilityInfo.Period_endDate;

                // If TryParse fails, its out value is 0, so unparsable or null hours display as 0.
                // For example, "12.5" gives 12.5 and "abc" gives 0. Parsing uses the current
                // culture's number format.
                double d = 0;
                double.TryParse(FMLARequestEligibilityInfo.requestedHours, out d);
                nRequestHour = d;

                nServiceMonthCount = FMLARequestEligibilityInfo.EmployeeEligibility.serviceMonths.months;
                // Both properties of the pair are assigned even though they share one field,
                // because each setter raises a change only for its own name.
                if (FMLARequestEligibilityInfo.EmployeeEligibility.serviceMonths.isEligible)
                {
                    IsServiceMonthPass = true;
                    IsServiceMonthNotPass = false;
                }
                else
                {
                    IsServiceMonthPass = false;
                    IsServiceMonthNotPass = true;
                }

                // The reset keeps the pattern uniform. TryParse overwrites d in every case, so a
                // value from the previous parse cannot leak through.
                d = 0;
                double.TryParse(FMLARequestEligibilityInfo.EmployeeEligibility.workHours.hours, out d);
                nLast12MonthWorkHours = d;
                if (FMLARequestEligibilityInfo.EmployeeEligibility.workHours.isEligible)
                {
                    IsWorkHourPass = true;
                    IsWorkHourNotPass = false;
                }
                else
                {
                    IsWorkHourPass = false;
                    IsWorkHourNotPass = true;
                }

                d = 0;
                // This follows the same rule as the other hour fields: an unreadable available
                // balance shows as 0 hours while its isEligible flag is still applied.
                double.TryParse(FMLARequestEligibilityInfo.EmployeeEligibility.availableBalance.hours, out d);
                nAvailableBalanceHour = d;
                if (FMLARequestEligibilityInfo.EmployeeEligibility.availableBalance.isEligible)
                {
                    IsAvailableBalanceHourPass = true;
                    IsAvailableBalanceHourNotPass = false;
                }
                else
                {
                    IsAvailableBalanceHourPass = false;
                    IsAvailableBalanceHourNotPass = true;
                }

                // Overall approval comes from the eligibility info's own isEligible flag and is
                // not computed from the three checks above.
                if (FMLARequestEligibilityInfo.EmployeeEligibility.isEligible)
                {
                    IsApproved = true;
                    IsDeclined = false;
                }
                else
                {
                    IsApproved = false;
                    IsDeclined = true;
                }
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        #region Hamburger menu
        /// <summary>
        /// Set once in the constructor from Device.OnPlatform and bound by the view for
        /// platform-specific menu layout.
        /// </summary>
        public bool isIOS
        {
            set
            {
                _isIOS = value;
                OnPropertyChanged("isIOS");
            }
            get
            {
                return _isIOS;
            }
        }

        public string MenuTitle
        {
            set
            {
                _MenuTitle = value;
                OnPropertyChanged("MenuTitle");
            }
            get
            {
                return _MenuTitle;
            }
        }

        private bool _isIOS;
        private string _MenuTitle;

        /// <summary>
        /// The setter is protected, and the constructor assigns a command that sends the
        /// "Hamburger" message.
        /// </summary>
        public ICommand OnTapCommand { get; protected set; }
        #endregion
    }
}
