/*
 * Shows a paycheck list page bound to a PaycheckListViewModel that is built with the page's
 * Navigation, and hides the navigation bar on iOS. Each time the page appears it copies its title
 * to the view model, loads data and subscribes to messages; when it disappears it unsubscribes.
 */
using System.Runtime.CompilerServices;
using CommonUI.Controls;
using CommonUI.ViewModels;
using FenteRio.Data.Enumerations;
using Plugin.Media;
using PortableResources.Resources;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaycheckListView : ContentPage
    {
        PaycheckListViewModel _viewModel;
        /// <summary>
        /// True between the page's Appearing and Disappearing events, false before the first
        /// appearance and after leaving.
        /// </summary>
        public bool PageShownUp;
        /// <summary>
        /// Taken from the constructor argument and cleared after the first load, so only the first
        /// appearance can ask for the latest paycheck.
        /// </summary>
        private bool LoadLatestPaycheck;
        public PaycheckListView(bool pLoadLatestPaycheck = false)
        {
            InitializeComponent();
            _viewModel = new PaycheckListViewModel(Navigation);
            if (_viewModel.GetDeviceOSType() == DeviceOSType.iOS)
                NavigationPage.SetHasNavigationBar(this, false);
            Title = AppResources.Paychecks;
            BindingContext = _viewModel;
            LoadLatestPaycheck = pLoadLatestPaycheck;

            Appearing += (sender, e) =>
            {
                _viewModel.MenuTitle = Title;
                _viewModel.LoadData(LoadLatestPaycheck);
                LoadLatestPaycheck = false;
                // Entry from the menu skips App.LoadTitle once and resets App.EntryFromMenu, so
                // later appearances call it.
                if (!App.EntryFromMenu)
                    App.LoadTitle(Title);
                else
                    App.EntryFromMenu = false;
                SubscribeMessages();
                PageShownUp = true;
            };
            Disappearing += (sender, e) =>
            {
                UnsubscribeMessages();
                PageShownUp = false;
            };
        }

        void SubscribeMessages()
        {
        }

        void UnsubscribeMessages()
        {
        }
    }
}
