using CommonUI.ViewModels;
using ImageCircle.Forms.Plugin.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
	//[XamlCompilation(XamlCompilationOptions.Compile)] (one per class: the main piece has it)
	public partial class EmployeeHRProfileView : ContentPage
	{
            public void OnEmployeeAttendancesListViewItemAppearing(object sender, ItemVisibilityEventArgs e)
            {
                
            }
	}
}
