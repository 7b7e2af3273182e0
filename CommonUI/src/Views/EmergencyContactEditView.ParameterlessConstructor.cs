/*
 * Page code-behind whose only work is building its markup-defined controls on construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    //[XamlCompilation(XamlCompilationOptions.Compile)] (one per class: the main piece has it)
    public partial class EmergencyContactEditView : ContentPage
    {
        public EmergencyContactEditView()
        {
            // Keep this first, since named controls do not exist until it runs.
            InitializeComponent();
        }
    }
}
