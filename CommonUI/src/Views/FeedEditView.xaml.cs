/*
 * Runs the create and edit page for one feed post. FeedEditViewModel loads and saves the post, and
 * this page turns its MessagingCenter messages into alerts and navigation. Subscriptions are added
 * on every Appearing and removed on every Disappearing, so alerts reach the page only while it is
 * shown.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using CommonUI.ViewModels;
using FenteRio.Data;
using FenteRio.Data.Enumerations;

namespace CommonUI.Views
{
    using PortableResources = PortableResources.Resources;
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedEditView : ContentPage
    {
        /// <summary>
        /// Built once per page with the page's Navigation. It serves as the BindingContext and is
        /// used by every handler below.
        /// </summary>
        private FeedEditViewModel _viewModel;

        public FeedEditView(int feedId = 0)
        {
            InitializeComponent();

            _viewModel = new FeedEditViewModel(Navigation);
            if (_viewModel.GetDeviceOSType() == DeviceOSType.Android)
            {
                NavigationPage.SetHasNavigationBar(this, false);
            }

            // Change title to create post if a new post is added
            if (feedId == 0)
            {
                Title = PortableResources.AppResources.CreatePost;
            }
            else
            {
                Title = PortableResources.AppResources.EditPost;
            }

            BindingContext = _viewModel;
            // MenuTitle is copied from the title chosen above. LoadData and the subscriptions run
            // again each time the page reappears, not only the first time.
            Appearing += delegate
            {
                _viewModel.MenuTitle = Title;
                _viewModel.LoadData(feedId);

                SubscribeMessages();
            };
            Disappearing += delegate
            {
                UnsubscribeMessages();
            };
        }

        private void SubscribeMessages()
        {
            // No accept button is given, so OK is the cancel choice and the dialog returns false.
            // The negation therefore pops the page once the alert is dismissed.
            MessagingCenter.Subscribe<FeedEditViewModel>(this, "SaveSuccess",
                async sender =>
            {
                if (!await DisplayAlert(PortableResources.AppResources.Success, PortableResources.AppResources.SaveMsg, null, PortableResources.AppResources.OK))
                {
                    await Navigation.PopAsync();
                }
            });

            MessagingCenter.Subscribe<FeedEditViewModel>(this, "SaveError",
                (sender) =>
                {
                    DisplayAlert(PortableResources.AppResources.Error, PortableResources.AppResources.SavedErrorAlert, PortableResources.AppResources.OK);
                });

            // SaveError is subscribed a second time, keyed on this page as sender. The
            // ReplacePinnedPost handler sends SaveError from the page itself, and the
            // view-model-typed subscription would not receive that.
            MessagingCenter.Subscribe<FeedEditView>(this, "SaveError",
                (sender) =>
                {
                    DisplayAlert(PortableResources.AppResources.Error, PortableResources.AppResources.SavedErrorAlert, PortableResources.AppResources.OK);
                });

            MessagingCenter.Subscribe<FeedEditViewModel>(this, "ImageTooLarge",
                (sender) =>
                {
                    DisplayAlert(PortableResources.AppResources.Error, PortableResources.AppResources.ImageTooLargeMsg, PortableResources.AppResources.OK);
                });

            MessagingCenter.Subscribe<FeedEditViewModel>(this, "ReplacePinnedPost",
                async sender =>
                {                    
                    // On No nothing is saved and the page stays open. On Yes the save runs here,
                    // and only ErrorCodes.NoError closes the page.
                    if (await DisplayAlert(PortableResources.AppResources.Success, PortableResources.AppResources.ReplacePinnedPost, PortableResources.AppResources.Yes, PortableResources.AppResources.No))
                    {
                        var result = await _viewModel.SavePost();

                        if (result._errorCode == ErrorCodes.NoError)
                        {
                            await Navigation.PopAsync();
                        }
                        else
                        {
                            MessagingCenter.Send(this, "SaveError");
                        }
                    }
                });
        }

        /// <summary>
        /// Each Unsubscribe repeats the sender type of its Subscribe, because MessagingCenter
        /// matches on sender type as well as message name.
        /// </summary>
        private void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<FeedEditViewModel>(this, "SaveSuccess");
            MessagingCenter.Unsubscribe<FeedEditViewModel>(this, "SaveError");
            MessagingCenter.Unsubscribe<FeedEditView>(this, "SaveError");
            MessagingCenter.Unsubscribe<FeedEditViewModel>(this, "ImageTooLarge");
            MessagingCenter.Unsubscribe<FeedEditViewModel>(this, "ReplacePinnedPost");
        }
        
        /// <summary>
        /// Both handlers ask the view model to re-evaluate the save button after each keystroke or
        /// toggle.
        /// </summary>
        private void NOVAEntryFieldValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            _viewModel.CheckIsSaveButtonEnabled();
        }

        private void NOVASwitch_Toggled(object sender, ToggledEventArgs e)
        {
            _viewModel.CheckIsSaveButtonEnabled();
        }
    }
}
