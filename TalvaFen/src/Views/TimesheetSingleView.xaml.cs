/*
 * Shows one timesheet for the current pay period through a TimesheetSingleViewModel built from
 * EmpSeq and the function key passed in. On every appearance the page reloads data, enables the
 * view model's timer and subscribes to messages. Disappearing disables the timer and unsubscribes.
 * The messages report approve and submit outcomes as alerts; "ApproveCheckFailed" and
 * "ErrorMessage" carry their alert text as an argument.
 */
using CommonUI.Controls;
using CommonUI.ViewModels;
using TalvaFen.ViewModels;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.FunctionKeyModel;
using PortableResources.Resources;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalvaFen.Views
{
    public partial class TimesheetSingleView : ContentPage
    {
        TimesheetSingleViewModel _viewModel;
        /// <summary>
        /// Kept from the constructor argument and handed to the view model.
        /// </summary>
        FunctionKey _functionKeyObj;

        public TimesheetSingleView(string Title, int EmpSeq, FunctionKey pFunctionKeyObj)
        {
            try
            {
                InitializeComponent();
                _functionKeyObj = pFunctionKeyObj;
                // The empty string and PayPeriod.Current are fixed here, so the page starts on the
                // current period for EmpSeq.
                _viewModel = new TimesheetSingleViewModel(Navigation, EmpSeq, "", PayPeriod.Current, _functionKeyObj); //ref generic viewmodel
                BindingContext = _viewModel; //generic -> bind to generic viewmodel
                // The caller's title goes to the view model's MenuTitle; the page's own Title is
                // not set here.
                _viewModel.MenuTitle = Title;
                NavigationPage.SetBackButtonTitle(this, AppResources.Back);
                // LoadData runs on each appearance, so returning to the page reloads it.
                // Subscribing comes after the load call, so a message sent synchronously during
                // LoadData has no handler here yet.
                Appearing += (sender, e) => {
                    _viewModel.LoadData();
                    _viewModel.EnableTimer();
                    SubscribeMessages();
                };
                Disappearing += (sender, e) =>
                {
                    _viewModel.DisableTimer();
                    UnsubscribeMessages();
                };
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
        #region Messages 
        /// <summary>
        /// Uses this page as subscriber, matching the removals in UnsubscribeMessages.
        /// </summary>
        private void SubscribeMessages()
        {
            //messages from framework
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "ErrorMessage", (sender, arg) =>
            {
                DisplayAlert(AppResources.Error, arg, AppResources.OK);

            }
            , null);

            MessagingCenter.Subscribe<TimesheetSingleViewModel>(this, "ApproveSuccess", sender =>
            {
                DisplayAlert(AppResources.Success, AppResources.TimesheetApprovedMsg, AppResources.OK);
            }
            , null);
            MessagingCenter.Subscribe<TimesheetSingleViewModel>(this, "ApproveError", sender =>
            {
                DisplayAlert(AppResources.Error, AppResources.TimesheetApprovedErrorAlert, AppResources.OK);
            }
            , null);



            MessagingCenter.Subscribe<TimesheetSingleViewModel>(this, "SubmitSuccess", sender =>
            {
                DisplayAlert(AppResources.Success, AppResources.TimesheetSubmittedMsg, AppResources.OK);
            }
            , null);
            MessagingCenter.Subscribe<TimesheetSingleViewModel>(this, "SubmitError", sender =>
            {
                DisplayAlert(AppResources.Error, AppResources.TimesheetSubmittedErrorAlert, AppResources.OK);
            }
            , null);

            // Unlike the other approve messages, this one carries its alert text from the view
            // model.
            MessagingCenter.Subscribe<TimesheetSingleViewModel, string>(this, "ApproveCheckFailed", (sender, arg) =>
            {
                DisplayAlert(AppResources.Error, arg, AppResources.OK);

            }
            , null);
        }
        /// <summary>
        /// "ApproveCheckFailed" is removed with the string type argument it was subscribed with;
        /// without it the handler would remain registered.
        /// </summary>
        private void UnsubscribeMessages()
        {
            //messages from framework
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "ErrorMessage");
            MessagingCenter.Unsubscribe<TimesheetSingleViewModel>(this, "ApproveSuccess");
            MessagingCenter.Unsubscribe<TimesheetSingleViewModel>(this, "ApproveError");
            MessagingCenter.Unsubscribe<TimesheetSingleViewModel>(this, "SubmitSuccess");
            MessagingCenter.Unsubscribe<TimesheetSingleViewModel>(this, "SubmitError");
            MessagingCenter.Unsubscribe<TimesheetSingleViewModel, string>(this, "ApproveCheckFailed");


        }
        #endregion
    }
}
