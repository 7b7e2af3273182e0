/*
 * Edits filter choices held in a view model that the caller passes in and keeps, so any edit lands
 * directly in the caller's object. At construction a second view model is filled by
 * CopyFromExisting as a snapshot of the choices on entry, and Cancel copies that snapshot back
 * before popping the page. Message subscriptions exist only between Appearing and Disappearing.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CommonUI.ViewModels;
using PortableResources.Resources;

namespace CommonUI.Views
{
	public partial class FilterView : ContentPage
	{
        FilterViewModel _viewModel;
        FilterViewModel _prevViewMode;

        /// <summary>
        /// LastPageTitle is stored on the view model as PrevPageTitle and is "Back" when the caller
        /// passes nothing.
        /// </summary>
        public FilterView(FilterViewModel pViewModel, String LastPageTitle = "Back")
        {
            try
            {
                InitializeComponent();
                _viewModel = pViewModel;
                _viewModel.PrevPageTitle = LastPageTitle;
                BindingContext = _viewModel;

                if (_viewModel.isIOS)
                {
                    NavigationPage.SetHasNavigationBar(this, false);
                }

                NavigationPage.SetBackButtonTitle(this, AppResources.Back);
                // The snapshot must be taken after the view model is assigned and before the user
                // can edit anything, because it is the only record of the choices on entry.
                _prevViewMode = new FilterViewModel(Navigation);
                _prevViewMode.CopyFromExisting(_viewModel);
                CancelButton.Clicked += CancelButton_Clicked;

                this.Appearing += delegate
                {
                    App.Context.ToolbarRightItemText = "";
                    _viewModel.MenuTitle = this.Title;
                    App.LoadTitle(this.Title);
                    SubscribeMessages();
                };

                this.Disappearing += delegate
                {
                    UnsubscribeMessages();
                };
            }
            catch (Exception ex)
            {
                pViewModel?.PostError(ex);
                // The page is not on screen during construction, so the alert for a failed setup
                // waits for the first Appearing.
                this.Appearing += delegate
                {
                    DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
                };
            }
        }


        void CancelButton_Clicked(object sender, EventArgs e)
        {
            // Restoring comes before closing; without it the caller's view model would keep the
            // edited choices after Cancel.
            _viewModel.CopyFromExisting(_prevViewMode);
            CloseScreen();
        }

        private async void CloseScreen()
        {
            await Navigation.PopAsync();
        }

        void SubscribeMessages()
        {
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "ErrorMessage", (sender, arg) =>
            {
                DisplayAlert(AppResources.Error, arg, AppResources.OK);
            });

            MessagingCenter.Subscribe<FilterViewModel>(this, "Hamburger", async (sender) =>
            {
                await Navigation.PopAsync();
            });


        }

        void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "ErrorMessage");
            MessagingCenter.Unsubscribe<FilterViewModel>(this, "Hamburger");
        }
	}
}
