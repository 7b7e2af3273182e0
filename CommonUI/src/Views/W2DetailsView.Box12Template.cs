/*
 * Builds the W2 details page from one data row and supplies the row template for Box 12 entries.
 * The constructor wraps the row in a W2DetailsViewModel and makes it the binding context, and
 * OnAppearing asks that view model to set up its boxes. Each Box 12 entry becomes a three-column
 * grid of sequence, code and amount labels. FindConverter supplies the sequence label's converter
 * from page or application resources.
 */
using CommonUI.Controls;
using CommonUI.Converters;
using CommonUI.Converters.W2DetailsConverters;
using CommonUI.Helpers;
using CommonUI.Interface;
using CommonUI.Resources;
using CommonUI.ViewModels;
using System.Data;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class W2DetailsView : ContentPage
    {
        public W2DetailsView(DataRow dr)
        {
            // Runs before the binding context is set, so the views declared for the page already
            // exist when the row's view model reaches them.
            InitializeComponent();
            BindingContext = new W2DetailsViewModel(dr);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Runs on every appearance, not only the first; if the binding context has been
            // replaced by another type, the pattern match skips setup.
            if (BindingContext is W2DetailsViewModel viewModel)
                viewModel.SetupBoxes();
        }

        private DataTemplate CreateBox12Template()
        {
            // The factory runs once per list item, so each entry gets its own grid, labels and
            // bindings, and the converter lookup below repeats for each one.
            return new DataTemplate(() =>
            {
                var grid = new NOVAGrid
                {
                    BackgroundColor = Color.Transparent,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto }
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(40) },
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Auto }
                    }
                };

                var sequenceLabel = new NOVALabel
                {
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    FontSize = 16,
                    FontAttributes = FontAttributes.Bold
                };
                // The converter's result goes through "12{0}."; if FindConverter returns null, the
                // raw sequence value is formatted instead.
                sequenceLabel.SetBinding(Label.TextProperty,
                    new Binding("sequence", converter: FindConverter("Box12SeqToLetterConverter"), stringFormat: "12{0}."));
                // With sequence 3 and code "D", the id is "aid_sequence3codeDSequenceBox12_label",
                // so it is unique per sequence and code pair.
                sequenceLabel.SetBinding(Element.AutomationIdProperty,
                    new MultiBinding { Bindings = { new Binding("sequence"), new Binding("code") }, StringFormat = "aid_sequence{0}code{1}SequenceBox12_label" });
                grid.Children.Add(sequenceLabel, 0, 0);

                var codeLabel = new NOVALabel
                {
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    FontSize = 16,
                    FontAttributes = FontAttributes.Bold
                };
                codeLabel.SetBinding(Label.TextProperty, new Binding("code"));
                codeLabel.SetBinding(Element.AutomationIdProperty,
                    new MultiBinding { Bindings = { new Binding("sequence"), new Binding("code") }, StringFormat = "aid_sequence{0}code{1}CodeBox12_label" });
                grid.Children.Add(codeLabel, 1, 0);

                var amountLabel = new NOVALabel
                {
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.End,
                    FontSize = 16
                };
                // For a numeric amount, 1234.5 becomes "1,234.50" under en-US.
                amountLabel.SetBinding(Label.TextProperty, new Binding("amount", stringFormat: "{0:N}"));
                amountLabel.SetBinding(Element.AutomationIdProperty,
                    new MultiBinding { Bindings = { new Binding("sequence"), new Binding("code") }, StringFormat = "aid_sequence{0}code{1}AmountBox12_label" });
                grid.Children.Add(amountLabel, 2, 0);

                return grid;
            });
        }

        private IValueConverter FindConverter(string key)
        {
            // The page's resources are checked first. If the page has the key but the value is not
            // a converter, the result is null and application resources are not searched.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value as IValueConverter;

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as IValueConverter;

            return null;
        }
    }
}
