/*
 * Builds and drives the app's side menu. The constructor reads the shared App.Context (auth,
 * access, provisioning, HR and payroll config) to decide which sections appear and whether the app
 * counts as online, wires the tap commands, and then fills the Myself and My Team sections.
 * Function keys from the mobile auth data are sorted by cOrder, reduced to one language by
 * FilterFunckeyWithLanguage, and split into punch entries and other entries. Picking a Myself or
 * My Team item sets the profile type and routes it to one of three SetMainPage overloads: by
 * function key, by HCM page number or by page name. Most navigation paths share the
 * MenuNavigationInProgress flag and IsBusy, so a second tap is ignored while one is still running.
 */
using System;
using Xamarin.Forms;
using System.Windows.Input;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Linq;
using FenteRio.Data;
using FenteRio.Data.Models.AuthenticationModel;
using FenteRio.Data.Models.Base.FunctionKeyModel;
using FenteRio.Data.Enumerations.FunctionKey;
using Xamarin.Essentials;
using FenteRio.Data.Models.Base.ProfileModel;
using PortableResources.Resources;
using FenteRio.Data.Models;
using FenteRio.Data.Enumerations;
using CommonUI.Views;

namespace CommonUI.ViewModels
{
    /// <summary>
    /// View model bound by the menu view. Every bindable property raises OnPropertyChanged on each
    /// set, even when the value is unchanged, so the view refreshes whenever the constructor or the
    /// loaders assign it.
    /// </summary>
    public class MainMenuViewModel : BaseViewModel
    {
        /// <summary>
        /// Set once in the constructor from whether an auth token exists. Most commands and all
        /// menu items built here check this flag to decide whether they act or are enabled.
        /// </summary>
        private bool _isOnline;
        private bool _isPunchMenuEnabled;
        private bool _isMyTeamEnabled;
        private bool _isMyselfEnabled;
        /// <summary>
        /// Re-entry guard shared by the Home, Messages and HR settings commands and all three
        /// SetMainPage overloads. Each path sets it before navigating and clears it afterwards, so
        /// a tap that arrives while it is true does nothing.
        /// </summary>
        bool MenuNavigationInProgress;

        /// <summary>
        /// Exposed through MenuList, but nothing in this class fills it.
        /// </summary>
        private ObservableCollection<MenuItemGroup> _menuList;
        private ObservableCollection<MenuItem> _MasterMenuList;
        private MenuItem _selectedMasterMenuItem;

        private MenuItem _selectedMyselfMenuItem;
        private MenuItem _selectedMyTeamMenuItem;

        /// <summary>
        /// The heights below are computed in the loaders from item counts, so the view can size its
        /// collapsible sections.
        /// </summary>
        private bool _hasWFMMenu;
        private bool _hasHomeMenu;
        private bool _hasMyCompanyMenu;
        private ObservableCollection<MenuItem> _punchMenuList;
        private bool _hasPunchMenu;
        private bool _isPunchExpanded;
        private double _PunchHeight;

        private ObservableCollection<MenuItemGroup> _myselfMenuList;
        private bool _hasMyselfMenu;
        private bool _isMyselfExpanded;
        private double _myselfHeight;

        private ObservableCollection<MenuItemGroup> _myTeamMenuList;
        private bool _hasMyTeamMenu;
        private bool _isMyTeamExpanded;
        private double _myTeamHeight;
        private bool _hasTalentMenu;
        private bool _hasBeaconAdmin;
        /// <summary>
        /// Localised text for the offline punch upload banner. It is empty whenever there are no
        /// stored offline punches.
        /// </summary>
        private string _uploadPunchString;
        private bool _showOfflinePunchSection;
        private bool _hasEmployeeAccess;
        private bool _hasUserAccess;

