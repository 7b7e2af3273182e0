/*
 * Builds a list-cell template that shows a bold caption on the left and its value on the right in
 * a one-row grid, with the text of both bound to each item and the colors taken from theme
 * resources.
 */
using CommonUI.Controls;
using Xamarin.Forms;

namespace CommonUI.Views
{
	public partial class HomeView : ContentPage
	{
		private DataTemplate CreateCaptionValueTemplate()
		{
			// The factory runs for every cell the list creates, so each row gets its own grid and
			// labels.
			return new DataTemplate(() =>
			{
				var grid = new NOVAGrid
				{
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					BackgroundColor = Color.Transparent
				};
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				// The auto column fits the caption. The star column takes the rest of the width,
				// so End alignment puts the value at the right edge.
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

				var captionLabel = new NOVALabel
				{
					VerticalOptions = LayoutOptions.Start,
					HorizontalOptions = LayoutOptions.Start,
					FontSize = 14,
					FontAttributes = FontAttributes.Bold
				};
				// The binding looks up this property name on each row's BindingContext.
				captionLabel.SetBinding(Label.TextProperty, "cCaption");
				// A dynamic resource, unlike a static value, recolors rows already built when the
				// theme changes.
				captionLabel.SetDynamicResource(Label.TextColorProperty, "TableLabel");
				grid.Children.Add(captionLabel, 0, 0);

				var valueLabel = new NOVALabel
				{
					VerticalOptions = LayoutOptions.Start,
					HorizontalOptions = LayoutOptions.End,
					FontSize = 14
				};
				valueLabel.SetBinding(Label.TextProperty, "cValue");
				valueLabel.SetDynamicResource(Label.TextColorProperty, "TableValue");
				grid.Children.Add(valueLabel, 1, 0);

				return new ViewCell { View = grid };
			});
		}
	}
}
