using CommonUI.ViewModels;
using ImageCircle.Forms.Plugin.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EmployeeHRProfileView : ContentPage
	{
            public void OnEmployeeAttendancesListViewItemAppearing(object sender, ItemVisibilityEventArgs e)
            {
                
            }
	}
}
