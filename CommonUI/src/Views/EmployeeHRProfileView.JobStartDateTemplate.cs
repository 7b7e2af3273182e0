/*
 * Builds in code the view for one job start date entry as a three-row grid. The header row pairs a
 * configured caption with the formatted start date. The body stacks one generated view per element
 * of a "displayList" collection. The footer shows a last-modified message. Only the caption reads
 * the page's own binding context; the other bindings resolve against whatever binding context the
 * returned grid receives.
 */
using CommonUI.Controls;
using CommonUI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CommonUI.Services;
using DataAccess.Controls.Shared;

namespace CommonUI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeHRProfileView : ContentPage
	{
		public EmployeeHRProfileView ()
		{
			InitializeComponent();
		}

		private View CreateJobStartDateTemplate()
		{
			var grid = new NOVAGrid
			{
				RowSpacing = 0,
				Padding = new Thickness(15, 0),
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			// The header row has a fixed height of 35 units, while the body and footer rows size
			// to their content.
			grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(35) });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

			var header = new NOVAGrid { Padding = new Thickness(10, 5) };
			Grid.SetRow(header, 0);
			header.SetDynamicResource(VisualElement.BackgroundColorProperty, "TableHeader");
			header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

			object captionConverter;
			// The converter is looked up in the page resources first, then in the application
			// resources. If neither holds it, captionConverter stays null, and the cast lets the
			// binding run without a converter.
			if (!Resources.TryGetValue("FieldConfigurationToCaptionConverter", out captionConverter))
				Application.Current.Resources.TryGetValue("FieldConfigurationToCaptionConverter", out captionConverter);

			var captionLabel = new NOVALabel
			{
				FontSize = 16,
				FontAttributes = FontAttributes.Bold,
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Start,
				LineBreakMode = LineBreakMode.WordWrap
			};
			Grid.SetColumn(captionLabel, 0);
			// Setting the source to the page makes this path read the page's binding context
			// rather than the item's. The converter parameter "StartDate" selects which field
			// configuration supplies the caption.
			captionLabel.SetBinding(Label.TextProperty, new Binding("BindingContext.JobFieldConfigList",
				converter: (IValueConverter)captionConverter, converterParameter: "StartDate", source: this));
			captionLabel.SetDynamicResource(Label.TextColorProperty, "TableHeaderText");
			// The automation id embeds the item's Id, so an Id of 7 yields
			// "aid_JI7StartDateCaption_label".
			captionLabel.SetBinding(Element.AutomationIdProperty, new Binding("Id", stringFormat: "aid_JI{0}StartDateCaption_label"));
			header.Children.Add(captionLabel);

			var valueLabel = new NOVALabel
			{
				FontSize = 16,
				FontAttributes = FontAttributes.Bold,
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.End,
				LineBreakMode = LineBreakMode.WordWrap
			};
			Grid.SetColumn(valueLabel, 1);
			// The format gives a two-digit month, a two-digit day and a four-digit year, separated
			// by slashes.
			valueLabel.SetBinding(Label.TextProperty, new Binding("StartDate", stringFormat: "{0:MM/dd/yyyy}"));
			valueLabel.SetDynamicResource(Label.TextColorProperty, "TableHeaderText");
			valueLabel.SetBinding(Element.AutomationIdProperty, new Binding("Id", stringFormat: "aid_JI{0}StartDateValue_label"));
			header.Children.Add(valueLabel);

			grid.Children.Add(header);

			var displayStack = new NOVAStackLayout
			{
				Orientation = StackOrientation.Vertical,
				Spacing = 0,
				Padding = new Thickness(10)
			};
			Grid.SetRow(displayStack, 1);
			Grid.SetColumn(displayStack, 0);
			displayStack.SetDynamicResource(VisualElement.BackgroundColorProperty, "TableBackground");
			displayStack.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("displayList"));
			// The data template calls CreateStartDateDisplayItem once for each element of
			// displayList to build that element's view.
			BindableLayout.SetItemTemplate(displayStack, new DataTemplate(CreateStartDateDisplayItem));
			grid.Children.Add(displayStack);

			var footer = new NOVAContentView { Padding = new Thickness(10) };
			Grid.SetRow(footer, 2);
			Grid.SetColumn(footer, 0);
			footer.SetDynamicResource(VisualElement.BackgroundColorProperty, "TableBackground");

			var lastModifiedLabel = new NOVALabel
			{
				VerticalOptions = LayoutOptions.End,
				HorizontalOptions = LayoutOptions.Start,
				FontSize = 12,
				FontAttributes = FontAttributes.Italic,
				LineBreakMode = LineBreakMode.WordWrap
			};
			lastModifiedLabel.SetBinding(Label.TextProperty, new Binding("LastModifiedMessage"));
			lastModifiedLabel.SetDynamicResource(Label.TextColorProperty, "DefaultText");
			lastModifiedLabel.SetBinding(Element.AutomationIdProperty, new Binding("Id", stringFormat: "aid_JI{0}LastModified_label"));
			// The footer holds a single label, so its auto-height row grows with the wrapped
			// message text.
			footer.Content = lastModifiedLabel;
			grid.Children.Add(footer);

			return grid;
		}
	}
}
