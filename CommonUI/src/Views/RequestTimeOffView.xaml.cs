/*
 * Code-behind for a time-off request page. It creates a RequestTimeOffViewModel, loads its data
 * asynchronously and only then makes it the BindingContext. Entry, picker, radio and checkbox
 * handlers write user input (hours, weekday flags, FMLA request type and time period) into the
 * view model and have it re-check the form through IsValidatible. The view model answers through
 * MessagingCenter: subscriptions are added each time the page appears and removed when it
 * disappears, and they drive alerts, the confirm-then-Save step, navigating back, clearing focus,
 * resetting the radio lists and rewriting hour text. Most handlers catch exceptions, pass them to
 * PostError and some also show a generic error alert.
 */
using System;
using System.Collections.Generic;
using CommonUI.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Linq;
using CommonUI.ViewModels;
using System.Threading.Tasks;
using AppResources = PortableResources.Resources.AppResources;

namespace CommonUI.Views
{
    public partial class RequestTimeOffView : ContentPage
    {
        /// <summary>
        /// Shared by every handler below and made the BindingContext once LoadData finishes; it
        /// stays null if construction fails before it is assigned.
        /// </summary>
        private RequestTimeOffViewModel viewModel = null;

        public RequestTimeOffView()
        {
            try
            {
                InitializeComponent();
                NavigationPage.SetBackButtonTitle(this, AppResources.Back);
                // Must exist before LoadData runs, because LoadData awaits its InitData.
                viewModel = new RequestTimeOffViewModel(Navigation);

                // LoadData is async void and is not awaited, so the wiring below runs while
                // InitData may still be pending.
                LoadData();

                // On iOS this page hides the navigation bar.
                if (viewModel.isIOS)
                {
                    NavigationPage.SetHasNavigationBar(this, false);
                }

                //Setting events
                EntryHours.TextChanged += TextChanged;
                // Focusing clears the entry so the user types a new value, and TextChanged then
                // parses it.
                EntryHours.Focused += TextFocused;
                EntryHours.Keyboard = Keyboard.Numeric;
                // Resolves against the BindingContext, which LoadData sets only after InitData
                // completes; nameof keeps the path in step with the TotalHours property name.
                EntryHours.SetBinding(Entry.TextProperty, (new Binding(nameof(viewModel.TotalHours), mode: BindingMode.Default, converter: new DecimalConverter())));

                // The FMLA controls get handlers only when this flag is true at this moment, which
                // may be before InitData has finished.
                if (viewModel.IsFMLAEnabled)
                {
                    EntryFMLAHours.TextChanged += EntryFMLAHours_TextChanged;
                    EntryFMLAHours.Focused += TextFocused;
                    EntryFMLAHours.Keyboard = Keyboard.Numeric;
                    EntryFMLAHours.SetBinding(Entry.TextProperty, (new Binding(nameof(viewModel.TotalHours), mode: BindingMode.Default, converter: new DecimalConverter())));
                    pFMLATimePeriodPicker.SelectedIndexChanged += pFMLATimePeriodPicker_SelectedIndexChanged;
                    pFromTimeFMLA.PropertyChanged += pFromTimeFMLA_PropertyChanged;
                    pToTimeFMLA.PropertyChanged += pToTimeFMLA_PropertyChanged;
                }
            }
            catch (Exception e)
            {
                // The null-conditional call is needed because the exception may occur before
                // viewModel is assigned.
                viewModel?.PostError(e);
                // The page is not on screen during construction, so the alert waits for Appearing;
                // the handler stays attached and shows on every appearance.
                this.Appearing += delegate {
                    this.DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
                };
            }

            // Registered outside the try block, so it is attached even when the setup above
            // throws.
            this.Appearing += (sender, e) =>
            {
                viewModel.MenuTitle = Title;

                // When the page was opened from the menu the title load is skipped and the flag is
                // cleared, so the next non-menu entry loads the title again.
                if (!App.EntryFromMenu)
                {
                    App.LoadTitle(Title);
                }
                else
                {
                    App.EntryFromMenu = false;
                }
                // Paired with UnsubscribeMessages on Disappearing, so returning to the page does
                // not attach a second copy of each handler.
                SubscribeMessages();
                // The handlers treat index 0 as a new request and indexes 1 and 2 as extensions of
                // an existing request.
                viewModel.sFMLARequestType = new string[] { "New Request", "Extend Existing Request (Continuous)", "Extend Existing Request (Intermittent)" };
                pRadioButton.ItemsSource = viewModel.OptionGroup;
            };
            this.Disappearing += (sender, e) =>
            {
                UnsubscribeMessages();
            };
            // Every weekday box runs the same command; pCheckBox_CheckedChanged expects the
            // checkbox as the command parameter and picks the day from its ID.
            pCheckBoxSun.CheckedChanged = new Command(obj => pCheckBox_CheckedChanged(obj));
            pCheckBoxMon.CheckedChanged = new Command(obj => pCheckBox_CheckedChanged(obj));
            pCheckBoxTue.CheckedChanged = new Command(obj => pCheckBox_CheckedChanged(obj));
            pCheckBoxWed.CheckedChanged = new Command(obj => pCheckBox_CheckedChanged(obj));
            pCheckBoxThu.CheckedChanged = new Command(obj => pCheckBox_CheckedChanged(obj));
            pCheckBoxFri.CheckedChanged = new Command(obj => pCheckBox_CheckedChanged(obj));
            pCheckBoxSat.CheckedChanged = new Command(obj => pCheckBox_CheckedChanged(obj));
        }

