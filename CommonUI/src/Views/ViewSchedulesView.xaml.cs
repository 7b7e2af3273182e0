/*
 * Code-behind for a schedules page: it builds a ViewSchedulesViewModel, binds it, loads its data,
 * then reacts to page lifecycle events and MessagingCenter messages. The parameterless constructor
 * may add an export toolbar item for employees. The EmpSeq constructor, when App.IsClock is set,
 * drives the view model's timer from scrolling, date-picker focus and page visibility. Message
 * handlers are registered on each Appearing and removed on each Disappearing, so they are live
 * only while the page is shown. Export goes from the toolbar or a view-model message, through a
 * confirmation alert, into ExportSchedule.
 */
using FenteRio.Data;
using PortableResources.Resources;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CommonUI.ViewModels;
using CommonUI.Controls;

namespace CommonUI.Views
{
    public partial class ViewSchedulesView : ContentPage
    {
        private ViewSchedulesViewModel _viewModel;
        /// <summary>
        /// Set true at the end of each Appearing handler and false on Disappearing, so it tells
        /// whether the page is currently on screen.
        /// </summary>
        public bool PageShownUp = false;

        public ViewSchedulesView ()
		{
			try
			{
				// If anything from here on throws, the catch block runs instead; _viewModel may
				// still be null there, which is why it uses a null-conditional call.
				InitializeComponent ();
				_viewModel = new ViewSchedulesViewModel(Navigation);
                if (_viewModel.isIOS)
                {
                    NavigationPage.SetHasNavigationBar(this, false);
                }
                NavigationPage.SetBackButtonTitle(this, AppResources.Back);
                BindingContext = _viewModel;
				// Data is loaded once at construction; later reloads come only from the
				// RefreshData message while the page is shown.
				_viewModel.LoadData();
                if (_viewModel.IsEmployee)
                {
                    // ShowExport is async void and not awaited, so the constructor returns before
                    // the toolbar item is added.
                    ShowExport();
                }

                this.Appearing += (sender, e) =>
                {
                    if(_viewModel.IsEmployee)
                    {
                        // This pad is set only for employees and is reset to 0 on every
                        // Disappearing, so another page does not inherit it.
                        App.Context.TitleBarPadRight = -80;
                        // The back button is hidden only when the page title is exactly "Time";
                        // any other title shows it.
                        _viewModel.ShowBackButton = (this.Title == "Time") ? false : true;
                    }
                    else
                    {
                        _viewModel.ShowBackButton = true;
                    }

                    _viewModel.MenuTitle = this.Title;

                    _viewModel.LoadTitle(this.Title);
                    // App.EntryFromMenu is a one-shot flag: when set, the app-level title load is
                    // skipped and the flag is cleared, so only the next appearance without it
                    // calls App.LoadTitle.
                    if (!App.EntryFromMenu)
                    {
                        App.LoadTitle(this.Title);
                    }
                    else
                    {
                        App.EntryFromMenu = false;
                    }
                    // Subscribing on every appearance stays balanced only because Disappearing
                    // unsubscribes the same keys.
                    SubscribeMessages();
                    PageShownUp = true;
                };

                this.Disappearing += (sender, e) =>
                {
                    App.Context.TitleBarPadRight = 0;
                    UnsubscribeMessages();
                    PageShownUp = false;
                };
			}
			catch (Exception ex)
			{
				_viewModel?.PostError(ex);
				// The alert is deferred until the page appears rather than shown from inside the
				// constructor.
				this.Appearing += (sender, e) =>
				{
					DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK); 
				};
			}
		}

		public async void ExportScheduleConfirm()
        {
            // The confirmation appears only when the end date is on or after the start date,
            // comparing dates without times; otherwise the call does nothing and shows no message.
            if(_viewModel.EndDate.Date >= _viewModel.StartDate.Date)
            {
                string ConfirmMessage = AppResources.ScheduleExportConfirm;
                // The count is inserted into the resource format string, e.g. a count of 12 fills
                // its placeholder with "12".
                ConfirmMessage = string.Format(AppResources.Culture, ConfirmMessage, _viewModel.ScheduleCount.ToString());
                // ExportSchedule runs only when the user picks Yes.
                if(await DisplayAlert(AppResources.Confirm, ConfirmMessage, AppResources.Yes, AppResources.No))
                {
                    _viewModel.ExportSchedule();
                }
            }
        }

