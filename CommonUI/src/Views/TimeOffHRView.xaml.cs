/*
 * Shows the time-off page, using a view model built with this page's navigation and bound as its
 * data context. Each time the page appears it subscribes to remove-confirmation messages, sets the
 * menu title and waits for the data to load. It then either loads the title or clears the
 * menu-entry flag, and marks the page as shown. When the page disappears it unsubscribes and
 * clears that mark.
 */
using System;
using CommonUI.ViewModels;
using FenteRio.Data.Enumerations;
using PortableResources.Resources;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimeOffHRView : ContentPage
    {
        TimeOffHRViewModel _viewModel;
        /// <summary>
        /// True only after LoadData has finished on appearance, and false again once the page
        /// disappears.
        /// </summary>
        public bool PageShownUp = false;
        bool PromptDisplayed = false;

        public TimeOffHRView()
        {
            InitializeComponent();

            _viewModel = new TimeOffHRViewModel(Navigation);

            if (_viewModel.GetDeviceOSType() == DeviceOSType.IOS)
            {
                NavigationPage.SetHasNavigationBar(this, false);
            }

            Title = AppResources.TimeOff;
            BindingContext = _viewModel;

            Appearing += async (sender, e) =>
            {
                // Paired with the unsubscribe on Disappearing, so messages are handled only while
                // the page is visible.
                SubscribeMessages();
                _viewModel.MenuTitle = this.Title;
                await _viewModel.LoadData();
                if (!App.EntryFromMenu)
                {
                    App.LoadTitle(Title);
                }
                else {
                    App.EntryFromMenu = false;
                }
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
            MessagingCenter.Subscribe<TimeOffHRViewModel, string>(this, "ConfirmRemove", async (sender, arg) =>
            {
                // The message's string is passed to RemoveRequest only when the user taps Yes;
                // choosing No leaves the request alone.
                if (await DisplayAlert(AppResources.Confirm, AppResources.ConfirmRemoveRequestMsg, AppResources.Yes, AppResources.No))
                {
                    await _viewModel.RemoveRequest(arg);
                }
            }, null);
        }

        private void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<TimeOffHRViewModel, string>(this, "ConfirmRemove");
        }
    }

}
