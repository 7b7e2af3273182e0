/*
 * Drives a time-off request screen. It loads the employee's schedule templates, or for
 * calendar-driven employees pay codes wrapped as zero-hour templates, and lets the user pick a
 * template and dates from a shared calendar page. It then either sends plain time-off records or,
 * for FMLA pay codes, fetches reason codes, checks eligibility and opens a submit page. Choosing a
 * template copies its hours, times and FMLA flag into bound properties, whose setters cascade into
 * visibility flags through ProcessingSwitches and into ValidateEnabled through IsValidatible. The
 * constructor must be followed by an awaited InitData, which creates the calendar commands and
 * selects the first template.
 */
using System;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using FenteRio.Data.Models;
using System.Threading.Tasks;
using System.Windows.Input;
using FenteRio.Data.Models.ScheduleModel;
using CommonUI.Views;
using static CommonUI.Controls.RensaLio;
using PortableResources.Resources;
using FenteRio.Data.Models.WebApiModel;
using FenteRio.Data.Models.Base.WebApiModel;
using FenteRio.Data.Models.Base.GroupModel;
using FenteRio.Data.Models.FMLAModel;
using FenteRio.Data.Models.TimeOffRequestModel;
using FenteRio.Data.Enumerations;
using CommonUI.ControlBases;

namespace CommonUI.ViewModels
{
    public class RequestTimeOffViewModel : BaseViewModel
    {
        /// <summary>
        /// Backing list for datePicked. It is set to null whenever a template is chosen and can
        /// come back null from the calendar, so readers check for null before indexing it.
        /// </summary>
        private List<DateTime> _datePicked = new List<DateTime>();
        public DateTime[] DateSelected = new DateTime[0];
        /// <summary>
        /// Tells the calendar callback which FMLA date the next pick fills: "F" for the from date,
        /// "T" for the to date, and empty for neither. CalAction_FMLA_F and CalAction_FMLA_T set
        /// it, and _CalViewModel_Clicked clears it after using it.
        /// </summary>
        public string FMLADateControl = "";
        /// <summary>
        /// Holds the first rule id returned by GetReasonCode, or -1 when that call found no active
        /// rule. Validate sends it and passes it on to the submit page.
        /// </summary>
        public int FMLARuleIdSubmit = -1;
        /// <summary>
        /// Holds the weekday flags from the FMLA initial values, keyed by the weekday number as
        /// text. SetExendedExistingRequestTimeOffCase copies them into WeekDayOff.
        /// </summary>
        public Dictionary<string, bool> AppliedDOW = new Dictionary<string, bool>();
        /// <summary>
        /// Holds existing FMLA cases as returned by the server. Before the picker is built, values
        /// whose label (the text before the first '|') repeats are rewritten with a numeric suffix.
        /// </summary>
        public Dictionary<string, string> FMLAExistingCases = new Dictionary<string, string>();
        
        public ObservableCollection<PickerItem> cTemplate { get; set; }
        public ScheduleTemplate cTemplateRec { get; set; }

        /// <summary>
        /// Guard that makes a second Save call do nothing while one is still running. Save resets
        /// it at the end, including after an exception it catches.
        /// </summary>
        public bool SaveAlreadyClicked = false;

        /// <summary>
        /// Same guard for Validate. The early returns for non-positive requested hours reset it
        /// themselves, because they skip the reset at the end.
        /// </summary>
        public bool ValidateAlreadyClicked = false;

        /// <summary>
        /// Seven flags indexed by DayOfWeek, with Sunday at 0. In recurrence mode a date in the
        /// range is requested only if its weekday flag is set.
        /// </summary>
        private bool[] _WeekDayOff = new bool[7];

        /// <summary>
        /// When the server returns an empty list, InitData clears this and skips both the picker
        /// and the calendar commands. When templates exist but none is available, the flag is also
        /// cleared, but the commands are still created.
        /// </summary>
        public bool CanContinue { get; set; }

