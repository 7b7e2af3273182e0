/*
 * Hosts a password prompt page: the constructor builds an ACPasswordViewModel, binds it, and wires
 * the page lifecycle events. Each time the page appears, the view model loads data, its timer
 * starts, the password entry gets focus and message subscriptions are added. Disappearing stops
 * the timer and removes those subscriptions. Pressing return in the entry hands control to the
 * view model's EntryEnterAction, and the view model reports outcomes back through MessagingCenter
 * messages that this page turns into alerts.
 */
using TalvaFen.ViewModels;
using System;
using Xamarin.Forms;
using CommonUI.ViewModels;
using FenteRio.Data.Enumerations;
using PortableResources.Resources;
using Xamarin.Forms.Xaml;

namespace TalvaFen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ACPasswordView : ContentPage
    {
        ACPasswordViewModel _viewModel;
        public ACPasswordView()
        {
            try
            {
                InitializeComponent();
                _viewModel = new ACPasswordViewModel(this.Navigation, 0, "", PayPeriod.Current);
                this.BindingContext = _viewModel;
                this.Appearing += delegate (object sender, EventArgs e)
                {
                    _viewModel.LoadData();
                    _viewModel.EnableTimer();
                    txtEntryPassword.Focus();
                    SubscribeMessages();
                };

                this.Disappearing += delegate (object sender, EventArgs e)
                {
                    _viewModel.DisableTimer();
                    UnsubscribeMessages();
                };

                txtEntryPassword.Completed += txtEntryPassword_Completed;

            }
            catch (Exception ex)
            {
                // If InitializeComponent or the view model constructor threw, _viewModel is still
                // null and no error is posted; the alert added below is shown on appearing either
                // way.
                _viewModel?.PostError(ex);

                this.Appearing += delegate (object sender, EventArgs e)
                {
                    DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
                };
            }
        }

        void txtEntryPassword_Completed(object sender, EventArgs e)
        {
            _viewModel.EntryEnterAction();
        }
        private void SubscribeMessages()
        {

            // Subscribing on Appearing and unsubscribing on Disappearing keeps one handler per
            // message; without the removal, each later appearance would add another handler and
            // the same alert would be shown repeatedly.
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "ErrorMessage", (sender, arg) =>
            {
                DisplayAlert(AppResources.Error, arg, AppResources.OK);
            });

            MessagingCenter.Subscribe<ACPasswordViewModel>(this, "ErrorPassword", (sender) =>
            {
                DisplayAlert(AppResources.Error, AppResources.msgIncorrectPassword, AppResources.OK);
            });

            MessagingCenter.Subscribe<ACPasswordViewModel>(this, "ErrorEmptyPassword", (sender) =>
            {
                DisplayAlert(AppResources.Error, AppResources.msgPleaseEnterPassword, AppResources.OK);
            });

        }

        private void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "ErrorMessage");
            MessagingCenter.Unsubscribe<ACPasswordViewModel>(this, "ErrorPassword");
            MessagingCenter.Unsubscribe<ACPasswordViewModel>(this, "ErrorEmptyPassword");
        }
    }
}
