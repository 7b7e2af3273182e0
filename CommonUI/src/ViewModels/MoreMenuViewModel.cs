/*
 * Builds and drives the modal "more" menu: a grid of navigation tiles plus the signed-in person's
 * name and photo. LoadData filters the tiles on connectivity, provisioning and config flags,
 * function keys and manager roles, then splits them into rows for the view to bind. Tapping a tile
 * runs NavigationItemTapCommand, which sets App.SelectedNavigationIndex and either replaces the
 * master-detail page through App.loginManager or opens the learning site in a browser. The
 * constructor only wires the commands, so the caller must run LoadData before the grid and profile
 * fields hold anything.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using CommonUI.Controls;
using CommonUI.Interface;
using CommonUI.Models;
using CommonUI.Views;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.Base.AuthenticationModel;
using PortableResources.Resources;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace CommonUI.ViewModels
{
    public class MoreMenuViewModel : BaseViewModel
    {
        /// <summary>
        /// LoadData starts a new row once the last row holds this many tiles; for example, 8 tiles
        /// give rows of 3, 3 and 2.
        /// </summary>
        private const int ItemsPerRow = 3;
        private ImageSource _empImage;
        private string _empFullName;

        private ObservableCollection<NavigationRow> _navigationGrid;
        private bool _hasEmployeeProfile;

        /// <summary>
        /// Stores the navigation used by CloseCommand and binds DataContext to the shared
        /// App.Context. LoadData is not called here.
        /// </summary>
        public MoreMenuViewModel(INavigation navigation)
        {
            CheckNetworkStatusWithTemplateTypeOffLine();
            _navigation = navigation;
            DataContext = App.Context;

            #region Command Binding

            // The footer's More item pushes MoreMenuView modally, so closing pops that modal and
            // uncovers the page underneath.
            CloseCommand = new Command(() =>
            {
                _navigation.PopModalAsync();
            });

            ProfileTapCommand = new Command(() =>
            {
                App.SelectedNavigationIndex = -2;
                App.loginManager.SetMasterDetailPage(new NavigationPage(new ProfileView()));
            });

            // The IsBusy guard drops any tap that arrives while an earlier one is still running,
            // which matters for the awaited browser launch in the learning case.
            NavigationItemTapCommand = new Command<NavigationItem>(async param =>
            {
                if (IsBusy)
                {
                    return;
                }
                IsBusy = true;

                // This is recorded before the switch, so it is updated even when App.loginManager
                // is null and nothing navigates; the expenses case overwrites it afterwards.
                App.SelectedNavigationIndex = param.Index;
                if (App.loginManager != null)
                {
                    switch (param.Index)
                    {
                        case (int)MobileNavigationIndex.HOME:
                            App.loginManager.SetMasterDetailPage(new NavigationPage(new FeedsView(false)));
                            break;

                        case (int)MobileNavigationIndex.TIME:
                            // The employee-facing destinations switch the current profile type to
                            // Employee before their view is built, while MY_TEAM switches it to
                            // Manager.
                            App.Context.CurrentProfileType = ProfileType.Employee;
                            App.loginManager.SetMasterDetailPage(new NavigationPage(new TimeDashboardView()));
                            break;

                        case (int)MobileNavigationIndex.PAY:
                            App.Context.CurrentProfileType = ProfileType.Employee;
                            App.loginManager.SetMasterDetailPage(new NavigationPage(new PaycheckDetailsView(0) { Title = AppResources.Pay }));
                            break;

                        case (int)MobileNavigationIndex.BENEFITS:
                            App.Context.CurrentProfileType = ProfileType.Employee;
                            App.loginManager.SetMasterDetailPage(new NavigationPage(new BenefitsSummaryView()));
                            break;

                        case (int)MobileNavigationIndex.MY_COMPANY:
                            App.Context.CurrentProfileType = ProfileType.Employee;
                            App.loginManager.SetMasterDetailPage(new NavigationPage(new EmployeeDirectoryView()));
                            break;

                        case (int)MobileNavigationIndex.MY_TEAM:
                            App.Context.CurrentProfileType = ProfileType.Manager;
                            App.loginManager.SetMasterDetailPage(new NavigationPage(new SubNavigationView(SubNavigationViewModel.MenuType.MYTEAM)));
                            break;

                        case (int)MobileNavigationIndex.LEARNING:
                            // Both the HCM web API address and the gateway token must be
                            // non-empty, otherwise only the error message is shown and no browser
                            // opens.
                            if (!string.IsNullOrEmpty(App.Context.Registration.cHCMAppWebApiUri) && !String.IsNullOrEmpty(App.Context.HRAuth.apiGatewayToken))
                            {
                                string client = App.Context.Provisioning.clientName;
                                string token = App.Context.HRAuth.apiGatewayToken;
                                string clientRedirect = "tmsmobile";

                                // The result has the form
                                // "c=<clientName>&token=<apiGatewayToken>&destination=tmsmobile"
                                // and is handed to GetWebApiUri together with the "STS" and
                                // "JWTSignin" segments to produce the address that is opened.
                                string arguments = "c=" + client + "&token=" + token + "&destination=" + clientRedirect;

                                string url = App.Context.GetWebApiUri("STS", "JWTSignin", arguments, WebApiUri.HCM_API);
                                // The call is awaited, so IsBusy stays true and further taps are
                                // ignored until the browser launch returns.
                                await Browser.OpenAsync(url, BrowserLaunchMode.SystemPreferred);
                            }
                            else
                            {
                                DisplayError(AppResources.TalentManagementLinkError);
                            }

                            break;

                        case (int)MobileNavigationIndex.MY_EXPENSES:
                            // This overwrites the index set before the switch.
                            App.SelectedNavigationIndex = -2;
                            App.Context.CurrentProfileType = ProfileType.Employee;
                            // The page title comes from the function key that LoadData stored on
                            // this item. That key is the first entry of a list LoadData checked to
                            // be non-empty, so it is set whenever this tile exists.
                            App.loginManager.SetMasterDetailPage(new NavigationPage(new ExpenseView() { Title = param.FunctionKey.cDescription }));
                            break;

                        case (int)MobileNavigationIndex.SETTINGS:
                            // Settings, beacon admin and sign-out pages are resolved by name
                            // through NavigateToFenteRioPage rather than being constructed here.
                            NavigateToFenteRioPage("SettingsMDView");
                            break;

                        case (int)MobileNavigationIndex.BEACON_ADMIN:
                            NavigateToFenteRioPage("BeaconNearView");
                            break;

                        case (int)MobileNavigationIndex.SIGNOUT:
                            NavigateToFenteRioPage("LogoutConfirmMDView");
                            break;
                    }
                }

                // This resets the guard only when the handler reaches its end.
                IsBusy = false;
            });

            #endregion
        }

        /// <summary>
        /// Looks the page up by name on the login manager and makes it the detail page. When no
        /// page is returned, nothing changes and the current page stays.
        /// </summary>
        private void NavigateToFenteRioPage(string pageName)
        {
            var page = App.loginManager.GetFenteRioPage(pageName);

            if (page != null)
            {
                App.loginManager.SetMasterDetailPage(new NavigationPage(page));
            }

        }

        /// <summary>
        /// Rebuilds every bound value from App.Context on each call. It returns without touching
        /// anything when the context is null.
        /// </summary>
        public void LoadData()
        {
            if (App.Context == null)
            {
                return;
            }

            // HasEmployeeProfile is true only when an employee record exists; a user-only login
            // gets false.
            HasEmployeeProfile = (App.Context.Profile.Employee != null);

            if (App.Context.Profile.Employee != null)
            {
                EmpFullName = App.Context.Profile.Employee.cFirstName + " " + App.Context.Profile.Employee.cLastName;

                // The photo is converted only when bytes exist, so a missing photo leaves EmpImage
                // at whatever it held before.
                if (App.Context.Profile.Employee.EmpImgBtye != null)
                {
                    EmpImage = DependencyService.Get<IImageProcess>().ConvertByteToImage(App.Context.Profile.Employee.EmpImgBtye);
                }
            }
            else
            {
                // With neither an employee nor a user record, EmpFullName keeps its previous
                // value.
                if (App.Context.Profile.User != null)
                {
                    EmpFullName = App.Context.Profile.User.cName;
                }
            }

            // Connectivity is sampled once here, so every online-only tile below reflects the same
            // moment.
            bool isOnline = Tools.IsOnline();

            var navList = new List<NavigationItem>();

            // List order becomes tile order: Home is always first and Sign Out always last, so the
            // grid never has fewer than two tiles.
            navList.Add(new NavigationItem { Index = (int)MobileNavigationIndex.HOME, Text = AppResources.Home, FontFamily = "FontAwesomeSolid", ImageCode = "\uf015", AutomationId = "aid_home_layout" });

            // The Time tile needs at least one employee function key, plus either the DorneNia
            // module being provisioned or the app itself being the DorneNia type.
            if (App.Context.Auth.MobileFunctionKey?.Employee != null && App.Context.Auth.MobileFunctionKey.Employee.Count > 0)
            {
                // check if DorneNia Module enabled
                if (App.Context.Provisioning.dorneniaEnabled || App.AppType == AppType.DorneNia)
                {
                    navList.Add(new NavigationItem { Index = (int)MobileNavigationIndex.TIME, Text = AppResources.Time, FontFamily = "FontAwesomeRegular", ImageCode = "\uf017", AutomationId = "aid_time_layout" });
                }
            }

            // Only Online function available below
            if (isOnline && App.Context.PayrollConfig.payCheckEnabled)
            {
                // Pay, Benefits and My Company each need both connectivity and their own config
                // flag.
                navList.Add(new NavigationItem { Index = (int)MobileNavigationIndex.PAY, Text = AppResources.Pay, FontFamily = "FontAwesomeRegular", ImageCode = "\uf3d1", AutomationId = "aid_pay_layout" });
            }
            if (isOnline && App.Context.HRConfig.benefitsSummaryEnabled)
            {
                navList.Add(new NavigationItem { Index = (int)MobileNavigationIndex.BENEFITS, Text = AppResources.Benefits, FontFamily = "FontAwesomeSolid", ImageCode = "\uf0e9", AutomationId = "aid_benefits_layout" });
            }
            if (isOnline && App.Context.HRConfig.myCompanyEnabled)
            {
                navList.Add(new NavigationItem { Index = (int)MobileNavigationIndex.MY_COMPANY, Text = AppResources.MyCompany, FontFamily = "FontAwesomeSolid", ImageCode = "\uf1ad", AutomationId = "aid_company_layout" });
            }
            // My Team depends only on the manager roles, so it appears offline as well.
            if (Tools.IsTimeManager() || Tools.IsHRManager())
            {
                navList.Add(new NavigationItem { Index = (int)MobileNavigationIndex.MY_TEAM, Text = AppResources.MyTeam, FontFamily = "FontAwesomeSolid", ImageCode = "\uf0c0", AutomationId = "aid_team_layout" });
            }

            // Learning needs connectivity, provisioning data, talent or training enabled, and a
            // non-empty TMS mobile client name.
            if (isOnline && App.Context.Provisioning != null)
            {
                if (App.Context.Provisioning.talentEnabled || App.Context.Provisioning.trainingEnabled)
                {
                    if (!string.IsNullOrEmpty(App.Context.Provisioning.tmsMobileClientName))
                    {
                        navList.Add(new NavigationItem { Index = (int)MobileNavigationIndex.LEARNING, Text = AppResources.Talent, FontFamily = "FontAwesomeSolid", ImageCode = "\uf19d", AutomationId = "aid_learning_layout" });
                    }
                }
            }

            // The expenses tile needs at least one employee function key with the expense menu
            // code, connectivity, and the same DorneNia condition as Time.
            var expenseCodeList = GetFunctionKeyListByCode(FunctionKeyCode.ExpenseMenuLinkMobileCode, ProfileType.Employee);
            if (isOnline && expenseCodeList.Count > 0)
            {
                if (App.Context.Provisioning.dorneniaEnabled || App.AppType == AppType.DorneNia)
                {
                    navList.Add(new NavigationItem { Index = (int)MobileNavigationIndex.MY_EXPENSES, Text = AppResources.MyExpenses, FontFamily = "FontAwesomeSolid", ImageCode = "\uf155", FunctionKey = expenseCodeList.FirstOrDefault(), AutomationId = "aid_expenses_layout" });
                }
            }

            if (isOnline)
            {
                // Settings is shown only when online.
                navList.Add(new NavigationItem { Index = (int)MobileNavigationIndex.SETTINGS, Text = AppResources.Settings, FontFamily = "FontAwesomeSolid", ImageCode = "\uf013", AutomationId = "aid_settings_layout" });
            }

            if (isOnline)
            {
                if (App.Context.Access?.User != null)
                {
                    // Beacon admin is shown only online and only for a user with the beacon admin
                    // flag set.
                    if (App.Context.Access.User.lEnableBeaconAdmin)
                    {
                        navList.Add(new NavigationItem { Index = (int)MobileNavigationIndex.BEACON_ADMIN, Text = AppResources.BeaconAdmin, FontFamily = "FontAwesomeSolid", ImageCode = "\uf21d", AutomationId = "aid_beaconAdmin_layout" });
                    }
                }
            }

            navList.Add(new NavigationItem { Index = (int)MobileNavigationIndex.SIGNOUT, Text = AppResources.SignOut, FontFamily = "FontAwesomeSolid", ImageCode = "\uf2f5", AutomationId = "aid_signOut_layout" });

            // The first row is created up front, so the loop can always take the last row without
            // an empty-list check.
            var grid = new List<NavigationRow>();

            // Add first row
            grid.Add(new NavigationRow()
            {
                RowNumber = 1,
                NavigationItems = new List<NavigationItem>()
            });

            foreach (var nav in navList)
            {
                var row = grid[grid.Count - 1];

                // A full last row causes a new one with RowNumber one past the current count,
                // which keeps rows numbered from 1 in order; for example, the 4th tile opens row
                // 2.
                if (row.NavigationItems.Count == ItemsPerRow)
                {
                    row = new NavigationRow
                    {
                        RowNumber = grid.Count + 1,
                        NavigationItems = new List<NavigationItem>()
                    };

                    grid.Add(row);
                }

                row.NavigationItems.Add(nav);
            }
            // The whole collection is replaced rather than edited, so the view rebinds the grid
            // through a single property change.
            NavigationGrid = new ObservableCollection<NavigationRow>(grid);
        }

        /// <summary>
        /// This setter and the three below raise PropertyChanged on every assignment, even when the
        /// value is unchanged.
        /// </summary>
        public ImageSource EmpImage
        {
            get { return _empImage; }
            set
            {
                _empImage = value;
                OnPropertyChanged(nameof(EmpImage));
            }
        }

        public string EmpFullName
        {
            get { return _empFullName; }
            set
            {
                _empFullName = value;
                OnPropertyChanged(nameof(EmpFullName));
            }
        }

        public ObservableCollection<NavigationRow> NavigationGrid
        {
            get { return _navigationGrid; }
            set
            {
                _navigationGrid = value;
                OnPropertyChanged(nameof(NavigationGrid));
            }
        }

        public bool HasEmployeeProfile
        {
            get { return _hasEmployeeProfile; }
            set { _hasEmployeeProfile = value; OnPropertyChanged(nameof(HasEmployeeProfile)); }
        }

        public ICommand CloseCommand { get; set; }

        public ICommand NavigationItemTapCommand { get; set; }

        public ICommand ProfileTapCommand { get; set; }

        /// <summary>
        /// A single row of the tile grid: RowNumber counts from 1, and NavigationItems holds at
        /// most ItemsPerRow tiles.
        /// </summary>
        public class NavigationRow
        {
            public int RowNumber { get; set; }

            public List<NavigationItem> NavigationItems { get; set; }
        }
    }
}
