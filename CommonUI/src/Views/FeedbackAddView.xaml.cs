/*
 * Code-behind that binds the page to a view model created with its Navigation, hiding the native
 * bar on iOS. Each appearance loads data when a profile employee exists, updates the app title and
 * sets PageShownUp; disappearing clears it.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CommonUI.ViewModels;
using FenteRio.Data.Enumerations;

namespace CommonUI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedbackAddView : ContentPage
    {
        private FeedbackAddViewModel _viewModel;

        public bool PageShownUp = false;

        public FeedbackAddView()
        {
            InitializeComponent();

            _viewModel = new FeedbackAddViewModel(Navigation);
            if (_viewModel.GetDeviceOSType() == DeviceOSType.iOS)
            {
                NavigationPage.SetHasNavigationBar(this, false);
            }
            Title = "Give Feedback";
            BindingContext = _viewModel;

            Appearing += async(sender, e) => {

                // Copied on every appearance so the header label bound to MenuTitle shows this
                // page's title.
                _viewModel.MenuTitle = Title;
                if (App.Context.Profile.Employee != null)
                {
                    await _viewModel.LoadDataAsync();
                }

                if (!App.EntryFromMenu)
                {
                    App.LoadTitle(Title);
                }
                else
                {
                    // The flag is consumed once, so later appearances call LoadTitle.
                    App.EntryFromMenu = false;
                }

                SubscribeMessages();

                // Set only after the awaited load finishes, so PageShownUp stays false while data
                // is still loading.
                PageShownUp = true;
            };

            Disappearing += (sender, e) => {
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
