/*
 * Code-behind for a Xamarin.Forms punch page. It creates the punch view model and binds the page
 * to it. It wires three entry boxes so that keystrokes restart the view model's inactivity timer
 * and Enter submits. It turns MessagingCenter messages from the view model into focus changes,
 * border colors and alerts. Each Appearing re-subscribes the messages, starts the clock, keypress
 * and badge-polling timers, and focuses an entry for the current function key; Disappearing
 * unsubscribes and stops the two view-model timers. Scanned input reaches the page through the
 * SCANNINGCAPTURE message, which trims it, drops quick repeats and submits it.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using CommonUI.Controls;
using FenteRio.Data.Models.Base.ProfileModel;
using FenteRio.Data.Models.FunctionKeyModel;
using PortableResources.Resources;

namespace TalvaFen.Views
{
    public partial class PunchPanelView : ContentPage
    {
        //global objects
        public ViewModels.PunchPanelViewModel _viewModel;
        /// <summary>
        /// Chooses which entry gets focus after an empty-ID error: InputTxtBoxAll when true,
        /// InputTxtBoxSingle otherwise.
        /// </summary>
        bool IsViewAllPanel = false;
        FunctionKey _functionKeyObj;
        DateTime LastPunchTime = DateTime.Now;
        string LastPunchEmployeeID = "";
        /// <summary>
        /// The last accepted scan and the time it was accepted, used by the SCANNINGCAPTURE handler
        /// to ignore the same scan repeated within 1000 ms.
        /// </summary>
        string PreviousScanningData = "";
        DateTime PreviousScanningTime = DateTime.Now;

        /// <summary>
        /// Builds the page for one function key. A non-empty employeeID is submitted at once. If
        /// the constructor throws, the error is posted to the view model when one exists, and an
        /// alert is shown on the next Appearing.
        /// </summary>
        public PunchPanelView(string Title, string Funckey, FunctionKey pFunctionKeyObj, string employeeID = "", bool IsDisplayOnly = false, string DisplayContext = "")
        {
            try
            {
                InitializeComponent();
            
                // Must be set before the view model is created, because the constructor passes it
                // to the view model.
                _functionKeyObj = pFunctionKeyObj;
            
                //init objects
                _viewModel = new ViewModels.PunchPanelViewModel(Navigation, _functionKeyObj, IsDisplayOnly, DisplayContext);
                BindingContext = _viewModel;

                //subscribe to screen msgs before the screen is first displayed
                SubscribeMessageInit();

                // FunckeyID and MenuTitle are assigned before SetPanel, so SetPanel sees the key
                // and title for this page.
                _viewModel.FunckeyID = Funckey;
                _viewModel.MenuTitle = Title;
                _viewModel.SetPanel();

                // Runs on every display, including a return to this page, so per-display setup
                // lives here rather than in the constructor.
                this.Appearing += (sender, e) =>
                {
                    App.Context.Active_Punch = true;

                    //subscribe to screen msgs, need to be re-performed each time this screen is displayed
                    UnsubscribeMessages();
                    // The unsubscribe just before this replaces the subscriptions from the
                    // constructor or an earlier display instead of adding to them, so each message
                    // is handled once.
                    SubscribeMessageInit();
                    SubscribeMessages();

                    // The keypress timeout comes from the clock profile, and the TextChanged
                    // handlers restart this same timer on every keystroke.
                    _viewModel.EnableClockTimer();
                    _viewModel.EnableTimer(App.Context.ClockProfile.iKeyPressTimeout);
                    //read any mifare data if user have not presented their badge
                    App.MifareBlockData = "";
                    // Stale badge data is cleared first. The view model's CheckMifareBlockData is
                    // then polled every 100 ms, and Device.StartTimer keeps repeating while the
                    // callback returns true.
                    Device.StartTimer(new TimeSpan(0, 0, 0, 0, 100), _viewModel.CheckMifareBlockData); //days, hours, minutes, seconds, milliseconds

                    _viewModel.TopHeight = 20;

                    // For most keys the single entry is focused unless the page was opened by
                    // scanning input. HOURSINPUT and DOLLARINPUT focus the amount box instead when
                    // scanning. GROUPTRANSFER focuses the single entry in both cases. Any other
                    // key leaves focus unchanged.
                    switch (Funckey)
                    {
                        case "PUNCH":
                            {
                                IsViewAllPanel = false;
                                if (!App.IsScanningInput)
                                {
                                    InputTxtBoxSingle.Focus();
                                }
                            }
                            break;
                        case "PUNCHIN":
                            {
                                IsViewAllPanel = false;
                                if (!App.IsScanningInput)
                                {
                                    InputTxtBoxSingle.Focus();
                                }
                            }
                            break;
                        case "PUNCHOUT":
                            {
                                IsViewAllPanel = false;
                                if (!App.IsScanningInput)
                                {
                                    InputTxtBoxSingle.Focus();
                                }
                            }
                            break;
                        case "GROUPTRANSFER":
                            {
                                IsViewAllPanel = false;
                                InputTxtBoxSingle.Focus();
                            }
                            break;
                        case "HOURSINPUT":
                            {
                                IsViewAllPanel = false;
                                if (!App.IsScanningInput)
                                {
                                    InputTxtBoxSingle.Focus();
                                }
                                else
                                {
                                    txtBoxDollarHours.Focus();
                                }
                            }
                            break;
                        case "DOLLARINPUT":
                            {
                                IsViewAllPanel = false;
                                if (!App.IsScanningInput)
                                {
                                    InputTxtBoxSingle.Focus();
                                }
                                else
                                {
                                    txtBoxDollarHours.Focus();
                                }
                            }
                            break;
                        case "VIEWOFFLINEPUNCHES":
                            {
                                IsViewAllPanel = false;
                                if (!App.IsScanningInput)
                                {
                                    InputTxtBoxSingle.Focus();
                                }
                            }
                            break;
                        case "VIEWSCHEDULE":
                            {
                                IsViewAllPanel = false;
                                if (!App.IsScanningInput)
                                {
                                    InputTxtBoxSingle.Focus();
                                }
                            }
                            break;
                        case "MANAGETIMESHEET":
                            {
                                IsViewAllPanel = false;
                                if (!App.IsScanningInput)
                                {
                                    InputTxtBoxSingle.Focus();
                                }
                            }
                            break;
                    }
                    // Cleared after use, so a later display of the page, for example after
                    // navigating back, applies the non-scanning focus choice.
                    App.IsScanningInput = false;
                };
                // Undoes the Appearing setup: the messages from both subscription groups are
                // unsubscribed, and the clock and keypress timers are stopped.
                this.Disappearing += (sender, e) =>
                {
                    App.Context.Active_Punch = false;

                    UnsubscribeMessages();

                    _viewModel.DisableClockTimer();
                    _viewModel.DisableTimer();
                };

                //attach events
                InputTxtBoxSingle.Unfocused += InputTxtBoxSingle_Unfocused;
                // The single and all entries share the same behaviour: typing restarts the
                // inactivity timer and Enter submits the ID.
                InputTxtBoxSingle.TextChanged += InputTxtBoxSingle_TextChanged;
                InputTxtBoxSingle.Completed += InputTxtBoxSingle_Completed;
                
                InputTxtBoxAll.Unfocused += InputTxtBoxAll_Unfocused;
                InputTxtBoxAll.TextChanged += InputTxtBoxAll_TextChanged;
                InputTxtBoxAll.Completed += InputTxtBoxAll_Completed;
                // The amount box instead adjusts TopHeight on unfocus and starts amount input on
                // Enter.
                txtBoxDollarHours.Unfocused += txtBoxDollarHours_Unfocused;
                txtBoxDollarHours.TextChanged += txtBoxDollarHours_TextChanged;
                txtBoxDollarHours.Completed += txtBoxDollarHours_Completed;

                //init data
                InitData();

                //if app running in scanning in input , pass employee id
                if (employeeID != "")
                {
                    // Scanned IDs carry a newline. For example, "1234\n" has its last character
                    // removed and becomes ScanningCaptureData "1234"; typed IDs go to TxtText
                    // unchanged. The ID is submitted either way.
                    if (employeeID.IndexOf("\n") > -1)
                    {
                        _viewModel.ScanningCaptureData = employeeID.Substring(0, employeeID.Length - 1);
                    }
                    else
                    {
                        _viewModel.TxtText = employeeID;
                    }
                    _viewModel.SubmitInputWithID();
                }
            }
            catch
            (Exception ex)
            {
                // The null check matters when the exception comes from InitializeComponent or the
                // view model constructor, before _viewModel is assigned.
                _viewModel?.PostError(ex);
                // The alert is deferred to Appearing because the page is not yet on screen while
                // the constructor runs.
                this.Appearing += (sender, e) =>
                {
                    DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
                };
            }
        }

        /// <summary>
        /// Lets the constructor start the view model's data load without awaiting it. Construction,
        /// including any employee ID submission, continues before the load finishes.
        /// </summary>
        async void InitData()
        {
            await _viewModel.InitdData();
        }
        async void InputTxtBoxSingle_Unfocused(object sender, FocusEventArgs e)
        {

        }
        /// <summary>
        /// Every keystroke restarts the inactivity timer, so the timeout counts from the last key
        /// pressed.
        /// </summary>
        void InputTxtBoxSingle_TextChanged(object sender, TextChangedEventArgs e)
        {
            _viewModel.EnableTimer(App.Context.ClockProfile.iKeyPressTimeout); //reset the starting time 
        }
        async void InputTxtBoxSingle_Completed(object sender, EventArgs e)
        {
            _viewModel.SubmitInputWithID();
        }
        async void InputTxtBoxAll_Unfocused(object sender, FocusEventArgs e)
        {

        }
        void InputTxtBoxAll_TextChanged(object sender, TextChangedEventArgs e)
        {
            _viewModel.EnableTimer(App.Context.ClockProfile.iKeyPressTimeout); //reset the starting time 
        }
        async void InputTxtBoxAll_Completed(object sender, EventArgs e)
        {
            _viewModel.SubmitInputWithID();
        }
        /// <summary>
        /// TopHeight is 20 on Appearing, 25 when the view model moves focus to the amount box, and
        /// 10 once the amount box loses focus.
        /// </summary>
        async void txtBoxDollarHours_Unfocused(object sender, FocusEventArgs e)
        {
            _viewModel.TopHeight = 10;
        }
        void txtBoxDollarHours_TextChanged(object sender, TextChangedEventArgs e)
        {
            _viewModel.EnableTimer(App.Context.ClockProfile.iKeyPressTimeout); //reset the starting time 
        }
        /// <summary>
        /// Enter in the amount box starts amount input, not ID submission.
        /// </summary>
        async void txtBoxDollarHours_Completed(object sender, EventArgs e)
        {
            _viewModel.StartAmountInput();
        }

        /// <summary>
        /// Registers the messages that the view model can send during construction, such as when
        /// the constructor submits a passed employee ID. It also runs again on each Appearing.
        /// </summary>
        void SubscribeMessageInit()
        {
            //subscribe to register screen msgs
            MessagingCenter.Subscribe<ViewModels.PunchPanelViewModel, string>(this, "ChangeBorderColor", (sender, arg) =>
            {
                // "Accept" gives a green border and "Reject" a red one; any other argument resets
                // the border to gray.
                if (arg == "Accept")
                {
                    PunchBorder.BorderColor = Color.Green;
                }
                else if (arg == "Reject")
                {
                    PunchBorder.BorderColor = Color.Red;
                }
                else
                {
                    PunchBorder.BorderColor = Color.Gray;
                }
            });
            MessagingCenter.Subscribe<ViewModels.PunchPanelViewModel>(this, "UnFocusTxtBox", (sender) =>
            {
                //workaround to refocus the txtbox back in Android
                InputTxtBoxSingle.Focus();
                InputTxtBoxSingle.Unfocus();
            });

            // The argument sets IsEnabled on both ID entries, so false blocks typing in them.
            MessagingCenter.Subscribe<ViewModels.PunchPanelViewModel, bool>(this, "HideKeyboard", (sender, arg) =>
            {
                try
                {
                    InputTxtBoxSingle.IsEnabled = arg;
                    InputTxtBoxAll.IsEnabled = arg;
                }
                catch
                (Exception ex)
                {
                    _viewModel.PostError(ex);
                }
            });

            MessagingCenter.Subscribe<ViewModels.PunchPanelViewModel, string>(this, "INVALID_PUNCH", (sender, arg) =>
            {
                // The argument is "short|long". For example, "Invalid|No such employee" gives the
                // short text "Invalid" and the long text "No such employee"; text after a second
                // pipe is ignored. Without a pipe, the whole argument is the short text and the
                // long text is empty.
                if(arg.Contains("|"))
                {
                    string cShortErrorMsg = arg.Split('|')[0];
                    string cLongErrorMsg = arg.Split('|')[1];

                    _viewModel.RejectPunch(cShortErrorMsg, cLongErrorMsg);
                }
                else
                {
                    //show rejected punch button
                    _viewModel.RejectPunch(arg, "");
                }
            });
        }

        /// <summary>
        /// Waits one second, then focuses the single entry and then the all entry, in that order.
        /// </summary>
        async void InputTxtBoxSingleFocus()
        {
            await Task.Delay(1000);  //some workaround to deal with virtualkeypad hiding the data
            InputTxtBoxSingle.Focus();  //put the keypad focus back in the textbox
            InputTxtBoxAll.Focus();  //put the keypad focus back in the textbox
        }

        /// <summary>
        /// These handlers are registered only on Appearing, so alerts, focus moves and scan
        /// handling happen only while the page is shown.
        /// </summary>
        void SubscribeMessages()
        {
            MessagingCenter.Subscribe<CommonUI.ViewModels.BaseViewModel, string>(this, "ErrorMessage", (sender, arg) =>
            {
                DisplayAlert(AppResources.Error, arg, AppResources.OK);
            });

            MessagingCenter.Subscribe<ViewModels.PunchPanelViewModel, string>(this, "LOCKOUT", (sender, arg) =>
            {
                DisplayAlert(AppResources.Error, arg, AppResources.OK);
            });

            MessagingCenter.Subscribe<ViewModels.PunchPanelViewModel>(this, "ErrorEmptyEmpID", (sender) =>
            {
                DisplayAlert(AppResources.Error, AppResources.PleaseEnterField, AppResources.OK);
                // IsViewAllPanel picks the entry to return to after the empty-field alert.
                if (IsViewAllPanel)
                {
                    InputTxtBoxAll.Focus();
                }
                else
                {
                    InputTxtBoxSingle.Focus();
                }
            });

            MessagingCenter.Subscribe<ViewModels.PunchPanelViewModel>(this, "ErrorEmpID", (sender) =>
            {
                InputTxtBoxSingle.Focus();
                InputTxtBoxAll.Focus();
            });

            // Raises TopHeight to 25 before focusing the amount box; its Unfocused handler lowers
            // it to 10.
            MessagingCenter.Subscribe<ViewModels.PunchPanelViewModel>(this, "FocusDollarHoursTxtbox", (sender) =>
            {
                _viewModel.TopHeight = 25;
                txtBoxDollarHours.Focus(); //move focus to dollar hours 
            });
            MessagingCenter.Subscribe<ViewModels.PunchPanelViewModel>(this, "SCANNINGCAPTURE", (sender) =>
            {
                // Focus is dropped from both the ID entry and the amount box before the scanned
                // value is taken.
                InputTxtBoxSingle.Unfocus();
                txtBoxDollarHours.Unfocus();

                string cData = App.Context.ScanningCapturedData;
                // Removes the last character when the data contains a newline. For example,
                // "1234\n" becomes "1234".
                if (cData.IndexOf('\n') > -1)
                {
                    cData = cData.Substring(0, cData.Length - 1);
                }

                // Repeat scans are debounced. If "1234" is accepted at time t, another "1234" at
                // t+400 ms is ignored, while one at t+1200 ms is accepted. A different value is
                // accepted at once. The time only advances on accepted scans.
                if (cData == PreviousScanningData)
                {
                    if ((DateTime.Now - PreviousScanningTime).TotalMilliseconds < 1000)
                    {
                        return;
                    }
                }

                PreviousScanningData = cData;
                PreviousScanningTime = DateTime.Now;

                _viewModel.TxtText = cData;

                // For amount entry keys the amount is cleared in both the view model and the box,
                // and focus moves to the amount box before the ID is submitted.
                if (_viewModel.FunckeyID == "HOURSINPUT" || _viewModel.FunckeyID == "DOLLARINPUT")
                {
                    txtBoxDollarHours.Focus(); //move focus to dollar hours 

                    _viewModel.DollarHoursText = "";
                    txtBoxDollarHours.Text = "";
                }
                _viewModel.SubmitInputWithID();
            });

            // Shows the view model's second message as the punch message. The border turns red
            // only when the first message equals the Error resource text; otherwise the border is
            // left as it is.
            MessagingCenter.Subscribe<ViewModels.PunchPanelViewModel>(this, "Error", (sender) =>
            {
                _viewModel.PunchMsg = _viewModel.cMessage2;
                if (_viewModel.cMessage1 == AppResources.Error)
                {
                    PunchBorder.BorderColor = Color.Red;
                }
                
            });
        }

        /// <summary>
        /// Removes the subscriptions of both groups. Each Unsubscribe uses the same sender and
        /// argument types as its Subscribe, because MessagingCenter matches subscriptions on those
        /// types as well as the message name.
        /// </summary>
        void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<CommonUI.ViewModels.BaseViewModel, string>(this, "ErrorMessage");
            MessagingCenter.Unsubscribe<ViewModels.PunchPanelViewModel, string>(this, "LOCKOUT");
            MessagingCenter.Unsubscribe<ViewModels.PunchPanelViewModel>(this, "ErrorEmptyEmpID");
            MessagingCenter.Unsubscribe<ViewModels.PunchPanelViewModel>(this, "Error");
            MessagingCenter.Unsubscribe<ViewModels.PunchPanelViewModel>(this, "ErrorEmpID");
            MessagingCenter.Unsubscribe<ViewModels.PunchPanelViewModel>(this, "FocusDollarHoursTxtbox");
            MessagingCenter.Unsubscribe<ViewModels.PunchPanelViewModel>(this, "SCANNINGCAPTURE");

            MessagingCenter.Unsubscribe<ViewModels.PunchPanelViewModel, string>(this, "ChangeBorderColor");
            MessagingCenter.Unsubscribe<ViewModels.PunchPanelViewModel>(this, "UnFocusTxtBox");
            MessagingCenter.Unsubscribe<ViewModels.PunchPanelViewModel, bool>(this, "HideKeyboard");
            MessagingCenter.Unsubscribe<ViewModels.PunchPanelViewModel, string>(this, "INVALID_PUNCH");
        }
    }
}
