/*
 * Turns one Message into bindable text for a detail screen and, for schedule-bearing messages,
 * works out which schedule entries still await a decision. The constructor fills sender, title,
 * date and body, parses the paired comma-separated status and sequence strings into
 * ScheduleRequestStatus and iScheduleSeq, and starts marking an unread message as read without
 * waiting. CheckScheduleRequest, called after construction, turns that status into button and
 * status-label visibility. UpdateTimeOffRequestStatus saves an approve or decline for the pending
 * sequences and reports the outcome through MessagingCenter, and each async path resets IsBusy and
 * posts exceptions instead of throwing them.
 */
using System;
using System.Linq;
using System.Windows.Input;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.MessageModel;
using PortableResources;
using Xamarin.Forms;

namespace CommonUI.ViewModels
{
    using Resources = PortableResources.Resources;

    public class MessageDetailsViewModel : BaseViewModel
    {
        /// <summary>
        /// Summary of the schedule entries that CheckScheduleRequest reads: 0 pending (also the
        /// default when no lists exist), 1 approved, -1 declined, and 100 for any other value or a
        /// non-schedule message. It is a plain field, so changing it raises no property change, and
        /// CheckScheduleRequest must run again to refresh the UI.
        /// </summary>
        public int ScheduleRequestStatus = 0;
        /// <summary>
        /// Kept so CheckScheduleRequest can test whether the message carried schedule lists at all.
        /// </summary>
        private Message _messageObj;

        private string _from;
        public string From
        {
            get { return _from; }
            set
            {
                _from = value;
                OnPropertyChanged("From");
            }
        }

        private string _title;
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        private string _createdDate;
        public string CreatedDate
        {
            get { return _createdDate; }
            set
            {
                _createdDate = value;
                OnPropertyChanged("CreatedDate");
            }
        }

        private string _message;
        public string Message
        {
            get { return _message; }
            set
            {
                _message = value;
                OnPropertyChanged("Message");
            }
        }

        private string _ButtonText = "";
        public string ButtonText
        {
            get { return _ButtonText; }
            set
            {
                _ButtonText = value;
                OnPropertyChanged("ButtonText");
            }
        }

        private bool _IsShowButton;
        public bool IsShowButton
        {
            get { return _IsShowButton; }
            set
            {
                _IsShowButton = value;
                OnPropertyChanged("IsShowButton");
            }
        }

        /// <summary>
        /// Comma-joined sequences of only the pending entries, built in the constructor and sent as
        /// they are to SaveTimeOffRequest.
        /// </summary>
        private string _iScheduleSeq;
        public string iScheduleSeq
        {
            get { return _iScheduleSeq; }
            set
            {
                _iScheduleSeq = value;
                OnPropertyChanged("iScheduleSeq");
            }
        }

        /// <summary>
        /// Assigned only when the constructor finds a pending entry, so both stay null otherwise.
        /// They just broadcast a confirmation request; the save itself happens in
        /// UpdateTimeOffRequestStatus.
        /// </summary>
        public ICommand Approve { protected set; get; }
        public ICommand Decline { protected set; get; }

        private bool _IsShowStatus;
        public bool IsShowStatus
        {
            get { return _IsShowStatus; }
            set
            {
                _IsShowStatus = value;
                OnPropertyChanged("IsShowStatus");
            }
        }

        private string _StatusText = "";
        public string StatusText
        {
            get { return _StatusText; }
            set
            {
                _StatusText = value;
                OnPropertyChanged("StatusText");
            }
        }

        private bool _isIOS;
        public bool isIOS
        {
            get { return _isIOS; }
            set { _isIOS = value; OnPropertyChanged("isIOS"); }
        }

        private string _MenuTitle;
        public string MenuTitle
        {
            get { return _MenuTitle; }
            set { _MenuTitle = value; OnPropertyChanged("MenuTitle"); }
        }

