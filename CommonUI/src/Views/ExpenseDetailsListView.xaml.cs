/*
 * Shows one expense sheet and its detail lines read-only. The constructor builds an
 * ExpenseDetailsListViewModel in ViewOnly mode, binds it and starts InitReadOnlyViewData without
 * waiting for it. Message subscriptions are added each time the page appears and removed each time
 * it disappears, so error alerts and the Hamburger pop are handled only while this page is on
 * screen. Focus changes on the period and purpose fields recolor the period field.
 */
using System;
using FenteRio.Data.Models;
using FenteRio.Data.Enumerations;
using CommonUI.Controls;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CommonUI.ViewModels;
using Syncfusion.SfChart.XForms;
using Plugin.Media;
using ExpenseModel = FenteRio.Data.Models.ExpenseModel;

namespace CommonUI.Views
{
    /// <summary>
    /// Class For ExpenseDetailsListView.xaml
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpenseDetailsListView : ContentPage
    {
        /// <summary>
        /// Created once in the constructor and shared by the binding, LoadData and the Appearing
        /// handler.
        /// </summary>
        ExpenseDetailsListViewModel _viewModel;        
        public ExpenseDetailsListView(ExpenseModel.ExpenseSheet _pExpenseSheet, ExpenseModel.ExpenseDetail pExpenseDetailObj, int IEMPSEQ, string CEMPID)
        {
            try
            {
                InitializeComponent();
                // ViewOnly is the mode passed here, which matches the read-only load that LoadData
                // starts.
                _viewModel = new ExpenseDetailsListViewModel(this.Navigation, _pExpenseSheet, pExpenseDetailObj, IEMPSEQ, CEMPID, ViewEditEnum.ViewOnly);
                this.BindingContext = _viewModel;

                Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, PortableResources.Resources.AppResources.Back);
                // Runs before the event wiring below. LoadData returns at its first await, so the
                // constructor finishes while the data is still loading.
                LoadData();
                if (_viewModel.isIOS)
                    Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);

                ExpShtPeriod.Focused += (object sender, FocusEventArgs e) =>
                {
                    // this method will be called when ExpShtPeriod is focused
                    ChangeBackgroundColor(true);
                };

                ExpShtPeriod.Unfocused += (object sender, FocusEventArgs e) =>
                {
                    // this method will be called when ExpShtPeriod is unfocused
                    ChangeBackgroundColor(false);
                };

                ExpShtPurpose.Focused += (object sender, FocusEventArgs e) =>
                {
                    // this method will be called when ExpShtPurpose is focused
                    ChangeBackgroundColor(true);
                };

                ExpShtPurpose.Unfocused += (object sender, FocusEventArgs e) =>
                {
                    // this method will be called when ExpShtPurpose is unfocused
                    ChangeBackgroundColor(false);
                };


                // The title and the subscriptions are set again on every appearance, so coming
                // back to this page from a pushed page restores both.
                this.Appearing += (sender, e) =>
                {
                    App.LoadTitle(this.Title);
                    _viewModel.MenuTitle = this.Title;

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
                // The alert waits for Appearing because the page is not yet shown while its
                // constructor runs.
                this.Appearing += (sender, e) => DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.UnexpectedErrorMsg, PortableResources.Resources.AppResources.OK);
            }

        }
        /// <summary>
        /// Both the period and purpose fields call this, but only ExpShtPeriod is recolored: yellow
        /// while either field has focus, and white when it loses focus.
        /// </summary>
        private void ChangeBackgroundColor(Boolean IsFocus)
        {
            if (IsFocus)
                ExpShtPeriod.BackgroundColor = Color.Yellow;
            else
                ExpShtPeriod.BackgroundColor = Color.White;

        }
        private void SubscribeMessages()
        {
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "ErrorMessage", (sender, arg) => {
                DisplayAlert(PortableResources.Resources.AppResources.Error, arg, PortableResources.Resources.AppResources.OK);
            });
            // Any Hamburger message from an ExpenseDetailsListViewModel pops this page. The sender
            // is not compared with _viewModel.
            MessagingCenter.Subscribe<ExpenseDetailsListViewModel>(this, "Hamburger", async (sender) => {
                await Navigation.PopAsync();
            });
        }
        /// <summary>
        /// Must remove exactly the message names and sender types used in SubscribeMessages, or the
        /// handlers stay registered after the page disappears.
        /// </summary>
        private void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "ErrorMessage");
            MessagingCenter.Unsubscribe<ExpenseDetailsListViewModel>(this, "Hamburger");
        }
        /// <summary>
        /// To LoadData From the _viewModel.ExpenseDetailList.
        /// </summary>
        private async void LoadData()
        {
            await _viewModel.InitReadOnlyViewData();
        }
    }
}
