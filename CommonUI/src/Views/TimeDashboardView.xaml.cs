/*
 * Shows a time dashboard page whose bindings come from a TimeDashboardViewModel built with the
 * page's Navigation. Each time the page appears, it sets the view model's menu title, reloads its
 * data and subscribes to the offline punch upload messages, which show a success or error alert.
 * On disappearing it unsubscribes, so these alerts appear only while the page is visible. Frame
 * size changes pass their width to the view model.
 */
using CommonUI.ViewModels;
using FenteRio.Data.Enumerations;
using PortableResources;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimeDashboardView : ContentPage
    {
        /// <summary>
        /// Built once in the constructor, then shared by the Appearing handler and the size
        /// handler.
        /// </summary>
        TimeDashboardViewModel _viewModel;

        public TimeDashboardView()
        {
            InitializeComponent();
            // The item templates of the More keys and of the balances are built in code (TimeDashboardView.FunctionKeyItemTemplate.cs and .AccrualItemTemplate.cs).
            BindableLayout.SetItemTemplate(MoreNavigationLayout, CreateFunctionKeyItemTemplate());
            BindableLayout.SetItemTemplate(AccrualLayout, new DataTemplate(LoadAccrualItemTemplate));

            _viewModel = new TimeDashboardViewModel(Navigation);

            if (_viewModel.GetDeviceOSType() == DeviceOSType.iOS)
                NavigationPage.SetHasNavigationBar(this, false);

            BindingContext = _viewModel;
            Title = PortableResources.Resources.AppResources.Time;

            // Runs on every appearance, so the data reloads each time the page returns to view.
            Appearing += (sender, e) =>
            {
                _viewModel.MenuTitle = Title;
                _viewModel.LoadData();
                SubscribeMessages();
            };

            Disappearing += (sender, e) =>
            {
                UnsubscribeMessages();
            };
        }

        private void SubscribeMessages()
        {
            // The message argument string becomes the alert text.
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "PostOfflinePunchSuccess", (sender, arg) =>
            {
                DisplayAlert(PortableResources.Resources.AppResources.Success, arg, PortableResources.Resources.AppResources.OK);
            });

            MessagingCenter.Subscribe<BaseViewModel>(this, "PostOfflinePunchError", (sender) =>
            {
                DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.PunchesUploadedErrorAlert, PortableResources.Resources.AppResources.OK);
            });
        }

        private void UnsubscribeMessages()
        {
            // The type arguments and message names must match those in SubscribeMessages, or the
            // handlers stay registered.
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "PostOfflinePunchSuccess");
            MessagingCenter.Unsubscribe<BaseViewModel>(this, "PostOfflinePunchError");
        }

        // Update Progress Bar Width when Frame is Changed
        private void Frame_SizeChanged(object sender, EventArgs e)
        {
            // A sender that is not a Frame is ignored.
            if(sender is Frame frame)
            {
                _viewModel.ProgressBarWidth = frame.Width;
            }
        }
    }
}