        /// <summary>
        /// Everything depends on App.Context having been populated by a login beforehand. The
        /// access flags and IsOnline are computed first because LoadMyselfMenu and LoadMyTeamMenu
        /// read them to enable items.
        /// </summary>
        public MainMenuViewModel(INavigation navigation)
        {
            _uploadPunchString = "";


            // if the menu didn't load correctly, do not show the menu
            if (App.Context.Auth.MobileFunctionKey == null)
                return;

            _navigation = navigation;

            // A kiosk without the provisioning flag is treated as online and granted employee
            // access even without a token. With the flag set, online means a token exists. On
            // other app types, online always requires a token.
            if (App.AppType == AppType.Kiosk)
            {
                IsOnline = (App.Context.Provisioning.dorneniaEnabled ? App.Context.Auth.uAuthToken != null : true);
                HasEmployeeAccess = true;
                HasWFMMenu = App.Context.Provisioning.dorneniaEnabled;
            }
            else
            {
                IsOnline = App.Context.Auth.uAuthToken != null;
                HasEmployeeAccess = App.Context.Access.Employee != null;
                HasWFMMenu = true;
            }

            // Managers with My Team enabled in HR config get user access even when Access.User is
            // null. HasMyTeamMenu uses the same manager test, but its fallback is Profile.User
            // rather than Access.User. LoadMyTeamMenu may later set it to true.
            HasUserAccess = (App.Context.HRAuth?.userIdentity?.isManager == true && App.Context.HRConfig?.myTeamEnabled == true) || App.Context.Access.User != null;
            HasMyTeamMenu = (App.Context.HRAuth?.userIdentity?.isManager == true && App.Context.HRConfig?.myTeamEnabled == true) || App.Context.Profile.User != null;

            // Home is synchronous: the flag and IsBusy are set and cleared around a single
            // SetMasterDetailPage call. MenuSelectedCommand is assigned by the owner of this view
            // model and is executed with false before the page is swapped.
            HomeTapCommand = new Command(() =>
            {
                if (IsOnline && !MenuNavigationInProgress)
                {
                    if (MenuSelectedCommand.CanExecute(false))
                        MenuSelectedCommand.Execute(false);

                    IsBusy = true;
                    MenuNavigationInProgress = true;

                    App.loginManager.SetMasterDetailPage(new NavigationPage(new FeedsView(false)));

                    MenuNavigationInProgress = false;
                    IsBusy = false;
                }
            });

            // Delegates to SetMainPage(string), which applies its own re-entry guard.
            DashboardTapCommand = new Command(async () =>
            {
                if (IsOnline)
                    SetMainPage("DashboardView");
            });

            // With exactly one punch entry there is nothing to expand, so the tap navigates to
            // that entry as the employee profile. With zero or several entries, the tap toggles
            // the expanded list instead.
            PunchTapCommand = new Command(() =>
            {
                if (IsPunchMenuEnabled)
                {
                    if (PunchMenuList.Count == 1)
                    {
                        App.Context.CurrentProfileType = ProfileType.Employee;
                        NavigateTo(PunchMenuList[0]);
                    }
                    else
                    {
                        IsPunchExpanded = !IsPunchExpanded;
                    }
                }
            });

            // Mirrors HomeTapCommand but opens the messages page. The -1 argument is passed
            // through unchanged.
            MessagesTapCommand = new Command(async () =>
            {
                if (IsOnline && !MenuNavigationInProgress)
                {
                    if (MenuSelectedCommand.CanExecute(false))
                        MenuSelectedCommand.Execute(false);

                    IsBusy = true;
                    MenuNavigationInProgress = true;

                    App.loginManager.SetMasterDetailPage(new NavigationPage(new MessagesView(-1)));

                    MenuNavigationInProgress = false;
                    IsBusy = false;
                }
            });

            // Without user access, the tap publishes an "AccessNotConfigured" message on
            // MessagingCenter with this instance as the sender and leaves the UI to its
            // subscribers. With access, it only toggles when LoadMyTeamMenu enabled the section.
            MyTeamTapCommand = new Command(() =>
            {
                if (HasUserAccess)
                {
                    if (IsMyTeamEnabled)
                        IsMyTeamExpanded = !IsMyTeamExpanded;
                }
                else
                {
                    MessagingCenter.Send<BaseViewModel>(this, "AccessNotConfigured");
                }

            });

            // Goes through SetMainPage(int) with the employee directory page number, after
            // switching the context to the employee profile.
            MyCompanyTapCommand = new Command(() =>
            {
                if (IsOnline)
                {
                    App.Context.CurrentProfileType = ProfileType.Employee;
                    SetMainPage((int)HCMPageEnum.EmployeeDirectory);
                }
            });

            // Same access-message pattern as My Team, but expanding Myself also requires being
            // online.
            MyselfTapCommand = new Command(() =>
            {
                if (HasEmployeeAccess)
                {
                    if (IsOnline)
                        IsMyselfExpanded = !IsMyselfExpanded;
                }
                else
                {
                    MessagingCenter.Send<BaseViewModel>(this, "AccessNotConfigured");
                }

            });

            BeaconAdminTapCommand = new Command(() =>
            {
                if (IsOnline)
                    SetMainPage("BeaconNearView");
            });

            SettingsTapCommand = new Command(() =>
            {
                if (IsOnline)
                    SetMainPage("SettingsMDView");
            });

            // Logout is the one master command that skips the online check, so it also works
            // offline.
            LogoutTapCommand = new Command(() =>
            {
                SetMainPage("LogoutConfirmMDView");
            });

            // Re-authenticates with the stored credentials. See Reconnect for where the user
            // lands.
            ReconnectCommand = new Command(() =>
            {
                Reconnect();
            });

            // The banner is hidden only when PostOfflinePunches reports more than zero posted
            // punches. A result of zero or less leaves the banner visible.
            PostOfflinePunchesCommand = new Command(async () =>
            {
                if (await PostOfflinePunches() > 0)
                {
                    ShowOfflinePunchSection = false;
                }
            });

            // Unlike the other menu commands, this one does not check IsOnline. It awaits the
            // navigation before clearing the guard and IsBusy.
            HRSettingsTapCommand = new Command(async () =>
            {
                if (!MenuNavigationInProgress)
                {
                    if (MenuSelectedCommand.CanExecute(false))
                        MenuSelectedCommand.Execute(false);

                    IsBusy = true;
                    MenuNavigationInProgress = true;

                    await App.loginManager.NavigateToFenteRioPage(null, "HRSettingsView");

                    MenuNavigationInProgress = false;
                    IsBusy = false;
                }
            });

            IsMasterMode = false;

            // Device.OnPlatform takes iOS, Android and Windows values in that order, so icon paths
            // get no prefix on iOS, a "Drawable/" prefix on Android and an "Assets/" prefix on
            // Windows.
            var assetsPath = Device.OnPlatform("", "Drawable/", "Assets/");

            //Master Menu
            List<MenuItem> masterList = new List<MenuItem>();
            // The PageView numbers are read elsewhere. SelectedMasterMenuItem reacts to PageView
            // 5, the My Company entry, by opening the employee directory.
            masterList.Add(new MenuItem { PageView = 1, Icon = $"{assetsPath}dashboard.png", PageLabel = "Dashboard" });
            masterList.Add(new MenuItem { PageView = 3, Icon = $"{assetsPath}message.png", PageLabel = "Inbox" });
            masterList.Add(new MenuItem { PageView = 4, Icon = $"{assetsPath}myteam.png", PageLabel = "My Team" });
            masterList.Add(new MenuItem { PageView = 5, Icon = $"{assetsPath}CompanyDirectory.png", PageLabel = "My Company" });
            masterList.Add(new MenuItem { PageView = 6, Icon = $"{assetsPath}myself.png", PageLabel = "Myself" });
            masterList.Add(new MenuItem { PageView = 7, Icon = $"{assetsPath}setting.png", PageLabel = "Settings" });
            masterList.Add(new MenuItem { PageView = 8, Icon = $"{assetsPath}logout.png", PageLabel = "Logout" });

            // Selecting the first entry (PageView 1) goes through the property setter. Its
            // PageView-5 navigation branch does not fire, so construction causes no navigation.
            SelectedMasterMenuItem = masterList[0];
            MasterMenuList = new ObservableCollection<MenuItem>(masterList);

            // Myself must be built first: LoadMyTeamMenu does not touch the punch or Myself state,
            // but both loaders read IsOnline and the access flags set above.
            LoadMyselfMenu();
            LoadMyTeamMenu();

            // HRConfig and PayrollConfig are dereferenced directly here, so both must be non-null
            // when the menu is built.
            HasMyCompanyMenu = App.Context.HRConfig.myCompanyEnabled;
            // The home entry is hidden only when there is no employee profile and paychecks are
            // disabled. Either one alone keeps it visible.
            if (App.Context.Profile.Employee == null && !App.Context.PayrollConfig.payCheckEnabled)
                HasHomeMenu = false;
            else
                HasHomeMenu = true;
            // OfflinePunchCount is nullable, so both null and zero hide the section. A count such
            // as 3 is formatted into the UploadPunchString resource using the resource culture.
            if(App.OfflinePunchCount != null && App.OfflinePunchCount > 0)
            {
                UploadPunchString = string.Format(PortableResources.Resources.AppResources.Culture, PortableResources.Resources.AppResources.UploadPunchString, App.OfflinePunchCount.ToString());
                ShowOfflinePunchSection = true;
            }
            else
            {
                UploadPunchString = "";
                ShowOfflinePunchSection = false;
            }
            //Show Beakon admin section
            if (App.Context.Access != null && App.Context.Access.User != null)
            {
                // The beacon admin entry follows the user access record's flag. It stays hidden
                // when Access or Access.User is missing.
                HasBeaconAdmin = App.Context.Access.User.lEnableBeaconAdmin;
            }
            else
            {
                HasBeaconAdmin = false;
            }

        }

