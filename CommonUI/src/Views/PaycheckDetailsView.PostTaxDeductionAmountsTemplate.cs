/*
 * Builds the numeric and payee part of one post-tax deduction row as a single-row grid of five
 * equal 100-unit columns. From left to right, the columns show the current amount, year-to-date
 * amount, limit, limit amount and payee. The first four bind to nAmount, nYTDAmount, nLimit and
 * nLimitAmount, are right-aligned and use currency format. The payee is left-aligned and shown
 * unformatted. Every cell takes its automation id from the row's cDescription, so UI tests can
 * find a cell by deduction name and column.
 */
using CommonUI.Resources;
using CommonUI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    public partial class PaycheckDetailsView : ContentPage
    {
        private sealed partial class PostTaxDeductionAmountsTemplate
        {
            /// <summary>
            /// A new grid and new labels are created on each call, and no control is shared between
            /// rows. The result is typed as object, so callers receive the grid without a static
            /// View type.
            /// </summary>
            internal object LoadDataTemplate()
            {
                CommonUI.Controls.NOVAGrid grid = new CommonUI.Controls.NOVAGrid();
                grid.VerticalOptions = LayoutOptions.FillAndExpand;
                grid.HorizontalOptions = LayoutOptions.FillAndExpand;
                grid.SetDynamicResource(VisualElement.BackgroundColorProperty, "TableBackground");
                grid.Padding = new Thickness(0.0);
                grid.Margin = new Thickness(0.0);
                grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                // The five fixed 100-unit columns make a 500-unit row regardless of content. Long
                // payee names or large amounts are not given extra room.
                grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(100) });
                grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(100) });
                grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(100) });
                grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(100) });
                grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(100) });

                CommonUI.Controls.NOVALabel currentLabel = new CommonUI.Controls.NOVALabel();
                // SetValue on Grid.RowProperty and Grid.ColumnProperty has the same effect as
                // Grid.SetRow and Grid.SetColumn.
                currentLabel.SetValue(Grid.RowProperty, 0);
                currentLabel.SetValue(Grid.ColumnProperty, 0);
                // The "C" format applies the current culture's currency symbol and decimals. For
                // example, 50 shows as "$50.00" under en-US.
                currentLabel.SetBinding(Label.TextProperty, new Binding("nAmount", stringFormat: "{0:C}"));
                currentLabel.VerticalOptions = LayoutOptions.Center;
                currentLabel.HorizontalOptions = LayoutOptions.End;
                currentLabel.FontSize = 12;
                // For example, a deduction described as "Loan" gives
                // "aid_LoanPostTaxDeductionCurrent_label". The YTD, Limit, LimitAmount and Payee
                // cells follow the same pattern with their own suffix.
                currentLabel.SetBinding(Element.AutomationIdProperty, new Binding("cDescription", stringFormat: "aid_{0}PostTaxDeductionCurrent_label"));
                grid.Children.Add(currentLabel);

                CommonUI.Controls.NOVALabel ytdLabel = new CommonUI.Controls.NOVALabel();
                ytdLabel.SetValue(Grid.RowProperty, 0);
                ytdLabel.SetValue(Grid.ColumnProperty, 1);
                ytdLabel.SetBinding(Label.TextProperty, new Binding("nYTDAmount", stringFormat: "{0:C}"));
                ytdLabel.VerticalOptions = LayoutOptions.Center;
                ytdLabel.HorizontalOptions = LayoutOptions.End;
                ytdLabel.FontSize = 12;
                ytdLabel.SetBinding(Element.AutomationIdProperty, new Binding("cDescription", stringFormat: "aid_{0}PostTaxDeductionYTD_label"));
                grid.Children.Add(ytdLabel);

                CommonUI.Controls.NOVALabel limitLabel = new CommonUI.Controls.NOVALabel();
                limitLabel.SetValue(Grid.RowProperty, 0);
                limitLabel.SetValue(Grid.ColumnProperty, 2);
                // nLimit and nLimitAmount are separate bound values, each in its own column, and
                // both use currency format.
                limitLabel.SetBinding(Label.TextProperty, new Binding("nLimit", stringFormat: "{0:C}"));
                limitLabel.VerticalOptions = LayoutOptions.Center;
                limitLabel.HorizontalOptions = LayoutOptions.End;
                limitLabel.FontSize = 12;
                limitLabel.SetBinding(Element.AutomationIdProperty, new Binding("cDescription", stringFormat: "aid_{0}PostTaxDeductionLimit_label"));
                grid.Children.Add(limitLabel);

                CommonUI.Controls.NOVALabel limitAmountLabel = new CommonUI.Controls.NOVALabel();
                limitAmountLabel.SetValue(Grid.RowProperty, 0);
                limitAmountLabel.SetValue(Grid.ColumnProperty, 3);
                limitAmountLabel.SetBinding(Label.TextProperty, new Binding("nLimitAmount", stringFormat: "{0:C}"));
                limitAmountLabel.VerticalOptions = LayoutOptions.Center;
                limitAmountLabel.HorizontalOptions = LayoutOptions.End;
                limitAmountLabel.FontSize = 12;
                limitAmountLabel.SetBinding(Element.AutomationIdProperty, new Binding("cDescription", stringFormat: "aid_{0}PostTaxDeductionLimitAmount_label"));
                grid.Children.Add(limitAmountLabel);

                CommonUI.Controls.NOVALabel payeeLabel = new CommonUI.Controls.NOVALabel();
                payeeLabel.SetValue(Grid.RowProperty, 0);
                payeeLabel.SetValue(Grid.ColumnProperty, 4);
                // The payee has no string format, so the bound value's own string form is shown as
                // is.
                payeeLabel.SetBinding(Label.TextProperty, new Binding("cPayee"));
                payeeLabel.VerticalOptions = LayoutOptions.Center;
                // The payee is left-aligned while the four amount columns are right-aligned, so
                // text reads from the column's start and numbers line up on their right edge.
                payeeLabel.HorizontalOptions = LayoutOptions.Start;
                payeeLabel.FontSize = 12;
                payeeLabel.SetBinding(Element.AutomationIdProperty, new Binding("cDescription", stringFormat: "aid_{0}PostTaxDeductionPayee_label"));
                grid.Children.Add(payeeLabel);

                // The label order in Children does not affect layout. Position comes only from
                // each label's row and column values.
                return grid;
            }
        }
    }
}
