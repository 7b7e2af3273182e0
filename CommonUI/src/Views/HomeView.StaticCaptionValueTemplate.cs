/*
 * Builds a list-row template that shows a bold caption on the left and its value on the right of a
 * single grid row, with text bound from each item's cCaption and cValue and colors taken from the
 * TableLabel and TableValue resources.
 */
using CommonUI.Controls;
using CommonUI.Model.DataModel;
using CommonUI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeView : ContentPage
    {
        private static DataTemplate CreateCaptionValueTemplate()
        {
            // The factory runs for every cell the list creates, so each row gets its own grid and
            // labels.
            return new DataTemplate(() =>
            {
                var grid = new NOVAGrid
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.Transparent
                };
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // The auto column shrinks to the caption's width, and the star column below takes
                // all remaining width.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var captionLabel = new NOVALabel();
                Grid.SetRow(captionLabel, 0);
                Grid.SetColumn(captionLabel, 0);
                captionLabel.SetBinding(Label.TextProperty, "cCaption");
                captionLabel.VerticalOptions = LayoutOptions.Start;
                captionLabel.HorizontalOptions = LayoutOptions.Start;
                captionLabel.FontSize = 14;
                captionLabel.FontAttributes = FontAttributes.Bold;
                // A dynamic resource, unlike a fixed color, updates if the TableLabel entry is
                // replaced at runtime.
                captionLabel.SetDynamicResource(Label.TextColorProperty, "TableLabel");
                grid.Children.Add(captionLabel);

                var valueLabel = new NOVALabel();
                Grid.SetRow(valueLabel, 0);
                Grid.SetColumn(valueLabel, 1);
                valueLabel.SetBinding(Label.TextProperty, "cValue");
                valueLabel.VerticalOptions = LayoutOptions.Start;
                // End alignment pushes the value to the right edge of the star column.
                valueLabel.HorizontalOptions = LayoutOptions.End;
                valueLabel.FontSize = 14;
                valueLabel.SetDynamicResource(Label.TextColorProperty, "TableValue");
                grid.Children.Add(valueLabel);

                // The grid is wrapped in a ViewCell because list views expect each template to
                // produce a cell.
                return new ViewCell { View = grid };
            });
        }
    }
}
