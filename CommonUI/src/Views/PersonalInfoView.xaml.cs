/*
 * A Xamarin.Forms page that binds to a PersonalInfoViewModel built with the page's Navigation,
 * hides the navigation bar on iOS, and reloads the view model's data each time it appears. While
 * the page is visible it listens for the view model's "SaveSuccess" and "SaveError" messages and
 * shows a matching alert. Edits to entries, pickers and dates each ask the view model to recheck
 * whether saving is allowed.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CommonUI.ViewModels;
using CommonUI.ContentViews;
using FenteRio.Data.Enumerations;

namespace CommonUI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PersonalInfoView : ContentPage
    {
        PersonalInfoViewModel _viewModel;

        /// <summary>
        /// True from Appearing until Disappearing.
        /// </summary>
        public bool PageShownUp;

        public PersonalInfoView()
        {
            InitializeComponent();
            _viewModel = new PersonalInfoViewModel(Navigation);

            if (_viewModel.GetDeviceOSType() == DeviceOSType.iOS)
                NavigationPage.SetHasNavigationBar(this, false);

            Title = PortableResources.Resources.AppResources.PersonalInformation;
            BindingContext = _viewModel;

            this.Appearing += (sender, e) =>
            {
                _viewModel.MenuTitle = Title;
                _viewModel.LoadData();

                // App.EntryFromMenu acts as a one-shot flag: when set, the title load is skipped
                // once and the flag is cleared, so later appearances load the title again.
                if (!App.EntryFromMenu)
                    App.LoadTitle(Title);
                else
                    App.EntryFromMenu = false;

                // Paired with UnsubscribeMessages in Disappearing, so save alerts only appear
                // while this page is shown.
                SubscribeMessages();
                PageShownUp = true;
			};

            this.Disappearing += (sender, e) =>
            {
                UnsubscribeMessages();
                PageShownUp = false;
			};
        }

        void SubscribeMessages()
		{
            MessagingCenter.Subscribe<PersonalInfoViewModel>(this, "SaveSuccess", (sender) =>
			{
                DisplayAlert(PortableResources.Resources.AppResources.Success, PortableResources.Resources.AppResources.SaveMsg, PortableResources.Resources.AppResources.OK);
            });
            MessagingCenter.Subscribe<PersonalInfoViewModel>(this, "SaveError", (sender) =>
			{
                DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.SavedErrorAlert, PortableResources.Resources.AppResources.OK);
            });
        }

        void UnsubscribeMessages()
		{
            // Removal uses the same subscriber (this page) and message names as SubscribeMessages.
            MessagingCenter.Unsubscribe<PersonalInfoViewModel>(this, "SaveSuccess");
            MessagingCenter.Unsubscribe<PersonalInfoViewModel>(this, "SaveError");
        }

        /// <summary>
        /// This handler and the two below all defer to CheckIsSaveButtonEnabled.
        /// </summary>
        void NOVAEntryFieldValue_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            _viewModel.CheckIsSaveButtonEnabled();
        }

        void RensaLio_SelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
            _viewModel.CheckIsSaveButtonEnabled();
        }

        void NOVADatePicker_DateSelected(System.Object sender, Xamarin.Forms.DateChangedEventArgs e)
        {
            _viewModel.CheckIsSaveButtonEnabled();
        }
    }
}
