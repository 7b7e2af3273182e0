/*
 * Builds the visual template for one row of an employer-taxes table: a single-row grid whose
 * labels take their values from whatever object is set as the row's binding context. The row reads
 * three properties: cDescription, nAmount and nYTDAmount. The description also feeds every label's
 * automation id, so each id is unique per tax line only as long as the descriptions differ.
 */
using CommonUI.Controls;
using Xamarin.Forms;

namespace CommonUI.Views
{
    public partial class PaycheckDetailsView : ContentPage
    {
        /// <summary>
        /// Each call returns a new grid, so every row it is used for gets its own label instances.
        /// </summary>
        public NOVAGrid LoadDataTemplate()
        {
            // Column 0 is a 5-unit strip that holds no child and acts as a left inset. Column 1
            // takes all remaining width. Columns 2 and 3 are fixed at 80 units, so the amount
            // columns line up across rows.
            var grid = new NOVAGrid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 0, 0, 0),
                Margin = new Thickness(0, 0, 0, 0),
                RowDefinitions =
                {
                    new RowDefinition(){ Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto")},
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition(){ Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("5") },
                    new ColumnDefinition(){ Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") },
                    new ColumnDefinition(){ Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("80") },
                    new ColumnDefinition(){ Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("80") }
                }
            };
            // A dynamic resource, unlike a one-time lookup, keeps the background in step if the
            // "TableBackground" resource is replaced later.
            grid.SetDynamicResource(VisualElement.BackgroundColorProperty, "TableBackground");

            var descriptionLabel = new NOVALabel { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Start, FontSize = 12, FontAttributes = (FontAttributes)new FontAttributesConverter().ConvertFromInvariantString("Bold") };
            Grid.SetRow(descriptionLabel, 0);
            Grid.SetColumn(descriptionLabel, 1);
            descriptionLabel.SetBinding(Label.TextProperty, new Binding(path: "cDescription"));
            // For example, a cDescription of "FICA" yields the automation id
            // "aid_FICAEmployerTaxesDescription_label".
            descriptionLabel.SetBinding(Element.AutomationIdProperty, new Binding("cDescription", stringFormat: "aid_{0}EmployerTaxesDescription_label"));
            grid.Children.Add(descriptionLabel);

            var currentLabel = new NOVALabel { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.End, FontSize = 12 };
            Grid.SetRow(currentLabel, 0);
            Grid.SetColumn(currentLabel, 2);
            // The C format specifier renders the number as currency. The label is end-aligned so
            // amounts sit flush right in their 80-unit column.
            currentLabel.SetBinding(Label.TextProperty, new Binding(path: "nAmount", stringFormat: "{0:C}"));
            currentLabel.SetBinding(Element.AutomationIdProperty, new Binding("cDescription", stringFormat: "aid_{0}EmployerTaxesCurrent_label"));
            grid.Children.Add(currentLabel);

            var ytdLabel = new NOVALabel { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.End, FontSize = 12 };
            Grid.SetRow(ytdLabel, 0);
            Grid.SetColumn(ytdLabel, 3);
            // The year-to-date amount uses the same currency format and alignment as the current
            // amount, in the last column.
            ytdLabel.SetBinding(Label.TextProperty, new Binding(path: "nYTDAmount", stringFormat: "{0:C}"));
            ytdLabel.SetBinding(Element.AutomationIdProperty, new Binding("cDescription", stringFormat: "aid_{0}EmployerTaxesYTD_label"));
            grid.Children.Add(ytdLabel);

            return grid;
        }
    }
}
