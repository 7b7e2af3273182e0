using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views {
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Views\\ViewAccrualEmployeeSearchView.xaml")]
    public class ViewAccrualEmployeeSearchView : global::Xamarin.Forms.ContentPage {
        
        private global::CommonUI.ViewModels.ViewAccrualEmployeeSearchViewModel _viewModel;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.ContentPage ViewAccrualEmployeeSearchPage;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.SearchBar search;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::CommonUI.Controls.NOVAListView pList;
        
        public ViewAccrualEmployeeSearchView () {
            try
            {
                InitializeComponent();
                _viewModel = new ViewModels.ViewAccrualEmployeeSearchViewModel(base.Navigation);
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
                    if (!App.EntryFromMenu)
                        App.LoadTitle(Title);
                    else
                        App.EntryFromMenu = false;
                    SubscribeMessages();
                    _viewModel.SetHamburgerOrBackVisibility(this);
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

            MessagingCenter.Subscribe<ViewModels.ViewAccrualEmployeeSearchViewModel>(this, "Hamburger", async (sender) =>
            {
                await Navigation.PopAsync();
            });
        }

        private void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<ViewModels.BaseViewModel, string>(this, "ErrorMessage");

            MessagingCenter.Unsubscribe<ViewModels.ViewAccrualEmployeeSearchViewModel>(this, "Hamburger");
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private void InitializeComponent() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(ViewAccrualEmployeeSearchView));
            ViewAccrualEmployeeSearchPage = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ContentPage>(this, "ViewAccrualEmployeeSearchPage");
            search = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.SearchBar>(this, "search");
            pList = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::CommonUI.Controls.NOVAListView>(this, "pList");
        }
    }
}
