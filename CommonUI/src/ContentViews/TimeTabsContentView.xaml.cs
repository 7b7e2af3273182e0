/*
 * Code-behind for a tab control whose bindings go to a TimeTabsViewModel, built in the constructor
 * with this view's Navigation. Setting SelectedTab stores the value, passes it to the view model
 * and raises a property change.
 */
namespace CommonUI.ContentViews
{
    using CommonUI.Controls;
    using CommonUI.ViewModels;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimeTabsContentView
    {
        private TimeTabsViewModel ViewModel;

        private string _selectedTab;

        public TimeTabsContentView()
        {
            this.InitializeComponent();

            this.ViewModel = new TimeTabsViewModel(this.Navigation);

            this.TabControl.BindingContext = this.ViewModel;
        }

        public string SelectedTab
        {
            get
            {
                return this._selectedTab;
            }

            set
            {
                this._selectedTab = value;
                // This relies on the constructor having already created ViewModel.
                this.ViewModel.SetSelectedTab(_selectedTab);
                OnPropertyChanged();
            }
        }
    }
}
