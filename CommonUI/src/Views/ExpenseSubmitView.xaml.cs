/*
 * A submit page for one expense sheet. The constructor creates an ExpenseSubmitViewModel for the
 * sheet, starts InitEditViewData and only then sets the view model as the binding context. While
 * the page is visible, it shows alerts for string errors, a group-selection error and a successful
 * submit, and it pops itself on a Hamburger message. All four subscriptions are removed when the
 * page disappears.
 */
using System;
using FenteRio.Data.Models;
using FenteRio.Data.Enumerations;
using CommonUI.Controls;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CommonUI.ViewModels;
using PortableResources;
using ExpenseModel = FenteRio.Data.Models.ExpenseModel;

namespace CommonUI.Views
{
    /// <summary>
    /// Class For ExpenseSubmitView.xaml
    /// </summary>
    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpenseSubmitView : ContentPage
    {
        ExpenseSubmitViewModel _viewModel;

        public ExpenseSubmitView(int pIEMPSEQ, string pCEMPID, ExpenseModel.ExpenseSheet _pExpenseSheet)
        {
            try
            {

                InitializeComponent();

                _viewModel = new ExpenseSubmitViewModel(this.Navigation, _pExpenseSheet);
                // LoadData returns at its first await, so the binding below is set while
                // InitEditViewData may still be running.
                LoadData();
                if (_viewModel.isIOS)
                    Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);


                // The binding comes after the load starts. Values the view model has already set
                // are read when the binding is attached.
                this.BindingContext = _viewModel;

                Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, PortableResources.Resources.AppResources.Back);

                this.Appearing += (sender, e) =>
                {
                    _viewModel.MenuTitle = this.Title;
                    App.LoadTitle(this.Title);
                    SubscribeMessages();
                };

                this.Disappearing += (sender, e) =>
                {
                    UnsubscribeMessages();
                };
            }
            catch (Exception ex)
            {
                _viewModel?.PostError(ex);
                this.Appearing += (sender, e) => DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.UnexpectedErrorMsg, PortableResources.Resources.AppResources.OK);
            }

        }

        /// <summary>
        /// To LoadData From the _viewModel.ExpenseDetailList.
        /// </summary>
        private async void LoadData()
        {
            // Edit-mode initialization, unlike the InitReadOnlyViewData load used by the details
            // list page.
            await _viewModel.InitEditViewData();
        }

        private void SubscribeMessages()
        {
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "ErrorMessage", (sender, arg) => {
                DisplayAlert(PortableResources.Resources.AppResources.Error, arg, PortableResources.Resources.AppResources.OK);
            });
            // GroupError carries no text, so the SelectGroup_Msg resource supplies the alert body.
            MessagingCenter.Subscribe<ExpenseSubmitViewModel>(this, "GroupError", (sender) => {
                DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.SelectGroup_Msg, PortableResources.Resources.AppResources.OK);
            });
            // The success alert only informs the user. This handler does not navigate away after a
            // submit.
            MessagingCenter.Subscribe<ExpenseSubmitViewModel>(this, "SuccessSubmit", (sender) => {
                DisplayAlert(PortableResources.Resources.AppResources.Success, PortableResources.Resources.AppResources.msgPTO3, PortableResources.Resources.AppResources.OK);
            });
            MessagingCenter.Subscribe<ExpenseSubmitViewModel>(this, "Hamburger", async (sender) => {
                await Navigation.PopAsync();
            }); ;
        }

        /// <summary>
        /// Each Unsubscribe must match its Subscribe by sender type and message name, or a handler
        /// stays bound to this page.
        /// </summary>
        private void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "ErrorMessage");
            MessagingCenter.Unsubscribe<ExpenseSubmitViewModel>(this, "GroupError");
            MessagingCenter.Unsubscribe<ExpenseSubmitViewModel>(this, "SuccessSubmit");
            MessagingCenter.Unsubscribe<ExpenseSubmitViewModel>(this, "Hamburger");
        }

    }
}
