using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using CommonUI.Controls;
using CommonUI.Resources;

namespace CommonUI.Views
{
	public partial class TimeOffHRView : ContentPage
	{
		object LoadDataTemplate()
		{
			// Header border and background
			var header = new NOVAStackLayout
			{
				Orientation = StackOrientation.Vertical,
				Spacing = 0,
				Padding = new Thickness(15, 5),
			};
			header.SetDynamicResource(VisualElement.BackgroundColorProperty, "TableHeader");

			var headerLabel = new NOVALabel { FontSize = 16, FontAttributes = FontAttributes.Bold, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Start };
			headerLabel.SetBinding(Label.TextProperty, new Binding("HeaderText"));
			headerLabel.SetDynamicResource(Label.TextColorProperty, "TableHeaderText");
			header.Children.Add(headerLabel);

			// Cell contents background
			var contents = new NOVAGrid
			{
				Padding = new Thickness(15, 5),
				RowDefinitions = {
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto } },
				ColumnDefinitions = {
					new ColumnDefinition { Width = GridLength.Auto },
					new ColumnDefinition { Width = GridLength.Star } },
			};
			contents.SetDynamicResource(VisualElement.BackgroundColorProperty, "TableBackground");

			// Top row labels
			var startDateLabel = new NOVALabel { Text = Translate("StartDate"), FontSize = 14, FontAttributes = FontAttributes.Bold, VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.Start };
			startDateLabel.SetDynamicResource(Label.TextColorProperty, "TableLabel");
			contents.Children.Add(startDateLabel, 0, 0);

			var startDateStack = new NOVAStackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.End,
			};
			var startDateValue = new NOVALabel { FontSize = 14, VerticalOptions = LayoutOptions.Start };
			startDateValue.SetBinding(Label.TextProperty, new Binding("StartDate", stringFormat: "{0:M/d/yyyy}"));
			startDateValue.SetDynamicResource(Label.TextColorProperty, "TableValue");
			startDateStack.Children.Add(startDateValue);
			contents.Children.Add(startDateStack, 1, 0);

			// Middle row labels
			var endDateLabel = new NOVALabel { Text = Translate("EndDate"), FontSize = 14, FontAttributes = FontAttributes.Bold, HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Start };
			endDateLabel.SetDynamicResource(Label.TextColorProperty, "TableLabel");
			contents.Children.Add(endDateLabel, 0, 1);

			var endDateStack = new NOVAStackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.End,
			};
			var endDateValue = new NOVALabel { FontSize = 14, VerticalOptions = LayoutOptions.Start };
			endDateValue.SetBinding(Label.TextProperty, new Binding("EndDate", stringFormat: "{0:d}"));
			endDateValue.SetDynamicResource(Label.TextColorProperty, "TableValue");
			endDateStack.Children.Add(endDateValue);
			contents.Children.Add(endDateStack, 1, 1);

			// Comments row labels
			var commentsLabel = new NOVALabel { Text = Translate("Comments"), FontSize = 14, FontAttributes = FontAttributes.Bold, VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.Start };
			commentsLabel.SetDynamicResource(Label.TextColorProperty, "TableLabel");
			contents.Children.Add(commentsLabel, 0, 2);

			var commentValue = new NOVALabel { FontSize = 14, VerticalOptions = LayoutOptions.Start, LineBreakMode = LineBreakMode.WordWrap };
			commentValue.SetBinding(Label.TextProperty, new Binding("EmployeeComment"));
			commentValue.SetDynamicResource(Label.TextColorProperty, "TableValue");
			contents.Children.Add(commentValue, 0, 3);

			// Cancel request
			var cancelLabel = new NOVALabel { Text = Translate("CancelRequest"), FontSize = 14, FontAttributes = FontAttributes.Bold };
			cancelLabel.SetDynamicResource(Label.TextColorProperty, "Link");
			var cancelTap = new TapGestureRecognizer();
			cancelTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.CancelRequestCommand", source: FindByName("TimeOffHRPage")));
			cancelTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
			cancelLabel.GestureRecognizers.Add(cancelTap);
			contents.Children.Add(cancelLabel, 0, 2, 4, 5);

			var cellGrid = new NOVAGrid
			{
				RowSpacing = 0,
				RowDefinitions = {
					new RowDefinition { Height = GridLength.Auto },  // Header
					new RowDefinition { Height = GridLength.Auto },
				},
			};
			cellGrid.Children.Add(header, 0, 0);
			cellGrid.Children.Add(contents, 0, 1);

			return new NOVAViewCell
			{
				View = cellGrid
			};
		}

		/// <summary>
		/// Hands this card to the pending-leave list (TimeOffHRView.Templates.cs).
		/// </summary>
		partial void LoadPendingLeaveTemplate(ref object template) => template = LoadDataTemplate();

#if false // TimeOffHRView.InitializeComponent.cs holds Translate
		static string Translate(string key)
		{
			return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
		}
#endif
	}
}
