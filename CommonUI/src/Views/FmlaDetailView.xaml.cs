/*
 * Shows one leave-of-absence case picked from a list. The constructor builds the page's own view
 * model from the signed-in user's sequence number and login, the current pay period and the picked
 * summary record. Data loads on every Appearing, so coming back to the page fetches it again, and
 * a "Hamburger" message pops the page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CommonUI.ViewModels;
using PortableResources.Resources;
using FenteRio.Data.Models.FMLAModel;
using FenteRio.Data.Enumerations;

namespace CommonUI.Views
{
    public partial class FmlaDetailView : ContentPage
	{
        FmlaDetailViewModel _viewModel;

        public FmlaDetailView(FMLACasesSummary pSelectedRecord)
        {
            try
            {
                InitializeComponent();

                _viewModel = new FmlaDetailViewModel(Navigation, App.Context.Profile.User.iSeq, App.Context.Profile.User.cLogin, PayPeriod.Current, pSelectedRecord);
                this.BindingContext = _viewModel;

                NavigationPage.SetBackButtonTitle(this, AppResources.Back);
                if (_viewModel.GetDeviceOSType() == DeviceOSType.iOS)
                {
                    NavigationPage.SetHasNavigationBar(this, false);
                }

                this.Appearing += delegate
                {
                    App.EntryFromMenu = false;
                    App.LoadTitle(this.Title);
                    _viewModel.LoadData();
                    _viewModel.MenuTitle = this.Title;
                    // Subscribing on each Appearing and unsubscribing on each Disappearing keeps a
                    // single "Hamburger" handler while the page is visible, even when it reappears
                    // after a pushed page is popped.
                    SubscribeMessages();
                };

                this.Disappearing += delegate
                {
                    UnsubscribeMessages();
                };
            }
            catch (Exception ex)
            {
                _viewModel?.PostError(ex);
            }
		}

        void SubscribeMessages()
        {
            MessagingCenter.Subscribe<FmlaDetailViewModel>(this, "Hamburger", async (sender) =>
            {
                await Navigation.PopAsync();
            });
        }

        void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<FmlaDetailViewModel>(this, "Hamburger");
        }
	}
}
