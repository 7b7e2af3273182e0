/*
 * A Xamarin.Forms page that binds to the EmployeeSearchViewModel it is given and starts that
 * model's data load in the constructor. It subscribes to messages on Appearing and unsubscribes on
 * Disappearing. While it is visible, an "ErrorMessage" from any BaseViewModel shows an alert, and
 * "Hamburger" pops the page.
 */
using System;
using CommonUI.ViewModels;
using PortableResources.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FenteRio.Data;

namespace CommonUI.Views
{
    //[XamlFilePath("Views\\EmployeeSearchView.xaml")] (XamlG writes it from the .xaml)
    public partial class EmployeeSearchView : ContentPage
    {
        EmployeeSearchViewModel _viewModel;
        public EmployeeSearchView(EmployeeSearchViewModel pViewModel)
        {
            try
            {
                InitializeComponent();
                _viewModel = pViewModel;

                BindingContext = pViewModel;

                // The back-button title is set on this page, so it is the label shown when another
                // page is pushed on top of this one.
                NavigationPage.SetBackButtonTitle(this, AppResources.Back);
                _viewModel.LoadData();


                if (_viewModel.isIOS)
                {
                    NavigationPage.SetHasNavigationBar(this, false);
                }
                // Subscribing on each appearance and unsubscribing on each disappearance keeps one
                // handler per message, so alerts do not repeat when the user returns to the page.
                this.Appearing += delegate
                {
                    _viewModel.MenuTitle = this.Title;
                    SubscribeMessages();

                };
                this.Disappearing += delegate
                {
                    UnsubscribeMessages();
                    // This is set on every disappearance, whether this page is popped or another
                    // page is pushed on top of it.
                    _viewModel.IsBackFromEmployeeSearch = true;
                };

            }
            catch(Exception ex)
            {
                // If InitializeComponent threw, _viewModel is still null, so the error goes
                // unreported but the alert below still shows.
                _viewModel?.PostError(ex);
                Appearing += delegate
                {
                    DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
                };

            }
        }
        void SubscribeMessages()
        {
            // The null source filter accepts this message from any BaseViewModel sender, not only
            // this page's view model.
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "ErrorMessage", (sender, arg) =>
            {
                DisplayAlert(AppResources.Error, arg, AppResources.OK);
            }, null);
            MessagingCenter.Subscribe<EmployeeSearchViewModel>(this, "Hamburger", async (sender) =>
            {

                await Navigation.PopAsync();

            }, null);


        }
        void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "ErrorMessage");
            // The sender types and message names must match the Subscribe calls exactly, or the
            // handlers stay registered.
            MessagingCenter.Unsubscribe<EmployeeSearchViewModel>(this, "Hamburger");

        }

    }
}