        /// <summary>
        /// Fills the Myself groups (HR, function keys, payroll, talent) and the separate punch
        /// list, and derives the heights and enable flags the view binds to. When the employee
        /// function keys are null, nothing inside the block runs: MyselfMenuList keeps its previous
        /// value and HasMyselfMenu follows it.
        /// </summary>
        void LoadMyselfMenu()
        {

            // This flag only affects how the header is drawn. Individual items carry their own
            // IsEnabled computed below.
            IsMyselfEnabled = HasEmployeeAccess && IsOnline;
            if (App.Context.Auth.MobileFunctionKey.Employee != null)
            {
                var hr = new MenuItemGroup();
                hr.GroupLabel = AppResources.HR;

                // Each HR entry is added only when its HR config switch is on, and is enabled only
                // when online.
                if (App.Context.HRConfig.personalInformationEnabled)
                    hr.Add(new MenuItem { PageLabel = AppResources.PersonalInformation, HCMPageEnum = (int)HCMPageEnum.PersonalInformation, IsEnabled = IsOnline });
                if (App.Context.HRConfig.emergencyContactsEnabled)
                    hr.Add(new MenuItem { PageLabel = AppResources.EmergencyContacts, HCMPageEnum = (int)HCMPageEnum.EmergencyContactsList, IsEnabled = IsOnline });
                if (App.Context.HRConfig.dependentsEnabled)
                    hr.Add(new MenuItem { PageLabel = AppResources.FamilyMembers, HCMPageEnum = (int)HCMPageEnum.FamilyMembers, IsEnabled = IsOnline });
                // Time off is left out of the HR group when the provisioning flag is set.
                if (App.Context.HRConfig.timeOffEnabled && !App.Context.Provisioning.dorneniaEnabled)
                    hr.Add(new MenuItem { PageLabel = AppResources.TimeOff, HCMPageEnum = (int)HCMPageEnum.TimeOffList, IsEnabled = IsOnline });
                if (App.Context.HRConfig.benefitsSummaryEnabled)
                    hr.Add(new MenuItem { PageLabel = AppResources.BenefitsSummary, HCMPageEnum = (int)HCMPageEnum.BenefitsSummary, IsEnabled = IsOnline });

                var myselfList = new List<MenuItemGroup>();
                // Groups are added only when non-empty, so an empty group never produces a header
                // row or height.
                if (hr.Count > 0)
                    myselfList.Add(hr);

                MenuItemGroup wfmItem = new MenuItemGroup();
                // Group that receives the non-punch employee function keys. Its label is a fixed
                // literal rather than a resource string.
                wfmItem.GroupLabel = "DorneNia";

                // Keys are sorted by cOrder before the language filter. Keys that the filter
                // appends from the en-US fallback end up after the translated keys, regardless of
                // their cOrder.
                List<MenuItem> funcKeyList = App.Context.Auth.MobileFunctionKey.Employee.OrderBy(a => a.cOrder).Select(a => new MenuItem
                {
                    FunctionKeyObject = a,
                    PageLabel = a.cDescription
                }
                ).ToList();

                funcKeyList = FilterFunckeyWithLanguage(funcKeyList);

                List<MenuItem> punchList = new List<MenuItem>();

                funcKeyList.ForEach(f =>
                {
                    // The four clock and break codes form the punch list. They stay enabled
                    // offline when their template type is OfflineEnabled. All other keys go to the
                    // function-key group and need a connection.
                    if ((f.FunctionKeyObject.nCode == (int)EmployeeFuncKeyCode.BreakOut || f.FunctionKeyObject.nCode == (int)EmployeeFuncKeyCode.ClockIn || f.FunctionKeyObject.nCode == (int)EmployeeFuncKeyCode.ClockOut || f.FunctionKeyObject.nCode == (int)EmployeeFuncKeyCode.BreakIn))
                    {
                        f.IsEnabled = IsOnline || f.FunctionKeyObject.nTemplateType == (int)FunctionKeyProfileTemplateType.OfflineEnabled;
                        punchList.Add(f);
                    }
                    else
                    {
                        f.IsEnabled = IsOnline;
                        wfmItem.Add(f);
                    }

                });

                if (wfmItem.Count > 0)
                    myselfList.Add(wfmItem);

                //Payroll Menu
                var pay = new MenuItemGroup();
                pay.GroupLabel = AppResources.Payroll;

                // payCheckEnabled controls both the Paychecks and the W2 entries. payInfoEnabled
                // controls only Pay Information.
                if (App.Context.PayrollConfig.payCheckEnabled)
                    pay.Add(new MenuItem { PageLabel = AppResources.Paychecks, HCMPageEnum = (int)HCMPageEnum.PayChecks, IsEnabled = IsOnline });
                if (App.Context.PayrollConfig.payInfoEnabled)
                    pay.Add(new MenuItem { PageLabel = AppResources.PayInformation, HCMPageEnum = (int)HCMPageEnum.PayInformation, IsEnabled = IsOnline });
                if (App.Context.PayrollConfig.payCheckEnabled)
                    pay.Add(new MenuItem { PageLabel = AppResources.W2, HCMPageEnum = (int)HCMPageEnum.W2List, IsEnabled = IsOnline });

                if (pay.Count > 0)
                    myselfList.Add(pay);

                if (App.Context.Provisioning != null)
                {
                    // Talent management needs talent or training enabled, and also a non-empty
                    // mobile client name. A null Provisioning object hides it.
                    HasTalentMenu = (App.Context.Provisioning.talentEnabled || App.Context.Provisioning.trainingEnabled) && !string.IsNullOrEmpty(App.Context.Provisioning.tmsMobileClientName);
                }
                else
                {
                    HasTalentMenu = false;
                }

                if (HasTalentMenu)
                {
                    var tm = new MenuItemGroup();
                    tm.GroupLabel = AppResources.TalentManagement;

                    // The single Home entry maps to the TMS page number. SetMainPage(int) opens
                    // that in the system browser instead of pushing a page.
                    tm.Add(new MenuItem { PageLabel = AppResources.Home, HCMPageEnum = (int)HCMPageEnum.TMS, IsEnabled = IsOnline });


                    myselfList.Add(tm);
                }
                //Update the height
                MyselfMenuList = new ObservableCollection<MenuItemGroup>(myselfList);
                // Each group contributes 45 plus 28 per item. For example, groups of 3 and 2 items
                // give (45+84)+(45+56)=230. When there are no groups, MyselfHeight keeps its
                // previous value.
                if (MyselfMenuList.Count > 0)
                {
                    var gHeight = 0;
                    foreach (var items in MyselfMenuList)
                        gHeight += (45 + (items.Count * 28));
                    MyselfHeight = gHeight;
                }


                // The beacon entry is marked with DeviceTemplate "M" and gets an empty
                // FunctionKey. The non-null key makes the Myself selector route it through
                // NavigateTo, and the "M" template then sends it to the beacon view. It is always
                // enabled.
                if (App.Context.Access.Employee != null)
                {
                    if (App.Context.Access.Employee.lBeaconEnabled)
                    {
                        //Add Beacon
                        MenuItem punchSimpleBeacon = new MenuItem
                        {
                            DeviceTemplate = "M",
                            PageView = 9,
                            PageLabel = AppResources.PunchWithBeacons,
                            FunctionKeyObject = new FenteRio.Data.Models.Base.FunctionKeyModel.FunctionKey(),
                            IsEnabled = true,
                        };
                        punchList.Add(punchSimpleBeacon);
                    }
                }

                //Check if Employee Punch
                if (punchList.Count(x=>x.IsEnabled) > 0 || IsOnline)
                    IsPunchMenuEnabled = true;
                else
                    IsPunchMenuEnabled = false;
                                
                // PunchHeight is 28 per entry plus 20. For example, 3 entries give 104. When the
                // list is empty, the punch section is hidden and PunchHeight keeps its previous
                // value.
                PunchMenuList = new ObservableCollection<MenuItem>(punchList);
                if (PunchMenuList.Count > 0)
                {
                    HasPunchMenu = true;
                    PunchHeight = ((PunchMenuList.Count) * 28) + 20;
                }
                else
                {
                    HasPunchMenu = false;
                }
            }
            // MyselfMenuList is null when the employee key block was skipped, which counts as no
            // Myself menu.
            HasMyselfMenu = MyselfMenuList != null ? MyselfMenuList.Count > 0 : false;
        }

