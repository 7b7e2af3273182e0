/*
 * Edits group filter choices in a view model owned by the caller, using the same
 * snapshot-and-restore Cancel as the other filter screen. A second GroupFilterViewModel is created
 * and filled by CopyFromExisting, and Cancel copies it back before popping. While visible, the
 * page alerts on posted error messages and on a no-record result from the timesheet view model,
 * and it pops on "Hamburger".
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CommonUI.ViewModels;
using PortableResources.Resources;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.GroupModel;

namespace CommonUI.Views
{
	public partial class GroupFilterView : ContentPage
    {
        GroupFilterViewModel viewModel;
        public int _ActiveGroup;

        GroupFilterViewModel _prevViewMode;
        public GroupFilterView(GroupFilterViewModel pViewModel)
        {
            InitializeComponent();
            viewModel = pViewModel;
            BindingContext = viewModel;

            // The snapshot is built with AllEmployeesFilter, then CopyFromExisting fills it from
            // the live view model. This must happen before any edit so that it holds the choices
            // on entry.
            _prevViewMode = new GroupFilterViewModel(Navigation, FilterType.AllEmployeesFilter);
            _prevViewMode.CopyFromExisting(viewModel);

            if (_prevViewMode.isIOS)
            {
                NavigationPage.SetHasNavigationBar(this, false);
            }

            NavigationPage.SetBackButtonTitle(this, AppResources.Back);
            CancelButton.Clicked += CancelButton_Clicked;

            this.Appearing += delegate
            {
                App.Context.ToolbarRightItemText = "";
                viewModel.MenuTitle = this.Title;
                App.LoadTitle(this.Title);
                SubscribeMessages();
            };

            this.Disappearing += delegate
            {
                UnsubscribeMessages();
            };

        }

        void SubscribeMessages()
        {
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "ErrorMessage", (sender, arg) =>
            {
                DisplayAlert(AppResources.Error, arg, AppResources.OK);
            });

            // Unlike the other alerts, this text is fixed English rather than a resource string.
            MessagingCenter.Subscribe<ManageTimeSheetViewModel>(this, "Error", (sender) =>
            {
                DisplayAlert("No record found", "Filter selection return no data, please try again", "OK");
            });

            MessagingCenter.Subscribe<GroupFilterViewModel>(this, "Hamburger", async (sender) =>
            {
                await Navigation.PopAsync();
            });
        }

        void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "ErrorMessage");
            MessagingCenter.Unsubscribe<ManageTimeSheetViewModel>(this, "Error");
            MessagingCenter.Unsubscribe<GroupFilterViewModel>(this, "Hamburger");
        }


        void CancelButton_Clicked(object sender, EventArgs e)
        {
            // Restoring happens before the pop, so the caller sees the original choices once this
            // page is gone.
            viewModel.CopyFromExisting(_prevViewMode);
            CloseScreen();
        }

        private async void CloseScreen()
        {
            await Navigation.PopAsync();
        }

    }


}
