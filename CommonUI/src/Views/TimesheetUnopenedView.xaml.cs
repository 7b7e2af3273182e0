/*
 * Code-behind for a page about an unopened timesheet for a pay period and function key, with all
 * data work left to TimesheetUnopenedViewModel. Unlike the hours page, data is loaded once in the
 * constructor rather than on every appearance. Appearing only updates titles and subscribes to
 * MessagingCenter, and disappearing unsubscribes. Error messages become alerts, and "Hamburger"
 * pops the page.
 */
using System;
using CommonUI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.FunctionKeyModel;

namespace CommonUI.Views
{
    public partial class TimesheetUnopenedView : ContentPage
    {
        TimesheetUnopenedViewModel _viewModel;
        public TimesheetUnopenedView(PayPeriod pSelectedPeriodEnum, FunctionKey pFunctionKeyObj)
        {
            try
            {
                InitializeComponent();
                _viewModel = new TimesheetUnopenedViewModel(this.Navigation, pSelectedPeriodEnum, pFunctionKeyObj);

                BindingContext = _viewModel;

                if (_viewModel.isIOS)
                {
                    NavigationPage.SetHasNavigationBar(this, false);
                }
                // LoadData runs before the Appearing handlers are attached, so if it throws,
                // control lands in the catch block and the page shows only the generic error
                // alert.
                _viewModel.LoadData();
                NavigationPage.SetBackButtonTitle(this, PortableResources.Resources.AppResources.Back);
                Appearing += (sender, e) =>
                {
                    _viewModel.MenuTitle = Title;
                    App.LoadTitle(Title);
                    SubscribeMessages();
                };
                Disappearing += (sender, e) =>
                {
                    UnsubscribeMessages();
                };
            }
            catch (Exception ex)
            {
                _viewModel?.PostError(ex);
                Appearing += (sender, e) =>
                {
                    DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.UnexpectedErrorMsg, PortableResources.Resources.AppResources.OK);
                };
            }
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
            // The subscription is keyed on TimesheetUnopenedViewModel as the sender type, and its
            // handler pops this page off the navigation stack.
            MessagingCenter.Subscribe<TimesheetUnopenedViewModel>(this, "Hamburger", async (sender) =>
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
            MessagingCenter.Unsubscribe<TimesheetUnopenedViewModel>(this, "Hamburger");
        }
    }
}
