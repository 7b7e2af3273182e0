/*
 * Adds a private parameterless constructor that loads this page's compiled XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimeOffHRView : ContentPage
    {
        TimeOffHRView() => InitializeComponent();
    }
}
