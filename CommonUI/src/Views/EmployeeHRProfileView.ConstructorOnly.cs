/*
 * Builds a Xamarin.Forms page whose layout comes from XAML compiled at build time.
 */
using FenteRio.Data;
using FenteRio.Data.Enum;
using Syncfusion.SfChart.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EmployeeHRProfileView : ContentPage
	{
		public EmployeeHRProfileView()
		{
			// Loads the XAML controls; named elements are usable only after this call.
			InitializeComponent();
		}
	}
}
