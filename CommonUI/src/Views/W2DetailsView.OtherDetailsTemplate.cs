/*
 * Builds in code the view for one list entry: a grid with three Auto-height rows and three
 * columns, which are a fixed 40-unit leading column, a star column for descriptions and an Auto
 * column for amounts. Each row places a bold description label in column 1 and an end-aligned
 * amount label in column 2. Each label sits inside a wrapper view with a small vertical margin.
 * Both cells of a row share one visibility rule, driven by that row's description through a
 * converter taken from the application resources. Every label and wrapper also gets an automation
 * id built from the bound item's Id, and all paths resolve against whatever binding context the
 * returned grid later receives.
 */
using System;
using System.Runtime.CompilerServices;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    public partial class W2DetailsView : ContentPage
    {
		/// <summary>
		/// Every call creates a new view tree, so each list entry owns its views and bindings; the
		/// return type is object, so callers must cast the result to use it as a view.
		/// </summary>
		private object LoadDataTemplate()
		{
			// No child is ever placed in column 0, so the 40-unit column only indents the content.
			// With RowSpacing at 0, an Auto row whose two cells are both hidden adds no gap
			// between the remaining rows.
			var root = new CommonUI.Controls.NOVAGrid { BackgroundColor = Color.Transparent, RowSpacing = 0,
				RowDefinitions = { new RowDefinition{ Height = new GridLength(1, GridUnitType.Auto) }, new RowDefinition{ Height = new GridLength(1, GridUnitType.Auto) }, new RowDefinition{ Height = new GridLength(1, GridUnitType.Auto) } },
				ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(40, GridUnitType.Absolute) }, new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }, new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) } } };

			// The converter is fetched by key each time this runs, so
			// "DescriptionToVisibilityConverter" must already be in Application.Current.Resources,
			// or the indexer throws before any view is built.
			var description1VisibleBinding = new Binding{ Converter = (IValueConverter)Application.Current.Resources["DescriptionToVisibilityConverter"], Path = "description1" };
			// The StringFormat is applied to the item's Id: an Id of 7 gives
			// "aid_7otherDescription1_layout", so each entry's wrapper gets a distinct id as long
			// as Ids differ.
			var description1LayoutIdBinding = new Binding{ StringFormat = "aid_{0}otherDescription1_layout", Path = "Id" };
			var description1TextBinding = new Binding{ Path = "description1" };
			// The type converters turn the invariant strings into the values XAML would produce:
			// "16" gives a font size of 16.0, and "Bold" gives FontAttributes.Bold.
			var description1Label = new CommonUI.Controls.NOVALabel {
				VerticalOptions = LayoutOptions.Start,
				HorizontalOptions = LayoutOptions.Start,
				FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("16"),
				FontAttributes = (FontAttributes)new FontAttributesConverter().ConvertFromInvariantString("Bold")
			};
			var description1LabelIdBinding = new Binding{ StringFormat = "aid_{0}otherDescription1_label", Path = "Id" };
			description1Label.SetBinding(Element.AutomationIdProperty, description1LabelIdBinding);
			description1Label.SetBinding(Label.TextProperty, description1TextBinding);
			// Thickness(0, 3) means no horizontal margin and 3 units above and below. Visibility
			// is bound on this wrapper rather than on the label, so hiding it removes the label
			// and its margin together.
			var description1View = new CommonUI.Controls.NOVAContentView { Margin = new Thickness(0, 3), Content = description1Label };
			// Row and column are attached properties read by the grid, so the order in which
			// children are added does not decide where they appear.
			Grid.SetRow(description1View, 0);
			Grid.SetColumn(description1View, 1);
			description1View.SetBinding(VisualElement.IsVisibleProperty, description1VisibleBinding);
			description1View.SetBinding(Element.AutomationIdProperty, description1LayoutIdBinding);
			root.Children.Add(description1View);

			// This binding reads description1, not amount1, so the amount cell is shown or hidden
			// together with its description, whatever the amount holds.
			var amount1VisibleBinding = new Binding{ Converter = (IValueConverter)Application.Current.Resources["DescriptionToVisibilityConverter"], Path = "description1" };
			var amount1LayoutIdBinding = new Binding{ StringFormat = "aid_{0}otherAmount1_layout", Path = "Id" };
			// For a numeric amount, "{0:N}" formats with group separators and two decimals in the
			// current culture; for example, 1234.5 becomes "1,234.50" under en-US.
			var amount1TextBinding = new Binding{ StringFormat = "{0:N}", Path = "amount1" };
			// End alignment inside the Auto-width column 2 lines the amounts up on the right edge
			// of the entry.
			var amount1Label = new CommonUI.Controls.NOVALabel {
				VerticalOptions = LayoutOptions.Start,
				HorizontalOptions = LayoutOptions.End,
				FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("16")
			};
			var amount1LabelIdBinding = new Binding{ StringFormat = "aid_{0}otherAmount1_label", Path = "Id" };
			amount1Label.SetBinding(Element.AutomationIdProperty, amount1LabelIdBinding);
			amount1Label.SetBinding(Label.TextProperty, amount1TextBinding);
			// Same 3-unit vertical margin as the description wrapper, so both cells of a row stay
			// level.
			var amount1View = new CommonUI.Controls.NOVAContentView { Margin = new Thickness(0, 3), Content = amount1Label };
			Grid.SetRow(amount1View, 0);
			Grid.SetColumn(amount1View, 2);
			amount1View.SetBinding(VisualElement.IsVisibleProperty, amount1VisibleBinding);
			amount1View.SetBinding(Element.AutomationIdProperty, amount1LayoutIdBinding);
			root.Children.Add(amount1View);

			// The second row repeats the first row's pattern with description2 and amount2 in row
			// 1. Its ids end in "2", so each row's ids stay distinct within one entry.
			var description2VisibleBinding = new Binding{ Converter = (IValueConverter)Application.Current.Resources["DescriptionToVisibilityConverter"], Path = "description2" };
			var description2LayoutIdBinding = new Binding{ StringFormat = "aid_{0}otherDescription2_layout", Path = "Id" };
			var description2TextBinding = new Binding{ Path = "description2" };
			var description2Label = new CommonUI.Controls.NOVALabel {
				VerticalOptions = LayoutOptions.Start,
				HorizontalOptions = LayoutOptions.Start,
				FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("16"),
				FontAttributes = (FontAttributes)new FontAttributesConverter().ConvertFromInvariantString("Bold")
			};
			var description2LabelIdBinding = new Binding{ StringFormat = "aid_{0}otherDescription2_label", Path = "Id" };
			description2Label.SetBinding(Element.AutomationIdProperty, description2LabelIdBinding);
			description2Label.SetBinding(Label.TextProperty, description2TextBinding);
			var description2View = new CommonUI.Controls.NOVAContentView { Margin = new Thickness(0, 3), Content = description2Label };
			Grid.SetRow(description2View, 1);
			Grid.SetColumn(description2View, 1);
			description2View.SetBinding(VisualElement.IsVisibleProperty, description2VisibleBinding);
			description2View.SetBinding(Element.AutomationIdProperty, description2LayoutIdBinding);
			root.Children.Add(description2View);

			// As in the first row, the amount's visibility follows description2.
			var amount2VisibleBinding = new Binding{ Converter = (IValueConverter)Application.Current.Resources["DescriptionToVisibilityConverter"], Path = "description2" };
			var amount2LayoutIdBinding = new Binding{ StringFormat = "aid_{0}otherAmount2_layout", Path = "Id" };
			var amount2TextBinding = new Binding{ StringFormat = "{0:N}", Path = "amount2" };
			var amount2Label = new CommonUI.Controls.NOVALabel {
				VerticalOptions = LayoutOptions.Start,
				HorizontalOptions = LayoutOptions.End,
				FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("16")
			};
			var amount2LabelIdBinding = new Binding{ StringFormat = "aid_{0}otherAmount2_label", Path = "Id" };
			amount2Label.SetBinding(Element.AutomationIdProperty, amount2LabelIdBinding);
			amount2Label.SetBinding(Label.TextProperty, amount2TextBinding);
			var amount2View = new CommonUI.Controls.NOVAContentView { Margin = new Thickness(0, 3), Content = amount2Label };
			Grid.SetRow(amount2View, 1);
			Grid.SetColumn(amount2View, 2);
			amount2View.SetBinding(VisualElement.IsVisibleProperty, amount2VisibleBinding);
			amount2View.SetBinding(Element.AutomationIdProperty, amount2LayoutIdBinding);
			root.Children.Add(amount2View);

			// The third row uses description3 and amount3 and goes in row 2, the last of the three
			// row definitions.
			var description3VisibleBinding = new Binding{ Converter = (IValueConverter)Application.Current.Resources["DescriptionToVisibilityConverter"], Path = "description3" };
			var description3LayoutIdBinding = new Binding{ StringFormat = "aid_{0}otherDescription3_layout", Path = "Id" };
			var description3TextBinding = new Binding{ Path = "description3" };
			var description3Label = new CommonUI.Controls.NOVALabel {
				VerticalOptions = LayoutOptions.Start,
				HorizontalOptions = LayoutOptions.Start,
				FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("16"),
				FontAttributes = (FontAttributes)new FontAttributesConverter().ConvertFromInvariantString("Bold")
			};
			var description3LabelIdBinding = new Binding{ StringFormat = "aid_{0}otherDescription3_label", Path = "Id" };
			description3Label.SetBinding(Element.AutomationIdProperty, description3LabelIdBinding);
			description3Label.SetBinding(Label.TextProperty, description3TextBinding);
			var description3View = new CommonUI.Controls.NOVAContentView { Margin = new Thickness(0, 3), Content = description3Label };
			Grid.SetRow(description3View, 2);
			Grid.SetColumn(description3View, 1);
			description3View.SetBinding(VisualElement.IsVisibleProperty, description3VisibleBinding);
			description3View.SetBinding(Element.AutomationIdProperty, description3LayoutIdBinding);
			root.Children.Add(description3View);

			// Again keyed on the description, so a blank description3 hides amount3 as well.
			var amount3VisibleBinding = new Binding{ Converter = (IValueConverter)Application.Current.Resources["DescriptionToVisibilityConverter"], Path = "description3" };
			var amount3LayoutIdBinding = new Binding{ StringFormat = "aid_{0}otherAmount3_layout", Path = "Id" };
			var amount3TextBinding = new Binding{ StringFormat = "{0:N}", Path = "amount3" };
			var amount3Label = new CommonUI.Controls.NOVALabel {
				VerticalOptions = LayoutOptions.Start,
				HorizontalOptions = LayoutOptions.End,
				FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("16")
			};
			var amount3LabelIdBinding = new Binding{ StringFormat = "aid_{0}otherAmount3_label", Path = "Id" };
			amount3Label.SetBinding(Element.AutomationIdProperty, amount3LabelIdBinding);
			amount3Label.SetBinding(Label.TextProperty, amount3TextBinding);
			var amount3View = new CommonUI.Controls.NOVAContentView { Margin = new Thickness(0, 3), Content = amount3Label };
			Grid.SetRow(amount3View, 2);
			Grid.SetColumn(amount3View, 2);
			amount3View.SetBinding(VisualElement.IsVisibleProperty, amount3VisibleBinding);
			amount3View.SetBinding(Element.AutomationIdProperty, amount3LayoutIdBinding);
			root.Children.Add(amount3View);
			// The grid is returned without a binding context. Every path above, including Id,
			// resolves only once the caller or the list assigns the entry's item.
			return root;
		}
	}
}
