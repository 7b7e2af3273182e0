/*
 * Edits a group filter directly on a GroupFilterViewModel shared with the caller, keeping a
 * snapshot so that Cancel can undo the edits. The snapshot is a separate view model filled by
 * CopyFromExisting at construction; Cancel copies it back into the shared view model and pops the
 * page. While shown, the page turns ErrorMessage messages into alerts and a
 * ManageTimeSheetViewModel Error message into a no-records alert.
 */
using CommonUI.ViewModels;
using TalvaFen.ViewModels;
using GroupFilterViewModel = TalvaFen.ViewModels.GroupFilterViewModel;
using ManageTimeSheetViewModel = TalvaFen.ViewModels.ManageTimeSheetViewModel;
using PortableResources.Resources;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace TalvaFen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GroupFilterView : ContentPage
    {
        GroupFilterViewModel viewModel;
        public int _ActiveGroup = 0;
        GroupFilterViewModel _prevViewMode;
        public GroupFilterView(GroupFilterViewModel pViewModel)
        {
            InitializeComponent();
            viewModel = pViewModel;
            
            this.BindingContext = viewModel;

            // The snapshot is taken once, when the page is built, so Cancel restores the state the
            // filter had on opening, whatever edits were made since.
            _prevViewMode = new GroupFilterViewModel(Navigation);
            _prevViewMode.CopyFromExisting(viewModel);
            NavigationPage.SetBackButtonTitle(this, AppResources.Back);

            CancelButton.Clicked += CancelButton_Clicked;

            this.Appearing += delegate (object sender, EventArgs e)
            {
                SubscribeMessages();

            };

            this.Disappearing += delegate (object sender, EventArgs e)
            {
                UnsubscribeMessages();
            };
        }

        private void SubscribeMessages()
        {

            MessagingCenter.Subscribe<BaseViewModel, string>(this, "ErrorMessage", (sender, arg) =>
            {
                DisplayAlert(AppResources.Error, arg, AppResources.OK);
            });

            MessagingCenter.Subscribe<ManageTimeSheetViewModel>(this, "Error", (sender) =>
            {
                DisplayAlert(AppResources.NoRecordFound, AppResources.FilterNoData, AppResources.OK);
            });
            
        }

        private void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "ErrorMessage");
            MessagingCenter.Unsubscribe<ManageTimeSheetViewModel>(this, "Error");
        }
        void CancelButton_Clicked(object sender, EventArgs e)
        {
            // Restoring before popping leaves the caller's view model in its original state once
            // this page is gone.
            viewModel.CopyFromExisting(_prevViewMode);
            this.CloseScreen();
        }

        private async void CloseScreen()
        {
            await Navigation.PopAsync();
        }

      
    }
}
