/*
 * Builds the submenu for one of three areas (Time, Pay or My Team) and turns taps on its items
 * into page navigation. The constructor records the area and wires a tap command, and LoadData
 * must run before the list is shown: it sets the context's profile type, then builds a list of
 * NavigationItem values from the function keys in the login context or from payroll and HR
 * settings. Function keys are filtered by language, with English filling gaps, and each item is
 * enabled according to connectivity and whether it works offline. The tap command reads an item's
 * FunctionKey.nCode, or its Index when there is no key, to decide which page to push.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using PortableResources.Resources;

using Xamarin.Forms;
using System.Windows.Input;
using FenteRio.Data.Enumerations;
using CommonUI.Utilities;
using CommonUI.Models;
using CommonUI.Views;
using FenteRio.Data.Models.Base.FunctionKeyModel;

namespace CommonUI.ViewModels
{
    public class SubNavigationViewModel : BaseViewModel
    {
        /// <summary>
        /// Selects which list LoadData builds and which set of function keys LoadTimeNavigationList
        /// reads.
        /// </summary>
        public enum MenuType
        {
            TIME,

            PAY,

            MYTEAM
        }

        MenuType _menuType;

        string _MenuTitle;
        ObservableCollection<NavigationItem> _navigationList;
        bool _showOfflineSection;

        public SubNavigationViewModel(INavigation navigation, MenuType menuType)
        {
            CheckNetworkStatusWithTemplateTypeOffLine();
            _navigation = navigation;

            _menuType = menuType;

            NavigationItemTapCommand = new Command<NavigationItem>(async (param) =>
            {
                // Ignores taps while a previous page push is still running and taps on disabled
                // items. Disabled items are offline-only entries shown while there is no
                // connection.
                if (IsBusy || !param.IsEnabled)
                    return;

                IsBusy = true;

                Page page = null;

                // Items built from function keys carry a FunctionKey, but the Pay items and the My
                // Direct Reports item have none. Those items are routed by Index in the else
                // branch instead.
                FunctionKey functionkeyObject = param.FunctionKey;

                if (functionkeyObject != null)
                {
                    switch (functionkeyObject.nCode)
                    {
                        // These codes are resolved by the login manager from the full function
                        // key. They are the same codes that LoadTimeNavigationList allows to stay
                        // enabled offline, plus the two team timesheet codes.
                        case (int)Enumeration.Menu.PUNCH:
                        case (int)Enumeration.Menu.TIMESUMMARY:
                        case (int)Enumeration.Menu.TIMEOFFBALANCE:
                        case (int)Enumeration.Menu.TIMEOFFREQUEST:

                        case (int)Enumeration.Menu.TEAMTIMEOFFREQUEST:
                        case (int)Enumeration.Menu.TEAMTIMESHEET:
                        case (int)Enumeration.Menu.TEAMTIMESUMMARY:

                            page = App.loginManager.GetFenteRioPage(param.FunctionKey);
                            break;
                        case (int)Enumeration.Menu.REPORTTIME:
                            page = new RequestTimeOffView { Title = functionkeyObject.cDescription };
                            break;
                        case (int)Enumeration.Menu.TIMESHEET:
                            page = new TimesheetView(param.FunctionKey);
                            break;
                        case (int)Enumeration.Menu.ACCRUALS:
                            page = IsEmployee ? new ViewAccrualView { Title = functionkeyObject.cDescription } :
                                new ViewAccrualEmployeeSearchView { Title = functionkeyObject.cDescription };
                            break;
                        case (int)Enumeration.Menu.VIEWSCHEDULE:
                            page = new ViewSchedulesView { Title = functionkeyObject.cDescription };
                            break;
                        case (int)Enumeration.Menu.VIEWTIMEOFFREQ:
                            page = new ViewTimeOffRequestView { Title = functionkeyObject.cDescription };
                            break;
                        // Reached by the dashboard item that LoadTimeNavigationList inserts at the
                        // top of the list. That item's FunctionKey carries only the HOME code.
                        case (int)Enumeration.Menu.HOME:
                            page = App.loginManager.GetFenteRioPage(
                                Enumeration.TemplateName.DashboardView.ToString());
                            break;
                        case (int)Enumeration.Menu.MANAGETIMESHEET:
                            page = new ManageTimeSheetView(param.FunctionKey) { Title = functionkeyObject.cDescription };
                            break;
                        case (int)Enumeration.Menu.MANAGEDAILYTIMESHEET:
                            page = new TimesheetDailyApprovalView(param.FunctionKey) { Title = functionkeyObject.cDescription };
                            break;
                        case (int)Enumeration.Menu.MANAGETIMEOFFREQUEST:
                            page = new ManageTimeOffRequestsDualView(AppResources.MyTeam) { Title = functionkeyObject.cDescription };
                            break;
                        case (int)Enumeration.Menu.EXPENSE:
                            page = new ExpenseView { Title = functionkeyObject.cDescription };
                            break;
                        case (int)Enumeration.Menu.TMPMANAGEFMLA:
                            page = new FmlaView(param.FunctionKey) { Title = functionkeyObject.cDescription };
                            break;
                        case (int)Enumeration.Menu.VIEWPOINT:
                            page = IsEmployee ? new ViewPointView { Title = functionkeyObject.cDescription } :
                                new ViewPointEmployeeSearchView { Title = functionkeyObject.cDescription };
                            break;
                        // Reached by the beacon item that LoadTimeNavigationList inserts at
                        // position 1 for the Time menu.
                        case (int)Enumeration.Menu.PUNCHWITHBEACONS:
                            page = App.loginManager.GetFenteRioPage(Enumeration.TemplateName.PunchwithBeaconsView.ToString());
                            break;
                    }
                }
                else
                {
                    // These numbers match the Index values given by LoadPayNavigationList (2, 3,
                    // 17) and LoadMyTeamNavigationList (1). An Index with no case leaves page
                    // null, so nothing is pushed.
                    switch (param.Index)
                    {
                        case 1:
                            page = new EmployeeDirectoryView();
                            break;
                        case 2:
                            page = new PaycheckListView(false);
                            break;
                        case 3:
                            page = new PayInformationView();
                            break;

                        case 17:
                            page = new W2ListView();
                            break;
                    }
                }

                if (page != null)
                {
                    await _navigation.PushAsync(page);
                }

                // Reached whether or not a page was pushed, so an unmatched code or index still
                // releases the busy flag.
                IsBusy = false;
            });
        }

        public void LoadData()
        {
            // Runs before the menu is built on every load, whichever menu type is shown.
            AutoPostOfflinePunches();

            if (_menuType == MenuType.TIME)
            {
                // The profile type is set before the list is built, so the pages opened from this
                // menu see Employee or User according to the menu.
                App.Context.CurrentProfileType = ProfileType.Employee;
                App.Context.SetTimesheetFieldsInContext();
                MenuTitle = AppResources.Time;
                NavigationList = new ObservableCollection<NavigationItem>(LoadTimeNavigationList());
            }
            else if (_menuType == MenuType.PAY)
            {
                App.Context.CurrentProfileType = ProfileType.Employee;
                MenuTitle = AppResources.Pay;
                NavigationList = new ObservableCollection<NavigationItem>(LoadPayNavigationList());
            }
            else if (_menuType == MenuType.MYTEAM)
            {
                App.Context.CurrentProfileType = ProfileType.User;
                App.Context.SetTimesheetFieldsInContext();
                MenuTitle = AppResources.MyTeam;
                NavigationList = new ObservableCollection<NavigationItem>(LoadMyTeamNavigationList());
            }


        }




        /// <summary>
        /// Builds the function-key-driven list for both the Time and My Team menus, since _menuType
        /// decides whether Employee or User keys are read. If the chosen key collection is null,
        /// the list starts empty. In that case no dashboard item is added and an empty list is
        /// returned.
        /// </summary>
        List<NavigationItem> LoadTimeNavigationList()
        {
            var functionkeyList = new ObservableCollection<FunctionKey>();

            if (_menuType == MenuType.TIME && App.Context.Auth.MobileFunctionKey.Employee != null)
            {
                functionkeyList = App.Context.Auth.MobileFunctionKey.Employee;
            }
            else if (_menuType == MenuType.MYTEAM && App.Context.Auth.MobileFunctionKey.User != null)
            {
                functionkeyList = App.Context.Auth.MobileFunctionKey.User;
            }

            // TEAMTIMESUMMARY keys are always dropped from the list. The rest are sorted by cOrder
            // and paired with their description as the label.
            var functionKeyList = functionkeyList.Where(a => a.nCode != (int)Enumeration.Menu.TEAMTIMESUMMARY)
                                                 .OrderBy(a => a.cOrder).Select(a => new { FunctionKeyObject = a, PageLabel = a.cDescription }).ToList();

            // Language filtering happens only when every key has a FunckeyLanguage. If even one is
            // null, all keys of every language are kept unfiltered.
            if (functionKeyList.Count(x => x.FunctionKeyObject.FunckeyLanguage == null) == 0)
            {
                // Checks whether any key matches the selected language after FunckeyLangConvert
                // maps it to a regional tag.
                if (functionKeyList.Where(x => x.FunctionKeyObject.FunckeyLanguage.Trim() == FunckeyLangConvert(App.Context.Settings.cLanguage).Trim()).ToList().Count != 0)
                {
                    //If the selected language and English have a different number of records
                    //fill the gaps with English records
                    if (functionKeyList.Where(x => x.FunctionKeyObject.FunckeyLanguage.Trim() == FunckeyLangConvert("en-US").Trim()).ToList().Count != functionKeyList.Where(x => x.FunctionKeyObject.FunckeyLanguage.Trim() == FunckeyLangConvert(App.Context.Settings.cLanguage).Trim()).ToList().Count)
                    {
                        var FunckeyList_English = functionKeyList.Where(x => x.FunctionKeyObject.FunckeyLanguage.Trim() == FunckeyLangConvert("en-US").Trim()).ToList();

                        //First we will get the Records of Selected Language
                        var FunckeyList_Language = functionKeyList.Where(x => x.FunctionKeyObject.FunckeyLanguage.Trim() == FunckeyLangConvert(App.Context.Settings.cLanguage).Trim()).ToList();

                        //Get all records from the English language list which are not in the List_Language list
                        var rest = FunckeyList_English.Where(p => !FunckeyList_Language.Any(p2 => p2.FunctionKeyObject.iFunctionKeySeq == p.FunctionKeyObject.iFunctionKeySeq));

                        //Add the rest records to the FunckeyList_Language list
                        functionKeyList = FunckeyList_Language;

                        foreach (var r in rest)
                        {
                            functionKeyList.Add(r);
                        }
                    }
                    else
                    {
                        // Equal counts keep only the selected-language keys. An unmapped language
                        // converts to en-US, so this path then keeps the English keys.
                        functionKeyList = functionKeyList.Where(x => x.FunctionKeyObject.FunckeyLanguage.Trim() == FunckeyLangConvert(App.Context.Settings.cLanguage).Trim()).ToList();
                    }
                }
                else
                {
                    //If there are no records found with the selected language
                    //Load English records
                    functionKeyList = functionKeyList.Where(x => x.FunctionKeyObject.FunckeyLanguage.Trim() == FunckeyLangConvert("en-US").Trim()).ToList();
                }
            }


            // Each key is copied field by field into the FunctionKey type held by NavigationItem.
            // Index takes the key's nCode, and the AutomationId embeds that code.
            var navList = functionKeyList.Select(wfm => new NavigationItem
            {
                Index = wfm.FunctionKeyObject.nCode,
                Text = wfm.PageLabel,
                FunctionKey = new FenteRio.Data.Models.FunctionKeyModel.FunctionKey() { cDescription = wfm.FunctionKeyObject.cDescription, cGroupNumbers = wfm.FunctionKeyObject.cGroupNumbers, cOrder = wfm.FunctionKeyObject.cOrder, iAccessSeq = wfm.FunctionKeyObject.iAccessSeq, iFunctionKeySeq = wfm.FunctionKeyObject.iFunctionKeySeq, iFunctionKeyTemplateID = wfm.FunctionKeyObject.iFunctionKeyTemplateID, nCode = wfm.FunctionKeyObject.nCode, nTemplateType = wfm.FunctionKeyObject.nTemplateType, nEmployeeKeyType = wfm.FunctionKeyObject.nEmployeeKeyType, IsBaseOnPayCodeSchedule = wfm.FunctionKeyObject.IsBaseOnPayCodeSchedule, IsEnableNote = wfm.FunctionKeyObject.IsEnableNote, IsSubmitRule = wfm.FunctionKeyObject.IsSubmitRule, FunckeyLanguage = wfm.FunctionKeyObject.FunckeyLanguage, lReasonCode = wfm.FunctionKeyObject.lReasonCode, nPayCode = wfm.FunctionKeyObject.nPayCode},
                AutomationId = $"aid_{wfm.FunctionKeyObject.nCode}Code_layout"
            }).ToList();

            bool isOnline = CommonUI.Utilities.Tools.IsOnline();

            navList.ForEach(item =>
            {
                // Only punch, time summary, time-off balance, time-off request and team time-off
                // request may stay enabled offline, and only when their template type is
                // OfflineEnabled. Every other item is enabled only while online.
                if (item.FunctionKey.nCode != (int)Enumeration.Menu.PUNCH
                        && item.FunctionKey.nCode != (int)Enumeration.Menu.TIMESUMMARY
                        && item.FunctionKey.nCode != (int)Enumeration.Menu.TIMEOFFBALANCE
                        && item.FunctionKey.nCode != (int)Enumeration.Menu.TIMEOFFREQUEST
                        && item.FunctionKey.nCode != (int)Enumeration.Menu.TEAMTIMEOFFREQUEST)
                    item.IsEnabled = isOnline;
                else

                    item.IsEnabled = isOnline || item.FunctionKey.nTemplateType == (int)FunctionKeyProfileTemplateType.OfflineEnabled;
            });

            // The dashboard and beacon items are added only when at least one function key
            // survived filtering.
            if (functionKeyList.Count > 0)
            {
                navList.Insert(0, new NavigationItem
                {
                    Index = (int)Enumeration.Menu.HOME,
                    Text = AppResources.TimeDashboard,
                    FunctionKey = new FenteRio.Data.Models.FunctionKeyModel.FunctionKey() { nCode = (int)Enumeration.Menu.HOME },
                    IsEnabled = isOnline,
                    AutomationId = $"aid_timeDashboard_layout"
                });

                // Beacon punching is offered only in the Time menu and only when the employee
                // access record has beacons enabled. Unlike the other items, it is enabled
                // regardless of connectivity.
                if (_menuType == MenuType.TIME && App.Context.Access.Employee != null && App.Context.Access.Employee.lBeaconEnabled)
                {
                    navList.Insert(1, new NavigationItem
                    {
                        Index = (int)Enumeration.Menu.PUNCHWITHBEACONS,
                        Text = AppResources.PunchWithBeacons,
                        FunctionKey = new FenteRio.Data.Models.FunctionKeyModel.FunctionKey() { nCode = (int)Enumeration.Menu.PUNCHWITHBEACONS },
                        IsEnabled = true,
                        AutomationId = $"aid_beaconPunch_layout"
                    });

                }
            }


            return navList;
        }

        /// <summary>
        /// Builds the Pay items from payroll configuration flags. Paychecks and W-2 both depend on
        /// payCheckEnabled, while Pay Information depends on payInfoEnabled. All three are enabled
        /// only while online. None has a FunctionKey, so taps route by Index.
        /// </summary>
        List<NavigationItem> LoadPayNavigationList()
        {
            bool isOnline = CommonUI.Utilities.Tools.IsOnline();
            var navList = new List<NavigationItem>();

            if (App.Context.PayrollConfig.payCheckEnabled)
            {
                navList.Add(new NavigationItem { Index = 2, Text = AppResources.Paychecks, IsEnabled = isOnline, AutomationId = $"aid_payCheck_layout" });
            }

            if (App.Context.PayrollConfig.payInfoEnabled)
            {
                navList.Add(new NavigationItem { Index = 3, Text = AppResources.PayInformation, IsEnabled = isOnline, AutomationId = $"aid_payInfo_layout" });
            }

            if (App.Context.PayrollConfig.payCheckEnabled)
            {
                navList.Add(new NavigationItem { Index = 17, Text = AppResources.W2, IsEnabled = isOnline, AutomationId = $"aid_w2_layout" });
            }

            return navList;
        }

        List<NavigationItem> LoadMyTeamNavigationList()
        {
            var navList = new List<NavigationItem>();
            // The null-conditional chain treats a missing HR auth record, a missing user identity
            // or a false flag alike as not a manager.
            bool isManager = App.Context.HRAuth?.userIdentity?.isManager == true;
            if (isManager)
            {
                if (App.Context.HRConfig?.myTeamEnabled == true)
                {
                    navList.Add(new NavigationItem { Index = 1, Text = AppResources.MyDirectReports, IsEnabled = Tools.IsOnline(), AutomationId = $"aid_companyDirectory_layout" });
                }
            }

            // The team function keys are appended after the direct-reports item. Because _menuType
            // is MYTEAM here, LoadTimeNavigationList reads the User keys and adds no beacon item.
            if (App.Context.Access.User != null)
            {
                navList.AddRange(LoadTimeNavigationList());
            }

            return navList;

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

        public ObservableCollection<NavigationItem> NavigationList
        {
            get
            {
                return _navigationList;
            }
            set
            {
                _navigationList = value;
                OnPropertyChanged("NavigationList");
            }
        }

        public bool ShowOfflineSection
        {
            get
            {
                return _showOfflineSection;
            }
            set
            {
                _showOfflineSection = value;
                OnPropertyChanged("ShowOfflineSection");
            }
        }

        public ICommand NavigationItemTapCommand { protected set; get; }




        /// <summary>
        /// Maps the app's language setting to the regional tag stored on function keys. Examples:
        /// "es" gives "es-MX", and "zh-hant" gives "zh-TW". Any other value, including regional
        /// tags themselves, falls back to "en-US". The match is exact and case-sensitive.
        /// </summary>
        string FunckeyLangConvert(string SelectedLanguage)
        {
            string SelectedLanguageValue = "";
            switch (SelectedLanguage)
            {
                case "en":
                    SelectedLanguageValue = "en-US";
                    break;
                case "es":
                    SelectedLanguageValue = "es-MX";
                    break;
                case "zh-hans":
                    SelectedLanguageValue = "zh-CN";
                    break;
                case "zh-hant":
                    SelectedLanguageValue = "zh-TW";
                    break;
                case "fr":
                    SelectedLanguageValue = "fr-CA";
                    break;
                default:
                    SelectedLanguageValue = "en-US";
                    break;
            }
            return SelectedLanguageValue;
        }
    }
}
