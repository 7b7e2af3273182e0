using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views {
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Views\\ViewPointDetailsView.xaml")]
    public class ViewPointDetailsView : global::Xamarin.Forms.ContentPage {
        
        private ViewModels.ViewPointDetailsViewModel _viewModel;
        
        public ViewPointDetailsView (FenteRio.Data.Models.EmployeeModel.Employee pEmployee, string cPointRule) {
            try
            {
                InitializeComponent();
                _viewModel = new ViewModels.ViewPointDetailsViewModel(base.Navigation, pEmployee, cPointRule);
                base.BindingContext = _viewModel;
                if (_viewModel.isIOS)
                {
                    NavigationPage.SetHasNavigationBar(this, false);
                }
                NavigationPage.SetBackButtonTitle(this, PortableResources.Resources.AppResources.Back);
                _viewModel.LoadData();
                this.Appearing += (sender, e) =>
                {
                    _viewModel.MenuTitle = Title;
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

            MessagingCenter.Subscribe<ViewModels.ViewPointDetailsViewModel>(this, "Hamburger", async (sender) =>
            {
                await Navigation.PopAsync();
            });
        }

        private void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<ViewModels.BaseViewModel, string>(this, "ErrorMessage");

            MessagingCenter.Unsubscribe<ViewModels.ViewPointDetailsViewModel>(this, "Hamburger");
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private void InitializeComponent() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(ViewPointDetailsView));
        }
    }
}
