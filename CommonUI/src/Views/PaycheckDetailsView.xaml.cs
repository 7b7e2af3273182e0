/*
 * Shows the details of one paycheck, picked by the sequence number passed to the constructor, with
 * a PaycheckDetailsViewModel as binding context. Data is loaded on each Appearing event rather
 * than at construction. While visible, the page subscribes to the offline punch upload messages
 * and shows an alert for each; Disappearing removes those subscriptions.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CommonUI.ViewModels;
using Syncfusion.SfChart.XForms;
using FenteRio.Data.Enumerations;
using PortableResources.Resources;

namespace CommonUI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaycheckDetailsView : ContentPage
    {
        private PaycheckDetailsViewModel _viewModel;
        /// <summary>
        /// True only between an Appearing event and the next Disappearing, as set by the two
        /// handlers below.
        /// </summary>
        public bool PageShownUp = false;

        private int _payCheckSeq;

		public PaycheckDetailsView(int pPaycheckSeq)
        {
			InitializeComponent();
			
            _viewModel = new PaycheckDetailsViewModel(Navigation);
            if (_viewModel.GetDeviceOSType() == DeviceOSType.iOS)
            {
                NavigationPage.SetHasNavigationBar(this, false);
            }

            Title = AppResources.Paychecks;
            BindingContext = _viewModel;

            this._payCheckSeq = pPaycheckSeq;

            this.Appearing += (sender, e) =>
            {
                _viewModel.MenuTitle = this.Title;

                // Runs on every appearance, so returning to this page fetches the paycheck again.
                _viewModel.LoadData(_payCheckSeq);

                // When the page was opened from the menu, the title load is skipped once and the
                // shared flag is reset, so later appearances load the title.
                if (!App.EntryFromMenu)
                {
                    App.LoadTitle(this.Title);
                }
                else
                {
                    App.EntryFromMenu = false;
                }

                SubscribeMessages();

                this.PageShownUp = true;

                this._viewModel.SetHamburgerOrBackVisibility(this);
            };

            this.Disappearing += (sender, e) =>
            {
                // Pairs with SubscribeMessages, so a hidden page raises no upload alerts.
                UnsubscribeMessages();

                this.PageShownUp = false;
            };
        }

        private void SubscribeMessages()
        {
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "PostOfflinePunchSuccess", (sender, arg) =>
            {
                DisplayAlert(AppResources.Success, arg, AppResources.OK);
            });

            MessagingCenter.Subscribe<BaseViewModel>(this, "PostOfflinePunchError", (sender) =>
            {
                DisplayAlert(AppResources.Error, AppResources.PunchesUploadedErrorAlert, AppResources.OK);
            });
        }

        private void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "PostOfflinePunchSuccess");
            MessagingCenter.Unsubscribe<BaseViewModel>(this, "PostOfflinePunchError");
        }
    }
}
