using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views {
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Views\\ViewScheduleDetailsView.xaml")]
    public class ViewScheduleDetailsView : global::Xamarin.Forms.ContentPage {
        
        private ViewModels.ViewScheduleDetailsViewModel _viewModel;
        
        public ViewScheduleDetailsView (int pScheduleSeq, bool pIsOpenSchedule) {
            try
            {
                InitializeComponent();
                _viewModel = new ViewModels.ViewScheduleDetailsViewModel(base.Navigation,pScheduleSeq, pIsOpenSchedule);
                base.BindingContext = _viewModel;
                if (_viewModel.isIOS)
                {
                    NavigationPage.SetHasNavigationBar(this, false);
                }
                NavigationPage.SetBackButtonTitle(this, PortableResources.Resources.AppResources.Back);
                _viewModel.LoadData();
                this.Appearing += (sender, e) =>
                {
                    App.LoadTitle(Title);
                    SubscribeMessages();
                };
                this.Disappearing += (sender, e) =>
                {
                    UnsubscribeMessages();
                };
            }
            catch(Exception ex)
            {
                _viewModel?.PostError(ex);
                this.Appearing += (sender, e) =>
                {
                    DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.UnexpectedErrorMsg, PortableResources.Resources.AppResources.OK);
                };
            }
        }

        private void SubscribeMessages()
        {
            MessagingCenter.Subscribe<ViewModels.BaseViewModel, string>(this, "ErrorMessage", (sender, arg) =>
            {
                DisplayAlert(PortableResources.Resources.AppResources.Error, arg, PortableResources.Resources.AppResources.OK);
            });

            MessagingCenter.Subscribe<ViewModels.ViewScheduleDetailsViewModel>(this, "Hamburger", async (sender) =>
            {
                await Navigation.PopAsync();
            });

            MessagingCenter.Subscribe<ViewModels.ViewScheduleDetailsViewModel>(this, "ConfirmPickup", async (sender) =>
            {
                if(await DisplayAlert(PortableResources.Resources.AppResources.ConfirmPickup, PortableResources.Resources.AppResources.ConfirmPickupMsg, PortableResources.Resources.AppResources.Yes, PortableResources.Resources.AppResources.No))
                {
                    await _viewModel.PickupSchedule();
                }
            });
        }

        private void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<ViewModels.BaseViewModel, string>(this, "ErrorMessage");
            MessagingCenter.Unsubscribe<ViewModels.ViewScheduleDetailsViewModel>(this, "Hamburger");
            MessagingCenter.Unsubscribe<ViewModels.ViewScheduleDetailsViewModel>(this, "ConfirmPickup");
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private void InitializeComponent() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(ViewScheduleDetailsView));
        }
    }
}
