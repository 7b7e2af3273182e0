/*
 * Page for adding or editing an emergency contact, backed by an EmergencyContactEditViewModel that
 * it creates and binds. Each time the page appears it reloads the contact and field list into the
 * view model, disables saving and subscribes to the view model's save-result messages. It
 * unsubscribes when it disappears, so the alert handlers only run while the page is on screen.
 */
using FenteRio.Data.Enumerations;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PortableResources.Resources;
using CommonUI.ViewModels;
using FenteRio.Data.Models.Base.EmergencyContactModel;
using FenteRio.Data.Models.EmergencyContactModel;

namespace CommonUI.Views
{
    [XamlFilePath("Views\\EmergencyContactEditView.xaml")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmergencyContactEditView : ContentPage
    {
        private EmergencyContactEditViewModel _viewModel;

        public EmergencyContactEditView(EmergencyContact emergencyContact, List<EmergencyContactField> fieldList)
        {
            InitializeComponent();

            _viewModel = new EmergencyContactEditViewModel(Navigation);

            if (_viewModel.GetDeviceOSType() == DeviceOSType.Android)
            {
                NavigationPage.SetHasNavigationBar(this, false);
            }

            // A null contact means a new one is being created, so the title reads Add; otherwise
            // it reads Edit.
            Title = (emergencyContact == null) ? AppResources.AddContact : AppResources.EditContact;

            this.BindingContext = _viewModel;

            Appearing += (sender, e) =>
            {
                _viewModel.MenuTitle = Title;

                _viewModel.LoadData(emergencyContact, fieldList);

                // EntryFromMenu is consumed here: it is reset so the next appearance loads the
                // title again.
                if (!App.EntryFromMenu)
                {
                    App.LoadTitle(Title);
                }
                else
                {
                    App.EntryFromMenu = false;
                }

                // Set after LoadData so the page always starts with saving disabled, whatever
                // loading did.
                _viewModel.IsSaveEnabled = false;

                // Paired with the unsubscribe on Disappearing, so showing the page again does not
                // stack duplicate handlers.
                SubscribeMessages();
            };

            Disappearing += (sender, e) =>
            {
                UnsubscribeMessages();
            };
        }

        private void SubscribeMessages()
        {
            MessagingCenter.Subscribe<EmergencyContactEditViewModel>(this, "SaveSuccess", async (sender) =>
            {
                var alertAnswer = await DisplayAlert(
                        AppResources.Success,
                        AppResources.SaveMsg,
                        null,
                        AppResources.OK);

                // With a null accept button only OK is shown, which returns false, so closing the
                // alert leaves the page.
                if (alertAnswer == false)
                {
                    await Navigation.PopAsync();
                }
            });
            MessagingCenter.Subscribe<EmergencyContactEditViewModel>(this, "SaveError", (sender) =>
            {
                // No navigation here, so the page stays open after a failed save.
                DisplayAlert(
                       AppResources.Error,
                       AppResources.SavedErrorAlert,
                       AppResources.OK);
            });
        }

        private void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<EmergencyContactEditViewModel>(this, "SaveSuccess");
            MessagingCenter.Unsubscribe<EmergencyContactEditViewModel>(this, "SaveError");
        }

        private void NOVAEntryFieldValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            _viewModel.CheckIsSaveButtonEnabled();
        }
    }
}
