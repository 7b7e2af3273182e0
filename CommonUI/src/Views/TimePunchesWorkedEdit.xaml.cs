/*
 * Shows an edit page for one timesheet detail, bound to a TimesheetDetailsViewModel. Three
 * constructors build the view model from an employee, a function key and pay-period bounds,
 * seeding a new detail when none is passed; the fourth reuses an existing view model. Each
 * constructor starts the view model's edit-data load, binds it and adjusts the navigation bar.
 * Each also hooks Appearing and Disappearing so that MessagingCenter alerts and back navigation
 * act only while the page is shown. If construction throws, the error is posted through the view
 * model when one exists, and an alert is shown once the page appears.
 */
using System;
using Xamarin.Forms;
using CommonUI.Controls;
using CommonUI.ViewModels;
using FenteRio.Data;
using FenteRio.Data.Models.FunctionKeyModel;
using FenteRio.Data.Models.TimesheetModel;
using PortableResources.Resources;

namespace CommonUI.Views
{
    public partial class TimesheetDetailsEditView : ContentPage
    {
        /// <summary>
        /// Assigned once in each constructor and then read by LoadData and by the Appearing
        /// handler.
        /// </summary>
        private TimesheetDetailsViewModel _viewModel;
        /// <summary>
        /// Builds a view model with no parent TimesheetViewModel. Like the next constructor, its
        /// Disappearing handler clears App.PageActive_TimesheetDetail; the last two constructors do
        /// not.
        /// </summary>
        public TimesheetDetailsEditView(int pEmployeeSeq, string pEmployeeID, FunctionKey pFunctionKeyObj, DateTime pPayPeriodStart, DateTime pPayPeriodEnd, TimesheetDetail pTimesheetDetailObj = null)
        {
            try
            {
                InitializeComponent();

                // A caller-supplied detail replaces this default instance and is handed to the
                // view model as is. The fields below are filled only when no detail is given.
                TimesheetDetail pTimesheetDetail = new TimesheetDetail();
                if (pTimesheetDetailObj != null)
                {
                    pTimesheetDetail = pTimesheetDetailObj;
                }
                else
                {
                    // A fresh record gets sequence zero and both dates set to the pay-period
                    // start. For example, a period starting on the 1st gives a punch date and work
                    // date of the 1st, with the time of day carried from pPayPeriodStart.
                    pTimesheetDetail.iTimeSeq = 0;
                    pTimesheetDetail.dPunchDate = pPayPeriodStart;
                    pTimesheetDetail.dWorkDate = pPayPeriodStart;
                    pTimesheetDetail.iEmployeeSeq = pEmployeeSeq;
                    pTimesheetDetail.cEmployeeID = pEmployeeID;
                }
                _viewModel = new TimesheetDetailsViewModel(this.Navigation, pTimesheetDetail, pFunctionKeyObj, pPayPeriodStart, pPayPeriodEnd, false);
                // LoadData is async void, so it returns at its first await and BindingContext is
                // set before InitEditViewData completes. Exceptions raised after that await do not
                // reach the catch below.
                LoadData();

                BindingContext = _viewModel;

                // The navigation bar is hidden only on iOS. The back-button title is set on every
                // platform.
                if (_viewModel.isIOS)
                    NavigationPage.SetHasNavigationBar(this, false);
                NavigationPage.SetBackButtonTitle(this, AppResources.Back);

                // Runs on each appearance: it refreshes the menu title from the page Title and
                // subscribes again. The Disappearing handler removes the subscriptions, so they
                // exist only while the page is visible.
                this.Appearing += (sender, e) =>
                {
                    _viewModel.MenuTitle = Title;
                    App.LoadTitle(Title);
                    SubscribeMessages();
                };

                this.Disappearing += (sender, e) =>
                {
                    App.PageActive_TimesheetDetail = false;
                    UnsubscribeMessages();
                };
            }
            catch (Exception ex)
            {
                // The null-conditional is needed because InitializeComponent or the view model
                // constructor can throw before _viewModel is assigned. The alert waits for
                // Appearing because the page is not yet displayed.
                _viewModel?.PostError(ex);
                this.Appearing += (sender, e) =>
                {
                    this.DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
                };
            }
        }

