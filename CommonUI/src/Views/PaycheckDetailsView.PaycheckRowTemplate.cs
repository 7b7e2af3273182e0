/*
 * Builds, in code, the row template for the paycheck details table: a one-row grid of ten
 * auto-width cells, each holding a right-aligned label. Each label shows the matching column1 to
 * column10 value of the row's binding context. Each cell's visibility comes from the page's
 * PTOCount run through a converter with the cell's column number, so extra columns can be hidden.
 * The converter is looked up by key, in page resources first and then application resources.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CommonUI.Controls;
using CommonUI.Converters.Shared;
using CommonUI.Converters.PaycheckDetailsConverters;

namespace CommonUI.Views
{
	public partial class PaycheckDetailsView : ContentPage
	{
		private const int PaycheckRowColumnCount = 10;

		private View CreatePaycheckRowTemplate()
		{
			var grid = new NOVAGrid
			{
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Start,
				Padding = new Thickness(0),
				Margin = new Thickness(0),
				ColumnSpacing = 0
			};
			grid.SetDynamicResource(VisualElement.BackgroundColorProperty, "TableBackground");

			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			for (int column = 0; column < PaycheckRowColumnCount; column++)
			{
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			}

			object paycheckDetails = FindByName("PaycheckDetails");
			IValueConverter columnVisibilityConverter = FindConverter("PTOColumnVisibilityConverter");

			// Column numbers are 1-based for bindings and ids, so column 3 sits at grid index 2,
			// reads "column3", and with row Id 5 gets automation id "aid_Row5Col3_label".
			for (int column = 1; column <= PaycheckRowColumnCount; column++)
			{
				var cell = new NOVAContentView { WidthRequest = 100 };
				Grid.SetRow(cell, 0);
				Grid.SetColumn(cell, column - 1);
				// The binding source is the element named PaycheckDetails, so PTOCount comes from
				// the page's binding context, not the row's.
				cell.SetBinding(VisualElement.IsVisibleProperty, new Binding(
					"BindingContext.PTOCount",
					converter: columnVisibilityConverter,
					converterParameter: column.ToString(),
					source: paycheckDetails));
				cell.SetBinding(Element.AutomationIdProperty, new Binding("Id", stringFormat: "aid_Row{0}Col" + column + "_layout"));

				var label = new NOVALabel
				{
					VerticalOptions = LayoutOptions.Center,
					HorizontalOptions = LayoutOptions.End,
					FontSize = 12
				};
				label.SetBinding(Label.TextProperty, "column" + column);
				label.SetBinding(Element.AutomationIdProperty, new Binding("Id", stringFormat: "aid_Row{0}Col" + column + "_label"));

				cell.Content = label;
				grid.Children.Add(cell);
			}

			return grid;
		}

		private IValueConverter FindConverter(string key)
		{
			object value;
			// A page-level entry wins; if it exists but is not a converter, null is returned
			// without checking application resources.
			if (Resources != null && Resources.TryGetValue(key, out value))
			{
				return value as IValueConverter;
			}
			if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
			{
				return value as IValueConverter;
			}
			return null;
		}
	}
}
