/*
 * Drives a database management page on the clock. It lists what can be uploaded and downloaded and
 * runs the chosen item against the server through App.Context. While a transfer runs, the idle
 * timer is stopped and the DLView or UPView flag is set, then the timer is restarted and the flag
 * cleared. A subscription to App.Context.PropertyChange copies each data sync status into
 * StatusText and starts a 10-second timer that clears it. CloseCurrentScreen removes that
 * subscription and stops the timers, and it runs either from BackTap or when the idle timer fires.
 */
using CommonUI;
using CommonUI.ViewModels;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.Base.EmployeTimeModel;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using System.Threading.Tasks;
using System.Windows.Input;
using PortableResources.Resources;
using Xamarin.Forms;
using FenteRio.Data;
using System.Threading;
using FenteRio.Data.Models.Base.ClockModel;
using FenteRio.DataAccess;


namespace TalvaFen.ViewModels
{
    public class UpDnDataViewModel:BaseViewModel
    { 
        int _IEMPSEQ;
        string _CEMPID;

        /// <summary>
        /// Closes the page after a time without input; EnableTimer always replaces it with a new
        /// instance.
        /// </summary>
        private Timer_PageDisplay PageDisplayTimer = null;
        /// <summary>
        /// A periodic timer whose tick sets DLView to false; DisableTimer also disposes it.
        /// </summary>
        private Timer DL_Timer = null;
        /// <summary>
        /// The upload counterpart of DL_Timer, clearing UPView on each tick.
        /// </summary>
        private Timer UP_Timer = null;
        /// <summary>
        /// Clears StatusText 10 seconds after the last status change; CloseCurrentScreen disposes
        /// it.
        /// </summary>
        private Timer ClearStatusTextTimer = null;

        #region Command Properties

        public ICommand BackTap { get; set; }

        /// <summary>
        /// Makes BackTap close the page only once, however often it is tapped.
        /// </summary>
        private bool isBackTapClicked = false;

        #endregion

        #region Private variables

        private ObservableCollection<UploadItem> _UploadItemsLists;

        private ObservableCollection<DownloadItem> _DownloadItemsLists;

        private UploadItem _SelectedUploadList;

        private DownloadItem _SelectedDownloadList;

        private bool _DLView;

        private bool _UPView;

        private int _IsDLProcess;

        private int _IsULProcess;

        private String _StatusText = "";

        #endregion

        #region Public classes

        /// <summary>
        /// One row of the upload list; ItemID is the value passed to UploadToServer.
        /// </summary>
        public class UploadItem
        {
            public UploadData ItemID { get; set; }

            public string DisplayItemName { get; set; }

            // Icon image source.
            public ImageSource DisplayItemImage { get; set; }
        }

        /// <summary>
        /// One row of the download list; ItemID is the value passed to DownloadFromServer.
        /// </summary>
        public class DownloadItem
        {
            public DownloadData ItemID { get; set; }

            public string DisplayItemName { get; set; }

            // Icon image source.
            public ImageSource DisplayItemImage { get; set; }
        }

        #endregion

        /// <summary>
        /// Any failure here is posted and shown; the subscription at the end is then skipped if an
        /// earlier line threw.
        /// </summary>
        public UpDnDataViewModel(INavigation navigation, int pIEMPSEQ, String pCEMPID, PayPeriod pSelectedPeriod)
        {
            try
            {
                CheckNetworkStatus();
                this._navigation = navigation;
                _IEMPSEQ = pIEMPSEQ;
                _CEMPID = pCEMPID;


                BackTap = new Command(() =>
                {
                    if (isBackTapClicked == false)
                    {
                        isBackTapClicked = true;
                        CloseCurrentScreen();
                    }
                });
                // The handler stays attached until CloseCurrentScreen removes it.
                App.Context.PropertyChange += Context_PropertyChange;
            }
            catch (Exception e)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(e);
            }
        }

