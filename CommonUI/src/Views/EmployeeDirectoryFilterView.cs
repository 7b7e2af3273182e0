/*
 * Hosts the employee directory filter page, bound to a view model supplied by the caller. Each
 * time the page appears, it copies its title into the view model, reports the title to App unless
 * the page was opened from the menu, and subscribes to the view model's messages. On disappearing
 * it removes those subscriptions, so alerts and pops happen only while the page is visible, and
 * PageShownUp tracks that state.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeDirectoryFilterView : ContentPage
    {
        readonly ViewModels.EmployeeDirectoryFilterViewModel _viewModel;
        public bool PageShownUp;

        public EmployeeDirectoryFilterView(ViewModels.EmployeeDirectoryFilterViewModel pViewModel)
        {
            InitializeComponent();

            _viewModel = pViewModel;

            #region OS plaform setting
            if (_viewModel.GetDeviceOSType() == FenteRio.Data.Enumerations.DeviceOSType.WinPhone)
                NavigationPage.SetHasNavigationBar(this, false);
            #endregion

            NavigationPage.SetBackButtonTitle(this, PortableResources.Resources.AppResources.Back);

            BindingContext = _viewModel;

            Appearing += (sender, e) =>
            {
                _viewModel.MenuTitle = this.Title;

                // App.EntryFromMenu acts as a one-shot flag: when it is set, the title load is
                // skipped and the flag is cleared, so the next appearance loads the title again.
                if (!App.EntryFromMenu)
                {
                    App.LoadTitle(this.Title);
                }
                else
                {
                    App.EntryFromMenu = false;
                }

                SubscribeMessages();
                PageShownUp = true;
            };

            Disappearing += (sender, e) =>
            {
                UnsubscribeMessages();
                PageShownUp = false;
            };
        }      

        private void SubscribeMessages()
        {
            // The null source filter accepts messages from any view model of this type, and arg
            // becomes the alert text.
            MessagingCenter.Subscribe<ViewModels.EmployeeDirectoryFilterViewModel, string>(this, "ErrorMessage", (sender, arg) =>
            {
                DisplayAlert(PortableResources.Resources.AppResources.Error, arg, PortableResources.Resources.AppResources.OK);
            }, null);

            MessagingCenter.Subscribe<ViewModels.EmployeeDirectoryFilterViewModel>(this, "Hamburger", async sender =>
            {
                // A Hamburger message pops this page off the navigation stack.
                await Navigation.PopAsync();
            });
        }

        private void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<ViewModels.EmployeeDirectoryFilterViewModel, string>(this, "ErrorMessage");
            MessagingCenter.Unsubscribe<ViewModels.EmployeeDirectoryFilterViewModel>(this, "Hamburger");
        }
    }
}