        /// <summary>
        /// Builds the My Team groups: a direct-reports entry for managers with My Team enabled,
        /// plus the user function keys. It only ever sets HasMyTeamMenu to true. When no group is
        /// built, the constructor's value for HasMyTeamMenu and the other My Team properties stand.
        /// </summary>
        void LoadMyTeamMenu()
        {
            List<MenuItemGroup> teamList = new List<MenuItemGroup>();

            if (App.Context.HRAuth?.userIdentity?.isManager == true)
            {
                if (App.Context.HRConfig?.myTeamEnabled == true)
                {
                    var mDas = new MenuItemGroup();
                    mDas.GroupLabel = AppResources.HR;
                    // Direct reports reuses the employee directory page number. The My Team
                    // selector sets the user profile type before SetMainPage(int) opens it.
                    mDas.Add(new MenuItem { PageLabel = AppResources.MyDirectReports, HCMPageEnum = (int)HCMPageEnum.EmployeeDirectory, IsEnabled = IsOnline });
                    teamList.Add(mDas);
                }

            }

            // Created outside the null check so the IsMyTeamEnabled count below works even when
            // there are no user function keys.
            var wfmItem = new MenuItemGroup();
            if (App.Context.Auth.MobileFunctionKey.User != null)
            {
                wfmItem.GroupLabel = "DorneNia";
                List<MenuItem> funcKeyList = App.Context.Auth.MobileFunctionKey.User.OrderBy(a => a.cOrder).Select(a => new MenuItem
                {
                    FunctionKeyObject = a,
                    PageLabel = a.cDescription
                }
                ).ToList();

                funcKeyList = FilterFunckeyWithLanguage(funcKeyList);

                funcKeyList.ForEach(f =>
                {
                    // Only the mobile punch key can stay enabled offline, and only when its
                    // template type is OfflineEnabled. Every user key, punch or not, goes into the
                    // same group.
                    if (f.FunctionKeyObject.nCode == (int)FunctionKeyCode.MobilePunch)//IN/OUT punch for managers
                    {
                        f.IsEnabled = IsOnline || f.FunctionKeyObject.nTemplateType == (int)FunctionKeyProfileTemplateType.OfflineEnabled;
                    }
                    else
                    {
                        f.IsEnabled = IsOnline;
                    }
                    wfmItem.Add(f);
                });


                if (wfmItem.Count > 0)
                    teamList.Add(wfmItem);
            }

            if (teamList.Count > 0)
            {
                MyTeamMenuList = new ObservableCollection<MenuItemGroup>(teamList);
                if (MyTeamMenuList.Count > 0)
                {
                    int gHeight = 0;
                    foreach (var item in MyTeamMenuList)
                        gHeight += (45 + (item.Count * 28));
                    MyTeamHeight = gHeight;
                }
                // Offline, My Team can expand only when some function key is enabled. The manager
                // HR entry does not count because it is not in wfmItem.
                IsMyTeamEnabled = wfmItem.Count(x => x.IsEnabled) > 0 || IsOnline;

                HasMyTeamMenu = true;
            }

        }

