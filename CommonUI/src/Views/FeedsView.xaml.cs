/*
 * Handles the runtime side of the feed home page. The constructor creates FeedsViewModel, makes it
 * the BindingContext and hooks Appearing and Disappearing. Each Appearing subscribes to messages,
 * loads data and then rearranges the summary cards built by the layout part of the class. After an
 * initial login it also starts the missed-punch check once. The message handlers turn view model
 * results into alerts, a delete confirmation or navigation to MissPunchView, and Disappearing
 * removes them again.
 */
using System;
using FenteRio.Data.Models.Base;
using PortableResources.Resources;
using FeedPostModel = FenteRio.Data.Models.FeedPostModel;

namespace CommonUI.Views
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class FeedsView : Xamarin.Forms.ContentPage
    {
        private readonly ViewModels.FeedsViewModel _viewModel;

        /// <summary>
        /// Set once the missed-punch check has started, so the check runs at most once per page
        /// instance even though Appearing fires on every return.
        /// </summary>
        private bool PromptDisplayed;

        public FeedsView(bool pIsInitalLogin = false)
        {
            InitializeComponent();

            _viewModel = new ViewModels.FeedsViewModel(Navigation);

            if (_viewModel.GetDeviceOSType() == FenteRio.Data.Enumerations.DeviceOSType.iOS)
            {
                Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
            }
            Title = AppResources.Home;

            BindingContext = _viewModel;
            Appearing += async (sender, e) =>
            {
                // Subscribing before LoadData lets messages raised during loading, such as
                // DisplayError, reach the page.
                SubscribeMessages();
                _viewModel.MenuTitle = Title;
                await _viewModel.LoadData();
                // With exactly one card, the four auto columns become a single star column and all
                // three cards move to column 0, so the visible card takes the full width. Nothing
                // here restores the columns on later appearances.
                if (_viewModel.GetCardCount() == 1)
                {
                    SummaryGrid.ColumnDefinitions.Clear();
                    SummaryGrid.ColumnDefinitions.Add(new Xamarin.Forms.ColumnDefinition { Width = Xamarin.Forms.GridLength.Star });
                    Xamarin.Forms.Grid.SetColumn(AnnouncementCard, 0);
                    Xamarin.Forms.Grid.SetColumn(PTOCard, 0);
                    Xamarin.Forms.Grid.SetColumn(WorkedCard, 0);
                }

                //If this is the initial login check for missed punch in status, show prompt if there's a miss based on the device's current time.
                if (pIsInitalLogin && !PromptDisplayed)
                {
                    // The flag is set before the check starts, so an Appearing that fires during
                    // the check does not start another one.
                    PromptDisplayed = true;
                    DisplayMissingPunchPrompt();
                }
            };
            Disappearing += (sender, e) =>
            {
                UnsubscribeMessages();
            };
        }

        /// <summary>
        /// This is async void, so the Appearing handler finishes without waiting for
        /// CheckMissedPunch.
        /// </summary>
        private async void DisplayMissingPunchPrompt()
        {
            await _viewModel.CheckMissedPunch();
        }

        private void SubscribeMessages()
        {
            //Success Message that is displayed after offline punches have been posted
            Xamarin.Forms.MessagingCenter.Subscribe<ViewModels.BaseViewModel, string>(this, "PostOfflinePunchSuccess", (sender, arg) =>
            {
                // The string argument sent with the message is itself the alert text.
                DisplayAlert(AppResources.Success, arg, AppResources.OK);
            });

            //Error Message that is displayed when there is a problem with posting offline punches
            Xamarin.Forms.MessagingCenter.Subscribe<ViewModels.BaseViewModel>(this, "PostOfflinePunchError", (sender) =>
            {
                DisplayAlert(AppResources.Error, AppResources.PunchesUploadedErrorAlert, AppResources.OK);
            });

            Xamarin.Forms.MessagingCenter.Subscribe<ViewModels.BaseViewModel>(this, "UnConfirmPunchPage", async (sender) =>
            {
                try
                {
                    // Yes pushes MissPunchView with this page's Title. Exceptions thrown here are
                    // passed to PostError instead of being shown.
                    if (await DisplayAlert("Message", AppResources.MissedPunchOpen, AppResources.Yes, AppResources.No))
                    {
                        Navigation.PushAsync(new MissPunchView(Title) { Title = AppResources.MissedPunch });
                    }
                }
                catch (Exception ex)
                {
                    _viewModel.PostError(ex);
                }
            });

            //Error Message that is displayed when there is displaying feeds
            Xamarin.Forms.MessagingCenter.Subscribe<ViewModels.FeedsViewModel, string>(this, "DisplayError", (sender, arg) =>
            {
                DisplayAlert(AppResources.Error, arg, AppResources.OK);
            });

            Xamarin.Forms.MessagingCenter.Subscribe<ViewModels.FeedsViewModel, ViewModels.FeedsViewModel.FeedWithImages>(this, "DeleteConfirm", async (sender, arg) =>
            {
                // arg is viewed as a FeedPost only to put its Title into the confirmation text.
                // DeleteFeed receives the original FeedWithImages, and only when the user answers
                // Yes.
                if (await DisplayAlert(AppResources.Confirm, string.Format(AppResources.DeleteConfirmFeed, ((FeedPostModel.FeedPost)arg).Title), AppResources.Yes, AppResources.No))
                {
                    await _viewModel.DeleteFeed(arg);
                }
            });

            Xamarin.Forms.MessagingCenter.Subscribe<ViewModels.FeedsViewModel>(this, "DeleteSuccess", (sender) =>
            {
                DisplayAlert(AppResources.Success, AppResources.DeleteFeedMsg, AppResources.OK);
            });

            Xamarin.Forms.MessagingCenter.Subscribe<ViewModels.FeedsViewModel>(this, "DeleteError", (sender) =>
            {
                DisplayAlert(AppResources.Error, AppResources.DeleteFeedErrorMsg, AppResources.OK);
            });
        }

        private void UnsubscribeMessages()
        {
            // Each Unsubscribe repeats the sender and argument types of its Subscribe, because
            // MessagingCenter matches on those types as well as the message name.
            Xamarin.Forms.MessagingCenter.Unsubscribe<ViewModels.BaseViewModel, string>(this, "PostOfflinePunchSuccess");
            Xamarin.Forms.MessagingCenter.Unsubscribe<ViewModels.BaseViewModel>(this, "PostOfflinePunchError");
            Xamarin.Forms.MessagingCenter.Unsubscribe<ViewModels.BaseViewModel>(this, "UnConfirmPunchPage");
            Xamarin.Forms.MessagingCenter.Unsubscribe<ViewModels.FeedsViewModel, string>(this, "DisplayError");
            Xamarin.Forms.MessagingCenter.Unsubscribe<ViewModels.FeedsViewModel, ViewModels.FeedsViewModel.FeedWithImages>(this, "DeleteConfirm");
            Xamarin.Forms.MessagingCenter.Unsubscribe<ViewModels.FeedsViewModel>(this, "DeleteSuccess");
            Xamarin.Forms.MessagingCenter.Unsubscribe<ViewModels.FeedsViewModel>(this, "DeleteError");
        }
    }
}
