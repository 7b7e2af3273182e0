/*
 * Supplies the data template for one chart legend entry. A header row holds a small coloured dot
 * and the bold item name. Under it is the item's percentage. The dot colour binds to IconColor on
 * the item, and the name and percentage bind through its DataPoint property. Both texts use the
 * DefaultText dynamic resource, so they follow theme changes.
 */
namespace CommonUI.Views
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using CommonUI.ContentViews;

    //[XamlCompilation(XamlCompilationOptions.Compile)] (once per class: PaycheckDetailsView.xaml.cs holds it)
    public partial class PaycheckDetailsView : ContentPage
    {
        private DataTemplate CreateLegendItemTemplate()
        {
            return new DataTemplate(() =>
            {
                // The corner radius of 5.5 is half of the 11-unit side, which turns the square
                // BoxView into a circle.
                var icon = new BoxView
                {
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 11d,
                    WidthRequest = 11d,
                    CornerRadius = new CornerRadius(5.5)
                };
                icon.SetBinding(BoxView.ColorProperty, "IconColor");

                var nameLabel = new Label
                {
                    VerticalTextAlignment = TextAlignment.Center,
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 14d
                };
                // The binding paths are nested. If DataPoint is null, the label simply shows no
                // text.
                nameLabel.SetBinding(Label.TextProperty, "DataPoint.Name");
                nameLabel.SetDynamicResource(Label.TextColorProperty, "DefaultText");

                var header = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };
                header.Children.Add(icon);
                header.Children.Add(nameLabel);

                var percentageLabel = new Label
                {
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    Margin = new Thickness(16d, 0d, 0d, 0d),
                    FontSize = 14d
                };
                percentageLabel.SetBinding(Label.TextProperty, "DataPoint.PercentageValue");
                percentageLabel.SetDynamicResource(Label.TextColorProperty, "DefaultText");

                var container = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Padding = new Thickness(0d),
                    IsTabStop = false
                };
                container.Children.Add(header);
                container.Children.Add(percentageLabel);

                return container;
            });
        }
    }
}
