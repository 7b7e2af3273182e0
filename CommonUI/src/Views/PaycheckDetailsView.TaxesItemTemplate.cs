/*
 * Builds in code the row template for a taxes list on the paycheck details page. Each item becomes
 * a four-column grid with a bold description and right-aligned current and year-to-date amounts,
 * formatted as currency. CreateTaxesItemTemplate lays out the grid and calls CreateTaxesLabel once
 * per value column. Each label binds its text to the item and takes its automation id from the
 * item's description.
 */
using CommonUI.Controls;
using CommonUI.Converters.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaycheckDetailsView : ContentPage
    {
        public PaycheckDetailsView() => InitializeComponent();

        private static DataTemplate CreateTaxesItemTemplate()
        {
            // The factory lambda runs once per realized item, so every row gets its own grid and
            // labels.
            return new DataTemplate(() =>
            {
                var row = new NOVAGrid
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0),
                    Margin = new Thickness(0)
                };
                // A dynamic resource lets the row background follow theme changes after the row is
                // created.
                row.SetDynamicResource(VisualElement.BackgroundColorProperty, "TableBackground");

                row.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // Column 0 is a 5-unit gutter that holds no child, so the description sits in the
                // star column and the two amounts get 80 units each.
                row.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
                row.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                row.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80) });
                row.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80) });

                var description = CreateTaxesLabel(1, LayoutOptions.Start, "cDescription", null, "aid_{0}TaxesDescription_label");
                description.FontAttributes = FontAttributes.Bold;
                row.Children.Add(description);

                var current = CreateTaxesLabel(2, LayoutOptions.End, "nAmount", "{0:C}", "aid_{0}TaxesCurrent_label");
                row.Children.Add(current);

                var yearToDate = CreateTaxesLabel(3, LayoutOptions.End, "nYTDAmount", "{0:C}", "aid_{0}TaxesYTD_label");
                row.Children.Add(yearToDate);

                return row;
            });
        }

        private static NOVALabel CreateTaxesLabel(int column, LayoutOptions horizontalOptions, string path, string stringFormat, string automationIdFormat)
        {
            var label = new NOVALabel
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = horizontalOptions,
                FontSize = 12
            };
            Grid.SetRow(label, 0);
            Grid.SetColumn(label, column);
            label.SetBinding(Label.TextProperty, new Binding(path, stringFormat: stringFormat));
            // The AutomationId comes from cDescription, not from path. For example, "Medicare"
            // gives "aid_MedicareTaxesCurrent_label" on the current-amount label.
            label.SetBinding(Element.AutomationIdProperty, new Binding("cDescription", stringFormat: automationIdFormat));
            return label;
        }
    }
}
