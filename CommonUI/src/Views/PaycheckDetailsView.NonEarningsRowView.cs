/*
 * Holds the page constructor and the row builder for the non-earnings table. Each row shows a bold
 * description in a star-width column, then current and year-to-date values in two 95-unit columns.
 * The values use number ("N") format, not currency, unlike the earnings and tax rows. Automation
 * ids are keyed on the row's cDescription.
 */
using CommonUI.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
	//[XamlCompilation(XamlCompilationOptions.Compile)] (once per class: PaycheckDetailsView.xaml.cs holds it)
	public partial class PaycheckDetailsView : ContentPage
	{
		#region Constructor and Destructor

		public PaycheckDetailsView()
		{
			// Builds the page from its markup. It must run before anything touches the page's
			// named elements.
			InitializeComponent();
		}
		#endregion

		#region Data Templates

		/// <summary>
		/// Each call creates a new grid, so the view can be used as a row factory.
		/// </summary>
		private static View CreateNonEarningsRowView()
		{
			var grid = new NOVAGrid
			{
				Padding = new Thickness(0),
				Margin = new Thickness(0)
			};
			grid.SetDynamicResource(VisualElement.BackgroundColorProperty, "TableBackground");

			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(95) });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(95) });

			var descriptionLabel = new NOVALabel
			{
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Start,
				FontSize = 12,
				FontAttributes = FontAttributes.Bold
			};
			Grid.SetRow(descriptionLabel, 0);
			Grid.SetColumn(descriptionLabel, 0);
			descriptionLabel.SetBinding(Label.TextProperty, new Binding("cDescription"));
			descriptionLabel.SetBinding(Element.AutomationIdProperty, new Binding("cDescription", stringFormat: "aid_nonEarningsRow{0}Description_label"));
			grid.Children.Add(descriptionLabel);

			var currentLabel = new NOVALabel
			{
				VerticalOptions = LayoutOptions.Start,
				HorizontalOptions = LayoutOptions.End,
				FontSize = 12
			};
			Grid.SetRow(currentLabel, 0);
			Grid.SetColumn(currentLabel, 1);
			// "{0:N}" prints, for example, 1234.5 as "1,234.50" under en-US, with no currency
			// symbol.
			currentLabel.SetBinding(Label.TextProperty, new Binding("nAmount", stringFormat: "{0:N}"));
			currentLabel.SetBinding(Element.AutomationIdProperty, new Binding("cDescription", stringFormat: "aid_nonEarningsRow{0}Current_label"));
			grid.Children.Add(currentLabel);

			var ytdLabel = new NOVALabel
			{
				VerticalOptions = LayoutOptions.Start,
				HorizontalOptions = LayoutOptions.End,
				FontSize = 12
			};
			Grid.SetRow(ytdLabel, 0);
			Grid.SetColumn(ytdLabel, 2);
			ytdLabel.SetBinding(Label.TextProperty, new Binding("nYTDAmount", stringFormat: "{0:N}"));
			ytdLabel.SetBinding(Element.AutomationIdProperty, new Binding("cDescription", stringFormat: "aid_nonEarningsRow{0}YTD_label"));
			grid.Children.Add(ytdLabel);

			return grid;
		}
		#endregion
	}
}