        public ViewSchedulesView(int EmpSeq)
        {
            try
            {
                InitializeComponent();
                _viewModel = new ViewSchedulesViewModel(Navigation, EmpSeq);

                if (_viewModel.isIOS)
                {
                    NavigationPage.SetHasNavigationBar(this, false);
                }
                NavigationPage.SetBackButtonTitle(this, AppResources.Back);
                BindingContext = _viewModel;
                _viewModel.LoadData();

                // In clock mode, scrolling and each focus or unfocus of either date picker
                // re-enable the view model timer.
                if (App.IsClock)
                {
                    SchedulesByEmpListview.Scrolled += SchedulesByEmpListview_Scrolled;
                    DatePicker_SDate.Focused += new EventHandler<FocusEventArgs>(DatePicker_Date_Focus);
                    DatePicker_EDate.Focused += new EventHandler<FocusEventArgs>(DatePicker_Date_Focus);
                    DatePicker_SDate.Unfocused += new EventHandler<FocusEventArgs>(DatePicker_Date_Focus);
                    DatePicker_EDate.Unfocused += new EventHandler<FocusEventArgs>(DatePicker_Date_Focus);
                }

                this.Appearing += (sender, e) =>
                {
                    _viewModel.MenuTitle = this.Title;
                    if (App.IsClock)
                    {
                        // Enabled on each appearance and disabled on each Disappearing, so the
                        // timer runs only while this page is visible.
                        _viewModel.EnableTimer();
                    }
                    _viewModel.LoadTitle(this.Title);
                    if (!App.EntryFromMenu)
                    {
                        App.LoadTitle(this.Title);
                    }
                    else
                    {
                        App.EntryFromMenu = false;
                    }
                    SubscribeMessages();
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
            }
            catch (Exception ex)
            {
                _viewModel?.PostError(ex);
                this.Appearing += (sender, e) =>
                {
                    DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
                };
            }
        }

        void SchedulesByEmpListview_Scrolled(object sender, ScrolledEventArgs e)
        {
            _viewModel.EnableTimer();
        }

        /// <summary>
        /// Shared by both pickers for Focused and Unfocused alike, so any focus change re-enables
        /// the timer.
        /// </summary>
        void DatePicker_Date_Focus(object sender, FocusEventArgs e)
        {
            _viewModel.EnableTimer();
        }

        private void SubscribeMessages()
        {
            MessagingCenter.Subscribe<ViewSchedulesViewModel, string>(this, "ErrorMessage", (sender, arg) => {
                DisplayAlert(AppResources.Error, arg, AppResources.OK);
            });

            MessagingCenter.Subscribe<ViewSchedulesViewModel>(this, "ExportScheduleDone", (sender) => {
                string message = AppResources.ScheduleExportFinish;

                // A setting of 0 fills the placeholder with the Off text and gets no unit suffix.
                if (App.Context.Settings.nExportScheduleReminder == 0)
                {
                    message = string.Format(AppResources.Culture, message, AppResources.Off);
                }
                else
                {
                    // Settings 1 to 9 map to minute amounts and 10 to 14 to hour amounts, as the
                    // trailing comments show; the unit word is appended after the switch.
                    switch (App.Context.Settings.nExportScheduleReminder)
                    {
                        case 1:
                            message = string.Format(AppResources.Culture, message, "0 "); break; //0m
                        case 2:
                            message = string.Format(AppResources.Culture, message, "1 "); break; //1m
                        case 3:
                            message = string.Format(AppResources.Culture, message, "5 "); break; //5m
                        case 4:
                            message = string.Format(AppResources.Culture, message, "10 "); break; //10m
                        case 5:
                            message = string.Format(AppResources.Culture, message, "15 "); break; //15m
                        case 6:
                            message = string.Format(AppResources.Culture, message, "20 "); break; //20m
                        case 7:
                            message = string.Format(AppResources.Culture, message, "25 "); break; //25m
                        case 8:
                            message = string.Format(AppResources.Culture, message, "30 "); break; //30m
                        case 9:
                            message = string.Format(AppResources.Culture, message, "45 "); break; //45m
                        case 10:
                            message = string.Format(AppResources.Culture, message, "1 "); break; //1h
                        case 11:
                            message = string.Format(AppResources.Culture, message, "2 "); break; //2h
                        case 12:
                            message = string.Format(AppResources.Culture, message, "3 "); break; //3h
                        case 13:
                            message = string.Format(AppResources.Culture, message, "12 "); break; //12h
                        case 14:
                            message = string.Format(AppResources.Culture, message, "24 "); break; //24h
                    }
                    // Setting 2 means 1 minute, so it takes the singular word; for example,
                    // setting 9 formats "45 " and then appends the plural minutes text.
                    if (App.Context.Settings.nExportScheduleReminder == 2)
                    {
                        message += AppResources.minute;
                    }
                    else if (App.Context.Settings.nExportScheduleReminder == 1 || App.Context.Settings.nExportScheduleReminder < 10)
                    {
                        message += AppResources.minutes;
                    }
                    else if (App.Context.Settings.nExportScheduleReminder == 10)
                    {
                        message += AppResources.hour;
                    }
                    else
                    {
                        message += AppResources.hours;
                    }
                }
                DisplayAlert(AppResources.Success, message, AppResources.OK);
            });

            MessagingCenter.Subscribe<ViewSchedulesViewModel>(this, "CloseActiveControls", (sender) => {
                // Both pickers are null-checked before unfocusing them.
                if (DatePicker_SDate != null)
                {
                    DatePicker_SDate.Unfocus();
                }

                if (DatePicker_EDate != null)
                {
                    DatePicker_EDate.Unfocus();
                }
            });

            MessagingCenter.Subscribe<ViewSchedulesViewModel>(this, "Hamburger", async (sender) => {
                // The Hamburger message pops this page off the navigation stack.
                await Navigation.PopAsync();
            });

            MessagingCenter.Subscribe<ViewSchedulesViewModel>(this, "ExportScheduleConfirm", (sender) => {
                ExportScheduleConfirm();
            });

			// Here Application.Current, not this page, is the subscriber, and the matching
			// Unsubscribe must pass the same subscriber and sender type to remove it.
			MessagingCenter.Subscribe<Application>(Application.Current, "RefreshData", (sender) => {
                _viewModel.LoadData();
            });

            // The offline punch messages are typed on BaseViewModel senders, so they match only
            // messages sent with that sender type, not the page's own view model type.
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "PostOfflinePunchSuccess", (sender, arg) => {
                DisplayAlert(AppResources.Success, arg, AppResources.OK);
            });

            MessagingCenter.Subscribe<BaseViewModel>(this, "PostOfflinePunchError", (sender) => {
                DisplayAlert(AppResources.Error, AppResources.PunchesUploadedErrorAlert, AppResources.OK);
            });
        }