        public ICommand OnTapCommand { protected set; get; }

        public MessageDetailsViewModel(INavigation navigation, Message pMessage)
        {
            try
            {
                CheckNetworkStatus();

                _navigation = navigation;
                _messageObj = pMessage;

                // OnPlatform takes the iOS, Android and Windows Phone values in that order, so
                // this is true on iOS and Windows Phone and false on Android.
                isIOS = Device.OnPlatform<bool>(true, false, true);

                OnTapCommand = new Command(() =>
                {
                    MessagingCenter.Send(this, "Hamburger");
                });

                if (pMessage != null)
                {
                    From = pMessage.cSenderName;
                    Title = pMessage.cTitle;

                    // Formats as the abbreviated weekday, then MM/dd/yyyy, then 12-hour time with
                    // AM/PM, using the current culture for names; with no date, CreatedDate is
                    // left null.
                    if (pMessage.dCreatedDate != null)
                        CreatedDate = pMessage.dCreatedDate.Value.ToString("ddd") +
                                      " " + pMessage.dCreatedDate.Value.ToString("MM/dd/yyyy") +
                                      ", " + pMessage.dCreatedDate.Value.ToString("hh:mm tt");
                    Message = pMessage.cMessage;

                    iScheduleSeq = "";
                    // Only type 1 is parsed for schedule requests; every other type gets 100,
                    // which CheckScheduleRequest shows as a status with empty text. A type 1
                    // message without both lists keeps status 0.
                    if (pMessage.nMessageType == 1)
                    {
                        //Does it contain a schedule request?
                        if (pMessage.nScheduleStatus != null && pMessage.iScheduleSeq != null)
                        {
                            //Loop through the schedule requests
                            var status = pMessage.nScheduleStatus.Split(',').ToList();
                            // The two lists are paired by index and the status list drives the
                            // loop, so a sequence list with fewer entries makes schedule[i] throw,
                            // which the outer catch turns into the generic error.
                            var schedule = pMessage.iScheduleSeq.Split(',').ToList();
                            var i = 0;
                            foreach (var st in status)
                            {
                                // Trace for status "1,0,-1" and sequences "5,6,7": "1" sets 1
                                // while nothing is pending, "0" resets to 0 and appends "6,", and
                                // "-1" is ignored because something is pending, giving 0 and "6".
                                // A pending entry wins over approved or declined ones, but any
                                // unrecognised value sets 100 even after it.
                                if (st.CompareTo("0") == 0)
                                {
                                    ScheduleRequestStatus = 0;
                                    iScheduleSeq = iScheduleSeq + schedule[i] + ",";

                                    Approve = new Command(() =>
                                    {
                                        MessagingCenter.Send(this, "ConfirmApprove");
                                    });
                                    Decline = new Command(() =>
                                    {
                                        MessagingCenter.Send(this, "ConfirmDecline");
                                    });
                                }
                                else if (st.CompareTo("1") == 0)
                                {
                                    if (iScheduleSeq.Length == 0)
                                        ScheduleRequestStatus = 1;
                                }
                                else if (st.CompareTo("-1") == 0)
                                {
                                    if (iScheduleSeq.Length == 0)
                                        ScheduleRequestStatus = -1;
                                }
                                else
                                {
                                    ScheduleRequestStatus = 100;
                                }
                                i++;
                            }

                            // Drops the trailing comma, so "6,8," becomes "6,8"; a lone "," from
                            // an empty sequence entry is too short to be trimmed.
                            if (iScheduleSeq.Length > 1)
                            {
                                iScheduleSeq = iScheduleSeq.Substring(0, iScheduleSeq.Length - 1);
                            }
                        }
                    }
                    else
                    {
                        ScheduleRequestStatus = 100;
                    }
                    // MarkMessageAsRead is async void and not awaited, so the constructor returns
                    // before the server call finishes.
                    if (pMessage.lRead == false)
                        MarkMessageAsRead(pMessage.iSeq);
                }
            }
            catch (Exception ex)
            {
                DisplayError(Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Maps ScheduleRequestStatus to the button and the status label; the constructor does not
        /// call it, so it must be run after construction.
        /// </summary>
        public void CheckScheduleRequest()
        {
            switch (ScheduleRequestStatus)
            {
                case 0:
                    // Status 0 also arises for a type 1 message with no lists, so the button is
                    // shown only when both lists exist; the Approve text is set even when the
                    // button stays hidden.
                    if (_messageObj.nScheduleStatus != null && _messageObj.iScheduleSeq != null)
                        IsShowButton = true;
                    else
                        IsShowButton = false;
                    IsShowStatus = false;
                    ButtonText = Resources.AppResources.Approve;
                    break;
                case 1:
                    IsShowButton = false;
                    IsShowStatus = true;
                    StatusText = Resources.AppResources.Status + ": " + Resources.AppResources.Approved;
                    break;
                case -1:
                    IsShowButton = false;
                    IsShowStatus = true;
                    StatusText = Resources.AppResources.Status + ": " + Resources.AppResources.Declined;
                    break;
                // Covers 100 and any other value: the status label is shown but left empty.
                default:
                    IsShowButton = false;
                    IsShowStatus = true;
                    StatusText = "";
                    break;
            }
        }

        /// <summary>
        /// Saves the chosen status for every sequence in iScheduleSeq. Being async void, it cannot
        /// be awaited, so callers learn the outcome only from the UpdateSuccess or UpdateError
        /// messages.
        /// </summary>
        public async void UpdateTimeOffRequestStatus(ScheduleRequestStatus pStatus)
        {
            try
            {
                // The profile type read before the save is written back after it, overwriting
                // whatever SaveTimeOffRequest leaves there.
                var CurrentProfileType = App.Context.CurrentProfileType;

                IsBusy = true;
                // Counts successful items: above 0 closes the screen and sends UpdateSuccess, 0
                // sends UpdateError, and -1 (a time-off conflict, already shown) sends neither.
                // Any other error code leaves 0, so it is reported only as UpdateError. Example: 3
                // returned items with 2 successes gives 2 and takes the success path.
                var status = 0;
                var saveResult = await App.Context.SaveTimeOffRequest(iScheduleSeq, CheckNetworkConnection(), (int)pStatus, "", -1, false);
                App.Context.CurrentProfileType = CurrentProfileType;
                if (saveResult._errorCode == ErrorCodes.OK)
                {
                    if (saveResult.DataList != null)
                    {
                        var successesList =
                            saveResult.DataList.Where(x => x.Success).ToList();
                        if (successesList != null)
                            status = successesList.Count;
                        else
                            status = 0;
                    }
                    else
                    {
                        status = 0;
                    }
                }
                else if (saveResult._errorCode == ErrorCodes.ConflictTimeOff)
                {
                    DisplayError(saveResult._errorCode);
                    status = -1;
                }

                if (status > 0)
                {
                    CloseScreen();
                    MessagingCenter.Send(this, "UpdateSuccess");
                }
                else if (status == 0)
                {
                    MessagingCenter.Send(this, "UpdateError");
                }

                IsBusy = false;
            }
            catch (Exception ex)
            {
                IsBusy = false;
                DisplayError(Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Marks the message read on the server and shows any non-OK error code; IsBusy stays true
        /// only while the call runs.
        /// </summary>
        private async void MarkMessageAsRead(int pMessageSeq)
        {
            try
            {
                IsBusy = true;
                var MarkResult = await App.Context.MarkAsRead(pMessageSeq);
                if (MarkResult._errorCode != ErrorCodes.OK)
                    DisplayError(MarkResult._errorCode);

                IsBusy = false;
            }
            catch (Exception ex)
            {
                IsBusy = false;
                DisplayError(Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }
    }
}