        /// <summary>
        /// Reduces a multi-language key list to one language. It returns the list unchanged when it
        /// is empty or when any key has a null language. Otherwise it keeps the keys for the
        /// current setting's language, or the en-US keys when none match. Example: en-US keys with
        /// seq 1 to 5 and es-MX keys with seq 1, 2 and 4, with the setting "es": the counts differ,
        /// so the result is es-MX 1, 2, 4 followed by en-US 3 and 5.
        /// </summary>
        List<MenuItem> FilterFunckeyWithLanguage(List<MenuItem> FunckeyList)
        {
            if (FunckeyList.Count > 0)
            {
                foreach (MenuItem m in FunckeyList)
                {
                    // A single key without a language disables filtering for the whole list. This
                    // check also guarantees that the Trim calls below never see null.
                    if (m.FunctionKeyObject.FunckeyLanguage == null)
                        return FunckeyList;
                }

                // Language values are compared after trimming, against the code produced by
                // FunckeyLangConvert.
                if (FunckeyList.Where(x => x.FunctionKeyObject.FunckeyLanguage.Trim() == FunckeyLangConvert(App.Context.Settings.cLanguage).Trim()).ToList().Count != 0)
                {
                    // When the current language has as many keys as en-US, the current-language
                    // keys alone are assumed complete. When the counts differ, gaps are filled
                    // from en-US by matching iFunctionKeySeq. With the setting "en", both sides
                    // are en-US, the counts are equal, and only the en-US keys are kept.
                    if (FunckeyList.Where(x => x.FunctionKeyObject.FunckeyLanguage.Trim() == FunckeyLangConvert(App.Context.Settings.cLanguage).Trim()).ToList().Count != FunckeyList.Where(x => x.FunctionKeyObject.FunckeyLanguage.Trim() == FunckeyLangConvert("en-US").Trim()).ToList().Count)
                    {
                        List<MenuItem> FunckeyList_Fix = new List<MenuItem>();
                        List<MenuItem> FunckeyList_Display = new List<MenuItem>();

                        FunckeyList_Fix = FunckeyList.Where(x => x.FunctionKeyObject.FunckeyLanguage.Trim() == FunckeyLangConvert("en-US").Trim()).ToList();
                        FunckeyList_Display = FunckeyList.Where(x => x.FunctionKeyObject.FunckeyLanguage.Trim() == FunckeyLangConvert(App.Context.Settings.cLanguage).Trim()).ToList();
                        var FilteredFunckey = FunckeyList_Fix.Where(p => !FunckeyList_Display.Any(p2 => p2.FunctionKeyObject.iFunctionKeySeq == p.FunctionKeyObject.iFunctionKeySeq));
                        // The fallback keys are appended to the new current-language list, not to
                        // the caller's list.
                        FunckeyList = FunckeyList_Display;
                        foreach (MenuItem item in FilteredFunckey)
                        {
                            FunckeyList.Add(item);
                        }
                    }
                    else
                    {
                        FunckeyList = FunckeyList.Where(x => x.FunctionKeyObject.FunckeyLanguage.Trim() == FunckeyLangConvert(App.Context.Settings.cLanguage).Trim()).ToList();

                    }
                }
                else
                {
                    // When no key matches the current language, the menu falls back to en-US only.
                    // If no key is en-US either, the result is empty.
                    FunckeyList = FunckeyList.Where(x => x.FunctionKeyObject.FunckeyLanguage.Trim() == FunckeyLangConvert("en-US").Trim()).ToList();
                }
            }
            return FunckeyList;
        }

