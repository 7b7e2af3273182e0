/*
 * Presents a user name and password page titled by the caller and bound to an
 * AuthenticateViewModel. While shown, it marks itself as an active admin console child through
 * App.IsAdminConsole_Child_Active, which AdminConsoleView checks before clearing its own active
 * flag. It also subscribes to error messages and runs the view model timer, and disappearing
 * reverses all three. Typing in either box calls EnableTimer again.
 */
using TalvaFen.ViewModels;
using PortableResources.Resources;
using System;
using Xamarin.Forms;
using CommonUI.ViewModels;
using Xamarin.Forms.Xaml;

namespace TalvaFen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AuthenticateView : ContentPage
    {
        

        AuthenticateViewModel _viewModel;
        public AuthenticateView(string Title)
        {
            try
            {
                InitializeComponent();
                _viewModel = new AuthenticateViewModel(this.Navigation);
                // The title is set before BindingContext is assigned, so the first binding pass
                // already sees it.
                _viewModel.Title_Authenticate = Title;

                this.BindingContext = _viewModel;
             
                this.Appearing += delegate (object sender, EventArgs e)
                {
                    App.IsAdminConsole_Child_Active = true;
                    SubscribeMessages();
                    _viewModel.EnableTimer();
                };

                this.Disappearing += delegate (object sender, EventArgs e)
                {
                    App.IsAdminConsole_Child_Active = false;
                    UnsubscribeMessages();
                    _viewModel.DisableTimer();
                };
                
                InputTxtBoxUser.TextChanged += InputTxtBoxUser_TextChanged;
                InputTxtBoxPassword.TextChanged += InputTxtBoxPassword_TextChanged;
            }
            catch (Exception ex)
            {
                // If the view model was not yet created, no error is posted and only the alert on
                // appearing reports the failure.
                _viewModel?.PostError(ex);


                this.Appearing += delegate (object sender, EventArgs e)
                {
                    DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
                };
            }
        }

        private void SubscribeMessages()
        {

            MessagingCenter.Subscribe<BaseViewModel, string>(this, "ErrorMessage", (sender, arg) =>
            {
                DisplayAlert(AppResources.Error, arg, AppResources.OK);
            });
        }

        private void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "ErrorMessage");
        }

        /// <summary>
        /// Each text change in the user box calls EnableTimer on the view model; the password box
        /// handler below does the same.
        /// </summary>
        void InputTxtBoxUser_TextChanged(object sender, TextChangedEventArgs e)
        {
            _viewModel.EnableTimer();
        }
        void InputTxtBoxPassword_TextChanged(object sender, TextChangedEventArgs e)
        {
            _viewModel.EnableTimer();
        }
    }
}
