/*
 * Runs the admin console of a Xamarin.Forms app. It builds the console menu, and each menu choice
 * written to SelectedRecord pushes the matching page onto the INavigation given to the
 * constructor. The same instance prepares bindable data for the data-view, registration info,
 * clock update and news screens through Load/Init pairs that wrap the work in IsBusy. Commands
 * bound by the views go back, open table views, start an app update and unregister the device, and
 * they report results to views through MessagingCenter keys and the ViewDataSelect event. Two
 * Timer_PageDisplay instances close pages after a timeout taken from the clock profile, and log
 * sending runs on a background thread gated by App.IsSendLogFinished.
 */
using CommonUI.ViewModels;
using Microsoft.AppCenter.Crashes;
using TalvaFen.Views;
using FenteRio.Data.Models.Base;
using FenteRio.Data.Models.SessionModel;
using FenteRio.Utility.Models;
using Plugin.DeviceInfo;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Web;
using System.Windows.Input;
using Xamarin.Forms;
using FenteRio.DataAccess;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.AdminConsoleModel;
using static TalvaFen.ViewModels.AdminConsoleViewModel;
using FenteRio.Data.Models.WebApiModel;
using static CommonUI.Controls.RensaLio;
using System.Threading;
using System.Threading.Tasks;
using FenteRio.Data;

namespace TalvaFen.ViewModels
{
    /// <summary>
    /// Members used here but not declared in this class (_navigation, IsBusy, CloseScreen,
    /// DisplayError, PostError) come from BaseViewModel, so the constructor must run before any
    /// command or timer callback touches _navigation.
    /// </summary>
    public class AdminConsoleViewModel : BaseViewModel
    {
        #region consts and variables

        /// <summary>
        /// Holds the table view that ViewAction pushed most recently. Before a new table view is
        /// pushed, this one's view model is asked to CloseCurrentScreen, so the old screen is
        /// closed rather than left under the new one.
        /// </summary>
        ViewDataContentView oViewDataContentView;

        ObservableCollection<AdminConsoleItemsList> _adminConsoleItemsLists;
        /// <summary>
        /// LastSelectedPickItem and LastSelectedPickItemTime together debounce ViewAction.
        /// LastSelectedPickItem starts null, so the first View press is never ignored, whatever the
        /// initial time holds.
        /// </summary>
        private CommonUI.Controls.RensaLio.PickerItem LastSelectedPickItem;
        private DateTime LastSelectedPickItemTime = DateTime.Now;

        /// <summary>
        /// Set by the first BackTap and not cleared anywhere in this class, so on this instance
        /// later back taps do nothing.
        /// </summary>
        public bool isBackTapClicked;

        ObservableCollection<FenteRio.Data.Models.AdminConsoleModel.DataContentList> _DataContentLists;
        ObservableCollection<Object> _DataContentLists_Test;
        string _txtInput_UpdateID;
        string _Title_ClockUpdate;
        string _Title_NEWS;
        string _txtInput_NEWS;
        string _Title_RegistrationInfo;
        string _txtInput_ClientID;
        string _txtInput_Username;
        string _txtInput_DescID;
        string _txtInput_UnReg;
        bool _IsMain;
        bool _IsRegisterPage;
        string _password;

        /// <summary>
        /// Created non-null here because InitDataViewData calls Add on it directly instead of
        /// assigning a new collection.
        /// </summary>
        ObservableCollection<PickerItem> _ViewDataPickerItemList = new ObservableCollection<PickerItem>();

        /// <summary>
        /// Serializes ViewAction runs, so a second tap waits until the first has finished pushing
        /// its page. Every exit path of ViewAction must call ReleaseMutex.
        /// </summary>
        Mutex lock_DisplayData = new Mutex();

        /// <summary>
        /// PageDisplayTimer backs EnableTimer/DisableTimer and closes two pages when it fires.
        /// timer_CloseOnePage backs the _CloseOnePage pair and closes only the current screen.
        /// </summary>
        Timer_PageDisplay PageDisplayTimer;
        Timer_PageDisplay timer_CloseOnePage;

        #endregion

        #region properties

        public ObservableCollection<AdminConsoleItemsList> adminConsoleItemsLists
        {
            get
            {
                return _adminConsoleItemsLists;
            }

            set
            {
                _adminConsoleItemsLists = value;
                OnPropertyChanged("adminConsoleItemsLists");
            }
        }

        public ObservableCollection<FenteRio.Data.Models.AdminConsoleModel.DataContentList> DataContentLists
        {
            get
            {
                return _DataContentLists;
            }

            set
            {
                _DataContentLists = value;
                OnPropertyChanged("DataContentLists");
            }
        }

        public ObservableCollection<Object> DataContentLists_Test
        {
            get
            {
                return _DataContentLists_Test;
            }

            set
            {
                _DataContentLists_Test = value;
                OnPropertyChanged("DataContentLists_Test");
            }
        }

        public string txtInput_UpdateID
        {
            get
            {
                return _txtInput_UpdateID;
            }

            set
            {
                _txtInput_UpdateID = value;
                OnPropertyChanged("txtInput_UpdateID");
            }
        }

        public string Title_ClockUpdate
        {
            get
            {
                return _Title_ClockUpdate;
            }

            set
            {
                _Title_ClockUpdate = value;
                OnPropertyChanged("Title_ClockUpdate");
            }
        }

