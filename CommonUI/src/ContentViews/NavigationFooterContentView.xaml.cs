/*
 * Builds the footer from XAML, then gives its FooterControl a view model created with this view's
 * Navigation as the binding context.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CommonUI.Controls;
using CommonUI.ViewModels;

namespace CommonUI.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NavigationFooterContentView : ContentView
    {
        private NavigationFooterViewModel _viewModel;

        public NavigationFooterContentView()
        {
            InitializeComponent();
            
            _viewModel = new NavigationFooterViewModel(Navigation);
            // Runs after InitializeComponent, which creates FooterControl from the XAML.
            FooterControl.BindingContext = _viewModel;
        }
    }
}
