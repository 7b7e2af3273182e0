/*
 * Home page that creates its view model and, each time it appears, loads data, updates the app
 * title, and listens for view-model messages, which it turns into alerts or navigation. When the
 * page disappears it stops listening and clears PageShownUp. On an initial login, the missed-punch
 * check runs on the first appearance only.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PortableResources.Resources;
using CommonUI.ViewModels;
using FenteRio.Data.Enumerations;

namespace CommonUI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeView : ContentPage
    {
        HomeViewModel _viewModel;
        public bool PageShownUp;
        /// <summary>
        /// Set on the first appearance, so later appearances of this page skip the missed-punch
        /// check.
        /// </summary>
        bool PromptDisplayed;
        public HomeView(bool pIsInitalLogin = false)
        {
            InitializeComponent();

            _viewModel = new HomeViewModel(this.Navigation);
            if (_viewModel.GetDeviceOSType() == DeviceOSType.Android)
                NavigationPage.SetHasNavigationBar(this, false);  //Andriod Only

            Title = AppResources.Home;
            BindingContext = _viewModel;


            this.Appearing += async (sender, e) =>
            {
                _viewModel.MenuTitle = this.Title; //used to remember what the menu title is to go back to for error recovery options
                await _viewModel.LoadData();

                // App.EntryFromMenu only skips the title load for one appearance, because it is
                // reset right away.
                if (!App.EntryFromMenu)
                {
                    App.LoadTitle(Title);
                }
                else {
                    App.EntryFromMenu = false;
                }

                // Subscribing here and unsubscribing on Disappearing limits these alerts to the
                // time the page is on screen.
                SubscribeMessages();
                PageShownUp = true;

                if (pIsInitalLogin && !PromptDisplayed)
                {
                    PromptDisplayed = true;
                    DisplayMissingPunchPrompt();
                }
            };

            this.Disappearing += (sender, e) =>
           {
               UnsubscribeMessages();
               PageShownUp = false;
           };
        }

        /// <summary>
        /// The Appearing handler calls this without awaiting it, so it finishes after that handler
        /// returns.
        /// </summary>
        async void DisplayMissingPunchPrompt() {
            await _viewModel.CheckMissedPunch();
        }

        void SubscribeMessages()
        {
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "PostOfflinePunchSuccess", (sender, arg) =>
            {

                this.DisplayAlert(AppResources.Success, arg, AppResources.OK);

            });

            MessagingCenter.Subscribe<BaseViewModel>(this, "PostOfflinePunchError", (sender) =>
            {

                this.DisplayAlert(AppResources.Error, AppResources.PunchesUploadedErrorAlert, AppResources.OK);
            });

            // Asks the user first, and on Yes opens the missed-punch page with the current title.
            // Errors from the alert or from starting navigation go to PostError.
            MessagingCenter.Subscribe<BaseViewModel>(this, "UnConfirmPunchPage", async (sender) =>
            {
                try
                {
                    if (await this.DisplayAlert("Message", AppResources.MissedPunchOpen, AppResources.Yes, AppResources.No))
                    {
                        this.Navigation.PushAsync(new MissPunchView(Title) { Title = AppResources.MissedPunch });
                    }
                }
                catch (Exception ex)
                {
                    _viewModel.PostError(ex);
                }
            });

            MessagingCenter.Subscribe<BaseViewModel>(this, "AccessNotConfigured", (sender) =>
            {
                this.DisplayAlert(AppResources.Error, AppResources.msgAccessNotConfigured, AppResources.OK);
            });
        }

        void UnsubscribeMessages()
        {
            // Each key and type argument here must match its Subscribe call.
            // PostOfflinePunchSuccess uses the string form because it carries the alert text.
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "PostOfflinePunchSuccess");
            MessagingCenter.Unsubscribe<BaseViewModel>(this, "PostOfflinePunchError");
            MessagingCenter.Unsubscribe<BaseViewModel>(this, "UnConfirmPunchPage");
            MessagingCenter.Unsubscribe<BaseViewModel>(this, "AccessNotConfigured");
        }
    }
}