        /// <summary>
        /// Finds the chosen item's position by reference comparison, stores it as the FMLA request
        /// type and sets IsExistingRequestExtended; choosing the second option gives index 1, so
        /// the flag becomes true.
        /// </summary>
        private void OnRadioSelected(Interface.ISelectable selectedItem)
        {
            try
            {
                // Starting at -1 makes the first item index 0 after the first increment.
                int counter = -1;
                foreach (var item in pRadioButton.ItemsSource)
                {
                    counter++;
                    if (item == selectedItem)
                        break;
                }
                pRadioButton.SelectedIndex = counter;
                viewModel.nSelectedFMLARequestType = pRadioButton.SelectedIndex;
                
                // Any value other than 0, 1 or 2 leaves IsExistingRequestExtended unchanged.
                if(viewModel.nSelectedFMLARequestType == 0)
                {
                    viewModel.IsExistingRequestExtended = false;
                }
                else if(viewModel.nSelectedFMLARequestType == 1 || viewModel.nSelectedFMLARequestType == 2)
                {
                    viewModel.IsExistingRequestExtended = true;
                }
            }
            catch (Exception e)
            {
                viewModel.PostError(e);
                this.DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
            }
        }

        /// <summary>
        /// Same logic as OnRadioSelected but for pRadioButton2, the list shown on the Windows
        /// branch of the Picker message.
        /// </summary>
        private void OnRadio2Selected(Interface.ISelectable item)
        {
            try
            {
                int counter = -1;
                foreach (var rad in pRadioButton2.ItemsSource)
                {
                    counter++;
                    if (rad == item)
                        break;
                }
                pRadioButton2.SelectedIndex = counter;
                viewModel.nSelectedFMLARequestType = pRadioButton2.SelectedIndex;
                
                if(viewModel.nSelectedFMLARequestType == 0)
                {
                    viewModel.IsExistingRequestExtended = false;
                }
                else if(viewModel.nSelectedFMLARequestType == 1 || viewModel.nSelectedFMLARequestType == 2)
                {
                    viewModel.IsExistingRequestExtended = true;
                }
            }
            catch (Exception e)
            {
                viewModel.PostError(e);
                this.DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
            }
        }

        /// <summary>
        /// Reloads reason codes for the requested date range: the FMLA from and to dates when the
        /// request recurs, otherwise the first and last entries of datePicked.
        /// </summary>
        private async void pRefreshReasonCode_Clicked(object sender, EventArgs e)
        {
            try
            {
                // With no recurrence, an empty datePicked makes the index throw; the catch only
                // posts the error and shows no alert.
                if (viewModel.IsRecurrence)
                    await viewModel.GetReasonCode(viewModel.dFromDate_FMLA, viewModel.dToDate_FMLA, viewModel.nPayCode);
                else
                    await viewModel.GetReasonCode(viewModel.datePicked[0], viewModel.datePicked[viewModel.datePicked.Count - 1], viewModel.nPayCode);
            }
            catch (Exception ex)
            {
                viewModel.PostError(ex);
            }
        }

