/*
 * Runs the home feed screen. LoadData first decides whether the user may post and calls
 * AutoPostOfflinePunches and LoadPunchData. When online, it starts a fresh FeedList and runs the
 * announcement, time-off balance, weekly hours and first feed page loads side by side. Feed pages
 * are appended to FeedList, CurrentPage and AllowLoadMoreData track paging, and each post's first
 * attachment is fetched afterwards as its image. Commands open the editor, time-off and dashboard
 * views, toggle likes against the server, and raise MessagingCenter messages for deletion and
 * errors. Most commands and loads share IsBusy as a guard against overlapping work.
 */
using CommonUI.Views;
using FenteRio.Data;
using FenteRio.Data.Models.FeedPostModel;
using FenteRio.Data.Models.TimesheetModel;
using PortableResources.Resources;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using FenteRio.Data.Models.AccrualModel;
using FenteRio.Data.Models.TimeOffHRModel;
using FenteRio.Data.Models.AuthenticationModel;
using FenteRio.Data.Models.AnnouncementModel;
using Data = FenteRio.Data;

namespace CommonUI.ViewModels
{
    /// <summary>
    /// FeedList, CurrentPage and AllowLoadMoreData form the paging state: LoadData resets the first
    /// two, and LoadFeedData is the only method here that advances or closes paging.
    /// </summary>
    public class FeedsViewModel : BaseViewModel
    {
        /// <summary>
        /// Number of posts asked for per page. Only the accumulated FeedList.Count is compared with
        /// the server's total, so after two full pages the list holds 20 items.
        /// </summary>
        const int PageSize = 10;

        private ObservableCollection<FeedWithImages> _feedList;
        private bool _allowCreateFeed;
        private bool _showAnnouncement;
        private string _announcementTitle;
        private string _announcementBody;
        private string _menuTitle;
        private bool _wfmEnabled = false;
        private bool _hasPunchingEnabled;
        /// <summary>
        /// Set once in the constructor from whether the profile has an employee. Nothing in this
        /// class raises a change notification for it, or for the two card-visibility getters that
        /// read it.
        /// </summary>
        bool HasEmployeeLink { get; set; }
        private bool _hasRequestTimeOffLink;
        private DateTime? _inPunchTime = null;
        private DateTime? _outPunchTime = null;
        private decimal _totalAvailablePTO;
        private string _hoursWorkedDescription;
        private bool _isOnline;
        private bool _disableLike;

        /// <summary>
        /// Next page number LoadMoreCommand will request. LoadData sets it to 1, and each
        /// successful page raises it by one: loading page 1 leaves it at 2, so the next load-more
        /// asks for page 2.
        /// </summary>
        int CurrentPage = 1;
        /// <summary>
        /// Cleared once the list reaches the server's item total or a page request fails.
        /// LoadMoreCommand does nothing while it is false.
        /// </summary>
        bool AllowLoadMoreData = true;
        /// <summary>
        /// Starts true, so the no-data state is not shown before the first page has been requested.
        /// </summary>
        private bool _hasFeedData = true;
        private string _uploadPunchString = "";
        /// <summary>
        /// Starts true; the constructor overwrites it only when a data context exists.
        /// </summary>
        private bool _hasTimeOffEnabled = true;
        private bool _scrollUpActive;

        public ObservableCollection<FeedWithImages> FeedList
        {
            get { return _feedList; }
            set
            {
                _feedList = value;
                OnPropertyChanged("FeedList");
            }
        }

        public bool HasFeedData
        {
            get { return _hasFeedData; }
            set
            {
                _hasFeedData = value;
                OnPropertyChanged("HasFeedData");
            }
        }

        public bool AllowCreateFeed
        {
            get { return _allowCreateFeed; }
            set
            {
                _allowCreateFeed = value;
                OnPropertyChanged("AllowCreateFeed");
            }
        }

        public bool ShowAnnouncement
        {
            get { return _showAnnouncement; }
            set
            {
                _showAnnouncement = value;
                OnPropertyChanged("ShowAnnouncement");
            }
        }

        public string AnnouncementTitle
        {
            get { return _announcementTitle; }
            set
            {
                _announcementTitle = value;
                OnPropertyChanged("AnnouncementTitle");
            }
        }

        public string AnnouncementBody
        {
            get { return _announcementBody; }
            set
            {
                _announcementBody = value;
                OnPropertyChanged("AnnouncementBody");
            }
        }