        public string Title_NEWS
        {
            get
            {
                return _Title_NEWS;
            }

            set
            {
                _Title_NEWS = value;
                OnPropertyChanged("Title_NEWS");
            }
        }

        public string txtInput_NEWS
        {
            get
            {
                return _txtInput_NEWS;
            }

            set
            {
                _txtInput_NEWS = value;
                OnPropertyChanged("txtInput_NEWS");
            }
        }

        public string Title_RegistrationInfo
        {
            get
            {
                return _Title_RegistrationInfo;
            }

            set
            {
                _Title_RegistrationInfo = value;
                OnPropertyChanged("Title_RegistrationInfo");
            }
        }

        public string txtInput_ClientID
        {
            get
            {
                return _txtInput_ClientID;
            }

            set
            {
                _txtInput_ClientID = value;
                OnPropertyChanged("txtInput_ClientID");
            }
        }

        public string txtInput_Username
        {
            get
            {
                return _txtInput_Username;
            }

            set
            {
                _txtInput_Username = value;
                OnPropertyChanged("txtInput_Username");
            }
        }

        public string txtInput_DescID
        {
            get
            {
                return _txtInput_DescID;
            }

            set
            {
                _txtInput_DescID = value;
                OnPropertyChanged("txtInput_DescID");
            }
        }

        public string txtInput_UnReg
        {
            get
            {
                return _txtInput_UnReg;
            }

            set
            {
                _txtInput_UnReg = value;
                OnPropertyChanged("txtInput_UnReg");
            }
        }

        public bool IsMain
        {
            get
            {
                return _IsMain;
            }

            set
            {
                _IsMain = value;
                OnPropertyChanged("IsMain");
            }
        }

        public bool IsRegisterPage
        {
            get
            {
                return _IsRegisterPage;
            }

            set
            {
                _IsRegisterPage = value;
                OnPropertyChanged("IsRegisterPage");
            }
        }

        public string Password
        {
            get { return _password; }
            set
            {
                _password = value;
                OnPropertyChanged("Password");
            }
        }

        public ObservableCollection<PickerItem> ViewDataPickerItemList
        {
            get
            {
                return _ViewDataPickerItemList;
            }

            set
            {
                _ViewDataPickerItemList = value;
                OnPropertyChanged("ViewDataPickerItemList");
            }
        }

        #endregion

        #region commands

        public ICommand BackTap { get; set; }
        public ICommand BackOnePageTap { get; set; }
        public ICommand StartUpdate { get; set; }
        public ICommand AuthenticateAction { get; set; }
        public ICommand ViewAction { get; set; }
        public ICommand Back_RegInfo { get; set; }
        public ICommand UnregisterDevice { get; set; }
        public ICommand UnRegAction { get; set; }

        #endregion

        PickerItem _selectedViewDataPickerItem;

        public PickerItem SelectedViewDataPickerItem
        {
            get { return _selectedViewDataPickerItem; }

            set
            {

                _selectedViewDataPickerItem = value;
                // Only ever sets HasTableSelected to true. A null selection or one with a negative
                // ID leaves the flag as it was instead of clearing it.
                if (_selectedViewDataPickerItem != null && _selectedViewDataPickerItem.ID > -1)
                {
                    HasTableSelected = true;
                }
                OnPropertyChanged("SelectedViewDataPickerItem");
            }
        }

        private bool _IsGridVisible;

        public bool IsGridVisible
        {
            get { return _IsGridVisible; }
            set
            {
                _IsGridVisible = value;
                OnPropertyChanged("IsGridVisible");
            }
        }

        private string _SendLogStatus;
        public string SendLogStatus
        {
            get { return _SendLogStatus; }
            set
            {
                _SendLogStatus = value;
                OnPropertyChanged("SendLogStatus");
            }
        }

