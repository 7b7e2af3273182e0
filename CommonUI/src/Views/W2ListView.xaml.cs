/*
 * A Xamarin.Forms page that creates its view model with the page's Navigation and binds to it.
 * Each time the page appears, it hands its title to the view model, reloads data and subscribes to
 * messages. Each time it disappears, it unsubscribes, so subscriptions last only while the page is
 * shown.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using CommonUI.ViewModels;

namespace CommonUI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class W2ListView : ContentPage
    {
        private W2ListViewModel _viewModel;
        public bool PageShownUp = false;

        public W2ListView()
        {
            InitializeComponent();
            _viewModel = new W2ListViewModel(Navigation);
            if (_viewModel.GetDeviceOSType() == FenteRio.Data.Enumerations.DeviceOSType.IOS)
            {
                NavigationPage.SetHasNavigationBar(this, false);
            }
            Title = PortableResources.Resources.AppResources.W2;
            BindingContext = _viewModel;

            this.Appearing += (sender, e) =>
            {
                _viewModel.MenuTitle = Title;
                _viewModel.LoadData();

                // App.LoadTitle is skipped while App.EntryFromMenu is true. The flag is reset
                // here, so the next appearance does load the title.
                if (App.EntryFromMenu == false)
                {
                    App.LoadTitle(Title);
                }
                else
                {
                    App.EntryFromMenu = false;
                }
                SubscribeMessages();
                // PageShownUp is true only between Appearing and the next Disappearing.
                PageShownUp = true;
            };

            this.Disappearing += (sender, e) =>
            {
                UnsubscribeMessages();
                PageShownUp = false;
            };
        }

        #region Subscribe or UnSubscribe Messages
        private void SubscribeMessages()
        {

        }

        private void UnsubscribeMessages()
        {
        }
        #endregion
    }
}
