/*
 * Supplies the data template for the description column of the earnings table: one bold,
 * left-aligned label per item in a single star-width column, on the shared table background.
 */
using CommonUI.ViewModels;
using CommonUI.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CommonUI.Resources;
using FenteRio.Data;

namespace CommonUI.Views
{
	//[XamlCompilation (XamlCompilationOptions.Compile)] (once per class: PaycheckDetailsView.xaml.cs holds it)
	public partial class PaycheckDetailsView : ContentPage
	{
		private DataTemplate CreateEarningDescriptionTemplate ()
		{
			// The factory lambda runs once for each item the template renders, so every row gets
			// fresh controls.
			return new DataTemplate (() => {
				var grid = new NOVAGrid {
					Padding = new Thickness (0),
					Margin = new Thickness (0)
				};
				grid.SetDynamicResource (VisualElement.BackgroundColorProperty, "TableBackground");
				grid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
				grid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) });

				var descriptionLabel = new NOVALabel {
					VerticalOptions = LayoutOptions.Center,
					HorizontalOptions = LayoutOptions.Start,
					FontSize = 12,
					FontAttributes = FontAttributes.Bold
				};
				Grid.SetRow (descriptionLabel, 0);
				Grid.SetColumn (descriptionLabel, 0);
				descriptionLabel.SetBinding (Label.TextProperty, "cDescription");
				// The automation id comes from cDescription. For example, "Bonus" gives
				// "aid_BonusEarningDescription_label".
				descriptionLabel.SetBinding (Element.AutomationIdProperty, new Binding ("cDescription", stringFormat: "aid_{0}EarningDescription_label"));

				grid.Children.Add (descriptionLabel);
				return grid;
			});
		}
	}
}
