using Xamarin.Forms;
using FenteRio.Data.Enumerations;

namespace TalvaFen.ViewModels
{
	/// <summary>
	/// The filter of the clock's timesheet management: CommonUI's group filter for timesheets.
	/// </summary>
	public class GroupFilterViewModel : CommonUI.ViewModels.GroupFilterViewModel
	{
		public GroupFilterViewModel(INavigation navigation) : base(navigation, FilterType.TIMESHEET)
		{
		}
	}
}
