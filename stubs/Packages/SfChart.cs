// Stand-in for the Syncfusion.SfChart.XForms package (Syncfusion Essential Studio charts), which no
// registry serves here. The code only imports its namespace (and `using static ...SfChart` once), and
// PaycheckDetailsView.xaml declares its xmlns; no chart member is called. So this holds the chart
// type alone: a plain view that draws nothing.
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
	/// <summary>
	/// The chart view. Nothing in the program sets a series on it.
	/// </summary>
	public class SfChart : View
	{
	}
}
