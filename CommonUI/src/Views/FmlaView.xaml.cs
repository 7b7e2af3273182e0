/*
 * Lists leave-of-absence cases for the signed-in user in the current pay period, using a view
 * model it builds itself rather than one passed in. Each Appearing reloads the list and subscribes
 * to messages, and Disappearing removes them. Besides "Hamburger", which pops the page, it shows
 * alerts for the outcome of an offline punch upload posted by any BaseViewModel.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CommonUI.ViewModels;
using PortableResources.Resources;
using FenteRio.Data.Models.FunctionKeyModel;
using FenteRio.Data.Models.FMLAModel;
using FenteRio.Data.Enumerations;

namespace CommonUI.Views
{
	public partial class FmlaView : ContentPage
	{
        FmlaViewModel _viewModel;

		
        public FmlaView (FunctionKey pFunctionKeyObj)
		{
            try
            {
                InitializeComponent();

                _viewModel = new FmlaViewModel(Navigation, App.Context.Profile.User.iSeq, App.Context.Profile.User.cLogin, PayPeriod.Current);
                this.BindingContext = _viewModel;

                NavigationPage.SetBackButtonTitle(this, AppResources.Back);
                // Device.OnPlatform returns its first argument on iOS, its second on Android and
                // its third on Windows Phone, so the navigation bar is hidden on iOS and Windows
                // Phone but kept on Android.
                if (Device.OnPlatform(true, false, true))
                {
                    NavigationPage.SetHasNavigationBar(this, false);
                }

                this.Appearing += delegate
                {
                    App.EntryFromMenu = false;
                    App.LoadTitle(this.Title);
                    _viewModel.LoadData();
                    _viewModel.MenuTitle = this.Title;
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
            MessagingCenter.Subscribe<FmlaViewModel>(this, "Hamburger", async (sender) =>
            {
                await Navigation.PopAsync();
            });

            MessagingCenter.Subscribe<BaseViewModel, string>(this, "PostOfflinePunchSuccess", (sender, arg) =>
            {
                // The success text comes from the message argument, while the error alert below
                // uses a fixed resource string and ignores the sender.
                DisplayAlert(AppResources.Success, arg, AppResources.OK);
            });

            MessagingCenter.Subscribe<BaseViewModel>(this, "PostOfflinePunchError", (sender) =>
            {
                DisplayAlert(AppResources.Error, AppResources.PunchesUploadedErrorAlert, AppResources.OK);
            });

        }

        void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<FmlaViewModel>(this, "Hamburger");
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "PostOfflinePunchSuccess");
            MessagingCenter.Unsubscribe<BaseViewModel>(this, "PostOfflinePunchError");
        }
	}
}
