/*
 * Sets up the benefits summary page: it builds the controls, creates the view model and binds the
 * page to it. On each Appearing it sets the menu title, reloads data and subscribes to offline
 * punch upload messages, and Disappearing removes those subscriptions again. Failures during
 * construction are reported through the view model when it exists and are shown as an alert
 * whenever the page appears.
 */
using CommonUI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CommonUI.Controls;
using System;
using FenteRio.Data.Enumerations;

namespace CommonUI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BenefitsSummaryView : ContentPage
    {
        private BenefitsSummaryViewModel _viewModel;
        public bool PageShownUp;
        public BenefitsSummaryView()
        {
            try
            {
                InitializeComponent();
                _viewModel = new BenefitsSummaryViewModel(Navigation);

                if (_viewModel.GetDeviceOSType() == DeviceOSType.iOS)
                {
                    NavigationPage.SetHasNavigationBar(this, false);
                }

                Title = PortableResources.Resources.AppResources.BenefitsSummary;
                BindingContext = _viewModel;

                Appearing += delegate
                {
                    _viewModel.MenuTitle = Title;
                    _viewModel.LoadData();
                    // App.EntryFromMenu is used once here: when it is set, the title is not
                    // reloaded and the flag is reset, so the next appearance does reload it.
                    if (!App.EntryFromMenu)
                    {
                        App.LoadTitle(Title);
                    }
                    else
                    {
                        App.EntryFromMenu = false;
                    }
                    // This subscribes on every appearance, so it depends on the Disappearing
                    // handler to unsubscribe; otherwise repeated visits would stack duplicate
                    // alert handlers.
                    SubscribeMessages();
                    PageShownUp = true;
                };

                Disappearing += delegate
                {
                    UnsubscribeMessages();
                    PageShownUp = false;
                };

            }
            catch (Exception e)
            {
                // If InitializeComponent throws, the view model does not exist yet and the error
                // is not posted, but the alert still shows on each Appearing.
                _viewModel?.PostError(e);
                Appearing += delegate
                {
                    DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.UnexpectedErrorMsg, PortableResources.Resources.AppResources.OK);
                };
            }
        }

        private void SubscribeMessages()
        {
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "PostOfflinePunchSuccess", (sender, arg) =>
            {
                DisplayAlert(PortableResources.Resources.AppResources.Success, arg, PortableResources.Resources.AppResources.OK);
            });
            MessagingCenter.Subscribe<BaseViewModel>(this, "PostOfflinePunchError", (sender) =>
            {
                DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.PunchesUploadedErrorAlert, PortableResources.Resources.AppResources.OK);
            });
        }

        private void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "PostOfflinePunchSuccess");
            MessagingCenter.Unsubscribe<BaseViewModel>(this, "PostOfflinePunchError");
        }
    }
}
