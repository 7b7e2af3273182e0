/*
 * A ContentView subclass that adds no members, and its constructor does nothing extra.
 */
using Xamarin.Forms;
using Plugin.Media;
using FenteRio.DataAccess;
using Plugin.Media.Abstractions;
using ImageCircle.Forms.Plugin.Abstractions;

namespace CommonUI.Controls
{
	public class NOVAContentView:ContentView   
	{
		public NOVAContentView()
		{
		}
	}
}
