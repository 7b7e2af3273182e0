/*
 * Code-behind for the settings page: binds a SettingsViewModel built with this page's navigation
 * and reloads its data each time the page appears.
 */
using TalvaFen.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalvaFen.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SettingsView : ContentPage
    {
        SettingsViewModel _viewModel;
		public SettingsView ()
		{
			InitializeComponent ();
            _viewModel = new SettingsViewModel(this.Navigation);
            BindingContext = _viewModel;
            this.Appearing += (sender, e) => { _viewModel.LoadData(); };
        }
	}
}
