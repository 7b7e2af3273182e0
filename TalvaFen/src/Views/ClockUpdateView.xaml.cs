/*
 * Builds a page bound to an admin-console view model, asks it to load clock-update data for the
 * given title, and shows any error text broadcast by view models. Each time the page appears it
 * sets the shared admin-child flag, subscribes to error messages and starts the close timer; each
 * time it disappears it undoes all three.
 */
using CommonUI.ViewModels;
using TalvaFen.ViewModels;
using PortableResources.Resources;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalvaFen.Views
{
    public partial class ClockUpdateView : ContentPage
    {
        AdminConsoleViewModel _viewModel;

        public ClockUpdateView(string Title)
        {
            try
            {
                this.InitializeComponent();

                this._viewModel = new AdminConsoleViewModel(this.Navigation);
                this.BindingContext = _viewModel;

                // Setup here is paired with teardown in Disappearing, so repeated appearances
                // never stack subscriptions or timers.
                this.Appearing += (sender, e) => {
                    App.IsAdminConsole_Child_Active = true;
                    SubscribeMessages();

                    _viewModel.EnableTimer_CloseOnePage();
                };

                this.Disappearing += (sender, e) => {
                    App.IsAdminConsole_Child_Active = false;
                    UnsubscribeMessages();

                    _viewModel.DisableTimer_CloseOnePage();
                };

                LoadData(Title);
            }
            catch (Exception exp)
            {
                _viewModel?.PostError(exp);
                // The alert waits for Appearing so it shows once the page is on screen rather than
                // during construction.
                this.Appearing += (sender, e) => {
                    this.DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.UnexpectedErrorMsg, PortableResources.Resources.AppResources.OK);
                };
            }
        }

        async void LoadData(string Title)
        {
            _viewModel.LoadClockUpdateData(Title);
        }

        void SubscribeMessages()
        {            
            // Keyed on this page and the "ErrorMessage" name, so any BaseViewModel sending that
            // message pops an alert with its string.
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "ErrorMessage", (sender, arg) =>
            {
                DisplayAlert(AppResources.Error, arg, AppResources.OK);
            });
        }

        void UnsubscribeMessages()
        {
            // Must use the same sender type, argument type and name as the subscription, or the
            // handler stays registered.
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "ErrorMessage");
        }
    }
}
