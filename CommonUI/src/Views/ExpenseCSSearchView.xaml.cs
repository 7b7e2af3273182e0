/*
 * Builds a search page around a caller-supplied view model and starts its data load from the three
 * group numbers. Message handlers are attached only while the page is shown. Those handlers show
 * errors sent by view models and close the page when its view model sends "Hamburger". A
 * construction failure is reported to the view model and then shown as an alert when the page
 * appears.
 */
using CommonUI.Controls;
using CommonUI.ViewModels;
using PortableResources.Resources;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    public partial class ExpenseCSSearchView : ContentPage
    {
        ExpenseCSSearchViewModel _viewModel;

        public ExpenseCSSearchView(ExpenseCSSearchViewModel pViewModel, int pGrpNum, int pPrimaryGrpNum, int pPrimaryGrpSeq)
        {
            try
            {
                InitializeComponent();
                _viewModel = pViewModel;
                BindingContext = pViewModel;
                NavigationPage.SetBackButtonTitle(this, AppResources.Back);
                // Runs without being awaited, so the constructor returns while InitData may still
                // be loading.
                LoadData(pGrpNum, pPrimaryGrpNum, pPrimaryGrpSeq);
                if (_viewModel.isIOS)
                    NavigationPage.SetHasNavigationBar(this, false);

                // Subscribing here and unsubscribing on Disappearing keeps the handlers live only
                // while this page is on screen.
                Appearing += (sender, e) => {
                    _viewModel.MenuTitle = Title;
                    App.LoadTitle(Title);
                    SubscribeMessages();
                };

                Disappearing += (sender, e) => {
                    UnsubscribeMessages();
                };
            }
            catch (Exception ex)
            {
                pViewModel?.PostError(ex);
                // The alert waits for Appearing because the page is not displayed yet while the
                // constructor runs.
                Appearing += (sender, e) =>
                {
                    DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
                };
            }
        }

        async void LoadData(int pGrpNum, int pPrimaryGrpNum, int pPrimaryGrpSeq)
        {
            await _viewModel.InitData(pGrpNum, pPrimaryGrpNum, pPrimaryGrpSeq);
        }

        void SubscribeMessages()
        {
            // A null source accepts the message from any BaseViewModel sender, not only this
            // page's view model.
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "ErrorMessage", (sender, arg) =>
            {
                DisplayAlert(AppResources.Error, arg, AppResources.OK);
            }, null);

            MessagingCenter.Subscribe<ExpenseCSSearchViewModel>(this, "Hamburger", async (sender) =>
            {
                await Navigation.PopAsync(); // pop this page

            }, null);
        }

        void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "ErrorMessage");
            MessagingCenter.Unsubscribe<ExpenseCSSearchViewModel>(this, "Hamburger");
        }
    }
}