        /// <summary>
        /// Maps the app language setting to the culture codes stored on function keys. The match is
        /// exact and case-sensitive, so anything outside the five listed values, "ES" included,
        /// becomes "en-US".
        /// </summary>
        string FunckeyLangConvert(string SelectedLanguage)
        {
            string selectedLanguage = "";
            switch (SelectedLanguage)
            {
                case "en":
                    selectedLanguage = "en-US";
                    break;
                case "es":
                    selectedLanguage = "es-MX";
                    break;
                case "zh-hans":
                    selectedLanguage = "zh-CN";
                    break;
                case "zh-hant":
                    selectedLanguage = "zh-TW";
                    break;
                case "fr":
                    selectedLanguage = "fr-CA";
                    break;
                default:
                    selectedLanguage = "en-US";
                    break;
            }
            return selectedLanguage;
        }
        /// <summary>
        /// Opens the page for a function-key menu item. The beacon entry is recognised by its "M"
        /// template plus its localised label. Every other item has its key copied into the model
        /// type that SetMainPage(FunctionKey) expects.
        /// </summary>
        public async Task NavigateTo(MenuItem pSelectedMenuItem)
        {
            try
            {
                // An "M" item whose label does not match the beacon text does nothing.
                if (pSelectedMenuItem.DeviceTemplate == "M")
                {
                    if (pSelectedMenuItem.PageLabel == PortableResources.Resources.AppResources.PunchWithBeacons)
                    {
                        SetMainPage("PunchwithBeaconsView");
                    }
                }
                else
                {
                    // The menu stores the base-model FunctionKey, while navigation takes the
                    // separate FunctionKeyModel type, so each field is copied one by one. A field
                    // missing here will not reach the opened page.
                    var funcObj = pSelectedMenuItem.FunctionKeyObject;
                    var functionKeyModel = new FenteRio.Data.Models.FunctionKeyModel.FunctionKey();
                    functionKeyModel.cDescription = funcObj.cDescription;
                    functionKeyModel.cGroupNumbers = funcObj.cGroupNumbers;
                    functionKeyModel.cOrder = funcObj.cOrder;
                    functionKeyModel.iAccessSeq = funcObj.iAccessSeq;
                    functionKeyModel.iFunctionKeySeq = funcObj.iFunctionKeySeq;
                    functionKeyModel.iFunctionKeyTemplateID = funcObj.iFunctionKeyTemplateID;
                    functionKeyModel.nCode = funcObj.nCode;
                    functionKeyModel.nTemplateType = funcObj.nTemplateType;
                    functionKeyModel.nEmployeeKeyType = funcObj.nEmployeeKeyType;
                    functionKeyModel.IsBaseOnPayCodeSchedule = funcObj.IsBaseOnPayCodeSchedule;
                    functionKeyModel.IsEnableNote = funcObj.IsEnableNote;
                    functionKeyModel.IsSubmitRule = funcObj.IsSubmitRule;
                    functionKeyModel.FunckeyLanguage = funcObj.FunckeyLanguage;
                    functionKeyModel.lReasonCode = funcObj.lReasonCode;
                    functionKeyModel.nPayCode = funcObj.nPayCode;

                    SetMainPage(functionKeyModel);
                }
            }
            catch (Exception ex)
            {
                // Only exceptions thrown before SetMainPage reaches its first await land here,
                // because that method returns void.
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Chooses a page from the key's nCode, after the shared guard, IsBusy and a mobile version
        /// refresh whenever a token exists. An unknown code leaves the current page in place and
        /// just clears the flags. This overload has no catch, so the flags are reset only when the
        /// switch and navigation complete.
        /// </summary>
        private async void SetMainPage(FenteRio.Data.Models.FunctionKeyModel.FunctionKey pFunctionKeyObj)
        {
            if (!MenuNavigationInProgress)
            {
                if (MenuSelectedCommand.CanExecute(false))
                    MenuSelectedCommand.Execute(false);

                IsBusy = true;
                MenuNavigationInProgress = true;

                if (App.Context.Auth.uAuthToken != null)
                    await App.Context.GetMobileVersion();

                Page navPage = null;

                switch (pFunctionKeyObj.nCode)
                {
                    // The codes the comments mark as punch, clock-out exception and smart punch
                    // all get their page from the login manager, which receives the whole key.
                    case 51://punch
                    case 52://punch
                    case 53://punch
                    case 54://punch
                    case 71://punch
                    case 74: //clock out exception
                    case 78: //smart punch
                        navPage = App.loginManager.GetFenteRioPage(pFunctionKeyObj);
                        break;
                    case 58: //request time off
                        navPage = new RequestTimeOffView() { Title = pFunctionKeyObj.cDescription };
                        break;
                    case 70://Timesheet view
                        navPage = new TimesheetView(pFunctionKeyObj);
                        break;
                    case 63: //View Accrual
                        // IsEmployee picks the employee's own accrual view. Otherwise an employee
                        // search view is shown, which is the path for the user profile.
                        if (IsEmployee)
                            navPage = new ViewAccrualView() { Title = pFunctionKeyObj.cDescription };
                        else
                            navPage = new ViewAccrualEmployeeSearchView() { Title = pFunctionKeyObj.cDescription };
                        break;
                    case 65: //View Schedule
                        navPage = new ViewSchedulesView() { Title = pFunctionKeyObj.cDescription };
                        break;
                    case 68: //View Time off Request
                        navPage = new ViewTimeOffRequestView() { Title = pFunctionKeyObj.cDescription };
                        break;
                    case 73://Manager Correct Timesheets
                        navPage = new ManageTimeSheetView(pFunctionKeyObj) {Title = pFunctionKeyObj.cDescription };
                        break;
                    case 79://Timesheet daily approval
                        navPage = new TimesheetDailyApprovalView(pFunctionKeyObj) { Title = pFunctionKeyObj.cDescription }; ;
                        break;
                    case 76: //Manage Time off Request
                        navPage = new ManageTimeOffRequestsDualView(AppResources.MyTeam) { Title = pFunctionKeyObj.cDescription };
                        break;
                    case 77://Manage expense
                        navPage = new ExpenseView() { Title = pFunctionKeyObj.cDescription };
                        break;
                    case 80://FMLA
                        navPage = new FmlaView(pFunctionKeyObj) { Title = pFunctionKeyObj.cDescription };
                        break;
                    case 64: //View Points
                        // Same employee-or-search split as View Accrual.
                        if (IsEmployee)
                            navPage = new ViewPointView() { Title = pFunctionKeyObj.cDescription };
                        else
                            navPage = new ViewPointEmployeeSearchView() { Title = pFunctionKeyObj.cDescription };
                        break;
                    default:
                        break;
                }

                if (navPage != null)
                    App.loginManager.SetMasterDetailPage(new NavigationPage(navPage));

                MenuNavigationInProgress = false;
                IsBusy = false;
            }


        }

        /// <summary>
        /// Resolves the page through the login manager by name. A null result leaves the current
        /// page in place, and the flags are still cleared.
        /// </summary>
        private async void SetMainPage(string pPage)
        {
            if (!MenuNavigationInProgress)
            {

                if (MenuSelectedCommand.CanExecute(false))
                    MenuSelectedCommand.Execute(false);

                IsBusy = true;
                MenuNavigationInProgress = true;

                if (App.Context.Auth.uAuthToken != null)
                    await App.Context.GetMobileVersion();

                Page navPage = App.loginManager.GetFenteRioPage(pPage);

                if (navPage != null)
                    App.loginManager.SetMasterDetailPage(new NavigationPage(navPage));

                MenuNavigationInProgress = false;
                IsBusy = false;
            }
        }

        /// <summary>
        /// Opens an HR or payroll page by its HCM page number. Unlike the other two overloads, it
        /// does not invoke MenuSelectedCommand, and it wraps the work in try/catch so the guard and
        /// IsBusy are always reset.
        /// </summary>
        private async void SetMainPage(int pHCMPageEnum)
        {
            if (!MenuNavigationInProgress)
            {
                IsBusy = true;
                MenuNavigationInProgress = true;

                try
                {
                    MenuNavigationInProgress = true;

                    if (App.Context.Auth.uAuthToken != null)
                        await App.Context.GetMobileVersion();

                    Page navPage = null;

                    switch (pHCMPageEnum)
                    {
                        case (int)HCMPageEnum.EmployeeDirectory:
                            navPage = new EmployeeDirectoryView();
                            break;
                        case (int)HCMPageEnum.PayInformation:
                            navPage = new PayInformationView();
                            break;
                        case (int)HCMPageEnum.PayChecks:
                            navPage = new PaycheckListView(false);
                            break;
                        case (int)HCMPageEnum.DirectDeposit:
                            navPage = new DirectDepositListView(null);
                            break;
                        case (int)HCMPageEnum.Survey:
                            navPage = new FeedbackListView();
                            break;
                        case (int)HCMPageEnum.Courses:
                            navPage = new CourseListView();
                            break;
                        case (int)HCMPageEnum.FamilyMembers:
                            navPage = new DependentListView();
                            break;
                        case (int)HCMPageEnum.TaxSettings:
                            navPage = new TaxSettingsView();
                            break;
                        case (int)HCMPageEnum.PersonalInformation:
                            navPage = new PersonalInfoView();
                            break;
                        case (int)HCMPageEnum.TimeOffList:
                            navPage = new TimeOffHRView();
                            break;
                        case (int)HCMPageEnum.EmergencyContactsList:
                            navPage = new EmergencyContactListView();
                            break;
                        case (int)HCMPageEnum.W2List:
                            navPage = new W2ListView();
                            break;
                        case (int)HCMPageEnum.BenefitsSummary:
                            navPage = new BenefitsSummaryView();
                            break;
                        case (int)HCMPageEnum.TMS:
                            // TMS needs both the registration API URI and an API gateway token.
                            // When either is empty, the user gets the link error and no page
                            // changes.
                            if (!string.IsNullOrEmpty(App.Context.Registration.cHCMAppWebApiUri) &&
                                !string.IsNullOrEmpty(App.Context.HRAuth.apiGatewayToken))
                            {
                                string tenant = App.Context.Provisioning.clientName;
                                string accessToken = App.Context.HRAuth.apiGatewayToken;
                                string destination = "tmsmobile";
                                // Builds the query for the JWT sign-in endpoint from the client
                                // name, the gateway token and a fixed destination. The resulting
                                // address opens in the system-preferred browser, and navPage stays
                                // null.
                                string parameters = "c=" + tenant + "&token=" + accessToken + "&destination=" + destination;
                                await Browser.OpenAsync(new Uri(App.Context.GetWebApiUri("STS", "JWTSignin", parameters, WebApiUri.Coral)), BrowserLaunchMode.SystemPreferred);
                            }
                            else
                            {
                                DisplayError(AppResources.TalentManagementLinkError);
                            }
                            break;
                        default:
                            break;
                    }

                    if (navPage != null)
                        App.loginManager.SetMasterDetailPage(new NavigationPage(navPage));
                }
                catch (Exception ex)
                {
                    DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                    PostError(ex);
                }

                MenuNavigationInProgress = false;
                IsBusy = false;
            }
        }

        /// <summary>
        /// Re-authenticates with the stored registration user and password. For SSO registrations,
        /// the verify token is used as the password. Success shows the main page. A failed result
        /// routes by the login method: the passcode page for PIN, otherwise the login page.
        /// </summary>
        private async void Reconnect()
        {
            try
            {
                IsBusy = true;

                if (App.Context.Registration.IsSSOEnable)
                    App.Context.Password = App.Context.Registration.cVerifyToken;

                // The three empty strings are passed as is. The network state, notification token,
                // app type and OS type come from helpers on the base view model.
                var mobileAuth = await App.Context.GetMobileAuthentication<MobileAuthentication>(App.Context.Registration.cRegisterUserID, App.Context.Password, CheckNetworkConnection(), GetNotificationToken(), "", "", "", App.AppType, GetDeviceOSType());

                if (mobileAuth != null)
                {
                    App.loginManager.ShowMainPage();
                }
                else if (App.Context.Settings.nLoginMethod == (int)LoginMethodType.PIN)
                {
                    App.loginManager.ShowPasscodePage();
                }
                else
                {
                    App.loginManager.ShowLoginPage();
                }

                // IsBusy is cleared on both the success and the exception path. Page changes have
                // already been requested by this point.
                IsBusy = false;

            }
            catch (Exception ex)
            {
                IsBusy = false;
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }

        }

        #region Properties
        public bool IsOnline
        {
            get { return _isOnline; }
            set
            {
                _isOnline = value;
                OnPropertyChanged("IsOnline");
            }
        }

        public bool IsPunchMenuEnabled
        {
            get { return _isPunchMenuEnabled; }
            set
            {
                _isPunchMenuEnabled = value;
                OnPropertyChanged("IsPunchMenuEnabled");
            }
        }

        public bool IsMyTeamEnabled
        {
            get { return _isMyTeamEnabled; }
            set
            {
                _isMyTeamEnabled = value;
                OnPropertyChanged("IsMyTeamEnabled");
            }
        }

        public bool IsMyselfEnabled
        {
            get { return _isMyselfEnabled; }
            set
            {
                _isMyselfEnabled = value;
                OnPropertyChanged("IsMyselfEnabled");
            }
        }

        public ObservableCollection<MenuItemGroup> MenuList
        {
            get { return _menuList; }
            set
            {
                _menuList = value;
                OnPropertyChanged("MenuList");
            }
        }

        public ObservableCollection<MenuItem> MasterMenuList
        {
            get { return _MasterMenuList; }
            set
            {
                _MasterMenuList = value;
                OnPropertyChanged("MasterMenuList");
            }
        }

        /// <summary>
        /// Setting null is ignored and raises no change notification.
        /// </summary>
        public MenuItem SelectedMasterMenuItem
        {
            get { return _selectedMasterMenuItem; }
            set
            {
                if (value != null)
                {
                    // PageView 5 (My Company) swaps the detail page right away. This bypasses the
                    // navigation guard and IsBusy, and happens before the selection is stored.
                    if (value.PageView == 5)
                        App.loginManager.SetMasterDetailPage(new NavigationPage(new EmployeeDirectoryView()));

                    _selectedMasterMenuItem = value;
                    OnPropertyChanged("SelectedMasterMenuItem");
                }
            }
        }

        /// <summary>
        /// Selecting a Myself item switches the context to the employee profile and reloads its
        /// timesheet fields, even for disabled items. Disabled items are stored but do not
        /// navigate.
        /// </summary>
        public MenuItem SelectedMyselfMenuItem
        {
            get { return _selectedMyselfMenuItem; }
            set
            {
                try
                {
                    if (value != null)
                    {
                        App.Context.CurrentProfileType = ProfileType.Employee;
                        App.Context.SetTimesheetFieldsInContext();

                        _selectedMyselfMenuItem = value;

                        if (_selectedMyselfMenuItem.IsEnabled)
                        {
                            // Function-key and beacon items go through NavigateTo. HR, payroll and
                            // talent items carry only an HCM page number and go through
                            // SetMainPage(int). An item with neither does nothing.
                            if (_selectedMyselfMenuItem.FunctionKeyObject != null)
                            {
                                NavigateTo(_selectedMyselfMenuItem);
                            }
                            else if (_selectedMyselfMenuItem.HCMPageEnum > 0)
                            {
                                SetMainPage(_selectedMyselfMenuItem.HCMPageEnum);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                    PostError(ex);
                }
            }
        }

        /// <summary>
        /// Same routing as the Myself selector, but under the user profile type, so pages opened
        /// here act for the manager's team.
        /// </summary>
        public MenuItem SelectedMyTeamMenuItem
        {
            get { return _selectedMyTeamMenuItem; }
            set
            {
                try
                {
                    if (value != null)
                    {
                        App.Context.CurrentProfileType = ProfileType.User;
                        App.Context.SetTimesheetFieldsInContext();

                        _selectedMyTeamMenuItem = value;

                        if (_selectedMyTeamMenuItem.IsEnabled)
                        {
                            if (_selectedMyTeamMenuItem.FunctionKeyObject != null)
                            {
                                NavigateTo(_selectedMyTeamMenuItem);
                            }
                            else if (_selectedMyTeamMenuItem.HCMPageEnum > 0)
                            {
                                SetMainPage(_selectedMyTeamMenuItem.HCMPageEnum);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                    PostError(ex);
                }
            }
        }

        public bool HasWFMMenu
        {
            get { return _hasWFMMenu; }
            set
            {
                _hasWFMMenu = value;
                OnPropertyChanged("HasWFMMenu");
            }
        }

        public bool HasHomeMenu
        {
            get { return _hasHomeMenu; }
            set
            {
                _hasHomeMenu = value;
                OnPropertyChanged("HasHomeMenu");
            }
        }

        public bool HasMyCompanyMenu
        {
            get { return _hasMyCompanyMenu; }
            set
            {
                _hasMyCompanyMenu = value;
                OnPropertyChanged("HasMyCompanyMenu");
            }
        }

        public ObservableCollection<MenuItem> PunchMenuList
        {
            get { return _punchMenuList; }
            set
            {
                _punchMenuList = value;
                OnPropertyChanged("PunchMenuList");
            }
        }

        public bool HasPunchMenu
        {
            get { return _hasPunchMenu; }
            set
            {
                _hasPunchMenu = value;
                OnPropertyChanged("HasPunchMenu");
            }
        }

        public bool IsPunchExpanded
        {
            get { return _isPunchExpanded; }
            set
            {
                _isPunchExpanded = value;
                OnPropertyChanged("IsPunchExpanded");
            }
        }

        public double PunchHeight
        {
            get { return _PunchHeight; }
            set
            {
                _PunchHeight = value;
                OnPropertyChanged("PunchHeight");
            }
        }

        public ObservableCollection<MenuItemGroup> MyselfMenuList
        {
            get { return _myselfMenuList; }
            set
            {
                _myselfMenuList = value;
                OnPropertyChanged("MyselfMenuList");
            }
        }

        public bool HasMyselfMenu
        {
            get { return _hasMyselfMenu; }
            set
            {
                _hasMyselfMenu = value;
                OnPropertyChanged("HasMyselfMenu");
            }
        }

        public bool IsMyselfExpanded
        {
            get { return _isMyselfExpanded; }
            set
            {
                _isMyselfExpanded = value;
                OnPropertyChanged("IsMyselfExpanded");
            }
        }

        public double MyselfHeight
        {
            get { return _myselfHeight; }
            set
            {
                _myselfHeight = value;
                OnPropertyChanged("MyselfHeight");
            }
        }

        public ObservableCollection<MenuItemGroup> MyTeamMenuList
        {
            get { return _myTeamMenuList; }
            set
            {
                _myTeamMenuList = value;
                OnPropertyChanged("MyTeamMenuList");
            }
        }

        public bool HasMyTeamMenu
        {
            get { return _hasMyTeamMenu; }
            set
            {
                _hasMyTeamMenu = value;
                OnPropertyChanged("HasMyTeamMenu");
            }
        }

        public bool IsMyTeamExpanded
        {
            get { return _isMyTeamExpanded; }
            set
            {
                _isMyTeamExpanded = value;
                OnPropertyChanged("IsMyTeamExpanded");
            }
        }

        public double MyTeamHeight
        {
            get { return _myTeamHeight; }
            set
            {
                _myTeamHeight = value;
                OnPropertyChanged("MyTeamHeight");
            }
        }

        public bool HasTalentMenu
        {
            get { return _hasTalentMenu; }
            set
            {
                _hasTalentMenu = value;
                OnPropertyChanged("HasTalentMenu");
            }
        }

        public bool HasBeaconAdmin
        {
            get { return _hasBeaconAdmin; }
            set
            {
                _hasBeaconAdmin = value;
                OnPropertyChanged("HasBeaconAdmin");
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

        public bool ShowOfflinePunchSection
        {
            get { return _showOfflinePunchSection; }
            set
            {
                _showOfflinePunchSection = value;
                OnPropertyChanged("ShowOfflinePunchSection");
            }
        }
        public bool HasEmployeeAccess 
        { 
            get {return _hasEmployeeAccess;}
            set 
            {
                _hasEmployeeAccess = value; 
                OnPropertyChanged("HasEmployeeAccess");
            } 
        }
        public bool HasUserAccess
        {
            get { return _hasUserAccess; }
            set
            {
                _hasUserAccess = value;
                OnPropertyChanged("HasUserAccess");
            }
        }
        public ICommand HomeTapCommand { protected set; get; }
        public ICommand DashboardTapCommand { protected set; get; }
        public ICommand PunchTapCommand { protected set; get; }
        public ICommand MessagesTapCommand { protected set; get; }
        public ICommand MyTeamTapCommand { protected set; get; }
        public ICommand MyCompanyTapCommand { protected set; get; }
        public ICommand MyselfTapCommand { protected set; get; }
        public ICommand SettingsTapCommand { protected set; get; }
        public ICommand LogoutTapCommand { protected set; get; }
        /// <summary>
        /// Assigned by the owner of this view model, not here. Each navigation path except
        /// SetMainPage(int) and the PageView-5 selection executes it with false before changing the
        /// page.
        /// </summary>
        public ICommand MenuSelectedCommand { set; get; }
        public ICommand ReconnectCommand { protected set; get; }
        public ICommand PostOfflinePunchesCommand { protected set; get; }
        public ICommand HRSettingsTapCommand { protected set; get; }
        public ICommand BeaconAdminTapCommand { protected set; get; }

        /// <summary>
        /// One menu row. A row is routed by which field is set: FunctionKeyObject for function keys
        /// and the beacon entry, HCMPageEnum for HR, payroll and talent pages, and PageView for the
        /// master list.
        /// </summary>
        public class MenuItem
        {
            public string Icon { get; set; }
            public Type PageType { get; set; }
            public string PageLabel { get; set; }
            public string DeviceTemplate { get; set; }
            public int PageView { get; set; }
            public FunctionKey FunctionKeyObject { get; set; }
            /// <summary>
            /// Computed when the menu is built, mostly from IsOnline. The selectors skip navigation
            /// when it is false.
            /// </summary>
            public bool IsEnabled { get; set; }
            public int HCMPageEnum { get; set; }
        }

        /// <summary>
        /// A group of rows with a header label. It derives from List, so Count gives the row count
        /// used in the section height sums.
        /// </summary>
        public class MenuItemGroup : List<MenuItem>
        {
            public string GroupLabel { get; set; }
        }

        #endregion
    }
}
