/*
 * Shows one time-off request and runs a supervisor's status change through a confirmation round
 * trip with its view model. Init builds the view model for the request sequence and binds it. The
 * view model then either reads the request itself (LoadData) or takes one already in memory
 * (LoadFMLAData). While the page is shown, the view model posts ConfirmApprove, ConfirmDecline or
 * ConfirmPending with a count, and the page asks the user. A Yes calls SaveClickedConfirm, and the
 * view model answers with UpdateSuccess, UpdateReturnError or UpdateError.
 */
using System;
using CommonUI.ViewModels;
using FenteRio.Data.Models.TimeOffRequestModel;
using PortableResources.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    /// <summary>
    /// One time-off request: the employee sees it, a supervisor sets its status (approve, decline, back to
    /// pending) with a comment.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManageTimeOffRequestDetailsView : ContentPage
    {
        /// <summary>
        /// Stays null when InitializeComponent throws inside Init, which is why the constructors
        /// reach it through ?..
        /// </summary>
        ManageTimeOffRequestDetailsViewModel _viewModel;
        /// <summary>
        /// Public flag, true from Appearing until Disappearing.
        /// </summary>
        public bool PageShownUp;

        /// <summary>
        /// A request read from the server by its sequence.
        /// </summary>
        public ManageTimeOffRequestDetailsView(int pScheduleSeq)
        {
            Init(pScheduleSeq);
            _viewModel?.LoadData();
        }

        /// <summary>
        /// A leave (FMLA) request the list already holds: shown as it is, without reading it again.
        /// </summary>
        public ManageTimeOffRequestDetailsView(TimeOffRequest pTimeOffRequest)
        {
            // A null request still builds the page, using sequence 0, but loads nothing into it.
            Init(pTimeOffRequest?.iScheduleSeq ?? 0);
            if (pTimeOffRequest != null)
            {
                _viewModel?.LoadFMLAData(pTimeOffRequest);
            }
        }

        void Init(int pScheduleSeq)
        {
            try
            {
                InitializeComponent();
                _viewModel = new ManageTimeOffRequestDetailsViewModel(Navigation, pScheduleSeq);
                // On iOS the Forms navigation bar is hidden.
                if (_viewModel.isIOS)
                {
                    NavigationPage.SetHasNavigationBar(this, false);
                }
                NavigationPage.SetBackButtonTitle(this, AppResources.Back);
                Title = AppResources.TimeOffRequest;
                BindingContext = _viewModel;

                // Messages are subscribed on every Appearing and dropped on every Disappearing, so
                // the handlers below fire only while this page is on screen.
                Appearing += (sender, e) =>
                {
                    _viewModel.MenuTitle = Title;
                    App.LoadTitle(Title);
                    SubscribeMessages();
                    PageShownUp = true;
                };

                Disappearing += (sender, e) =>
                {
                    UnsubscribeMessages();
                    PageShownUp = false;
                };
            }
            catch (Exception ex)
            {
                // The view model may still be null here if InitializeComponent threw; the generic
                // alert is deferred to Appearing, when the page is on screen.
                _viewModel?.PostError(ex);
                Appearing += (sender, e) =>
                {
                    DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
                };
            }
        }

        /// <summary>
        /// Asks before the status is saved; the number is how many requests change.
        /// </summary>
        async void Confirm(string pTitle, string pAction, int pCount)
        {
            // With pCount 3 the text is the given action text, then " 3 ", then the TimeOffRequest
            // resource; a No answer leaves the request unchanged and saves nothing.
            if (await DisplayAlert(pTitle, pAction + " " + pCount + " " + AppResources.TimeOffRequest, AppResources.Yes, AppResources.No))
            {
                _viewModel.SaveClickedConfirm();
            }
        }

        void SubscribeMessages()
        {
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "ErrorMessage", (sender, arg) =>
            {
                DisplayAlert(AppResources.Error, arg, AppResources.OK);
            });
            // All three status changes share Confirm; only the title and action text differ, and
            // the count comes from the view model.
            MessagingCenter.Subscribe<ManageTimeOffRequestDetailsViewModel, int>(this, "ConfirmApprove", (sender, count) =>
            {
                Confirm(AppResources.ConfirmApprove, AppResources.Approve, count);
            });
            MessagingCenter.Subscribe<ManageTimeOffRequestDetailsViewModel, int>(this, "ConfirmDecline", (sender, count) =>
            {
                Confirm(AppResources.ConfirmDecline, AppResources.Decline, count);
            });
            MessagingCenter.Subscribe<ManageTimeOffRequestDetailsViewModel, int>(this, "ConfirmPending", (sender, count) =>
            {
                Confirm(AppResources.Confirm, AppResources.SetBackToPending, count);
            });
            MessagingCenter.Subscribe<ManageTimeOffRequestDetailsViewModel>(this, "UpdateSuccess", (sender) =>
            {
                // The view model has already closed this page: the app's page shows the alert.
                Page page = Application.Current?.MainPage ?? this;
                page.DisplayAlert(AppResources.Success, AppResources.msgManagePTO7, AppResources.OK);
            });
            MessagingCenter.Subscribe<ManageTimeOffRequestDetailsViewModel>(this, "UpdateReturnError", (sender) =>
            {
                // The text is the view model's ReturnErrorStr, read at the moment the message
                // arrives.
                DisplayAlert(AppResources.Error, _viewModel.ReturnErrorStr, AppResources.OK);
            });
            MessagingCenter.Subscribe<ManageTimeOffRequestDetailsViewModel>(this, "UpdateError", (sender) =>
            {
                DisplayAlert(AppResources.Error, AppResources.ApprovalFailed, AppResources.OK);
            });
            MessagingCenter.Subscribe<ManageTimeOffRequestDetailsViewModel>(this, "Hamburger", async (sender) =>
            {
                // Here Hamburger pops this page without first checking the stack depth.
                await Navigation.PopAsync();
            });
        }

        void UnsubscribeMessages()
        {
            // Each Unsubscribe repeats the type arguments and message name of its Subscribe; a
            // mismatch would leave that handler registered.
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "ErrorMessage");
            MessagingCenter.Unsubscribe<ManageTimeOffRequestDetailsViewModel, int>(this, "ConfirmApprove");
            MessagingCenter.Unsubscribe<ManageTimeOffRequestDetailsViewModel, int>(this, "ConfirmDecline");
            MessagingCenter.Unsubscribe<ManageTimeOffRequestDetailsViewModel, int>(this, "ConfirmPending");
            MessagingCenter.Unsubscribe<ManageTimeOffRequestDetailsViewModel>(this, "UpdateSuccess");
            MessagingCenter.Unsubscribe<ManageTimeOffRequestDetailsViewModel>(this, "UpdateReturnError");
            MessagingCenter.Unsubscribe<ManageTimeOffRequestDetailsViewModel>(this, "UpdateError");
            MessagingCenter.Unsubscribe<ManageTimeOffRequestDetailsViewModel>(this, "Hamburger");
        }
    }
}
