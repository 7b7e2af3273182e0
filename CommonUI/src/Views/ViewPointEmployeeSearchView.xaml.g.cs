using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views {
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Views\\ViewPointEmployeeSearchView.xaml")]
    public class ViewPointEmployeeSearchView : global::Xamarin.Forms.ContentPage {
        
        private global::CommonUI.ViewModels.ViewPointEmployeeSearchViewModel _viewModel;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.ContentPage ViewPointEmployeeSearchPage;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.SearchBar search;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::CommonUI.Controls.NOVAListView pList;
        
        public ViewPointEmployeeSearchView () {
            try
            {
                InitializeComponent();
                _viewModel = new ViewModels.ViewPointEmployeeSearchViewModel(base.Navigation);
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

            MessagingCenter.Subscribe<ViewModels.ViewPointEmployeeSearchViewModel>(this, "Hamburger", async (sender) =>
            {
                await Navigation.PopAsync();
            });
        }
        
        private void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<ViewModels.BaseViewModel, string>(this, "ErrorMessage");
            
            MessagingCenter.Unsubscribe<ViewModels.ViewPointEmployeeSearchViewModel>(this, "Hamburger");
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private void InitializeComponent() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(ViewPointEmployeeSearchView));
            ViewPointEmployeeSearchPage = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ContentPage>(this, "ViewPointEmployeeSearchPage");
            search = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.SearchBar>(this, "search");
            pList = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::CommonUI.Controls.NOVAListView>(this, "pList");
        }
    }
}