        public string UploadPunchString
        {
            get { return _uploadPunchString; }
            set
            {
                _uploadPunchString = value;
                OnPropertyChanged("UploadPunchString");
            }
        }

        public string MenuTitle
        {
            get { return _menuTitle; }
            set
            {
                _menuTitle = value;
                OnPropertyChanged("MenuTitle");
            }
        }

        public bool WfmEnabled
        {
            get { return _wfmEnabled; }
            set
            {
                _wfmEnabled = value;
                OnPropertyChanged("WfmEnabled");
            }
        }

        public bool HasPunchingEnabled
        {
            get { return _hasPunchingEnabled; }
            set
            {
                _hasPunchingEnabled = value;
                OnPropertyChanged("HasPunchingEnabled");
            }
        }

        public bool HasTimeOffEnabled
        {
            get { return _hasTimeOffEnabled; }
            set
            {
                _hasTimeOffEnabled = value;
                OnPropertyChanged("HasTimeOffEnabled");
            }
        }

        public bool HasRequestTimeOffLink
        {
            get { return _hasRequestTimeOffLink; }
            set
            {
                _hasRequestTimeOffLink = value;
                OnPropertyChanged("HasRequestTimeOffLink");
            }
        }

        public DateTime? InPunchTime
        {
            get { return _inPunchTime; }
            set
            {
                _inPunchTime = value;
                OnPropertyChanged("InPunchTime");
            }
        }

        public DateTime? OutPunchTime
        {
            get { return _outPunchTime; }
            set
            {
                _outPunchTime = value;
                OnPropertyChanged("OutPunchTime");
            }
        }

        public decimal TotalAvailablePTO
        {
            get { return _totalAvailablePTO; }
            set
            {
                _totalAvailablePTO = value;
                OnPropertyChanged("TotalAvailablePTO");
            }
        }

        public string HoursWorkedDescription
        {
            get { return _hoursWorkedDescription; }
            set
            {
                _hoursWorkedDescription = value;
                OnPropertyChanged("HoursWorkedDescription");
            }
        }

        public bool IsOnline
        {
            get { return _isOnline; }
            set
            {
                _isOnline = value;
                OnPropertyChanged("IsOnline");
            }
        }

        public bool DisableLike
        {
            get { return _disableLike; }
            set
            {
                _disableLike = value;
                OnPropertyChanged("DisableLike");
            }
        }

        public bool ScrollUpActive
        {
            get { return _scrollUpActive; }
            set
            {
                _scrollUpActive = value;
                OnPropertyChanged("ScrollUpActive");
            }
        }

        /// <summary>
        /// The hours card needs both WFM and an employee record on the profile.
        /// </summary>
        public bool IsVisibleWorkedCard
        {
            get 
            {
                return _wfmEnabled && HasEmployeeLink;
            }
        }

        /// <summary>
        /// The time-off card needs time off enabled and an employee record on the profile.
        /// </summary>
        public bool IsVisiblePTOCard
        {
            get
            {
                return _hasTimeOffEnabled && HasEmployeeLink;
            }
        }

        //Commands
        public ICommand CloseAnnouncementCommand { get; protected set; }
        public ICommand CreateFeedCommand { get; protected set; }
        public ICommand TimeOffOnTapCommand { get; protected set; }
        public ICommand PostOfflinePunchesCommand { get; protected set; }
        public ICommand ViewDashboardOnTapCommand { get; protected set; }
        public ICommand LoadMoreCommand { get; protected set; }
        public ICommand EditCommand { get; protected set; }
        public ICommand DeleteCommand { get; protected set; }
        public ICommand LikeTapCommand { get; protected set; }
        public ICommand ScrollUpCommand { get; protected set; }
        public ICommand ScrollDownCommand { get; protected set; }


