/*
 * Shows one W2 year: the constructor builds the view model, hides the navigation bar on iOS and
 * titles the page, and each appearance reloads that year's data and updates the app title unless
 * the page was entered from the menu.
 */
using CommonUI.ViewModels;
using FenteRio.Data.Enumerations;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class W2DetailsView : ContentPage
    {
        private W2DetailsViewModel _viewModel;
        /// <summary>
        /// Set true on every Appearing and false on every Disappearing.
        /// </summary>
        public bool PageShownUp = false;
        private int _w2Year = 0;
        public W2DetailsView(int w2Year)
        {
            InitializeComponent();

            _viewModel = new W2DetailsViewModel(Navigation);
            if (_viewModel.GetDeviceOSType() == DeviceOSType.iOS)
            {
                NavigationPage.SetHasNavigationBar(this, false);
            }
            // For example, 2020 gives "W2 - 2020", which also becomes the menu title on appearing.
            Title = "W2 - " + w2Year;
            BindingContext = _viewModel;
            _w2Year = w2Year;

            Appearing += delegate
            {
                _viewModel.MenuTitle = Title;
                _viewModel.LoadData(_w2Year);

                // A menu entry resets the flag instead of loading the title, so later appearances
                // load it.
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

            Disappearing += delegate
            {
                UnsubscribeMessages();
                PageShownUp = false;
            };
        }

        private void SubscribeMessages()
        {

        }

        private void UnsubscribeMessages()
        {

        }
    }
}