        /// <summary>
        /// Same flow as the first constructor, but passes the parent TimesheetViewModel to the view
        /// model and sets PunchDateNullable to today.
        /// </summary>
        public TimesheetDetailsEditView(int pEmployeeSeq, string pEmployeeID, FunctionKey pFunctionKeyObj, DateTime pPayPeriodStart, DateTime pPayPeriodEnd, TimesheetViewModel pTimesheetViewModel, bool ShowDefaultText, TimesheetDetail pTimesheetDetailObj = null)
        {
            try
            {
                InitializeComponent();

                TimesheetDetail pTimesheetDetail = new TimesheetDetail();
                if (pTimesheetDetailObj != null)
                {
                    pTimesheetDetail = pTimesheetDetailObj;
                }
                else
                {
                    pTimesheetDetail.iTimeSeq = 0;
                    pTimesheetDetail.dPunchDate = pPayPeriodStart;
                    pTimesheetDetail.dWorkDate = pPayPeriodStart;
                    pTimesheetDetail.iEmployeeSeq = pEmployeeSeq;
                    pTimesheetDetail.cEmployeeID = pEmployeeID;
                }
                _viewModel = new TimesheetDetailsViewModel(this.Navigation, pTimesheetDetail, pFunctionKeyObj, pPayPeriodStart, pPayPeriodEnd, false, pTimesheetViewModel);
                // Set after the view model is built but before LoadData starts and before binding,
                // so the initial load and the first binding pass both see today's date.
                _viewModel.PunchDateNullable = DateTime.Today;
                LoadData();
                BindingContext = _viewModel;

                if (_viewModel.isIOS)
                    NavigationPage.SetHasNavigationBar(this, false);
                NavigationPage.SetBackButtonTitle(this, AppResources.Back);

                this.Appearing += (sender, e) =>
                {
                    _viewModel.MenuTitle = Title;
                    App.LoadTitle(Title);
                    SubscribeMessages();

                };

                this.Disappearing += (sender, e) =>
                {
                    App.PageActive_TimesheetDetail = false;
                    UnsubscribeMessages();
                };
            }
            catch (Exception ex)
            {
                _viewModel?.PostError(ex);
                this.Appearing += (sender, e) =>
                {
                    this.DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
                };
            }
        }

