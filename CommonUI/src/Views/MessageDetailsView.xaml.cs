/*
 * Shows the details of one message and lets the user approve or decline a schedule request through
 * a MessageDetailsViewModel. The constructor builds the view model from the page's Navigation and
 * the message, binds it, colors the status label by request status, and checks the request unless
 * ShowMyMessages is true. While the page is shown, it listens on MessagingCenter for prompts from
 * the view model. It displays confirmation and result dialogs and passes a confirmed choice back
 * to UpdateTimeOffRequestStatus.
 */
using CommonUI.Controls;
using CommonUI.ViewModels;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.MessageModel;
using PortableResources.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    public partial class MessageDetailsView : ContentPage
    {
        private readonly MessageDetailsViewModel _viewModel;

        public MessageDetailsView(Message pMessage, bool ShowMyMessages)
        {
            InitializeComponent();
            _viewModel = new MessageDetailsViewModel(Navigation, pMessage);
            BindingContext = _viewModel;

            // The navigation bar is hidden only when the view model reports iOS.
            if (_viewModel.isIOS)
            {
                NavigationPage.SetHasNavigationBar(this, false);
            }

            NavigationPage.SetBackButtonTitle(this, AppResources.Back);
            // Approved shows blue text, Declined shows red, and any other status value shows white
            // text on the white background set below.
            if (_viewModel.ScheduleRequestStatus == (int)ScheduleRequestStatus.Approved)
            {
                StatusText.TextColor = Color.Blue;
            }
            else if (_viewModel.ScheduleRequestStatus == (int)ScheduleRequestStatus.Declined)
            {
                StatusText.TextColor = Color.Red;
            }
            else
            {
                StatusText.TextColor = Color.White;
            }
            StatusText.BackgroundColor = Color.White;
            // CheckScheduleRequest runs only when the page is not showing the user's own messages.
            if (!ShowMyMessages)
            {
                _viewModel.CheckScheduleRequest();
            }

            // On each appearance the page clears the right toolbar text, copies its Title to the
            // view model and the app header, and subscribes again.
            Appearing += (sender, e) =>
            {
                App.Context.ToolbarRightItemText = "";
                _viewModel.MenuTitle = Title;
                App.LoadTitle(Title);
                SubscribeMessages();
            };

            Disappearing += (sender, e) =>
            {
                UnsubscribeMessages();
            };

        }

        /// <summary>
        /// The ErrorMessage handler accepts a string argument from any BaseViewModel sender; the
        /// other handlers react only to MessageDetailsViewModel senders. Each handler acts on this
        /// page's own _viewModel, not on the sender.
        /// </summary>
        private void SubscribeMessages()
        {
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "ErrorMessage", (sender, arg) =>
            {
                DisplayAlert(AppResources.Error, arg, AppResources.OK);
            });
            MessagingCenter.Subscribe<MessageDetailsViewModel>(this, "ConfirmApprove", async (sender) =>
            {
                // The prompt text joins the parts, giving for example Approve + " 1 " +
                // TimeOffRequest. The status is updated only when the user answers Yes.
                bool answer =
                    await
                        DisplayAlert(AppResources.ConfirmApprove,
                            AppResources.Approve + " 1 " + AppResources.TimeOffRequest, AppResources.Yes, AppResources.No);
                if (answer)
                {
                    _viewModel.UpdateTimeOffRequestStatus(ScheduleRequestStatus.Approved);
                }
            });
            MessagingCenter.Subscribe<MessageDetailsViewModel>(this, "ConfirmDecline", async (sender) =>
            {
                bool answer =
                    await
                        DisplayAlert(AppResources.ConfirmDecline,
                            AppResources.Decline + " 1 " + AppResources.TimeOffRequest, AppResources.Yes, AppResources.No);
                if (answer)
                {
                    _viewModel.UpdateTimeOffRequestStatus(ScheduleRequestStatus.Declined);
                }
            });
            MessagingCenter.Subscribe<MessageDetailsViewModel>(this, "UpdateError", (sender) =>
            {
                DisplayAlert(AppResources.Error, AppResources.ApprovalFailed, AppResources.OK);
            });
            MessagingCenter.Subscribe<MessageDetailsViewModel>(this, "UpdateSuccess", (sender) =>
            {
                DisplayAlert(AppResources.Success, AppResources.msgManagePTO7, AppResources.OK);
            });
            // A Hamburger message pops this page off the navigation stack.
            MessagingCenter.Subscribe<MessageDetailsViewModel>(this, "Hamburger", async (sender) =>
            {
                await Navigation.PopAsync();
            });
        }
        /// <summary>
        /// Each call must match its Subscribe in type arguments and message name. A mismatch would
        /// leave that handler registered after the page disappears.
        /// </summary>
        private void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "ErrorMessage");
            MessagingCenter.Unsubscribe<MessageDetailsViewModel>(this, "ConfirmApprove");
            MessagingCenter.Unsubscribe<MessageDetailsViewModel>(this, "ConfirmDecline");
            MessagingCenter.Unsubscribe<MessageDetailsViewModel>(this, "UpdateError");
            MessagingCenter.Unsubscribe<MessageDetailsViewModel>(this, "UpdateSuccess");
            MessagingCenter.Unsubscribe<MessageDetailsViewModel>(this, "Hamburger");
        }
    }
}
