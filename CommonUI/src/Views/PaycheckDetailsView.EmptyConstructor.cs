/*
 * Gives the partial PaycheckDetailsView page a parameterless constructor with an empty body.
 */
using CommonUI.ViewModels;
using FenteRio.UIInterfaces;
using Syncfusion.SfChart.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PaycheckDetailsView : ContentPage
	{
		/// <summary>
		/// With an empty body, only the ContentPage base constructor runs when this is called.
		/// </summary>
		public PaycheckDetailsView ()
		{

		}
	}
}
