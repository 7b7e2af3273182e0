/*
 * Builds the template for each function-key item: a single-row grid holding a tappable grid with a
 * bold, wrapping label. The label shows the item's Text, coloured from IsEnabled by a converter
 * that FindConverter looks up by key. A tap runs the page's navigation command with the item.
 */
using CommonUI.Controls;
using Xamarin.Forms;

namespace CommonUI.Views
{
    public partial class TimeDashboardView
    {
        DataTemplate CreateFunctionKeyItemTemplate() => new DataTemplate(() =>
        {
            var outerGrid = new NOVAGrid { RowSpacing = 0 };
            outerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var itemGrid = new NOVAGrid();
            Grid.SetRow(itemGrid, 0);
            Grid.SetColumn(itemGrid, 0);
            // An item with Index 3 gets the automation id aid_3FunctionKey_layout.
            itemGrid.SetBinding(AutomationIdProperty, new Binding("Index", stringFormat: "aid_{0}FunctionKey_layout"));
            itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var tapGesture = new TapGestureRecognizer();
            // The command lives on the page's binding context, not on the item, so the binding
            // uses the page as its source.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty,
                new Binding("BindingContext.NavigationItemTapCommand", source: TimeDashboardPage));
            // The path "." passes the tapped item itself as the parameter.
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            itemGrid.GestureRecognizers.Add(tapGesture);

            var label = new NOVALabel
            {
                Padding = new Thickness(5, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                LineBreakMode = LineBreakMode.WordWrap
            };
            Grid.SetRow(label, 0);
            Grid.SetColumn(label, 0);
            label.SetBinding(Label.TextProperty, new Binding("Text"));
            label.SetBinding(Label.TextColorProperty,
                new Binding("IsEnabled", converter: FindConverter("EnabledToTextColorForMenuConverter")));

            itemGrid.Children.Add(label);
            outerGrid.Children.Add(itemGrid);
            return outerGrid;
        });

        IValueConverter FindConverter(string key)
        {
            // View resources win over application ones; a key found here that is not a converter
            // returns null without checking the application.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value as IValueConverter;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as IValueConverter;
            return null;
        }
    }
}
