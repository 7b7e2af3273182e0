/*
 * Sets up a profile page bound to a view model built from the page's navigation, hiding the
 * navigation bar on Android; each appearance reloads data and subscribes to messages, and each
 * disappearance unsubscribes.
 */
using FenteRio.Data.Enumerations;
using CommonUI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfileView : ContentPage
    {
        ProfileViewModel _viewModel;
        public ProfileView()
        {
            InitializeComponent();
            
            _viewModel = new ProfileViewModel(Navigation);
            if (_viewModel.GetDeviceOSType() == DeviceOSType.Android)
            {
                NavigationPage.SetHasNavigationBar(this, false);
            }
            BindingContext = _viewModel;

            // Runs on every appearance, so data is reloaded whenever the page is shown again.
            this.Appearing += delegate {
                _viewModel.LoadData();
                SubscribeMessages();
            };

            // Pairs with the subscription made in Appearing, so each show and hide cycle
            // subscribes and unsubscribes once.
            this.Disappearing += delegate {
                UnsubscribeMessages();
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
