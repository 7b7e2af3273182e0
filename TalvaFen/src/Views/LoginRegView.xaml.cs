/*
 * Builds the login page, binds it to a LoginRegViewModel and ties its MessagingCenter
 * subscriptions to the page's lifetime: they are added on Appearing and removed on Disappearing,
 * so its alerts show only while the page is on screen. On appearing it can show a one-time logout
 * alert and send an untrusted-device message that its own subscription turns into an alert. The
 * constructor exits the app when the device model is not one of the accepted models.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using FenteRio.Data;

using PortableResources.Resources;
using CommonUI.ViewModels;
using FenteRio.Data.Models.Base.ProfileModel;
using FenteRio.Data.Models.Base.FunctionKeyModel;
using FenteRio.Data.Models.Base.PunchItemModel;

using TalvaFen.ViewModels;

namespace TalvaFen.Views
{
    public partial class LoginRegView : ContentPage
    {
        private LoginRegViewModel viewModel;

        /// <summary>
        /// pFromLogout is captured by the Appearing handler below, and pShowPasswordChangedMessage
        /// is passed only to the view model.
        /// </summary>
        public LoginRegView(TalvaFen.Interface.ILoginManager ILM, bool pShowPasswordChangedMessage, bool pFromLogout = false)
        {
            try
            {
                InitializeComponent();

                viewModel = new LoginRegViewModel(ILM, pShowPasswordChangedMessage);
                BindingContext = viewModel;
            }
            catch (Exception ex)
            {
                // viewModel is still null unless the failure came after its assignment, so the ?.
                // call can skip posting. The alert is deferred to Appearing because the page is
                // not on screen yet.
                viewModel?.PostError(ex);

                Appearing += (sender, e) => {
                    DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
                };
            }

            Appearing += (sender, e) => {
                // Subscribing first lets the UntrustedDevice message sent a few lines later reach
                // this page's own handler.
                SubscribeMessages();

                if (pFromLogout)
                {
                    // Clearing the captured flag limits the logout alert to the first appearance.
                    // Coming back to the page later shows nothing.
                    pFromLogout = false;
                    DisplayAlert(AppResources.Success, AppResources.LogoutSuccessfulMsg, AppResources.OK);
                }

                if (!viewModel.IsDeviceValid())
                {
                    MessagingCenter.Send(viewModel, "UntrustedDevice");
                }
            };

            Disappearing += (sender, e) => {
                UnsubscribeMessages();
            };

            // The first two models must match exactly, while RS51 is a substring test, so any
            // model name containing it passes.
            if (App.DeviceModel != "CipherLab RS30" && App.DeviceModel != "RS50" && !App.DeviceModel.Contains("RS51"))
            {
                DisplayAlert(AppResources.DeviceAuthorization, AppResources.UnauthorizedDeviceMessage, AppResources.OK);
                App.ClockApp.Exit(App.AppExitingTimeout);
            }
        }

        private void SubscribeMessages()
        {
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "ErrorMessage", (sender, arg) => {
                DisplayAlert(AppResources.Error, arg, AppResources.OK);
            });

            MessagingCenter.Subscribe<LoginRegViewModel>(this, "UntrustedDevice", (sender) => {
                DisplayAlert(AppResources.UntrustedDevice, AppResources.UntrustedDeviceMsg, AppResources.OK);
            });
        }

        private void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "ErrorMessage");
            MessagingCenter.Unsubscribe<LoginRegViewModel>(this, "UntrustedDevice");
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Runs on every appearance, so the navigation bar stays hidden even after returning
            // from a pushed page.
            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}