        /// <summary>
        /// The setter sorts the assigned list in place, so the caller's list object is reordered
        /// too. Later code relies on this to read index 0 as the earliest date and the last item as
        /// the latest. Assigning null stores null without raising a change notification.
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
                if (_datePicked != null)
                {
                    _datePicked.Sort();
                    OnPropertyChanged(nameof(datePicked));
                }
            }
        }

        /// <summary>
        /// The calendar commands are created only in InitData, after the template list has loaded.
        /// They stay null before that, or when the server returned no templates.
        /// </summary>
        public ICommand CalAction { get; protected set; }
        public ICommand CalAction_FMLA { get; protected set; }
        public ICommand CalAction_FMLA_F { get; protected set; }
        public ICommand CalAction_FMLA_T { get; protected set; }
        public ICommand CalendarAction { get; protected set; }
        string cEmployeeId { get; set; }
        public string cEmployeeDetail { get; set; }
        /// <summary>
        /// Meal settings come from the chosen template. Save adds the two meal times to each
        /// request date to build that record's meal start and end.
        /// </summary>
        public int nMealMinutes { get; set; }
        public TimeSpan tMealStartTime { get; set; }
        public TimeSpan tMealEndTime { get; set; }

        /// <summary>
        /// Request object shared by GetReasonCode and Validate. Each call replaces it with a new
        /// instance, and Validate hands its own instance to the submit page.
        /// </summary>
        FMLARequestFields FMLARequestFields;

        /// <summary>
        /// When false, the next assignment to dFromDate_FMLA or dToDate_FMLA skips the reason-code
        /// fetch. Each of those setters sets it back to true, so clearing it suppresses only one
        /// assignment.
        /// </summary>
        bool ReloadingReasonCode = false;
        /// <summary>
        /// When true, switching IsFMLAEnabled on reruns InitData_FMLA from that setter. A non-FMLA
        /// template sets it; paths that change IsFMLAEnabled and load FMLA data themselves clear it
        /// first.
        /// </summary>
        bool ReInitializeFMLAData = false;

        /// <summary>
        /// Only replacing the whole array raises a change notification; writing a single element
        /// does not.
        /// </summary>
        public bool[] WeekDayOff
        {
            get
            {
                return _WeekDayOff;
            }
            set
            {
                _WeekDayOff = value;
                OnPropertyChanged(nameof(WeekDayOff));
            }
        }
        
        private bool _SaveEnabled = false;

        private bool _ValidateEnabled = false;

        private bool _Date2 = true;
        private bool _ShowToDate = true;
        private bool _ShowPicked = false;
        private string _PickedDate = " ";
        private string _PickedDate_FMLA = " ";
        /// <summary>
        /// Calendar model shared by every calendar command. InitData creates it, and its
        /// SelectedGroupClicked event delivers picks to _CalViewModel_Clicked.
        /// </summary>
        public CalendarViewModel _CalViewModel;
        private bool _CalendarView;
        private bool _IsMessage;
        private string _cMessage1;
        private string _cMessage2;
        private Color _bgColor = Color.FromHex("FFFFFF");

        private double _nHourFMLA;

        private PickerItem _SelectedFMLATimePeriod;
        private PickerItem _SelectedExistFMLARequest;
        private PickerItem _SelectedReasonCode;
        private bool _IsExistingRequestExtended = false;
        #region properties
        public bool SaveEnabled
        {
            get
            {
                return _SaveEnabled;
            }
            set
            {
                _SaveEnabled = value;
                OnPropertyChanged(nameof(SaveEnabled));
            }
        }

        public bool ValidateEnabled
        {
            get
            {
                return _ValidateEnabled;
            }
            set
            {
                _ValidateEnabled = value;
                OnPropertyChanged(nameof(ValidateEnabled));
            }
        }

        public bool Date2
        {
            get
            {
                return _Date2;
            }
            set
            {
                _Date2 = value;
                OnPropertyChanged(nameof(Date2));
            }
        }

        public bool ShowToDate
        {
            get
            {
                return _ShowToDate;
            }
            set
            {
                _ShowToDate = value;
                OnPropertyChanged(nameof(ShowToDate));
            }
        }

        public bool ShowPicked
        {
            get
            {
                return _ShowPicked;
            }
            set
            {
                _ShowPicked = value;
                OnPropertyChanged(nameof(ShowPicked));
            }
        }

        /// <summary>
        /// Text of the picked dates as "MM/dd" values joined by ", ". One or two spaces serve as
        /// blank placeholders after a reset.
        /// </summary>
        public string PickedDate
        {
            get
            {
                return _PickedDate;
            }
            set
            {
                _PickedDate = value;
                OnPropertyChanged(nameof(PickedDate));
            }
        }

        public string PickedDate_FMLA
        {
            get
            {
                return _PickedDate_FMLA;
            }
            set
            {
                _PickedDate_FMLA = value;
                // While dates are picked on an FMLA template, setting this text refetches reason
                // codes for the range from the earliest to the latest picked date. The fetch is
                // started without being awaited, so the setter returns before the codes arrive.
                if (datePicked != null && datePicked.Count > 0 && IsFMLAEnabled)
                {
                    GetReasonCode(datePicked[0], datePicked[datePicked.Count-1], nPayCode);
                }
                OnPropertyChanged(nameof(PickedDate_FMLA));
            }
        }

        public bool CalendarView
        {
            get
            {
                return _CalendarView;
            }
            set
            {
                _CalendarView = value;
                OnPropertyChanged(nameof(CalendarView));
            }
        }

        public bool IsMessage
        {
            get
            {
                return _IsMessage;
            }
            set
            {
                _IsMessage = value;
                OnPropertyChanged(nameof(IsMessage));
            }
        }

        public string cMessage1
        {
            get
            {
                return _cMessage1;
            }
            set
            {
                _cMessage1 = value;
                OnPropertyChanged(nameof(cMessage1));
            }
        }

        public string cMessage2
        {
            get
            {
                return _cMessage2;
            }
            set
            {
                _cMessage2 = value;
                OnPropertyChanged(nameof(cMessage2));
            }
        }

        public Color bgColor
        {
            get
            {
                return _bgColor;
            }
            set
            {
                _bgColor = value;
                OnPropertyChanged(nameof(bgColor));
            }
        }

        public double nHourFMLA
        {
            get
            {
                return _nHourFMLA;
            }
            set
            {
                _nHourFMLA = value;
                OnPropertyChanged(nameof(nHourFMLA));
            }
        }

        public PickerItem SelectedFMLATimePeriod
        {
            get
            {
                return _SelectedFMLATimePeriod;
            }
            set
            {
                _SelectedFMLATimePeriod = value;
                OnPropertyChanged(nameof(SelectedFMLATimePeriod));
            }
        }

        public PickerItem SelectedExistFMLARequest
        {
            get
            {
                return _SelectedExistFMLARequest;
            }
            set
            {
                _SelectedExistFMLARequest = value;

                // The picker Code is built as the case value, a '|' and the employee part, so the
                // second '|'-separated segment becomes ExistingRequestDateTxt; for example "A|B|C"
                // gives "B". A null item, a null Code or a Code without '|' clears the text.
                if (_SelectedExistFMLARequest != null)
                {
                    if (_SelectedExistFMLARequest.Code != null)
                    {
                        if (_SelectedExistFMLARequest.Code.Contains("|"))
                        {
                            ExistingRequestDateTxt = _SelectedExistFMLARequest.Code.Split('|')[1];
                        }
                        else
                        {
                            ExistingRequestDateTxt = "";
                        }
                    }
                    else
                    {
                        ExistingRequestDateTxt = "";
                    }
                }
                else
                {
                    ExistingRequestDateTxt = "";
                }
                OnPropertyChanged(nameof(SelectedExistFMLARequest));
            }
        }

        public PickerItem SelectedReasonCode
        {
            get
            {
                return _SelectedReasonCode;
            }
            set
            {
                _SelectedReasonCode = value;
                OnPropertyChanged(nameof(SelectedReasonCode));
            }
        }

        private PickerItem _nTemplateCode;

        public PickerItem nTemplateCode
        {
            get
            {
                return _nTemplateCode;
            }
            set
            {
                // Reassigning the current item does nothing, so the template copying, FMLA reset
                // and switch processing below do not run again for the same pick.
                if (_nTemplateCode != value)
                {
                    _nTemplateCode = value;

                    // An item without a description skips the template lookup but still reruns
                    // ProcessingSwitches below. InitData relies on this when it assigns a blank
                    // placeholder first.
                    if (_nTemplateCode.Description != null)
                    {
                        foreach (ScheduleTemplate pc in _scheduleTemplate)
                        {

                            // Skips the template already copied and matches the others by sequence
                            // number against the picker ID. Only the first match is copied, and
                            // the loop then breaks.
                            if (cTemplateRec != pc)
                            {
                                if (pc.iScheduleTemplateSeq == _nTemplateCode.ID)
                                {
                                    cTemplateRec = pc;

                                    if (cTemplateRec != null)
                                    {
                                        nPayCode = (cTemplateRec.nPayCode);
                                        nHours = cTemplateRec.nHours;
                                        nHours1 = nHours;

                                        // Formatting with hh\:mm and parsing back keeps only hours
                                        // and minutes: a start of 08:30:45 becomes 08:30, and any
                                        // whole-day part is dropped. tToTime keeps the template's
                                        // full end value.
                                        tFromTime = TimeSpan.Parse((cTemplateRec.tStartTime).ToString(@"hh\:mm"));
                                        tTime2 = TimeSpan.Parse((cTemplateRec.tEndTime).ToString(@"hh\:mm"));
                                        tToTime = cTemplateRec.tEndTime;

                                        nMealMinutes = cTemplateRec.nMealMinutes;
                                        tMealStartTime = cTemplateRec.tMealStartTime;
                                        tMealEndTime = cTemplateRec.tMealEndTime;
                                        this.groupValueList = (cTemplateRec).GroupValueList;

                                        // Publishes the template's hours per day under
                                        // "TotalHours" through MessagingCenter for subscribers of
                                        // this view model.
                                        MessagingCenter.Send<RequestTimeOffViewModel, double>(this, "TotalHours", (nHours1));

                                        // Keeps the IsFMLAEnabled setter from running
                                        // InitData_FMLA here. The template setter runs it once
                                        // after the loop instead.
                                        ReInitializeFMLAData = false;
                                        IsFMLAEnabled = cTemplateRec.isFMLAPaycode;
                                        IsNotFMLAEnabled = !IsFMLAEnabled;

                                        if (IsFMLAEnabled)
                                        {
                                            nHourFMLA = nHours;
                                            tFromTimeFMLA = cTemplateRec.tStartTime;
                                            tToTimeFMLA = cTemplateRec.tEndTime;

                                            // Saves the reload flag and clears it before each date
                                            // assignment, so neither date setter fetches reason
                                            // codes, then restores it. When the flag was set, one
                                            // fetch follows with both dates in place.
                                            bool Reload = ReloadingReasonCode;
                                            ReloadingReasonCode = false;
                                            dFromDate_FMLA = DateTime.Now.Date;
                                            ReloadingReasonCode = false;
                                            dToDate_FMLA = DateTime.Now.Date;
                                            ReloadingReasonCode = Reload;

                                            if (ReloadingReasonCode)
                                            {
                                                GetReasonCode(dFromDate_FMLA, dToDate_FMLA, nPayCode);
                                            }
                                            // Left true so that later edits of either FMLA date
                                            // fetch reason codes again.
                                            ReloadingReasonCode = true;
                                            // Mirrors Switch2_FMLA: on selects recurrence (a date
                                            // range plus weekdays), and off selects individually
                                            // picked days.
                                            if (Switch2_FMLA)
                                            {
                                                IsMultipleDays_FMLA = false;
                                                IsRecurrence = true;
                                            }
                                            else
                                            {
                                                IsMultipleDays_FMLA = true;
                                                IsRecurrence = false;
                                            }
                                        }
                                        else
                                        {
                                            // A non-FMLA template clears every FMLA-only flag. It
                                            // also sets ReInitializeFMLAData, so a later switch of
                                            // IsFMLAEnabled to true reruns InitData_FMLA from that
                                            // setter.
                                            ValidateEnabled = false;
                                            IsMultipleDays_FMLA = false;
                                            PickedDate_FMLA = "";
                                            IsRecurrence = false;
                                            IsFullAbsence = false;
                                            IsExistingRequestExtended = false;
                                            IsReducedSchedule = false;
                                            HaveReasonCode = false;
                                            ReInitializeFMLAData = true;

                                            dFromDate_FMLA = DateTime.Now.Date;
                                            dToDate_FMLA = DateTime.Now.Date;

                                        }

                                        // Any newly chosen template drops the picked dates and
                                        // disables Save. Because the value is null, the datePicked
                                        // setter skips both the sort and the notification.
                                        datePicked = null;
                                        PickedDate = "  ";
                                        SaveEnabled = false;
                                        break;
                                    }

                                }
                            }
                        }
                        // Loads FMLA data for the new template. A property setter cannot await, so
                        // this Task keeps running after the setter returns.
                        if (IsFMLAEnabled)
                        {
                            InitData_FMLA();
                        }

                        // A template with zero hours makes the hours entry editable; any other
                        // value shows the template hours read-only.
                        if (nHours == 0)
                        {
                            isEntry = true;
                            isReadOnly = false;
                        }
                        else
                        {
                            isEntry = false;
                            isReadOnly = true;
                        }
                    }

                    // Recomputes the non-FMLA visibility flags with the new IsNotFMLAEnabled
                    // value, even when no template matched.
                    ProcessingSwitches(Switch1, Switch2);

                    OnPropertyChanged(nameof(nTemplateCode));
                }
            }
        }

        int _nPayCode;
        public int nPayCode
        {
            get
            {
                return _nPayCode;
            }
            set
            {
                _nPayCode = value;
                OnPropertyChanged(nameof(nPayCode));
            }
        }

        public string cEmployeeFullName { get; set; }


        DateTime _dFromDate;
        public DateTime dFromDate
        {
            get
            {
                return _dFromDate;
            }
            set
            {
                _dFromDate = value;
                // Setting the from date also resets the to date to the same value. Callers that
                // need a range must therefore set dToDate after dFromDate, as InitData does.
                dToDate = _dFromDate;
                OnPropertyChanged(nameof(dFromDate));
            }
        }

        DateTime _dFromDate_FMLA;
        public DateTime dFromDate_FMLA
        {
            get
            {
                return _dFromDate_FMLA;
            }
            set
            {
                _dFromDate_FMLA = value;
                // Fetches reason codes for the current from and to dates unless a caller cleared
                // ReloadingReasonCode for this one assignment. The fetch is started without being
                // awaited.
                if (ReloadingReasonCode && IsFMLAEnabled)
                {
                    GetReasonCode(dFromDate_FMLA, dToDate_FMLA, nPayCode);
                }
                ReloadingReasonCode = true;
                OnPropertyChanged(nameof(dFromDate_FMLA));
            }
        }

        DateTime _dToDate_FMLA;
        public DateTime dToDate_FMLA
        {
            get
            {
                return _dToDate_FMLA;
            }
            set
            {
                _dToDate_FMLA = value;
                // Follows the same reload rule as dFromDate_FMLA. The fetch uses both FMLA dates
                // as they stand after this assignment.
                if (ReloadingReasonCode && IsFMLAEnabled)
                {
                    GetReasonCode(dFromDate_FMLA, dToDate_FMLA, nPayCode);
                }
                ReloadingReasonCode = true;
                OnPropertyChanged(nameof(dToDate_FMLA));
            }
        }


        TimeSpan _tFromTime;
        public TimeSpan tFromTime
        {
            get
            {
                return _tFromTime;
            }
            set
            {

                _tFromTime = value;
                OnPropertyChanged(nameof(tFromTime));

            }
        }

        TimeSpan _tFromTimeFMLA;
        public TimeSpan tFromTimeFMLA
        {
            get
            {
                return _tFromTimeFMLA;
            }
            set
            {
                _tFromTimeFMLA = value;
                // Any change to an FMLA time reruns IsValidatible, which sets ValidateEnabled.
                IsValidatible();
                OnPropertyChanged(nameof(tFromTimeFMLA));
            }
        }

        TimeSpan _tToTimeFMLA;
        public TimeSpan tToTimeFMLA
        {
            get
            {
                return _tToTimeFMLA;
            }
            set
            {
                _tToTimeFMLA = value;
                IsValidatible();
                OnPropertyChanged(nameof(tToTimeFMLA));
            }
        }

        DateTime _dToDate;
        public DateTime dToDate
        {
            get
            {
                return _dToDate;
            }
            set
            {
                _dToDate = value;
                OnPropertyChanged(nameof(dToDate));
            }
        }

        TimeSpan _tToTime;
        public TimeSpan tToTime
        {
            get
            {
                return _tToTime;
            }
            set
            {
                _tToTime = value;
                OnPropertyChanged(nameof(tToTime));
            }
        }

        TimeSpan _tTime2;
        public TimeSpan tTime2
        {
            get
            {
                return _tTime2;
            }
            set
            {
                _tTime2 = value;
                OnPropertyChanged(nameof(tTime2));
            }
        }

        double _nHours;
        public double nHours
        {
            get
            {
                return _nHours;
            }
            set
            {
                _nHours = value;

                // Zero hours turns Switch1 off and any other value turns it on; Switch1's setter
                // then reruns ProcessingSwitches. For example, an 8-hour template sets Switch1 to
                // true.
                if (_nHours == 0)
                {
                    Switch1 = false;
                }
                else
                {
                    Switch1 = true;
                }
                OnPropertyChanged(nameof(nHours));

            }
        }

        double _nHours1;
        public double nHours1
        {
            get
            {
                return _nHours1;
            }
            set
            {
                // Hours per day actually requested. The value is copied from the template,
                // editable when the template has zero hours, and sent with every record in Save.
                _nHours1 = value;
                OnPropertyChanged(nameof(nHours1));
            }
        }

        /// <summary>
        /// The hours asked as the hours entries bind them (decimal text through DecimalConverter); kept in nHours1.
        /// </summary>
        public decimal TotalHours
        {
            get { return (decimal)nHours1; }
            set { nHours1 = (double)value; }
        }

        private ObservableCollection<GroupValue> _groupValueList;
        /// <summary>
        /// Group values from the chosen template. Save attaches the same collection to every
        /// request it builds.
        /// </summary>
        public ObservableCollection<GroupValue> groupValueList
        {
            get
            {
                return _groupValueList;
            }
            set
            {
                _groupValueList = value;
                OnPropertyChanged(nameof(groupValueList));
            }
        }

        public ICommand SaveAction { get; set; }

        public ICommand ValidateAction { get; set; }

        /// <summary>
        /// Employee comment. Save sends it on each record, and Validate attaches it as notes only
        /// after eligibility passes.
        /// </summary>
        public string cMessageSpv { get; set; }

        public int RTOScenario { get; set; }

        private bool _switch1 = true;
        public bool Switch1
        {
            get
            {
                return _switch1;
            }
            set
            {
                _switch1 = value;
                // Each switch setter passes its own new value together with the other switch's
                // current value, so the layout always follows the latest combination.
                ProcessingSwitches(_switch1, Switch2);
                OnPropertyChanged(nameof(Switch1));
            }
        }
        /// <summary>
        /// Maps the two switches to the non-FMLA layout. With Switch2 on (multiple-day mode), Save
        /// stays off until dates are picked. With Switch2 off (single-day mode), the to date
        /// collapses to the from date and Save turns on at once. Switch1 off with Switch2 on also
        /// shows Template3. Every flag set here is gated by IsNotFMLAEnabled, so an FMLA template
        /// hides them all.
        /// </summary>
        private void ProcessingSwitches(bool bSwitch1, bool bSwitch2)
        {
            try
            {
                if (bSwitch1 == true && bSwitch2 == true)
                {
                    Template1 = IsNotFMLAEnabled;
                    Template2 = false;
                    Template3 = false;
                    isMultipleDay = IsNotFMLAEnabled;
                    isSingleDay = false;

                    if (datePicked != null && datePicked.Count > 0)
                    {
                        SaveEnabled = IsNotFMLAEnabled;
                    }
                    else
                    {
                        SaveEnabled = false;
                    }
                }
                else if (bSwitch1 == false && bSwitch2 == false)
                {
                    Template1 = false;
                    Template2 = IsNotFMLAEnabled;
                    Template3 = false;
                    isMultipleDay = false;
                    isSingleDay = IsNotFMLAEnabled;
                    dToDate = this.dFromDate;

                    SaveEnabled = IsNotFMLAEnabled;
                }
                else if (bSwitch1 == false && bSwitch2 == true)
                {
                    Template1 = IsNotFMLAEnabled;
                    Template2 = false;
                    Template3 = IsNotFMLAEnabled;
                    isMultipleDay = IsNotFMLAEnabled;
                    isSingleDay = false;

                    if (datePicked != null && datePicked.Count > 0)
                    {
                        SaveEnabled = IsNotFMLAEnabled;
                    }
                    else
                    {
                        SaveEnabled = false;
                    }
                }
                else if (bSwitch1 == true && bSwitch2 == false)
                {
                    // Example: Switch1 on and Switch2 off on a non-FMLA template makes Template1
                    // and isSingleDay true and enables Save.
                    Template1 = IsNotFMLAEnabled;
                    Template2 = false;
                    Template3 = false;
                    isMultipleDay = false;
                    isSingleDay = IsNotFMLAEnabled;
                    dToDate = this.dFromDate;

                    SaveEnabled = IsNotFMLAEnabled;
                }
            }
            catch (Exception ex)
            {
                PostError(ex);
            }
        }

        private bool _switch2;
        public bool Switch2
        {
            get
            {
                return _switch2;
            }
            set
            {
                _switch2 = value;
                ProcessingSwitches(Switch1, _switch2);
                OnPropertyChanged(nameof(Switch2));
            }
        }

        private bool _Switch2_FMLA = false;
        public bool Switch2_FMLA
        {
            get
            {
                return _Switch2_FMLA;
            }
            set
            {
                _Switch2_FMLA = value;
                // On selects recurrence (a range plus weekdays) and off selects individually
                // picked days. Exactly one of the two FMLA date modes is shown, and IsValidatible
                // then rechecks the inputs.
                if (_Switch2_FMLA)
                {
                    IsMultipleDays_FMLA = false;
                    IsRecurrence = true;
                }
                else
                {
                    IsMultipleDays_FMLA = true;
                    IsRecurrence = false;
                }
                IsValidatible();
                OnPropertyChanged(nameof(Switch2_FMLA));
            }
        }

        private bool _isMultipleDay;
        public bool isMultipleDay
        {
            get
            {
                return _isMultipleDay;
            }
            set
            {
                _isMultipleDay = value;
                OnPropertyChanged(nameof(isMultipleDay));
            }
        }

        private bool _IsMultipleDays_FMLA = false;
        public bool IsMultipleDays_FMLA
        {
            get
            {
                return _IsMultipleDays_FMLA;
            }
            set
            {
                _IsMultipleDays_FMLA = value;
                OnPropertyChanged(nameof(IsMultipleDays_FMLA));
            }
        }

        private bool _IsRecurrence = false;
        public bool IsRecurrence
        {
            get
            {
                return _IsRecurrence;
            }
            set
            {
                _IsRecurrence = value;
                OnPropertyChanged(nameof(IsRecurrence));
            }
        }

        private bool _isSingleDay;
        public bool isSingleDay
        {
            get
            {
                return _isSingleDay;
            }
            set
            {
                _isSingleDay = value;
                OnPropertyChanged(nameof(isSingleDay));
            }
        }

        private bool _Template1;
        public bool Template1
        {
            get
            {
                return _Template1;
            }
            set
            {
                _Template1 = value;
                OnPropertyChanged(nameof(Template1));

            }
        }

        private bool _Template2;
        public bool Template2
        {
            get
            {
                return _Template2;
            }
            set
            {
                _Template2 = value;
                OnPropertyChanged(nameof(Template2));
            }
        }

        private bool _Template3;
        public bool Template3
        {
            get
            {
                return _Template3;
            }
            set
            {
                _Template3 = value;
                OnPropertyChanged(nameof(Template3));
            }
        }

        private bool _isEntry;
        public bool isEntry
        {
            get
            {
                return _isEntry;
            }
            set
            {
                _isEntry = value;
                OnPropertyChanged(nameof(isEntry));
            }
        }

        private bool _isReadOnly;
        public bool isReadOnly
        {
            get
            {
                return _isReadOnly;
            }
            set
            {
                _isReadOnly = value;
                OnPropertyChanged(nameof(isReadOnly));
            }
        }

        private bool _isTemplate = true;
        public bool isTemplate
        {
            get
            {
                return _isTemplate;
            }
            set
            {
                _isTemplate = value;
                OnPropertyChanged(nameof(isTemplate));
            }
        }

        private bool _isNotTemplate = true;
        public bool isNotTemplate
        {
            get
            {
                return _isNotTemplate;
            }
            set
            {
                _isNotTemplate = value;
                OnPropertyChanged(nameof(isNotTemplate));
            }
        }

        public ObservableCollection<ScheduleTemplate> _scheduleTemplate;
        public Dictionary<string, string> _ReasonCode = new Dictionary<string, string>();

        public ObservableCollection<PickerItem> _cReasonCode;
        public ObservableCollection<PickerItem> cReasonCode
        {
            get
            {
                if (_cReasonCode == null)
                    _cReasonCode = new ObservableCollection<PickerItem>();
                return _cReasonCode;
            }
            set
            {
                this._cReasonCode = value;
                OnPropertyChanged(nameof(cReasonCode));
            }
        }

        public ObservableCollection<FMLATimePeriod> _FMLATimePeriod;
        private ObservableCollection<PickerItem> _cFMLATimePeriod;
        public ObservableCollection<PickerItem> cFMLATimePeriod
        {
            get
            {
                if (_cFMLATimePeriod == null)
                    _cFMLATimePeriod = new ObservableCollection<PickerItem>();
                return _cFMLATimePeriod;
            }
            set
            {
                this._cFMLATimePeriod = value;
                OnPropertyChanged(nameof(cFMLATimePeriod));
            }
        }

        public ObservableCollection<FMLARequestFormData> _ExistingFMLARequestList;
        private ObservableCollection<PickerItem> _cExistingFMLARequestList;
        public ObservableCollection<PickerItem> cExistingFMLARequestList
        {
            get
            {
                if (_cExistingFMLARequestList == null)
                    _cExistingFMLARequestList = new ObservableCollection<PickerItem>();
                return _cExistingFMLARequestList;
            }
            set
            {
                this._cExistingFMLARequestList = value;
                OnPropertyChanged(nameof(cExistingFMLARequestList));
            }
        }

        private int _nSelectedFMLARequestType;
        public int nSelectedFMLARequestType
        {
            get
            {
                return _nSelectedFMLARequestType;
            }
            set
            {
                // Index into sFMLARequestType: 0 is a new request, while 1 and 2 extend an
                // existing one. Validate sends it as type 1, 2 or 3, and IsValidatible requires an
                // existing case for any value above 0.
                _nSelectedFMLARequestType = value;                
                IsValidatible();
                OnPropertyChanged(nameof(nSelectedFMLARequestType));
            }
        }

        /// <summary>
        /// The field initializer bypasses the setter, so OptionGroup starts empty. It is rebuilt
        /// from these labels only when sFMLARequestType is assigned.
        /// </summary>
        private string[] _sFMLARequestType = new string[] { "New Request", "Extend Existing Request (Continuous)", "Extend Existing Request (Intermittent)" };
        public int[] nFMLARquestType = new int[] { 0, 1, 2 };

        public string[] sFMLARequestType
        {
            get
            {
                return _sFMLARequestType;
            }
            set
            {
                _sFMLARequestType = value;
                OptionGroup = GetOptionGroup(value);
                IsValidatible();
                OnPropertyChanged(nameof(sFMLARequestType));
            }
        }

        private bool _IsAndroidOriOSNFMLAEnabled;
        public bool IsAndroidOriOSNFMLAEnabled
        {
            get
            {
                return _IsAndroidOriOSNFMLAEnabled;
            }
            set
            {
                _IsAndroidOriOSNFMLAEnabled = value;
                
                OnPropertyChanged(nameof(IsAndroidOriOSNFMLAEnabled));
            }
        }

        private bool _IsUWPNFMLAEnabled;
        public bool IsUWPNFMLAEnabled
        {
            get
            {
                return _IsUWPNFMLAEnabled;
            }
            set
            {
                _IsUWPNFMLAEnabled = value;
                OnPropertyChanged(nameof(IsUWPNFMLAEnabled));
            }
        }

        private bool _IsFMLAEnabled;
        public bool IsFMLAEnabled
        {
            get
            {
                return _IsFMLAEnabled;
            }
            set
            {
                _IsFMLAEnabled = value;
                // Turning FMLA on shows the reason-code area, reruns InitData_FMLA only when
                // ReInitializeFMLAData is set, rechecks validation and picks a platform layout.
                // Turning it off hides the FMLA fields and sends "Picker". It never changes
                // IsNotFMLAEnabled, so callers set that separately.
                if (_IsFMLAEnabled)
                {
                    HaveReasonCode = true;
                    if (ReInitializeFMLAData == true)
                    {
                        InitData_FMLA();
                    }
                    IsValidatible();
                    // Device.OnPlatform takes the iOS, Android and Windows Phone values in that
                    // order. Only Windows platforms therefore get the UWP layout; all others get
                    // the Android/iOS layout.
                    if (Device.OnPlatform<bool>(false, false, true))
                    {
                        IsUWPNFMLAEnabled = true;
                        IsAndroidOriOSNFMLAEnabled = false;
                        
                    }
                    else
                    {
                        IsUWPNFMLAEnabled = false;
                        IsAndroidOriOSNFMLAEnabled = true;                        
                    }
                }
                else
                {
                    IsFullAbsence = false;
                    IsReducedSchedule = false;
                    HaveReasonCode = false;
                    IsUWPNFMLAEnabled = false;
                    IsAndroidOriOSNFMLAEnabled = false;
                    MessagingCenter.Send<RequestTimeOffViewModel>(this, "Picker");
                }
                OnPropertyChanged(nameof(IsFMLAEnabled));
            }
        }

        private bool _IsNotFMLAEnabled;
        public bool IsNotFMLAEnabled
        {
            get
            {
                return _IsNotFMLAEnabled;
            }
            set
            {
                _IsNotFMLAEnabled = value;
                // Hiding the non-FMLA layout clears its five visibility flags. Showing it clears
                // the FMLA absence, reason-code and recurrence flags.
                if (!_IsNotFMLAEnabled)
                {
                    Template1 = false;
                    Template2 = false;
                    Template3 = false;
                    isMultipleDay = false;
                    isSingleDay = false;
                }
                else
                {
                    IsFullAbsence = false;
                    IsReducedSchedule = false;
                    HaveReasonCode = false;
                    IsRecurrence = false;                    
                }
                OnPropertyChanged(nameof(IsNotFMLAEnabled));
            }
        }

        public bool IsExistingRequestExtended
        {
            get
            {
                return _IsExistingRequestExtended;
            }
            set
            {
                _IsExistingRequestExtended = value;
                OnPropertyChanged(nameof(IsExistingRequestExtended));
            }
        }

        private bool _IsReducedSchedule = false;
        public bool IsReducedSchedule
        {
            get
            {
                return _IsReducedSchedule;
            }
            set
            {
                _IsReducedSchedule = value;
                OnPropertyChanged(nameof(IsReducedSchedule));
            }
        }

        private bool _IsFullAbsence = false;
        public bool IsFullAbsence
        {
            get
            {
                return _IsFullAbsence;
            }
            set
            {
                _IsFullAbsence = value;
                OnPropertyChanged(nameof(IsFullAbsence));
            }
        }

        private bool _HaveReasonCode = false;
        public bool HaveReasonCode
        {
            get
            {
                return _HaveReasonCode;
            }
            set
            {
                _HaveReasonCode = value;
                OnPropertyChanged(nameof(HaveReasonCode));
            }
        }

        private bool _HaveFMLACase = false;
        public bool HaveFMLACase
        {
            get
            {
                return _HaveFMLACase;
            }
            set
            {
                _HaveFMLACase = value;
                OnPropertyChanged(nameof(HaveFMLACase));
            }
        }



        private bool _isIOS;
        public bool isIOS
        {
            get
            {
                return _isIOS;
            }
            set
            {
                _isIOS = value;
                if (_isIOS)
                {
                    // Announces the iOS platform through MessagingCenter; setting the value to
                    // false sends nothing.
                    MessagingCenter.Send<RequestTimeOffViewModel, string>(this, "PLATFORM", "IOS");
                }

                OnPropertyChanged(nameof(isIOS));
            }
        }

        private string _ExistingRequestDateTxt;
        public string ExistingRequestDateTxt
        {
            get
            {
                return _ExistingRequestDateTxt;
            }
            set
            {
                _ExistingRequestDateTxt = value;
                OnPropertyChanged(nameof(ExistingRequestDateTxt));
            }
        }

        private string _MenuTitle;
        public string MenuTitle
        {
            get
            {
                return _MenuTitle;
            }
            set
            {
                _MenuTitle = value;
                OnPropertyChanged(nameof(MenuTitle));
            }
        }

        /// <summary>
        /// Copied from the employee profile in InitData. When true, pay codes are loaded as
        /// placeholder templates instead of schedule templates.
        /// </summary>
        private bool _IsCalendarDriven;

        public bool IsCalendarDriven
        {
            get
            {
                return _IsCalendarDriven;
            }
            set
            {
                _IsCalendarDriven = value;
                OnPropertyChanged(nameof(IsCalendarDriven));
            }
        }

        public ICommand OnTapCommand { get; protected set; }
        #endregion

        private iOptionGroup _iOptionGroup = new iOptionGroup();

        public iOptionGroup OptionGroup
        {
            get
            {
                // The getter replaces an assigned null with a new empty group.
                if (_iOptionGroup == null)
                    _iOptionGroup = new iOptionGroup();
                return _iOptionGroup;
            }
            set
            {
                _iOptionGroup = value;
            }
        }

        /// <summary>
        /// Builds one unselected option per label, with Ids starting at 1, so three labels give Ids
        /// 1, 2 and 3. An empty array gives an empty group. On an exception, the error is reported
        /// and the group built so far is returned.
        /// </summary>
        public iOptionGroup GetOptionGroup(string[] sLabels)
        {
            var iOptGroup = new iOptionGroup();
            try
            {
                if (sLabels.Length > 0)
                {
                    for (int i = 0; i < sLabels.Length; i++)
                    {
                        var iOpt = new iOption();

                        iOpt.Id = i + 1;
                        iOpt.Label = sLabels[i];
                        iOpt.IsSelected = false;

                        iOptGroup.Add(iOpt);
                    }
                }

            }
            catch (Exception ex)
            {
                PostError(ex);
                DisplayError(ex.Message);
            }

            return iOptGroup;
        }

        public RequestTimeOffViewModel(INavigation Navigation)//constructor
        {                        
            // The data context is the app-wide one, and the network check runs only when one
            // exists.
            this.DataContext = App.Context;
            if (this.DataContext != null)
            {
                this.CheckNetworkStatus();
            }
            _navigation = Navigation;
            // Device.OnPlatform returns its first value on iOS, so isIOS is true only there, and
            // its setter then announces the platform.
            isIOS = Device.OnPlatform<bool>(true, false, false);

            // Cleared first so the IsFMLAEnabled assignment below does not run InitData_FMLA. The
            // FMLA module flag on the employee profile decides the starting mode, and a missing
            // profile means non-FMLA.
            ReInitializeFMLAData = false;
            if (DataContext != null && DataContext.Profile != null && DataContext.Profile.Employee != null)
            {
                IsFMLAEnabled = DataContext.Profile.Employee.lFMLAModuleEnabled;
            }
            else
            {
                IsFMLAEnabled = false;
            }

            IsNotFMLAEnabled = (!IsFMLAEnabled);
            if (IsFMLAEnabled)
            {
                if (Switch2_FMLA)
                {
                    IsMultipleDays_FMLA = false;
                    IsRecurrence = true;
                }
                else
                {
                    IsMultipleDays_FMLA = true;
                    IsRecurrence = false;
                }
            }
            else
            {
                IsMultipleDays_FMLA = false;
                IsRecurrence = false;
            }

            // Does not save anything. It builds a confirmation text and sends it as "Confirm", or
            // sends "TotalHourError" when the hours per day are not positive.
            SaveAction = new Command(() =>
            {
                // In single-day mode with nothing picked, the to date becomes the only date, so a
                // request can proceed without opening the calendar.
                if (datePicked == null && Switch2 == false)
                {
                    datePicked = new List<DateTime>();
                    datePicked.Add(dToDate);
                    PickedDate = String.Join(", ", datePicked.Select(x => x.ToString("MM/dd")));
                }
                if (datePicked != null && datePicked.Count > 0)
                {
                    var Text1 = "";
                    var Text2 = "";
                    var Total = datePicked.Count();
                    // Text2 collects every date as MM/dd/yy followed by ", ", and the trailing
                    // separator is cut off after the loop.
                    foreach (DateTime item in datePicked)
                    {
                        Text2 = Text2 + item.Date.ToString("MM/dd/yy") + ", ";
                    }
                    if (Text2.Length > 0)
                    {
                        Text2 = Text2.Substring(0, Text2.Length - 2);
                    }

                    // A template with fixed hours shows its description unchanged. For a zero-hour
                    // template whose description contains '[', everything from the last '[' is
                    // replaced with the entered hours: "Leave [0]" with 7.5 hours becomes "Leave
                    // [7.5 ", then the localized hours word, then "]".
                    if (cTemplateRec.nHours != 0)
                    {
                        Text1 = nTemplateCode.Description + "\n";
                    }
                    else
                    {
                        if (nTemplateCode.Description.LastIndexOf("[") >= 0)
                        {
                            Text1 = nTemplateCode.Description.Substring(0, nTemplateCode.Description.LastIndexOf("["));
                            Text1 = Text1 + "[" + nHours1.ToString() + " " + AppResources.hours + "]\n";
                        }
                        else
                        {
                            Text1 = nTemplateCode.Description + "\n";
                        }
                    }
                    // Chooses the singular or plural day word from the count, then appends the
                    // dates and a line giving the hours per day.
                    if (Total == 1)
                    {
                        Text1 = Text1 + AppResources.Total + ":" + Total.ToString() + " " + AppResources.Day + ", " + Text2;
                    }
                    else
                    {
                        Text1 = Text1 + AppResources.Total + ":" + Total.ToString() + " " + AppResources.Days + ", " + Text2;
                    }
                    Text1 = Text1 + "\n" + nHours1.ToString() + " " + AppResources.HourPerDay;

                    if (nHours1 <= 0)
                    {
                        MessagingCenter.Send<RequestTimeOffViewModel>(this, "TotalHourError");
                    }
                    else
                    {
                        MessagingCenter.Send<RequestTimeOffViewModel, string>(this, "Confirm", Text1);
                    }
                }
            });

            // The Validate command exists only when the employee's FMLA module was on at
            // construction; later template changes do not create it.
            if (IsFMLAEnabled)
            {
                ValidateAction = new Command(() =>
                {
                    Validate();
                });

            }
            OnTapCommand = new Command(() => { MessagingCenter.Send(this, "Hamburger"); });
        }

        /// <summary>
        /// Full absence uses the FMLA hours field. Reduced schedule uses the span between the FMLA
        /// times, so 09:00 to 13:30 gives 16200 / 3600 = 4.5 hours. With neither flag set the
        /// result is 0, and an end before the start gives a negative value.
        /// </summary>
        public double GetHoursPerDay()
        {
            double nTotHour = 0.0;
            try
            {
                if (IsFullAbsence)
                {
                    nTotHour = nHourFMLA;
                }
                else if (IsReducedSchedule)
                {
                    nTotHour = (tToTimeFMLA - tFromTimeFMLA).TotalSeconds / 3600.0;
                }
            }
            catch (Exception ex)
            {
                PostError(ex);
            }
            return nTotHour;
        }

        /// <summary>
        /// In recurrence mode, walks every day from the FMLA from date through the to date and
        /// keeps those whose weekday flag is set. A Monday-to-Sunday range with Monday and
        /// Wednesday flagged yields those two dates. Otherwise it returns the datePicked list
        /// object itself, which may be null.
        /// </summary>
        public List<DateTime> GetRequestTimeOffDate()
        {
            List<DateTime> RTODate = new List<DateTime>();
            try
            {
                if (IsRecurrence)
                {
                    // Takes the floor of the whole-day difference. The loop runs nDays + 1 times
                    // so the end date is included, and a to date before the from date gives no
                    // dates.
                    int nDays = Convert.ToInt32(Math.Floor((dToDate_FMLA - dFromDate_FMLA).TotalDays));
                    for (int i = 0; i <= nDays; i++)
                    {
                        DateTime wDate = dFromDate_FMLA.AddDays(i);
                        if (WeekDayOff[(int)wDate.DayOfWeek])
                        {
                            RTODate.Add(wDate);
                        }
                    }
                }
                else
                {
                    RTODate = datePicked;
                }

            }
            catch (Exception ex)
            {
                PostError(ex);
            }
            return RTODate;
        }

        /// <summary>
        /// Builds the FMLA request from the current selections and asks the server for eligibility.
        /// When that passes and the hours are positive, it opens the submit page with the request
        /// and rule data. As an async void method it cannot be awaited, so ValidateAlreadyClicked
        /// blocks a second run while the first one awaits.
        /// </summary>
        public async void Validate()
        {
            if (ValidateAlreadyClicked == false)
            {
                ValidateAlreadyClicked = true;
                try
                {
                    FMLARequestFields = new FMLARequestFields();
                    FMLARequestFields.empSeq = DataContext.Profile.Employee.iSeq.ToString();
                    FMLARequestFields.fmlaRuleId = FMLARuleIdSubmit;
                    FMLARequestFields.payCode = Convert.ToInt16(nPayCode);
                    // Requires a selected reason code; its Code is the reason key set up by
                    // GetReasonCode.
                    FMLARequestFields.reasonCode = SelectedReasonCode.Code;
                    FMLARequestFields.requestTypeInfo = new requestTypeInfo();
                    // Maps request type 0 to 1 (new), 1 to 2 and 2 to 3. A new request sends an
                    // empty case code.
                    if (nSelectedFMLARequestType == 0)
                    {
                        FMLARequestFields.requestTypeInfo.type = 1;
                        FMLARequestFields.requestTypeInfo.code = "";
                    }
                    else
                    {
                        if (nSelectedFMLARequestType == 1)
                        {
                            FMLARequestFields.requestTypeInfo.type = 2;
                        }
                        else if (nSelectedFMLARequestType == 2)
                        {
                            FMLARequestFields.requestTypeInfo.type = 3;
                        }
                        if (SelectedExistFMLARequest.ID > -1)
                        {
                            // The case code is the text before the first '[' of the picker Code,
                            // trimmed; for a Code of "C12 [x]|y" it is "C12".
                            FMLARequestFields.requestTypeInfo.code = SelectedExistFMLARequest.Code.Substring(0, SelectedExistFMLARequest.Code.IndexOf("[")).Trim();
                        }
                    }

                    FMLARequestFields.requestDateInfo = new requestDateInfo();
                    // Recurrence sends dateType 1 with the FMLA range and all seven weekday flags.
                    // The other mode sends dateType 2 with each picked date.
                    if (IsRecurrence)
                    {
                        FMLARequestFields.requestDateInfo.dateType = 1;
                        FMLARequestFields.requestDateInfo.startDate = dFromDate_FMLA.ToString("yyyy/MM/dd");
                        FMLARequestFields.requestDateInfo.endDate = dToDate_FMLA.ToString("yyyy/MM/dd");
                        if (FMLARequestFields.requestDateInfo.endDate.Trim() != "")
                        {
                            FMLARequestFields.requestDateInfo.isEstimatedRequestEndDate = false;
                        }
                        else
                        {
                            FMLARequestFields.requestDateInfo.isEstimatedRequestEndDate = true;
                        }

                        FMLARequestFields.requestDateInfo.appliedDaysOfWeek = new List<bool>();
                        FMLARequestFields.requestDateInfo.dateList = new List<string>();
                        for (int i = 0; i < WeekDayOff.Length; i++)
                        {
                            FMLARequestFields.requestDateInfo.appliedDaysOfWeek.Add(WeekDayOff[i]);
                        }
                    }
                    else
                    {
                        FMLARequestFields.requestDateInfo.dateType = 2;
                        // Start and end are the earliest and latest picked dates because the
                        // datePicked setter sorted the list. At least one date must be picked.
                        FMLARequestFields.requestDateInfo.startDate = datePicked[0].ToString("yyyy/MM/dd");
                        FMLARequestFields.requestDateInfo.endDate = datePicked[datePicked.Count - 1].ToString("yyyy/MM/dd");
                        if (FMLARequestFields.requestDateInfo.endDate.Trim() != "")
                        {
                            FMLARequestFields.requestDateInfo.isEstimatedRequestEndDate = false;
                        }
                        else
                        {
                            FMLARequestFields.requestDateInfo.isEstimatedRequestEndDate = true;
                        }

                        FMLARequestFields.requestDateInfo.dateList = new List<string>();
                        for (int i = 0; i < datePicked.Count; i++)
                        {
                            FMLARequestFields.requestDateInfo.dateList.Add(datePicked[i].ToString("yyyy/MM/dd"));
                        }
                    }
                    FMLARequestFields.requestAbsenceTypeInfo = new requestAbsenceTypeInfo();
                    // Full absence sends type 1 with hours only. Otherwise type 2 also sends the
                    // FMLA start and end times formatted as hh:mm.
                    if (this.IsFullAbsence)
                    {
                        FMLARequestFields.requestAbsenceTypeInfo.type = 1;
                        FMLARequestFields.requestAbsenceTypeInfo.hours = nHourFMLA.ToString();
                    }
                    else
                    {
                        FMLARequestFields.requestAbsenceTypeInfo.type = 2;
                        FMLARequestFields.requestAbsenceTypeInfo.startTime = tFromTimeFMLA.ToString(@"hh\:mm");
                        FMLARequestFields.requestAbsenceTypeInfo.endTime = tToTimeFMLA.ToString(@"hh\:mm");
                        FMLARequestFields.requestAbsenceTypeInfo.hours = nHourFMLA.ToString();
                    }

                    FMLARequestFields.notes = null;

                    var response = await DataContext.GetFMLARequestEligibility<FMLARequestEligibilityInfo>(FMLARequestFields);
                    // Checks run in this order: no task, a server error code, an overlap with an
                    // existing request, then the requested hours. Each failure sends a
                    // REASONCODE_ERROR text, and only the last path opens the submit page.
                    if (response._errorCode == ErrorCodes.NoError)
                    {
                        if (response.Data.hasTask == false)
                        {
                            MessagingCenter.Send<RequestTimeOffViewModel, string>(this, "REASONCODE_ERROR", "No task found for the FMLA rule in selected date range.");
                        }
                        else if (response.Data.errorCode > 0)
                        {
                            MessagingCenter.Send<RequestTimeOffViewModel, string>(this, "REASONCODE_ERROR", "Please setup the paycode in FMLA Rules > Qualification.");
                        }
                        else if (response.Data.dateRangeValidationStatus == dateRangeValidationStatusConstant.overlap)
                        {
                            MessagingCenter.Send<RequestTimeOffViewModel, string>(this, "REASONCODE_ERROR", "Requested date has overlap with existing request.");
                        }
                        else
                        {
                            float requestedHours;
                            // The server returns the requested hours as text. Text that does not
                            // parse, or a value of 0 or less, is reported and returns at once, so
                            // the guard is reset here because the reset at the end is skipped.
                            if (float.TryParse(response.Data.requestedHours, out requestedHours))
                            {
                                if (requestedHours <= 0)
                                {
                                    MessagingCenter.Send<RequestTimeOffViewModel, string>(this, "REASONCODE_ERROR", "Requested hours cannot be zero. Please check your request date.");
                                    ValidateAlreadyClicked = false;
                                    return;
                                }
                            }
                            else
                            {
                                MessagingCenter.Send<RequestTimeOffViewModel, string>(this, "REASONCODE_ERROR", "Requested hours cannot be zero. Please check your request date.");
                                ValidateAlreadyClicked = false;
                                return;
                            }
                            var fmlaRuleInfo = response.Data;
                            FMLARequestFields.notes = cMessageSpv;
                            await this._navigation.PushAsync(new CommonUI.Views.SubmitRequestTimeOffView(this.FMLARequestFields, fmlaRuleInfo, this.FMLARuleIdSubmit));
                        }
                    }
                    else
                    {
                        DisplayError(response._errorCode);
                    }
                    // Runs after every server outcome except the early returns above, clearing the
                    // buttons and the picked-date text.
                    SaveEnabled = false;
                    ValidateEnabled = false;
                    PickedDate = " ";
                }
                catch (Exception ex)
                {
                    DisplayError(AppResources.UnexpectedErrorMsg);
                    PostError(ex);
                }


                // IsValidatible recomputes ValidateEnabled from the current inputs, so the false
                // value set above lasts only until this call.
                IsValidatible();
                ValidateAlreadyClicked = false;
            }

        }

        /// <summary>
        /// Sends plain time-off records for the picked dates: one date goes through
        /// AddTimeOffRequest, and several go in one AddTimeOffRequestMulti call. Every record
        /// carries the same pay code, hours per day, comment, meal minutes, group values and
        /// approval level, with times added to its own date. The outcome is reported through
        /// cMessage1, cMessage2 and a "Message" notice.
        /// </summary>
        public async void Save()
        {
            if (SaveAlreadyClicked == false)
            {
                SaveAlreadyClicked = true;
                try
                {
                    var oRTO = new TimeOffRequest();
                    var dDate = dFromDate;
                    int nTotalDays = datePicked.Count();
                    int iRecUpdated = 0;
                    string ErrorMsg = "";

                    int nApprovalLevel = 0;
                    // The approval level comes from the access profile only when multi-level
                    // schedule approval is on; otherwise it stays 0.
                    if (DataContext.Profile.Employee?.lEnableMultiLevelScheduleApproval == true)
                    {
                        nApprovalLevel = DataContext.Access.Employee?.nPayCodeRequestApprovalLevel ?? 0;
                    }
                    if (nTotalDays == 1)
                    {
                        dDate = datePicked[0].Date; // just in case the time zone difference
                        oRTO.nPayCode = nPayCode;
                        oRTO.nHoursRequested = nHours1;
                        oRTO.cEmployeeComment = cMessageSpv;
                        oRTO.nMealMinutes = nMealMinutes;

                        oRTO.dWorkDate = dDate;
                        // Each time of day is added to the date, so a 09:00 start becomes that day
                        // at 09:00.
                        oRTO.tStartTime = dDate + tFromTime;
                        oRTO.tEndTime = dDate + tTime2;
                        oRTO.tMealStartTime = dDate + tMealStartTime;
                        oRTO.tMealEndTime = dDate + tMealEndTime;


                        // Replaces the values just set with the same clock times parsed back from
                        // their default text. DateTimeOffset.Parse reads the current-culture
                        // string, and .DateTime or .Date returns the clock value with
                        // DateTimeKind.Unspecified and without fractions of a second.
                        oRTO.dWorkDate = DateTimeOffset.Parse(dDate.ToString()).Date;
                        oRTO.tStartTime = DateTimeOffset.Parse((dDate + tFromTime).ToString()).DateTime;
                        oRTO.tEndTime = DateTimeOffset.Parse((dDate + tTime2).ToString()).DateTime;
                        oRTO.tMealStartTime = DateTimeOffset.Parse((dDate + tMealStartTime).ToString()).DateTime;
                        oRTO.tMealEndTime = DateTimeOffset.Parse((dDate + tMealEndTime).ToString()).DateTime;

                        oRTO.GroupValueList = this.groupValueList;
                        oRTO.iApprovalLevel = nApprovalLevel;


                        int iSuccess = 0;

                        IsBusy = true;
                        var response = await DataContext.AddTimeOffRequest(oRTO, CheckNetworkConnection());
                        IsBusy = false;
                        if (response._errorCode == ErrorCodes.NoError)
                        {
                            iSuccess = response.Data;
                        }
                        else
                        {
                            ErrorMsg = response._errorDescription;
                        }
                        dDate = dDate.AddDays(1);
                        // The single-record call returns a number, and any value above 0 counts as
                        // one record saved.
                        if (iSuccess > 0)
                        {
                            iRecUpdated = iRecUpdated + 1;
                        }
                    }

                    else if (nTotalDays > 1)
                    {
                        TimeOffRequest[] ROArray = new TimeOffRequest[nTotalDays];

                        for (int i = 0; i < nTotalDays; i++)
                        {
                            oRTO = new TimeOffRequest();

                            dDate = datePicked[i].Date;// just in case the time zone difference

                            oRTO.nPayCode = nPayCode;
                            oRTO.nHoursRequested = nHours1;

                            oRTO.cEmployeeComment = cMessageSpv;
                            oRTO.nMealMinutes = nMealMinutes;

                            oRTO.dWorkDate = dDate;
                            oRTO.tStartTime = dDate + tFromTime;
                            oRTO.tEndTime = dDate + tTime2;
                            oRTO.tMealStartTime = dDate + tMealStartTime;
                            oRTO.tMealEndTime = dDate + tMealEndTime;


                            oRTO.dWorkDate = DateTimeOffset.Parse(dDate.ToString()).Date;
                            oRTO.tStartTime = DateTimeOffset.Parse((dDate + tFromTime).ToString()).DateTime;
                            oRTO.tEndTime = DateTimeOffset.Parse((dDate + tTime2).ToString()).DateTime;
                            oRTO.tMealStartTime = DateTimeOffset.Parse((dDate + tMealStartTime).ToString()).DateTime;
                            oRTO.tMealEndTime = DateTimeOffset.Parse((dDate + tMealEndTime).ToString()).DateTime;

                            oRTO.GroupValueList = this.groupValueList;
                            oRTO.iApprovalLevel = nApprovalLevel;

                            ROArray[i] = oRTO;
                            dDate = dDate.AddDays(1);
                        }

                        IsBusy = true;
                        var response = await DataContext.AddTimeOffRequestMulti(ROArray, CheckNetworkConnection());
                        IsBusy = false;
                        if (response._errorCode == ErrorCodes.NoError)
                        {
                            // The batch call returns how many records were saved.
                            iRecUpdated = response.Data;
                        }
                        else
                        {
                            ErrorMsg = response._errorDescription;
                        }

                    }
                    // All records saved gives the success message. None saved gives an error with
                    // the mapped server message when one matches, or msgPTO1 otherwise. A partial
                    // count gives msgPTO2; for example, 3 dates with 2 saved.
                    if (iRecUpdated == nTotalDays)
                    {
                        cMessage1 = AppResources.Success;
                        cMessage2 = AppResources.msgPTO3;
                        MessagingCenter.Send<RequestTimeOffViewModel>(this, "Message");
                    }
                    else if (iRecUpdated == 0)
                    {
                        cMessage1 = AppResources.Error;
                        if (ErrorMsg != "" && CheckErrorMsg(ErrorMsg) != "")
                        {
                            cMessage2 = CheckErrorMsg(ErrorMsg);
                        }
                        else
                        {
                            cMessage2 = AppResources.msgPTO1;
                        }
                        MessagingCenter.Send<RequestTimeOffViewModel>(this, "Message");
                    }
                    else
                    {
                        cMessage1 = AppResources.Error;
                        cMessage2 = AppResources.msgPTO2;
                        MessagingCenter.Send<RequestTimeOffViewModel>(this, "Message");
                    }

                    SaveEnabled = false;
                    ValidateEnabled = false;
                    PickedDate = " ";

                }
                catch (Exception ex)
                {
                    DisplayError(AppResources.UnexpectedErrorMsg);
                    PostError(ex);
                }
                SaveAlreadyClicked = false;
            }
        }

        /// <summary>
        /// Maps an English server error to a localized message. The two ';'-separated lists are
        /// matched by position, and the first server fragment found in the message wins. Positions
        /// 1 and 4 format the localized text with the rest of the server message, fragment removed
        /// and trimmed, so "Hours must be in increment of 0.25" passes "0.25" as {0}. No match
        /// returns an empty string.
        /// </summary>
        private string CheckErrorMsg(string ErrorMsg)
        {
            string Err = "";
            string sErrMsg = "Hours requested exceed Maximum usage hours;Hours must be in increment of;Request Hours exceed available hours;The time-off / schedule request is not allowed for a pay period already processed by payroll;The time-off / schedule request is not allowed on";
            string sErrMsg1 = AppResources.RequestErrMsg1 + ";" + AppResources.RequestErrMsg2 + ";" + AppResources.RequestErrMsg3 + ";" + AppResources.RequestErrMsg5 + ";" + AppResources.RequestErrMsg6;
            string[] ErrItems = sErrMsg.Split(';');
            string[] ErrItems1 = sErrMsg1.Split(';');
            int j = 0;
            foreach (string s in ErrItems)
            {
                if (ErrorMsg.Contains(s))
                {
                    if (j == 1)
                    {
                        var IncPeriod = "0";
                        IncPeriod = ErrorMsg.Replace(s, "").Trim();
                        Err = string.Format(ErrItems1[j], IncPeriod);
                    }
                    else if (j == 4)
                    {
                        var IncPeriod = "0";
                        IncPeriod = ErrorMsg.Replace(s, "").Trim();
                        Err = string.Format(ErrItems1[j], IncPeriod);
                    }
                    else
                    {
                        Err = ErrItems1[j];
                    }
                    break;
                }
                j = j + 1;
            }
            return Err;
        }

        /// <summary>
        /// Loads the screen's data in order: employee identity text, default dates, times and
        /// switches, the template list, template availability, the first template and the calendar
        /// commands. Failures are reported through DisplayError and PostError, and IsBusy is
        /// cleared at the end in all cases.
        /// </summary>
        public async Task InitData()
        {
            try
            {
                CanContinue = true;

                RTOScenario = 3;

                if (DataContext.Profile.Employee.iSeq >= 0)
                {
                    this.cEmployeeId = DataContext.Profile.Employee.iSeq.ToString();
                }
                this.cEmployeeFullName = await DataContext.GetProfileEmployeeFullName();
                this.IsCalendarDriven = DataContext.Profile.Employee.lCalendarDriven;

                // The display setting decides whether the bracketed login comes before or after
                // the full name.
                if (DataContext.Settings.nEmployeeDisplayEnum == (int)FenteRio.Data.Enumerations.EmployeeDisplay.NumberName)
                {
                    this.cEmployeeDetail = "[" + DataContext.Profile.Employee.cLogin + "]" + " " + this.cEmployeeFullName;
                }
                else
                {
                    this.cEmployeeDetail = this.cEmployeeFullName + " " + "[" + DataContext.Profile.Employee.cLogin + "]";
                }

                // The from date is set first because its setter overwrites the to date.
                this.dFromDate = DateTime.Now;
                this.dToDate = DateTime.Now;

                this.tFromTime = TimeSpan.Parse("8:00");
                this.tTime2 = TimeSpan.Parse("17:00");

                this.cMessageSpv = " ";

                // Both switches on selects multiple-day mode. The nHours assignment below then
                // turns Switch1 off again through its setter, giving the Switch1-off, Switch2-on
                // layout until a template sets real hours.
                this.Switch1 = true;
                this.Switch2 = true;

                this.nHours = 0;

                IsBusy = true;

                // Calendar-driven employees get one placeholder template per request pay code:
                // zero hours, zero times, no meal, no group values and never FMLA. Each is
                // labelled as the pay code followed by its expression code in brackets, and its
                // zero hours make the hours entry editable.
                if (IsCalendarDriven == false)
                {
                    var response = await DataContext.GetScheduleTemplates<ScheduleTemplate>();
                    if (response._errorCode == ErrorCodes.NoError)
                    {
                        // An empty list stops setup through CanContinue. A failed call leaves an
                        // empty collection and shows the error, and CanContinue is then cleared
                        // once no available template is found.
                        if (response.DataList.Count() > 0)
                        {
                            this._scheduleTemplate = response.DataList;
                        }
                        else
                        {
                            this.CanContinue = false;
                        }
                    }
                    else
                    {
                        this._scheduleTemplate = new ObservableCollection<ScheduleTemplate>();
                        this.DisplayError(response._errorCode);
                    }
                }
                else
                {
                    ObservableCollection<ScheduleTemplate> list = new ObservableCollection<ScheduleTemplate>();

                    var response = await DataContext.GetScheduleRequestPayCodes<FenteRio.Data.Models.PayCodeModel.PayCode>();
                    if (response._errorCode == ErrorCodes.NoError)
                    {
                        if (response.DataList.Count() > 0)
                        {
                            ScheduleTemplate ST1;
                            foreach (FenteRio.Data.Models.PayCodeModel.PayCode PcRec in response.DataList)
                            {
                                ST1 = new ScheduleTemplate();
                                ST1.iScheduleTemplateSeq = PcRec.iPayCodeSeq;
                                ST1.cExpression = PcRec.nPayCode.ToString() + " [" + PcRec.cExpCode + "]";
                                ST1.IsPaycodeAvailable = true;
                                ST1.isFMLAPaycode = false;
                                ST1.nPayCode = PcRec.nPayCode;
                                ST1.nHours = 0;
                                ST1.tStartTime = TimeSpan.FromMinutes(0);
                                ST1.tEndTime = TimeSpan.FromMinutes(0);
                                ST1.nMealMinutes = 0;
                                ST1.tMealStartTime = TimeSpan.FromMinutes(0);
                                ST1.tMealEndTime = TimeSpan.FromMinutes(0);
                                ST1.GroupValueList = new ObservableCollection<GroupValue>();
                                list.Add(ST1);
                            }
                            this._scheduleTemplate = list;
                        }
                        else
                        {
                            this.CanContinue = false;
                        }
                    }
                    else
                    {
                        this._scheduleTemplate = new ObservableCollection<ScheduleTemplate>();
                        this.DisplayError(response._errorCode);
                    }
                }

                if (CanContinue == true)
                {
                    // Availability is marked before filtering, so only templates with
                    // IsPaycodeAvailable set reach the picker.
                    await MultiLevelScheduleTemplatesCheck();
                    var result = _scheduleTemplate.Where(item => item.IsPaycodeAvailable == true).Select(item =>
                                                                       new PickerItem
                                                                       {
                                                                           ID = item.iScheduleTemplateSeq,
                                                                           Description = item.cExpression
                                                                       }).ToList();
                    if (result != null)
                    {
                        if (result.Count > 0)
                        {
                            this.cTemplate = new ObservableCollection<PickerItem>(result);
                            if (cTemplate.Count > 0)
                            {
                                isTemplate = true;
                                isNotTemplate = false;
                                // A blank item is assigned first so the first real template is
                                // compared against it rather than an earlier selection, and the
                                // setter copies its data. ReloadingReasonCode is cleared so that
                                // setter skips its own reason-code fetch.
                                nTemplateCode = new PickerItem();

                                ReloadingReasonCode = false;
                                nTemplateCode = this.cTemplate[0];

                                // Copies the times and hours again from the record the setter just
                                // stored in cTemplateRec.
                                tFromTime = TimeSpan.Parse((cTemplateRec.tStartTime).ToString(@"hh\:mm"));
                                tTime2 = TimeSpan.Parse((cTemplateRec.tEndTime).ToString(@"hh\:mm"));

                                nHours = cTemplateRec.nHours;
                                nHours1 = nHours;

                                // Reads the FMLA flag from the template whose sequence matches the
                                // selected ID. ReInitializeFMLAData is cleared so the setter does
                                // not start InitData_FMLA itself; it is awaited below instead.
                                for (int i = 0; i < _scheduleTemplate.Count; i++)
                                {
                                    if (_scheduleTemplate[i].iScheduleTemplateSeq == Convert.ToInt32(nTemplateCode.ID))
                                    {
                                        ReInitializeFMLAData = false;
                                        IsFMLAEnabled = _scheduleTemplate[i].isFMLAPaycode;
                                        break;
                                    }
                                }
                                IsNotFMLAEnabled = (!IsFMLAEnabled);
                                if (IsFMLAEnabled)
                                {
                                    await InitData_FMLA();
                                    ReInitializeFMLAData = false;
                                }
                                else
                                {                                    
                                    IsFullAbsence = false;
                                    IsReducedSchedule = false;
                                    HaveReasonCode = false;
                                    ReInitializeFMLAData = true;
                                }
                            }
                            else
                            {
                                this.CanContinue = false;
                            }
                        }
                        else
                        {
                            this.CanContinue = false;
                        }
                    }
                    else
                    {
                        this.CanContinue = false;
                    }

                    // CalViewModel
                    _CalViewModel = new CalendarViewModel(this._navigation);

                    _CalViewModel.SelectedGroupClicked += _CalViewModel_Clicked;

                    // CalAction passes isMultipleDay to the calendar page. The FMLA from and to
                    // commands pass false and record which date the pick fills, and CalAction_FMLA
                    // passes IsMultipleDays_FMLA. Each command clears the calendar's DateArray
                    // first.
                    CalAction = new Command(() =>
                    {
                        _CalViewModel.DateArray = null;
                        GroupFocus((this.isMultipleDay));
                    });
                    CalAction_FMLA_F = new Command(() =>
                    {
                        FMLADateControl = "F";
                        _CalViewModel.DateArray = null;
                        GroupFocus((false));
                    });
                    CalAction_FMLA_T = new Command(() =>
                    {
                        FMLADateControl = "T";
                        _CalViewModel.DateArray = null;
                        GroupFocus((false));
                    });
                    CalAction_FMLA = new Command(() =>
                    {
                        _CalViewModel.DateArray = null;
                        GroupFocus((this.IsMultipleDays_FMLA));
                    });
                }

            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
            IsBusy = false;
        }

        /// <summary>
        /// Only ever sets IsPaycodeAvailable to true. With multi-level approval on, a template is
        /// available when its comma-separated cPayCodeApprovalLevel has an entry equal, as text
        /// without trimming, to the employee's level, or when the level is 0; "1,2" with level 2
        /// qualifies. Without multi-level approval every template is available, and with it on but
        /// no access record none is changed.
        /// </summary>
        private async Task MultiLevelScheduleTemplatesCheck()
        {
            try
            {
                List<ScheduleTemplate> scheduleTemplates = this._scheduleTemplate.ToList<ScheduleTemplate>();
                int? nApprovalLevel = null;
                if (this.DataContext.Profile.Employee != null && this.DataContext.Profile.Employee.lEnableMultiLevelScheduleApproval == true)
                {
                    //Get Approval Level
                    if (this.DataContext.Access.Employee != null)
                    {
                        nApprovalLevel = this.DataContext.Access.Employee.nPayCodeRequestApprovalLevel;
                    }

                    if (nApprovalLevel != null && this._scheduleTemplate != null && this._scheduleTemplate.Count > 0)
                    {
                        foreach (ScheduleTemplate scheduleTemplate in scheduleTemplates)
                        {
                            List<string> levelList = scheduleTemplate.cPayCodeApprovalLevel.Split(',').ToList();

                            if (levelList != null && levelList.Count > 0)
                            {
                                foreach (string level in levelList)
                                {
                                    if (level.CompareTo(nApprovalLevel.ToString()) == 0 || nApprovalLevel == 0)
                                    {
                                        scheduleTemplate.IsPaycodeAvailable = true;
                                        break;
                                    }
                                }
                            }
                        }

                    }
                }
                else
                {
                    foreach (ScheduleTemplate scheduleTemplate in scheduleTemplates)
                    {
                        scheduleTemplate.IsPaycodeAvailable = true;
                    }
                }

            }
            catch (Exception ex)
            {
                this.PostError(ex);
            }
        }

        /// <summary>
        /// Resets the FMLA fields from the standard template values: hours and times are copied,
        /// the request type is set to 0 and both dates to today. ReloadingReasonCode is cleared
        /// before each date so neither setter fetches. The time periods and existing cases load
        /// next, then one awaited reason-code fetch covers both dates and "Picker" is sent.
        /// </summary>
        async Task InitData_FMLA()
        {
            try
            {
                nHourFMLA = nHours;
                tFromTimeFMLA = tFromTime;
                tToTimeFMLA = tTime2;
                                                
                nSelectedFMLARequestType = 0;
                ReloadingReasonCode = false;
                dFromDate_FMLA = DateTime.Now.Date;
                ReloadingReasonCode = false;
                dToDate_FMLA = DateTime.Now.Date;
                SetRequestTimeOffType();
                await SetExendedExistingRequestTimeOffCase();

                await GetReasonCode(dFromDate_FMLA, dToDate_FMLA, nPayCode);
                MessagingCenter.Send<RequestTimeOffViewModel>(this, "Picker");
                ReInitializeFMLAData = false;                
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Loads the FMLA initial values: the weekday flags and the employee's existing cases,
        /// which become picker items with repeated labels numbered. IsBusy is cleared afterwards,
        /// even when an exception was reported.
        /// </summary>
        async Task SetExendedExistingRequestTimeOffCase()
        {
            try
            {
                IsBusy = true;
                var response = await DataContext.GetFMLAInitialValue<FMLARequestFormData>(false);
                if (_ExistingFMLARequestList == null)
                {
                    _ExistingFMLARequestList = new ObservableCollection<FMLARequestFormData>();
                }
                if (response._errorCode == ErrorCodes.NoError) 
                {
                    if (response.Data != null)
                    {

                        if (response.Data.appliedDoW != null)
                        {
                            bool[] tempWeekDayOff = new bool[7];
                            AppliedDOW = response.Data.appliedDoW;
                            foreach (KeyValuePair<string, bool> pair in AppliedDOW)
                            {
                                // Each key is a weekday number whose value fills that slot. The
                                // array is reassigned after each pair, so WeekDayOff ends up
                                // holding every returned flag, with unlisted days false.
                                tempWeekDayOff[Convert.ToInt32(pair.Key)] = pair.Value;
                                WeekDayOff = tempWeekDayOff;
                            }
                        }
                        if (response.Data.fmlaCases != null)
                        {
                            FMLAExistingCases = response.Data.fmlaCases;
                            Dictionary<string,string> strExistingCase = new Dictionary<string, string>();

                            List<string> FMLACasesList = new List<string>();
                            // Labels are the case text before the first '|', trimmed; repeated
                            // labels are numbered below.
                            foreach (KeyValuePair<string, string> pair in FMLAExistingCases)
                            {
                                FMLACasesList.Add(pair.Value.Split('|')[0].Trim());
                            }
                            HashSet<string> removeDuplicates = new HashSet<string>(FMLACasesList);

                           List<string> CaseKeyEmp = new List<string>();
                            // For every label that occurs more than once, its cases are numbered
                            // 1, 2 and so on in dictionary order, each recorded as "key,number".
                            foreach (string pair in removeDuplicates)
                            {
                                int i = 1;
                                foreach (KeyValuePair<string, string> pair1 in FMLAExistingCases)
                                {
                                    if (FMLACasesList.Count(x => x == pair) > 1 && pair.Trim() == pair1.Value.Split('|')[0].Trim())
                                    {
                                        CaseKeyEmp.Add(pair1.Key.ToString() + "," + i);
                                        i = i + 1;
                                    }


                                }

                            }
                            foreach (string pair in CaseKeyEmp)
                            {
                                string caseKey = pair.Split(',')[0].Trim();
                                string caseValue = FMLAExistingCases[caseKey];
                                int bar = caseValue.IndexOf('|');
                                // The number goes between the label and the rest, so "C5|x"
                                // becomes "C5 - 1 |x". A value without '|' just gets " - 1"
                                // appended.
                                FMLAExistingCases[caseKey] = bar < 0 ? caseValue + " - " + pair.Split(',')[1].Trim()
                                    : caseValue.Substring(0, bar).TrimEnd() + " - " + pair.Split(',')[1].Trim() + " " + caseValue.Substring(bar);
                            }
                           

                            int j = 0;
                            // Picker entries are keyed by position. Each Code is the case value, a
                            // '|' and the employee part of the key, which is filled only when the
                            // key splits into exactly two '|' parts. The Description is the case
                            // label before the first '|'.
                            foreach (KeyValuePair<string, string> pair in FMLAExistingCases)
                            {
                                string empName = "";
                                string[] strInfo1 = pair.Key.ToString().Split('|');
                                if (strInfo1.Length == 2)
                                {
                                    empName = strInfo1[1];
                                }
                                strExistingCase.Add(j.ToString(), pair.Value.ToString() + "|" + empName);
                                j = j + 1;
                            }
                            var existingFMLARequestList = strExistingCase.Select(item =>
                                                                   new PickerItem
                                                                   {
                                                                       ID = Convert.ToInt32(item.Key),
                                                                       Description = item.Value.Split('|')[0],
                                                                       Code = item.Value.Trim()
                                                                   }).ToList();
                            cExistingFMLARequestList = new ObservableCollection<PickerItem>(existingFMLARequestList);

                            // Selects the first existing case, or null when there are none.
                            // IsExistingRequestExtended follows the request type, which
                            // InitData_FMLA has just reset to 0.
                            SelectedExistFMLARequest = new PickerItem();
                            SelectedExistFMLARequest = cExistingFMLARequestList.FirstOrDefault();
                            IsExistingRequestExtended = (nSelectedFMLARequestType>0);

                        }
                    }
                }
                else
                {
                    DisplayError(response._errorCode);
                }


            }
            catch (Exception ex)
            {
                PostError(ex);
            }
            IsBusy = false;
        }

        /// <summary>
        /// Builds the two absence periods, Full Absence with ID 0 and Reduced Schedule with ID 1,
        /// and selects Full Absence. IsFullAbsence and IsReducedSchedule are not changed here.
        /// </summary>
        void SetRequestTimeOffType()
        {

            try
            {

                _FMLATimePeriod = new ObservableCollection<FMLATimePeriod>();
                _FMLATimePeriod.Add(new FMLATimePeriod("Full Absence", 0));
                _FMLATimePeriod.Add(new FMLATimePeriod("Reduced Schedule", 1));

                var result = _FMLATimePeriod.Select(item =>
                                                            new PickerItem
                                                            {
                                                                ID = item.ID,
                                                                Description = item.Description
                                                            }).ToList();

                this.cFMLATimePeriod = new ObservableCollection<PickerItem>(result);

                SelectedFMLATimePeriod = new PickerItem();
                SelectedFMLATimePeriod = this.cFMLATimePeriod[0];
            }
            catch (Exception ex)
            {
                PostError(ex);
            }
        }

        /// <summary>
        /// Asks the server for the FMLA rule and reason codes that apply to the pay code over a
        /// date range. On success, the first rule id is kept and, when nPayCode is among the
        /// returned pay codes, the reason picker is rebuilt with its first code selected. Each
        /// failure sends a REASONCODE_ERROR text and turns Validate off, and IsBusy is cleared at
        /// the end.
        /// </summary>
        public async Task GetReasonCode(DateTime startDate, DateTime EndDate, int iPayCode)
        {
            try
            {
                IsBusy = true;
                IsValidatible();

                if (_ReasonCode == null)
                {
                    _ReasonCode = new Dictionary<string, string>();
                }
                FMLARequestFields = new FMLARequestFields();
                FMLARequestFields.empSeq = DataContext.Profile.Employee.iSeq.ToString();
                FMLARequestFields.fmlaRuleId = 0;
                FMLARequestFields.getReasonCode = true;
                FMLARequestFields.payCode = Convert.ToInt16(iPayCode);
                FMLARequestFields.requestDateInfo = new requestDateInfo();
                // Dates at or before the code's cutoff count as unset and become today. An unset
                // end, or an end before the start, is sent as an empty end date.
                if (startDate <= Convert.ToDateTime("1/1/1900") && EndDate <= Convert.ToDateTime("1/1/1900"))
                {
                    startDate = System.DateTime.Today;
                    EndDate = System.DateTime.Today;
                }
                else if (startDate <= Convert.ToDateTime("1/1/1900"))
                {
                    startDate = System.DateTime.Today;
                }
                FMLARequestFields.requestDateInfo.startDate = startDate.ToString("yyyy/MM/dd");
                if (EndDate <= Convert.ToDateTime("1/1/1900") || EndDate < startDate)
                {
                    FMLARequestFields.requestDateInfo.endDate = "";
                }
                else
                {
                    FMLARequestFields.requestDateInfo.endDate = EndDate.ToString("yyyy/MM/dd");
                }

                FMLARequestFields.requestDateInfo.dateType = 1;

                var response = await DataContext.GetReasonCode<FMLARuleSearchResult>(FMLARequestFields);

                if (response._errorCode == ErrorCodes.NoError) 
                {
                    // An empty rule list resets FMLARuleIdSubmit to -1; otherwise only the first
                    // rule id is used.
                    if (response.Data.fmlaRuleId.Count > 0)
                    {
                        FMLARuleIdSubmit = response.Data.fmlaRuleId[0];
                        if (response.Data.reasonCodes != null && response.Data.reasonCodes.Count() > 0)
                        {
                            bool bPaycodeFound = false;
                            _ReasonCode = response.Data.reasonCodes;
                            Dictionary<string, string> dictPayCode = response.Data.payCodes;
                            if (dictPayCode != null)
                            {
                                foreach (KeyValuePair<string, string> item in dictPayCode)
                                {
                                    // Compares the returned keys with nPayCode rather than the
                                    // iPayCode argument; every caller in this class passes
                                    // nPayCode.
                                    if (item.Key == nPayCode.ToString())
                                    {
                                        bPaycodeFound = true;
                                    }
                                }
                            }
                            if (bPaycodeFound == true)
                            {
                                HaveReasonCode = true;
                                // Reason picker IDs are list positions 0, 1 and so on, and Code
                                // holds the reason key that Validate sends.
                                var reasonCode = _ReasonCode.Select((item, i) =>
                                                                   new PickerItem
                                                                   {
                                                                       ID = i,
                                                                       Code = item.Key,
                                                                       Description = item.Value
                                                                   }).ToList();


                                this.cReasonCode = new ObservableCollection<PickerItem>(reasonCode);

                                SelectedReasonCode = new PickerItem();
                                SelectedReasonCode = this.cReasonCode[0];
                            }
                            else
                            {
                                MessagingCenter.Send<RequestTimeOffViewModel, string>(this, "REASONCODE_ERROR", "No Valid Paycode Returned For Date Range In Reason Codes");
                                HaveReasonCode = false;
                                ValidateEnabled = false;
                            }
                        }
                        else
                        {
                            HaveReasonCode = false;
                            MessagingCenter.Send<RequestTimeOffViewModel, string>(this, "REASONCODE_ERROR", "No Reason Codes Found");
                            ValidateEnabled = false;
                        }
                    }
                    else
                    {
                        FMLARuleIdSubmit = -1;
                        HaveReasonCode = false;
                        MessagingCenter.Send<RequestTimeOffViewModel, string>(this, "REASONCODE_ERROR", "There is no active FMLA rule for the selected date range");
                        ValidateEnabled = false;
                    }
                }
                else
                {
                    MessagingCenter.Send<RequestTimeOffViewModel, string>(this, "REASONCODE_ERROR", "Failed In Loading Reason Codes");
                    ValidateEnabled = false;
                }

            }
            catch (Exception ex)
            {
                PostError(ex);
            }
            IsBusy = false;
        }

        /// <summary>
        /// True only when full absence or reduced schedule is chosen and nHourFMLA is above 0. A
        /// reduced schedule is judged by nHourFMLA as well, not by the FMLA times.
        /// </summary>
        public bool IsValidatibleOnTimeOff()
        {
            bool bIsValidatibleOntimeOff = false;
            try
            {

                if (IsFullAbsence || IsReducedSchedule)
                {
                    if (nHourFMLA > 0 )
                    {
                        bIsValidatibleOntimeOff = true;
                    }
                }
            }
            catch (Exception ex)
            {
                PostError(ex);
            }
            return bIsValidatibleOntimeOff;
        }

        public bool IsWeekDaySelected()
        {
            bool bIsWeekDaySelected = false;
            try
            {
                for (int i = 0; i < WeekDayOff.Length; i++)
                {
                    if (WeekDayOff[i])
                    {
                        bIsWeekDaySelected = true;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                PostError(ex);
            }
            return bIsWeekDaySelected;
        }

        /// <summary>
        /// Recurrence needs a from date after the cutoff, no later than the to date, and at least
        /// one weekday flag. The other mode needs multiple-days mode and a non-blank
        /// PickedDate_FMLA, so the initial single space does not count.
        /// </summary>
        public bool IsValidatibleOnDateEntry()
        {
            bool bIsValidatibleOnDateEntry = false;
            try
            {
                if (IsRecurrence)
                {
                    if (dFromDate_FMLA > Convert.ToDateTime("1/1/1900"))
                    {
                        if (dFromDate_FMLA <= dToDate_FMLA)
                        {
                            bIsValidatibleOnDateEntry = IsWeekDaySelected();
                        }
                    }
                }
                else
                {
                    if (IsMultipleDays_FMLA && PickedDate_FMLA != null && PickedDate_FMLA.Trim().Length > 0)
                    {
                        bIsValidatibleOnDateEntry = true;
                    }
                }
            }
            catch (Exception ex)
            {
                PostError(ex);
            }
            return bIsValidatibleOnDateEntry;
        }

        /// <summary>
        /// The only method that sets ValidateEnabled. It requires FMLA on, a template ID of 0 or
        /// more, a selected reason with a non-empty Code and a request type of 0 or more. A type
        /// above 0 also needs an existing case with ID 0 or more, and then both the date and
        /// time-off checks must pass. A non-FMLA template always disables Validate.
        /// </summary>
        public bool IsValidatible()
        {
            bool bIsValidatible = false;
            try
            {
                if (IsFMLAEnabled)
                {
                    if (nTemplateCode != null && nTemplateCode.ID > -1 && SelectedReasonCode != null && SelectedReasonCode.Code != "" && nSelectedFMLARequestType > -1)
                    {
                        if (nSelectedFMLARequestType == 0)
                        {
                            if (IsValidatibleOnDateEntry() && IsValidatibleOnTimeOff())
                            {
                                bIsValidatible = true;
                            }
                        }
                        else
                        {
                            if (SelectedExistFMLARequest != null && SelectedExistFMLARequest.ID > -1)
                            {
                                if (IsValidatibleOnDateEntry() && IsValidatibleOnTimeOff())
                                {
                                    bIsValidatible = true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PostError(ex);
            }
            ValidateEnabled = bIsValidatible;
            return bIsValidatible;
        }

        void _CalViewModel_Clicked(object sender, EventArgs e)
        {
            
            // Receives the calendar's result: the array becomes datePicked, sorted in place by its
            // setter. Its first date sets dFromDate, which also resets dToDate. A pending FMLA
            // from or to request takes that first date and clears the marker, and that FMLA setter
            // may fetch reason codes.
            datePicked = _CalViewModel.DateArray;
            if (_CalViewModel.DateArray != null && _CalViewModel.DateArray.Count()>0)
            {
                dFromDate = datePicked[0].Date;
                if (String.Equals(FMLADateControl, "F"))
                {
                    dFromDate_FMLA = datePicked[0].Date;
                    FMLADateControl = "";
                }
                else if (String.Equals(FMLADateControl, "T"))
                {
                    dToDate_FMLA = datePicked[0].Date;
                    FMLADateControl = "";
                }
            }
            string format = "MM/dd";
            PickedDate = "";

            if ((datePicked) == null)
            {
                PickedDate = "  ";
                SaveEnabled = false;
            }
            else
            {
                PickedDate = String.Join(", ", datePicked.Select(x => x.ToString(format)));
                // Save turns on only for a non-FMLA template.
                SaveEnabled = IsNotFMLAEnabled;
            }
            
            // In FMLA multiple-days mode the text is copied to PickedDate_FMLA, whose setter
            // refetches reason codes for the picked range, and validation is rechecked.
            if (IsMultipleDays_FMLA)
            {
                this.PickedDate_FMLA = this.PickedDate;
                IsValidatible();
            }

            ShowPicked = true;
            Date2 = false;
        }

        /// <summary>
        /// Clears the picked text and opens the calendar page on the shared _CalViewModel, passing
        /// the argument through; the pick comes back through SelectedGroupClicked. As an async void
        /// method it cannot be awaited by the command that calls it.
        /// </summary>
        public async void GroupFocus(bool isMultipleDay)
        {
            ShowPicked = false;
            Date2 = true;
            PickedDate = "";

            await _navigation.PushAsync(new CalendarView(this._CalViewModel, isMultipleDay));
        }

    }
}
