/*
 * Builds the row template for a list of memo items. Each row is a one-row grid with the item's
 * description on the left and two right-aligned amount columns for the current and year-to-date
 * values. Each label takes its text and an automation ID from the bound item.
 */
using CommonUI.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    public partial class PaycheckDetailsView : ContentPage
    {
        private DataTemplate CreateMemoItemTemplate()
        {
            // The factory lambda runs once for each row the list creates, so every row gets its
            // own grid and labels. The bindings resolve against that row's item.
            return new DataTemplate(() =>
            {
                var grid = new NOVAGrid
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0),
                    Margin = new Thickness(0)
                };
                // A dynamic resource is looked up by key at runtime, so the row colour follows
                // later changes to the "TableBackground" resource.
                grid.SetDynamicResource(VisualElement.BackgroundColorProperty, "TableBackground");

                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                // The two amount columns are a fixed 100 units wide, so they line up across rows.
                // The star column gives the description whatever width is left.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100) });

                var descriptionLabel = new NOVALabel
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Start,
                    FontSize = 12,
                    FontAttributes = FontAttributes.Bold
                };
                Grid.SetRow(descriptionLabel, 0);
                Grid.SetColumn(descriptionLabel, 0);
                descriptionLabel.SetBinding(Label.TextProperty, "cDescription");
                // The ID is built from the description. For example, "Tips" yields
                // "aid_TipsMemoDescription_label". Rows with the same description get the same ID.
                descriptionLabel.SetBinding(Element.AutomationIdProperty, "cDescription", stringFormat: "aid_{0}MemoDescription_label");
                grid.Children.Add(descriptionLabel);

                var currentLabel = new NOVALabel
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.End,
                    FontSize = 12
                };
                Grid.SetRow(currentLabel, 0);
                Grid.SetColumn(currentLabel, 1);
                // "{0:N}" adds group separators and two decimals for the current culture. For
                // example, 1234.5 shows as "1,234.50" in en-US.
                currentLabel.SetBinding(Label.TextProperty, "nAmount", stringFormat: "{0:N}");
                currentLabel.SetBinding(Element.AutomationIdProperty, "cDescription", stringFormat: "aid_{0}MemoCurrent_label");
                grid.Children.Add(currentLabel);

                var yearToDateLabel = new NOVALabel
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.End,
                    FontSize = 12
                };
                Grid.SetRow(yearToDateLabel, 0);
                Grid.SetColumn(yearToDateLabel, 2);
                // The year-to-date amount uses the same format, and its ID follows the same scheme
                // with the "MemoYTD" suffix.
                yearToDateLabel.SetBinding(Label.TextProperty, "nYTDAmount", stringFormat: "{0:N}");
                yearToDateLabel.SetBinding(Element.AutomationIdProperty, "cDescription", stringFormat: "aid_{0}MemoYTD_label");
                grid.Children.Add(yearToDateLabel);

                return grid;
            });
        }
    }
}
