/*
 * Builds the daily timesheet approval page. It creates its own view model from the signed-in user,
 * the current pay period and the function key it was opened with, and adds a filter toolbar button
 * bound to the view model's filter command. View-model messages become alerts, confirmations and
 * list refreshes. On each Appearing it sets titles, loads data without forcing a reload, updates
 * the filter button text and subscribes; on Disappearing it clears the shared toolbar text and
 * unsubscribes. Approve and submit actions run only after the user answers Yes in a dialog raised
 * here, which then calls back into the view model.
 */
using System;
using System.Linq;
using CommonUI.Controls;
using CommonUI.ViewModels;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.FunctionKeyModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimesheetDailyApprovalView : ContentPage
    {
        /// <summary>
        /// Created in the constructor and shared by the Appearing handler, Cancel and every message
        /// handler.
        /// </summary>
        TimesheetDailyApprovalViewModel _viewModel;

        public TimesheetDailyApprovalView(FunctionKey pFunctionKeyObj)
        {
            try
            {
                InitializeComponent();

                // The page's Navigation is handed over so the view model can move between pages
                // itself. User id, login and PayPeriod.Current are read from the app context at
                // construction time only.
                _viewModel = new TimesheetDailyApprovalViewModel(
                                                            navigation: this.Navigation,
                                                            pIEMPSEQ: App.Context.Profile.User.iSeq,
                                                            pCEMPID: App.Context.Profile.User.cLogin,
                                                            pSelectedPeriod:PayPeriod.Current,
                                                            pFunctionKeyObj:  pFunctionKeyObj);

                BindingContext = _viewModel;

                // Android and Windows will always have a NavigationBar, iOS we have to specify:
                if (_viewModel.isIOS)
                {
                    NavigationPage.SetHasNavigationBar(this, false);
                }
                // No text is set here; the Appearing handler sets it from the filter state each
                // time. It finds the item as the first toolbar item, so this item must stay first.
                var toolbarItem = new ToolbarItem()
                {
                    Command = _viewModel.FilterAction
                };
                ToolbarItems.Add(toolbarItem);

                NavigationPage.SetBackButtonTitle(this, PortableResources.Resources.AppResources.Back);

                Appearing += (sender, e) =>
                {
                    _viewModel.MenuTitle = this.Title;
                    // The shared right-hand toolbar text is set while this page shows and cleared
                    // on Disappearing, so other pages do not keep the filter label.
                    App.Context.ToolbarRightItemText = PortableResources.Resources.AppResources.Filter;

                    // EntryFromMenu acts as a one-shot flag. When it is set, the title load is
                    // skipped and the flag is cleared, so the next appearance loads the title as
                    // usual.
                    if (!App.EntryFromMenu)
                    {
                        App.LoadTitle(this.Title);
                    }
                    else
                    {
                        App.EntryFromMenu = false;
                    }

                    // Called on every appearance with pForceLoad false; whether that actually
                    // reloads is left to LoadData.
                    _viewModel.LoadData(
                            );

                    // Only for the timesheet app is the view model's title replaced with the
                    // timesheets text.
                    if (App.Context.Registration.nAppType == (int)EmployeeAppType.CTimesheet)
                        _viewModel.LoadTitle(
                            PortableResources.Resources.AppResources.timesheets);

                    // Shows UnFiltered while FilterStatus is true and Filter otherwise; this is
                    // refreshed on every appearance.
                    if (_viewModel.FilterStatus)
                        this.ToolbarItems.ElementAt(0).Text = PortableResources.Resources.AppResources.UnFiltered;
                    else
                        this.ToolbarItems.ElementAt(0).Text = PortableResources.Resources.AppResources.Filter;

                    SubscribeMessages();
                };

                Disappearing += (sender, e) =>
                {
                    App.Context.ToolbarRightItemText = "";

                    UnsubscribeMessages();
                };
            }
            catch (Exception ex)
            {
                _viewModel?.PostError(ex);

                Appearing += (sender, e) =>
                {
                    // Displaying the alert page here rather than inside the viewmodel to ensure that 
                    // the view hierarchy is completely loaded. Was getting the following issue on 
                    // Crashlytics: Java.Lang.RuntimeException
                    // Can't create handler inside thread Thread[Thread-6,5,main] that has not called Looper.prepare()
                    DisplayAlert(
                        PortableResources.Resources.AppResources.Error,
                        PortableResources.Resources.AppResources.UnexpectedErrorMsg,
                        PortableResources.Resources.AppResources.OK);
                };
            }
        }

        /// <summary>
        /// Leaves approve or submit mode: it turns off the approval flags and restores editing and
        /// the picker. Selection is re-enabled only when no status label is shown. Clearing
        /// ItemsSource before setting the same grouped collection again makes the ListView rebuild
        /// its cells. Assigning the same instance alone would not count as a change.
        /// </summary>
        private void Cancel()
        {
            _viewModel.DailyApprovalEnabled = false;
            _viewModel.ApproveOrSubmit = false;
            _viewModel.AllowEdit = true;
            if (!_viewModel.ShowStatusLabel)
            {
                _viewModel.AllowSelect = true;
            }
            _viewModel.AllowApprove = false;
            _viewModel.Approvable = false;
            _viewModel.ShowPicker = true;
            _viewModel.ShowSelect = false;
            this.listView.ItemsSource = null;
            this.listView.ItemsSource = _viewModel.TimesheetListGrouped;
        }
        private void SubscribeMessages()
        {
            // Typed on BaseViewModel, so errors sent with that sender type from any view model are
            // shown while this page is visible.
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "ErrorMessage", (sender, arg) =>
            {
                DisplayAlert(
                        PortableResources.Resources.AppResources.Error,
                        arg,
                        PortableResources.Resources.AppResources.OK);
            });

            // These four results carry no payload, so title and text both come from resources.
            MessagingCenter.Subscribe<TimesheetDailyApprovalViewModel>(this, "ApproveSuccess", (sender) =>
            {
                DisplayAlert(
                    PortableResources.Resources.AppResources.Success,
                    PortableResources.Resources.AppResources.TimesheetApprovedMsg,
                    PortableResources.Resources.AppResources.OK);
            });

            MessagingCenter.Subscribe<TimesheetDailyApprovalViewModel>(this, "ApproveError", (sender) =>
            {
                DisplayAlert(
                    PortableResources.Resources.AppResources.Error,
                    PortableResources.Resources.AppResources.TimesheetApprovedErrorAlert,
                    PortableResources.Resources.AppResources.OK);
            });

            MessagingCenter.Subscribe<TimesheetDailyApprovalViewModel>(this, "SubmitSuccess", (sender) =>
            {
                DisplayAlert(
                    PortableResources.Resources.AppResources.Success,
                    PortableResources.Resources.AppResources.TimesheetSubmittedMsg,
                    PortableResources.Resources.AppResources.OK);

            });

            MessagingCenter.Subscribe<TimesheetDailyApprovalViewModel>(this, "SubmitError", (sender) =>
            {
                DisplayAlert(
                    PortableResources.Resources.AppResources.Error,
                    PortableResources.Resources.AppResources.TimesheetSubmittedErrorAlert,
                    PortableResources.Resources.AppResources.OK);
            });

            // The reason sent by the view model becomes the alert text.
            MessagingCenter.Subscribe<TimesheetDailyApprovalViewModel, string>(this, "ApproveCheckFailed", (sender, arg) =>
            {
                DisplayAlert(
                       PortableResources.Resources.AppResources.Error,
                        arg,
                        PortableResources.Resources.AppResources.OK);
            });

            MessagingCenter.Subscribe<TimesheetDailyApprovalViewModel, string>(this, "DailyApproval", (sender, arg) =>
            {
                DisplayAlert(
                    PortableResources.Resources.AppResources.ApprovalUpdated,
                    arg,
                    PortableResources.Resources.AppResources.OK);

            });

            // DisplayAlert with two buttons returns true only for Yes; No leaves the timesheet
            // untouched. The count in the text is always 1.
            MessagingCenter.Subscribe<TimesheetDailyApprovalViewModel>(this, "ConfirmApprove", async (sender) =>
            {
                if (await DisplayAlert(
                     PortableResources.Resources.AppResources.ConfirmApprove,
                     PortableResources.Resources.AppResources.Approving + " 1 " +
                     PortableResources.Resources.AppResources.timesheets, PortableResources.Resources.AppResources.Yes, PortableResources.Resources.AppResources.No))
                {
                    _viewModel.ApproveTimesheet();
                }
            });

            // Lets the view model ask for a full list rebuild, using the same clear-and-reassign
            // step as Cancel.
            MessagingCenter.Subscribe<TimesheetDailyApprovalViewModel>(this, "RefreshListView", (sender) =>
            {
                this.listView.ItemsSource = null;
                this.listView.ItemsSource = _viewModel.TimesheetListGrouped;
            });

            // IsUser picks the wording: approval when true, submission otherwise. The tapped
            // object s is handed back unchanged to OnTappedConfirm, and only after Yes.
            MessagingCenter.Subscribe<TimesheetDailyApprovalViewModel, object>(this, "ConfirmOnTapped", async (sender, s) =>
            {
                bool returnValue = false;
               if ( _viewModel.IsUser)
                {
                    returnValue = await DisplayAlert( PortableResources.Resources.AppResources.ConfirmApprove,
                                                        PortableResources.Resources.AppResources.Approving + " 1 " + PortableResources.Resources.AppResources.records + " ?", PortableResources.Resources.AppResources.Yes, PortableResources.Resources.AppResources.No);
                }
                else
                {
                    returnValue = await DisplayAlert(PortableResources.Resources.AppResources.ConfirmSubmission,
                                                        PortableResources.Resources.AppResources.Submitting + " 1 " + PortableResources.Resources.AppResources.records + " ?", PortableResources.Resources.AppResources.Yes, PortableResources.Resources.AppResources.No);
                }

                if (returnValue)
                {
                    _viewModel.OnTappedConfirm(s);
                }
            });

            // Cancel runs on the page because it resets listView, which only the page holds.
            MessagingCenter.Subscribe<TimesheetDailyApprovalViewModel>(this, "CancelState", (sender) =>
            {
                Cancel();
            });

            MessagingCenter.Subscribe<TimesheetDailyApprovalViewModel>(this, "Hamburger", async (sender) =>
            {
                await Navigation.PopAsync();
            });

            // Offline punch results are typed on BaseViewModel, so any view model sending them
            // with that type gets an alert here while this page is visible.
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "PostOfflinePunchSuccess", (sender, arg) =>
            {
                DisplayAlert(
                        PortableResources.Resources.AppResources.Success,
                        arg,
                        PortableResources.Resources.AppResources.OK);
            });

            MessagingCenter.Subscribe<BaseViewModel>(this, "PostOfflinePunchError", (sender) =>
            {
                DisplayAlert(
                    PortableResources.Resources.AppResources.Error,
                    PortableResources.Resources.AppResources.PunchesUploadedErrorAlert,
                    PortableResources.Resources.AppResources.OK);
            });
        }

        /// <summary>
        /// A subscription is removed only when sender type, argument type and message name all
        /// match its Subscribe. Calls that match nothing have no effect.
        /// </summary>
        private void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "ErrorMessage");
            MessagingCenter.Unsubscribe<TimesheetDailyApprovalViewModel>(this, "ApproveSuccess");
            MessagingCenter.Unsubscribe<TimesheetDailyApprovalViewModel>(this, "ApproveError");
            MessagingCenter.Unsubscribe<TimesheetDailyApprovalViewModel>(this, "SubmitSuccess");
            MessagingCenter.Unsubscribe<TimesheetDailyApprovalViewModel>(this, "SubmitError");
            MessagingCenter.Unsubscribe<TimesheetDailyApprovalViewModel, string>(this, "ApproveCheckFailed");
            MessagingCenter.Unsubscribe<TimesheetDailyApprovalViewModel>(this, "RefreshListView");
            MessagingCenter.Unsubscribe<TimesheetDailyApprovalViewModel>(this, "ConfirmApprove");
            MessagingCenter.Unsubscribe<TimesheetDailyApprovalViewModel>(this, "ConfirmOnTapped");
            MessagingCenter.Unsubscribe<TimesheetDailyApprovalViewModel, string>(this, "DailyApproval");
            MessagingCenter.Unsubscribe<TimesheetDailyApprovalViewModel>(this, "RefreshListView");
            MessagingCenter.Unsubscribe<TimesheetDailyApprovalViewModel, object>(this, "ConfirmOnTapped");
            MessagingCenter.Unsubscribe<TimesheetDailyApprovalViewModel>(this, "CancelState");
            MessagingCenter.Unsubscribe<TimesheetDailyApprovalViewModel>(this, "Hamburger");
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "PostOfflinePunchSuccess");
            MessagingCenter.Unsubscribe<BaseViewModel>(this, "PostOfflinePunchError");
        }
    }
}
