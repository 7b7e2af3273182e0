/*
 * Hosts the "more" menu page, bound to a view model built with the page's own navigation. Each
 * time the page appears it reloads the view model's data and listens for offline punch upload
 * results from any BaseViewModel, showing an alert for each. Listening stops when the page
 * disappears.
 */
using CommonUI.ViewModels;
using FenteRio.Data.Enumerations;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MoreMenuView : ContentPage
    {
        MoreMenuViewModel _viewModel;

        public MoreMenuView()
        {
            InitializeComponent();
            _viewModel = new MoreMenuViewModel(Navigation);
            // The navigation bar is hidden only on iOS.
            if (_viewModel.GetDeviceOSType() == DeviceOSType.iOS)
            {
                NavigationPage.SetHasNavigationBar(this, false);
            }
            BindingContext = _viewModel;

            // Subscribing on each appearance and unsubscribing on each disappearance means alerts
            // show only while the page is visible, and one subscription is held per visit.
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
            // The success message carries its alert text as the string argument, while the error
            // message has no payload and shows a fixed resource text.
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "PostOfflinePunchSuccess", (sender, arg) =>
            {
                DisplayAlert(PortableResources.Resources.AppResources.Success, arg, PortableResources.Resources.AppResources.OK);
            });
            MessagingCenter.Subscribe<BaseViewModel>(this, "PostOfflinePunchError", (sender) =>
            {
                DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.PunchesUploadedErrorAlert, PortableResources.Resources.AppResources.OK);
            });
        }

        void UnsubscribeMessages()
        {
            // The type arguments must match those used in SubscribeMessages for the unsubscribe to
            // take effect.
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "PostOfflinePunchSuccess");
            MessagingCenter.Unsubscribe<BaseViewModel>(this, "PostOfflinePunchError");
        }
    }
}
