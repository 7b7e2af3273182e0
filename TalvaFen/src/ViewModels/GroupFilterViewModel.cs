using Xamarin.Forms;
using FenteRio.Data.Enumerations;

namespace TalvaFen.ViewModels
{
	/// <summary>
	/// The filter of the clock's timesheet management: CommonUI's group filter for timesheets,
	/// over the timesheet fields of the clock's supervisor (no menu sets them on the clock).
	/// </summary>
	public class GroupFilterViewModel : CommonUI.ViewModels.GroupFilterViewModel
	{
		public GroupFilterViewModel(INavigation navigation) : base(navigation, FilterType.TIMESHEET)
		{
			App.Context.SetTimesheetFieldsInContext();
		}
	}
}