        public async Task InitData()
        {
            try
            {
                // New collections on each call mean repeated loads do not duplicate rows, since
                // the Add methods below only append.
                UploadItemsLists = new ObservableCollection<UploadItem>();
                DownloadItemsLists = new ObservableCollection<DownloadItem>();
                AddUploadList();
                AddDownloadList();

                IsDLProcess = 0;
                IsULProcess = 0;
            }
            catch (Exception e)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(e);
            }
        }
        /// <summary>
        /// Appends eleven entries, with All first. The collection must exist before this is called,
        /// which InitData ensures.
        /// </summary>
        public void AddDownloadList()
        {
            DownloadItemsLists.Add(new DownloadItem() { ItemID = DownloadData.All, DisplayItemName = AppResources.AllData, DisplayItemImage = ImageSource.FromFile("Swipe_and_Go.png") });
            DownloadItemsLists.Add(new DownloadItem() { ItemID = DownloadData.Profile, DisplayItemName = AppResources.Profile, DisplayItemImage = ImageSource.FromFile("Swipe_and_Go.png") });
            DownloadItemsLists.Add(new DownloadItem() { ItemID = DownloadData.FunctionKey, DisplayItemName = AppResources.FunctionKey, DisplayItemImage = ImageSource.FromFile("Swipe_and_Go.png") });
            DownloadItemsLists.Add(new DownloadItem() { ItemID = DownloadData.Group, DisplayItemName = AppResources.Group, DisplayItemImage = ImageSource.FromFile("Transfer.png") });
            DownloadItemsLists.Add(new DownloadItem() { ItemID = DownloadData.GroupValue, DisplayItemName = AppResources.GroupValue, DisplayItemImage = ImageSource.FromFile("Input_Hours.png") });
            DownloadItemsLists.Add(new DownloadItem() { ItemID = DownloadData.GLockout, DisplayItemName = AppResources.GlobalLockout, DisplayItemImage = ImageSource.FromFile("Input_Hours.png") });
            DownloadItemsLists.Add(new DownloadItem() { ItemID = DownloadData.Lockout, DisplayItemName = AppResources.EmployeeLockOut, DisplayItemImage = ImageSource.FromFile("View_Online_Schedule.png") });
            DownloadItemsLists.Add(new DownloadItem() { ItemID = DownloadData.Employee, DisplayItemName = AppResources.Employee, DisplayItemImage = ImageSource.FromFile("View_Online_Schedule.png") });
            DownloadItemsLists.Add(new DownloadItem() { ItemID = DownloadData.PayPolicy, DisplayItemName = AppResources.PayPolicy, DisplayItemImage = ImageSource.FromFile("View_Online_Schedule.png") });
            DownloadItemsLists.Add(new DownloadItem() { ItemID = DownloadData.Schedule, DisplayItemName = AppResources.Schedule, DisplayItemImage = ImageSource.FromFile("View_Online_Schedule.png") });
            DownloadItemsLists.Add(new DownloadItem() { ItemID = DownloadData.EmployeeImage, DisplayItemName = AppResources.EmployeeImage, DisplayItemImage = ImageSource.FromFile("View_Online_Schedule.png") });
        }
        /// <summary>
        /// Appends one entry, for the punches.
        /// </summary>
        public void AddUploadList()
        {
            UploadItemsLists.Add(new UploadItem() { ItemID = UploadData.Upload_Punches, DisplayItemName = AppResources.Upload_Punches, DisplayItemImage = ImageSource.FromFile("Swipe_and_Go.png") });
        }

        /// <summary>
        /// This method is async void; InitData catches its own errors, so IsBusy is always reset.
        /// </summary>
        public async void LoadData()
        {
            IsBusy = true;
            await InitData();
            IsBusy = false;
        }

        #region Public Proeprties
        public ObservableCollection<UploadItem> UploadItemsLists
        {
            get
            {
                return _UploadItemsLists;
            }
            set
            {
                _UploadItemsLists = value;
                OnPropertyChanged("UploadItemsLists");
            }
        }

        public ObservableCollection<DownloadItem> DownloadItemsLists
        {
            get
            {
                return _DownloadItemsLists;
            }
            set
            {
                _DownloadItemsLists = value;
                OnPropertyChanged("DownloadItemsLists");
            }
        }

        public UploadItem SelectedUploadList
        {
            get
            {
                return _SelectedUploadList;
            }
            set
            {
                try
                {
                    // A non-null pick is logged through SaveText and then uploaded. A null pick
                    // only restarts the idle timer.
                    if (value != null)
                    {
                        _SelectedUploadList = value;
                        FenteRio.DataAccess.Tools.SaveText("Admin console event - Upload " + _SelectedUploadList.DisplayItemName + " clicked in Database Management");
                        Uploading(_SelectedUploadList.ItemID);
                    }
                    else
                        EnableTimer();
                }
                catch (Exception e)
                {
                    DisplayError(AppResources.UnexpectedErrorMsg);
                    PostError(e);
                }
            }
        }

        public DownloadItem SelectedDownloadList
        {
            get
            {
                return _SelectedDownloadList;
            }
            set
            {
                try
                {
                    // The pick is logged and downloaded. A null pick does nothing here, unlike the
                    // upload list.
                    if (value != null)
                    {
                        _SelectedDownloadList = value;
                        FenteRio.DataAccess.Tools.SaveText("Admin console event - Download " + _SelectedDownloadList.DisplayItemName + " clicked in Database Management");
                        Downloading(_SelectedDownloadList.ItemID);
                    }
                }
                catch (Exception e)
                {
                    DisplayError(AppResources.UnexpectedErrorMsg);
                    PostError(e);
                }
            }
        }

        public bool DLView
        {
            get
            {
                return _DLView;
            }
            set
            {
                _DLView = value;
                OnPropertyChanged("DLView");
            }
        }

        public bool UPView
        {
            get
            {
                return _UPView;
            }
            set
            {
                _UPView = value;
                OnPropertyChanged("UPView");
            }
        }

        public string StatusText
        {
            get
            {
                return _StatusText;
            }
            set
            {
                _StatusText = value;
                OnPropertyChanged("StatusText");
            }
        }

        public int IsDLProcess
        {
            get
            {
                return _IsDLProcess;
            }
            set
            {
                _IsDLProcess = value;
                OnPropertyChanged("IsDLProcess");
            }
        }

        public int IsULProcess
        {
            get
            {
                return _IsULProcess;
            }
            set
            {
                _IsULProcess = value;
                OnPropertyChanged("IsULProcess");
            }
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// The status subscription and its timer are stopped before the await, so a status change
        /// that arrives while the page closes no longer writes StatusText. The page timer is
        /// stopped after the close.
        /// </summary>
        public async void CloseCurrentScreen()
        {
            try
            {
                if ( this != null)
                {
                    // Removing the handler also lets App.Context drop its reference to this view
                    // model.
                    App.Context.PropertyChange -= Context_PropertyChange;
                    if (ClearStatusTextTimer != null)
                    {
                        ClearStatusTextTimer.Dispose();
                        ClearStatusTextTimer = null;
                    }
                    await CloseScreen4Clock();
                    if (PageDisplayTimer != null)
                        PageDisplayTimer.StopTiming();
                }
            }
            catch (Exception e)
            {
                PostError(e);
            }
        }
        #endregion
        public void EnableTimer()
        {
            try
            {
                // Both branches create a new timer. An existing one is first stopped through
                // DisableTimer, which also disposes DL_Timer and UP_Timer.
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
                // The interval scales with ClockProfile.iKeyPressTimeout. A null ClockProfile
                // throws here; the error is posted and Timing is never called.
                PageDisplayTimer.IntervalInMilliSeconds = 6000 * App.Context.ClockProfile.iKeyPressTimeout;
                // The timer starts after half a second, and OnTick is its callback.
                PageDisplayTimer.DelayStartInMilliSeconds = 500;
                PageDisplayTimer.Timing(OnTick, null);
            }
            catch (Exception e)
            {
                PostError(e);
            }
        }

        public void DisableTimer()
        {

            //Changes due to DL and UP screens remaining showing once moved to the advance setting option
            if (DL_Timer !=null)
            {
                DL_Timer.Dispose();
                DL_Timer = null;
            }
            if(UP_Timer != null)
            {
                UP_Timer.Dispose();
                UP_Timer = null;
            }
            try
            {
                if (PageDisplayTimer != null)
                {
                    // Disabling, stopping and disposing happen before the field is cleared, so the
                    // next EnableTimer starts with no timer.
                    PageDisplayTimer.TimerEnabled = false;
                    PageDisplayTimer.StopTiming();
                    PageDisplayTimer.Dispose();
                    if (PageDisplayTimer != null)
                    {
                        PageDisplayTimer = null;
                    }
                }
            }
            catch (Exception e)
            {
                PostError(e);
            }

        }

        /// <summary>
        /// Any call closes the page, and errors are shown and posted. The bool result is not used
        /// by OnTick.
        /// </summary>
        private bool OnPunchTimerTick()
        {
            try
            {
                CloseCurrentScreen();
            }
            catch (Exception e)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(e);
            }
            return false;
        }
        /// <summary>
        /// The callback handed to PageDisplayTimer.Timing; when it runs, the page closes.
        /// </summary>
        private void OnTick(object args)
        {
            try
            {
                OnPunchTimerTick();

            }
            catch (Exception e)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(e);
            }
        }

        /// <summary>
        /// Both branches leave a new timer that first fires after 5000 ms and then every 5000 ms,
        /// setting DLView to false each time.
        /// </summary>
        public void EnableDLTimer()
        {
            if (DL_Timer != null)
            {
                DL_Timer.Dispose();
                DL_Timer = null;
                //Clearing the binding of Download in progress image
                DL_Timer = new Timer(OnDLTick, null, 5000, 5000);
            }
            else
            {
                DL_Timer = new Timer(OnDLTick, null, 5000, 5000);
            }
        }

        public void DisableDLTimer()
        {
            if (DL_Timer != null)
            {
                DL_Timer.Dispose();
                DL_Timer = null;
            }
        }
        /// <summary>
        /// Runs on a thread-pool thread, as do all System.Threading.Timer callbacks, so the DLView
        /// change is raised from there.
        /// </summary>
        private void OnDLTick(object args)
        {
            try
            {
                DLView = false;
            }
            catch (Exception e)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(e);
            }
        }

        /// <summary>
        /// The idle timer is stopped for the whole transfer so the page cannot close in the middle
        /// of a download. A failure is posted but not shown, and the timer and flag are restored in
        /// either case.
        /// </summary>
        public async void Downloading(DownloadData DownLoadName)
        {
            DLView = true;
            DisableTimer();
            try
            {
                await App.Context.DownloadFromServer(DownLoadName);
            }
            catch (Exception e)
            {
                PostError(e);
            }
            EnableTimer();
            DLView = false;

        }

        /// <summary>
        /// This matches EnableDLTimer: a 5000 ms delay and period, with each tick setting UPView to
        /// false.
        /// </summary>
        public void EnableUPTimer()
        {
            if (UP_Timer != null)
            {
                UP_Timer.Dispose();
                UP_Timer = null;
                //Clearing the binding of Upload in progress image
                UP_Timer = new Timer(OnUPTick, null, 5000, 5000);
            }
            else
            {
                UP_Timer = new Timer(OnUPTick, null, 5000, 5000);
            }
        }

        public void DisableUPTimer()
        {
            if (UP_Timer != null)
            {
                UP_Timer.Dispose();
                UP_Timer = null;
            }
        }
        private void OnUPTick(object args)
        {
            try
            {
                UPView = false;
            }
            catch (Exception e)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(e);
            }
        }
        /// <summary>
        /// This follows Downloading: the timer is stopped while UploadToServer runs, and it is
        /// restarted and UPView cleared whether or not the upload fails.
        /// </summary>
        public async void Uploading(UploadData UploadDataName)
        {
            UPView = true;
            DisableTimer();
            try
            {
                await App.Context.UploadToServer(UploadDataName);
            }
            catch (Exception e)
            {
                PostError(e);
            }
            EnableTimer();
            UPView = false;
        }

        private void Context_PropertyChange(object o, EventArgs e)
        {
            try
            {
                // Only the DataSyncStatusChange notification is handled; the sender carries the
                // property's name.
                if (Convert.ToString(o) == "DataSyncStatusChange")
                {
                    StatusText = App.Context.DataSyncStatusChange;
                    // Each new status restarts the 10-second wait, so the text stays visible for
                    // 10 seconds after the last change.
                    StatusTextCleaner();
                }
            }
            catch (Exception e1)
            {
                PostError(e1);
            }
        }

        private void StatusTextCleaner()
        {
            try
            {
                // Used as both the delay and the period, so the clear also repeats every 10
                // seconds until the timer is disposed.
                int AutoCleanerTime = 10000;
                if (ClearStatusTextTimer != null)
                {
                    ClearStatusTextTimer.Dispose();
                    ClearStatusTextTimer = null;
                    ClearStatusTextTimer = new Timer(ClearSynchStatusText, null, AutoCleanerTime, AutoCleanerTime);
                }
                else
                {
                    ClearStatusTextTimer = new Timer(ClearSynchStatusText, null, AutoCleanerTime, AutoCleanerTime);
                }
            }
            catch (Exception ex)
            {
                PostError(ex);
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread, so StatusText is raised from there; clearing text that is
        /// already empty changes nothing.
        /// </summary>
        private void ClearSynchStatusText(object args)
        {
            try
            {
                StatusText = "";
            }
            catch (Exception ex)
            {
                PostError(ex);
            }
        }
    }
}