        /// <summary>
        /// If App.Context is null, the flags keep their field defaults: WfmEnabled false,
        /// HasTimeOffEnabled true, IsOnline false. Only the commands are created in that case.
        /// </summary>
        public FeedsViewModel(INavigation navigation)
        {
            // Get the common database context
            DataContext = App.Context;
            _navigation = navigation;

            if (DataContext != null)
            {
                CheckNetworkStatusWithTemplateTypeOffLine();

                //Set WFM status
                WfmEnabled = (App.AppType == Data.Enumerations.AppType.Exponent
                                && DataContext.Provisioning.dorneniaEnabled)
                                || App.AppType == Data.Enumerations.AppType.Wind;


                // Reads _wfmEnabled, which was assigned just above, so the order matters. With WFM
                // on, time off is forced on; otherwise it follows the HR config timeOffEnabled
                // flag.
                HasTimeOffEnabled = _wfmEnabled ? _wfmEnabled : DataContext.HRConfig.timeOffEnabled;
                HasEmployeeLink = App.Context.Profile.Employee != null;

                IsOnline = Tools.IsOnline();
                // Likes are matched to the user by EmpID in GetLikeId, so without an employee ID
                // liking is switched off entirely.
                DisableLike = DataContext.Profile?.Employee?.EmpID == null;
            }

            // Clears the app-wide flag as well as the local one. LoadData checks
            // App.ShowAnnouncement, so a dismissed announcement is not fetched again on later
            // loads.
            CloseAnnouncementCommand = new Command(() =>
            {
                ShowAnnouncement = false;
                App.ShowAnnouncement = false;
            });

            // IsBusy is held across the awaited push, so a second tap during navigation does not
            // open a second editor.
            CreateFeedCommand = new Command(async () =>
            {
                if (!IsBusy)
                {
                    IsBusy = true;
                    await _navigation.PushAsync(new FeedEditView());
                    IsBusy = false;
                }
            });

            // Opens the editor for an existing post by its id, using the same IsBusy guard as the
            // other navigation commands.
            EditCommand = new Command<int>((int feedId) =>
            {
                if (!IsBusy)
                {
                    IsBusy = true;
                    _navigation.PushAsync(new FeedEditView(feedId));
                    IsBusy = false;
                }
            });

            // Does not delete anything. It sends a DeleteConfirm message carrying the post, and
            // the server call itself is in DeleteFeed.
            DeleteCommand = new Command<FeedWithImages>(async (FeedWithImages feed) =>
            {
                if (!IsBusy)
                {
                    IsBusy = true;
                    MessagingCenter.Send(this, "DeleteConfirm", feed);
                    IsBusy = false;
                }
            });

            // With WFM on, the tap opens RequestTimeOffView. Otherwise it opens TimeOffHRView only
            // when time off is enabled, and with neither flag set the tap only toggles IsBusy.
            TimeOffOnTapCommand = new Command(async () =>
            {
                if (!IsBusy)
                {

                    IsBusy = true;
                    if (WfmEnabled)
                    {
                        await _navigation.PushAsync(new RequestTimeOffView { Title = AppResources.RequestTimeOff });
                    }
                    else
                    {
                        if (HasTimeOffEnabled)
                        {
                            await _navigation.PushAsync(new TimeOffHRView { Title = AppResources.TimeOff });
                        }
                    }
                    IsBusy = false;
                }
            });

            // Sets the profile type and selection index before the swap. It then wraps the
            // dashboard in a fresh NavigationPage handed to the login manager, instead of pushing
            // onto _navigation.
            ViewDashboardOnTapCommand = new Command(() =>
            {
                if (!IsBusy)
                {
                    IsBusy = true;
                    DataContext.CurrentProfileType = Data.Enumerations.ProfileType.User;
                    App.SelectedNavigationIndex = 8;
                    App.loginManager.SetMasterDetailPage(new NavigationPage(
                        new TimeDashboardView { Title = AppResources.Time }));
                    IsBusy = false;
                }
            });

            // Requests the page in CurrentPage. Because LoadData also holds IsBusy, load-more
            // triggers that fire during the initial load are ignored.
            LoadMoreCommand = new Command(async () =>
            {
                if (AllowLoadMoreData && !IsBusy)
                {
                    IsBusy = true;
                    await LoadFeedData(CurrentPage);
                    IsBusy = false;
                }

            });

            // Writes ScrollUpActive only when it actually changes, so repeated scroll events do
            // not raise repeated notifications.
            ScrollUpCommand = new Command(() =>
            {

                if (!ScrollUpActive)
                {
                    ScrollUpActive = true;
                }
            });

            // Same guard as ScrollUpCommand, in the opposite direction.
            ScrollDownCommand = new Command(() =>
            {
                if (ScrollUpActive)
                {
                    ScrollUpActive = false;
                }
            });

            // Toggles a like optimistically. Liking posts to the server, then refreshes the counts
            // on success or reverts the flag on failure. Unliking looks up the user's own like id
            // in PostLikes and deletes it. Any exception re-derives IsLiked from the like list,
            // clears IsBusy, and shows and logs an error.
            LikeTapCommand = new Command<FeedWithImages>(async (FeedWithImages feed) =>
            {
                try
                {
                    if (DisableLike)
                    {
                        return;
                    }

                    if (!IsBusy)
                    {
                        IsBusy = true;
                        // Flipped before the server call so the row updates immediately. The
                        // branch below reads the new value: true means the user is liking.
                        feed.IsLiked = !feed.IsLiked;
                        if (feed.IsLiked)
                        {
                            var likeResult = await DataContext.PostLike(feed.Id);
                            if (likeResult._errorCode == Data.Enumerations.ErrorCodes.Success)
                            {
                                RefreshFeedItem(feed.Id);
                            }
                            else
                            {
                                feed.IsLiked = false;
                            }
                        }
                        else
                        {
                            // If the user's like is not in PostLikes, .Value throws and the catch
                            // block resets IsLiked. The item is refreshed afterwards so the count
                            // and like list come from the server.
                            await DataContext.DeleteLike(feed.Id, GetLikeId(feed.PostLikes).Value);
                            RefreshFeedItem(feed.Id);
                        }

                        IsBusy = false;
                    }
                }
                catch (Exception ex)
                {
                    if (feed != null)
                    {
                        // Brings the flag back in line with whatever PostLikes currently holds for
                        // this user.
                        feed.IsLiked = GetLikeId(feed.PostLikes).HasValue;
                    }
                    IsBusy = false;
                    DisplayError(AppResources.UnexpectedErrorMsg);
                    PostError(ex);
                }
            });
        }

