/*
 * Builds, in code, the list cell that shows one caption beside its value. The cell is a one-row
 * grid: the first column sizes to the bold caption, and the second column takes the remaining
 * width, with the value aligned to its right edge. Both labels bind by name to cCaption and cValue
 * of the cell's binding context and take their text colours from resources.
 */
using CommonUI.Controls;
using Xamarin.Forms;

namespace CommonUI.Views
{
    public partial class HomeView : ContentPage
    {
        private sealed partial class CaptionValueCellTemplate
        {
            internal object LoadDataTemplate()
            {
                ViewCell viewCell = new ViewCell();

                NOVAGrid grid = new NOVAGrid
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.Transparent
                };
                // The caption column sizes to its text and the value column gets whatever width is
                // left, so the value's End alignment places it against the cell's right edge.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                NOVALabel captionLabel = new NOVALabel
                {
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    FontSize = 14,
                    FontAttributes = FontAttributes.Bold,
                    LineBreakMode = LineBreakMode.TailTruncation
                };
                Grid.SetRow(captionLabel, 0);
                Grid.SetColumn(captionLabel, 0);
                captionLabel.SetBinding(Label.TextProperty, "cCaption");
                // SetDynamicResource is used instead of a fixed colour, so the text follows the
                // TableLabel resource and changes when that resource is replaced at run time.
                captionLabel.SetDynamicResource(Label.TextColorProperty, "TableLabel");
                grid.Children.Add(captionLabel);

                NOVALabel valueLabel = new NOVALabel
                {
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.End,
                    FontSize = 14
                };
                Grid.SetRow(valueLabel, 0);
                Grid.SetColumn(valueLabel, 1);
                // The binding is by property name, so a binding context without cValue leaves the
                // label empty rather than failing to compile.
                valueLabel.SetBinding(Label.TextProperty, "cValue");
                valueLabel.SetDynamicResource(Label.TextColorProperty, "TableValue");
                grid.Children.Add(valueLabel);

                viewCell.View = grid;
                return viewCell;
            }
        }
    }
}
