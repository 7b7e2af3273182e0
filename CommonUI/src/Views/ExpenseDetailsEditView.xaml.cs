/*
 * Code-behind for the Xamarin.Forms page that edits a single expense detail, with four
 * constructors that either build blank sheet and detail objects or reuse a caller's
 * ExpenseDetailsListViewModel, optionally after loading an image attachment into it. Each
 * constructor starts the view model's InitEditViewData without waiting, binds the page to the view
 * model and wires the date picker and amount field events. Each constructor also hooks Appearing
 * and Disappearing to SubscribeMessages and UnsubscribeMessages. While the page is shown,
 * MessagingCenter messages from the view model become alerts, a back navigation or an OCR autofill
 * prompt. Pending OCR values in the view model are checked on every appearance, offered through
 * OCRDataHandler, then cleared.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using PortableResources.Resources;
using CommonUI.ViewModels;
using FenteRio.Data.Models;
using FenteRio.DataAccess;

namespace CommonUI.Views
{
    public partial class ExpenseDetailsEditView : ContentPage
    {
        // initialize view model
        private ExpenseDetailsListViewModel _viewModel;

        // Create New
        // ---------------------------
        public ExpenseDetailsEditView(int pEmployeeSeq, string pEmployeeID, FenteRio.Data.Models.TimesheetModel.TimesheetDetail pTimesheetDetail = null)
        {
            // Any exception during setup is caught here, so the page is still built and the error
            // is reported instead of failing the navigation that created it.
            try
            {
                InitializeComponent();

                // New Expense Sheet Obj
                FenteRio.Data.Models.ExpenseModel.ExpenseDetail ExpenseDetailObj = new FenteRio.Data.Models.ExpenseModel.ExpenseDetail();
                // The new detail and new sheet both start with key 0, and the detail's sheet key
                // is also 0, so the detail is tied to no existing sheet; the copy constructor
                // instead takes the sheet key from the passed sheet.
                ExpenseDetailObj.iExpenseSeq = 0;
                ExpenseDetailObj.iExpenseSheetSeq = 0;

                FenteRio.Data.Models.ExpenseModel.ExpenseSheet ExpenseSheetObj = new FenteRio.Data.Models.ExpenseModel.ExpenseSheet();
                ExpenseSheetObj.iExpenseSheetSeq = 0;

                // These handlers read the _viewModel field when the event fires, not when they are
                // attached, so wiring them before the view model is created further down still
                // reaches it at run time.
                ExpenseDatePicker.DateSelected += (sender, e) =>
                {
                    _viewModel.SetExpensePeriod();
                };
                ExpenseDatePicker.Focused += (sender, e) =>
                {
                    _viewModel.IsFocused = true;
                    // Focus and unfocus both store 1, which is the index ChangeBackgroundColor
                    // maps to the date picker.
                    App.Context.ExpenseLastFocus = 1;
                };
                ExpenseDatePicker.Unfocused += (sender, e) =>
                {
                    App.Context.ExpenseLastFocus = 1;
                    _viewModel.IsFocused = false;
                };
                // Colours the amount field from its first character: "-25" starts with a minus,
                // marked by the existing comment as a deducted expense, and turns yellow, while
                // "25", an empty string and null text all get the fixed hex colour.
                ExpAmountTemp.TextChanged += (sender, e) =>
                {
                    if (e.NewTextValue != null)
                    {
                        if (e.NewTextValue.Length > 0)
                        {
                            if (e.NewTextValue.Substring(0, 1).CompareTo("-") == 0)//[Deducted expense]**
                            {
                                ExpAmountTemp.BackgroundColor = Color.Yellow;
                            }
                            else
                            {
                                ExpAmountTemp.BackgroundColor = Color.FromHex("#FFE87C");
                            }
                        }
                        else
                        {
                            ExpAmountTemp.BackgroundColor = Color.FromHex("#FFE87C");
                        }
                    }
                    else
                    {
                        ExpAmountTemp.BackgroundColor = Color.FromHex("#FFE87C");
                    }
                };
                // The mode argument is 1 here, while the copy constructor passes 2; the optional
                // timesheet detail is passed through unchanged and may be null.
                _viewModel = new ExpenseDetailsListViewModel(Navigation, ExpenseSheetObj, ExpenseDetailObj, pEmployeeSeq, pEmployeeID, 1, pTimesheetDetail);
                // LoadData is async void, so InitEditViewData is only started here and the
                // constructor goes on to bind the page before that work has finished.
                LoadData();

                // On iOS the navigation bar is hidden for this page; on other platforms it is left
                // as the NavigationPage shows it.
                if (_viewModel.isIOS)
                    NavigationPage.SetHasNavigationBar(this, false);

                BindingContext = _viewModel;

                NavigationPage.SetBackButtonTitle(this, AppResources.Back);

                // Runs on every appearance, including a return from a page pushed on top, so
                // pending OCR results left in the view model by that page are picked up here.
                Appearing += (object sender, EventArgs e) =>
                {
                    App.LoadTitle(this.Title);
                    // The prompt is only considered when OCR produced a date or a total; with both
                    // null nothing is shown.
                    if (_viewModel.ocrExpense.DateCharged != null || _viewModel.ocrExpense.Total != null)
                    {
                        string inputVal = "";
                        // "NO" is chosen when OCR values exist but neither the date flag nor the
                        // amount flag is set, which leads OCRDataHandler to report an unrecognised
                        // receipt; if either flag is set, "YES" leads to the autofill
                        // confirmation.
                        if (!_viewModel.OCRFilledExpenseDate && !_viewModel.OCRFilledExpenseAmount)
                        {
                            inputVal = "NO";
                        }
                        else
                        {
                            inputVal = "YES";
                        }
                        if (!string.IsNullOrEmpty(inputVal))
                            OCRDataHandler(inputVal);
                    }
                    _viewModel.MenuTitle = this.Title;
                    // Subscribing on Appearing and unsubscribing on Disappearing keeps the message
                    // handlers active only while this page is the one on screen.
                    SubscribeMessages();
                };
                Disappearing += (object sender, EventArgs e) =>
                {
                    UnsubscribeMessages();
                };
            }
            catch (Exception ex)
            {
                // The null-conditional call matters because the exception may come before
                // _viewModel is assigned, and then no error is posted.
                _viewModel?.PostError(ex);
                // The alert is attached to Appearing rather than shown at once, because the page
                // is not yet on screen while its constructor runs.
                this.Appearing += (object sender, EventArgs e) => this.DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
            }
        }

        // Newly Added Expense(Copied From Existing)
        public ExpenseDetailsEditView(int pEmployeeSeq, string pEmployeeID, FenteRio.Data.Models.ExpenseModel.ExpenseSheet ExpenseSheetObj, FenteRio.Data.Models.TimesheetModel.TimesheetDetail pTimesheetDetail = null)
        {
            try
            {
                InitializeComponent();

                // New Expense Detail Obj
                FenteRio.Data.Models.ExpenseModel.ExpenseDetail ExpenseDetailObj = new FenteRio.Data.Models.ExpenseModel.ExpenseDetail();
                ExpenseDetailObj.iExpenseSeq = 0;
                // The new detail gets key 0 but takes its sheet key from the passed sheet, so it
                // is added under that existing sheet.
                ExpenseDetailObj.iExpenseSheetSeq = ExpenseSheetObj.iExpenseSheetSeq;

                // Mode 2 distinguishes this path from the blank-sheet constructor; ExpenseSheetObj
                // is passed as received, not copied here.
                _viewModel = new ExpenseDetailsListViewModel(Navigation, ExpenseSheetObj, ExpenseDetailObj, pEmployeeSeq, pEmployeeID, 2, pTimesheetDetail);
                
                LoadData();

                if (_viewModel.isIOS)
                    NavigationPage.SetHasNavigationBar(this, false);

                BindingContext = _viewModel;
                NavigationPage.SetBackButtonTitle(this, AppResources.Back);

                ExpenseDatePicker.DateSelected += (sender, e) =>
                {
                    _viewModel.SetExpensePeriod();
                };

                ExpenseDatePicker.Focused += (sender, e) =>
                {
                    _viewModel.IsFocused = true;
                    App.Context.ExpenseLastFocus = 1;
                };
                ExpenseDatePicker.Unfocused += (sender, e) =>
                {
                    App.Context.ExpenseLastFocus = 1;
                    _viewModel.IsFocused = false;
                };
                ExpAmountTemp.TextChanged += (sender, e) =>
                {
                    if (e.NewTextValue != null)
                    {
                        if (e.NewTextValue.Length > 0)
                        {
                            if (e.NewTextValue.Substring(0, 1).CompareTo("-") == 0)//[Deducted expense]**
                            {
                                ExpAmountTemp.BackgroundColor = Color.Yellow;
                            }
                            else
                            {
                                ExpAmountTemp.BackgroundColor = Color.FromHex("#FFE87C");
                            }
                        }
                        else
                        {
                            ExpAmountTemp.BackgroundColor = Color.FromHex("#FFE87C");
                        }
                    }
                    else
                    {
                        ExpAmountTemp.BackgroundColor = Color.FromHex("#FFE87C");
                    }
                };

                // Same OCR check and subscription as the first constructor, plus the attach button
                // rebinding below.
                Appearing += (object sender, EventArgs e) =>
                {
                    _viewModel.MenuTitle = this.Title;
                    App.LoadTitle(this.Title);
                    if (_viewModel.ocrExpense.DateCharged != null || _viewModel.ocrExpense.Total != null)
                    {
                        string inputVal = "";
                        if (!_viewModel.OCRFilledExpenseDate && !_viewModel.OCRFilledExpenseAmount)
                        {
                            inputVal = "NO";
                        }
                        else
                        {
                            inputVal = "YES";
                        }
                        if (!string.IsNullOrEmpty(inputVal))
                            OCRDataHandler(inputVal);
                    }
                    SubscribeMessages();
                    // When the view model sets RemoveAttBtn, the attach button is pointed at the
                    // view model's ScanExpenseAction command; the null check guards the case where
                    // the XAML button is not available.
                    if (_viewModel.RemoveAttBtn && Attach_btn != null)
                    {
                        Attach_btn.Command = _viewModel.ScanExpenseAction;
                        // Clearing the text first makes the following assignment a real value
                        // change even when the button already shows the Attach label.
                        Attach_btn.Text = "";
                        Attach_btn.Text = AppResources.Attach;
                    }
                };
                Disappearing += (object sender, EventArgs e) =>
                {
                    UnsubscribeMessages();
                };
            }
            catch (Exception ex)
            {
                _viewModel?.PostError(ex);
                this.Appearing += (object sender, EventArgs e) => this.DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
            }
        }

        // Existing Expense Time
        public ExpenseDetailsEditView(ExpenseDetailsListViewModel pViewModel)
        {
            try
            {
                InitializeComponent();

                // The caller's view model is reused, so its loaded expense, OCR fields and flags
                // carry into this page instead of being created fresh.
                _viewModel = pViewModel;
                LoadData();

                if (_viewModel.isIOS)
                    NavigationPage.SetHasNavigationBar(this, false);

                BindingContext = _viewModel;
                NavigationPage.SetBackButtonTitle(this, AppResources.Back);

                ExpenseDatePicker.DateSelected += (sender, e) => {
                    _viewModel.SetExpensePeriod();
                };
                
                ExpenseDatePicker.Focused += (sender, e) =>
                {
                    _viewModel.IsFocused = true;
                    App.Context.ExpenseLastFocus = 1;
                };
                ExpenseDatePicker.Unfocused += (sender, e) =>
                {
                    App.Context.ExpenseLastFocus = 1;
                    _viewModel.IsFocused = false;
                };
                // Same first-character colouring rule as the other constructors: a leading minus
                // gives yellow, anything else the fixed hex colour.
                ExpAmountTemp.TextChanged += (sender, e) =>
                {
                    if (e.NewTextValue != null)
                    {
                        if (e.NewTextValue.Length > 0)
                        {
                            if (e.NewTextValue.Substring(0, 1).CompareTo("-") == 0)//[Deducted expense]**
                            {
                                ExpAmountTemp.BackgroundColor = Color.Yellow;
                            }
                            else
                            {
                                ExpAmountTemp.BackgroundColor = Color.FromHex("#FFE87C");
                            }
                        }
                        else
                        {
                            ExpAmountTemp.BackgroundColor = Color.FromHex("#FFE87C");
                        }
                    }
                    else
                    {
                        ExpAmountTemp.BackgroundColor = Color.FromHex("#FFE87C");
                    }
                };
                Appearing += (object sender, EventArgs e) =>
                {
                    _viewModel.MenuTitle = this.Title;
                    App.LoadTitle(this.Title);
                    if (_viewModel.ocrExpense.DateCharged != null || _viewModel.ocrExpense.Total != null)
                    {
                        string inputVal = "";
                        if (!_viewModel.OCRFilledExpenseDate && !_viewModel.OCRFilledExpenseAmount)
                        {
                            inputVal = "NO";
                        }
                        else
                        {
                            inputVal = "YES";
                        }
                        if (!string.IsNullOrEmpty(inputVal))
                            OCRDataHandler(inputVal);
                    }
                    // Subscribed on each appearance and removed on Disappearing.
                    SubscribeMessages();
                    if (_viewModel.RemoveAttBtn && Attach_btn != null)
                    {
                        Attach_btn.Command = _viewModel.ScanExpenseAction;
                        Attach_btn.Text = "";
                        Attach_btn.Text = AppResources.Attach;
                    }
                };
                Disappearing += (object sender, EventArgs e) =>
                {
                    UnsubscribeMessages();
                };
            }
            catch (Exception ex)
            {
                _viewModel?.PostError(ex);
                this.Appearing += (object sender, EventArgs e) => this.DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
            }
        }

        public ExpenseDetailsEditView(byte[] _imageByte, ExpenseDetailsListViewModel pViewModel, string _expAttName) // This was added for Attach Image  in Edit Expense Tine
        {
            try
            {
                InitializeComponent();
                // The image bytes and file name are put on the view model before it becomes the
                // binding context, so the page shows the newly chosen image and the name is stored
                // along with the bytes.
                pViewModel.ExpAttachment = _imageByte; // to view the selected image in Edit Page
                pViewModel.ExpAttachName = _expAttName; // to Save the Image Name as well not only upate the image bytes
                _viewModel = pViewModel;
                // LoadAttData starts the same InitEditViewData call as LoadData, without waiting
                // for it.
                LoadAttData();
                if (_viewModel.isIOS)
                    NavigationPage.SetHasNavigationBar(this, false);

                BindingContext = _viewModel;
                NavigationPage.SetBackButtonTitle(this, AppResources.Back);

                ExpenseDatePicker.DateSelected += (sender, e) =>
                {
                    _viewModel.SetExpensePeriod();
                };

                ExpenseDatePicker.Focused += (sender, e) =>
                {
                    _viewModel.IsFocused = true;
                    App.Context.ExpenseLastFocus = 1;
                };
                ExpenseDatePicker.Unfocused += (sender, e) =>
                {
                    App.Context.ExpenseLastFocus = 1;
                    _viewModel.IsFocused = false;
                };
                ExpAmountTemp.TextChanged += (sender, e) =>
                {
                    if (e.NewTextValue != null)
                    {
                        if (e.NewTextValue.Length > 0)
                        {
                            if (e.NewTextValue.Substring(0, 1).CompareTo("-") == 0)//[Deducted expense]**
                            {
                                ExpAmountTemp.BackgroundColor = Color.Yellow;
                            }
                            else
                            {
                                ExpAmountTemp.BackgroundColor = Color.FromHex("#FFE87C");
                            }
                        }
                        else
                        {
                                ExpAmountTemp.BackgroundColor = Color.FromHex("#FFE87C");
                        }
                    }
                    else
                    {
                        ExpAmountTemp.BackgroundColor = Color.FromHex("#FFE87C");
                    }
                };
                Appearing += (object sender, EventArgs e) =>
                {
                    _viewModel.MenuTitle = this.Title;
                    App.LoadTitle(this.Title);
                    if (_viewModel.ocrExpense.DateCharged != null || _viewModel.ocrExpense.Total != null)
                    {
                        string inputVal = "";
                        if (!_viewModel.OCRFilledExpenseDate && !_viewModel.OCRFilledExpenseAmount)
                        {
                            inputVal = "NO";
                        }
                        else
                        {
                            inputVal = "YES";
                        }
                        if (!string.IsNullOrEmpty(inputVal))
                            OCRDataHandler(inputVal);
                    }
                    SubscribeMessages();
                    // Unlike the existing-expense constructor, this path only re-enables the
                    // attach button and leaves its Command and Text as they are.
                    if (_viewModel.RemoveAttBtn && Attach_btn != null)
                    {
                        Attach_btn.IsEnabled = true;
                    }
                };
                Disappearing += (object sender, EventArgs e) =>
                {
                    UnsubscribeMessages();
                };
            }
            catch (Exception ex)
            {
                _viewModel?.PostError(ex);
                this.Appearing += (object sender, EventArgs e) => this.DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
            }
        }

        /// <summary>
        /// Forwards a click to the view model's AttachImage; some Appearing handlers also assign
        /// the button a Command directly.
        /// </summary>
        private void Attach_btn_Clicked(object sender, EventArgs e)
        {
            _viewModel.AttachImage();
        }

        /// <summary>
        /// Resets all seventeen editable controls to white, then highlights at most one in yellow,
        /// chosen by LastFocus.
        /// </summary>
        private void ChangeBackgroundColor(int LastFocus)
        {
            ExpensePeriodPicker.BackgroundColor = Color.White;
            ExpenseDatePicker.BackgroundColor = Color.White;
            ExpShtPurpose.BackgroundColor = Color.White;
            SelectedGroupItem1.BackgroundColor = Color.White;
            SelectedGroupItem2.BackgroundColor = Color.White;
            SelectedGroupItem3.BackgroundColor = Color.White;
            SelectedGroupItem4.BackgroundColor = Color.White;
            SelectedGroupItem5.BackgroundColor = Color.White;
            SelectedGroupItem6.BackgroundColor = Color.White;
            SelectedGroupItem7.BackgroundColor = Color.White;
            SelectedGroupItem8.BackgroundColor = Color.White;
            ExpCategoryTemp.BackgroundColor = Color.White;
            ExpTypeTemp.BackgroundColor = Color.White;
            ExpChargeSourceTemp.BackgroundColor = Color.White;
            ExpAmountTemp.BackgroundColor = Color.White;
            ExpNotesTemp.BackgroundColor = Color.White;
            ExpShtDescript.BackgroundColor = Color.White;

            // Indices 1 to 17 each map to one control, for example 1 to the date picker, 4 to 11
            // to the eight group items and 15 to the amount; any other value leaves every control
            // white.
            switch (LastFocus)
            {
                case 1:
                    ExpenseDatePicker.BackgroundColor = Color.Yellow;
                    break;
                case 2:
                    ExpShtPurpose.BackgroundColor = Color.Yellow;
                    break;
                case 3:
                    ExpensePeriodPicker.BackgroundColor = Color.Yellow;
                    break;
                case 4:
                    SelectedGroupItem1.BackgroundColor = Color.Yellow;
                    break;
                case 5:
                    SelectedGroupItem2.BackgroundColor = Color.Yellow;
                    break;
                case 6:
                    SelectedGroupItem3.BackgroundColor = Color.Yellow;
                    break;
                case 7:
                    SelectedGroupItem4.BackgroundColor = Color.Yellow;
                    break;
                case 8:
                    SelectedGroupItem5.BackgroundColor = Color.Yellow;
                    break;
                case 9:
                    SelectedGroupItem6.BackgroundColor = Color.Yellow;
                    break;
                case 10:
                    SelectedGroupItem7.BackgroundColor = Color.Yellow;
                    break;
                case 11:
                    SelectedGroupItem8.BackgroundColor = Color.Yellow;
                    break;
                case 12:
                    ExpCategoryTemp.BackgroundColor = Color.Yellow;
                    break;
                case 13:
                    ExpTypeTemp.BackgroundColor = Color.Yellow;
                    break;
                case 14:
                    ExpChargeSourceTemp.BackgroundColor = Color.Yellow;
                    break;
                case 15:
                    ExpAmountTemp.BackgroundColor = Color.Yellow;
                    break;
                case 16:
                    ExpNotesTemp.BackgroundColor = Color.Yellow;
                    break;
                case 17:
                    ExpShtDescript.BackgroundColor = Color.Yellow;
                    break;
            }
        }

        /// <summary>
        /// Async void so constructors can call it; the caller regains control at the first await
        /// that does not complete at once, and exceptions raised after that point do not reach the
        /// constructor's catch block.
        /// </summary>
        private async void LoadAttData()
        {
            await _viewModel.InitEditViewData();
        }

        /// <summary>
        /// Same call as LoadAttData; both only start InitEditViewData on the shared view model.
        /// </summary>
        private async void LoadData()
        {
            await _viewModel.InitEditViewData();
        }

        //Messaging Functions
        private void SubscribeMessages()
        {
            // Listen for validation errors			


            MessagingCenter.Subscribe<ExpenseDetailsListViewModel>(this, "FieldValidationError2", (sender) =>
            {
                // Each validation message name maps to one fixed localised alert, so the view
                // model reports which field is missing only through the message name.
                this.DisplayAlert(AppResources.Error, AppResources.PleaseEnterPurpose, AppResources.OK);
            });

            MessagingCenter.Subscribe<ExpenseDetailsListViewModel>(this, "FieldValidationError3", (sender) =>
            {
                this.DisplayAlert(AppResources.Error, AppResources.PleaseEnterDate, AppResources.OK);
            });

            MessagingCenter.Subscribe<ExpenseDetailsListViewModel>(this, "FieldValidationError4", (sender) =>
            {
                this.DisplayAlert(AppResources.Error, AppResources.PleaseEnterAMT, AppResources.OK);
            });

            MessagingCenter.Subscribe<ExpenseDetailsListViewModel>(this, "FieldValidationError5", (sender) =>
            {
                this.DisplayAlert(AppResources.Error, AppResources.PleaseEnterDESC, AppResources.OK);
            });

            MessagingCenter.Subscribe<ExpenseDetailsListViewModel>(this, "FieldValidationError6", (sender) =>
            {
                this.DisplayAlert(AppResources.Error, AppResources.PleaseEnterCATE, AppResources.OK);
            });

            MessagingCenter.Subscribe<ExpenseDetailsListViewModel>(this, "FieldValidationError7", (sender) =>
            {
                this.DisplayAlert(AppResources.Error, AppResources.PleaseEnterTYPE, AppResources.OK);
            });

            MessagingCenter.Subscribe<ExpenseDetailsListViewModel>(this, "FieldValidationError8", (sender) =>
            {
                this.DisplayAlert(AppResources.Error, AppResources.PleaseEnterGroup, AppResources.OK);
            });

            MessagingCenter.Subscribe<ExpenseDetailsListViewModel>(this, "FieldValidationError9", (sender) =>
            {
                this.DisplayAlert(AppResources.Error, AppResources.PleaseEnterField, AppResources.OK);
            });
            // Listens for BaseViewModel senders and shows the string argument itself as the alert
            // text, unlike the fixed-text validation alerts.
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "ErrorMessage", (sender, arg) =>
            {
                
                this.DisplayAlert(AppResources.Error, arg, AppResources.OK);

            });

            MessagingCenter.Subscribe<ExpenseDetailsListViewModel>(this, "ChangeBackgroundColorAllWhite", (sender) =>
            {
            });

            MessagingCenter.Subscribe<ExpenseDetailsListViewModel>(this, "DateRangeError", (sender) =>
            {
                // The alert names the selected period, for example "DateRange: " followed by its
                // Description; if no period is selected the message is ignored.
                if (_viewModel.SelectedExpensePeriod != null)
                {
                    this.DisplayAlert(AppResources.Error, AppResources.DateRange + ": " + _viewModel.SelectedExpensePeriod.Description, AppResources.OK);
                }
            });

            // The view model sends "YES" or "NO" as the argument, which goes straight to
            // OCRDataHandler, the same routine the Appearing handlers call.
            MessagingCenter.Subscribe<ExpenseDetailsListViewModel, string>(this, "OCRAUTOFILLVAL", (sender, arg) =>
            {
                try
                {
                    OCRDataHandler(arg);
                }
                catch (Exception ex)
                {
                    _viewModel.PostError(ex);
                }
            });

            MessagingCenter.Subscribe<ExpenseDetailsListViewModel>(this, "Hamburger", async (sender) =>
            {
                // The view model asks for the page to close through this message, and the page
                // pops itself off the navigation stack.
                await Navigation.PopAsync();
            });

            MessagingCenter.Subscribe<ExpenseDetailsListViewModel>(this, "EXPENSEDATEOUTOFPP", (sender) =>
            {
                // Shown when the view model reports that the expense date falls outside the pay
                // period.
                this.DisplayAlert(AppResources.Error, AppResources.ExpenseDateOutOfPayPeriod, AppResources.OK);
            });

        }

        //Messaging Functions
        private void UnsubscribeMessages()
        {
            // Each Unsubscribe repeats the exact sender type, argument type and message name of
            // its Subscribe, because MessagingCenter only removes a subscription that matches all
            // three.
            MessagingCenter.Unsubscribe<ExpenseDetailsListViewModel>(this, "FieldValidationError2");
            MessagingCenter.Unsubscribe<ExpenseDetailsListViewModel>(this, "FieldValidationError3");
            MessagingCenter.Unsubscribe<ExpenseDetailsListViewModel>(this, "FieldValidationError4");
            MessagingCenter.Unsubscribe<ExpenseDetailsListViewModel>(this, "FieldValidationError5");
            MessagingCenter.Unsubscribe<ExpenseDetailsListViewModel>(this, "FieldValidationError6");
            MessagingCenter.Unsubscribe<ExpenseDetailsListViewModel>(this, "FieldValidationError7");
            MessagingCenter.Unsubscribe<ExpenseDetailsListViewModel>(this, "FieldValidationError8");
            MessagingCenter.Unsubscribe<ExpenseDetailsListViewModel>(this, "FieldValidationError9");
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "ErrorMessage");
            MessagingCenter.Unsubscribe<ExpenseDetailsListViewModel>(this, "ChangeBackgroundColorAllWhite");
            MessagingCenter.Unsubscribe<ExpenseDetailsListViewModel>(this, "DateRangeError");
            MessagingCenter.Unsubscribe<ExpenseDetailsListViewModel, string>(this, "OCRAUTOFILLVAL");
            MessagingCenter.Unsubscribe<ExpenseDetailsListViewModel>(this, "Hamburger");
            MessagingCenter.Unsubscribe<ExpenseDetailsListViewModel>(this, "EXPENSEDATEOUTOFPP");
        }

        /// <summary>
        /// Offers OCR results to the user and then clears them, so a later appearance or OCR
        /// message does not prompt again for the same receipt.
        /// </summary>
        async void OCRDataHandler(string arg)
        {
            try
            {
                // Any argument other than "YES" or "NO" shows nothing, but the OCR state is still
                // cleared below.
                if (arg == "YES")
                {
                    string OCRDate = "";
                    // A value goes into the preview only when OCR found it and its fill flag is
                    // set; otherwise that line of the prompt stays blank.
                    if (_viewModel.ocrExpense.DateCharged != null && _viewModel.OCRFilledExpenseDate)
                    {
                        // The date is shown in month/day/year form, for example 03/07/2024,
                        // regardless of the device culture.
                        OCRDate = Convert.ToDateTime(_viewModel.ocrExpense.DateCharged).ToString("MM/dd/yyyy");
                    }
                    string OCRAmt = "";
                    if (_viewModel.ocrExpense.Total != null && _viewModel.OCRFilledExpenseAmount)
                    {
                        // "C2" formats as currency with two decimals in the current culture, so a
                        // total of 12.5 appears as $12.50 under en-US.
                        OCRAmt = Convert.ToDouble(_viewModel.ocrExpense.Total).ToString("C2");
                    }
                    // The user's Yes or No decides whether the values are written; declining still
                    // falls through to the clearing below.
                    if (await this.DisplayAlert(AppResources.Confirm, AppResources.DoYouWantToAutoFillThoseValue + " \n" + AppResources.Date + ": " + OCRDate + " \n" + AppResources.Amount + ": " + OCRAmt, AppResources.Yes, AppResources.No))
                    {
                        if (_viewModel.ocrExpense.DateCharged != null && _viewModel.OCRFilledExpenseDate)
                        {
                            // Assigning DateTemp updates the bound picker; the fixed hex colour
                            // then marks it as filled by OCR.
                            _viewModel.DateTemp = (DateTime)_viewModel.ocrExpense.DateCharged;
                            ExpenseDatePicker.BackgroundColor = Color.FromHex("#FFE87C");
                        }
                        if (_viewModel.ocrExpense.Total != null && _viewModel.OCRFilledExpenseAmount)
                        {
                            // The amount is stored as the plain number text, so 12.5 becomes
                            // "12.5" and not the currency text from the prompt; the field starts
                            // with a digit, so its TextChanged colouring gives the same hex
                            // colour.
                            _viewModel.ExpAmountTemp = ((double)_viewModel.ocrExpense.Total).ToString();
                            ExpAmountTemp.BackgroundColor = Color.FromHex("#FFE87C");
                        }
                    }
                }
                else if (arg == "NO")
                {
                    // OCR returned values, but neither was flagged for filling, so the user is
                    // told the receipt was not recognised.
                    await this.DisplayAlert(AppResources.Messages, AppResources.OCRCouldNotRecognizeTheReceipt, AppResources.OK);
                }
                // Flags and OCR values are reset after the awaited dialogs on both paths, so the
                // Appearing check finds nothing pending next time.
                _viewModel.OCRFilledExpenseDate = false;
                _viewModel.ocrExpense.DateCharged = null;
                _viewModel.OCRFilledExpenseAmount = false;
                _viewModel.ocrExpense.Total = null;
            }
            catch (Exception ex)
            {
                // Errors here, including a date or total that cannot be converted, are posted
                // through the view model rather than shown in an alert.
                _viewModel.PostError(ex);
            }
        }
    }
}
