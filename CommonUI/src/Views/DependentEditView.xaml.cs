/*
 * The page creates its view model, then picks the title: an empty ID token means adding a member,
 * otherwise viewing or editing depending on pIsReadOnly. Each time the page appears it loads the
 * record, sets Save back to disabled and subscribes to the view model's save-result messages. It
 * unsubscribes again when the page disappears. The input handlers ask the view model to re-check
 * whether Save should be enabled.
 */
using System;
using CommonUI.Controls;
using CommonUI.ViewModels;
using PortableResources.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DependentEditView : ContentPage
    {
        private DependentEditViewModel _viewModel;
        /// <summary>
        /// True only from the end of the Appearing handler until the page disappears.
        /// </summary>
        public bool PageShownUp = false; 

        public DependentEditView(string pIDToken, bool pIsReadOnly)
        {
            InitializeComponent();
            _viewModel      = new DependentEditViewModel(Navigation);
            if (_viewModel.GetDeviceOSType() == FenteRio.Data.Enumerations.DeviceOSType.iOS)
            {
                NavigationPage.SetHasNavigationBar(this, false);
            }
            // A null token is not equal to "", so it takes the view/edit branch.
            if(pIDToken != "")
            {
                Title = pIsReadOnly ? AppResources.ViewFamilyMember : AppResources.EditFamilyMember;
            }
            else
            {
                Title = AppResources.AddFamilyMember;
            }
            BindingContext  = _viewModel;

            // Runs on every appearance, so the data is reloaded whenever the page comes back into
            // view.
            Appearing       += async (sender, e) =>
            {               
                _viewModel.MenuTitle = Title;
                if(App.Context.Profile.Employee != null)
                {
                    _viewModel.IsReadOnly = pIsReadOnly;
                    await _viewModel.LoadData(pIDToken);
                }
                
                // EntryFromMenu is used once: it suppresses a single App.LoadTitle call and is
                // then cleared.
                if (!App.EntryFromMenu)
                {
                    App.LoadTitle(Title);
                } else
                {
                    App.EntryFromMenu = false;
                }

                // Set after LoadData, so the page always starts with Save disabled, whatever
                // loading changed.
                _viewModel.IsSaveEnabled = false;
                // Paired with the unsubscribe in Disappearing, so each appearance registers the
                // handlers once.
                SubscribeMessages();
                PageShownUp = true;
            };

            Disappearing    += (sender, e) =>
            {
                UnsubscribeMessages();
                PageShownUp = false;
            };
        }

        private void SubscribeMessages()
        {
            MessagingCenter.Subscribe<DependentEditViewModel>(this, "SaveSuccess", async (sender) =>
            {
                // Accept is null, so the only button is the cancel button, and DisplayAlert
                // returns false for it. Tapping OK therefore pops the page.
                if(!await DisplayAlert(AppResources.Success, AppResources.SaveMsg, null, AppResources.OK))
                {
                    await Navigation.PopAsync();
                };
            });
            
            MessagingCenter.Subscribe<DependentEditViewModel>(this, "SaveError", sender =>
            {
                DisplayAlert(AppResources.Error, AppResources.SavedErrorAlert, AppResources.OK);
            });
        }

        private void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<DependentEditViewModel>(this, "SaveSuccess");
            MessagingCenter.Unsubscribe<DependentEditViewModel>(this, "SaveError");
        }

        private void NOVAEntryFieldValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            _viewModel.CheckIsSaveButtonEnabled();
        }

        private void RensaLioFieldValue_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Assumes the sender is a Picker whose BindingContext is a DependentListItem.
            var item = (sender as Picker).BindingContext as DependentEditViewModel.DependentListItem;
            if(item.FieldName == "SameResdnc")
            {
                _viewModel.ToggleAddressFields(item.SelectedOption.Description);
            }

            _viewModel.CheckIsSaveButtonEnabled();
        }

        private void NOVADatePicker_DateSelected(object sender, DateChangedEventArgs e)
        {
            _viewModel.CheckIsSaveButtonEnabled();
        }
    }
}
