namespace FenteRio.DataAccess
{
	using FenteRio.Data.Models.Base.AuthenticationModel;

	/// <summary>
	/// What the view models reach of the clock's state through BaseViewModel.DataContext.
	/// </summary>
	public partial interface IDataContext
	{
		Authentication Auth { get; set; }
	}
}
