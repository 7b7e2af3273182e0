using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views {
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Views\\ViewAccrualView.xaml")]
    public class ViewAccrualView : global::Xamarin.Forms.ContentPage {
        
        private ViewModels.ViewAccrualViewModel ViewModel;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.ContentPage ViewAccrualPage;

        public ViewAccrualView(ViewModels.ViewAccrualViewModel _viewModel)
        {
            try
            {
                InitializeComponent();
                BindingContext = _viewModel;
                if (_viewModel.isIOS)
                {
                    NavigationPage.SetHasNavigationBar(this, false);
                }
                NavigationPage.SetBackButtonTitle(this, PortableResources.Resources.AppResources.Back);
                this.Appearing += (sender, e) =>
                {
                    _viewModel.MenuTitle = this.Title;
                    if (!App.EntryFromMenu)
                        App.LoadTitle(this.Title);
                    else
                        App.EntryFromMenu = false;
                    SubscribeMessages();
                    _viewModel.SetHamburgerOrBackVisibility(this);
                };
                this.Disappearing += (sender, e) =>
                {
                    UnsubscribeMessages();
                };
                NavigationPage.SetBackButtonTitle(this, PortableResources.Resources.AppResources.Back);
            }
            catch(Exception ex)
            {
                _viewModel.PostError(ex);
                this.Appearing += (sender, e) =>
                {
                    DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.UnexpectedErrorMsg, PortableResources.Resources.AppResources.OK);
                };
            }
        }

        public ViewAccrualView () {
            try
            {
                InitializeComponent();
                ViewModel = new ViewModels.ViewAccrualViewModel(base.Navigation);
                base.BindingContext = ViewModel;

                if (ViewModel.isIOS)
                {
                    NavigationPage.SetHasNavigationBar(this, false);
                }

                ViewModel.LoadData();
                this.Appearing += (sender, e) =>
                {
                    ViewModel.MenuTitle = Title;
                    if (!App.EntryFromMenu)
                        App.LoadTitle(Title);
                    else
                        App.EntryFromMenu = false;
                    SubscribeMessages();
                    ViewModel.SetHamburgerOrBackVisibility(this);
                };
                this.Disappearing += (sender, e) =>
                {
                    UnsubscribeMessages();
                };
                NavigationPage.SetBackButtonTitle(this, PortableResources.Resources.AppResources.Back);
            }
            catch(Exception ex)
            {
                ViewModel?.PostError(ex);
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

            MessagingCenter.Subscribe<ViewModels.ViewAccrualViewModel>(this, "Hamburger", async (sender) =>
            {
                await Navigation.PopAsync();
            });

            MessagingCenter.Subscribe<ViewModels.BaseViewModel, string>(this, "PostOfflinePunchSuccess", (sender, arg) =>
            {
                DisplayAlert(PortableResources.Resources.AppResources.Success, arg, PortableResources.Resources.AppResources.OK);
            });

            MessagingCenter.Subscribe<ViewModels.BaseViewModel>(this, "PostOfflinePunchError", (sender) =>
            {
                DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.PunchesUploadedErrorAlert, PortableResources.Resources.AppResources.OK);
            });
        }

        private void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<ViewModels.BaseViewModel, string>(this, "ErrorMessage");

            MessagingCenter.Unsubscribe<ViewModels.ViewAccrualViewModel>(this, "Hamburger");

            MessagingCenter.Unsubscribe<ViewModels.BaseViewModel, string>(this, "PostOfflinePunchSuccess");
            MessagingCenter.Unsubscribe<ViewModels.BaseViewModel>(this, "PostOfflinePunchError");
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private void InitializeComponent() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(ViewAccrualView));
            ViewAccrualPage = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ContentPage>(this, "ViewAccrualPage");
        }
    }
}