        /// <summary>
        /// Keeps at most two digits after the decimal point, then stores the parsed value in
        /// nHourFMLA.
        /// </summary>
        private void EntryFMLAHours_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var entry = sender as Entry;
                if (entry != null)
                {
                    string curEntry = entry.Text;
                    var index = curEntry.LastIndexOf(".");
                    // For "7.255" the point is at 1 and 5 - 1 = 4 > 3, so the last character is
                    // dropped to give "7.25"; setting entry.Text raises this handler again with
                    // the trimmed text.
                    if (index >= 0 && curEntry.Length - index > 3)
                    {
                        curEntry = curEntry.Remove(curEntry.Length - 1);
                        entry.Text = curEntry;
                    }
                    double d = 0;
                    // Text that does not parse, such as an empty entry after focus, leaves
                    // nHourFMLA as it was.
                    if (double.TryParse(curEntry, out d))
                    {
                        viewModel.nHourFMLA = d;
                        viewModel.IsValidatible();
                    }
                }
                // Runs whether or not parsing succeeded, so the form is re-checked on every
                // keystroke.
                viewModel.IsValidatible();
            }
            catch (Exception ex)
            {
                viewModel.PostError(ex);
            }
        }

        /// <summary>
        /// Applies the same two-decimal trim to the main hours entry and writes the result to
        /// nHours1.
        /// </summary>
        private void TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                int index;
                var entry = sender as Entry;
                if (entry != null && entry.Text != null)
                {
                    string curEntry = entry.Text;
                    index = curEntry.LastIndexOf(".");
                    // Covers a point after the first character, or a leading point followed by
                    // digits: ".5" has index 0 and length 2 and converts to 0.5.
                    if (index > 0 || (index == 0 && curEntry.Length > 1))
                    {
                        if (curEntry.Length - index > 3)
                        {
                            curEntry = curEntry.Remove(curEntry.Length - 1);
                            entry.Text = curEntry;
                        }
                        if (entry.Text.Length > 0)
                        {
                            viewModel.nHours1 = Convert.ToDouble(entry.Text);
                        }
                    }
                    else
                    {
                        if (entry.Text != null)
                        {
                            // A lone "." reaches here with index 0 and sets nHours1 to 0, as does
                            // empty text; text with no point is converted as a whole number.
                            if (entry.Text.Length > 0 && index < 0)
                            {
                                viewModel.nHours1 = Convert.ToDouble(entry.Text);
                            }

                            else
                            {
                                viewModel.nHours1 = 0;
                            }
                        }
                        else
                        {
                            viewModel.nHours1 = 0;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                viewModel.PostError(ex);
                this.DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
            }
        }

        /// <summary>
        /// Clearing the text raises TextChanged with an empty string, which sets nHours1 to 0 for
        /// the main entry and only re-validates for the FMLA entry.
        /// </summary>
        private void TextFocused(object sender, FocusEventArgs e)
        {
            (sender as Entry).Text = "";
        }

        #region Async/Loading Data
        /// <summary>
        /// async void, so exceptions cannot reach the constructor and are handled here.
        /// BindingContext is set only after InitData, so bindings first see loaded data.
        /// </summary>
        private async void LoadData()
        {
            try
            {
                await viewModel.InitData();
                BindingContext = viewModel;
                
                // When the view model reports it cannot continue, the user is told and saving is
                // turned off, but the page stays open.
                if (!viewModel.CanContinue)
                {
                    this.DisplayAlert(AppResources.Error, AppResources.msgPTO, AppResources.OK);
                    viewModel.SaveEnabled = false;
                }
                
            }
            catch (Exception ex)
            {
                viewModel.PostError(ex);
                this.DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
            }
        }
        #endregion

        #region Messages
        /// <summary>
        /// Every key and generic type pair here must match one in UnsubscribeMessages, or the
        /// handler outlives the page's visible time.
        /// </summary>
        private void SubscribeMessages()
        {
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "ErrorMessage", (sender, arg) =>
            {
                this.DisplayAlert(AppResources.Error, arg, AppResources.OK);
            });
            // Reads both texts from this page's view model rather than from the sender, then goes
            // back one page once the user dismisses the alert.
            MessagingCenter.Subscribe<RequestTimeOffViewModel>(this, "Message", async (sender) =>
            {
                string cMessage1 = viewModel.cMessage1;
                string cMessage2 = viewModel.cMessage2;

                await this.DisplayAlert(cMessage1, cMessage2, AppResources.OK);
                await Navigation.PopAsync();
            });
            // Takes focus off the date entries.
            MessagingCenter.Subscribe<RequestTimeOffViewModel>(this, "UnFocus", delegate
            {
                dateEntry1.Unfocus();
                dateEntry2.Unfocus();
                dateEntry3.Unfocus();
                dateFrom_FMLA.Unfocus();
            });
            // The view model sends its total hours, which TotalHoursChange writes into the hour
            // entries.
            MessagingCenter.Subscribe<RequestTimeOffViewModel, double>(this, "TotalHours",
                (sender, arg) => { TotalHoursChange(arg); });
            MessagingCenter.Subscribe<RequestTimeOffViewModel, string>(this, "REASONCODE_ERROR", (sender, arg) =>
            {
                this.DisplayAlert(AppResources.Error, arg, AppResources.OK);
            });
            // Rebuilds whichever radio list the platform shows. Device.OnPlatform returns its
            // third argument only on the Windows platform, so only Windows takes the first branch.
            MessagingCenter.Subscribe<RequestTimeOffViewModel>(this, "Picker",
                (sender)=>
                {
                    // Check whether the system is running windows or not
                    if (Device.OnPlatform<bool>(false, false, true))
                    {
                        // The option list is built only when it is empty and request type strings
                        // are present.
                        if(viewModel.OptionGroup.Count == 0 && viewModel.sFMLARequestType.Count() > 0)
                        {
                            viewModel.OptionGroup = viewModel.GetOptionGroup(viewModel.sFMLARequestType);
                        }
                        pRadioButton2.ItemsSource = viewModel.OptionGroup;
                        // All selections are cleared first so at most one option is marked after
                        // the view model's index is applied.
                        foreach (var item in pRadioButton2.ItemsSource)
                        {
                            item.IsSelected = false;
                        }
                        uwpRadioButtonRow.IsVisible = true;
                        pRadioButton2.IsVisible = true;
                        pRadioButton2.SelectedIndex = viewModel.nSelectedFMLARequestType;
                        // An index of -1 means nothing is selected, and the guard avoids indexing
                        // the list with it.
                        if (pRadioButton2.SelectedIndex > -1)
                        {
                            pRadioButton2.ItemsSource[pRadioButton2.SelectedIndex].IsSelected = true;
                        }
                    }
                    else
                    {
                        //Refresh the Picker and reset the IsSelected
                        pRadioButton.ItemsSource = null;
                        pRadioButton.SelectedIndex = 0;

                        int counter = 0;
                        //Reset all the isSelected to false except the first element in the List
                        foreach (var opt in viewModel.OptionGroup)
                        {
                            if (counter == 0)
                            {
                                opt.IsSelected = true;
                            }
                            else
                            {
                                opt.IsSelected = false;
                            }
                            counter++;
                        }

                        //If there is a Pick from the Pattern , change the selected FMLA Request Type to FMLA New Request 
                        viewModel.nSelectedFMLARequestType = 0;
                        viewModel.IsExistingRequestExtended = false;

                        //binding the list to pRadioButton again 
                        pRadioButton.ItemsSource = viewModel.OptionGroup;
                        pRadioButton.IsEnabled = true;
                        pRadioButton.MinimumHeightRequest = 25;
                    }
                });

            // Save runs only when the user answers Yes; No leaves the request unsaved and the page
            // open.
            MessagingCenter.Subscribe<RequestTimeOffViewModel, string>(this, "Confirm", async (sender, arg) =>
            {
                if (await this.DisplayAlert(AppResources.Confirm + " " + AppResources.TimeOffRequest, arg, AppResources.Yes, AppResources.No))
                {
                    viewModel.Save();
                }
            });
            MessagingCenter.Subscribe<RequestTimeOffViewModel>(this, "TotalHourError", (s) =>
            {
                this.DisplayAlert(AppResources.Error, AppResources.TotalHourError, AppResources.OK);
            });
            // Leaves this page when the view model sends this message.
            MessagingCenter.Subscribe<RequestTimeOffViewModel>(this, "Hamburger", async (s) =>
            {
                await Navigation.PopAsync();
            });
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "PostOfflinePunchSuccess", (sender, arg) =>
            {
                this.DisplayAlert(AppResources.Success, arg, AppResources.OK);
            });
            MessagingCenter.Subscribe<BaseViewModel>(this, "PostOfflinePunchError", (sender) =>
            {
                this.DisplayAlert(AppResources.Error, AppResources.PunchesUploadedErrorAlert, AppResources.OK);
            });
        }
        /// <summary>
        /// Each call must repeat the exact key and generic type arguments used in
        /// SubscribeMessages, because MessagingCenter matches on both.
        /// </summary>
        private void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "ErrorMessage");
            MessagingCenter.Unsubscribe<RequestTimeOffViewModel>(this, "Message");
            MessagingCenter.Unsubscribe<RequestTimeOffViewModel>(this, "UnFocus");
            MessagingCenter.Unsubscribe<RequestTimeOffViewModel, double>(this, "TotalHours");
            MessagingCenter.Unsubscribe<RequestTimeOffViewModel>(this, "Picker");
            MessagingCenter.Unsubscribe<RequestTimeOffViewModel, string>(this, "Confirm");
            MessagingCenter.Unsubscribe<RequestTimeOffViewModel, string>(this, "REASONCODE_ERROR");
            MessagingCenter.Unsubscribe<RequestTimeOffViewModel, string>(this, "PLATFORM");
            MessagingCenter.Unsubscribe<RequestTimeOffViewModel>(this, "TotalHourError");
            MessagingCenter.Unsubscribe<RequestTimeOffViewModel>(this, "Hamburger");
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "PostOfflinePunchSuccess");
            MessagingCenter.Unsubscribe<BaseViewModel>(this, "PostOfflinePunchError");
        }
        /// <summary>
        /// Waits 300 ms, then writes the total with two decimals, for example 7.5 becomes "7.50";
        /// that text passes the two-decimal trim unchanged (4 - 1 = 3) and sets the hour values
        /// again through the TextChanged handlers.
        /// </summary>
        private async void TotalHoursChange(double th)
        {
            await Task.Delay(300);
            EntryHours.Text = th.ToString("0.00");
            if (viewModel.IsFMLAEnabled)
            {
                EntryFMLAHours.Text = th.ToString("0.00");
            }
        }
        #endregion
        /// <summary>
        /// Maps each weekday checkbox to an index in WeekDayOff, Sunday 0 through Saturday 6, then
        /// re-validates.
        /// </summary>
        private void pCheckBox_CheckedChanged(object o)
        {
            try
            {
                // An object that is not a NOVACheckBox makes the cast throw, which the catch
                // posts; a null parameter is skipped by the check below.
                NOVACheckBox ncb = (NOVACheckBox)o;
                if (ncb != null)
                {
                    switch (ncb.ID)
                    {
                        case "pCheckBoxSun":
                            viewModel.WeekDayOff[0] = ncb.Checked;
                            break;
                        case "pCheckBoxMon":
                            viewModel.WeekDayOff[1] = ncb.Checked;
                            break;
                        case "pCheckBoxTue":
                            viewModel.WeekDayOff[2] = ncb.Checked;
                            break;
                        case "pCheckBoxWed":
                            viewModel.WeekDayOff[3] = ncb.Checked;
                            break;
                        case "pCheckBoxThu":
                            viewModel.WeekDayOff[4] = ncb.Checked;
                            break;
                        case "pCheckBoxFri":
                            viewModel.WeekDayOff[5] = ncb.Checked;
                            break;
                        case "pCheckBoxSat":
                            viewModel.WeekDayOff[6] = ncb.Checked;
                            break;
                        // An unrecognised ID changes no day, but validation still runs.
                        default:
                            break;
                    }
                    viewModel.IsValidatible();
                }
            }
            catch (Exception ex)
            {
                viewModel.PostError(ex);
            }
        }

        /// <summary>
        /// Stores the chosen FMLA time period; ID 0 selects full absence, ID 1 selects reduced
        /// schedule, and any other ID leaves both flags as they were.
        /// </summary>
        private void pFMLATimePeriodPicker_SelectedIndexChanged(object o, EventArgs e)
        {
            try
            {
                if (pFMLATimePeriodPicker.SelectedItem != null && pFMLATimePeriodPicker.SelectedItem != null)
                {
                    viewModel.SelectedFMLATimePeriod = pFMLATimePeriodPicker.SelectedItem;
                    if (viewModel.SelectedFMLATimePeriod.ID == 0)
                    {
                        viewModel.IsFullAbsence = true;
                        viewModel.IsReducedSchedule = false;
                    }
                    else if (viewModel.SelectedFMLATimePeriod.ID == 1)
                    {
                        viewModel.IsFullAbsence = false;
                        viewModel.IsReducedSchedule = true;
                    }
                }
            }
            catch (Exception ex)
            {
                viewModel.PostError(ex);
            }
        }

        /// <summary>
        /// Any property change on the FMLA from-time control, not only its time value, re-runs
        /// validation.
        /// </summary>
        private void pFromTimeFMLA_PropertyChanged(object o, EventArgs e)
        {
            try
            {
                viewModel.IsValidatible();
            }
            catch (Exception ex)
            {
                viewModel.PostError(ex);
            }
        }

        private void pToTimeFMLA_PropertyChanged(object o, EventArgs e)
        {
        }
    }
}
