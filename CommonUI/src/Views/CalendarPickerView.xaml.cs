/*
 * Shows a calendar page for picking a date, bound to the view model the caller passes in, with a
 * localised back-button title.
 */
using CommonUI.ViewModels;
using PortableResources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    public partial class CalendarPickerView : ContentPage
    {
        private CalendarPickerViewModel _viewModel;

        public CalendarPickerView(CalendarPickerViewModel pViewModel)
        {
            InitializeComponent();

            _viewModel = pViewModel;
            BindingContext = pViewModel;
            // Sets the back-button text shown on the page pushed above this one.
            NavigationPage.SetBackButtonTitle(this, PortableResources.Resources.AppResources.Back);
            Title = "Select Date..";
        }
    }
}
