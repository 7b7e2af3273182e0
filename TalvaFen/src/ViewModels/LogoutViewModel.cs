using CommonUI.ViewModels;

namespace TalvaFen.ViewModels
{
	/// <summary>
	/// Logout view model. The page's button ends the session itself through App.Logout, so the
	/// model only gives the page the shared view model state.
	/// </summary>
	public class LogoutViewModel : BaseViewModel
	{
	}
}
