/*
 * Code-behind for the family members page. On each appearance it loads data through its view model
 * when an employee profile exists, sets the app title unless the page was entered from the menu,
 * and subscribes to the view model's delete messages. On disappearance it unsubscribes. Delete
 * messages become alerts, and a confirmed prompt calls back into the view model to delete.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CommonUI.ViewModels;
using FenteRio.Data.Enumerations;
using PortableResources.Resources;

namespace CommonUI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    //[XamlFilePath("Views\\DependentListView.xaml")] (XamlG writes it from the .xaml)
    public partial class DependentListView : ContentPage
    {
        #region -- Public Hooks --

        /// <summary>
        /// Set true only after the Appearing handler finishes and false on Disappearing, so outside
        /// code can tell whether the page is showing.
        /// </summary>
        public bool PageShownUp = false;

        #endregion -- Public Hooks --

        #region -- Private Fields --

        private DependentListViewModel _viewModel; 

        #endregion -- Private Fields --

        public DependentListView()
        {
            InitializeComponent();
            _viewModel = new DependentListViewModel(Navigation);

            if (_viewModel.GetDeviceOSType() == DeviceOSType.iOS)
            {
                NavigationPage.SetHasNavigationBar(this, false);
            }
            Title = AppResources.FamilyMembers;
            BindingContext = _viewModel;

            // Runs on every appearance, so data reloads each time. Subscribing here pairs with the
            // unsubscribe on Disappearing, so each visible period holds one set of subscriptions
            // rather than stacking repeats.
            Appearing += async (sender, e) =>
            {
                _viewModel.MenuTitle = Title;
                if (App.Context.Profile.Employee != null)
                {
                    await _viewModel.LoadData();
                }
                if (!App.EntryFromMenu)
                {
                    App.LoadTitle(Title);
                }
                else
                {
                    // Clearing the flag means a later appearance not reached from the menu sets
                    // the title again.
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

        #region -- Private Methods --

        private void SubscribeMessages()
        {
            MessagingCenter.Subscribe<DependentListViewModel>(this, "DeleteSuccess", (sender) => {
                DisplayAlert(AppResources.Success, AppResources.DeleteDependentMsg, AppResources.OK);
            });
            MessagingCenter.Subscribe<DependentListViewModel>(this, "DeleteError", (sender) => {
                DisplayAlert(AppResources.Error, AppResources.DeleteDependentErrorAlert, AppResources.OK);
            });
            // Only a Yes answer calls DeleteDependent, and on the page's own view model rather
            // than the sender.
            MessagingCenter.Subscribe<DependentListViewModel>(this, "DeleteConfirm", async (sender) => {
                var answer = await DisplayAlert(
                AppResources.Confirm, 
                AppResources.ConfirmDeleteDependentMsg,
                AppResources.Yes,
                AppResources.No);

                if (answer)
                {
                    await _viewModel.DeleteDependent();
                }
            });
        }

        /// <summary>
        /// Removes all three subscriptions made in SubscribeMessages, so a message name added there
        /// must also be removed here.
        /// </summary>
        private void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<DependentListViewModel>(this, "DeleteSuccess");
            MessagingCenter.Unsubscribe<DependentListViewModel>(this, "DeleteError");
            MessagingCenter.Unsubscribe<DependentListViewModel>(this, "DeleteConfirm");
        }


        #endregion -- Private Methods --

    }
}
