/*
 * Builds two data templates for deduction description cells in the paycheck details view. Each
 * template produces a one-cell grid holding a bold, 12-point label bound to the item's
 * cDescription. The post-tax grid also fills and expands in both directions. Each label's
 * automation id embeds the description with a different suffix, so the two kinds of cell can be
 * told apart.
 */
namespace CommonUI.Views
{
	using global::CommonUI.Controls;
	using global::Xamarin.Forms;

	public partial class PaycheckDetailsView
	{
		private DataTemplate CreateDeductionDescriptionTemplate()
		{
			// The factory runs for each cell the template creates, so every row gets its own grid
			// and label.
			return new DataTemplate(() =>
			{
				var grid = new NOVAGrid();
				// The background tracks the "TableBackground" resource dynamically, so a theme
				// change also recolors cells that already exist.
				grid.SetDynamicResource(VisualElement.BackgroundColorProperty, "TableBackground");
				grid.Padding = new Thickness(0);
				grid.Margin = new Thickness(0);
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

				var label = new NOVALabel();
				Grid.SetRow(label, 0);
				Grid.SetColumn(label, 0);
				label.SetBinding(Label.TextProperty, new Binding("cDescription"));
				label.VerticalOptions = LayoutOptions.Center;
				label.HorizontalOptions = LayoutOptions.Start;
				label.FontSize = 12;
				label.FontAttributes = FontAttributes.Bold;
				// For a description of "Dental", the automation id becomes
				// "aid_DentalDeductionDescription_label".
				label.SetBinding(Element.AutomationIdProperty, new Binding("cDescription", stringFormat: "aid_{0}DeductionDescription_label"));

				grid.Children.Add(label);
				return grid;
			});
		}

		private DataTemplate CreatePostTaxDeductionDescriptionTemplate()
		{
			return new DataTemplate(() =>
			{
				var grid = new NOVAGrid();
				grid.VerticalOptions = LayoutOptions.FillAndExpand;
				grid.HorizontalOptions = LayoutOptions.FillAndExpand;
				grid.SetDynamicResource(VisualElement.BackgroundColorProperty, "TableBackground");
				grid.Padding = new Thickness(0);
				grid.Margin = new Thickness(0);
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

				var label = new NOVALabel();
				Grid.SetRow(label, 0);
				Grid.SetColumn(label, 0);
				label.SetBinding(Label.TextProperty, new Binding("cDescription"));
				label.VerticalOptions = LayoutOptions.Center;
				label.HorizontalOptions = LayoutOptions.Start;
				label.FontSize = 12;
				label.FontAttributes = FontAttributes.Bold;
				// For "Dental", this gives "aid_DentalPostTaxDeductionDescription_label".
				label.SetBinding(Element.AutomationIdProperty, new Binding("cDescription", stringFormat: "aid_{0}PostTaxDeductionDescription_label"));

				grid.Children.Add(label);
				return grid;
			});
		}
	}
}
