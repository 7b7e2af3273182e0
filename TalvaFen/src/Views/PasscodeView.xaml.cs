/*
 * Hosts the passcode page for sign-in or passcode setup: it binds a PasscodeViewModel and turns
 * that view model's MessagingCenter messages into alerts. The constructor sets the header by page
 * type, ties message subscriptions to Appearing and Disappearing, and exits the app on device
 * models outside its list. An incorrect-passcode message offers the full login through the
 * ILoginManager.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TalvaFen.ViewModels;
using TalvaFen.Interface;
using CommonUI.ViewModels;
using AppResources = PortableResources.Resources.AppResources;
using FenteRio.Data;

namespace TalvaFen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Views\\PasscodeView.xaml")]
    public partial class PasscodeView : ContentPage
    {
        PasscodeViewModel _viewModel;
        ILoginManager _ILM;

        public PasscodeView(ILoginManager ILM, PasscodeViewModel.PageType pPageType, bool pFromLogout = false)
        {
            InitializeComponent();

            // The page's own Navigation is handed over so the view model can push or pop pages
            // itself.
            _viewModel = new PasscodeViewModel(ILM, Navigation, pPageType, pFromLogout);

            _ILM = ILM;

            if (pPageType == PasscodeViewModel.PageType.CheckPasscode_Login)
            {
                NavigationPage.SetHasNavigationBar(this, false);
            }
            else
            {
                Title = AppResources.SetupPasscode;
            }     

            BindingContext = _viewModel;

            // Subscriptions live only while the page is shown, so each appearance adds exactly one
            // handler per message. The logout alert runs only on the first appearance.
            Appearing += (sender, e) =>
            {
                SubscribeMessages();

                if(pFromLogout)
                {
                    pFromLogout = false;
                    LoadFromLogout();
                }
            };

            Disappearing += (sender, e) =>
            {
                UnsubscribeMessages();
            };

            if (App.DeviceModel != "CipherLab RS30" && App.DeviceModel != "RS50" && !App.DeviceModel.Contains("RS51"))
            {
                DisplayAlert(AppResources.DeviceAuthorization, AppResources.UnauthorizedDeviceMessage, AppResources.OK);
                App.ClockApp.Exit(App.AppExitingTimeout);
            }
        }

        private async void LoadFromLogout()
        {
            await DisplayAlert(AppResources.Success, AppResources.LogoutSuccessfulMsg, AppResources.OK);

            // Awaiting the alert means the view model's logout handling starts only after the user
            // dismisses it.
            _viewModel.LoadFromLogout();
        }

        private async void DisplayIncorrectPinMsg()
        {
            // The Yes button makes this true.
            var IncorrectPinWarningChoice = await DisplayAlert(AppResources.Error, AppResources.ForgotPasscodeMsg, AppResources.Yes, AppResources.No);

            if (IncorrectPinWarningChoice)
            {
                _ILM.ShowLoginPage(false);
            }
        }

        void SubscribeMessages()
        {
            // Any BaseViewModel may send this error message, not just PasscodeViewModel.
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "ErrorMessage", (sender, arg) => 
            {
                DisplayAlert(AppResources.Error, arg, AppResources.OK);
            });

            MessagingCenter.Subscribe<PasscodeViewModel>(this, "SaveSuccess", (sender) => 
            {
                DisplayAlert(AppResources.Success, AppResources.PasscodeSavedMsg, AppResources.OK);
            });

            MessagingCenter.Subscribe<PasscodeViewModel>(this, "IncorrectPinMsg", (sender) =>
            {
                DisplayIncorrectPinMsg();
            });
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the press as handled, so the page is never popped.
            return true;
        }

        void UnsubscribeMessages()
        {
            // Each call must repeat the generic types used when subscribing, or it will not match
            // that subscription.
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "ErrorMessage");
            MessagingCenter.Unsubscribe<PasscodeViewModel>(this, "SaveSuccess");
            MessagingCenter.Unsubscribe<PasscodeViewModel>(this, "IncorrectPinMsg");
        }      
    }
}