		/// <summary>
		/// Each call must repeat the generic arguments, subscriber and message name used in
		/// SubscribeMessages; a mismatch leaves that handler registered.
		/// </summary>
		private void UnsubscribeMessages()
		{
			MessagingCenter.Unsubscribe<ViewSchedulesViewModel, string>(this, "ErrorMessage");
			MessagingCenter.Unsubscribe<ViewSchedulesViewModel>(this, "ExportScheduleDone");
			MessagingCenter.Unsubscribe<ViewSchedulesViewModel>(this, "ExportScheduleConfirm");
            MessagingCenter.Unsubscribe<ViewSchedulesViewModel>(this, "Hamburger");
            MessagingCenter.Unsubscribe<ViewSchedulesViewModel>(this, "CloseActiveControls");
            MessagingCenter.Unsubscribe<Application>(Application.Current, "RefreshData");
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "PostOfflinePunchSuccess");
            MessagingCenter.Unsubscribe<BaseViewModel>(this, "PostOfflinePunchError");
        }

        public async Task CloseCurrentScreen()
        {
            try
            {
                // Exceptions from closing are passed to PostError instead of propagating to the
                // caller.
                await _viewModel.CloseCurrentScreen();
            }
            catch (global::System.Exception ex)
            {
                _viewModel.PostError(ex);
            }
        }

        private async void ShowExport()
        {
            // The item is added only after a half-second wait.
            await Task.Delay(500);
            // The icon folder depends on the platform: none on iOS, "Drawable/" on Android and
            // "Assets/" elsewhere.
            var path = Device.RuntimePlatform == Device.iOS ? "" : Device.RuntimePlatform == Device.Android ? "Drawable/" : "Assets/";
            ToolbarItems.Add(new ToolbarItem()
            {
                Icon = path + "ExportToCalendar.png",
                Command = new Command(() => ExportScheduleConfirm()),
            });
        }
	}
}
