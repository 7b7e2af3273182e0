/*
 * Shows registration details in a page bound to an AdminConsoleViewModel created with this page's
 * Navigation, and starts the data load from the title passed to the constructor. While the page is
 * visible it sets App.IsAdminConsole_Child_Active, subscribes to the view model's messages and
 * enables its close timer; Disappearing reverses all three. The messages produce alerts for a
 * successful unregistration, a wrong or empty password and generic errors, or move focus to the
 * txt_UnReg box.
 */
using CommonUI.ViewModels;
using TalvaFen.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;



using System.Linq;

using CommonUI.Controls;

using TalvaFen.Interface;

namespace TalvaFen.Views
{
    public partial class RegistrationInfoView : ContentPage
    {
        /// <summary>
        /// Shared by the lifecycle handlers and LoadData.
        /// </summary>
        AdminConsoleViewModel _viewModel;
        public RegistrationInfoView(string Title)
        {
            try
            {
                InitializeComponent();
                _viewModel = new AdminConsoleViewModel(Navigation); //ref generic viewmodel
                BindingContext = _viewModel; //generic -> bind to generic viewmodel
                Appearing += (sender, e) => {
                    App.IsAdminConsole_Child_Active = true;
                    SubscribeMessages();
                    _viewModel.EnableTimer_CloseOnePage();
                };
                Disappearing += (sender, e) =>
                {
                    App.IsAdminConsole_Child_Active = false;
                    UnsubscribeMessages();
                    _viewModel.DisableTimer_CloseOnePage();
                };
                // Runs after both lifecycle handlers are attached.
                LoadData(Title);
            }
            catch (Exception ex)
            {
                // Null-conditional because InitializeComponent may fail before the view model
                // exists; the alert waits for Appearing.
                _viewModel?.PostError(ex);
                Appearing += (sender, e) =>
                {
                    DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.UnexpectedErrorMsg, PortableResources.Resources.AppResources.OK);
                };
            }
        }
        /// <summary>
        /// Marked async but awaits nothing, so LoadRegistrationData runs synchronously inside the
        /// constructor.
        /// </summary>
        private async void LoadData(string Title)
        {
            _viewModel.LoadRegistrationData(Title);
        }

        #region Messages 
        /// <summary>
        /// "ErrorMessage" is subscribed here with AdminConsoleViewModel as the sender type, so only
        /// that view model's sends with a string argument reach it.
        /// </summary>
        private void SubscribeMessages()
        {
            //messages from framework
            MessagingCenter.Subscribe<AdminConsoleViewModel, string>(this, "ErrorMessage", (sender, arg) =>
            {
                DisplayAlert(PortableResources.Resources.AppResources.Error, arg, PortableResources.Resources.AppResources.OK);
            }
            , null);

            MessagingCenter.Subscribe<AdminConsoleViewModel>(this, "UnregisterMsg", sender =>
            {
                DisplayAlert("DorneNia", PortableResources.Resources.AppResources.DevUnregSuccess, "OK");
            }
        , null);

            MessagingCenter.Subscribe<AdminConsoleViewModel>(this, "ErrorPassword", sender =>
            {
                DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.msgIncorrectPassword, "OK");
            }
        , null);


            MessagingCenter.Subscribe<AdminConsoleViewModel>(this, "ErrorEmptyPassword", sender =>
            {
                DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.msgPleaseEnterPassword, PortableResources.Resources.AppResources.OK);
            }
        , null);


            // Lets the view model request focus on the txt_UnReg box through messaging.
            MessagingCenter.Subscribe<AdminConsoleViewModel>(this, "FocusUnRegTxtbox", sender =>
            {
                txt_UnReg.Focus();
            }
        , null);
        }
        /// <summary>
        /// Type arguments match those used above, which each removal needs to find its handler.
        /// </summary>
        private void UnsubscribeMessages()
        {
            //messages from framework
            MessagingCenter.Unsubscribe<AdminConsoleViewModel, string>(this, "ErrorMessage");
            MessagingCenter.Unsubscribe<AdminConsoleViewModel>(this, "UnregisterMsg");
            MessagingCenter.Unsubscribe<AdminConsoleViewModel>(this, "ErrorPassword");
            MessagingCenter.Unsubscribe<AdminConsoleViewModel>(this, "ErrorEmptyPassword");
            MessagingCenter.Unsubscribe<AdminConsoleViewModel>(this, "FocusUnRegTxtbox");
        }
        #endregion

    }
}
