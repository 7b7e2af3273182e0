/*
 * Code-behind for the unregister page: binds an UnregisterDeviceViewModel and subscribes to error
 * messages on Appearing, then unsubscribes on Disappearing, so alerts appear only while the page
 * is shown. Any BaseViewModel's error text is shown as sent, while an unregister failure shows a
 * fixed localized message. If setup throws, the exception goes to PostError and a generic alert is
 * shown on appearing.
 */
using System;
using PortableResources.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TalvaFen.ViewModels;

namespace TalvaFen.Views {
    [XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class UnregisterDeviceView : ContentPage {
        UnregisterDeviceViewModel _viewModel;

        public UnregisterDeviceView () {
            try {
                InitializeComponent ();
                _viewModel = new UnregisterDeviceViewModel(this.Navigation);
                BindingContext = _viewModel;
                this.Appearing += (sender, e) => { this.SubscribeMessages (); };
                this.Disappearing += (sender, e) => { this.UnsubscribeMessages (); };
            } catch (Exception ex) {
                _viewModel?.PostError (ex);
                this.Appearing += (sender, e) => { this.DisplayAlert (AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK); };
            }
        }

        private void SubscribeMessages () {
            MessagingCenter.Subscribe<CommonUI.ViewModels.BaseViewModel, string> (this, "ErrorMessage", (sender, arg) => {
                this.DisplayAlert (AppResources.Error, arg, AppResources.OK);
            });

            MessagingCenter.Subscribe<UnregisterDeviceViewModel> (this, "UnregisterError", (sender) => {
                this.DisplayAlert (AppResources.Error, AppResources.msgErrorUnregister, AppResources.OK);
            });
        }

        /// <summary>
        /// The sender type and message name must match those in SubscribeMessages, or the handlers
        /// stay registered after the page disappears.
        /// </summary>
        private void UnsubscribeMessages () {
            MessagingCenter.Unsubscribe<CommonUI.ViewModels.BaseViewModel, string> (this, "ErrorMessage");
            MessagingCenter.Unsubscribe<UnregisterDeviceViewModel> (this, "UnregisterError");
        }
    }
}
