/*
 * Hosts the main menu as a master/detail page whose state and logic live in MainMenuViewModel,
 * with the view acting mostly as a relay. The view model drives the page through MessagingCenter
 * messages for alerts, drawer toggling, fades, entry focus and border colour. The page subscribes
 * to these on Appearing and drops them on Disappearing. Entry events flow back the other way as
 * timer restarts and submissions. Drawer state is mirrored into the view model's isMaster and
 * isDetail flags. _processingRequest blocks a second submission from the single input box while
 * one is still awaited.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using PortableResources.Resources;
using CommonUI.ViewModels;
using FenteRio.Data.Models.Base.FunctionKeyModel;

using TalvaFen.ViewModels;
using MainMenuViewModel = TalvaFen.ViewModels.MainMenuViewModel;
using System.Threading.Tasks;
using FenteRio.Data.Models.Base.ProfileModel;

namespace TalvaFen.Views
{
    public partial class MainMenuView : MasterDetailPage
    {
        public MainMenuViewModel _viewModel;

        /// <summary>
        /// The setter raises a property change through the page's OnPropertyChanged, so any XAML
        /// bound to this page property updates.
        /// </summary>
        private bool _showUploadPunchSection = false;
        public bool ShowUploadPunchSection
        {
            get
            {
                return _showUploadPunchSection;
            }
            set
            {
                _showUploadPunchSection = value;
                OnPropertyChanged("ShowUploadPunchSection");
            }
        }

        /// <summary>
        /// Set to true from a non-empty Completed until SubmitInputWithID returns. A Completed
        /// arriving in between is rejected instead of submitted twice.
        /// </summary>
        private bool _processingRequest = false;

        public MainMenuView()
        {
            try
            {
                InitializeComponent();

                // The page's Navigation is handed to the view model so that it can push or pop
                // pages itself.
                _viewModel = new MainMenuViewModel(Navigation);

                BindingContext = _viewModel;

                // Device.OnPlatform takes the iOS, Android and Windows Phone values in that order,
                // so this is true only on Android.
                var isAndroid = Device.OnPlatform(false, true, false);
                IsPresentedChanged += MenuMDView_IsPresentedChanged;

                Appearing += (sender, e) =>
                {
                    _viewModel.IsInMainMenuPage = true;
                    // Device.StartTimer keeps calling CheckFunctionKeyStatus every 200 ms for as
                    // long as it returns true. A new timer is started on each appearance.
                    Device.StartTimer(new TimeSpan(0, 0, 0, 0, 200), _viewModel.CheckFunctionKeyStatus);
                    SubscribeMessages();
                    _viewModel.EnableViewAllButton();
                    _viewModel.EnableClockTimer();
                    _viewModel.IsPageLock = false;
                    if (isAndroid)
                    {
                        App.IsMainMenuPageActive = true;
                    }
                    // If the page was left with View6 showing, coming back switches the view model
                    // to View3.
                    if (_viewModel.View6)
                    {
                        _viewModel.View3 = true;
                        _viewModel.View6 = false;
                    }
                };

                Disappearing += (sender, e) => {
                    // Reverses the Appearing steps: it leaves the page, unsubscribes, disables the
                    // view-all button and clock timer, locks the page and clears the Android flag.
                    _viewModel.IsInMainMenuPage = false;
                    UnsubscribeMessages(); _viewModel.DisableViewAllButton();
                    _viewModel.DisableClockTimer(); _viewModel.IsPageLock = true;
                    if (isAndroid) { App.IsMainMenuPageActive = false; }
                };
                // LoadData is async void, so the constructor goes on without waiting and the view
                // model's data arrives later.
                LoadData();

                // Each function-key list item that scrolls into view calls EnableMenuTimer.
                FunckeyLists.ItemAppearing += FunckeyLists_ItemAppearing;


                // The model check runs in the constructor, so the alert is requested before the
                // page appears and Exit is called with the app's exit timeout.
                if (App.DeviceModel != "CipherLab RS30" && App.DeviceModel != "RS50" && !App.DeviceModel.Contains("RS51"))
                {
                    DisplayAlert(AppResources.DeviceAuthorization, AppResources.UnauthorizedDeviceMessage, AppResources.OK);
                    App.ClockApp.Exit(App.AppExitingTimeout);
                }


                InputTxtBoxSingle.TextChanged += InputTxtBoxSingle_TextChanged;
                InputTxtBoxSingle.Completed += InputTxtBoxSingle_Completed;
                InputTxtBoxSingle.Unfocused += InputTxtBoxSingle_Unfocused;

                txtBoxDollarHours.Unfocused += txtBoxDollarHours_Unfocused;
                txtBoxDollarHours.TextChanged += txtBoxDollarHours_TextChanged;
                txtBoxDollarHours.Completed += txtBoxDollarHours_Completed;
            }
            catch (Exception e)
            {
                // _viewModel is null when InitializeComponent or the view model constructor threw,
                // and the ?. then skips the post. The alert waits for Appearing.
                _viewModel?.PostError(e);

                Appearing += (sender, e2) => {
                    DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
                };
            }
        }

        private void FunckeyLists_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            _viewModel.EnableMenuTimer();
        }

        /// <summary>
        /// Flips isMaster and isDetail instead of reading IsPresented, so the flags track the
        /// drawer as long as they start out matching it. Any open expandable section (tap, tap SN,
        /// language) is collapsed whenever the drawer changes.
        /// </summary>
        private void MenuMDView_IsPresentedChanged(object sender, EventArgs e)
        {
            if (_viewModel.isMaster)
            {
                _viewModel.isMaster = false;
                _viewModel.isDetail = true;
            }
            else
            {
                _viewModel.isMaster = true;
                _viewModel.isDetail = false;
            }

            _viewModel.IsExpandTap = false;
            _viewModel.IsExpandTap_SN = false;
            _viewModel.IsExpandLanguage = false;
        }


        private void SubscribeMessages() {
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "ErrorMessage", (sender, arg) => {
                DisplayAlert(AppResources.Error, arg, AppResources.OK);
            });

            // Toggles the drawer and sets the flags to match the new state. Like
            // IsPresentedChanged, it also collapses the expandable sections.
            MessagingCenter.Subscribe<MainMenuViewModel>(this, "Swipe", (sender) => {
                if (IsPresented)
                {
                    IsPresented = false;
                    _viewModel.isMaster = false;
                    _viewModel.isDetail = true;
                }
                else
                {
                    IsPresented = true;
                    _viewModel.isMaster = true;
                    _viewModel.isDetail = false;
                }
                _viewModel.IsExpandTap = false;
                _viewModel.IsExpandTap_SN = false;
                _viewModel.IsExpandLanguage = false;
            });
            // The same drawer toggle as Swipe, but the expandable sections are left as they are.
            MessagingCenter.Subscribe<MainMenuViewModel>(this, "Hamburger", (sender) => {
                if (IsPresented)
                {
                    IsPresented = false;
                    _viewModel.isMaster = false;
                    _viewModel.isDetail = true;
                }
                else
                {
                    IsPresented = true;
                    _viewModel.isMaster = true;
                    _viewModel.isDetail = false;
                }
            });

            MessagingCenter.Subscribe<MainMenuViewModel, string>(this, "PostOfflinePunchSuccess", (sender, arg) => {
                DisplayAlert(AppResources.Success, arg, AppResources.OK);
            });

            MessagingCenter.Subscribe<MainMenuViewModel>(this, "PostOfflinePunchError", (sender) => {
                DisplayAlert(AppResources.Error, AppResources.PunchesUploadedErrorAlert, AppResources.OK);
            });

            // StartAnimation fades xStatusCount out over 500 ms, and ReStartAnimation below fades
            // it back in over the same time.
            MessagingCenter.Subscribe<MainMenuViewModel>(this, "StartAnimation", (sender) => {
                xStatusCount.FadeTo(0, 500);
            });

            MessagingCenter.Subscribe<MainMenuViewModel>(this, "ReStartAnimation", (sender) => {
                xStatusCount.FadeTo(1, 500);
            });

            MessagingCenter.Subscribe<MainMenuViewModel>(this, "StartScroll", (sender) => {

            });

            MessagingCenter.Subscribe<MainMenuViewModel>(this, "ErrorEmpID", (sender) => {
                DisplayAlert(AppResources.Error, AppResources.msgInvalidemployeeID, AppResources.OK);
            });

            MessagingCenter.Subscribe<MainMenuViewModel>(this, "INVALID_BADGE", (sender) => {
                DisplayAlert(AppResources.Error, AppResources.INVALID_BADGE, AppResources.OK);
            });

            // Waits 500 ms, then enables and focuses the input box and shifts it down by 38. The
            // HideKeyboard message resets that offset to 0.
            MessagingCenter.Subscribe<MainMenuViewModel>(this, "FocusInputTxtBoxSingleTxtbox", async (sender) => {
                await Task.Delay(500);
                InputTxtBoxSingle.IsEnabled = true;
                InputTxtBoxSingle.Focus();
                InputTxtBoxSingle.TranslationY = 38;
            });

            // Re-enables the amount box that txtBoxDollarHours_Completed disabled, then focuses
            // it.
            MessagingCenter.Subscribe<MainMenuViewModel>(this, "FocusDollarHoursTxtbox", (sender) => {
                txtBoxDollarHours.IsEnabled = true;
                txtBoxDollarHours.Focus();
            });

            MessagingCenter.Subscribe<MainMenuViewModel>(this, "Error", (sender) => {
                // PunchMsg always takes cMessage2, but the border turns red only when cMessage1
                // equals the localized Error title. Otherwise the border keeps its current colour.
                _viewModel.PunchMsg = _viewModel.cMessage2;

                if (_viewModel.cMessage1 == AppResources.Error)
                {
                    PunchBorder.BorderColor = Color.Red;
                }
            });

            // Example: "Accept" gives green and "Reject" gives red, while any other string,
            // including an empty one, gives gray.
            MessagingCenter.Subscribe<MainMenuViewModel, string>(this, "ChangeBorderColor", (sender, arg) => {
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

            MessagingCenter.Subscribe<MainMenuViewModel, bool>(this, "HideKeyboard", (sender, arg) => {
                // The bool argument becomes the box's IsEnabled. Any exception is posted through
                // the view model rather than escaping the message handler.
                try
                {
                    InputTxtBoxSingle.TranslationY = 0;
                    InputTxtBoxSingle.IsEnabled = arg;
                }
                catch (Exception e)
                {
                    _viewModel.PostError(e);
                }
            });

            MessagingCenter.Subscribe<MainMenuViewModel>(this, "UnFocusTxtBox", (sender) => {
                InputTxtBoxSingle.Unfocus();
                txtBoxDollarHours.Unfocus();
            });
        }

        /// <summary>
        /// MessagingCenter matches unsubscriptions by message name plus sender and argument types,
        /// so each call must repeat the generic types used when subscribing.
        /// </summary>
        private void UnsubscribeMessages() {
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "ErrorMessage");
            MessagingCenter.Unsubscribe<MainMenuViewModel>(this, "Swipe");
            MessagingCenter.Unsubscribe<MainMenuViewModel>(this, "Hamburger");
            MessagingCenter.Unsubscribe<MainMenuViewModel, string>(this, "PostOfflinePunchSuccess");
            MessagingCenter.Unsubscribe<MainMenuViewModel>(this, "PostOfflinePunchError");
            MessagingCenter.Unsubscribe<MainMenuViewModel>(this, "StartAnimation");
            MessagingCenter.Unsubscribe<MainMenuViewModel>(this, "ReStartAnimation");
            MessagingCenter.Unsubscribe<MainMenuViewModel>(this, "StartScroll");
            MessagingCenter.Unsubscribe<MainMenuViewModel>(this, "UnFocusTxtBox");
            MessagingCenter.Unsubscribe<MainMenuViewModel>(this, "focusTxtBox");
            MessagingCenter.Unsubscribe<MainMenuViewModel>(this, "ErrorEmpID");
            MessagingCenter.Unsubscribe<MainMenuViewModel>(this, "INVALID_BADGE");
            MessagingCenter.Unsubscribe<MainMenuViewModel>(this, "FocusInputTxtBoxSingleTxtbox");
            MessagingCenter.Unsubscribe<MainMenuViewModel>(this, "FocusDollarHoursTxtbox");
            MessagingCenter.Unsubscribe<MainMenuViewModel>(this, "Error");
            MessagingCenter.Unsubscribe<MainMenuViewModel, string>(this, "ChangeBorderColor");
            MessagingCenter.Unsubscribe<MainMenuViewModel, bool>(this, "HideKeyboard");
        }

        private async void LoadData()
        {
            await _viewModel.LoadData();
        }
        private void GoToSettings()
        {
            Navigation.PushAsync(new SettingsView());
        }
        private void GoToLogOut()
        {
            Navigation.PushAsync(new LogoutView());
        }

        /// <summary>
        /// Only toggles IsPresented. The IsPresentedChanged handler then updates the view-model
        /// flags and collapses the sections.
        /// </summary>
        public void GoToSwipe()
        {
            if (IsPresented)
            {
                IsPresented = false;
            }
            else
            {
                IsPresented = true;
            }
        }
        private void LogOut(object sender, EventArgs args)
        {
            App.Logout();
        }

        private void InputTxtBoxSingle_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Each keystroke calls EnableDisplayTimer with the clock profile's key-press timeout.
            _viewModel.EnableDisplayTimer(App.Context.ClockProfile.iKeyPressTimeout);
        }

        /// <summary>
        /// Rejects the input while a submission is pending or when the text is empty. Otherwise it
        /// sets the guard, marks the second input page for function-key codes 55 and 56, awaits
        /// SubmitInputWithID and clears the guard. Example: with key code 56 selected and the text
        /// 123, SecondInputPage becomes true before submitting. FunctionKeySelected must hold a
        /// FunctionKey, or the casts throw.
        /// </summary>
        private async void InputTxtBoxSingle_Completed(object sender, EventArgs e)
        {
            CommonUI.Controls.NOVAEntry txtbox = (CommonUI.Controls.NOVAEntry)sender;
            if (_processingRequest)
            {
                _viewModel.RejectPunch(AppResources.PleaseEnterField, "");
                return;
            }
            if (!String.IsNullOrEmpty(txtbox?.Text))
            {
                _processingRequest = true;
                if (_viewModel.FunctionKeySelected != null)
                {
                    if (((FunctionKey)_viewModel.FunctionKeySelected).nCode == 55)
                    {
                        _viewModel.SecondInputPage = true;
                    }

                    if (((FunctionKey)_viewModel.FunctionKeySelected).nCode == 56)
                    {
                        _viewModel.SecondInputPage = true;
                    }
                }
                await _viewModel.SubmitInputWithID();
                _processingRequest = false;
            }
            else
            {
                _viewModel.RejectPunch(AppResources.PleaseEnterField, "");
            }
        }

        private async void InputTxtBoxSingle_Unfocused(object sender, FocusEventArgs e)
        {
            // Returns to View3 and stops the display timer only when View6 is showing and the
            // second input page is not active. The page lock is cleared in every case.
            if (_viewModel.View6 && !_viewModel.SecondInputPage)
            {
                _viewModel.View3 = true;
                _viewModel.View6 = false;
                _viewModel.DisableDisplayTimer();
            }

            _viewModel.IsPageLock = false;
        }

        private async void txtBoxDollarHours_Unfocused(object sender, FocusEventArgs e)
        {

        }

        private void txtBoxDollarHours_TextChanged(object sender, TextChangedEventArgs e)
        {
            _viewModel.EnableDisplayTimer(App.Context.ClockProfile.iKeyPressTimeout);
        }

        /// <summary>
        /// Unfocusing and disabling the box before StartAmountInput blocks further edits until a
        /// FocusDollarHoursTxtbox message enables it again.
        /// </summary>
        private async void txtBoxDollarHours_Completed(object sender, EventArgs e)
        {
            txtBoxDollarHours.Unfocus();
            txtBoxDollarHours.IsEnabled = false;
            _viewModel.StartAmountInput();
        }
    }
}
