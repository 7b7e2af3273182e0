/*
 * The constructor taking an employee binds a new view model and defers loading to Appearing. Each
 * appearance loads that employee, sets the menu title, loads the app title and subscribes to
 * "ErrorMessage" and "Hamburger" messages; Disappearing removes both. If construction throws, the
 * error is posted when the view model exists, and an alert is shown when the page appears.
 */
using System;
using CommonUI.ViewModels;
using FenteRio.Data.Models.EmployeeModel;
using PortableResources.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeHRProfileView : ContentPage
    {
        EmployeeHRProfileViewModel _viewModel;

        public EmployeeHRProfileView(EmployeeHRProfile pEmployee)
        { 
            try
            {
                InitializeComponent();
                NavigationPage.SetBackButtonTitle(this, AppResources.Back);

                _viewModel = new EmployeeHRProfileViewModel(Navigation);
                BindingContext = _viewModel;
                if (_viewModel.isIOS)
                {
                    
                    NavigationPage.SetHasNavigationBar(this, false);
                }



                // The captured employee is reloaded on every appearance, including a return to
                // this page after another page was popped.
                Appearing += (object sender, EventArgs e) =>
                {
                    _viewModel.LoadData(pEmployee);
                    _viewModel.MenuTitle = this.Title;
                    App.LoadTitle(this.Title);
                    SubscribeMessages();
                };

                Disappearing += (object sender, EventArgs e) =>
                {
                    UnsubscribeMessages();
                };
            }
            catch (Exception ex)
            {
                _viewModel?.PostError(ex);
                Appearing += (object sender, EventArgs e) => 
                {
                    DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
                };
            }
        }


        void SubscribeMessages()
        {
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "ErrorMessage", (sender, arg) =>
            {
                DisplayAlert(AppResources.Error, arg, AppResources.OK);
            });


            // A "Hamburger" message from the profile view model pops this page off the navigation
            // stack.
            MessagingCenter.Subscribe<EmployeeHRProfileViewModel>(this, "Hamburger", async (sender) =>
            {

                await Navigation.PopAsync();
            });
        }

        void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "ErrorMessage");
            MessagingCenter.Unsubscribe<EmployeeHRProfileViewModel>(this, "Hamburger");
        }
    }
}
