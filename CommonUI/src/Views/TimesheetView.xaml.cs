/*
 * Shows a pay-period timesheet for either the signed-in employee or a chosen employee, with a
 * TimesheetViewModel as the binding context and the source of all data. Each time the page appears
 * it subscribes to MessagingCenter messages from the view model, and each time it disappears it
 * unsubscribes, so alerts and yes/no prompts only appear while the page is on screen. When the
 * user confirms a prompt, the page calls the matching confirm method on the view model.
 * OnBindingContextChanged adjusts each row's context actions as rows are bound. On clock devices,
 * picker and scroll activity calls the view model's EnableTimer.
 */
using CommonUI.Controls;
using CommonUI.ViewModels;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.EmployeeModel;
using FenteRio.Data.Models.TimesheetModel;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace CommonUI.Views
{
    public partial class TimesheetView : ContentPage
    {
        /// <summary>
        /// Created by whichever constructor runs; it is the binding context and the target of every
        /// message handler below.
        /// </summary>
        private TimesheetViewModel _viewModel;
        /// <summary>
        /// True from Appearing until Disappearing; both constructors' handlers keep it in step.
        /// </summary>
        public bool PageShownUp = false;
        /// <summary>
        /// Index of the row being bound within TimesheetList; it is recomputed on every
        /// binding-context change and only means something within that call.
        /// </summary>
        private int Counter;
        private int TimesheetSeq;
        /// <summary>
        /// Punch date of the last row whose first context action was made destructive. It is reset
        /// on Appearing and whenever row 0 is bound, so a fresh top-down pass starts a new date
        /// grouping.
        /// </summary>
        private DateTime? currentDate;

        /// <summary>
        /// Opens the signed-in profile's own timesheet for the current pay period (PayPeriod.This)
        /// in "EMPLOYEE" mode.
        /// </summary>
        public TimesheetView(FenteRio.Data.Models.FunctionKeyModel.FunctionKey pFunctionKeyObj = null)
        {
            try
            {
                InitializeComponent();

                _viewModel = new TimesheetViewModel(this.Navigation, App.Context.Profile.Employee.iSeq, App.Context.Profile.Employee.cLogin, PayPeriod.This, pFunctionKeyObj, "EMPLOYEE");
                _viewModel.LoadData();
                this.BindingContext = _viewModel;

                if (_viewModel.isIOS)
                {
                    NavigationPage.SetHasNavigationBar(this, false);
                }

                NavigationPage.SetBackButtonTitle(this, PortableResources.Resources.AppResources.Back);

                // With the cLogin display setting the title reads "[login] name"; otherwise it
                // reads "name [login]".
                if (App.Context.Settings.nEmployeeDisplayEnum == (int)FilterDisplayEnum.cLogin)
                {
                    this.Title = "[" + App.Context.Profile.Employee.cLogin + "] " + App.Context.Profile.Employee.cName;
                }
                else
                {
                    this.Title = App.Context.Profile.Employee.cName + " [" + App.Context.Profile.Employee.cLogin + "]";
                }

                // When the view model's IsUser is false, the generic Time resource replaces the
                // name title set just above.
                if (!_viewModel.IsUser)
                {
                    this.Title = PortableResources.Resources.AppResources.Time;
                }

                // Each time the page appears, the data is reloaded only if
                // App.Context.TimeRecordModified is set. App.EntryFromMenu is a one-shot flag:
                // when it is set, pushing the title is skipped once and the flag is cleared, so
                // the next appearance pushes it.
                this.Appearing += (sender, e) =>
                {
                    currentDate = null;

                    _viewModel.MenuTitle = this.Title;

                    if (App.Context.TimeRecordModified)
                    {
                        _viewModel.LoadData();
                    }

                    if (!App.EntryFromMenu)
                    {
                        App.LoadTitle(this.Title);
                    }
                    else
                    {
                        App.EntryFromMenu = false;
                    }

                    // Subscribing here and unsubscribing on Disappearing keeps one handler per
                    // message however often the page is shown.
                    SubscribeMessages();
                    PageShownUp = true;

                    _viewModel.SetHamburgerOrBackVisibility(this);
                };

                // On clock devices, focusing the pay-period picker or changing its selection
                // re-enables the view model timer.
                if (App.IsClock)
                {
                    this.PayPeriodPicker.Focused += PayPeriodPicker_Focused;
                    this.PayPeriodPicker.SelectedIndexChanged += PayPeriodPicker_SelectedIndexChanged;
                }

                // Clears the view model's bProcessingNavigateToTimesheetDetail flag so it is false
                // when the page is shown again.
                this.Disappearing += (sender, e) =>
                {
                    UnsubscribeMessages();
                    PageShownUp = false;

                    _viewModel.bProcessingNavigateToTimesheetDetail = false;
                };
            }
            catch (Exception ex)
            {
                // A construction failure is posted when the view model exists, and the error alert
                // is deferred to Appearing so that it shows once the page is displayed.
                _viewModel?.PostError(ex);

                this.Appearing += (sender, e) =>
                {
                    this.DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.UnexpectedErrorMsg, PortableResources.Resources.AppResources.OK);
                };
            }
        }

        /// <summary>
        /// Handles a NOVAViewCell being bound. It finds the cell's row in TimesheetList by linear
        /// search, then decides whether the cell's first context action stays destructive, is
        /// un-flagged, or is removed. An exception, including a failed cast or an empty
        /// ContextActions collection, is posted rather than thrown.
        /// </summary>
        void OnBindingContextChanged(object sender, EventArgs e)
        {
            try
            {
                base.OnBindingContextChanged();
                var ctx = (NOVAViewCell)sender;
                if (ctx != null && _viewModel.TimesheetList != null && ctx.ContextActions != null)
                {
                    var model = (TimesheetDetail)ctx.View.BindingContext;
                    // A cell with no TimesheetDetail bound is left unchanged.
                    if (model == null)
                        return;

                    // A row matches on both iTimeSeq and dPunchDate. For example, if the list is
                    // [seq 5 on d1, seq 6 on d1] and the cell holds seq 6 on d1, Counter ends at
                    // 1. With no match, Counter ends at Count and the check below skips the cell.
                    Counter = 0;
                    foreach (TimesheetDetail item in _viewModel.TimesheetList)
                    {
                        if (model.iTimeSeq == item.iTimeSeq && model.dPunchDate == item.dPunchDate)
                        {
                            break;
                        }
                        Counter = Counter + 1;
                    }

                    // Binding the first row starts a new pass, so the date grouping restarts.
                    if (Counter == 0)
                    {
                        currentDate = null;
                    }

                    if (Counter < _viewModel.TimesheetList.Count)
                    {
                        var iApprovalStatus = _viewModel.TimesheetList[Counter].nDailyTSApprovalStatus;
                        // A row is eligible only if its daily approval status is below the view
                        // model's ApprovalLevel, daily approval is on, and iTimeSeq is positive.
                        if (iApprovalStatus < _viewModel.ApprovalLevel && _viewModel.DailyApprovalSetting && _viewModel.TimesheetList[Counter].iTimeSeq > 0)
                        {
                            // Only the first eligible row of each punch date keeps a destructive
                            // first action. For rows bound in order r0 (d1), r1 (d1) and r2 (d2),
                            // all eligible, r0 and r2 are destructive and r1 is not.
                            if (_viewModel.TimesheetList[Counter].dPunchDate != currentDate)
                            {
                                currentDate = _viewModel.TimesheetList[Counter].dPunchDate;
                                ctx.ContextActions[0].IsDestructive = true;
                            }
                            else
                            {
                                ctx.ContextActions[0].IsDestructive = false;
                                // DailyApprovalSetting is already true in this branch, so the
                                // action is removed only when OnPlatform yields true, which is on
                                // Android.
                                if (_viewModel.DailyApprovalSetting == false || Device.OnPlatform<bool>(iOS: false, Android: true, WinPhone: false))
                                {
                                    ctx.ContextActions.Remove(ctx.ContextActions[0]);
                                }
                            }
                        }
                        else
                        {
                            // Ineligible rows lose the destructive flag. Their first action is
                            // removed on Android, or on any platform when daily approval is off.
                            ctx.ContextActions[0].IsDestructive = false;
                            if (_viewModel.DailyApprovalSetting == false || Device.OnPlatform<bool>(iOS: false, Android: true, WinPhone: false))
                            {
                                ctx.ContextActions.Remove(ctx.ContextActions[0]);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _viewModel.PostError(ex);
            }
        }

        /// <summary>
        /// Wired only when App.IsClock; any selection change re-arms the timer.
        /// </summary>
        protected void PayPeriodPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            _viewModel.EnableTimer();
        }

        protected void PayPeriodPicker_Focused(object sender, FocusEventArgs e)
        {
            _viewModel.EnableTimer();
        }

        /// <summary>
        /// Opens the timesheet of the given employee sequence and login id for the given pay
        /// period, in "USER" mode. Unlike the first constructor, it sets no title here.
        /// </summary>
        public TimesheetView(int iEmpSeq, string cEmpId, PayPeriod pSelectedPeriod, FenteRio.Data.Models.FunctionKeyModel.FunctionKey pFunctionKeyObj)
        {
            try
            {
                InitializeComponent();
                _viewModel = new TimesheetViewModel(this.Navigation, iEmpSeq, cEmpId, pSelectedPeriod, pFunctionKeyObj, "USER");
                _viewModel.LoadData();
                this.BindingContext = _viewModel;

                if (_viewModel.isIOS)
                {
                    NavigationPage.SetHasNavigationBar(this, false);
                }

                NavigationPage.SetBackButtonTitle(this, PortableResources.Resources.AppResources.Back);

                // Clears the right toolbar text on every appearance. The page title is pushed
                // first, and for the CTimesheet app type the view model then loads the CTimesheet
                // title afterwards, so that later title is the one that remains.
                this.Appearing += (sender, e) =>
                {
                    App.Context.ToolbarRightItemText = "";
                    currentDate = null;

                    _viewModel.MenuTitle = this.Title;

                    if (App.Context.TimeRecordModified)
                    {
                        _viewModel.LoadData();
                    }

                    // On clock devices the timer runs only while the page is visible; the
                    // Disappearing handler disables it again.
                    if (App.IsClock)
                    {
                        _viewModel.EnableTimer();
                    }

                    if (!App.EntryFromMenu)
                    {
                        App.LoadTitle(this.Title);
                    }
                    else
                    {
                        App.EntryFromMenu = false;
                    }

                    if (App.Context.Registration.nAppType == (int)EmployeeAppType.CTimesheet)
                    {
                        _viewModel.LoadTitle(PortableResources.Resources.AppResources.CTimesheet);
                    }

                    SubscribeMessages();
                    _viewModel.SetHamburgerOrBackVisibility(this);
                    PageShownUp = true;
                };

                this.Disappearing += (sender, e) =>
                {
                    if (App.IsClock)
                    {
                        _viewModel.DisableTimer();
                    }

                    UnsubscribeMessages();
                    PageShownUp = false;
                };

                // In this mode, scrolling the list also re-arms the timer, alongside the picker
                // events.
                if (App.IsClock)
                {
                    this.PayPeriodPicker.Focused += PayPeriodPicker_Focused;
                    this.PayPeriodPicker.SelectedIndexChanged += PayPeriodPicker_SelectedIndexChanged;
                    this.listView.Scrolled += ListView_Scrolled;
                }
            }
            catch (Exception ex)
            {
                _viewModel?.PostError(ex);

                this.Appearing += (sender, e) =>
                {
                    this.DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.UnexpectedErrorMsg, PortableResources.Resources.AppResources.OK);
                };
            }
        }

        /// <summary>
        /// Any scroll movement calls EnableTimer.
        /// </summary>
        private void ListView_Scrolled(object sender, ScrolledEventArgs e)
        {
            _viewModel.EnableTimer();
        }

        /// <summary>
        /// Registers every handler this page answers. Each subscription is keyed by sender type,
        /// argument type and message name, and UnsubscribeMessages must list the same triples to
        /// remove them. Most handlers show a localized alert. The Confirm handlers ask yes/no and
        /// call back into the view model only on yes.
        /// </summary>
        void SubscribeMessages()
        {
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "ErrorMessage", (sender, arg) =>
            {
                this.DisplayAlert(PortableResources.Resources.AppResources.Error, arg, PortableResources.Resources.AppResources.OK);
            });

            MessagingCenter.Subscribe<TimesheetViewModel>(this, "ApproveSuccess", (sender) =>
            {
                this.DisplayAlert(PortableResources.Resources.AppResources.Success, PortableResources.Resources.AppResources.TimesheetApprovedMsg, PortableResources.Resources.AppResources.OK);
            });

            MessagingCenter.Subscribe<TimesheetViewModel>(this, "ApproveError", (sender) =>
            {
                this.DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.TimesheetApprovedErrorAlert, PortableResources.Resources.AppResources.OK);
            });

            MessagingCenter.Subscribe<TimesheetViewModel>(this, "SubmitSuccess", (sender) =>
            {
                this.DisplayAlert(PortableResources.Resources.AppResources.Success, PortableResources.Resources.AppResources.TimesheetSubmittedMsg, PortableResources.Resources.AppResources.OK);
            });

            MessagingCenter.Subscribe<TimesheetViewModel>(this, "SubmitError", (sender) =>
            {
                this.DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.TimesheetSubmittedErrorAlert, PortableResources.Resources.AppResources.OK);
            });

            MessagingCenter.Subscribe<TimesheetViewModel, string>(this, "ApproveCheckFailed", (sender, arg) =>
            {
                this.DisplayAlert(PortableResources.Resources.AppResources.Error, arg, PortableResources.Resources.AppResources.OK);
            });

            MessagingCenter.Subscribe<TimesheetViewModel, string>(this, "DailyApproval", (sender, arg) =>
            {
                this.DisplayAlert(PortableResources.Resources.AppResources.ApprovalUpdated, arg, PortableResources.Resources.AppResources.OK);
            });

            MessagingCenter.Subscribe<TimesheetViewModel, string>(this, "DailySubmittal", (sender, arg) =>
            {
                this.DisplayAlert(PortableResources.Resources.AppResources.SubmittalUpdated, arg, PortableResources.Resources.AppResources.OK);
            });

            // The int argument is the record count shown in the prompt. For example, 3 gives the
            // Approving resource, then "3", the records resource and " ?". IsUser selects the
            // approve wording; otherwise the submit wording is used.
            MessagingCenter.Subscribe<TimesheetViewModel, int>(this, "ConfirmApprove", async (sender, arg) =>
            {
                bool answer = false;

                if (_viewModel.IsUser)
                {
                    answer = await this.DisplayAlert(
                       PortableResources.Resources.AppResources.ConfirmApprove,
                       PortableResources.Resources.AppResources.Approving + " " + arg.ToString() + " " + PortableResources.Resources.AppResources.records + " ?",
                       PortableResources.Resources.AppResources.Yes,
                       PortableResources.Resources.AppResources.No);
                }
                else
                {
                    answer = await this.DisplayAlert(
                       PortableResources.Resources.AppResources.ConfirmSubmission,
                       PortableResources.Resources.AppResources.Submitting + " " + arg.ToString() + " " + PortableResources.Resources.AppResources.records + " ?",
                       PortableResources.Resources.AppResources.Yes,
                       PortableResources.Resources.AppResources.No);
                }

                // On yes, ApproveActionConfirm is awaited when daily approval is enabled;
                // otherwise ApproveTimesheet is called without awaiting.
                if (answer)
                {
                    if (_viewModel.DailyApprovalEnabled)
                    {
                        await _viewModel.ApproveActionConfirm();
                    }
                    else
                    {
                        _viewModel.ApproveTimesheet();
                    }
                }
            });

            // Uses the same prompt as ConfirmApprove, but a yes always goes to
            // ApproveAllActionConfirm.
            MessagingCenter.Subscribe<TimesheetViewModel, int>(this, "ConfirmApproveAll", async (sender, arg) =>
            {
                bool answer = false;

                if (_viewModel.IsUser)
                {
                    answer = await this.DisplayAlert(
                       PortableResources.Resources.AppResources.ConfirmApprove,
                       PortableResources.Resources.AppResources.Approving + " " + arg.ToString() + " " + PortableResources.Resources.AppResources.records + " ?",
                       PortableResources.Resources.AppResources.Yes,
                       PortableResources.Resources.AppResources.No);
                }
                else
                {
                    answer = await this.DisplayAlert(
                       PortableResources.Resources.AppResources.ConfirmSubmission,
                       PortableResources.Resources.AppResources.Submitting + " " + arg.ToString() + " " + PortableResources.Resources.AppResources.records + " ?",
                       PortableResources.Resources.AppResources.Yes,
                       PortableResources.Resources.AppResources.No);
                }

                if (answer)
                {
                    await _viewModel.ApproveAllActionConfirm();
                }
            });

            // Counts whole timesheets rather than records, and a yes goes to
            // ApprovePayPeriodActionConfirm.
            MessagingCenter.Subscribe<TimesheetViewModel, int>(this, "ConfirmApprovePayPeriod", async (sender, arg) =>
            {
                bool answer = false;

                if (_viewModel.IsUser)
                {
                    answer = await this.DisplayAlert(
                       PortableResources.Resources.AppResources.ConfirmApprove,
                       PortableResources.Resources.AppResources.Approving + " " + arg.ToString() + " " + PortableResources.Resources.AppResources.timesheets + " ?",
                       PortableResources.Resources.AppResources.Yes,
                       PortableResources.Resources.AppResources.No);
                }
                else
                {
                    answer = await this.DisplayAlert(
                       PortableResources.Resources.AppResources.ConfirmSubmission,
                       PortableResources.Resources.AppResources.Submitting + " " + arg.ToString() + " " + PortableResources.Resources.AppResources.timesheets + " ?",
                       PortableResources.Resources.AppResources.Yes,
                       PortableResources.Resources.AppResources.No);
                }

                if (answer)
                {
                    await _viewModel.ApprovePayPeriodActionConfirm();
                }
            });

            // The null check matters because CloseCurrentScreen clears the picker reference.
            MessagingCenter.Subscribe<TimesheetViewModel>(this, "CloseActiveControls", (sender) =>
            {
                if (PayPeriodPicker != null)
                {
                    PayPeriodPicker.Unfocus();
                }
            });

            // Setting ItemsSource to null before reassigning forces the list to rebuild even when
            // TimesheetList is the same instance, which also reruns OnBindingContextChanged for
            // each cell.
            MessagingCenter.Subscribe<TimesheetViewModel>(this, "RefreshListView", (sender) =>
            {
                listView.ItemsSource = null;
                listView.ItemsSource = _viewModel.TimesheetList;
            });

            // Always prompts for a single record. The object argument is passed unchanged to
            // OnTappedConfirm.
            MessagingCenter.Subscribe<TimesheetViewModel, object>(this, "ConfirmOnTapped", async (sender, s) =>
            {
                bool action = false;

                if (_viewModel.IsUser)
                {
                    action = await this.DisplayAlert(PortableResources.Resources.AppResources.ConfirmApprove,
                       PortableResources.Resources.AppResources.Approving + " 1 " + PortableResources.Resources.AppResources.records + " ?",
                       PortableResources.Resources.AppResources.Yes,
                       PortableResources.Resources.AppResources.No);
                }
                else
                {
                    action = await this.DisplayAlert(PortableResources.Resources.AppResources.ConfirmSubmission,
                       PortableResources.Resources.AppResources.Submitting + " 1 " + PortableResources.Resources.AppResources.records + " ?",
                       PortableResources.Resources.AppResources.Yes,
                       PortableResources.Resources.AppResources.No);
                }

                if (action)
                {
                    _viewModel.OnTappedConfirm(s);
                }
            });

            // The view model's hamburger or back action pops this page off the navigation stack.
            MessagingCenter.Subscribe<TimesheetViewModel>(this, "Hamburger", async (sender) =>
            {
                await this.Navigation.PopAsync();
            });

            // Rejection always concerns one timesheet and uses the same wording in both modes.
            MessagingCenter.Subscribe<TimesheetViewModel>(this, "ConfirmReject", async (sender) =>
            {
                if (await this.DisplayAlert(
                   PortableResources.Resources.AppResources.ConfirmReject,
                   PortableResources.Resources.AppResources.Rejecting + " 1 " + PortableResources.Resources.AppResources.timesheets + " ?",
                   PortableResources.Resources.AppResources.Yes,
                   PortableResources.Resources.AppResources.No))
                {
                    _viewModel.RejectTimesheet();
                }
            });

            MessagingCenter.Subscribe<TimesheetViewModel, string>(this, "RejectMsg", (sender, arg) =>
            {
                this.DisplayAlert(PortableResources.Resources.AppResources.RejectUpdated, arg, PortableResources.Resources.AppResources.OK);
            });

            MessagingCenter.Subscribe<BaseViewModel, string>(this, "PostOfflinePunchSuccess", (sender, arg) =>
            {
                this.DisplayAlert(PortableResources.Resources.AppResources.Success, arg, PortableResources.Resources.AppResources.OK);
            });

            MessagingCenter.Subscribe<BaseViewModel>(this, "PostOfflinePunchError", (sender) =>
            {
                this.DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.PunchesUploadedErrorAlert, PortableResources.Resources.AppResources.OK);
            });

            // The exception-code legend is a fixed English string, not a resource.
            MessagingCenter.Subscribe<TimesheetViewModel>(this, "ExceptionInfoAction", (sender) =>
            {
                this.DisplayAlert(PortableResources.Resources.AppResources.Exceptions, "M - Missing Punch \r\n\r\nA - Absent \r\n\r\nT - Tardy \r\n\r\nEO - Early Out \r\n\r\nO - Overtime", PortableResources.Resources.AppResources.OK);
            });
        }

        /// <summary>
        /// Mirrors SubscribeMessages; a name or generic type that differs here would leave that
        /// handler registered after the page disappears.
        /// </summary>
        void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "ErrorMessage");
            MessagingCenter.Unsubscribe<TimesheetViewModel>(this, "ApproveSuccess");
            MessagingCenter.Unsubscribe<TimesheetViewModel>(this, "CloseActiveControls");
            MessagingCenter.Unsubscribe<TimesheetViewModel>(this, "ApproveError");
            MessagingCenter.Unsubscribe<TimesheetViewModel>(this, "SubmitSuccess");
            MessagingCenter.Unsubscribe<TimesheetViewModel>(this, "SubmitError");
            MessagingCenter.Unsubscribe<TimesheetViewModel, string>(this, "ApproveCheckFailed");
            MessagingCenter.Unsubscribe<TimesheetViewModel, string>(this, "DailyApproval");
            MessagingCenter.Unsubscribe<TimesheetViewModel, int>(this, "ConfirmApprove");
            MessagingCenter.Unsubscribe<TimesheetViewModel, int>(this, "ConfirmApproveAll");
            MessagingCenter.Unsubscribe<TimesheetViewModel, int>(this, "ConfirmApprovePayPeriod");
            MessagingCenter.Unsubscribe<TimesheetViewModel>(this, "RefreshListView");
            MessagingCenter.Unsubscribe<TimesheetViewModel, object>(this, "ConfirmOnTapped");
            MessagingCenter.Unsubscribe<TimesheetViewModel, string>(this, "DailySubmittal");
            MessagingCenter.Unsubscribe<TimesheetViewModel>(this, "Hamburger");
            MessagingCenter.Unsubscribe<TimesheetViewModel>(this, "ConfirmReject");
            MessagingCenter.Unsubscribe<TimesheetViewModel, string>(this, "RejectMsg");
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "PostOfflinePunchSuccess");
            MessagingCenter.Unsubscribe<BaseViewModel>(this, "PostOfflinePunchError");
            MessagingCenter.Unsubscribe<TimesheetViewModel>(this, "ExceptionInfoAction");
        }

        /// <summary>
        /// Drops the picker reference before delegating to the view model's own CloseCurrentScreen.
        /// Failures are posted rather than thrown.
        /// </summary>
        public async System.Threading.Tasks.Task CloseCurrentScreen()
        {
            try
            {
                if (PayPeriodPicker != null)
                {
                    PayPeriodPicker = null;
                }

                await _viewModel.CloseCurrentScreen();
            }
            catch (Exception ex)
            {
                _viewModel.PostError(ex);
            }
        }
    }
}
