/*
 * Runs the time sheet management page around a ManageTimeSheetViewModel it creates itself. A
 * toolbar item runs the model's FilterAction, and its text switches between Filter and UnFiltered.
 * The model's timer and the message subscriptions are active only while the page is visible.
 */
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using TalvaFen.ViewModels;
using ManageTimeSheetViewModel = TalvaFen.ViewModels.ManageTimeSheetViewModel;
using FenteRio.DataAccess;
using CommonUI.Controls;
using CommonUI.ViewModels;
using System;
using System.Linq;
using PortableResources.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Runtime.CompilerServices;

namespace TalvaFen.Views
{
    [XamlCompilation(XamlCompilationOptions.Skip)]
    public partial class ManageTimeSheetView : ContentPage
    {
        ManageTimeSheetViewModel viewModel;

        public bool isSwiped { get; set; }

        public ManageTimeSheetView(string Title)
        {
            try
            {
                InitializeComponent();
                // LoadData assigns viewModel before its first await, so the field is set on return
                // even if InitData is still running.
                LoadData();
                viewModel.MenuTitle = Title;

                // Later code reads this item back as ElementAt(0). Its Text is left to the
                // Appearing handler.
                ToolbarItems.Add(new ToolbarItem
                {
                    Command = viewModel.FilterAction
                });

                NavigationPage.SetBackButtonTitle(this, AppResources.Back);

                this.Appearing += (sender, e) =>
                {
                    // ChangeText and UnFiltered messages sent while the page was hidden are not
                    // received, so the text is recomputed from FilterStatus on each appearance.
                    if (viewModel.FilterStatus == true)
                    {
                        ToolbarItems.ElementAt(0).Text = AppResources.UnFiltered;
                    }
                    else
                    {
                        ToolbarItems.ElementAt(0).Text = AppResources.Filter;
                    }
                    SubscribeMessages();
                    viewModel.EnableTimer();
                };

                this.Disappearing += (sender, e) =>
                {
                    UnsubscribeMessages();
                    viewModel.DisableTimer();
                };

            }
            catch (Exception ex)
            {
                // viewModel is still null if InitializeComponent threw, because LoadData never
                // ran.
                viewModel?.PostError(ex);
                this.Appearing += (sender, e) => DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
            }
        }

        async void LoadData()
        {
            try
            {
                viewModel = new ManageTimeSheetViewModel(this.Navigation);
                await viewModel.InitData(1);
                // The BindingContext is set only after InitData completes, so bindings first see
                // the loaded data.
                BindingContext = viewModel;
                // This is required for the Filter toggle
                viewModel.nTapOn = 0;
            }
            catch (Exception ex)
            {
                viewModel?.PostError(ex);
                // This can run after the constructor has returned, so the alert is shown directly.
                this.DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
            }
        }

        public void OnItemSelected(object sender, ItemTappedEventArgs args)
        {
        }

        private async void RefreshScreen()
        {
            viewModel.SelectOne = false;
        }

        public void OnApprove(object sender, EventArgs e)
        {
            var clickedMenuItem = (MenuItem)sender;

        }

        private void SubscribeMessages()
        {
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "ErrorMessage", (sender, arg) => {
                DisplayAlert(AppResources.Error, arg, AppResources.OK);
            });
            // The message carries no payload. The title and text are read from this page's model
            // fields when the message arrives.
            MessagingCenter.Subscribe<ManageTimeSheetViewModel>(this, "Error", (sender) =>
            {
                var error = viewModel.errorMessage1;
			    var error1 = viewModel.errorMessage2;
                DisplayAlert(error, error1, AppResources.OK);
            });
            // ChangeText sets the item to UnFiltered, and UnFiltered sets it back to Filter.
            MessagingCenter.Subscribe<ManageTimeSheetViewModel>(this, "ChangeText", (sender) =>
            {
                ToolbarItems.ElementAt(0).Text = AppResources.UnFiltered;
            });
            MessagingCenter.Subscribe<ManageTimeSheetViewModel>(this, "UnFiltered", (sender) =>
            {
                ToolbarItems.ElementAt(0).Text = AppResources.Filter;
            });
        }

        private void UnsubscribeMessages()
        {
            // Each call must match its subscription's types and message name to remove it.
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "ErrorMessage");
            MessagingCenter.Unsubscribe<ManageTimeSheetViewModel>(this, "Error");
            MessagingCenter.Unsubscribe<ManageTimeSheetViewModel>(this, "ChangeText");
            MessagingCenter.Unsubscribe<ManageTimeSheetViewModel>(this, "UnFiltered");
        }
    }
}
