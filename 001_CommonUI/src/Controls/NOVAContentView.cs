/*
 * A ContentView subclass that adds no members, and its constructor does nothing extra.
 */
using Xamarin.Forms;
using FenteRio.Model.Admin;
using Plugin.Media;
using FenteRio.DataAccess;
using Plugin.Media.Abstractions;
using ImageCircle.Forms.Plugin.Abstractions;
using FenteRio.Model.Employee;
using FenteRio.Model.Employment;

namespace CommonUI.Controls
{
	public class NOVAContentView:ContentView   
	{
		public NOVAContentView()
		{
		}
	}
}
