/*
 * Code-behind for a page that shows timesheet hours for one IEMPSEQ value and pay period, with all
 * data work left to TimesheetHoursViewModel. The constructor builds and binds the view model. Each
 * time the page appears, it passes the title to the view model and the app, subscribes to
 * MessagingCenter and reloads data. Each time it disappears, it unsubscribes. Error messages from
 * view models become alerts, and the view model's "Hamburger" message pops this page.
 */
using System;
using CommonUI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FenteRio.Data.Enumerations;

namespace CommonUI.Views
{
    public partial class TimesheetHoursView : ContentPage
    {
        TimesheetHoursViewModel _viewModel;
        public TimesheetHoursView(int pIEMPSEQ, FenteRio.Data.Enumerations.PayPeriod pSelectedPeriod)
        {
            try
            {
                InitializeComponent();
                _viewModel = new TimesheetHoursViewModel(this.Navigation, pIEMPSEQ, pSelectedPeriod);
                BindingContext = _viewModel;
                if (_viewModel.isIOS)
                {
                    NavigationPage.SetHasNavigationBar(this, false);
                }

                NavigationPage.SetBackButtonTitle(this, PortableResources.Resources.AppResources.Back);
                // Title is read inside the handler rather than in the constructor, so the value in
                // place when the page is shown is the one used.
                Appearing += (sender, e) =>
                {
                    _viewModel.MenuTitle = Title;
                    _viewModel.LoadTitle(Title);
                    App.LoadTitle(Title);
                    // Paired with the unsubscribe on Disappearing, this keeps one subscription per
                    // message while the page is visible, so repeated appearances do not stack
                    // duplicate alerts or pops.
                    SubscribeMessages();
                    TimesheetHours_Appearing(sender, e);
                };
                Disappearing += (sender, e) =>
                {
                    UnsubscribeMessages();
                };
            }
            catch (Exception ex)
            {
                // If InitializeComponent or the view model constructor throws, _viewModel is still
                // null and nothing is posted. The alert waits for Appearing because the page is
                // not on screen during construction.
                _viewModel?.PostError(ex);
                Appearing += (sender, e) =>
                {
                    DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.UnexpectedErrorMsg, PortableResources.Resources.AppResources.OK);
                };
            }
        }

        /// <summary>
        ///  Method to handle the "Appearing event" of the view TimesheetHoursView.
        ///  Triggered before showing the view, loads all the necessary data.
        /// </summary>
        /// <param name="sender">Object that calls the event.</param>
        /// <param name="e">Arguments sent depending on the event.</param>
        void TimesheetHours_Appearing(object sender, EventArgs e)
        {
            _viewModel.LoadData();
        }
        /// <summary>
        ///  Method responsible for subscribing to the message center.
        /// </summary>
        private void SubscribeMessages()
        {
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "ErrorMessage", (sender, arg) =>
            {
                DisplayAlert(PortableResources.Resources.AppResources.Error, arg, PortableResources.Resources.AppResources.OK);
            });
            MessagingCenter.Subscribe<TimesheetHoursViewModel>(this, "Hamburger", async (sender) =>
            {
                await Navigation.PopAsync();
            });
        }
        /// <summary>
        ///  Method responsible for unsubscribing from the message center.
        /// </summary>
        private void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "ErrorMessage");
            MessagingCenter.Unsubscribe<TimesheetHoursViewModel>(this, "Hamburger");
        }
    }
}
