/*
 * Builds one local-tax row: a bold description followed by right-aligned current and year-to-date
 * amounts, both formatted as currency. A 5-unit empty first column acts as a left gutter, the
 * description takes the remaining star width, and the two amounts get 80 units each.
 */
using Xamarin.Forms;
using CommonUI.Controls;

namespace CommonUI.Views 
{
	public partial class PaycheckDetailsView : ContentPage
	{
		/// <summary>
		/// Returns a single View rather than a DataTemplate. Each call builds a new, independent
		/// grid.
		/// </summary>
		private static View CreateLocalTaxesItem()
		{
			var grid = new NOVAGrid
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(0),
				Margin = new Thickness(0)
			};
			grid.SetDynamicResource(VisualElement.BackgroundColorProperty, "TableBackground");

			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			// Column 0 is left empty and serves only as a 5-unit indent, so the description sits
			// in column 1.
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80) });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80) });

			var descriptionLabel = new NOVALabel
			{
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Start,
				FontSize = 12,
				FontAttributes = FontAttributes.Bold
			};
			Grid.SetRow(descriptionLabel, 0);
			Grid.SetColumn(descriptionLabel, 1);
			descriptionLabel.SetBinding(Label.TextProperty, "cDescription");
			// Every automation id is keyed on cDescription. For example, "City" gives
			// "aid_CityLocalTaxesDescription_label", "aid_CityLocalTaxesCurrent_label" and
			// "aid_CityLocalTaxesYTD_label".
			descriptionLabel.SetBinding(Element.AutomationIdProperty, "cDescription", stringFormat: "aid_{0}LocalTaxesDescription_label");
			grid.Children.Add(descriptionLabel);

			var currentLabel = new NOVALabel
			{
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.End,
				FontSize = 12
			};
			Grid.SetRow(currentLabel, 0);
			Grid.SetColumn(currentLabel, 2);
			currentLabel.SetBinding(Label.TextProperty, "nAmount", stringFormat: "{0:C}");
			currentLabel.SetBinding(Element.AutomationIdProperty, "cDescription", stringFormat: "aid_{0}LocalTaxesCurrent_label");
			grid.Children.Add(currentLabel);

			var yearToDateLabel = new NOVALabel
			{
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.End,
				FontSize = 12
			};
			Grid.SetRow(yearToDateLabel, 0);
			Grid.SetColumn(yearToDateLabel, 3);
			yearToDateLabel.SetBinding(Label.TextProperty, "nYTDAmount", stringFormat: "{0:C}");
			yearToDateLabel.SetBinding(Element.AutomationIdProperty, "cDescription", stringFormat: "aid_{0}LocalTaxesYTD_label");
			grid.Children.Add(yearToDateLabel);

			return grid;
		}
	}
}
