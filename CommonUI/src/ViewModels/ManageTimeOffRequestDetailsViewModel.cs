/*
 * Backs a screen that shows one time-off request and lets the user set its approval status. The
 * constructor fixes the user's role and the multi-level approval flag. Then either InitData, which
 * fetches the request by sequence number, or InitFMLAData, which takes a given request, fills the
 * status picker and preselects the request's current status. Save sends a confirmation message
 * chosen from the selected status. SaveClickedConfirm posts the status, approval level and
 * supervisor comment, then reports the outcome through MessagingCenter messages that translate
 * known server errors into localized text.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using FenteRio.Data;
using FenteRio.Data.Models.WebApiModel;
using FenteRio.Data.Models.TimeOffRequestModel;
using FenteRio.Data.Enumerations;
using static CommonUI.Controls.RensaLio;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;

namespace CommonUI.ViewModels
{
    /// <summary>
    /// View model for the detail screen; PTODetailStatusPickerList must be set before InitData or
    /// InitFMLAData runs, or only the three plain statuses are offered.
    /// </summary>
    public class ManageTimeOffRequestDetailsViewModel : BaseViewModel
    {
        #region Property
        /// <summary>
        /// Sequence number of the request; InitData uses it to fetch the record and
        /// SaveClickedConfirm sends it as a string.
        /// </summary>
        private int _scheduleSeq;

        /// <summary>
        /// Picker item that matches the request's status when data loaded; SelectedStatusPickerItem
        /// compares against it to decide IsSupervisorShow.
        /// </summary>
        private PickerItem SaveSelectedStatusPickerItem;
        /// <summary>
        /// Copied from the signed-in user's profile in the constructor and stays false when there
        /// is no user.
        /// </summary>
        private bool IsEnableMultiLevelScheduleApproval;
        private TimeOffRequest _requestObj;

        private ObservableCollection<PickerItem> _statusPickerItemList;
        private PickerItem _selectedStatusPickerItem;

        private bool _IsEmployee;
        private bool _IsSupervisor;
        private bool _IsSupervisorShow;

        private bool _isIOS;

        private string _MenuTitle;
        private string _ReturnErrorStr;

        /// <summary>
        /// Per-level status items; descriptions may have the form "status-caption", and the part
        /// after the first '-' becomes the level caption.
        /// </summary>
        public List<PickerItem> _PTODetailStatusPickerList;

        private bool _IsShowLevelCaption;

        /// <summary>
        /// Starts true and is only cleared by InitFMLAData.
        /// </summary>
        private bool _IsNotFMLA = true;

        #endregion Property

        #region Constructor
        /// <summary>
        /// Catches any exception from setup and reports it with the generic unexpected-error
        /// message instead of letting construction fail.
        /// </summary>
        public ManageTimeOffRequestDetailsViewModel(INavigation navigation, int pScheduleSeq)
        {
            try
            {
                CheckNetworkStatus();
                // OnPlatform takes the iOS, Android and Windows Phone values in that order, so
                // isIOS is true on iOS and Windows Phone and false on Android.
                isIOS = Device.OnPlatform<bool>(true, false, true);
                OnTapCommand = new Command(() =>
                {
                    MessagingCenter.Send(this, "Hamburger");
                });
                // Without a signed-in user, multi-level approval stays off and the picker falls
                // back to the plain Pending, Approved and Declined items.
                if (App.Context.Profile.User != null)
                {
                    IsEnableMultiLevelScheduleApproval = App.Context.Profile.User.lEnableMultiLevelScheduleApproval;
                }
                _navigation = navigation;
                _scheduleSeq = pScheduleSeq;

                // Any profile type other than Employee is treated as a supervisor;
                // IsSupervisorShow starts false either way and only turns on when the picker
                // selection moves off the saved status.
                if (App.Context.CurrentProfileType == ProfileType.Employee)
                {
                    IsEmployee = true;
                    IsSupervisor = false;
                    IsSupervisorShow = false;
                }
                else
                {
                    IsEmployee = false;
                    IsSupervisor = true;
                    IsSupervisorShow = false;
                }

                // Both commands are wired here; SaveClicked only asks for confirmation, and the
                // real save happens in SaveClickedConfirm.
                SaveAction = new Command(() => SaveClicked());
                CancelAction = new Command(() => CancelClicked());
                OnTapCommand = new Command(() =>
                {
                    MessagingCenter.Send(this, "Hamburger");
                });
            }
            catch (Exception ex)
            {
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }
        #endregion Constructor

        /// <summary>
        /// Loads the request from the server and builds the status picker; failures are reported to
        /// the user and logged rather than thrown, so callers such as LoadData always get back a
        /// completed task.
        /// </summary>
        async public Task InitData()
        {
            try
            {
                // Stops early once the page has been torn down, so no request goes out and no
                // bound property is set.
                if (_terminatePage) // To check whether the page is terminated and unloaded memory
                    return;

                isIOS = Device.OnPlatform<bool>(true, false, true);

                ObservableCollection<TimeOffRequest> tmpTimeOffRequests = new ObservableCollection<TimeOffRequest>();

                // Looks the request up by the sequence number given to the constructor.
                DataResponseList<TimeOffRequest> response = await App.Context.GetTimeOffRequestById<TimeOffRequest>(_scheduleSeq);

                if (response._errorCode == ErrorCodes.OK)
                {
                    tmpTimeOffRequests = response.DataList;
                }
                else
                {
                    // On a server error the picker is left as it was and nothing is selected.
                    DisplayError(response._errorCode);
                    return;
                }

                // Only the first returned record is used; when the list is empty RequestObj keeps
                // whatever value it already had.
                if (tmpTimeOffRequests.Count > 0)
                {
                    RequestObj = tmpTimeOffRequests[0];
                }

                // Default choices whose IDs match the plain status codes: 0 pending, 1 approved,
                // -1 declined. Statuses are later matched against these IDs.
                List<PickerItem> objstatuslist = new List<PickerItem>
                {
                    new PickerItem()
                    {
                        ID = 0,
                        Description = PortableResources.Resources.AppResources.Pending
                    },
                    new PickerItem()
                    {
                        ID = 1,
                        Description = PortableResources.Resources.AppResources.Approved
                    },
                    new PickerItem()
                    {
                        ID = -1,
                        Description = PortableResources.Resources.AppResources.Declined
                    }
                };

                // The level-aware picker is used only when multi-level approval is on and the
                // request status is not -3, -2 or -4; otherwise the default list is used and the
                // item whose ID equals the status is selected.
                if (IsEnableMultiLevelScheduleApproval)
                {
                    if ((RequestObj.iStatus != -3) && (RequestObj.iStatus != -2) && (RequestObj.iStatus != -4))
                    {
                        // Cleared first so that the caption is shown only if one of the level
                        // items below matches this request.
                        IsShowLevelCaption = false;

                        if (PTODetailStatusPickerList != null)
                        {
                            if (PTODetailStatusPickerList.Count > 0)
                            {
                                // When level items exist they replace the three defaults
                                // completely, in the order given.
                                objstatuslist.Clear();

                                int iLevel = 0;

                                foreach (var item in PTODetailStatusPickerList)
                                {
                                    // For a pending request (status 0), the caption comes from the
                                    // item whose ID equals the request's approval level. For
                                    // example, an item with ID 2 and description "X-Level 2" gives
                                    // the caption "Level 2" when iApprovalLevel is 2.
                                    if (RequestObj.iStatus == 0)
                                    {
                                        if (item.ID == RequestObj.iApprovalLevel)
                                        {
                                            if (item.Description != null)
                                            {
                                                if (item.Description.Length > 0)
                                                {
                                                    // Split breaks on every '-', so only the text
                                                    // between the first and second dash is used as the
                                                    // caption.
                                                    var tmpDescription = item.Description.Split('-').ToList();
                                                    if (tmpDescription != null)
                                                    {
                                                        if (tmpDescription.Count > 1)
                                                        {
                                                            RequestObj.cLevelCaption = tmpDescription[1];

                                                            IsShowLevelCaption = true;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else if ((RequestObj.iStatus == 1) || (RequestObj.iStatus == -1))
                                    {
                                        // For an approved (1) or declined (-1) request, any item
                                        // whose text before the first dash exactly equals the
                                        // localized Approved or Declined word supplies the
                                        // caption. Every matching item is visited, so the last
                                        // match wins.
                                        var tmpDescription = item.Description.Split('-').ToList();
                                        if (tmpDescription != null)
                                        {
                                            if (tmpDescription.Count > 1)
                                            {
                                                bool blnVerify = false;

                                                if ((RequestObj.iStatus == 1) && (tmpDescription[0].CompareTo(PortableResources.Resources.AppResources.Approved) == 0))
                                                {
                                                    blnVerify = true;
                                                }

                                                if ((RequestObj.iStatus == -1) && (tmpDescription[0].CompareTo(PortableResources.Resources.AppResources.Declined) == 0))
                                                {
                                                    blnVerify = true;
                                                }

                                                if (blnVerify)
                                                {
                                                    RequestObj.cLevelCaption = tmpDescription[1];

                                                    IsShowLevelCaption = true;
                                                }
                                            }
                                        }
                                    }

                                    iLevel++;
                                    // Every level item is added to the picker, whether or not it
                                    // matched for the caption.
                                    objstatuslist.Add(item);
                                }
                            }
                        }
                        // The picker list is rebuilt here whether or not level items were added,
                        // so it always holds either the level items or the three defaults.
                        StatusPickerItemList = new ObservableCollection<PickerItem>(objstatuslist);
                        
                        // The preselection below sets SaveSelectedStatusPickerItem before
                        // SelectedStatusPickerItem. The setter then sees equal IDs and keeps
                        // IsSupervisorShow false. Reversing the two lines would briefly compare
                        // against the stale saved item.
                        if (RequestObj != null)
                        {
                            /* Timeoffrequest request level approval */
                            if (RequestObj.iApprovalLevel >= 0)
                            {
                                // Selects the first match and stops. A pending request matches the
                                // item whose ID is its approval level. An approved or declined
                                // request matches the first item whose text before the dash is the
                                // matching localized word, or, failing that, an item with no dash
                                // whose ID is 1 or -1.
                                foreach (var item in StatusPickerItemList)
                                {
                                    if (RequestObj.iStatus == 0)
                                    {
                                        if (item.ID == RequestObj.iApprovalLevel)
                                        {
                                            SaveSelectedStatusPickerItem = item;
                                            SelectedStatusPickerItem = item;
                                            break;
                                        }
                                    }
                                    else if ((RequestObj.iStatus == 1) || (RequestObj.iStatus == -1))
                                    {
                                        var tmpDescription = item.Description.Split('-').ToList();
                                        if (tmpDescription != null)
                                        {
                                            if (tmpDescription.Count > 1)
                                            {
                                                bool blnVerify = false;

                                                if ((RequestObj.iStatus == 1) && (tmpDescription[0].CompareTo(PortableResources.Resources.AppResources.Approved) == 0))
                                                {
                                                    blnVerify = true;
                                                }

                                                if ((RequestObj.iStatus == -1) && (tmpDescription[0].CompareTo(PortableResources.Resources.AppResources.Declined) == 0))
                                                {
                                                    blnVerify = true;
                                                }

                                                if (blnVerify)
                                                {
                                                    SaveSelectedStatusPickerItem = item;
                                                    SelectedStatusPickerItem = item;
                                                    break;
                                                }
                                            }
                                            else
                                            {
                                                if ((item.ID == 1) || (item.ID == -1))
                                                {
                                                    SaveSelectedStatusPickerItem = item;
                                                    SelectedStatusPickerItem = item;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // A negative approval level means plain approval, so the item is
                                // found by ID equal to status. SingleOrDefault leaves the
                                // selection null when no ID matches and throws if two items share
                                // the ID; that exception is caught below.
                                SaveSelectedStatusPickerItem = _statusPickerItemList.SingleOrDefault(x => x.ID == RequestObj.iStatus);
                                SelectedStatusPickerItem = _statusPickerItemList.SingleOrDefault(x => x.ID == RequestObj.iStatus);
                            }
                        }
                    }
                    else
                    {
                        // Status -3, -2 or -4 skips level handling. With the default list those
                        // statuses match no ID, so nothing is selected and IsSupervisorShow stays
                        // false.
                        StatusPickerItemList = new ObservableCollection<PickerItem>(objstatuslist);
                        SaveSelectedStatusPickerItem = _statusPickerItemList.SingleOrDefault(x => x.ID == RequestObj.iStatus);
                        SelectedStatusPickerItem = _statusPickerItemList.SingleOrDefault(x => x.ID == RequestObj.iStatus);
                    }
                }
                else
                {
                    // Single-level mode: the three default items and a selection by exact status
                    // ID, e.g. status -1 selects Declined.
                    StatusPickerItemList = new ObservableCollection<PickerItem>(objstatuslist);
                    SaveSelectedStatusPickerItem = _statusPickerItemList.SingleOrDefault(x => x.ID == RequestObj.iStatus);
                    SelectedStatusPickerItem = _statusPickerItemList.SingleOrDefault(x => x.ID == RequestObj.iStatus);
                }
            }
            catch (Exception ex)
            {
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Bound flag that InitFMLAData turns off so the view can tell that an already-loaded
        /// request is shown.
        /// </summary>
        public bool IsNotFMLA
        {
            get
            {
                return _IsNotFMLA;
            }
            set
            {
                _IsNotFMLA = value;
                OnPropertyChanged("IsNotFMLA");
            }
        }

        /// <summary>
        /// Same picker-building logic as InitData, but it uses the request passed in instead of
        /// fetching one, so _scheduleSeq is not used while loading.
        /// </summary>
        async public Task InitFMLAData(TimeOffRequest TimeOffRequestItem)
        {
            try
            {
                if (_terminatePage) // To check whether the page is terminated and unloaded memory
                    return;

                isIOS = Device.OnPlatform<bool>(true, false, true);

                // Set before anything else, so it stays off even if picker building later fails
                // and is caught.
                IsNotFMLA = false;
                // The passed object itself becomes RequestObj, so the caption written below lands
                // on the caller's instance.
                RequestObj = TimeOffRequestItem;

                List<PickerItem> objstatuslist = new List<PickerItem>
                {
                    new PickerItem()
                    {
                        ID = 0,
                        Description = PortableResources.Resources.AppResources.Pending
                    },
                    new PickerItem()
                    {
                        ID = 1,
                        Description = PortableResources.Resources.AppResources.Approved
                    },
                    new PickerItem()
                    {
                        ID = -1,
                        Description = PortableResources.Resources.AppResources.Declined
                    }
                };

                // From here the steps match InitData exactly; a change to the status rules must be
                // made in both methods to keep the two screens the same.
                if (IsEnableMultiLevelScheduleApproval)
                {
                    if ((RequestObj.iStatus != -3) && (RequestObj.iStatus != -2) && (RequestObj.iStatus != -4))
                    {
                        IsShowLevelCaption = false;

                        if (PTODetailStatusPickerList != null)
                        {
                            if (PTODetailStatusPickerList.Count > 0)
                            {
                                // Level items replace the three defaults here as well, and each
                                // one is checked for the request's caption.
                                objstatuslist.Clear();

                                int iLevel = 0;

                                foreach(var item in PTODetailStatusPickerList)
                                {
                                    if (RequestObj.iStatus == 0)
                                    {
                                        if (item.ID == RequestObj.iApprovalLevel)
                                        {
                                            if (item.Description != null)
                                            {
                                                if (item.Description.Length > 0)
                                                {
                                                    var tmpDescription = item.Description.Split('-').ToList();
                                                    if (tmpDescription != null)
                                                    {
                                                        if (tmpDescription.Count > 1)
                                                        {
                                                            RequestObj.cLevelCaption = tmpDescription[1];

                                                            IsShowLevelCaption = true;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else if((RequestObj.iStatus == 1) || (RequestObj.iStatus == -1))
                                    {
                                        var tmpDescription = item.Description.Split('-').ToList();
                                        if (tmpDescription != null)
                                        {
                                            if (tmpDescription.Count > 1)
                                            {
                                                bool blnVerify = false;

                                                if ((RequestObj.iStatus == 1) && (tmpDescription[0].CompareTo(PortableResources.Resources.AppResources.Approved) == 0))
                                                {
                                                    blnVerify = true;
                                                }

                                                if ((RequestObj.iStatus == -1) && (tmpDescription[0].CompareTo(PortableResources.Resources.AppResources.Declined) == 0))
                                                {
                                                    blnVerify = true;
                                                }

                                                if (blnVerify)
                                                {
                                                    RequestObj.cLevelCaption = tmpDescription[1];

                                                    IsShowLevelCaption = true;
                                                }
                                            }
                                        }
                                    }

                                    iLevel++;
                                    objstatuslist.Add(item);
                                }
                            }
                        }
                        // Rebuilt here as well, holding either the level items or the three
                        // defaults.
                        StatusPickerItemList = new ObservableCollection<PickerItem>(objstatuslist);
                        
                        if (RequestObj != null)
                        {
                            /* Timeoffrequest request level approval */
                            if (RequestObj.iApprovalLevel >= 0)
                            {
                                // Stops at the first match: by approval level for pending
                                // requests, by the localized word or by an undashed ID of 1 or -1
                                // for decided ones.
                                foreach (var item in StatusPickerItemList)
                                {
                                    if (RequestObj.iStatus == 0)
                                    {
                                        if (item.ID == RequestObj.iApprovalLevel)
                                        {
                                            SaveSelectedStatusPickerItem = item;
                                            SelectedStatusPickerItem = item;
                                            break;
                                        }
                                    }
                                    else if ((RequestObj.iStatus == 1) || (RequestObj.iStatus == -1))
                                    {
                                        var tmpDescription = item.Description.Split('-').ToList();
                                        if (tmpDescription != null)
                                        {
                                            if (tmpDescription.Count > 1)
                                            {
                                                bool blnVerify = false;

                                                if ((RequestObj.iStatus == 1) && (tmpDescription[0].CompareTo(PortableResources.Resources.AppResources.Approved) == 0))
                                                {
                                                    blnVerify = true;
                                                }

                                                if ((RequestObj.iStatus == -1) && (tmpDescription[0].CompareTo(PortableResources.Resources.AppResources.Declined) == 0))
                                                {
                                                    blnVerify = true;
                                                }

                                                if (blnVerify)
                                                {
                                                    SaveSelectedStatusPickerItem = item;
                                                    SelectedStatusPickerItem = item;
                                                    break;
                                                }
                                            }
                                            else
                                            {
                                                if ((item.ID == 1) || (item.ID == -1))
                                                {
                                                    SaveSelectedStatusPickerItem = item;
                                                    SelectedStatusPickerItem = item;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // A negative approval level falls back to an exact ID match
                                // against the request's status.
                                SaveSelectedStatusPickerItem = _statusPickerItemList.SingleOrDefault(x => x.ID == RequestObj.iStatus);
                                SelectedStatusPickerItem = _statusPickerItemList.SingleOrDefault(x => x.ID == RequestObj.iStatus);
                            }
                        }
                    }
                    else
                    {
                        StatusPickerItemList = new ObservableCollection<PickerItem>(objstatuslist);
                        SaveSelectedStatusPickerItem = _statusPickerItemList.SingleOrDefault(x => x.ID == RequestObj.iStatus);
                        SelectedStatusPickerItem = _statusPickerItemList.SingleOrDefault(x => x.ID == RequestObj.iStatus);
                    }
                }
                else
                {
                    // Single-level mode gets the default items, and the item is selected by status
                    // ID.
                    StatusPickerItemList = new ObservableCollection<PickerItem>(objstatuslist);
                    SaveSelectedStatusPickerItem = _statusPickerItemList.SingleOrDefault(x => x.ID == RequestObj.iStatus);
                    SelectedStatusPickerItem = _statusPickerItemList.SingleOrDefault(x => x.ID == RequestObj.iStatus);
                }
            }
            catch (Exception ex)
            {
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        #region Get Data
        /// <summary>
        /// Async void so the view can call it without awaiting; IsBusy is reset afterwards because
        /// InitData catches its own exceptions.
        /// </summary>
        public async void LoadData()
        {
            IsBusy = true;
            await InitData();
            IsBusy = false;
        }

        /// <summary>
        /// Same busy handling as LoadData, around InitFMLAData for a request the caller already
        /// has.
        /// </summary>
        public async void LoadFMLAData(TimeOffRequest TimeOffRequestItem)
        {
            IsBusy = true;
            await InitFMLAData(TimeOffRequestItem);
            IsBusy = false;
        }
        #endregion Get Data

        #region Property
        /// <summary>
        /// Request being shown; the load methods may write its cLevelCaption, and
        /// SaveClickedConfirm reads its cSupervisorComment and iApprovalLevel.
        /// </summary>
        public TimeOffRequest RequestObj
        {
            get
            {
                return _requestObj;
            }
            set
            {
                _requestObj = value;
                OnPropertyChanged("RequestObj");
            }

        }

        /// <summary>
        /// Replaced as a whole on each load, never changed in place, so the view rebinds through
        /// the property change.
        /// </summary>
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

        /// <summary>
        /// Besides storing the value, the setter decides whether the supervisor controls are shown.
        /// </summary>
        public PickerItem SelectedStatusPickerItem
        {
            get
            {
                return _selectedStatusPickerItem;
            }
            set
            {
                _selectedStatusPickerItem = value;
                // IsSupervisorShow is true only when both the saved and the new item exist and
                // their IDs differ. For example, saved 0 and picked 1 gives true, while picking 0
                // again or clearing the selection gives false.
                if ((SaveSelectedStatusPickerItem != null) && (SelectedStatusPickerItem != null))
                {
                    if (SaveSelectedStatusPickerItem.ID != SelectedStatusPickerItem.ID)
                    {
                        IsSupervisorShow = true;
                    }
                    else
                    {
                        IsSupervisorShow = false;
                    }
                }
                else
                {
                    IsSupervisorShow = false;
                }

                OnPropertyChanged("SelectedStatusPickerItem");
            }
        }


        /// <summary>
        /// Set once in the constructor from the profile type; it is always the opposite of
        /// IsSupervisor.
        /// </summary>
        public bool IsEmployee
        {
            get
            {
                return _IsEmployee;
            }
            set
            {
                _IsEmployee = value;
                OnPropertyChanged("IsEmployee");
            }
        }

        public bool IsSupervisor
        {
            get
            {
                return _IsSupervisor;
            }
            set
            {
                _IsSupervisor = value;
                OnPropertyChanged("IsSupervisor");
            }
        }

        /// <summary>
        /// Changed only by the SelectedStatusPickerItem setter after construction.
        /// </summary>
        public bool IsSupervisorShow
        {
            get
            {
                return _IsSupervisorShow;
            }
            set
            {
                _IsSupervisorShow = value;
                OnPropertyChanged("IsSupervisorShow");
            }
        }
        #endregion Property

        #region Separator
        #region ICommand
        public ICommand SaveAction { protected set; get; }

        public ICommand CancelAction { protected set; get; }

        /// <summary>
        /// Refreshed on every load as well as in the constructor.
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

        /// <summary>
        /// Localized error text from CheckErrorMsg, set just before "UpdateReturnError" is sent so
        /// subscribers can read it.
        /// </summary>
        public string ReturnErrorStr
        {
            get
            {
                return _ReturnErrorStr;
            }
            set
            {
                _ReturnErrorStr = value;
                OnPropertyChanged("ReturnErrorStr");
            }
        }

        public ICommand OnTapCommand { protected set; get; }

        /// <summary>
        /// Provided by the caller before loading; null or empty keeps the three default statuses.
        /// </summary>
        public List<PickerItem> PTODetailStatusPickerList
        {
            get { return _PTODetailStatusPickerList; }
            set { _PTODetailStatusPickerList = value; OnPropertyChanged("PTODetailStatusPickerList"); }
        }

        /// <summary>
        /// True only when a level item matched the request during the last load.
        /// </summary>
        public bool IsShowLevelCaption
        {
            get
            {
                return _IsShowLevelCaption;
            }
            set
            {
                _IsShowLevelCaption = value;
                OnPropertyChanged("IsShowLevelCaption");
            }
        }
        #endregion ICommand

        /// <summary>
        /// Does not save. It sends "ConfirmApprove", "ConfirmDecline" or otherwise
        /// "ConfirmPending", each carrying 1, based on the status from GetSelectedStatusId. A
        /// selection that maps to neither approved nor declined counts as pending.
        /// </summary>
        private async void SaveClicked()
        {
            if (SelectedStatusPickerItem == null)
                return;

            // Level items carry level numbers as IDs, so the status is read from the description
            // when one is present.
            int iSelectedStatus = GetSelectedStatusId();

            if (iSelectedStatus == (int)PTORequestStatus.Approved)
            {
                 MessagingCenter.Send(this, "ConfirmApprove", 1);
            }
            else if (iSelectedStatus == (int)PTORequestStatus.Declined)
            {
                 MessagingCenter.Send(this, "ConfirmDecline", 1);
            }
            else
            {
                 MessagingCenter.Send(this, "ConfirmPending", 1);
            }
            return;
        }

        /// <summary>
        /// A description with a dash is read by its text before the first dash. Approved is checked
        /// first, then Declined, then Pending, and a substring match is enough. A description with
        /// no dash, or one that matches no word, falls back to the item's ID. A null description
        /// counts as empty and so uses the ID.
        /// </summary>
        private int GetSelectedStatusId()
        {
            string[] tmpDescription = (SelectedStatusPickerItem.Description ?? "").Split('-');
            if (tmpDescription.Length > 1)
            {
                if (tmpDescription[0].IndexOf(PortableResources.Resources.AppResources.Approved) >= 0)
                    return (int)PTORequestStatus.Approved;
                if (tmpDescription[0].IndexOf(PortableResources.Resources.AppResources.Declined) >= 0)
                    return (int)PTORequestStatus.Declined;
                if (tmpDescription[0].IndexOf(PortableResources.Resources.AppResources.Pending) >= 0)
                    return (int)PTORequestStatus.Pending;
            }
            // Also reached when a dashed description's first part contains none of the three
            // words, so a level ID can come back as the status.
            return SelectedStatusPickerItem.ID;
        }
        
        /// <summary>
        /// Posts the chosen status and then reports the result with one of three messages, or with
        /// an error dialog if the request is closed. IsBusy is cleared on every path except the
        /// early return for a null selection, which never sets it.
        /// </summary>
        public async void SaveClickedConfirm()
        {
            try
            {
                if (SelectedStatusPickerItem == null)
                    return;

                IsBusy = true;

                int status = 0;
                int iStatus = 0;

                int iApprovalLevel = 0;
                string ErrorMsg = "";

                // Default for items with no dash: the item's ID is the status and the approval
                // level stays 0.
                iStatus = SelectedStatusPickerItem.ID;
                
                if (SelectedStatusPickerItem != null)
                {
                    // For a level item the approval level is the absolute value of its ID and the
                    // status comes from the description. For example, ID -2 with a Declined prefix
                    // sends level 2 with the declined status. A null description throws here and
                    // ends in the generic error.
                    if (SelectedStatusPickerItem.Description.IndexOf("-") >= 0)
                    {
                        var tmpDescription = SelectedStatusPickerItem.Description.Split('-').ToList();
                        if (tmpDescription != null)
                        {
                            if (tmpDescription.Count > 1)
                            {
                                iApprovalLevel = Math.Abs(SelectedStatusPickerItem.ID);
                                iStatus = GetSelectedStatusId();
                            }
                        }
                    }
                    else if ((SelectedStatusPickerItem.ID == ((int)PTORequestStatus.Approved)) || (SelectedStatusPickerItem.ID == ((int)PTORequestStatus.Declined)))
                    {
                        // A plain approve or decline keeps the request's own approval level; a
                        // negative level, or no loaded request, sends 0 for normal approval.
                        if (RequestObj != null)
                        {
                            /* Timeoffrequest request level approval */
                            if (RequestObj.iApprovalLevel >= 0) 
                            {
                                iApprovalLevel = RequestObj.iApprovalLevel;
                            }
                            else
                            {
                                /* Normal approval */
                                iApprovalLevel = 0;
                            }
                        }
                        else
                        {
                            /* Normal approval */
                            iApprovalLevel = 0;
                        }
                    }
                }

                // The final false argument and the network flag go through unchanged; the
                // supervisor comment is taken from RequestObj as the view left it.
                DataResponseList<PostResponseObject> TimeOffrequestsResult = await App.Context.SaveTimeOffRequest(_scheduleSeq.ToString(),
                    CheckNetworkConnection(), iStatus, RequestObj != null ? RequestObj.cSupervisorComment : null, iApprovalLevel, false);
                
                #region Check for Error
                // status ends up as the number of result rows reporting success. A reply that is
                // OK but has no successful rows counts as 0 and ends in "UpdateError".
                if (TimeOffrequestsResult._errorCode == ErrorCodes.OK)
                {
                    if (TimeOffrequestsResult.DataList != null)
                    {
                        var listsuccess = TimeOffrequestsResult.DataList.Where(x => x.Success == true).ToList();
                        if (listsuccess != null)
                        {
                            status = listsuccess.Count;
                        }
                        else
                        {
                            status = 0;
                        }
                    }
                    else
                    {
                        status = 0;
                    }
                }
                else if (TimeOffrequestsResult._errorCode == ErrorCodes.C_TimeOffRequestClosed)
                {
                    // A closed request gets its own error dialog, and status -1 skips every
                    // message below, so the screen stays open with no further notice.
                    DisplayError(TimeOffrequestsResult._errorCode);

                    status = -1;
                }
                else
                {
                    // Any other error keeps status at 0 and passes the server text on to the
                    // translation below.
                    ErrorMsg = TimeOffrequestsResult._errorDescription;
                }
                #endregion Check for Error

                #region Response to value update
                if (status > 0)
                {
                    // The screen is closed before the success message is sent.
                    CloseScreen();
                    MessagingCenter.Send(this, "UpdateSuccess");
                }
                else if( status == 0)
                {
					// Server errors that CheckErrorMsg recognises go out as localized text in
					// ReturnErrorStr with "UpdateReturnError"; anything else, including an empty
					// message, gives the generic "UpdateError".
					if ((ErrorMsg != "") && (CheckErrorMsg(ErrorMsg) != ""))
					{
						ReturnErrorStr = CheckErrorMsg(ErrorMsg);
						MessagingCenter.Send(this, "UpdateReturnError");
					}
					else 
					{
						MessagingCenter.Send(this, "UpdateError");
					}
                }
                #endregion Response to value update
                // Only reached when no exception occurred; the catch block clears IsBusy itself.
                IsBusy = false;
            }
            catch (Exception ex)
            {
                IsBusy = false;
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

		/// <summary>
		/// Maps a server error message to localized text by walking two parallel ';'-separated
		/// lists and returning the replacement at the index of the first English phrase the message
		/// contains, or an empty string when none match.
		/// </summary>
		private string CheckErrorMsg(string ErrorMsg)
		{
			// Order matters: index 1 is the increment message, which takes a number, and index 3
			// is the closed-timesheet message, which carries details after its colon.
			string lsCheckErrString = "Hours requested exceed Maximum usage hours;Hours must be in increment of;Request Hours exceed available hours;The requests cannot be approved because the timesheets have already been closed:";
			// The fourth replacement is RequestErrMsg4, a space, then the server message with the
			// closed-timesheet phrase removed, so any details the server appended follow the
			// localized text. The indexes only line up while none of the four resource texts
			// contains a ';'.
			string lsCheckErrString_Replace = PortableResources.Resources.AppResources.RequestErrMsg1 + ";" + PortableResources.Resources.AppResources.RequestErrMsg2 + ";" + PortableResources.Resources.AppResources.RequestErrMsg3 + ";" + PortableResources.Resources.AppResources.RequestErrMsg4 + " " + ErrorMsg.Replace("The requests cannot be approved because the timesheets have already been closed:", "");

            string[] lsCheckErrString_Array = lsCheckErrString.Split(';');
            string[] lsCheckErrString_Replace_Array = lsCheckErrString_Replace.Split(';');

            int iCounter = 0;
            foreach (string strCheck in lsCheckErrString_Array)
			{
				if (ErrorMsg.Contains(strCheck))
				{
					// The increment message keeps the server's value. For "Hours must be in
					// increment of 0.25", removing the phrase and trimming leaves "0.25", which
					// fills {0} in RequestErrMsg2.
					if (iCounter == 1)
					{
                        string strDecimalData = "0";
                        strDecimalData = ErrorMsg.Replace(strCheck, "").Trim();

                        return string.Format(lsCheckErrString_Replace_Array[iCounter], strDecimalData);
					}
					else
					{
						// Other matches return the localized text as it is; for index 3 that text
						// already includes the server's trailing details.
						return lsCheckErrString_Replace_Array[iCounter];
					}
				}
				iCounter++;
			}

			// An empty result tells SaveClickedConfirm to fall back to the generic update error.
			return "";

		}

        /// <summary>
        /// Closes without saving; any picker change is dropped.
        /// </summary>
        private void CancelClicked()
        {
            CloseScreen();
        }
        #endregion 
    }
}
