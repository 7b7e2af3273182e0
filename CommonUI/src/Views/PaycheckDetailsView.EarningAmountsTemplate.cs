/*
 * Builds the view for one earnings row's numeric part: a single-row grid with four fixed-width
 * columns holding hours, rate, current amount and year-to-date amount. Each cell is a
 * right-aligned label from CreateCell that takes its text and its automation id from the bound
 * item.
 */
using CommonUI.Controls;
using Xamarin.Forms;

namespace CommonUI.Views
{
    public partial class PaycheckDetailsView
    {
        private sealed partial class EarningAmountsTemplate
        {
            /// <summary>
            /// Builds a new grid on every call, so each row gets its own controls. The fixed widths
            /// total 360 units, so the numbers line up from row to row whatever their length.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var grid = new NOVAGrid
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0.0),
                    Margin = new Thickness(0.0)
                };
                grid.SetDynamicResource(VisualElement.BackgroundColorProperty, "TableBackground");

                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100) });

                // Hours and rate use "N" (group separators plus the culture's default decimals,
                // e.g. 1234.5 gives "1,234.50" under en-US). The amounts use "C" and get the
                // culture's currency symbol.
                grid.Children.Add(CreateCell(0, "nHours", "{0:N}", "aid_Row{0}Hours_label"));
                grid.Children.Add(CreateCell(1, "nRate", "{0:N}", "aid_Row{0}Rate_label"));
                grid.Children.Add(CreateCell(2, "nAmount", "{0:C}", "aid_Row{0}Current_label"));
                grid.Children.Add(CreateCell(3, "nYTDAmount", "{0:C}", "aid_Row{0}YTD_label"));
                return grid;
            }

            /// <summary>
            /// Places the label in row 0 of the given column and binds its text to path through
            /// stringFormat.
            /// </summary>
            private static NOVALabel CreateCell(int column, string path, string stringFormat, string automationIdFormat)
            {
                var label = new NOVALabel();
                Grid.SetRow(label, 0);
                Grid.SetColumn(label, column);
                label.SetBinding(Label.TextProperty, new Binding(path, stringFormat: stringFormat));
                label.VerticalOptions = LayoutOptions.Center;
                label.HorizontalOptions = LayoutOptions.End;
                label.FontSize = 12;
                // The automation id is built from the row's cDescription, not from the value. For
                // example, "Overtime" gives "aid_RowOvertimeHours_label". Two rows with the same
                // description therefore get the same ids.
                label.SetBinding(Element.AutomationIdProperty, new Binding("cDescription", stringFormat: automationIdFormat));
                return label;
            }
        }
    }
}
