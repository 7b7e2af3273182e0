using CommonUI.Resources;
using CommonUI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    public partial class PaycheckDetailsView : ContentPage
    {
        private sealed partial class gs
        {
            internal object LoadDataTemplate()
            {
                CommonUI.Controls.NOVAGrid __rootElement = new CommonUI.Controls.NOVAGrid();
                __rootElement.VerticalOptions = LayoutOptions.FillAndExpand;
                __rootElement.HorizontalOptions = LayoutOptions.FillAndExpand;
                __rootElement.SetDynamicResource(VisualElement.BackgroundColorProperty, "TableBackground");
                __rootElement.Padding = new Thickness(0.0);
                __rootElement.Margin = new Thickness(0.0);
                __rootElement.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                __rootElement.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(100) });
                __rootElement.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(100) });
                __rootElement.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(100) });
                __rootElement.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(100) });
                __rootElement.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(100) });

                CommonUI.Controls.NOVALabel __Label1 = new CommonUI.Controls.NOVALabel();
                __Label1.SetValue(Grid.RowProperty, 0);
                __Label1.SetValue(Grid.ColumnProperty, 0);
                __Label1.SetBinding(Label.TextProperty, new Binding("nAmount", stringFormat: "{0:C}"));
                __Label1.VerticalOptions = LayoutOptions.Center;
                __Label1.HorizontalOptions = LayoutOptions.End;
                __Label1.FontSize = 12;
                __Label1.SetBinding(Element.AutomationIdProperty, new Binding("cDescription", stringFormat: "aid_{0}PostTaxDeductionCurrent_label"));
                __rootElement.Children.Add(__Label1);

                CommonUI.Controls.NOVALabel __Label2 = new CommonUI.Controls.NOVALabel();
                __Label2.SetValue(Grid.RowProperty, 0);
                __Label2.SetValue(Grid.ColumnProperty, 1);
                __Label2.SetBinding(Label.TextProperty, new Binding("nYTDAmount", stringFormat: "{0:C}"));
                __Label2.VerticalOptions = LayoutOptions.Center;
                __Label2.HorizontalOptions = LayoutOptions.End;
                __Label2.FontSize = 12;
                __Label2.SetBinding(Element.AutomationIdProperty, new Binding("cDescription", stringFormat: "aid_{0}PostTaxDeductionYTD_label"));
                __rootElement.Children.Add(__Label2);

                CommonUI.Controls.NOVALabel __Label3 = new CommonUI.Controls.NOVALabel();
                __Label3.SetValue(Grid.RowProperty, 0);
                __Label3.SetValue(Grid.ColumnProperty, 2);
                __Label3.SetBinding(Label.TextProperty, new Binding("nLimit", stringFormat: "{0:C}"));
                __Label3.VerticalOptions = LayoutOptions.Center;
                __Label3.HorizontalOptions = LayoutOptions.End;
                __Label3.FontSize = 12;
                __Label3.SetBinding(Element.AutomationIdProperty, new Binding("cDescription", stringFormat: "aid_{0}PostTaxDeductionLimit_label"));
                __rootElement.Children.Add(__Label3);

                CommonUI.Controls.NOVALabel __Label4 = new CommonUI.Controls.NOVALabel();
                __Label4.SetValue(Grid.RowProperty, 0);
                __Label4.SetValue(Grid.ColumnProperty, 3);
                __Label4.SetBinding(Label.TextProperty, new Binding("nLimitAmount", stringFormat: "{0:C}"));
                __Label4.VerticalOptions = LayoutOptions.Center;
                __Label4.HorizontalOptions = LayoutOptions.End;
                __Label4.FontSize = 12;
                __Label4.SetBinding(Element.AutomationIdProperty, new Binding("cDescription", stringFormat: "aid_{0}PostTaxDeductionLimitAmount_label"));
                __rootElement.Children.Add(__Label4);

                CommonUI.Controls.NOVALabel __Label5 = new CommonUI.Controls.NOVALabel();
                __Label5.SetValue(Grid.RowProperty, 0);
                __Label5.SetValue(Grid.ColumnProperty, 4);
                __Label5.SetBinding(Label.TextProperty, new Binding("cPayee"));
                __Label5.VerticalOptions = LayoutOptions.Center;
                __Label5.HorizontalOptions = LayoutOptions.Start;
                __Label5.FontSize = 12;
                __Label5.SetBinding(Element.AutomationIdProperty, new Binding("cDescription", stringFormat: "aid_{0}PostTaxDeductionPayee_label"));
                __rootElement.Children.Add(__Label5);

                return __rootElement;
            }
        }
    }
}
