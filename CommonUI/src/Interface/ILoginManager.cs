/*
 * Declares the navigation calls the shared screens use to switch between the main, login, register
 * and passcode pages, to open FenteRio pages and to log out.
 */
namespace CommonUI.Interface
{
	using System.Threading.Tasks;

	using Xamarin.Forms;

	public interface ILoginManager
	{
		void ShowMainPage();

		Task NavigateToFenteRioPage(FenteRio.Data.Models.FunctionKeyModel.FunctionKey pFunctionKeyObj, string pPageName);

		void SetFenteRioMasterDetailPage(Page pPage);

		Page GetFenteRioPage(FenteRio.Data.Models.FunctionKeyModel.FunctionKey pFunctionKeyObj);

		/// <summary>
		/// Overload that finds the page by its name instead of by a function key.
		/// </summary>
		Page GetFenteRioPage(string pPage);

		void SetMasterDetailPage(NavigationPage pPage);

		void ShowRegisterPage(string ClientId, int PageNUmber);

		void ShowLoginPage(bool pShowPasswordChangedMessage = false, bool IsRegister = false, string ClientId = "");

		void ShowPasscodePage();

		void Logout();
	}
}
