/*
 * Hosts the time-off request list for the tab the caller names and reloads it each time the page
 * appears. The constructor binds the page to its view model and wires Appearing and Disappearing.
 * On Appearing, the page sets the menu title, subscribes to the error and Hamburger messages, then
 * calls LoadData. On Disappearing, it removes those subscriptions again.
 */
using System;
using CommonUI.ViewModels;
using PortableResources.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    /// <summary>
    /// Manage time off: the requests of the Myself and My Team tabs; a tap opens a request to approve or
    /// decline it.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManageTimeOffRequestsDualView : ContentPage
    {
        ManageTimeOffRequestsDualViewModel _viewModel;
        public bool PageShownUp;

        /// <summary>
        /// pSelectedTab: the label of the tab to open (AppResources.Myself or AppResources.MyTeam).
        /// </summary>
        public ManageTimeOffRequestsDualView(string pSelectedTab)
        {
            try
            {
                InitializeComponent();
                _viewModel = new ManageTimeOffRequestsDualViewModel(Navigation, pSelectedTab);
                if (_viewModel.isIOS)
                {
                    NavigationPage.SetHasNavigationBar(this, false);
                }
                NavigationPage.SetBackButtonTitle(this, AppResources.Back);
                Title = AppResources.TimeOffRequest;
                BindingContext = _viewModel;

                Appearing += (sender, e) =>
                {
                    _viewModel.MenuTitle = Title;
                    // When the page was opened from the menu, App.EntryFromMenu is set: the title
                    // load is skipped once and the flag cleared, so any later appearance loads the
                    // title again.
                    if (!App.EntryFromMenu)
                    {
                        App.LoadTitle(Title);
                    }
                    else
                    {
                        App.EntryFromMenu = false;
                    }
                    SubscribeMessages();
                    // LoadData runs on every appearance and comes after SubscribeMessages, so an
                    // ErrorMessage posted during loading reaches this page's handler.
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
            MessagingCenter.Subscribe<ManageTimeOffRequestsDualViewModel>(this, "Hamburger", async (sender) =>
            {
                // Pops only when a page lies below this one; while this page is the stack's root,
                // the Hamburger message does nothing.
                if (Navigation.NavigationStack.Count > 1)
                {
                    await Navigation.PopAsync();
                }
            });
        }

        void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "ErrorMessage");
            MessagingCenter.Unsubscribe<ManageTimeOffRequestsDualViewModel>(this, "Hamburger");
        }
    }
}