        /// <summary>
        /// Fetches one post and copies only LikesCount and PostLikes onto the existing row, leaving
        /// the text and image alone. Nothing changes if the call fails or the id is not in
        /// FeedList. SingleOrDefault throws if two rows share the id.
        /// </summary>
        private async void RefreshFeedItem(int feedId)
        {
            var feedItem = FeedList.SingleOrDefault(x => x.Id == feedId);
            var feedResult = await DataContext.GetFeed(feedId);

            if (feedResult._errorCode == Data.Enumerations.ErrorCodes.Success && feedItem != null)
            {
                var feedData = feedResult.Data;
                feedItem.LikesCount = feedData.LikesCount;
                feedItem.PostLikes = feedData.PostLikes;
            }
        }

        /// <summary>
        /// Returns at once when _terminatePage is set. The offline path leaves the existing
        /// FeedList untouched. Time-off and weekly-summary loads catch their own errors, while
        /// exceptions from the announcement or feed loads surface through WhenAll into the outer
        /// catch.
        /// </summary>
        public async Task LoadData()
        {
            try
            {
                if (_terminatePage) return;

                IsBusy = true;
                var tasksToExecute = new List<Task>();

                //Check if Feed Posting allowed
                AllowCreateFeed = IsOnline && (DataContext.HRAuth?.userIdentity?.isAdmin == true
                                    || (DataContext.HRAuth?.userIdentity == null && DataContext.Access.User?.lIsAdmin == true));

                //Auto post offline punching
                AutoPostOfflinePunches();

                DataContext.CurrentProfileType = Data.Enumerations.ProfileType.User;

                // LoadPunchData is async void and is not awaited, so punch times can arrive after
                // LoadData has finished.
                LoadPunchData();

                if (IsOnline)
                {
                    // A new collection plus CurrentPage reset means LoadFeedData(1) appends into
                    // an empty list, so reloading does not duplicate posts.
                    FeedList = new ObservableCollection<FeedWithImages>();
                    CurrentPage = 1;

                    // Loaded only when HR is enabled and the announcement has not been dismissed
                    // or found unpublished earlier in this run.
                    if (DataContext.Provisioning.hrEnabled && App.ShowAnnouncement)
                    {
                        tasksToExecute.Add(LoadAnnouncement());
                    }

                    if (HasTimeOffEnabled)
                    {
                        tasksToExecute.Add(LoadTimeOffBalances());
                    }

                    if (WfmEnabled)
                    {
                        tasksToExecute.Add(LoadWeeklySummary());
                    }

                    tasksToExecute.Add(LoadFeedData(1));

                    await Task.WhenAll(tasksToExecute);
                }

                // Cleared only after every started task, including feed image downloads, has
                // completed.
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
        /// On success, sends DeleteSuccess and reloads everything through LoadData from page 1. On
        /// failure, only DeleteError is sent. LoadData clears IsBusy too, so the final assignment
        /// repeats it.
        /// </summary>
        public async Task DeleteFeed(FeedWithImages post)
        {
            IsBusy = true;

            var feedResult = await DataContext.DeleteFeedPost(post);

            if (feedResult._errorCode == Data.Enumerations.ErrorCodes.Success)
            {
                MessagingCenter.Send(this, "DeleteSuccess");
                await LoadData();
            }
            else
            {
                MessagingCenter.Send(this, "DeleteError");
            }

            IsBusy = false;
        }

        /// <summary>
        /// Counts the announcement, time-off and WFM flags, giving 0 to 3. For example, a hidden
        /// announcement with time off and WFM both on returns 2.
        /// </summary>
        public int GetCardCount()
        {
            var count = 0;
            if (ShowAnnouncement)
                count++;
            if (HasTimeOffEnabled)
                count++;
            if (WfmEnabled)
                count++;

            return count;
        }

        /// <summary>
        /// Punch times are fetched only when punching is enabled and the device is online.
        /// HasPunchingEnabled is set after the fetch, so the times are already in place when it
        /// turns true.
        /// </summary>
        private async void LoadPunchData()
        {
            var enablePunching = IsPunchingEnabled();
            if (enablePunching)
            {
                if (IsOnline)
                {
                    await LoadPunchButtons();
                }
            }

            HasPunchingEnabled = enablePunching;
        }

        /// <summary>
        /// Needs WFM and an employee function-key list. Online, only keys with nTemplateType 0 are
        /// kept; offline, all keys are kept. The result is true if any remaining key is clock in,
        /// clock out or break out.
        /// </summary>
        private bool IsPunchingEnabled()
        {
            if (WfmEnabled && DataContext.FunctionKeyList.Employee != null)
            {
                var funcKeyMenuItems = DataContext.FunctionKeyList.Employee.OrderBy(a => a.cOrder).Select(a => new MainMenuViewModel.MenuItem() { FunctionKeyObject = a }).ToList();

                if (IsOnline)
                {
                    funcKeyMenuItems = funcKeyMenuItems.Where(x => x.FunctionKeyObject.nTemplateType == 0).ToList();
                }

                return funcKeyMenuItems.Any(f => f.FunctionKeyObject.nCode == (int)Data.Enumerations.EmployeeFuncKeyCode.ClockIn
                    || f.FunctionKeyObject.nCode == (int)Data.Enumerations.EmployeeFuncKeyCode.ClockOut
                    || f.FunctionKeyObject.nCode == (int)Data.Enumerations.EmployeeFuncKeyCode.BreakOut);
            }

            return false;
        }
        /// <summary>
        /// Loads this week's timesheet detail and keeps today's rows. The row with the highest
        /// iTimeSeq supplies the in and out times. With no row for today, the previous times stay
        /// as they were.
        /// </summary>
        private async Task LoadPunchButtons()
        {
            try
            {
                var employeeSeq = DataContext.Profile.Employee.iSeq;

                var detailResponse = await DataContext.GetTimesheetDetail<TimesheetDetail>(
                    employeeSeq,
                    Data.Enumerations.PayPeriod.ThisWeek);

                if (detailResponse._errorCode == Data.Enumerations.ErrorCodes.Success)
                {
                    // dWorkDate must equal today's date exactly, including a zero time part, to
                    // match.
                    var punchesDefinitionList = detailResponse.DataList.Where(x => x.dWorkDate == DateTime.Today.Date).OrderByDescending(x => x.iTimeSeq).ToList();
                    if(punchesDefinitionList.Count > 0)
                    {
                        InPunchTime = punchesDefinitionList[0].dIn;
                        OutPunchTime = punchesDefinitionList[0].dOut;
                    }
                }
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Reads Data without checking the error code. Published sets both the local and app-wide
        /// flags, so an unpublished announcement is also not requested again by later loads.
        /// </summary>
        private async Task LoadAnnouncement()
        {
            var announcementResponse = await DataContext.GetAnnouncement();
            AnnouncementTitle = announcementResponse.Data.Title;
            AnnouncementBody = announcementResponse.Data.Message;

            App.ShowAnnouncement = announcementResponse.Data.Published;
            ShowAnnouncement = announcementResponse.Data.Published;
        }

        /// <summary>
        /// With WFM on, it sums nAvailableHours across the accrual summary and sets the request
        /// link from whether a RequestTimeOff function key exists. Otherwise it sums today's HR
        /// available amounts, treating null as 0 (8, null and 4.5 give 12.5), and always sets the
        /// link. If the call fails, the previous total stays but the link flag is still set.
        /// </summary>
        private async Task LoadTimeOffBalances()
        {
            try
            {
                if (_wfmEnabled)
                {
                    // WIND
                    if (DataContext.Profile?.Employee != null && DataContext.Access?.Employee != null)
                    {

                        var listResponse = await DataContext.GetAccrualSummary<Accrual>(
                            DataContext.Profile.Employee.iSeq,
                            DataContext.Access.Employee.iAccessSeq,
                            false
                        );

                        if (listResponse._errorCode == Data.Enumerations.ErrorCodes.Success)
                        {
                            var items = listResponse.DataList;

                            TotalAvailablePTO = items.Sum(x => x.nAvailableHours);
                        }

                        HasRequestTimeOffLink = App.Context.FunctionKeyList.Employee.Any(f => f.nCode == (int)Data.Enumerations.EmployeeFuncKeyCode.RequestTimeOff);
                    }
                }
                else
                {
                    // Exponent
                    if (DataContext.HRConfig.timeOffEnabled)
                    {
                        var listResponse = await DataContext.GetHRTimeOffAvailableList(DateTime.Now.Date);

                        if (listResponse._errorCode == Data.Enumerations.ErrorCodes.Success)
                        {
                            var items = listResponse.Data.AvailableLeave;

                            TotalAvailablePTO = items.Sum(x => x.AvailableAmount.GetValueOrDefault());
                        }

                        HasRequestTimeOffLink = true;

                    }
                }
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Builds the hours card text from this week's first summary row: regular hours, then
        /// enabled overtime levels, then a total after a blank line. For example, with 32 work
        /// hours, 4 OT1 hours, captions "A,B" and an OT level count of 1, the text reads "32.00
        /// (Reg), 4.00 (A)" then "Total: 36.00". Reg and Total stand for their resource strings,
        /// and the separator depends on culture.
        /// </summary>
        private async Task LoadWeeklySummary()
        {
            try
            {
                if (DataContext.Profile?.Employee != null)
                {
                    if (DataContext.Profile?.Employee?.cOvertimeCaptions != null)
                    {
                        var listResponse = await DataContext.GetTimesheetSummary<TimesheetSummary>(
                            Data.Enumerations.PayPeriod.ThisWeek,
                            "",
                            DataContext.Profile.Employee.iSeq,
                            null,
                            DataContext.Profile.Employee.iAccessSeq);

                        if (listResponse._errorCode == Data.Enumerations.ErrorCodes.Success)
                        {
                            var items = listResponse.DataList;

                            // An overtime level is added only when a caption exists for it and the
                            // system's OT level count reaches it. Whichever of the two is smaller
                            // caps the levels, with at most five.
                            var reportOTLevels = DataContext.SystemSettings.nOTLevelCount;
                            var s = "";

                            // An empty summary list leaves s empty, so HoursWorkedDescription is
                            // cleared rather than left stale.
                            if (items.Count > 0)
                            {
                                var item = items[0];

                                s = $"{s}{item.nWorkHours.ToString("N2")} ({AppResources.Reg})";

                                // Captions are split on commas without trimming, so "OT1, OT2"
                                // gives a second caption with a leading space.
                                var names = DataContext.Profile.Employee.cOvertimeCaptions.Split(",".ToCharArray()).ToList();

                                var total = item.nWorkHours;

                                //Add OT1
                                if (names.Count > 0 && reportOTLevels >= 1)
                                {
                                    s = $"{s}, {item.nOT1Hours.ToString("N2")} ({names[0]})";
                                    total = total + item.nOT1Hours;
                                }

                                //Add OT2
                                if (names.Count > 1 && reportOTLevels >= 2)
                                {
                                    s = $"{s}, {item.nOT2Hours.ToString("N2")} ({names[1]})";
                                    total = total + item.nOT2Hours;
                                }

                                //Add OT3
                                if (names.Count > 2 && reportOTLevels >= 3)
                                {
                                    s = $"{s}, {item.nOT3Hours.ToString("N2")} ({names[2]})";
                                    total = total + item.nOT3Hours;
                                }

                                //Add OT4
                                if (names.Count > 3 && reportOTLevels >= 4)
                                {
                                    s = $"{s}, {item.nOT4Hours.ToString("N2")} ({names[3]})";
                                    total = total + item.nOT4Hours;
                                }

                                //Add OT5
                                if (names.Count > 4 && reportOTLevels >= 5)
                                {
                                    s = $"{s}, {item.nOT5Hours.ToString("N2")} ({names[4]})";
                                    total = total + item.nOT5Hours;
                                }

                                s = $"{s}\r\n\r\n{AppResources.Total}: {total.ToString("N2")}";

                            }

                            HoursWorkedDescription = s;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }

        }

        /// <summary>
        /// Appends one page to the current FeedList, converting Modified to local time and marking
        /// IsLiked from the user's own like. With an ItemTotal of 23, pages 1, 2 and 3 bring the
        /// count to 10, 20 and 23. At 23, AllowLoadMoreData turns false.
        /// </summary>
        private async Task LoadFeedData(int pageNumber)
        {
            var feedResponse = await DataContext.GetFeedList(pageNumber, PageSize);

            if (feedResponse._errorCode == Data.Enumerations.ErrorCodes.Success)
            {
                foreach (var feed in feedResponse.Data.PagedList)
                {
                    //Create row item
                    FeedList.Add(new FeedWithImages()
                    {
                        Id = feed.Id,
                        Title = feed.Title,
                        Content = feed.Content,
                        Modified = feed.Modified.ToLocalTime(),
                        PostAttachments = feed.PostAttachments,
                        IsLikeAllowed = feed.IsLikeAllowed,
                        Pinned = feed.Pinned,
                        PostLikes = feed.PostLikes,
                        LikesCount = feed.LikesCount,
                        IsLiked = GetLikeId(feed.PostLikes).HasValue,
                        Version = feed.Version
                    });
                }

                CurrentPage++;

                if (FeedList.Count >= feedResponse.Data.ItemTotal)
                {
                    AllowLoadMoreData = false;
                }
                else
                {
                    AllowLoadMoreData = true;
                }

                HasFeedData = FeedList.Count > 0;

                //Get Images in Background
                var tasksToExecute = new List<Task>();

                // Walks the whole FeedList, not just the new page, so each load-more downloads
                // images again for earlier posts with attachments.
                foreach (var feed in FeedList)
                {
                    if (feed.PostAttachments?.Any() == true)
                    {
                        tasksToExecute.Add(LoadImage(feed));
                    }
                }

                await Task.WhenAll(tasksToExecute);
            }
            else
            {
                // The posts already loaded remain in FeedList, but HasFeedData is set false and
                // paging stops until the next LoadData.
                AllowLoadMoreData = false;
                HasFeedData = false;
                MessagingCenter.Send(this, "DisplayError", "Error loading feeds");
            }
        }

        /// <summary>
        /// Returns the Id of the like whose EmployeeId equals the user's trimmed EmpID. It returns
        /// null when there is no employee ID or no matching like. SingleOrDefault throws if the
        /// same employee appears twice.
        /// </summary>
        private int? GetLikeId(List<FenteRio.Data.Models.Base.FeedPostModel.PostLike> postLikes)
        {
            var empId = DataContext.Profile?.Employee?.EmpID;

            if (empId != null)
            {
                var item = postLikes.SingleOrDefault(x => x.EmployeeId == empId.Trim());
                return item?.Id;
            }

            return null;
            
        }

        /// <summary>
        /// Fetches only the first attachment. On failure FeedImage stays unset, and the image
        /// factory returns the stream held in the result.
        /// </summary>
        private async Task LoadImage(FeedWithImages feed)
        {
            var result = await DataContext.GetFile(feed.PostAttachments[0].FileId);
            if (result._errorCode == Data.Enumerations.ErrorCodes.Success)
            {
                feed.FeedImage = ImageSource.FromStream(() => result.Data);
            }
        }

        /// <summary>
        /// Adds a FeedImage that raises its own change notification, so an image downloaded after
        /// the row is in FeedList still shows in that row.
        /// </summary>
        public class FeedWithImages : FeedPost
        {
            private ImageSource _feedImage;
            public ImageSource FeedImage
            {
                get { return _feedImage; }
                set
                {
                    _feedImage = value;
                    OnPropertyChanged("FeedImage");
                }
            }
        }

    }
}
