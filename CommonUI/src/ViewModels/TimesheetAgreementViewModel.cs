/*
 * Drives a timesheet agreement screen on which an employee agrees or disagrees with a pay period's
 * hours, or a user approves or rejects them. Either constructor stores the timesheet identifiers,
 * totals the per-day hours from the passed list, builds the summary line and wires the commands.
 * The command handlers then call ApproveTimesheet, RejectTimesheet or SubmitTimesheet, which call
 * App.Context asynchronously. Panel and button visibility comes from three shared flags, and the
 * decline command flips those flags before the OK command sends the disagreement. Results go out
 * as MessagingCenter messages, and a run with any success closes the screen and marks time records
 * as modified.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;
using PortableResources;
using FenteRio.Data.Models;
using FenteRio.Data.Models.PayPeriodModel;
using FenteRio.Data.Models.TimesheetModel;
using FenteRio.Data.Models.WebApiModel;
using FenteRio.DataAccess;

namespace CommonUI.ViewModels
{
    public class TimesheetAgreementViewModel : BaseViewModel
    {
        /// <summary>
        /// Employee sequence passed to OpenTimesheet when a timesheet must first be opened, and to
        /// the submit e-mail.
        /// </summary>
        private int _IEMPSEQ;
        /// <summary>
        /// Timesheet sequence. Zero means no timesheet exists yet; ApproveTimesheet and
        /// SubmitTimesheet then open one and store its sequence here before posting.
        /// </summary>
        private int _timesheetSeq;
        /// <summary>
        /// Time record sequences. When non-empty, approve and submit go through
        /// DailyApproveSubmitTimesheets for those records instead of acting on the whole timesheet.
        /// </summary>
        private string _timeSeqs;
        /// <summary>
        /// Batch of timesheet sequences. When non-empty, the detail panel is hidden, and approval
        /// posts this batch instead of _timesheetSeq as long as _timeSeqs is empty.
        /// </summary>
        private string _timesheetSeqs;
        /// <summary>
        /// Set only by the rejection constructor.
        /// </summary>
        private bool _IsReject;
        /// <summary>
        /// These three panel flags are what the derived Show...Button getters read. The
        /// constructors write the fields directly, so no change notification is raised while the
        /// view model is being built.
        /// </summary>
        private bool _showConfirmationScreen;
        private bool _showDetailScreen;
        private bool _showDisagreeScreen;
        private string _agreementMessage;
        private string _AgreementTitle;
        private string _disagreeMessage;
        private string _disagreeNotes;
        private decimal _regHours;
        private decimal _ot1Hours;
        private decimal _ot2Hours;
        private decimal _ot3Hours;
        private decimal _ot4Hours;
        private decimal _ot5Hours;
        private decimal _total5Hours;
        private string _summaryString;
        private bool _isIOS;
        private string _MenuTitle;

        private string _OT1Caption;
        private string _OT2Caption;
        private string _OT3Caption;
        private string _OT4Caption;
        private string _OT5Caption;
        public bool ShowConfirmationScreen
        {
            get
            {
                return _showConfirmationScreen;
            }
            set
            {
                _showConfirmationScreen = value;
                OnPropertyChanged("ShowConfirmationScreen");
            }
        }

        public bool ShowDetailScreen
        {
            get
            {
                return _showDetailScreen;
            }
            set
            {
                _showDetailScreen = value;
                OnPropertyChanged("ShowDetailScreen");
            }
        }

        public bool ShowDisagreeScreen
        {
            get
            {
                return _showDisagreeScreen;
            }
            set
            {
                _showDisagreeScreen = value;
                OnPropertyChanged("ShowDisagreeScreen");
            }
        }

        /// <summary>
        /// The setter ignores its value and only raises a change notification. Assigning it
        /// therefore makes bindings re-read the getter, which mirrors _showConfirmationScreen.
        /// </summary>
        public bool ShowAcceptButton
        {
            get
            {
                return _showConfirmationScreen;
            }
            set
            {
                OnPropertyChanged("ShowAcceptButton");
            }
        }

        /// <summary>
        /// True only on the confirmation panel for an employee whose access allows a disagree
        /// message. The &amp;&amp; short-circuits, so Employee is read only when the first two
        /// parts hold. As with the other derived buttons, the setter only notifies.
        /// </summary>
        public bool ShowRejectButton
        {
            get
            {
                return _showConfirmationScreen && IsEmployee && App.Context.Access.Employee.lTimesheetDisagreeMessage;
            }
            set
            {
                OnPropertyChanged("ShowRejectButton");
            }
        }

        /// <summary>
        /// Mirrors _showDisagreeScreen; the setter only raises the notification.
        /// </summary>
        public bool ShowOKButton
        {
            get
            {
                return _showDisagreeScreen;
            }
            set
            {
                OnPropertyChanged("ShowOKButton");
            }
        }

        /// <summary>
        /// Shows Cancel on the disagree panel and also whenever Reject is hidden. For example, a
        /// user on the confirmation panel gets Accept and Cancel, while an employee allowed to
        /// disagree gets Accept and Reject but no Cancel.
        /// </summary>
        public bool ShowCancelButton
        {
            get
            {
                return _showDisagreeScreen || !ShowRejectButton;
            }
            set
            {
                OnPropertyChanged("ShowCancelButton");
            }
        }

        public string AgreementMessage
        {
            get
            {
                return _agreementMessage;
            }
            set
            {
                _agreementMessage = value;
                OnPropertyChanged("AgreementMessage");
            }
        }

        public string AgreementTitle
        {
            get { return _AgreementTitle; }
            set
            {
                _AgreementTitle = value;
                OnPropertyChanged("AgreementTitle");
            }
        }

        public string DisagreeMessage
        {
            get
            {
                return _disagreeMessage;
            }
            set
            {
                _disagreeMessage = value;
                OnPropertyChanged("DisagreeMessage");
            }
        }
        public string DisagreeNotes
        {
            get
            {
                return _disagreeNotes;
            }
            set
            {
                _disagreeNotes = value;
                OnPropertyChanged("DisagreeNotes");
            }
        }

        public decimal RegHours
        {
            get
            {
                return _regHours;
            }
            set
            {
                _regHours = value;
                OnPropertyChanged("RegHours");
            }
        }

        public decimal OT1Hours
        {
            get
            {
                return _ot1Hours;
            }
            set
            {
                _ot1Hours = value;
                OnPropertyChanged("OT1Hours");
            }
        }

        public decimal OT2Hours
        {
            get
            {
                return _ot2Hours;
            }
            set
            {
                _ot2Hours = value;
                OnPropertyChanged("OT2Hours");
            }
        }

        public decimal OT3Hours
        {
            get
            {
                return _ot3Hours;
            }
            set
            {
                _ot3Hours = value;
                OnPropertyChanged("OT3Hours");
            }
        }

        public decimal OT4Hours
        {
            get
            {
                return _ot4Hours;
            }
            set
            {
                _ot4Hours = value;
                OnPropertyChanged("OT4Hours");
            }
        }

        public decimal OT5Hours
        {
            get
            {
                return _ot5Hours;
            }
            set
            {
                _ot5Hours = value;
                OnPropertyChanged("OT5Hours");
            }
        }

        /// <summary>
        /// Sum of regular hours and all five overtime buckets, computed in the constructor. Setting
        /// one of the parts does not recompute this total.
        /// </summary>
        public decimal TotalHours
        {
            get
            {
                return _total5Hours;
            }
            set
            {
                _total5Hours = value;
                OnPropertyChanged("TotalHours");
            }
        }

        /// <summary>
        /// Unlike the other properties, this setter raises no change notification. It is assigned
        /// once in each constructor.
        /// </summary>
        public string SummaryString
        {
            get { return _summaryString; }
            set { _summaryString = value; }
        }

        /// <summary>
        /// Per-day details that the constructors total. If null, the hour properties keep their
        /// default of zero.
        /// </summary>
        public ObservableCollection<TimesheetDetail> TimesheetList { get; set; }
        /// <summary>
        /// Pay period whose start and end dates feed the summary line and OpenTimesheet. Both dates
        /// must have values, or .Value throws.
        /// </summary>
        public PayPeriod SelectedPayPeriodObj { get; set; }

        /// <summary>
        /// These commands are assigned in the constructors and behave differently in the approval
        /// and rejection variants.
        /// </summary>
        public ICommand AcceptAction { get; protected set; }
        public ICommand DeclineAction { get; protected set; }
        public ICommand DeclineOKAction { get; protected set; }
        public ICommand DeclineCancelAction { get; protected set; }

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

        public ICommand OnTapCommand { get; protected set; }
        public string OT1Caption
        {
            get { return _OT1Caption; }
            set
            {
                _OT1Caption = value;
                OnPropertyChanged("OT1Caption");
            }
        }

        public string OT2Caption
        {
            get { return _OT2Caption; }
            set
            {
                _OT2Caption = value;
                OnPropertyChanged("OT2Caption");
            }
        }

        public string OT3Caption
        {
            get { return _OT3Caption; }
            set
            {
                _OT3Caption = value;
                OnPropertyChanged("OT3Caption");
            }
        }

        public string OT4Caption
        {
            get { return _OT4Caption; }
            set
            {
                _OT4Caption = value;
                OnPropertyChanged("OT4Caption");
            }
        }

        public string OT5Caption
        {
            get { return _OT5Caption; }
            set
            {
                _OT5Caption = value;
                OnPropertyChanged("OT5Caption");
            }
        }

        /// <summary>
        /// Approval and agreement variant. A non-empty cTimesheetSeqs means a batch of timesheets,
        /// which hides the detail panel; a non-empty cTimeSeqs limits the action to specific time
        /// records. Any exception during setup goes to DisplayError and PostError instead of being
        /// thrown, and every step after the failing one is skipped.
        /// </summary>
        public TimesheetAgreementViewModel(INavigation navigation, ObservableCollection<TimesheetDetail> pTimesheetList,PayPeriod pSelectedPayPeriodObj, int pTimesheetSeq , int pEmployeeSeq, string cTimeSeqs = "", string cTimesheetSeqs = "")
        {
            try
            {
                CheckNetworkStatus();
                // Device.OnPlatform takes values for iOS, Android and Windows Phone in that order.
                // This call therefore makes isIOS true on iOS and Windows Phone and false on
                // Android.
                isIOS = Device.OnPlatform(true, false, true);

                AgreementTitle = PortableResources.Resources.AppResources.Approval_Agreement;
                _navigation = navigation;
                _timesheetSeq = pTimesheetSeq;
                _IEMPSEQ = pEmployeeSeq;
                _timeSeqs = cTimeSeqs;
                _timesheetSeqs = cTimesheetSeqs;
                TimesheetList = pTimesheetList;
                SelectedPayPeriodObj = pSelectedPayPeriodObj;
                // The argument is compared with "" rather than checked for null, so a null
                // argument counts as non-empty and hides the detail panel.
                if (cTimesheetSeqs != "")
                {
                    _showDetailScreen = false;
                }
                else
                {
                    _showDetailScreen = true;
                }

                _showConfirmationScreen = true;
                _showDisagreeScreen = false;

                // Both checks run in order. If the session is both a user and an employee, the
                // employee's message overwrites the user's.
                if (IsUser && App.Context.Access.User != null)
                {
                    AgreementMessage = App.Context.Access.User.cTimesheetMessage;                  
                }
                if (IsEmployee && App.Context.Access.Employee != null)
                {
                    AgreementMessage = App.Context.Access.Employee.cTimesheetMessage;
                }

                // Only broadcasts a Hamburger message with this view model as sender.
                OnTapCommand = new Command(() =>
                {
                    MessagingCenter.Send(this, "Hamburger");

                });

                // Users approve; anyone else submits the timesheet as agreed, with an empty
                // comment.
                AcceptAction = new Command(() =>
                {
                    if (IsUser)
                    {
                        ApproveTimesheet();
                    }
                    else
                    {
                        SubmitTimesheet(true);
                    }
                });

                // Switches to the disagree panel. The flags change first, and the derived button
                // properties are then assigned only to raise their notifications, so bindings
                // re-read getters that already see the new flags. Accept and Reject turn off, OK
                // and Cancel turn on.
                DeclineAction = new Command(() =>
                {
                    ShowConfirmationScreen = false;
                    ShowAcceptButton = ShowConfirmationScreen;
                    ShowRejectButton = ShowConfirmationScreen;
                    ShowDisagreeScreen = true;
                    ShowOKButton = ShowDisagreeScreen;
                    ShowCancelButton = ShowDisagreeScreen;

                });

                // Confirms the disagreement. An employee submits with accepted set to false and
                // the typed DisagreeNotes as the comment; a user goes through ApproveTimesheet,
                // the same as Accept.
                DeclineOKAction = new Command(() =>
                {
                    if (IsUser)
                    {
                        ApproveTimesheet();
                    }
                    else
                    {
                        SubmitTimesheet(false, DisagreeNotes);
                    }
                });

                // Cancel closes the screen without posting anything.
                DeclineCancelAction = new Command(() =>
                {
                    CloseScreen();
                });

                // The caption is the localized prefix plus the start and end dates in
                // month/day/four-digit-year form. If either date has no value, .Value throws, the
                // catch reports it, and the totals below are skipped.
                SummaryString = PortableResources.Resources.AppResources.Summary_For + " " + SelectedPayPeriodObj.dStartDate.Value.ToString("MM/dd/yyyy") + " - " + SelectedPayPeriodObj.dEndDate.Value.ToString("MM/dd/yyyy");

                // Each hour bucket is totalled across the list. For example, two days with 8 and
                // 7.5 regular hours and 1 and 0 OT1 hours give RegHours 15.5, OT1Hours 1 and
                // TotalHours 16.5. An empty list sets every bucket to zero.
                if (TimesheetList != null)
                {

                    if (TimesheetList.Count > 0)
                    {
                        RegHours = TimesheetList.Sum(s => s.nWorkHours);
                        OT1Hours = TimesheetList.Sum(s => s.nOT1Hours);
                        OT2Hours = TimesheetList.Sum(s => s.nOT2Hours);
                        OT3Hours = TimesheetList.Sum(s => s.nOT3Hours);
                        OT4Hours = TimesheetList.Sum(s => s.nOT4Hours);
                        OT5Hours = TimesheetList.Sum(s => s.nOT5Hours);
                        TotalHours = RegHours + OT1Hours + OT2Hours + OT3Hours + OT4Hours + OT5Hours;
                    }
                    else
                    {
                        RegHours = decimal.Zero;
                        OT1Hours = decimal.Zero;
                        OT2Hours = decimal.Zero;
                        OT3Hours = decimal.Zero;
                        OT4Hours = decimal.Zero;
                        OT5Hours = decimal.Zero;
                        TotalHours = RegHours + OT1Hours + OT2Hours + OT3Hours + OT4Hours + OT5Hours;
                    }
                }
            }
            catch (Exception ex)
            {
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);

            }
        }

        /// <summary>
        /// Rejection variant, selected by the extra IsReject argument. It mirrors the first
        /// constructor but titles the screen for rejection, shows the user's rejection message, and
        /// makes Accept call RejectTimesheet.
        /// </summary>
        public TimesheetAgreementViewModel(INavigation navigation, ObservableCollection<TimesheetDetail> pTimesheetList, PayPeriod pSelectedPayPeriodObj, int pTimesheetSeq, int pEmployeeSeq, Boolean IsReject , string cTimeSeqs = "", string cTimesheetSeqs = "")
        {
            try
            {
                CheckNetworkStatus();
                _IsReject = IsReject;
                AgreementTitle = PortableResources.Resources.AppResources.Rejection_Agreement;
                isIOS = Device.OnPlatform(true, false, true);
                _navigation = navigation;
                _timesheetSeq = pTimesheetSeq;
                _IEMPSEQ = pEmployeeSeq;
                _timeSeqs = cTimeSeqs;
                _timesheetSeqs = cTimesheetSeqs;
                TimesheetList = pTimesheetList;
                SelectedPayPeriodObj = pSelectedPayPeriodObj;
                if (cTimesheetSeqs != "")
                {
                    _showDetailScreen = false;
                }
                else
                {
                    _showDetailScreen = true;
                }

                _showConfirmationScreen = true;
                _showDisagreeScreen = false;

                // Only users get a message here; for employees, AgreementMessage stays null.
                if (IsUser && App.Context.Access.User != null)
                {
                    AgreementMessage = App.Context.Access.User.cTimesheetRejectMsg;
                }

                OnTapCommand = new Command(() =>
                {
                    MessagingCenter.Send(this, "Hamburger");

                });

                // For non-users, Accept does nothing in this variant.
                AcceptAction = new Command(() =>
                {
                    if (IsUser)
                    {
                        RejectTimesheet();
                    }
                });

                DeclineAction = new Command(() =>
                {
                    ShowConfirmationScreen = false;
                    ShowAcceptButton = ShowConfirmationScreen;
                    ShowRejectButton = ShowConfirmationScreen;
                    ShowDisagreeScreen = true;
                    ShowOKButton = ShowDisagreeScreen;
                    ShowCancelButton = ShowDisagreeScreen;

                });

                // As in the approval variant, a user's OK approves rather than rejects, and an
                // employee submits the disagreement.
                DeclineOKAction = new Command(() =>
                {
                    if (IsUser)
                    {
                        ApproveTimesheet();
                    }
                    else
                    {
                        SubmitTimesheet(false, DisagreeNotes);
                    }
                });

                DeclineCancelAction = new Command(() =>
                {
                    CloseScreen();
                });

                SummaryString = PortableResources.Resources.AppResources.Summary_For + " " + SelectedPayPeriodObj.dStartDate.Value.ToString("MM/dd/yyyy") + " - " + SelectedPayPeriodObj.dEndDate.Value.ToString("MM/dd/yyyy");

                if (TimesheetList != null)
                {

                    if (TimesheetList.Count > 0)
                    {
                        RegHours = TimesheetList.Sum(s => s.nWorkHours);
                        OT1Hours = TimesheetList.Sum(s => s.nOT1Hours);
                        OT2Hours = TimesheetList.Sum(s => s.nOT2Hours);
                        OT3Hours = TimesheetList.Sum(s => s.nOT3Hours);
                        OT4Hours = TimesheetList.Sum(s => s.nOT4Hours);
                        OT5Hours = TimesheetList.Sum(s => s.nOT5Hours);
                        TotalHours = RegHours + OT1Hours + OT2Hours + OT3Hours + OT4Hours + OT5Hours;
                    }
                    else
                    {
                        RegHours = decimal.Zero;
                        OT1Hours = decimal.Zero;
                        OT2Hours = decimal.Zero;
                        OT3Hours = decimal.Zero;
                        OT4Hours = decimal.Zero;
                        OT5Hours = decimal.Zero;
                        TotalHours = RegHours + OT1Hours + OT2Hours + OT3Hours + OT4Hours + OT5Hours;
                    }
                }
            }
            catch (Exception ex)
            {
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);

            }
        }

        /// <summary>
        /// Approves by one of three routes and reports counts. With _timeSeqs set, the selected
        /// time records go through DailyApproveSubmitTimesheets. Otherwise, with _timesheetSeqs
        /// set, the batch goes through the same call as its last argument. Otherwise the single
        /// timesheet is approved, success becomes the count of Success responses and failed stays
        /// zero. Every route reassigns success before it is read.
        /// </summary>
        private async void ApproveTimesheet()
        {
            try
            {
                IsBusy = true;
                int success = 1;
                int failed = 0;
                string cMessage = "";
                // Opens the timesheet when none exists yet. On an error code the error is shown,
                // but the method carries on with the sequence still zero.
                if (_timesheetSeq == 0)
                {
                    var iRes = await App.Context.OpenTimesheet(_IEMPSEQ, SelectedPayPeriodObj.dStartDate.Value, SelectedPayPeriodObj.dEndDate.Value, CheckNetworkConnection());
                    if (iRes._errorCode == FenteRio.Data.Enumerations.ErrorCodes.ErrNone)
                    {
                        _timesheetSeq = iRes.Data;
                    }
                    else
                    {
                        DisplayError(iRes._errorCode);
                    }
                }
                if (_timeSeqs == "")
                {
                    if (_timesheetSeqs != "")
                    {
                        success = 0;
                        failed = 0;
                        // Each response entry counts as one success or one failure. If DataList is
                        // null, the foreach throws and the catch reports the generic error.
                        var iRes = await App.Context.DailyApproveSubmitTimesheets("", "", CheckNetworkConnection(), "", _timesheetSeqs);
                        if (iRes._errorCode == FenteRio.Data.Enumerations.ErrorCodes.ErrNone)
                        {
                            foreach (PostResponseObject obj in iRes.DataList)
                            {
                                if (obj.Success)
                                {
                                    success += 1;
                                }
                                else
                                {
                                    failed += 1;
                                }
                            }
                        }
                    }
                    else
                    {
                        var iRes = await App.Context.ApproveTimesheets(_timesheetSeq.ToString(), CheckNetworkConnection(), "");
                        if (iRes._errorCode == FenteRio.Data.Enumerations.ErrorCodes.ErrNone)
                        {
                            if (iRes.DataList != null)
                            {
                                // For example, three responses of which two have Success set give
                                // success 2.
                                var tmpList = iRes.DataList.Where(x => x.Success).ToList();
                                if (tmpList != null)
                                {
                                    success = tmpList.Count;
                                }
                                else
                                {
                                    success = 0;
                                }

                            }
                            else
                            {
                                success = 0;
                            }
                        }
                        else
                        {
                            success = 0;
                        }
                    }
                }
                else
                {
                    success = 0;
                    // The time records are posted against the current timesheet sequence, and each
                    // response entry is counted as in the batch route.
                    var iRes = await App.Context.DailyApproveSubmitTimesheets(_timesheetSeq.ToString(), _timeSeqs, CheckNetworkConnection(), "", "");
                    if (iRes._errorCode == FenteRio.Data.Enumerations.ErrorCodes.ErrNone)
                    {
                        foreach (PostResponseObject obj in iRes.DataList)
                        {
                            if (obj.Success)
                            {
                                success += 1;
                            }
                            else
                            {
                                failed += 1;
                            }
                        }
                        
                    }
                }

                // Busy is cleared before the messages are built, so the indicator stops whatever
                // the outcome.
                IsBusy = false;

                // For example, success 2 and failed 1 give the count, the Success resource, a
                // dash, then the failed count and the ApprovalFailed resource. Success 0 with
                // failed 0 gives NoRecordUpdated. Only when something succeeded is the screen
                // closed, App.Context.TimeRecordModified set and App.EntryFromMenu cleared.
                if (success == 0)
                {
                    if (failed == 0)
                    {
                        cMessage = PortableResources.Resources.AppResources.NoRecordUpdated;
                    }
                    else
                    {
                        cMessage = failed.ToString() + " " + PortableResources.Resources.AppResources.ApprovalFailed;
                    }
                }
                else
                {
                    if (failed == 0)
                    {
                        cMessage = success.ToString() + " " + PortableResources.Resources.AppResources.Success;
                    }
                    else
                    {
                        cMessage = success.ToString() + " " + PortableResources.Resources.AppResources.Success + " - " + failed.ToString() + " " + PortableResources.Resources.AppResources.ApprovalFailed;
                    }
                    App.Context.TimeRecordModified = true;
                    CloseScreen();
                    App.EntryFromMenu = false;
                }

                // ApproveSuccess is sent only when nothing failed. A partial success still closes
                // the screen but sends ApproveError with the mixed message.
                if (success > 0 && failed == 0)
                {
                    MessagingCenter.Send(this, "ApproveSuccess", cMessage);
                }
                else
                {
                    MessagingCenter.Send(this, "ApproveError", cMessage);
                }
            }
            catch (Exception ex)
            {
                IsBusy = false;
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);

            }
        }

        /// <summary>
        /// Rejects _timesheetSeq as a whole. The screen is closed and time records are marked
        /// modified before the error code is checked, so the screen goes away even on an error. The
        /// outcome is sent as RejectSuccess or RejectError with no message text.
        /// </summary>
        private async void RejectTimesheet()
        {
            try
            {
                IsBusy = true;

                var iRes = await App.Context.RejectTimesheets(_timesheetSeq.ToString(), CheckNetworkConnection(), "");
                App.Context.TimeRecordModified = true;
                CloseScreen();
                App.EntryFromMenu = false;
                if (iRes._errorCode == FenteRio.Data.Enumerations.ErrorCodes.ErrNone)
                {
                    MessagingCenter.Send(this, "RejectSuccess");
                }
                else
                {
                    MessagingCenter.Send(this, "RejectError");
                }

                IsBusy = false;
            }
            catch (Exception ex)
            {
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);

            }
        }

        /// <summary>
        /// Submits the employee's timesheet as agreed when pAccepted is true, or as disagreed with
        /// pSubmitComment when false, opening the timesheet first if needed. The whole timesheet
        /// goes through SubmitTimesheet unless _timeSeqs selects time records for
        /// DailyApproveSubmitTimesheets. Counting and messaging follow the same rules as approval.
        /// </summary>
        private async void SubmitTimesheet(bool pAccepted, string pSubmitComment = "")
        {
            try
            {
                IsBusy = true;
                if (_timesheetSeq == 0)
                {
                    var iRes = await App.Context.OpenTimesheet(_IEMPSEQ, SelectedPayPeriodObj.dStartDate.Value, SelectedPayPeriodObj.dEndDate.Value,CheckNetworkConnection());
                    if (iRes._errorCode == FenteRio.Data.Enumerations.ErrorCodes.ErrNone)
                    {
                        _timesheetSeq = iRes.Data;
                    }
                    else
                    {
                        // Unlike ApproveTimesheet, a failed open ends the method here with Busy
                        // cleared and no message sent.
                        DisplayError(iRes._errorCode);
                        IsBusy = false;
                        return;
                    }
                }
                int success = 0;
                int failed = 0;
                string cMessage = "";
                if (_timeSeqs == "")
                {
                    var iRes = await App.Context.SubmitTimesheet(_timesheetSeq.ToString(), CheckNetworkConnection(), pSubmitComment);
                    if (iRes._errorCode == FenteRio.Data.Enumerations.ErrorCodes.ErrNone)
                    {                        
                        // The returned Data is used directly as the success count. On an error
                        // code success stays 0, so the screen stays open and NoRecordUpdated is
                        // sent as SubmitError.
                        success = iRes.Data;
                    }
                }
                else
                {
                    success = 0;
                    var iRes = await App.Context.DailyApproveSubmitTimesheets(_timesheetSeq.ToString(), _timeSeqs, CheckNetworkConnection(), "", "");
                    if (iRes._errorCode == FenteRio.Data.Enumerations.ErrorCodes.ErrNone)
                    {
                        foreach (PostResponseObject obj in iRes.DataList)
                        {
                            if (obj.Success)
                            {
                                success += 1;
                            }
                            else
                            {
                                failed += 1;
                            }
                        }

                    }
                }

                IsBusy = false;

                // Same message rules as approval, with SubmissionFailed in place of
                // ApprovalFailed; for example, success 0 and failed 2 give the count 2 followed by
                // SubmissionFailed.
                if (success == 0)
                {
                    if (failed == 0)
                    {
                        cMessage = PortableResources.Resources.AppResources.NoRecordUpdated;
                    }
                    else
                    {
                        cMessage = failed.ToString() + " " + PortableResources.Resources.AppResources.SubmissionFailed;
                    }
                }
                else
                {
                    if (failed == 0)
                    {
                        cMessage = success.ToString() + " " + PortableResources.Resources.AppResources.Success;
                    }
                    else
                    {
                        cMessage = success.ToString() + " " + PortableResources.Resources.AppResources.Success + " - " + failed.ToString() + " " + PortableResources.Resources.AppResources.SubmissionFailed;
                    }
                    
                    // E-mails go out only after a success, and only when the employee's settings
                    // ask for the matching kind: the agree e-mail for pAccepted true, the disagree
                    // e-mail for false. Both calls pass pAccepted to tell the kinds apart, and
                    // they are awaited before the screen closes.
                    if (App.Context.Access.Employee != null)
                    {
                        if (pAccepted == true && App.Context.Access.Employee.lSendTimesheetAgreeEmail == true)
                        {
                            await App.Context.SendTimesheetSubmitEmail(_IEMPSEQ, _timesheetSeq, pAccepted, pSubmitComment);
                        }

                        if (pAccepted == false && App.Context.Access.Employee.lSendTimesheetDisagreeEmail == true)
                        {
                            await App.Context.SendTimesheetSubmitEmail(_IEMPSEQ, _timesheetSeq, pAccepted, pSubmitComment);
                        }
                    }
                    App.Context.TimeRecordModified = true;
                    CloseScreen();
                    App.EntryFromMenu = false;
                }

                // SubmitSuccess is sent only when something succeeded and nothing failed;
                // otherwise SubmitError carries the message.
                if (success > 0 && failed == 0)
                {
                    MessagingCenter.Send(this, "SubmitSuccess", cMessage);
                }
                else
                {
                    MessagingCenter.Send(this, "SubmitError", cMessage);
                }
            }
            catch (Exception ex)
            {
                IsBusy = false;
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);

            }
        }
    }


}