        /// <summary>
        /// Same as the previous constructor, but does not set today's date. Its Disappearing
        /// handler only unsubscribes and leaves App.PageActive_TimesheetDetail unchanged.
        /// </summary>
        public TimesheetDetailsEditView(int pEmployeeSeq, string pEmployeeID, FunctionKey pFunctionKeyObj, DateTime pPayPeriodStart, DateTime pPayPeriodEnd, TimesheetViewModel pTimesheetViewModel, TimesheetDetail pTimesheetDetailObj = null)
        {
            try
            {
                InitializeComponent();

                TimesheetDetail pTimesheetDetail = new TimesheetDetail();
                if (pTimesheetDetailObj != null)
                {
                    pTimesheetDetail = pTimesheetDetailObj;
                }
                else
                {
                    pTimesheetDetail.iTimeSeq = 0;
                    pTimesheetDetail.dPunchDate = pPayPeriodStart;
                    pTimesheetDetail.dWorkDate = pPayPeriodStart;
                    pTimesheetDetail.iEmployeeSeq = pEmployeeSeq;
                    pTimesheetDetail.cEmployeeID = pEmployeeID;
                }
                _viewModel = new TimesheetDetailsViewModel(this.Navigation, pTimesheetDetail, pFunctionKeyObj, pPayPeriodStart, pPayPeriodEnd, false, pTimesheetViewModel);
                LoadData();
                BindingContext = _viewModel;

                if (_viewModel.isIOS)
                    NavigationPage.SetHasNavigationBar(this, false);
                NavigationPage.SetBackButtonTitle(this, AppResources.Back);

                this.Appearing += (sender, e) =>
                {
                    _viewModel.MenuTitle = Title;
                    App.LoadTitle(Title);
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
                this.Appearing += (sender, e) =>
                {
                    this.DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
                };
            }
        }

        /// <summary>
        /// Reuses a view model that is already built. Its Appearing handler sets MenuTitle but does
        /// not call App.LoadTitle.
        /// </summary>
        public TimesheetDetailsEditView(TimesheetDetailsViewModel pViewModel)
        {
            try
            {
                InitializeComponent();
                _viewModel = pViewModel;
                // The paycode display text is copied into SelectedPaycodeStr only when both the
                // selected paycode and its text are non-null; otherwise the existing string is
                // kept.
                if (_viewModel.SelectedPaycode != null &&
                    _viewModel.SelectedPaycode.cPaycodeDisplayText != null)
                {
                    _viewModel.SelectedPaycodeStr = _viewModel.SelectedPaycode.cPaycodeDisplayText;
                }
                LoadData();
                BindingContext = _viewModel;

                if (_viewModel.isIOS)
                    NavigationPage.SetHasNavigationBar(this, false);
                NavigationPage.SetBackButtonTitle(this, AppResources.Back);

                this.Appearing += (sender, e) =>
                {
                    _viewModel.MenuTitle = Title;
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
                this.Appearing += (sender, e) =>
                {
                    this.DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
                };
            }
        }

        /// <summary>
        /// Fire-and-forget wrapper so constructors can start the asynchronous InitEditViewData
        /// without awaiting it.
        /// </summary>
        private async void LoadData()
        {
            await _viewModel.InitEditViewData();
        }

        /// <summary>
        /// Registers this page as the subscriber for every message. ErrorMessage is accepted from
        /// any BaseViewModel sender; the other messages come only from TimesheetDetailsViewModel
        /// senders.
        /// </summary>
        private void SubscribeMessages()
        {
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "ErrorMessage", (sender, arg) =>
            {
                this.DisplayAlert(AppResources.Error, arg, AppResources.OK);
            });

            MessagingCenter.Subscribe<TimesheetDetailsViewModel>(this, "SaveSuccess", (sender) =>
            {
                this.DisplayAlert(AppResources.Success, AppResources.TimesheetSavedMsg, AppResources.OK);
            });

            MessagingCenter.Subscribe<TimesheetDetailsViewModel>(this, "SaveError", (sender) =>
            {
                this.DisplayAlert(AppResources.Error, AppResources.TimesheetSavedErrorAlert, AppResources.OK);
            });

            MessagingCenter.Subscribe<TimesheetDetailsViewModel>(this, "DateSaveError", (sender) =>
            {
                this.DisplayAlert(AppResources.Error, AppResources.TimesheetDateSavedErrorAlert, AppResources.OK);
            });

            // The sender's string goes in front of the overlap text, separated by a space. For
            // example, an argument "08:00" shows "08:00 " followed by
            // AppResources.PunchOverlapped.
            MessagingCenter.Subscribe<TimesheetDetailsViewModel, string>(this, "PunchOverlapped", (sender, arg) =>
            {
                this.DisplayAlert(AppResources.Error, arg + " " + AppResources.PunchOverlapped, AppResources.OK);
            });

            // Pops this page off the navigation stack when the view model sends "Hamburger".
            MessagingCenter.Subscribe<TimesheetDetailsViewModel>(this, "Hamburger", async (sender) =>
            {
                await this.Navigation.PopAsync();
            });
        }

        /// <summary>
        /// Each Unsubscribe uses the same sender and argument type parameters as its matching
        /// Subscribe. MessagingCenter keys subscriptions by those types, so a mismatch would leave
        /// the handler registered.
        /// </summary>
        private void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "ErrorMessage");
            MessagingCenter.Unsubscribe<TimesheetDetailsViewModel>(this, "SaveSuccess");
            MessagingCenter.Unsubscribe<TimesheetDetailsViewModel>(this, "SaveError");
            MessagingCenter.Unsubscribe<TimesheetDetailsViewModel>(this, "DateSaveError");
            MessagingCenter.Unsubscribe<TimesheetDetailsViewModel, string>(this, "PunchOverlapped");
            MessagingCenter.Unsubscribe<TimesheetDetailsViewModel>(this, "Hamburger");
        }
    }
}
