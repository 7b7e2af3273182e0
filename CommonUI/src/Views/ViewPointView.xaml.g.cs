using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views {
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Views\\ViewPointView.xaml")]
    public class ViewPointView : global::Xamarin.Forms.ContentPage {
        
        private ViewModels.ViewPointViewModel ViewModel;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.ContentPage ViewPointPage;

        public ViewPointView(ViewModels.ViewPointViewModel _viewModel)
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

        public ViewPointView () {
            try
            {
                InitializeComponent();
                ViewModel = new ViewModels.ViewPointViewModel(base.Navigation);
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

            MessagingCenter.Subscribe<ViewModels.ViewPointViewModel>(this, "Hamburger", async (sender) =>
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

            MessagingCenter.Unsubscribe<ViewModels.ViewPointViewModel>(this, "Hamburger");

            MessagingCenter.Unsubscribe<ViewModels.BaseViewModel, string>(this, "PostOfflinePunchSuccess");
            MessagingCenter.Unsubscribe<ViewModels.BaseViewModel>(this, "PostOfflinePunchError");
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private void InitializeComponent() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(ViewPointView));
            ViewPointPage = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ContentPage>(this, "ViewPointPage");
        }
    }
}
