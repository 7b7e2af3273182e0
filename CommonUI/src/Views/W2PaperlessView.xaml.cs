/*
 * Runs the paperless W-2 page. The constructor builds the view model with this page's Navigation
 * and binds to it. Each Appearing refreshes the header title, reloads data and subscribes to the
 * view model's save-result messages, which show success or error alerts. Each Disappearing removes
 * those subscriptions, so the alerts fire only while the page is shown.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FenteRio.Data.Enumerations;
using CommonUI.ViewModels;

namespace CommonUI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class W2PaperlessView : ContentPage
    {
        #region Private Data Members

        private W2PaperlessViewModel _viewModel;

        #endregion

        #region Public Data Members

        /// <summary>
        /// True only between an Appearing and the next Disappearing; nothing else in this class
        /// sets it.
        /// </summary>
        public bool PageShownUp;

        #endregion
        
        #region Constructor
        public W2PaperlessView()
        {
            InitializeComponent();

            _viewModel = new W2PaperlessViewModel(this.Navigation);

            // Only iOS hides the native navigation bar here; other platforms keep it.
            if (_viewModel.GetDeviceOSType() == DeviceOSType.iOS)
                NavigationPage.SetHasNavigationBar(this, false);

            Title = PortableResources.Resources.AppResources.GoPaperlessWithYourW2;
            BindingContext = _viewModel;

            Appearing += (sender, e) =>
            {
                // MenuTitle is set before LoadData so the bound header shows the page title each
                // time the page appears.
                _viewModel.MenuTitle = Title;
                _viewModel.LoadData();

                // EntryFromMenu is a one-shot flag: when set, App.LoadTitle is skipped once and
                // the flag is cleared, so later appearances load the title again.
                if (!App.EntryFromMenu)
                    App.LoadTitle(Title);
                else
                    App.EntryFromMenu = false;
                
                // Subscribe messages for showing alert messages
                SubscribeMessages();

                PageShownUp = true;

            };

            Disappearing += (sender, e) =>
            {
                // unsubscribe messages for showing alert messages
                UnsubscribeMessages();

                PageShownUp = false;

            };
        }

        #endregion
        
        #region Private Methods
        /// <summary>
        /// Subscribe messages for showing alert messages
        /// </summary>
        private void SubscribeMessages()
        {
            // DisplayAlert is not awaited, so the handler returns before the alert closes.
            MessagingCenter.Subscribe<W2PaperlessViewModel>(this, "SaveSuccess", (sender) =>
            {
                DisplayAlert(PortableResources.Resources.AppResources.Success,
                                    PortableResources.Resources.AppResources.SaveMsg, PortableResources.Resources.AppResources.OK);
            });

            MessagingCenter.Subscribe<W2PaperlessViewModel>(this, "SaveError", (sender) =>
            {
                DisplayAlert(PortableResources.Resources.AppResources.Error,
                                    PortableResources.Resources.AppResources.SavedErrorAlert, PortableResources.Resources.AppResources.OK);
            });
        }

        /// <summary>
        /// unsubscribe messages for showing alert messages
        /// </summary>
        private void UnsubscribeMessages()
        {
            // These names must match the ones in SubscribeMessages exactly, or the handlers stay
            // registered.
            MessagingCenter.Unsubscribe<W2PaperlessViewModel>(this, "SaveSuccess");
            MessagingCenter.Unsubscribe<W2PaperlessViewModel>(this, "SaveError");
        }
        #endregion
    }
}
