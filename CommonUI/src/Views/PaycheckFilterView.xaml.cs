/*
 * Builds a paycheck filter page bound to a view model it receives from outside. Each time the page
 * appears, it copies the view model's check number, amount and date range into a new filter object
 * stored on that view model. While visible, it listens for messages from the view model, either
 * showing an error alert or popping itself off the navigation stack. It stops listening when it
 * disappears, and PageShownUp follows that visibility.
 */
using System;
using FenteRio.Data.Enumerations;
using PortableResources.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CommonUI.ViewModels;

namespace CommonUI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaycheckFilterView
    {
        #region Private Properties
        private PaycheckFilterViewModel _viewModel;
        #endregion

        #region Public Properties
        public bool PageShownUp;
        #endregion

        #region Public Constructors
        public PaycheckFilterView(PaycheckFilterViewModel pViewModel)
        {
            InitializeComponent();
            _viewModel = pViewModel;
            // Clears any error text left on the view model before the page binds to it.
            _viewModel.ErrorMessage = "";

            // Only iOS hides the navigation bar; other platforms keep it.
            if (_viewModel.GetDeviceOSType() == DeviceOSType.iOS)
            {
                NavigationPage.SetHasNavigationBar(this, false);
            }
            NavigationPage.SetBackButtonTitle(this, AppResources.Back);
            BindingContext = _viewModel;

            this.Appearing += (sender, e) =>
            {
                _viewModel.MenuTitle = this.Title;
                // A fresh filter is built on every appearance, so it holds the values current at
                // that moment rather than at construction.
                _viewModel.OGFilter = new FenteRio.Data.Models.PaycheckModel.PaycheckFilter();
                _viewModel.OGFilter.cCheckNum = _viewModel.CheckNum;

                decimal amount = new decimal();
                // Empty or unparseable amount text, such as "abc", gives zero instead of failing.
                if (Decimal.TryParse(_viewModel.Amount, out amount))
                {
                    _viewModel.OGFilter.nAmount = amount;
                }
                else
                {
                    _viewModel.OGFilter.nAmount = Decimal.Zero;
                }
                _viewModel.OGFilter.dCheckFromDate = _viewModel.CheckFromDate;
                _viewModel.OGFilter.dCheckToDate = _viewModel.CheckToDate;

                // A menu entry uses up the flag and skips loading the title; any other arrival
                // loads it.
                if (!App.EntryFromMenu)
                {
                    App.LoadTitle(this.Title);
                }
                else
                {
                    App.EntryFromMenu = false;
                }

                // Unsubscribing on disappear keeps repeated appearances from stacking duplicate
                // handlers.
                SubscribeMessages();
                PageShownUp = true;
            };
            this.Disappearing += (sender, e) =>
            {
                UnsubscribeMessages();
                PageShownUp = false;
            };
        }
        #endregion

        #region Private Method
        private void SubscribeMessages()
        {
            MessagingCenter.Subscribe<PaycheckFilterViewModel, String>(this, "ErrorMessage", (sender, arg) =>
            {
                DisplayAlert(AppResources.Error, arg, AppResources.OK);
            });
            MessagingCenter.Subscribe<PaycheckFilterViewModel>(this, "Hamburger", async (sender) =>
            {
                await this.Navigation.PopAsync();
            });
        }

        private void UnsubscribeMessages()
        {
            // Type arguments and keys must match SubscribeMessages exactly, or the handlers stay
            // registered.
            MessagingCenter.Unsubscribe<PaycheckFilterViewModel, String>(this, "ErrorMessage");
            MessagingCenter.Unsubscribe<PaycheckFilterViewModel>(this, "Hamburger");
        }
        #endregion
    }
}
