/*
 * Page whose XAML-wired button ends the session through App.Logout, binding to its own
 * LogoutViewModel.
 */
using CommonUI.Controls;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using TalvaFen.ViewModels;
using FenteRio.DataAccess;

namespace TalvaFen.Views
{
	public partial class LogoutView : ContentPage
	{
		public LogoutView()
		{
			InitializeComponent();

			BindingContext = new LogoutViewModel();
		}

		/// <summary>
		/// Named by the button's Clicked attribute in XAML, so renaming needs both.
		/// </summary>
		private void LogOut(object sender, EventArgs args)
		{
			App.Logout();
		}
	}
}
