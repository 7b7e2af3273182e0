/*
 * Lists expense data for the employee. The constructor creates an ExpenseEmployeeViewModel, binds
 * it and calls its LoadData once. While the page is visible, it pops itself on a Hamburger message
 * from its own view model or on a PopExpense message sent by an ExpenseDetailsListViewModel.
 */
using System;

using PortableResources;
using FenteRio.Data.Models;
using FenteRio.Data.Enumerations;
using FenteRio.DataAccess;
using CommonUI.Controls;
using CommonUI.ViewModels;


using Syncfusion.SfChart.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;
using Commonui = CommonUI.Models;
using Models = FenteRio.Data.Models;
using ViewModels = CommonUI.ViewModels;
using CommonUI;

namespace CommonUI.Views
{
    /// <summary>
    /// Class For ExpenseEmployeeView.xaml
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpenseEmployeeView : ContentPage
    {
        ExpenseEmployeeViewModel _viewModel;

        public ExpenseEmployeeView()
        {
            try
            {
                InitializeComponent();
                _viewModel = new ExpenseEmployeeViewModel(this.Navigation);
                this.BindingContext = _viewModel;

                Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, PortableResources.Resources.AppResources.Back);
                // Called once here rather than on Appearing, so the list keeps its first load when
                // the user comes back to this page.
                _viewModel.LoadData();
                if (_viewModel.isIOS)
                    Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);

                SearchBar search = new SearchBar { };


                // Subscriptions are added on each appearance and removed on Disappearing, so
                // messages are ignored while another page is on top.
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

        private void SubscribeMessages()
        {
            // PopAsync removes the top page of this page's navigation stack, and the handler does
            // not wait for it to finish.
            MessagingCenter.Subscribe<ViewModels.ExpenseDetailsListViewModel>(this, "PopExpense", (sender) => {
                Navigation.PopAsync();
            });
            MessagingCenter.Subscribe<ViewModels.ExpenseEmployeeViewModel>(this, "Hamburger", async (sender) => {
                await Navigation.PopAsync();
            });

        }

        /// <summary>
        /// The sender types must match SubscribeMessages exactly, because MessagingCenter keys each
        /// subscription by message name and sender type.
        /// </summary>
        private void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<ViewModels.ExpenseDetailsListViewModel>(this, "PopExpense");
            MessagingCenter.Unsubscribe<ViewModels.ExpenseEmployeeViewModel>(this, "Hamburger");
        }

    }

}
