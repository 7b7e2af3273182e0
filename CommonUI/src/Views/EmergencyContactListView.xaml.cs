/*
 * Runs the emergency contact list page and its delete confirmations. The page creates its view
 * model from its own Navigation, hides the navigation bar on iOS and binds to the view model. On
 * each appearance it loads data only when the profile has an employee, then subscribes to the view
 * model's "ConfirmDelete" message. When the page disappears it unsubscribes. A "ConfirmDelete"
 * message carries a contact: the page asks the user, and only a Yes answer reaches DeleteContact.
 */
using System;
using CommonUI.ViewModels;
using CommonUI.Views;

using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using PortableResources.Resources;
using FenteRio.Data.Models;
using EmergencyContactModel = FenteRio.Data.Models.EmergencyContactModel;

using FenteRio.Data;

namespace CommonUI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
public partial class EmergencyContactListView : ContentPage
{
    private EmergencyContactListViewModel _viewModel;

    public EmergencyContactListView()
    {
        InitializeComponent();

        _viewModel = new EmergencyContactListViewModel(Navigation);

        if (_viewModel.GetDeviceOSType() == FenteRio.Data.Enumerations.DeviceOSType.iOS)
        {
            NavigationPage.SetHasNavigationBar(this, false);
        }

        Title = AppResources.EmergencyContacts;

        //Bind view model to view
        BindingContext = _viewModel;

        // Loading is awaited before SubscribeMessages runs, so the delete handler is registered
        // only after the data has arrived.
        Appearing += async (sender, e) =>
        {
            _viewModel.MenuTitle = Title;

            if (App.Context.Profile.Employee != null)
            {
                await _viewModel.LoadData();
            }

            // EntryFromMenu is a one-shot flag. When it is set, the title load is skipped and the
            // flag is cleared, so the next appearance loads the title again.
            if (!App.EntryFromMenu)
                App.LoadTitle(Title);
            else
                App.EntryFromMenu = false;

            SubscribeMessages();
        };

        Disappearing += (sender, e) =>
        {
            UnsubscribeMessages();
        };

    }

    private void SubscribeMessages()
    {
        // This is paired with UnsubscribeMessages on Disappearing, so the page reacts to delete
        // requests only while it is shown.
        MessagingCenter.Subscribe<CommonUI.ViewModels.EmergencyContactListViewModel, EmergencyContactModel.EmergencyContact>(this, "ConfirmDelete", async (sender, contact) =>
        {
            if (await DisplayAlert(AppResources.DeleteConfirm, AppResources.DeleteConfirmMsg, 
                                         AppResources.Yes, AppResources.No))
            {
                _viewModel.DeleteContact(contact);
            }
        });
    }

    private void UnsubscribeMessages()
    {
        MessagingCenter.Unsubscribe<CommonUI.ViewModels.EmergencyContactListViewModel, EmergencyContactModel.EmergencyContact>
                                  (this, "ConfirmDelete");
    }

}
}
