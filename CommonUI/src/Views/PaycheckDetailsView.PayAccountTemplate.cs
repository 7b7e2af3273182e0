/*
 * Supplies the data template for pay-account rows. Each row shows the account number right-aligned
 * in a star-width column and the pay amount in a 95-unit column, in "N" format.
 */
using CommonUI.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    //[XamlCompilation(XamlCompilationOptions.Compile)] (once per class: PaycheckDetailsView.xaml.cs holds it)
    public partial class PaycheckDetailsView : ContentPage
    {
        /// <summary>
        /// Static because the template captures no page state. The lambda runs once per rendered
        /// item.
        /// </summary>
        private static DataTemplate CreatePayAccountTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new NOVAGrid
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                grid.SetDynamicResource(VisualElement.BackgroundColorProperty, "TableBackground");
                // Padding and margin are zeroed so that rows sit flush against each other on the
                // table background.
                grid.Padding = new Thickness(0);
                grid.Margin = new Thickness(0);
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(95) });

                var accountNumberLabel = new NOVALabel();
                Grid.SetRow(accountNumberLabel, 0);
                Grid.SetColumn(accountNumberLabel, 0);
                accountNumberLabel.SetBinding(Label.TextProperty, "cAccountNumber");
                accountNumberLabel.VerticalOptions = LayoutOptions.Start;
                accountNumberLabel.HorizontalOptions = LayoutOptions.End;
                accountNumberLabel.FontSize = 12;
                // Both automation ids are built from cAccountNumber. For example, account "1234"
                // yields "aid_1234accountNumber_label" and "aid_1234accountNumberPayAmount_label".
                // Two rows with the same account number get identical ids.
                accountNumberLabel.SetBinding(Element.AutomationIdProperty, "cAccountNumber", stringFormat: "aid_{0}accountNumber_label");
                grid.Children.Add(accountNumberLabel);

                var payAmountLabel = new NOVALabel();
                Grid.SetRow(payAmountLabel, 0);
                Grid.SetColumn(payAmountLabel, 1);
                payAmountLabel.SetBinding(Label.TextProperty, "nPayAmount", stringFormat: "{0:N}");
                payAmountLabel.VerticalOptions = LayoutOptions.Start;
                payAmountLabel.HorizontalOptions = LayoutOptions.End;
                payAmountLabel.FontSize = 12;
                payAmountLabel.SetBinding(Element.AutomationIdProperty, "cAccountNumber", stringFormat: "aid_{0}accountNumberPayAmount_label");
                grid.Children.Add(payAmountLabel);

                return grid;
            });
        }
    }
}
