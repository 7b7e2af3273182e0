/*
 * Sets up a payment-information page bound to its view model. Each time the page appears, it
 * reloads the data, refreshes the title and marks the page as shown. Disappearing removes the
 * message subscription and clears the shown flag.
 */
using CommonUI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PayInformationView : ContentPage
    {
        private PayInformationViewModel _viewModel;

        /// <summary>
        /// True from Appearing until the next Disappearing.
        /// </summary>
        public bool PageShownUp;

        public PayInformationView()
        {
            InitializeComponent();

            // Created after InitializeComponent and given this page's Navigation.
            _viewModel = new PayInformationViewModel(Navigation);

            if (_viewModel.GetDeviceOSType() == FenteRio.Data.Enumerations.DeviceOSType.Android)
            {
                NavigationPage.SetHasNavigationBar(this, false);
            }

            Title = PortableResources.Resources.AppResources.PayInformation;

            BindingContext = _viewModel;

            Appearing += (sender, e) =>
            {
                // Title is already set in the constructor when this runs, so the view model gets
                // the localized text.
                _viewModel.MenuTitle = Title;
                _viewModel.LoadData();

                // The flag is cleared in the else branch, so the next appearance calls LoadTitle
                // unless the flag is set again.
                if (!App.EntryFromMenu)
                {
                    App.LoadTitle(Title);
                }
                else
                {
                    App.EntryFromMenu = false;
                }

                SubscribeMessages();
                PageShownUp = true;
            };

            Disappearing += (sender, e) =>
            {
                UnsubscribeMessages();
                PageShownUp = false;
            };
        }

        #region Messages Methods
        /// <summary>
        /// Runs on every Appearing and is paired with UnsubscribeMessages on Disappearing.
        /// </summary>
        void SubscribeMessages()
        {
        }

        void UnsubscribeMessages()
        {
        }
        #endregion
    }
}
