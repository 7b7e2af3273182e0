/*
 * Runs a page with a download list and an upload list, backed by an UpDnDataViewModel that is
 * created and loaded once in the constructor for the current pay period. While the page is visible
 * it sets App.IsAdminConsole_Child_Active, subscribes to error messages and enables the view
 * model's timer. Disappearing clears the flag, unsubscribes and disables the timer. Each item
 * appearing in either list calls EnableTimer again.
 */
using CommonUI.Controls;
using CommonUI.Interface;
using CommonUI.ViewModels;
using TalvaFen.ViewModels;
using FenteRio.Data.Enumerations;
using PortableResources.Resources;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalvaFen.Views
{
    public partial class UpDnDataView : ContentPage
    {
        UpDnDataViewModel _viewModel;

        public UpDnDataView()
        {
            try
            {
                InitializeComponent();
                // Sequence 0, the empty string and PayPeriod.Current are fixed constructor
                // arguments here.
                _viewModel = new UpDnDataViewModel(Navigation, 0, "", PayPeriod.Current); //ref generic viewmodel
                BindingContext = _viewModel; //generic -> bind to generic viewmodel
                // Data loads once at construction, not on each Appearing.
                _viewModel.LoadData();

                Appearing += (sender, e) => {
                    App.IsAdminConsole_Child_Active = true;
                    SubscribeMessages();
                    _viewModel.EnableTimer();
                };
                Disappearing += (sender, e) =>
                {
                    App.IsAdminConsole_Child_Active = false;
                    UnsubscribeMessages();
                    _viewModel.DisableTimer();

                };
                // Item appearances in either list, such as while scrolling, call EnableTimer
                // again.
                DownloadListSelectview.ItemAppearing += DownloadListSelectview_ItemAppearing;
                UploadListSelectview.ItemAppearing += UploadListSelectview_ItemAppearing;
            }
            catch (Exception ex)
            {
                // Null-conditional because construction may fail before the view model exists; the
                // alert waits for Appearing.
                _viewModel?.PostError(ex);
                Appearing += (sender, e) =>
                {
                    DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
                };
            }
        }

        private void DownloadListSelectview_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            _viewModel.EnableTimer();
        }

        private void UploadListSelectview_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            _viewModel.EnableTimer();
        }

        #region Messages 
        /// <summary>
        /// This page handles only the generic "ErrorMessage" with a string argument from any
        /// BaseViewModel.
        /// </summary>
        private void SubscribeMessages()
        {
            //messages from framework
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "ErrorMessage", (sender, arg) =>
            {
                DisplayAlert(AppResources.Error, arg, AppResources.OK);

            }
            , null);
        }
        /// <summary>
        /// Uses the same type arguments as the subscription, so the removal finds it.
        /// </summary>
        private void UnsubscribeMessages()
        {
            //messages from framework
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "ErrorMessage");
        }
        #endregion
    }
}
