/*
 * Runs the expense-type search screen. The constructor binds the supplied view model, starts its
 * data load with the three group numbers and hooks page lifetime events. While the page is
 * visible, error messages are shown as alerts and a "Hamburger" message pops the page off the
 * navigation stack.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CommonUI.Controls;
using CommonUI.ViewModels;
using PortableResources;

namespace CommonUI.Views
{
    public partial class ExpenseTypeSearchView : ContentPage
    {
        ExpenseTypeSearchViewModel _viewModel;

        /// <summary>
        /// If setup fails, the error goes through the view model when one was assigned. An alert is
        /// attached to Appearing so that it shows once the page is on screen.
        /// </summary>
        public ExpenseTypeSearchView(ExpenseTypeSearchViewModel pViewModel, int pGrpNum, int pPrimaryGrpNum, int pPrimaryGrpSeq)
        {
            try
            {
                InitializeComponent();

                _viewModel = pViewModel;
                BindingContext = pViewModel;

                NavigationPage.SetBackButtonTitle(this, PortableResources.Resources.AppResources.Back);

                // This call is not awaited, so the constructor returns while InitData is still
                // running and the page can appear before its data is loaded.
                LoadData(pGrpNum, pPrimaryGrpNum, pPrimaryGrpSeq);

                if (_viewModel.isIOS)
                {
                    NavigationPage.SetHasNavigationBar(this, false);
                }

                // Handlers are added on each appearance and removed on each disappearance, so they
                // are active only while the page is shown.
                this.Appearing += (sender, e) =>
                {
                    _viewModel.MenuTitle = this.Title;
                    App.LoadTitle(this.Title); SubscribeMessages();
                };
                this.Disappearing += (sender, e) => UnsubscribeMessages();


            }
            catch (Exception e)
            {
                _viewModel?.PostError(e);
                this.Appearing += (sender, eventArgs) => DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.UnexpectedErrorMsg, PortableResources.Resources.AppResources.OK);
            }
        }

        // Events
        /// <summary>
        /// Executes query for this screen
        /// </summary>
        async void LoadData(int pGrpNum, int pPrimaryGrpNum, int pPrimaryGrpSeq)
        {   
            await _viewModel.InitData(pGrpNum, pPrimaryGrpNum, pPrimaryGrpSeq);
        }

        private void SubscribeMessages()
        {
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "ErrorMessage", (sender, arg) =>
            {
                DisplayAlert(PortableResources.Resources.AppResources.Error, arg, PortableResources.Resources.AppResources.OK);
            });
            MessagingCenter.Subscribe<ExpenseTypeSearchViewModel>(this, "Hamburger", async (sender) =>
            {
                await Navigation.PopAsync();
            });
        }
        private void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "ErrorMessage");
            MessagingCenter.Unsubscribe<ExpenseTypeSearchViewModel>(this, "Hamburger");
        }
    }
}
