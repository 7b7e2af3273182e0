/*
 * Builds the emergency contact list page, giving it a new view model as its binding context.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FenteRio.Data;
using CommonUI.ViewModels;

namespace CommonUI.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EmergencyContactListView : ContentPage
	{
		public EmergencyContactListView()
		{
            // Assigned before InitializeComponent, so the XAML elements are bound to this view
            // model when they are created.
            BindingContext = new EmergencyContactListViewModel();
            InitializeComponent();
        }
	}
}
