/*
 * Binds the page to a view model given its navigation, and reloads that model's data each time the
 * page appears.
 */
using TalvaFen.ViewModels;
using Xamarin.Forms;

namespace TalvaFen.Views
{
    public partial class ManagePasscodeView : ContentPage
    {
        ManagePasscodeViewModel _viewModel;
        public ManagePasscodeView()
        {
            InitializeComponent();

            _viewModel = new ManagePasscodeViewModel(Navigation);
            BindingContext = _viewModel;

            // Fires on every return to this page, not only first display.
            Appearing += (sender, e)=>
            {
                _viewModel.LoadData();
            };

        }

    }
}
