/*
 * Drives the bottom navigation bar: LoadData fills NavigationList with Home, up to three optional
 * tiles and a final More tile, and highlights the tile whose index matches
 * App.SelectedNavigationIndex. The optional tiles use the same gating as the more menu. Tapping a
 * tile moves the highlight, records the selection, and swaps the master-detail page through
 * App.loginManager. More opens the full menu as a modal instead, and online-only destinations fall
 * back to the feed when connectivity has dropped since loading.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using CommonUI.Controls;
using CommonUI.Models;
using CommonUI.Views;
using FenteRio.Data.Enumerations;
using PortableResources.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace CommonUI.ViewModels
{
    public class NavigationFooterViewModel : BaseViewModel
    {
        private ObservableCollection<NavigationItem> _navigationList;

        /// <summary>
        /// LoadData runs only when IsClock is false; otherwise NavigationList keeps its current
        /// value until LoadData is called.
        /// </summary>
        public NavigationFooterViewModel(INavigation navigation)
        {
            _navigation = navigation;

            if (!IsClock)
            {
                LoadData();
            }

            #region Command Binding

            // The IsBusy guard ignores taps while an earlier tap, such as the awaited modal push,
            // is still in progress.
            NavigationItemTapCommand = new Command<NavigationItem>(async param =>
            {
                if (IsBusy)
                {
                    return;
                }
                IsBusy = true;
                // The finally block clears IsBusy even when navigation throws or the modal push
                // faults, so the bar cannot stay locked.
                try
                {

                // The highlight moves at once: every flag is cleared, then the tapped item is set.
                // ForEach here is the IEnumerable extension from Xamarin.Forms.Internals.
                NavigationList.ForEach(item => item.IsSelected = false);
                param.IsSelected = true;

                // More is not recorded as the selection, so the next LoadData still highlights the
                // page that was open beneath the modal menu.
                if (param.Index != (int)MobileNavigationIndex.MORE)
                {
                    App.SelectedNavigationIndex = param.Index;
                }

                // Connectivity is read again at tap time because these tiles were chosen by
                // whatever state held when LoadData last ran.
                bool online = Tools.IsOnline();

                if (App.loginManager != null)
                {
                    switch (param.Index)
                    {
                        case (int)MobileNavigationIndex.HOME:
                            App.loginManager.SetMasterDetailPage(new NavigationPage(new FeedsView(false)));
                            break;

                        case (int)MobileNavigationIndex.TIME:
                            App.Context.CurrentProfileType = ProfileType.Employee;
                            App.loginManager.SetMasterDetailPage(new NavigationPage(new TimeDashboardView()));
                            break;

                        case (int)MobileNavigationIndex.PAY:
                            // When connectivity has dropped since loading, the Pay, Benefits and
                            // My Company cases open the feed instead of their page.
                            if (online)
                            {
                                App.Context.CurrentProfileType = ProfileType.Employee;
                                App.loginManager.SetMasterDetailPage(new NavigationPage(new PaycheckDetailsView(0) { Title = AppResources.Pay }));
                            }
                            else
                            {
                                App.loginManager.SetMasterDetailPage(new NavigationPage(new FeedsView(false)));
                            }
                            break;

                        case (int)MobileNavigationIndex.BENEFITS:
                            if (online)
                            {
                                App.Context.CurrentProfileType = ProfileType.Employee;
                                App.loginManager.SetMasterDetailPage(new NavigationPage(new BenefitsSummaryView()));
                            }
                            else
                            {
                                App.loginManager.SetMasterDetailPage(new NavigationPage(new FeedsView(false)));
                            }
                            break;

                        case (int)MobileNavigationIndex.MY_COMPANY:
                            if (online)
                            {
                                App.Context.CurrentProfileType = ProfileType.Employee;
                                App.loginManager.SetMasterDetailPage(new NavigationPage(new EmployeeDirectoryView()));
                            }
                            else
                            {
                                App.loginManager.SetMasterDetailPage(new NavigationPage(new FeedsView(false)));
                            }
                            break;

                        case (int)MobileNavigationIndex.MY_TEAM:
                            App.Context.CurrentProfileType = ProfileType.Manager;
                            App.loginManager.SetMasterDetailPage(new NavigationPage(new SubNavigationView(SubNavigationViewModel.MenuType.MYTEAM)));
                            break;

                        case (int)MobileNavigationIndex.MORE:
                            // The full menu is pushed modally on this bar's navigation; it closes
                            // itself with PopModalAsync.
                            await _navigation.PushModalAsync(new MoreMenuView());
                            break;

                        default:
                            break;
                    }

                    IsBusy = false;
                }
                }
                finally
                {
                    IsBusy = false;
                }
            });

            #endregion
        }

        /// <summary>
        /// Builds a fresh list on each call and replaces NavigationList, so any earlier highlight
        /// is discarded.
        /// </summary>
        public void LoadData()
        {
            var navList = new List<NavigationItem>();

            //always add  home 
            navList.Add(new NavigationItem { Index = (int)MobileNavigationIndex.HOME, Text = AppResources.Home, FontFamily = "FontAwesomeSolid", ImageCode = "\uf015", IsSelected = false, AutomationId = "aid_footerHome_layout" });

            bool online = Tools.IsOnline();

            if (App.Context != null)
            {
                // Without App.Context, only Home and More are added.
                if (App.Context.Auth.MobileFunctionKey.Employee != null && App.Context.Auth.MobileFunctionKey.Employee.Count > 0)
                {
                    // check if DorneNia Module enabled
                    if (App.Context.Provisioning.dorneniaEnabled || App.AppType == AppType.DorneNia)
                    {
                        // Each optional tile is added only while fewer than 4 items exist, so Home
                        // plus at most three optional tiles are kept. With Time, Pay, Benefits and
                        // My Company all enabled, My Company is dropped because the count has
                        // already reached 4.
                        if (navList.Count < 4) navList.Add(new NavigationItem { Index = (int)MobileNavigationIndex.TIME, Text = AppResources.Time, FontFamily = "FontAwesomeRegular", ImageCode = "\uf017", IsSelected = false, AutomationId = "aid_footerTime_layout" });
                    }
                }

                // Only Online function available below
                if (online && App.Context.PayrollConfig.payCheckEnabled)
                {
                    if (navList.Count < 4) navList.Add(new NavigationItem { Index = (int)MobileNavigationIndex.PAY, Text = AppResources.Pay, FontFamily = "FontAwesomeRegular", ImageCode = "\uf3d1", IsSelected = false, AutomationId = "aid_footerPay_layout" });
                }
                if (online && App.Context.HRConfig.benefitsSummaryEnabled)
                {
                    if (navList.Count < 4) navList.Add(new NavigationItem { Index = (int)MobileNavigationIndex.BENEFITS, Text = AppResources.Benefits, FontFamily = "FontAwesomeSolid", ImageCode = "\uf0e9", IsSelected = false, AutomationId = "aid_footerBenefits_layout" });
                }
                if (online && App.Context.HRConfig.myCompanyEnabled)
                {
                    if (navList.Count < 4) navList.Add(new NavigationItem { Index = (int)MobileNavigationIndex.MY_COMPANY, Text = AppResources.MyCompany, FontFamily = "FontAwesomeSolid", ImageCode = "\uf1ad", IsSelected = false, AutomationId = "aid_footerCompany_layout" });
                }
                // have role manager can see option
                if (Tools.IsTimeManager() || Tools.IsHRManager())
                {
                    // Manager roles are checked last, so My Team is the first tile dropped when
                    // the bar is full.
                    if (navList.Count < 4) navList.Add(new NavigationItem { Index = (int)MobileNavigationIndex.MY_TEAM, Text = AppResources.MyTeam, FontFamily = "FontAwesomeSolid", ImageCode = "\uf0c0", IsSelected = false, AutomationId = "aid_footerTeam_layout" });
                }
            }


            // More is appended after the cap, so the bar holds 2 to 5 items.
            navList.Add(new NavigationItem { Index = (int)MobileNavigationIndex.MORE, Text = AppResources.More, FontFamily = "FontAwesomeSolid", ImageCode = "\uf141", IsSelected = false, AutomationId = "aid_footerMore_layout" });

            // SingleOrDefault throws if two items share the selected index; every item here is
            // built from a different navigation enum member. No match, for example after a profile
            // tap, leaves every item unhighlighted.
            var navigationItem = navList.SingleOrDefault(x => x.Index == App.SelectedNavigationIndex);
            if (navigationItem != null)
            {
                navigationItem.IsSelected = true;
            }

            NavigationList = new ObservableCollection<NavigationItem>(navList);
        }

        public ObservableCollection<NavigationItem> NavigationList
        {
            get { return _navigationList; }
            set
            {
                _navigationList = value;
                OnPropertyChanged(nameof(NavigationList));
            }
        }

        /// <summary>
        /// The setter is protected, so only this class or a subclass can replace the tap command.
        /// </summary>
        public ICommand NavigationItemTapCommand { get; protected set; }
    }
}
