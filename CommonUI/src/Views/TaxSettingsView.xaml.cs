/*
 * Builds the tax settings page around a view model given this page's navigation. Each time the
 * page appears it sets the title, reloads the view model's data and subscribes to the "Hamburger"
 * message, which pops the page; disappearing removes that subscription.
 */
using System;
using CommonUI.ViewModels;
using FenteRio.Data;
using Enumerations = FenteRio.Data.Enumerations;
using Xamarin.Forms;

namespace CommonUI.Views
{
    public partial class TaxSettingsView : MasterDetailPage
    {
        TaxSettingsViewModel _viewModel;

        public TaxSettingsView()
        { 
            InitializeComponent();

            _viewModel = new TaxSettingsViewModel(Navigation);
            // On Mac the navigation bar is hidden for this page.
            if (_viewModel.GetDeviceOSType() == Enumerations.DeviceOSType.Mac)
            {
                NavigationPage.SetHasNavigationBar(this, false);
            }
            Title = PortableResources.Resources.AppResources.TaxSettings;

            BindingContext = _viewModel;

            NavigationPage.SetBackButtonTitle(this, PortableResources.Resources.AppResources.Back);

            Appearing += (sender, e) => {

                _viewModel.MenuTitle = this.Title;

                // EntryFromMenu acts as a one-shot flag: when set, the title load is skipped once
                // and the flag cleared.
                if (!App.EntryFromMenu)
                {
                    App.LoadTitle(Title);
                }
                else
                    App.EntryFromMenu = false;

                _viewModel.LoadData();

                SubscribeMessages();
            };

            Disappearing += (sender, e) => {
                // Pairs with the subscription made in Appearing.
                UnsubscribeMessages();
            };
        }

        void SubscribeMessages()
        {
            // Only messages sent as a TaxSettingsViewModel reach this handler.
            MessagingCenter.Subscribe<TaxSettingsViewModel>(this, "Hamburger", async (sender) =>
            {
                await Navigation.PopAsync();
            });
        }

        void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<TaxSettingsViewModel>(this, "Hamburger");
        }
    }
}
