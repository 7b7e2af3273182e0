using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    /// <summary>
    /// This file contains the code for rendering the DependentListView.xaml file
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DependentListView : ContentPage
    {
        public DependentListView()
        {
            InitializeComponent();
        }

    }

}
