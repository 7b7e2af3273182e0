/*
 * Builds a SubNavigationViewModel for the given menu type, binds the page to it, and hides the
 * navigation bar on iOS. Each time the page appears it reloads the view model's data and listens
 * for offline punch upload results, showing a success or error alert until the page disappears.
 */
using CommonUI.ViewModels;
using FenteRio.Data.Enumerations;
using PortableResources.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SubNavigationView : ContentPage
    {

        SubNavigationViewModel _viewModel;

        public SubNavigationView(SubNavigationViewModel.MenuType menuType)
        {
            InitializeComponent();

            _viewModel = new SubNavigationViewModel(Navigation, menuType);

            if (_viewModel.GetDeviceOSType() == DeviceOSType.Ios)
                NavigationPage.SetHasNavigationBar(this, false);

            BindingContext = _viewModel;            
          
            // Subscribing on Appearing and unsubscribing on Disappearing keeps at most one handler
            // per message, so repeated appearances don't stack duplicate alerts.
            Appearing += (sender, e) =>
            {
                _viewModel.LoadData();
                SubscribeMessages();
            };

            Disappearing += (sender, e) =>
            {
                UnsubscribeMessages();
            };
        }

        void SubscribeMessages()
        {
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "PostOfflinePunchSuccess", (sender, arg) =>
            {
                // The success text comes from the sender's string argument.
                DisplayAlert(AppResources.Success, arg, AppResources.OK);
            });

            MessagingCenter.Subscribe<BaseViewModel>(this, "PostOfflinePunchError", (sender) =>
            {
                DisplayAlert(AppResources.Error, AppResources.PunchesUploadedErrorAlert, AppResources.OK);
            });
        }

        void UnsubscribeMessages()
        {
            // Generic arguments and message names must match the Subscribe calls exactly, or the
            // handlers stay registered.
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "PostOfflinePunchSuccess");
            MessagingCenter.Unsubscribe<BaseViewModel>(this, "PostOfflinePunchError");
        }    
    }
}
