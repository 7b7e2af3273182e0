/*
 * CommonUI's screens navigate through CommonUI.App.loginManager. On the clock that is this class,
 * registered by App before CommonUI.App reads it: the sign-in steps go where TalvaFen's own flow
 * goes (App.loginManager), and pages are pushed on the clock's main navigation.
 */
namespace TalvaFen
{
	using System;
	using System.Threading.Tasks;
	using Xamarin.Forms;
	using FenteRio.Data.Models.FunctionKeyModel;
	using TalvaFen.ViewModels;

	public class CommonUILoginManager : CommonUI.Interface.ILoginManager
	{
		/// <summary>
		/// The clock's main navigation, or the page shown before the main page exists.
		/// </summary>
		static INavigation Navigation => (App._MainPage ?? Application.Current.MainPage).Navigation;

		public void ShowMainPage() => App.loginManager.ShowMainPage();

		public void ShowRegisterPage(string ClientId, int PageNUmber) => App.loginManager.ShowRegisterPage();

		public void ShowLoginPage(bool pShowPasswordChangedMessage, bool IsRegister, string ClientId) => App.loginManager.ShowLoginPage(pShowPasswordChangedMessage);

		public void ShowPasscodePage() => App.loginManager.ShowPasscodePage();

		public void Logout() => App.Logout();

		/// <summary>
		/// The page of CommonUI's navigation page, taken out of it and pushed on the clock's main navigation,
		/// so that the pages it opens are pushed there too, where the back key pops them.
		/// </summary>
		public void SetMasterDetailPage(NavigationPage pPage)
		{
			Page page = pPage.CurrentPage;
			page.Parent = null;
			Navigation.PushAsync(page);
		}

		public void SetFenteRioMasterDetailPage(Page pPage) => Navigation.PushAsync(pPage);

		/// <summary>
		/// The clock page of a function key, as the main menu opens it.
		/// </summary>
		public Page GetFenteRioPage(FunctionKey pFunctionKeyObj) => MainMenuViewModel.GetFunctionKeyPage(pFunctionKeyObj);

		/// <summary>
		/// A clock page (TalvaFen.Views) that opens without arguments, by its name; CommonUI's
		/// settings and logout pages are the clock's own, and its dashboard is CommonUI's time dashboard.
		/// </summary>
		public Page GetFenteRioPage(string pPage)
		{
			if (pPage == "DashboardView")
			{
				return new CommonUI.Views.TimeDashboardView();
			}
			string name = pPage == "HRSettingsView" || pPage == "SettingsMDView" ? "SettingsView" : pPage == "LogoutConfirmMDView" ? "LogoutView" : pPage;
			Type type = typeof(App).Assembly.GetType("TalvaFen.Views." + name);
			return type?.GetConstructor(Type.EmptyTypes) == null || !typeof(Page).IsAssignableFrom(type) ? null : (Page)Activator.CreateInstance(type);
		}

		public async Task NavigateToFenteRioPage(FunctionKey pFunctionKeyObj, string pPageName)
		{
			Page page = pFunctionKeyObj != null ? GetFenteRioPage(pFunctionKeyObj) : GetFenteRioPage(pPageName);
			if (page != null)
			{
				await Navigation.PushAsync(page);
			}
		}
	}
}
