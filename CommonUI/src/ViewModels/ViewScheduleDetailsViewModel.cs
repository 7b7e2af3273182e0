/*
 * Shows one schedule, identified by _scheduleSeq, in one of two modes. In open-schedule mode the
 * user may request to pick it up; in regular mode only details are shown. The constructor fixes
 * the mode and wires the commands. The tap and pickup commands only send messages ("Hamburger" and
 * "ConfirmPickup"), while cancel and back call CloseScreen. LoadData sets IsShowTitle from IsClock
 * and runs InitData. InitData fetches the schedule for the mode, sets the title, the pickup flag
 * and the formatted work date, fills in group descriptions from the cached or fetched group list,
 * and then publishes ScheduleObj. PickupSchedule submits the request, and on success it pops the
 * page and broadcasts "RefreshData".
 */
using FenteRio.Data;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.GroupModel;
using FenteRio.Data.Models.ScheduleModel;
using FenteRio.Data.Models.WebApiModel;
using PortableResources.Resources;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using CommonUI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace CommonUI.ViewModels
{
    public class ViewScheduleDetailsViewModel : BaseViewModel
    {
        #region Variables

        /// <summary>
        /// The schedule key is used by both fetches and by the pickup submission.
        /// </summary>
        private int _scheduleSeq;

        private Schedule _scheduleObj;
        private Boolean _IsShowTitle;

        public ICommand BackTap { get; protected set; }

        #endregion

        #region Constructor

        public ViewScheduleDetailsViewModel(INavigation navigation, int pScheduleSeq, Boolean pIsOpenSchedule)
        {
            try
            {
                this.CheckNetworkStatus();
                _navigation = navigation;
                _scheduleSeq = pScheduleSeq;
                // The type argument is inferred as bool. isIOS is false only on Android.
                isIOS = Device.OnPlatform(true, false, true);
                // The mode decides which fetch InitData makes and which title it sets.
                isOpenSchedule = pIsOpenSchedule;

                OnTapCommand = new Command(() =>
                {
                    MessagingCenter.Send<ViewScheduleDetailsViewModel>(this, "Hamburger");
                });

                // Submits nothing itself. It sends "ConfirmPickup" with this view model as sender.
                // The submission is in PickupSchedule.
                PickupCommand = new Command(async () =>
                {
                    MessagingCenter.Send<ViewScheduleDetailsViewModel>(this, "ConfirmPickup");
                });

                CancelCommand = new Command(() =>
                {
                    CloseScreen();
                });

                BackTap = new Command(() =>
                {
                    CloseScreen();
                });
            }
            catch (Exception ex)
            {
                this.DisplayError(AppResources.UnexpectedErrorMsg);
                this.PostError(ex);
            }
        }

        #endregion

        #region InitData

        private async Task InitData()
        {
            try
            {
                // If the regular fetch returns no rows, this empty Schedule is what gets
                // published.
                Schedule scheduleObjLocal = new Schedule();

                if (_terminatePage)
                    return;

                // Open mode: the request status decides the title and whether pickup is allowed.
                if (isOpenSchedule)
                {
                    isOpenSchedule = true;
                    DataResponse<Schedule> response = await App.Context.GetOpenSchedulesById<Schedule>(_scheduleSeq);

                    if (response._errorCode == ErrorCodes.None)
                    {
                        scheduleObjLocal = response.Data;

                        // Status 0 allows pickup. Statuses 2, 4, 5 and 7 show the declined title.
                        // Any other value, for example 3, shows pending approval. Pickup is off in
                        // both of those cases.
                        if (scheduleObjLocal.iOpenScheduleRequestStatus == 0)
                        {
                            MenuTitle = AppResources.PickupRequest;
                            AllowPickup = true;
                        }
                        else if (scheduleObjLocal.iOpenScheduleRequestStatus == 7 || scheduleObjLocal.iOpenScheduleRequestStatus == 4 || scheduleObjLocal.iOpenScheduleRequestStatus == 2 || scheduleObjLocal.iOpenScheduleRequestStatus == 5)
                        {
                            MenuTitle = AppResources.DeclinedRequest;
                            AllowPickup = false;
                        }
                        else
                        {
                            MenuTitle = AppResources.PendingApproval;
                            AllowPickup = false;
                        }

                        //Update the format
                        DateTime date = scheduleObjLocal.dWorkDate;
                        // The "/" in this custom format is replaced by the culture's date
                        // separator. The result is the weekday name in that culture, then a
                        // two-digit month and day and a four-digit year.
                        WorkDate = date.ToString("dddd MM/dd/yyyy", DependencyService.Get<CommonUI.Interface.ILocalize>().GetCurrentCultureInfo());
                    }
                    else
                    {
                        DisplayError(response._errorCode);
                        return;
                    }
                }
                else
                {
                    // Regular mode sets only the title. AllowPickup keeps its default of false
                    // because this branch never sets it.
                    isOpenSchedule = false;
                    MenuTitle = AppResources.ViewSchDetails;

                    ObservableCollection<Schedule> tmpScheduleList = new ObservableCollection<Schedule>();

                    DataResponseList<Schedule> response = await App.Context.GetSchedulesById<Schedule>(_scheduleSeq);

                    if (response._errorCode == ErrorCodes.None)
                    {
                        tmpScheduleList = response.DataList;
                    }
                    else
                    {
                        DisplayError(response._errorCode);
                        return;
                    }

                    // Only the first returned row is used. If no rows come back, WorkDate is left
                    // unchanged.
                    if (tmpScheduleList.Count > 0)
                    {
                        if (tmpScheduleList[0].GroupValueList != null && tmpScheduleList[0].GroupValueList.Count > 0)
                        {
                            // Blanks the first group's description so that, unless the lookup
                            // below finds a match, it ends empty instead of keeping the server
                            // value.
                            tmpScheduleList[0].GroupValueList[0].cGroupNumberDescription = "";
                        }

                        scheduleObjLocal = tmpScheduleList[0];

                        //Update the format
                        DateTime date = scheduleObjLocal.dWorkDate;
                        WorkDate = date.ToString("dddd MM/dd/yyyy", DependencyService.Get<CommonUI.Interface.ILocalize>().GetCurrentCultureInfo());
                    }
                }

                // Prefers the App.Context.Groups cache when it has entries. A fetched list is used
                // only for this call and is not stored back here.
                ObservableCollection<Group> tmpGroup = new ObservableCollection<Group>();
                if (App.Context.Groups != null && App.Context.Groups.Count > 0)
                    tmpGroup = App.Context.Groups;

                if (tmpGroup == null || tmpGroup.Count == 0)
                {
                    DataResponseList<Group> response = await App.Context.GetGroups<Group>();

                    if (response._errorCode == ErrorCodes.None)
                        tmpGroup = response.DataList;
                    else
                    {
                        DisplayError(response._errorCode);
                        return;
                    }
                }

                if (scheduleObjLocal.GroupValueList != null)
                {
                    foreach (var grp in scheduleObjLocal.GroupValueList)
                    {
                        // SingleOrDefault throws if two groups share an iGroupNumber, and that is
                        // reported as an unexpected error. A group value with no match keeps its
                        // current description.
                        var ret = tmpGroup.SingleOrDefault(x => x.iGroupNumber == grp.iGroupNumber);
                        if (ret != null)
                            grp.cGroupNumberDescription = ret.cGroupCaption;
                    }
                }

                // Published last, so the view sees the work date and group descriptions already
                // filled in.
                ScheduleObj = scheduleObjLocal;

            }
            catch (Exception ex)
            {
                this.DisplayError(AppResources.UnexpectedErrorMsg);
                this.PostError(ex);
            }
        }

        #endregion

        #region LoadData

        /// <summary>
        /// IsShowTitle is refreshed from IsClock on every load.
        /// </summary>
        public async void LoadData()
        {
            if (IsClock)
                IsShowTitle = true;
            else
                IsShowTitle = false;

            this.IsBusy = true;
            await InitData();
            this.IsBusy = false;
        }
        #endregion

        /// <summary>
        /// InitData sets MenuTitle itself, so a title set here before LoadData is replaced when the
        /// load succeeds.
        /// </summary>
        public void LoadTitle(string Title)
        {
            MenuTitle = Title;
        }

        /// <summary>
        /// There is no try/catch here. IsBusy is cleared as soon as the service answers, before the
        /// result is checked.
        /// </summary>
        public async Task PickupSchedule()
        {
            this.IsBusy = true;
            DataResponse<int> response = await App.Context.SubmitOpenSchedulePickupRequest(_scheduleSeq);
            this.IsBusy = false;

            // Success needs no error code and Data equal to 1. Any other Data with no error code
            // shows the generic message.
            if (response._errorCode == ErrorCodes.None && response.Data == 1)
            {
                // Pops this page first, then broadcasts "RefreshData" with the application as
                // sender so subscribers can reload.
                await this._navigation.PopAsync();
                MessagingCenter.Send(Xamarin.Forms.Application.Current, "RefreshData");
            }
            else if (response._errorCode != ErrorCodes.None)
                DisplayError(response._errorCode);
            else
                DisplayError(AppResources.UnexpectedErrorMsg);
        }

        #region Properties

        public Schedule ScheduleObj
        {
            set
            {
                _scheduleObj = value;
                OnPropertyChanged("ScheduleObj");
            }
            get { return _scheduleObj; }
        }

        public Boolean IsShowTitle
        {
            set
            {
                _IsShowTitle = value;
                OnPropertyChanged("IsShowTitle");
            }
            get { return _IsShowTitle; }
        }

        #endregion

        #region MenuTitle
        private String _MenuTitle;

        public String MenuTitle
        {
            get { return _MenuTitle; }
            set
            {
                _MenuTitle = value;
                OnPropertyChanged("MenuTitle");
            }
        }
        #endregion

        #region IOS Property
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
                OnPropertyChanged("isIOS");
            }
        }
        #endregion

        #region IsOpenSchedule
        private bool _isOpenSchedule;

        public bool isOpenSchedule
        {
            get
            {
                return _isOpenSchedule;
            }
            set
            {
                _isOpenSchedule = value;
                OnPropertyChanged("isOpenSchedule");
            }
        }
        #endregion

        #region AllowPickup
        private bool _allowPickup;

        public bool AllowPickup
        {
            get
            {
                return _allowPickup;
            }
            set
            {
                _allowPickup = value;
                OnPropertyChanged("AllowPickup");
            }
        }
        #endregion

        #region WorkDate
        /// <summary>
        /// A public backing field. Writing it directly skips the WorkDate change notification.
        /// </summary>
        public String _workDate;

        public String WorkDate
        {
            set
            {
                _workDate = value;
                OnPropertyChanged("WorkDate");
            }
            get { return _workDate; }
        }
        #endregion

        #region OnTapCommand

        public ICommand OnTapCommand { get; protected set; }

        #endregion

        #region PickupCommand

        public ICommand PickupCommand { get; protected set; }

        #endregion

        #region CancelCommand

        public ICommand CancelCommand { get; protected set; }

        #endregion

    }
}
