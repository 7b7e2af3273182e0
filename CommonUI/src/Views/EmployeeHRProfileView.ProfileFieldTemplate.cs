/*
 * Builds the page that lists an employee's HR profile as caption and value rows. The constructor
 * loads the XAML and sets the page title from a localized resource. CreateProfileFieldTemplate
 * returns a row template whose controls bind to each item's cCaption, cValue, cField and bShowLink
 * properties. Column 2 holds either plain value text or a tappable link, and a tap runs
 * OnLinkTapCommand from HRProfilePage's binding context.
 */
using CommonUI.Controls;
using FenteRio.Data;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeHRProfileView : ContentPage
    {
        public EmployeeHRProfileView()
        {
            // Must run before the next line, because mPageNameLabel is created by
            // InitializeComponent.
            InitializeComponent();
            mPageNameLabel.Text = NOVALocalizer.Resources.Translate("Label_HRProfile");
        }

        private DataTemplate CreateProfileFieldTemplate()
        {
            // The factory lambda runs for every cell the template creates, so each row gets its
            // own grid and labels.
            return new DataTemplate(() =>
            {
                // The columns are 5-unit gutters at both edges, with the rest split 3:5 between
                // caption and value. For example, a width of 800 minus 20 padding and 10 of
                // gutters leaves 770, giving about 289 for the caption and 481 for the value.
                var grid = new NOVAGrid
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(10),
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto }
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(5) },
                        new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(5) }
                    }
                };

                var captionLabel = new NOVALabel
                {
                    VerticalOptions = LayoutOptions.Center,
                    FontSize = 14,
                    FontAttributes = FontAttributes.Bold
                };
                Grid.SetRow(captionLabel, 0);
                Grid.SetColumn(captionLabel, 1);
                captionLabel.SetBinding(Label.TextProperty, "cCaption");
                // The automation id comes from cField, so a cField of "Name" yields
                // "aid_NameCaption_label".
                captionLabel.SetBinding(Element.AutomationIdProperty, new Binding("cField", stringFormat: "aid_{0}Caption_label"));
                captionLabel.SetDynamicResource(Label.TextColorProperty, "TableLabel");
                grid.Children.Add(captionLabel);

                // Page resources are checked first, then application resources; if neither has the
                // key, the application indexer throws.
                var reverseBooleanConverter = (IValueConverter)(Resources.TryGetValue("ReverseBooleanConverter", out var converter)
                    ? converter
                    : Application.Current.Resources["ReverseBooleanConverter"]);

                var valueLabel = new NOVALabel
                {
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    FontSize = 14
                };
                Grid.SetRow(valueLabel, 0);
                Grid.SetColumn(valueLabel, 2);
                valueLabel.SetBinding(Label.TextProperty, "cValue");
                valueLabel.SetBinding(Element.AutomationIdProperty, new Binding("cField", stringFormat: "aid_{0}Value_label"));
                // Visibility is bShowLink passed through the converter, while the link label in
                // the same cell binds bShowLink directly.
                valueLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("bShowLink", converter: reverseBooleanConverter));
                valueLabel.SetDynamicResource(Label.TextColorProperty, "TableValue");
                grid.Children.Add(valueLabel);

                var linkLabel = new NOVALabel
                {
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    FontSize = 14,
                    FontAttributes = FontAttributes.Bold
                };
                Grid.SetRow(linkLabel, 0);
                Grid.SetColumn(linkLabel, 2);
                linkLabel.SetBinding(Label.TextProperty, "cValue");
                linkLabel.SetBinding(Element.AutomationIdProperty, new Binding("cField", stringFormat: "aid_{0}Value_label"));
                linkLabel.SetDynamicResource(Label.TextColorProperty, "Link");
                linkLabel.SetBinding(VisualElement.IsVisibleProperty, "bShowLink");

                var linkTap = new TapGestureRecognizer();
                // The source is HRProfilePage, so the command is read from that element's binding
                // context rather than from the row item.
                linkTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OnLinkTapCommand", source: HRProfilePage));
                // "." passes the whole row item as the command parameter.
                linkTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                linkLabel.GestureRecognizers.Add(linkTap);
                grid.Children.Add(linkLabel);

                return new NOVAViewCell { View = grid };
            });
        }
    }
}
