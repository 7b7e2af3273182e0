/*
 * A receipt scanning page that reuses the ExpenseDetailsListViewModel of the page that opens it
 * instead of creating its own, so anything entered here is held in that same view model. The page
 * loads no data itself. It binds, sets the title on each appearance and, while visible, shows an
 * alert when the view model reports a missing attachment name. It also pops itself on a Hamburger
 * message.
 */
using System;
using PortableResources;
using FenteRio.Data.Models;
using FenteRio.Data.Enumerations;
using CommonUI.Controls;
using CommonUI.ViewModels;
using Syncfusion.SfChart.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;
using Commonui = CommonUI.Models;
using Models = FenteRio.Data.Models;
using ViewModels=CommonUI.ViewModels;
using Plugin.Media;
using shell = CommonUI.Models;
using ExpensSheet = FenteRio.Data.Models.ExpenseModel.ExpenseSheet;

namespace CommonUI.Views
{
    /// <summary>
    /// Class For ExpenseScanView.xaml
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpenseScanView : ContentPage
    {
        ExpenseDetailsListViewModel _viewModel;

        public ExpenseScanView(ExpenseDetailsListViewModel ListViewModel)
        {
                try
            {
                InitializeComponent();
                // This is a shared instance, so the MenuTitle set on Appearing overwrites the
                // value the list page stored on the same object.
                _viewModel = ListViewModel;
                this.BindingContext = _viewModel;

                if (_viewModel.isIOS)
                    Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);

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


        #region Events
        private void SubscribeMessages()
        {
            // The message carries no argument, and the alert text always comes from the
            // PleaseEnterAttName resource.
            MessagingCenter.Subscribe<ExpenseDetailsListViewModel>(this, "AttachNameError", (sender) => {
                DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.PleaseEnterAttName, PortableResources.Resources.AppResources.OK);
            });
            // The list page subscribes to Hamburger with the same sender type. Which page pops
            // therefore depends on which one is subscribed, and each page unsubscribes on
            // Disappearing.
            MessagingCenter.Subscribe<ExpenseDetailsListViewModel>(this, "Hamburger", async (sender) => {
                 await Navigation.PopAsync();
            });

        }

        /// <summary>
        /// Removes both subscriptions by the same names and sender type used when subscribing.
        /// </summary>
        private void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<ExpenseDetailsListViewModel>(this, "AttachNameError");
            MessagingCenter.Unsubscribe<ExpenseDetailsListViewModel>(this, "Hamburger");
        }

        #endregion
    }
}
