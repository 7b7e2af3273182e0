/*
 * A search page for expenses that binds to a caller-supplied ExpenseSearchViewModel and starts
 * InitData with the group numbers given to the constructor. The constructor does not wait for
 * InitData, because LoadData returns at its first await. While visible, the page shows string
 * error messages sent with BaseViewModel as the sender type. It pops itself on a Hamburger message
 * from an ExpenseSearchViewModel.
 */
using System;
using FenteRio.Data.Models;
using FenteRio.Data.Enumerations;
using CommonUI.Controls;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CommonUI.ViewModels;

namespace CommonUI.Views
{
    /// <summary>
    /// Class For ExpenseSearchView.xaml
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpenseSearchView : ContentPage
    {
        ExpenseSearchViewModel _viewModel;
        /// <summary>
        /// The three group values are used only for the initial load and are passed to InitData in
        /// the order received.
        /// </summary>
        public ExpenseSearchView(ExpenseSearchViewModel pViewModel, int pGrpNum, int pPrimaryGrpNum,int pPrimaryGrpSeq)
        {
            try
            {
                InitializeComponent();
                _viewModel = pViewModel;
                // pViewModel and _viewModel are the same object here, so the binding and the
                // handlers share state with the caller.
                this.BindingContext = pViewModel;
                Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, PortableResources.Resources.AppResources.Back);
                LoadData(pGrpNum, pPrimaryGrpNum, pPrimaryGrpSeq);
                if (_viewModel.isIOS)
                    Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);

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


        #region Methods
        /// <summary>
        /// Declared async void so the constructor can start it. InitData runs once per page
        /// instance, not on each appearance.
        /// </summary>
        private async void LoadData(int pGrpNum, int pPrimaryGrpNum,  int pPrimaryGrpSeq)
        {

            await _viewModel.InitData( pGrpNum, pPrimaryGrpNum, pPrimaryGrpSeq);
        }

        #endregion
        #region Events

        private void SubscribeMessages()
        {
            // arg is shown as the alert body exactly as it was sent.
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "ErrorMessage", (sender, arg) => {
                DisplayAlert(PortableResources.Resources.AppResources.Error, arg, PortableResources.Resources.AppResources.OK);
            });
            MessagingCenter.Subscribe<ExpenseSearchViewModel>(this, "Hamburger", async (sender) => {
                await Navigation.PopAsync();
            });
        }

        private void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "ErrorMessage");
            MessagingCenter.Unsubscribe<ExpenseSearchViewModel>(this, "Hamburger");
        }


        #endregion

      
    }
}
