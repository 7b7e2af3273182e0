/*
 * Lists timesheet summaries for a function key and lets a supervisor open one employee's timesheet
 * or select rows and approve them. The constructor creates the view model and a single toolbar
 * item bound to its FilterAction. Every Appearing sets the menu title, runs RefreshScreen, sets
 * that item's text from FilterStatus and subscribes to view model messages; Disappearing clears
 * the right-hand toolbar text and unsubscribes. Row taps either navigate or toggle Checked,
 * depending on nTapOn, and approvals pass through confirmation messages before WriteApproval runs.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CommonUI.Controls;
using CommonUI.ViewModels;
using FenteRio.Data.Models.FunctionKeyModel;
using FenteRio.Data.Models.TimesheetModel;
using PortableResources.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    public partial class ManageTimeSheetView : ContentPage
    {
        readonly ManageTimeSheetViewModel viewModel;
        readonly FunctionKey _functionKeyObj;
        /// <summary>
        /// Index of a cell's row in _timesheetSummaryList, recomputed in OnBindingContextChanged;
        /// as a field it keeps the value from the last cell bound.
        /// </summary>
        int Counter;
        int TimesheetSeq;
        /// <summary>
        /// Set true in OnBindingContextChanged when the profile's user has iApproveType 2.
        /// </summary>
        bool DailyApprovalSetting;

        /// <summary>
        /// False until the first RefreshScreen has finished its one-time LoadData.
        /// </summary>
        private bool isInitialized;
        public bool isSwiped { get; set; }

        public ManageTimeSheetView(FunctionKey pFunctionKeyObj)
        {
            try
            {
                InitializeComponent();

                _functionKeyObj = pFunctionKeyObj;
                viewModel = new ManageTimeSheetViewModel(Navigation, _functionKeyObj);

                if (viewModel.isIOS)
                {
                    NavigationPage.SetHasNavigationBar(this, false);
                }

                // The only toolbar item, reached below as ToolbarItems.ElementAt(0); its text is
                // set on Appearing and by the ChangeText and UnFiltered messages.
                ToolbarItems.Add(new ToolbarItem { Command = viewModel.FilterAction });

                NavigationPage.SetBackButtonTitle(this, AppResources.Back);

                Appearing += (sender, e) =>
                {
                    // A null Title gives an empty menu title; otherwise surrounding spaces are
                    // trimmed.
                    viewModel.MenuTitle = Title == null ? "" : Title.Trim();
                    App.Context.ToolbarRightItemText = AppResources.Filter;
                    // A menu entry skips the title load once and clears the flag, so later
                    // appearances load the title again.
                    if (!App.EntryFromMenu) App.LoadTitle(Title);
                    else App.EntryFromMenu = false;
                    RefreshScreen();
                    // RefreshScreen is async void and not awaited, so FilterStatus is read and
                    // messages are subscribed while its loading may still be under way.
                    if (viewModel.FilterStatus) ToolbarItems.ElementAt(0).Text = AppResources.UnFiltered;
                    else ToolbarItems.ElementAt(0).Text = AppResources.Filter;
                    SubscribeMessages();
                    viewModel.SetHamburgerOrBackVisibility(this);
                };

                Disappearing += (sender, e) =>
                {
                    // Clears the right-hand toolbar text set on Appearing, so it does not stay
                    // once this page is gone.
                    App.Context.ToolbarRightItemText = "";
                    UnsubscribeMessages();
                };

            }
            catch (Exception ex)
            {
                viewModel?.PostError(ex);
                Appearing += (sender, e) =>
                {
                    DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
                };
            }
        }

        /// <summary>
        /// Runs when a cell's binding changes. It finds the cell's row by iTimesheetSeq and marks
        /// the first context action destructive for an unapproved, saved row; otherwise it clears
        /// that mark and, on Android, removes the action. Any exception is posted through the view
        /// model.
        /// </summary>
        void OnBindingContextChanged(object sender, EventArgs e)
        {
            try
            {
                base.OnBindingContextChanged();

                var cell = (NOVAViewCell)sender;

                if (cell != null)
                {
                    if (viewModel._timesheetSummaryList != null)
                    {
                        if (cell.ContextActions != null)
                        {
                            var current = (TimesheetSummary)cell.BindingContext;
                            // Counter counts rows until the first one with the same iTimesheetSeq;
                            // a match at the third row leaves Counter at 2.
                            Counter = 0;
                            foreach (var item in viewModel._timesheetSummaryList)
                            {
                                if (current.iTimesheetSeq == item.iTimesheetSeq)
                                {
                                    break;
                                }
                                Counter++;
                            }
                            if (App.Context.Profile != null)
                            {
                                if (App.Context.Profile.User != null)
                                {
                                    if (App.Context.Profile.User.iApproveType == 2)
                                    {
                                        DailyApprovalSetting = true;
                                    }
                                }
                            }
                            // Example: lApprovalStatus false with iTimesheetSeq 57 makes the
                            // action destructive; an approved row, or one with sequence 0, does
                            // not.
                            if (viewModel._timesheetSummaryList[Counter].lApprovalStatus == false && viewModel._timesheetSummaryList[Counter].iTimesheetSeq > 0)
                            {
                                cell.ContextActions[0].IsDestructive = true;
                            }
                            else
                            {
                                cell.ContextActions[0].IsDestructive = false;
                                // Device.OnPlatform takes the iOS, Android and Windows Phone
                                // values in that order, so this is true only on Android.
                                if (Device.OnPlatform(false, true, false))
                                {
                                    cell.ContextActions.Remove(cell.ContextActions[0]);
                                }

                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                viewModel.PostError(ex);
            }
        }

        /// <summary>
        /// Loads type 0 and only then sets BindingContext, so binding happens after the first load
        /// completes; nTapOn 0 puts taps into open-timesheet mode.
        /// </summary>
        private async Task LoadData()
        {
            try
            {
                await viewModel.LoadData(0);
                BindingContext = viewModel;

                viewModel.nTapOn = 0;
            }
            catch (Exception ex)
            {
                viewModel.PostError(ex);
                DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
            }
        }
        /* Title（名前）をタップ */
        public void OnItemSelected(object sender, ItemTappedEventArgs args)
        {
            var _Employee = args.Item as TimesheetSummary;
            // The selected period is stored on App before either branch runs.
            App.nPeriodSession = (int)viewModel.SelectedPeriodEnum;
            // With nTapOn 0, a tap opens that employee's TimesheetView, titled with the full name;
            // any other value makes the tap select or unselect the row.
            if (viewModel.nTapOn == 0)
            {
                var selectedTimesheet = args.Item as TimesheetSummary;
                if (selectedTimesheet == null)
                    return;

                try
                {
                    Navigation.PushAsync(new TimesheetView(selectedTimesheet.iEmployeeSeq, selectedTimesheet.cEmployeeID, viewModel.SelectedPeriodEnum, _functionKeyObj)
                    { Title = selectedTimesheet.cFullName });
                }
                catch (Exception ex)
                {
                    viewModel.PostError(ex);
                    DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
                }
            }
            else
            {
                // SelectOne is set before the toggle and cleared again at the end of
                // RefreshScreen.
                viewModel.SelectOne = true;
                if (_Employee.View2a)
                {
                    // Finds the first row with the tapped row's cEmployeeID and flips its Checked;
                    // with View2a and View2b both false, the tap changes nothing but still
                    // refreshes.
                    int nCounter = viewModel._timesheetSummaryList.IndexOf(viewModel._timesheetSummaryList.Where(q => q.cEmployeeID == _Employee.cEmployeeID).FirstOrDefault());
                    if (viewModel._timesheetSummaryList[nCounter].Checked)
                    {
                        viewModel._timesheetSummaryList[nCounter].Checked = false;
                    }
                    else
                    {
                        viewModel._timesheetSummaryList[nCounter].Checked = true;
                    }
                }
                else if (_Employee.View2b)
                {
                    int nCounter = viewModel._timesheetSummaryList.IndexOf(viewModel._timesheetSummaryList.Where(q => q.cEmployeeID == _Employee.cEmployeeID).FirstOrDefault());
                    if (viewModel._timesheetSummaryList[nCounter].Checked)
                    {
                        viewModel._timesheetSummaryList[nCounter].Checked = false;
                    }
                    else
                    {
                        viewModel._timesheetSummaryList[nCounter].Checked = true;
                    }

                }

                RefreshScreen();
            }
        }

        /// <summary>
        /// On the first call it runs LoadData, which loads type 0 and binds, then sets
        /// isInitialized; every call then loads viewModel.nType. With nType 1, the first appearance
        /// loads type 0 and then type 1, and later appearances load type 1 once.
        /// </summary>
        private async void RefreshScreen()
        {
            if (!isInitialized)
            {
                await LoadData();
                isInitialized = true;
            }
            await viewModel.LoadData(viewModel.nType);
            viewModel.SelectOne = false;
        }

        public void OnApprove(object sender, EventArgs e)
        {
            var menuItem = (MenuItem)sender;
        }

        private void SubscribeMessages()
        {
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "ErrorMessage", (sender, arg) =>
            {
                DisplayAlert(AppResources.Error, arg, AppResources.OK);
            });
            MessagingCenter.Subscribe<ManageTimeSheetViewModel>(this, "Error", (sender) =>
            {
                var message = viewModel.errorMessage1;
                var message2 = viewModel.errorMessage2;
                DisplayAlert(message, message2, AppResources.OK);
            });
            MessagingCenter.Subscribe<ManageTimeSheetViewModel>(this, "ChangeText", (sender) =>
            {
                ToolbarItems.ElementAt(0).Text = AppResources.UnFiltered;
            });
            MessagingCenter.Subscribe<ManageTimeSheetViewModel>(this, "UnFiltered", (sender) =>
            {
                ToolbarItems.ElementAt(0).Text = AppResources.Filter;
            });
            // The view model posts the count of rows to approve, e.g. 4 gives the Approved
            // resource, " 4 ", then the timesheets resource. Yes switches to View3 with nType 1,
            // writes the approval and calls CallTimeSheet for the selected period; No does
            // nothing.
            MessagingCenter.Subscribe<ManageTimeSheetViewModel, int>(this, "Confirm", async (sender, counter) =>
            {
                bool answer = await DisplayAlert(AppResources.ConfirmApprove, AppResources.Approved + " " + counter.ToString() + " " + AppResources.timesheets, AppResources.Yes, AppResources.No);
                if (answer == true)
                {
                    viewModel.View3 = true;
                    viewModel.View4 = false;
                    viewModel.View5 = false;
                    viewModel.nType = 1;
                    viewModel.WriteApproval();
                    viewModel.CallTimeSheet(viewModel.SelectedPeriodEnum, viewModel.nType);
                    return;
                }
            });
            // This handler only shows msgManagePTO3 as an error; nothing is written.
            MessagingCenter.Subscribe<ManageTimeSheetViewModel>(this, "ConfirmZeroCounter", async (sender) =>
            {

                await DisplayAlert(AppResources.Error, AppResources.msgManagePTO3, AppResources.OK);
                return;
            });
            // Single-row approval: the text always counts 1, and Yes passes the posted object back
            // to OnTapped1Confirm.
            MessagingCenter.Subscribe<ManageTimeSheetViewModel, object>(this, "ConfirmOnTapped", async (sender, s) =>
            {
                bool answer = await DisplayAlert(AppResources.ConfirmApprove, AppResources.Approved + " " + 1 + " " + AppResources.timesheets, AppResources.Yes, AppResources.No);
                if (answer == true)
                {
                    viewModel.OnTapped1Confirm(s);
                    return;
                }
            });
            MessagingCenter.Subscribe<ManageTimeSheetViewModel>(this, "Hamburger", async (sender) =>
            {
                await Navigation.PopAsync();
            });
            // The offline punch results are accepted from any BaseViewModel, not only this page's
            // view model.
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "PostOfflinePunchSuccess", (sender, arg) =>
            {
                DisplayAlert(AppResources.Success, arg, AppResources.OK);
            });
            MessagingCenter.Subscribe<BaseViewModel>(this, "PostOfflinePunchError", (sender) =>
            {
                DisplayAlert(AppResources.Error, AppResources.PunchesUploadedErrorAlert, AppResources.OK);
            });
        }
        private void UnsubscribeMessages()
        {
            // Each Unsubscribe repeats the type arguments and message name of its Subscribe; a
            // mismatch would leave that handler registered.
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "ErrorMessage");
            MessagingCenter.Unsubscribe<ManageTimeSheetViewModel>(this, "Error");
            MessagingCenter.Unsubscribe<ManageTimeSheetViewModel>(this, "ChangeText");
            MessagingCenter.Unsubscribe<ManageTimeSheetViewModel>(this, "UnFiltered");
            MessagingCenter.Unsubscribe<ManageTimeSheetViewModel, int>(this, "Confirm");
            MessagingCenter.Unsubscribe<ManageTimeSheetViewModel>(this, "ConfirmZeroCounter");
            MessagingCenter.Unsubscribe<ManageTimeSheetViewModel, object>(this, "ConfirmOnTapped");
            MessagingCenter.Unsubscribe<ManageTimeSheetViewModel>(this, "Hamburger");
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "PostOfflinePunchSuccess");
            MessagingCenter.Unsubscribe<BaseViewModel>(this, "PostOfflinePunchError");
        }
    }
}
