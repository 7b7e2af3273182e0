/*
 * Code-behind for a time-off request page. It builds its view model, binds to it, and on each
 * appearance sets both date label sets to today, loads data when an employee profile exists, and
 * subscribes to the view model's save and validation messages, turning them into alerts.
 * Disappearing removes those subscriptions, so alerts only show while the page is on screen. The
 * date picker handlers keep the end date no earlier than the start date and refresh each date's
 * three labels. The comment editor fakes placeholder text by swapping a fixed string in and out.
 */
using CommonUI.ViewModels;
using System;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using FenteRio.Data.Enumerations;
using CommonUI.Controls;
using PortableResources.Resources;

namespace CommonUI.Views
{ 
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RequestHRTimeOffView : ContentPage
    {
        private RequestHRTimeOffViewModel _viewModel;

        /// <summary>
        /// Set to true only after the Appearing handler finishes, including the awaited data load,
        /// and reset on Disappearing.
        /// </summary>
        public bool PageShownUp = false;

        public RequestHRTimeOffView()
        {
            InitializeComponent();

            _viewModel = new RequestHRTimeOffViewModel(Navigation);

            if (_viewModel.GetDeviceOSType() == DeviceOSType.iOS)
            {
                //disable the xamarin nav bar on IOS
                NavigationPage.SetHasNavigationBar(this, false);
            }

            this.Title = AppResources.RequestLeave;
            this.BindingContext = _viewModel;

            this.Appearing += async (sender, e) =>
            {
                // The view model's title is refreshed on every appearance, not just once in the
                // constructor.
                _viewModel.MenuTitle = this.Title;

                if (App.Context.Profile.Employee != null)
                {
                    var today = System.DateTime.Today;
                    // Each date is split across three labels: "yyyy" gives the four-digit year,
                    // "ddd," the short weekday name plus a comma, and "MMM d" the short month name
                    // and the day without a leading zero.
                    StartYearLabel.Text = today.ToString("yyyy");
                    StartDayOfWeekLabel.Text = today.ToString("ddd,");
                    StartDateLabel.Text = today.ToString("MMM d");
                    EndYearLabel.Text = today.ToString("yyyy");
                    EndDayOfWeekLabel.Text = today.ToString("ddd,");
                    EndDateLabel.Text = today.ToString("MMM d");
                    await _viewModel.LoadData();
                }

                // EntryFromMenu acts as a one-shot flag: when set, the title load is skipped and
                // the flag is cleared for the next entry.
                if (!App.EntryFromMenu)
                    App.LoadTitle(this.Title);
                else
                    App.EntryFromMenu = false;

                // Subscribing here and unsubscribing on Disappearing keeps a single handler per
                // message key across repeated visits.
                SubscribeMessages();

                PageShownUp = true;
            };

            this.Disappearing += (sender, e) =>
            {
                UnsubscribeMessages();

                PageShownUp = false;
            };
        }

        private void SubscribeMessages()
        {
            MessagingCenter.Subscribe<RequestHRTimeOffViewModel>(this, "SaveSuccess", (sender) =>
            {
                DisplayAlert(AppResources.Success, AppResources.SaveMsg, AppResources.OK);
            }, null);

            MessagingCenter.Subscribe<RequestHRTimeOffViewModel>(this, "SaveError", (sender) =>
            {
                DisplayAlert(AppResources.Error, AppResources.SavedErrorAlert, AppResources.OK);
            }, null);

            MessagingCenter.Subscribe<RequestHRTimeOffViewModel>(this, "RequiredError", (sender) =>
            {
                DisplayAlert(AppResources.Error, AppResources.RequiredTimeOffMsg, AppResources.OK);
            }, null);
        }

        private void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<RequestHRTimeOffViewModel>(this, "SaveSuccess");
            MessagingCenter.Unsubscribe<RequestHRTimeOffViewModel>(this, "SaveError");
            MessagingCenter.Unsubscribe<RequestHRTimeOffViewModel>(this, "RequiredError");
        }

        private void Start_DateSelected(object sender, DateChangedEventArgs args)
        {
            // If the new start passes the current end, the end moves up with it; for example, an
            // end on the 10th and a new start on the 12th both become the 12th.
            if (_viewModel.SelectedEndDate != null && args.NewDate > _viewModel.SelectedEndDate)
                _viewModel.SelectedEndDate = args.NewDate;

            // The labels are read from the view model's start date, falling back to today when it
            // is null.
            var date = _viewModel.SelectedStartDate != null ? (DateTime)_viewModel.SelectedStartDate : DateTime.Today;
            StartYearLabel.Text = date.ToString("yyyy");
            StartDayOfWeekLabel.Text = date.ToString("ddd,");
            StartDateLabel.Text = date.ToString("MMM d");
        }

        private void End_DateSelected(object sender, DateChangedEventArgs args)
        {
            // An end date before the start is rejected by restoring the picker's previous value.
            if (_viewModel.SelectedStartDate != null && args.NewDate < _viewModel.SelectedStartDate)
                _viewModel.SelectedEndDate = args.OldDate;

            var date = _viewModel.SelectedEndDate != null ? (DateTime)_viewModel.SelectedEndDate : DateTime.Today;
            EndYearLabel.Text = date.ToString("yyyy");
            EndDayOfWeekLabel.Text = date.ToString("ddd,");
            EndDateLabel.Text = date.ToString("MMM d");
        }
        private void Comments_Focused(object sender, FocusEventArgs args)
        {
            NOVAEditor entry = (NOVAEditor)sender;
            // The placeholder string is cleared and the text turned black only if the editor still
            // holds it.
            if (entry.Text != null && entry.Text.Equals("Comments (optional)"))
            {
                entry.Text = "";
                entry.TextColor = Color.Black;
            }
        }
        private void Comments_Unfocused(object sender, FocusEventArgs args)
        {
            NOVAEditor entry = (NOVAEditor)sender;
            // Only an empty string brings the gray placeholder back; null text is left as it is.
            if (entry.Text != null && entry.Text.Equals(""))
            {
                entry.Text = "Comments (optional)";
                entry.TextColor = Color.Gray;
            }
        }

        private void StartDateFrame_Tapped(object sender, EventArgs e)
        {
            // Tapping the frame focuses the picker, which opens its date selector.
            StartDatePicker.Focus();
        }

        private void EndDateFrame_Tapped(object sender, EventArgs e)
        {
            EndDatePicker.Focus();
        }
    }
}