        public AdminConsoleViewModel(INavigation navigation)
        {
            // Only the creation of the commands is guarded by this try. Exceptions thrown later,
            // when a command actually runs, are handled inside each command body and not here.
            try
            {
                _navigation = navigation;

                BackTap = new Command(() =>
                {
                    // Takes effect only once per instance, because isBackTapClicked is set before
                    // the navigation calls and is never reset here.
                    if (!isBackTapClicked)
                    {
                        isBackTapClicked = true;

                        // Count - 2 is the page directly beneath the top one. It is removed before
                        // CloseScreen runs, which BackOnePageTap does not do. The stack needs at
                        // least two pages, or the index becomes negative.
                        Page backPage = _navigation.NavigationStack[_navigation.NavigationStack.Count - 2];
                        _navigation.RemovePage(backPage);
                        CloseScreen();
                    }
                });

                BackOnePageTap = new Command(() =>
                {
                    CloseScreen();
                });

                StartUpdate = new Command(() =>
                {
                    // DependencyService resolves the platform implementation of IAppUpdate at tap
                    // time, so the update logic lives in each platform project.
                    Xamarin.Forms.DependencyService.Get<TalvaFen.Interface.IAppUpdate>().Update();
                });

                AuthenticateAction = new Command(() =>
                {
                    CloseScreen();
                });

                ViewAction = new Command(async () =>
                {
                    // The wait is taken before the try, so the mutex is held across the awaited
                    // PushAsync. Two quick taps therefore run one after the other instead of
                    // interleaving.
                    lock_DisplayData.WaitOne();
                    try
                    {
                        if (SelectedViewDataPickerItem != null)
                        {
                            Tools.SaveText("Admin console event - View " + SelectedViewDataPickerItem.Description + " Data selected in View Data");
                            if (LastSelectedPickItem != null)
                            {
                                if (SelectedViewDataPickerItem.ID == LastSelectedPickItem.ID)
                                {
                                    // Ignores a repeat press of the same table within 3 seconds.
                                    // For example, pressing Punch at 0 s and again at 2.5 s
                                    // returns here, while a press at 3.5 s, or a press on another
                                    // table at any time, opens a view again.
                                    if ((DateTime.Now - LastSelectedPickItemTime).TotalMilliseconds < 3000)
                                    {
                                        // This return skips the shared release at the end of the
                                        // command, so the mutex has to be freed here as well.
                                        lock_DisplayData.ReleaseMutex();
                                        return;
                                    }
                                }
                            }
                            // Recorded only after the debounce test passes, so an ignored press
                            // does not extend the 3 second window.
                            LastSelectedPickItem = SelectedViewDataPickerItem;
                            LastSelectedPickItemTime = DateTime.Now;

                            // Every branch below follows the same steps for its own ViewTableName.
                            // It marks the view model busy, restarts the close-one-page timer,
                            // closes the previous table view's screen, then pushes and tracks a
                            // new ViewDataContentView before showing the grid.
                            if (SelectedViewDataPickerItem.ID == (int)ViewTableName.EMPLOYEES)
                            {
                                IsBusy = true;
                                // Restarted on every table open, so the new table page gets a full
                                // timeout measured from this press.
                                EnableTimer_CloseOnePage();
                                if (oViewDataContentView != null)
                                {
                                    if (oViewDataContentView._viewModel != null)
                                    {
                                        oViewDataContentView._viewModel.CloseCurrentScreen();
                                    }
                                }
                                oViewDataContentView = new ViewDataContentView(ViewTableName.EMPLOYEES) { Title = PortableResources.Resources.AppResources.ViewSettings };
                                await _navigation.PushAsync(oViewDataContentView);
                                IsGridVisible = true;
                                IsBusy = false;
                            }
                            else if (SelectedViewDataPickerItem.ID == (int)ViewTableName.PUNCH)
                            {

                                IsBusy = true;
                                EnableTimer_CloseOnePage();
                                if (oViewDataContentView != null)
                                {
                                    if (oViewDataContentView._viewModel != null)
                                    {
                                        oViewDataContentView._viewModel.CloseCurrentScreen();
                                    }
                                }
                                oViewDataContentView = new ViewDataContentView(ViewTableName.PUNCH) { Title = PortableResources.Resources.AppResources.ViewSettings };
                                await _navigation.PushAsync(oViewDataContentView);
                                IsGridVisible = true;
                                IsBusy = false;
                            }
                            else if (SelectedViewDataPickerItem.ID == (int)ViewTableName.FUNCTIONKEY)
                            {
                                IsBusy = true;
                                EnableTimer_CloseOnePage();
                                if (oViewDataContentView != null)
                                {
                                    if (oViewDataContentView._viewModel != null)
                                    {
                                        oViewDataContentView._viewModel.CloseCurrentScreen();
                                    }
                                }
                                oViewDataContentView = new ViewDataContentView(ViewTableName.FUNCTIONKEY) { Title = PortableResources.Resources.AppResources.ViewSettings };
                                await _navigation.PushAsync(oViewDataContentView);
                                IsGridVisible = true;
                                IsBusy = false;
                            }
                            else if (SelectedViewDataPickerItem.ID == (int)ViewTableName.CLOCKPROFILE)
                            {
                                IsBusy = true;
                                EnableTimer_CloseOnePage();
                                if (oViewDataContentView != null)
                                {
                                    if (oViewDataContentView._viewModel != null)
                                    {
                                        oViewDataContentView._viewModel.CloseCurrentScreen();
                                    }
                                }
                                oViewDataContentView = new ViewDataContentView(ViewTableName.CLOCKPROFILE) { Title = PortableResources.Resources.AppResources.ViewSettings };
                                await _navigation.PushAsync(oViewDataContentView);
                                IsGridVisible = true;
                                IsBusy = false;
                            }
                            else if (SelectedViewDataPickerItem.ID == (int)ViewTableName.GLOBALLOCKOUT)
                            {
                                IsBusy = true;
                                EnableTimer_CloseOnePage();
                                if (oViewDataContentView != null)
                                {
                                    if (oViewDataContentView._viewModel != null)
                                    {
                                        oViewDataContentView._viewModel.CloseCurrentScreen();
                                    }
                                }
                                oViewDataContentView = new ViewDataContentView(ViewTableName.GLOBALLOCKOUT) { Title = PortableResources.Resources.AppResources.ViewSettings };
                                await _navigation.PushAsync(oViewDataContentView);
                                IsGridVisible = true;
                                IsBusy = false;
                            }
                            else if (SelectedViewDataPickerItem.ID == (int)ViewTableName.PAYPOLICY)
                            {
                                IsBusy = true;
                                EnableTimer_CloseOnePage();
                                if (oViewDataContentView != null)
                                {
                                    if (oViewDataContentView._viewModel != null)
                                    {
                                        oViewDataContentView._viewModel.CloseCurrentScreen();
                                    }
                                }
                                oViewDataContentView = new ViewDataContentView(ViewTableName.PAYPOLICY) { Title = PortableResources.Resources.AppResources.ViewSettings };
                                await _navigation.PushAsync(oViewDataContentView);
                                IsGridVisible = true;
                                IsBusy = false;
                            }
                            else if (SelectedViewDataPickerItem.ID == (int)ViewTableName.GROUP)
                            {
                                IsBusy = true;
                                EnableTimer_CloseOnePage();
                                if (oViewDataContentView != null)
                                {
                                    if (oViewDataContentView._viewModel != null)
                                    {
                                        oViewDataContentView._viewModel.CloseCurrentScreen();
                                    }
                                }
                                oViewDataContentView = new ViewDataContentView(ViewTableName.GROUP) { Title = PortableResources.Resources.AppResources.ViewSettings };
                                await _navigation.PushAsync(oViewDataContentView);
                                IsGridVisible = true;
                                IsBusy = false;
                            }
                            else if (SelectedViewDataPickerItem.ID == (int)ViewTableName.GROUPVALUE)
                            {
                                IsBusy = true;
                                EnableTimer_CloseOnePage();
                                if (oViewDataContentView != null)
                                {
                                    if (oViewDataContentView._viewModel != null)
                                    {
                                        oViewDataContentView._viewModel.CloseCurrentScreen();
                                    }
                                }
                                oViewDataContentView = new ViewDataContentView(ViewTableName.GROUPVALUE) { Title = PortableResources.Resources.AppResources.ViewSettings };
                                await _navigation.PushAsync(oViewDataContentView);
                                IsGridVisible = true;
                                IsBusy = false;
                            }
                            else if (SelectedViewDataPickerItem.ID == (int)ViewTableName.LOCKOUTSCHEDULE)
                            {
                                IsBusy = true;
                                EnableTimer_CloseOnePage();
                                if (oViewDataContentView != null)
                                {
                                    if (oViewDataContentView._viewModel != null)
                                    {
                                        oViewDataContentView._viewModel.CloseCurrentScreen();
                                    }
                                }
                                oViewDataContentView = new ViewDataContentView(ViewTableName.LOCKOUTSCHEDULE) { Title = PortableResources.Resources.AppResources.ViewSettings };
                                await _navigation.PushAsync(oViewDataContentView);
                                IsGridVisible = true;
                                IsBusy = false;
                            }
                            else if (SelectedViewDataPickerItem.ID == (int)ViewTableName.EMPLOYEELOCKOUT)
                            {
                                IsBusy = true;
                                EnableTimer_CloseOnePage();
                                if (oViewDataContentView != null)
                                {
                                    if (oViewDataContentView._viewModel != null)
                                    {
                                        oViewDataContentView._viewModel.CloseCurrentScreen();
                                    }
                                }
                                oViewDataContentView = new ViewDataContentView(ViewTableName.EMPLOYEELOCKOUT) { Title = PortableResources.Resources.AppResources.ViewSettings };
                                await _navigation.PushAsync(oViewDataContentView);
                                IsGridVisible = true;
                                IsBusy = false;
                            }
                        }
                        else
                        {
                            // No selection is reported through ViewDataSelect, with the message
                            // key passed as the sender instead of this view model.
                            OnViewDataSelecting("ErrorEmptySelection");
                        }
                    }
                    catch (Exception ex)
                    {
                        PostError(ex);
                    }
                    // The release has its own try, so a failure while releasing is posted through
                    // PostError and does not escape the command.
                    try
                    {
                        lock_DisplayData.ReleaseMutex();
                    }
                    catch (Exception ex)
                    {
                        PostError(ex);
                    }
                });

                Back_RegInfo = new Command(() =>
                {
                    // Acts as a two-level back. From the unregister panel it returns to the main
                    // registration panel and clears the typed password. From the main panel it
                    // closes the screen.
                    if (!IsMain)
                    {
                        // The close-one-page timer is restarted on each panel switch, so the
                        // timeout counts from the user's latest action.
                        EnableTimer_CloseOnePage();
                        IsMain = true;
                        IsRegisterPage = false;
                        txtInput_UnReg = "";
                    }
                    else
                    {
                        CloseScreen();
                    }
                });

                UnregisterDevice = new Command(() =>
                {
                    EnableTimer_CloseOnePage();
                    // IsMain and IsRegisterPage are always switched as a pair, so exactly one of
                    // the two panels is shown.
                    IsMain = false;
                    IsRegisterPage = true;
                    // Asks the view to move focus to the unregister text box. The view must
                    // subscribe with the same key and sender type.
                    MessagingCenter.Send<AdminConsoleViewModel>(this, "FocusUnRegTxtbox");
                });

                UnRegAction = new Command(async() =>
                {
                    try
                    {
                        IsBusy = true;
                        // An empty entry never reaches the server and is reported as
                        // ErrorEmptyPassword.
                        if (txtInput_UnReg != "")
                        {
                            Tools.SaveText("Admin console event - Unregister Device button clicked in Registration Info");
                            // The value typed in the unregister box is sent as the credential, and
                            // the returned error code picks one of the three outcomes below.
                            DataResponse<string> rt = await App.Context.UnRegisterDevice(txtInput_UnReg);
                            if (rt._errorCode == ErrorCodes.UPLOAD_SUCCESS)
                            {
                                Tools.SaveText("Admin console event - Unregister Device success in Registration Info");
                                // On success, app-wide state is rebuilt from scratch: a new
                                // DataContext on the platform SQLite connection, an empty
                                // language, nPeriodSession set to -1, a fresh Session, the device
                                // culture, and the sync flag cleared. Only after all of that is
                                // the register page shown.
                                App.Context = new FenteRio.DataAccess.DataContext(DependencyService.Get<FenteRio.DataAccess.ISQLite>().GetConnection());
                                App.Language = "";
                                App.nPeriodSession = -1;
                                App.Context.Session = new Session();
                                PortableResources.Resources.AppResources.Culture = DependencyService.Get<CommonUI.Interface.ILocalize>().GetCurrentCultureInfo();
                                App.DataSyncProcessStarted = false;
                                App.loginManager.ShowRegisterPage();
                            }
                            else if (rt._errorCode == ErrorCodes.INVALID_AUTHORIZATION || rt._errorCode == ErrorCodes.INVALID_PASSWORD)
                            {
                                Tools.SaveText("Admin console event - Unregister Device failed in Registration Info (Invalid Authorization/Password)");
                                // Authorization and password failures share the ErrorPassword key,
                                // so the view cannot tell the two apart.
                                MessagingCenter.Send<AdminConsoleViewModel>(this, "ErrorPassword");
                            }
                            else
                            {
                                Tools.SaveText("Admin console event - Unregister Device failed in Registration Info");
                                MessagingCenter.Send<AdminConsoleViewModel, string>(this, "ErrorMessage", PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                            }
                        }
                        else
                        {
                            MessagingCenter.Send<AdminConsoleViewModel>(this, "ErrorEmptyPassword");
                        }
                        // IsBusy is cleared after every branch, and the catch below clears it too,
                        // so a failed call does not leave the busy state on.
                        IsBusy = false;
                    }
                    catch(Exception ex)
                    {
                        IsBusy = false;
                        MessagingCenter.Send<AdminConsoleViewModel, string>(this, "ErrorMessage", PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                        PostError(ex);
                    }
                });
            }
            catch (Exception ex)
            {
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Appends the five menu entries in a fixed order. It needs adminConsoleItemsLists to be
        /// non-null, which InitData ensures by assigning a new collection first. All entries share
        /// the same image file.
        /// </summary>
        public void AddAdminConsoleList()
        {
            adminConsoleItemsLists.Add(new AdminConsoleItemsList() { ID = "AUTHENTICATION", DisplayItemName = PortableResources.Resources.AppResources.AC_Authentication, DisplayItemImage = ImageSource.FromFile("i9.png") });
            adminConsoleItemsLists.Add(new AdminConsoleItemsList() { ID = "UP_DL_SETTINGS", DisplayItemName = PortableResources.Resources.AppResources.AC_DatabaseManagement, DisplayItemImage = ImageSource.FromFile("i9.png") });
            adminConsoleItemsLists.Add(new AdminConsoleItemsList() { ID = "REGISTRATION_INFO", DisplayItemName = PortableResources.Resources.AppResources.AC_RegistrationInfo, DisplayItemImage = ImageSource.FromFile("i9.png") });
            adminConsoleItemsLists.Add(new AdminConsoleItemsList() { ID = "SEND_LOG", DisplayItemName = PortableResources.Resources.AppResources.AC_SendLog, DisplayItemImage = ImageSource.FromFile("i9.png") });
            adminConsoleItemsLists.Add(new AdminConsoleItemsList() { ID = "VIEW_DATA", DisplayItemName = PortableResources.Resources.AppResources.AC_ViewData, DisplayItemImage = ImageSource.FromFile("i9.png") });
        }

        /// <summary>
        /// An async void wrapper that views can call without awaiting. IsBusy covers the whole
        /// InitData call. The Load methods that follow all use this pattern.
        /// </summary>
        public async void LoadData()
        {
            IsBusy = true;
            await InitData();
            IsBusy = false;
        }

        /// <summary>
        /// Replaces the collection before adding items, so calling this more than once does not
        /// duplicate menu entries. The method contains no await and completes synchronously.
        /// </summary>
        public async Task InitData()
        {
            try
            {
                adminConsoleItemsLists = new ObservableCollection<AdminConsoleItemsList>();
                AddAdminConsoleList();
            }
            catch (Exception ex)
            {
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        public async void LoadClockUpdateData(string Title)
        {
            IsBusy = true;
            await InitClockUpdateData(Title);
            IsBusy = false;
        }

        /// <summary>
        /// The update ID shows App.AppVersion only when a registration exists. Otherwise the field
        /// keeps its earlier value, which is null on a new instance.
        /// </summary>
        public async Task InitClockUpdateData(string Title)
        {
            try
            {
                if (App.Context.Registration != null)
                {
                    txtInput_UpdateID = App.AppVersion;
                }
                Title_ClockUpdate = Title;
            }
            catch (Exception ex)
            {
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }



        public async void LoadNEWSData(string Title)
        {
            IsBusy = true;
            await InitNEWSData(Title);
            IsBusy = false;
        }

        /// <summary>
        /// Sets the title and clears the news text on every call, so each opening starts with an
        /// empty input.
        /// </summary>
        public async Task InitNEWSData(string Title)
        {
            try
            {
                Title_NEWS = Title;
                txtInput_NEWS = "";
            }
            catch (Exception ex)
            {
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        public async void LoadDataViewData(string Title)
        {
            IsBusy = true;
            await InitDataViewData(Title);
            IsBusy = false;
        }

        /// <summary>
        /// Appends ten picker items to the existing list rather than replacing it. A second call on
        /// the same instance would therefore list every table twice.
        /// </summary>
        public async Task InitDataViewData(string Title)
        {
            try
            {
                ViewDataPickerItemList.Add(new PickerItem { ID = (int)ViewTableName.EMPLOYEES, Description = PortableResources.Resources.AppResources.Employee, Code = "test111" });
                ViewDataPickerItemList.Add(new PickerItem { ID = (int)ViewTableName.EMPLOYEELOCKOUT, Description = PortableResources.Resources.AppResources.EmployeeLockOut, Code = "test111" });
                ViewDataPickerItemList.Add(new PickerItem { ID = (int)ViewTableName.FUNCTIONKEY, Description = PortableResources.Resources.AppResources.FunctionKey, Code = "test111" });
                ViewDataPickerItemList.Add(new PickerItem { ID = (int)ViewTableName.GLOBALLOCKOUT, Description = PortableResources.Resources.AppResources.GlobalLockout, Code = "test111" });
                ViewDataPickerItemList.Add(new PickerItem { ID = (int)ViewTableName.GROUP, Description = PortableResources.Resources.AppResources.Group, Code = "test111" });
                ViewDataPickerItemList.Add(new PickerItem { ID = (int)ViewTableName.GROUPVALUE, Description = PortableResources.Resources.AppResources.GroupValue, Code = "test111" });
                ViewDataPickerItemList.Add(new PickerItem { ID = (int)ViewTableName.LOCKOUTSCHEDULE, Description = PortableResources.Resources.AppResources.LockoutSchedule, Code = "test111" });
                ViewDataPickerItemList.Add(new PickerItem { ID = (int)ViewTableName.PAYPOLICY, Description = PortableResources.Resources.AppResources.PayPolicy, Code = "test111" });
                ViewDataPickerItemList.Add(new PickerItem { ID = (int)ViewTableName.CLOCKPROFILE, Description = PortableResources.Resources.AppResources.Profile, Code = "test111" });
                ViewDataPickerItemList.Add(new PickerItem { ID = (int)ViewTableName.PUNCH, Description = PortableResources.Resources.AppResources.Punch, Code = "test111" });

                // The title passed in is stored in Title_NEWS, because this method has no title
                // property of its own.
                Title_NEWS = Title;
                IsGridVisible = false;
                // Selects the first entry (EMPLOYEES). Through the setter this sets
                // HasTableSelected to true, since that ID is not below -1. An empty list would
                // throw here and fall into the catch.
                SelectedViewDataPickerItem = ViewDataPickerItemList[0];
            }
            catch (Exception ex)
            {
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        public async void LoadRegistrationData(string Title)
        {
            IsBusy = true;
            await InitRegistrationData(Title);
            IsBusy = false;
        }

        /// <summary>
        /// Fills the read-only registration fields only from sources that exist. A missing
        /// Registration or ClockProfile leaves those fields unchanged instead of failing.
        /// </summary>
        public async Task InitRegistrationData(string Title)
        {
            try
            {
                if (App.Context.Registration != null)
                {
                    txtInput_ClientID = App.Context.Registration.cClientID;
                    txtInput_Username = App.Context.Registration.cRegisterUserID;
                }
                if (App.Context.ClockProfile != null)
                {
                    txtInput_DescID = App.Context.ClockProfile.cClockDescription;
                }
                Title_RegistrationInfo = Title;
                txtInput_UnReg = "";
                // The screen always starts on the main panel with an empty unregister box,
                // whatever state it had when last left.
                IsMain = true;
                IsRegisterPage = false;
            }
            catch (Exception ex)
            {
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Returns DataContentLists_Test whatever grid is passed in. Nothing in this class fills
        /// that collection, so its contents depend on other callers setting the property.
        /// </summary>
        public IList<Object> CreateData(Zumero.DataGrid dg)
        { 
            return DataContentLists_Test;
        }

        /// <summary>
        /// A restart is a full replacement: any existing timer is stopped and disposed through
        /// DisableTimer before a new one is created, so only one PageDisplayTimer is ever
        /// scheduled.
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
                // The interval is 6000 ms times iKeyPressTimeout. For example, a value of 5 gives
                // 30000 ms. A null ClockProfile throws, and the catch only posts the error,
                // leaving a timer that was created but never started.
                PageDisplayTimer.IntervalInMilliSeconds = 6000 * (App.Context.ClockProfile).iKeyPressTimeout;
                PageDisplayTimer.DelayStartInMilliSeconds = 500;
                // Timing receives OnTick with a null state argument. The timer's own fields set
                // above must be assigned before this call.
                PageDisplayTimer.Timing(OnTick, null);
            }
            catch (Exception ex)
            {
                PostError(ex);
            }
        }

        /// <summary>
        /// Stops the timer before disposing it and then drops the reference, so EnableTimer can
        /// later treat null as "no timer". Calling this when no timer exists does nothing.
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
                PostError(ex);
            }
        }

        /// <summary>
        /// Closes two levels: it removes the page under the top one and then runs CloseScreen, like
        /// BackTap, and then stops the timer. The bool result is not used by OnTick.
        /// </summary>
        bool OnPunchTimerTick()
        {
            try
            {
                Page backPage = _navigation.NavigationStack[_navigation.NavigationStack.Count - 2];
                _navigation.RemovePage(backPage);
                CloseScreen();
                PageDisplayTimer.StopTiming();
            }
            catch (Exception ex)
            {
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
            return false;
        }

        /// <summary>
        /// Callback given to Timing. It wraps the tick in a second try so that nothing thrown in
        /// the timer's callback escapes to the timer.
        /// </summary>
        void OnTick(object args)
        {
            try
            {
                OnPunchTimerTick();
            }
            catch (Exception ex)
            {
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// The same replace-and-start pattern as EnableTimer, but on timer_CloseOnePage, with the
        /// same 6000 × iKeyPressTimeout interval and 500 ms delay. Callers use it to restart the
        /// countdown after each user action on a sub-screen.
        /// </summary>
        public void EnableTimer_CloseOnePage()
        {
            try
            {
                if (timer_CloseOnePage != null)
                {
                    DisableTimer_CloseOnePage();
                    timer_CloseOnePage = new Timer_PageDisplay();
                }
                else
                {
                    timer_CloseOnePage = new Timer_PageDisplay();
                }
                timer_CloseOnePage.TimerEnabled = true;
                timer_CloseOnePage.IntervalInMilliSeconds = 6000 * (App.Context.ClockProfile).iKeyPressTimeout;
                timer_CloseOnePage.DelayStartInMilliSeconds = 500;
                timer_CloseOnePage.Timing(OnTick_CloseOnePage, null);
            }
            catch (Exception ex)
            {
                PostError(ex);
            }
        }

        /// <summary>
        /// Stops, disposes and clears timer_CloseOnePage. Calling it when the field is already null
        /// does nothing.
        /// </summary>
        public void DisableTimer_CloseOnePage()
        {
            try
            {
                if (timer_CloseOnePage != null)
                {
                    timer_CloseOnePage.TimerEnabled = false;
                    timer_CloseOnePage.StopTiming();
                    timer_CloseOnePage.Dispose();
                    if (timer_CloseOnePage != null)
                    {
                        timer_CloseOnePage = null;
                    }
                }
            }
            catch (Exception ex)
            {
                PostError(ex);
            }
        }

        /// <summary>
        /// Unlike OnPunchTimerTick, this removes no page from the stack. It runs CloseScreen once
        /// and then stops its own timer.
        /// </summary>
        bool OnPunchTimerTick_CloseOnePage()
        {
            try
            {
                CloseScreen();
                timer_CloseOnePage.StopTiming();
            }
            catch (Exception ex)
            {
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
            return false;
        }

        /// <summary>
        /// Callback given to timer_CloseOnePage.Timing. It guards the tick with its own try, like
        /// OnTick.
        /// </summary>
        void OnTick_CloseOnePage(object args)
        {
            try
            {
                OnPunchTimerTick_CloseOnePage();
            }
            catch (Exception ex)
            {
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        private bool _HasTableSelected;

        #region SelectedRecord
        private AdminConsoleItemsList _selectedRecord;

        /// <summary>
        /// Acts as the menu's navigation trigger. Writing an item pushes its page, and nothing
        /// happens unless the new value is non-null and differs from the stored one.
        /// </summary>
        public AdminConsoleItemsList SelectedRecord
        {
            get { return _selectedRecord; }
            set
            {
                // Setting null leaves _selectedRecord unchanged. For example, choosing
                // "VIEW_DATA", then null, then "VIEW_DATA" again pushes the page only once,
                // because the third write equals the stored value.
                if (_selectedRecord != value)
                {
                    if (value != null)
                    {
                        _selectedRecord = value;

                        // The "HW_SETTINGS" and "UPDATE_SETTINGS" branches are empty, and
                        // AddAdminConsoleList adds neither ID, so choosing them here changes
                        // nothing but the stored record.
                        if (_selectedRecord.ID == "HW_SETTINGS")
                        {

                        }
                        else if (_selectedRecord.ID == "VIEW_DATA") // Table View
                        {
                            Tools.SaveText("Admin console event - View Data clicked");
                            // PushAsync is not awaited, so DisableTimer runs while the push is
                            // still in progress. Each of these branches stops the console's page
                            // timer once a sub-page opens.
                            _navigation.PushAsync(new DataContentView(PortableResources.Resources.AppResources.AC_ViewData) { Title = PortableResources.Resources.AppResources.AC_ViewData });
                            DisableTimer();
                        }
                        else if (_selectedRecord.ID == "UP_DL_SETTINGS")
                        {
                            Tools.SaveText("Admin console event - Upload Download clicked");
                            _navigation.PushAsync(new UpDnDataView() { Title = PortableResources.Resources.AppResources.AC_DatabaseManagement });
                            DisableTimer();
                        }
                        else if (_selectedRecord.ID == "SEND_LOG") // Upload Log
                        {
                            // The timer is disabled here, and SendLogFilesAsync calls EnableTimer
                            // again when it finishes, so the console timeout resumes only after
                            // the send attempt ends.
                            SendLogClick();
                            DisableTimer();
                        }
                        else if (_selectedRecord.ID == "UPDATE_SETTINGS") // Clock Update
                        {
                        }
                        else if (_selectedRecord.ID == "REGISTRATION_INFO") // Registration Info
                        {
                            Tools.SaveText("Admin console event - Registration Info clicked");
                            _navigation.PushAsync(new RegistrationInfoView(PortableResources.Resources.AppResources.AC_RegistrationInfo) { Title = PortableResources.Resources.AppResources.AC_RegistrationInfo });
                            DisableTimer();
                        }
                        else if (_selectedRecord.ID == "AUTHENTICATION") // Authentication
                        {
                            Tools.SaveText("Admin console event - Authentication clicked");
                            _navigation.PushAsync(new AuthenticateView("Authentication") { Title = PortableResources.Resources.AppResources.AC_Authentication });
                            DisableTimer();
                        }
                    }
                }
                // Raised even when the value is ignored, so a binding that wrote null or a
                // repeated item reads back the stored record.
                OnPropertyChanged("SelectedRecord");
            }
        }
        #endregion

        #region HasTableSelected
        public bool HasTableSelected
        {
            get { return _HasTableSelected; }
            set
            {
                _HasTableSelected = value;
                OnPropertyChanged("HasTableSelected");
            }
        }
        #endregion

        /// <summary>
        /// A single entry of the console menu. ID is the key that the SelectedRecord setter
        /// compares against, and the other two members are only displayed.
        /// </summary>
        public class AdminConsoleItemsList
        {
            public string ID
            {
                get;
                set;
            }

            public string DisplayItemName
            {
                get;
                set;
            }

            public ImageSource DisplayItemImage
            {
                get;
                set;
            }

            public AdminConsoleItemsList() { }
        }

        public event EventHandler ViewDataSelect;
        /// <summary>
        /// The handler is copied to a local before the null test, so a subscriber removed between
        /// the test and the call cannot cause a null invocation.
        /// </summary>
        protected virtual void OnViewDataSelect(object o, EventArgs e)
        {
            var handler = ViewDataSelect;
            if (handler != null)
            {
                handler(o, e);
            }
        }

        /// <summary>
        /// Listeners receive Message as the sender argument, not this view model. Any exception
        /// thrown by a handler is posted and not rethrown.
        /// </summary>
        public void OnViewDataSelecting(string Message)
        {
            try
            {
                OnViewDataSelect(Message, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                Tools.PostError(ex);
            }
        }

        /// <summary>
        /// Makes a single send attempt. Success is judged only by Tools.UploadFileSize being above
        /// zero after the call, not by the call itself. The upload is skipped entirely unless the
        /// registration has IsUploadLogFile set.
        /// </summary>
        async Task SendLogFilesAsync()
        {
            int trys = 0;
            SendLogStatus = "";
            // trys becomes 1 inside the first pass, so the loop body runs once. On the success or
            // failure paths, break skips the sleep. After an exception, the 1.5 s sleep runs and
            // then the condition ends the loop.
            while (trys < 1)
            {
                try
                {
                    SendLogStatus = PortableResources.Resources.AppResources.SendingLog;
                    trys++;
                    if (App.Context.Registration != null && App.Context.Registration.IsUploadLogFile == true)
                    {
                        await Tools.SendLog(App.Context.Registration.cClientID, App.Context.Registration.cDeviceID, Tools.ClockAppVersion);
                    }
                    // If the upload was skipped because no registration allows it, this check sees
                    // whatever UploadFileSize already held, and that value decides the status
                    // shown.
                    if (Tools.UploadFileSize > 0)
                    {
                        SendLogStatus = PortableResources.Resources.AppResources.LogSentSuccessfully;
                        break;
                    }
                    else
                    {
                        if (trys > 0)
                        {
                            SendLogStatus = PortableResources.Resources.AppResources.SendLogFailed;
                            break;
                        }
                        else
                        {
                            Tools.SaveText("Count of trying to send log:" + trys);
                        }
                    }
                }
                catch (Exception ex)
                {
                    SendLogStatus = PortableResources.Resources.AppResources.SendLogFailed;
                    Tools.PostError(ex);
                }
                System.Threading.Thread.Sleep(1500);
            }
            // Setting the flag back to true lets SendLogClick start another send. The console
            // timer is then re-armed, which SelectedRecord had disabled.
            App.IsSendLogFinished = true;
            EnableTimer();
        }

        /// <summary>
        /// Starts a send only when the previous one has finished. A click during a send logs the
        /// event and otherwise does nothing.
        /// </summary>
        void SendLogClick()
        {
            try
            {
                Tools.SaveText("Admin console event - Send Log clicked");
                if (App.IsSendLogFinished)
                {
                    // The flag is cleared before the thread starts, so a second click arriving
                    // right after this one is refused even if the thread has not run yet.
                    App.IsSendLogFinished = false;
                    // A background thread does not keep the process alive on exit. The work is
                    // handed over as an async lambda that runs SendLogFilesAsync, which contains
                    // the blocking Thread.Sleep.
                    Thread tmpThread = new Thread(async () => { await SendLogFilesAsync(); });
                    tmpThread.IsBackground = true;
                    tmpThread.Start();
                    Tools.SaveText("Send Log thread started");
                }
            }
            catch (Exception ex)
            {
                Tools.PostError(ex);
            }
        }
    }
}
