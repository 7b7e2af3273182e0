using System;
using CommonUI.ViewModels;
using PortableResources.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    /// <summary>
    /// The inbox: the messages to the employee (Myself) or to the user (My Team), a tab for each when the
    /// login has both. A tap opens the message.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessagesView : ContentPage
    {
        MessagesViewModel _viewModel;
        public bool PageShownUp;

        /// <summary>
        /// pMsgTypeSelected: the tab to open, 1 Myself, 0 My Team, -1 the login's first.
        /// pShowAll: false shows the unread messages only (as the notification bell opens it).
        /// </summary>
        public MessagesView(int pMsgTypeSelected, bool pShowAll = true)
        {
            try
            {
                InitializeComponent();
                _viewModel = new MessagesViewModel(Navigation, pMsgTypeSelected);
                _viewModel.ShowAll = pShowAll;
                if (_viewModel.isIOS)
                {
                    NavigationPage.SetHasNavigationBar(this, false);
                }
                NavigationPage.SetBackButtonTitle(this, AppResources.Back);
                Title = AppResources.Messages;
                BindingContext = _viewModel;

                Appearing += (sender, e) =>
                {
                    _viewModel.MenuTitle = Title;
                    SubscribeMessages();
                    _viewModel.LoadData();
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
                _viewModel?.PostError(ex);
                Appearing += (sender, e) =>
                {
                    DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
                };
            }
        }

        void SubscribeMessages()
        {
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "ErrorMessage", (sender, arg) =>
            {
                DisplayAlert(AppResources.Error, arg, AppResources.OK);
            });
            MessagingCenter.Subscribe<MessagesViewModel>(this, "Hamburger", async (sender) =>
            {
                if (Navigation.NavigationStack.Count > 1)
                {
                    await Navigation.PopAsync();
                }
            });
        }

        void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "ErrorMessage");
            MessagingCenter.Unsubscribe<MessagesViewModel>(this, "Hamburger");
        }
    }
}
