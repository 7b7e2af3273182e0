/*
 * Loads PasscodeView.xaml into the page, as the InitializeComponent that XamlG writes would. The first
 * piece carries [XamlFilePath], which XamlG's generated class would repeat, so the build embeds
 * PasscodeView.xaml without XamlG (TalvaFen.csproj); the attribute below then ties the resource to
 * this class. The page names no elements, so nothing is looked up by name.
 */
[assembly: Xamarin.Forms.Xaml.XamlResourceId("TalvaFen.Views.PasscodeView.xaml", "Views/PasscodeView.xaml", typeof(TalvaFen.Views.PasscodeView))]

namespace TalvaFen.Views
{
	public partial class PasscodeView
	{
		private void InitializeComponent()
		{
			global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(PasscodeView));
		}
	}
}
