/*
 * Builds a two-column row template in which each item becomes a grid with a bold, wrapping caption
 * on the left and its wrapping value on the right. Text and automation ids are bound to cCaption,
 * cValue and cField on the row's binding context.
 */
using CommonUI.Controls;
using CommonUI.Models;
using CommonUI.Resources;
using Xamarin.Forms;

namespace CommonUI.Views
{
    public partial class EmployeeHRProfileView
    {
        private DataTemplate LoadDataTemplate()
        {
            // The factory lambda runs for each row it realizes, so each row gets its own grid and
            // labels.
            return new DataTemplate(() =>
            {
                // Two equal star columns split the width evenly, e.g. 300 units gives 150 each,
                // and the single Auto row grows to fit the taller wrapped label.
                var frameGrid = new NOVAGrid
                {
                    Padding = 0,
                    BackgroundColor = Color.Transparent,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) },
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                    }
                };
                var thisCaptionContentView = new NOVAContentView { Padding = new Thickness(0, 2, 0, 1) };
                var thisLabel = new NOVALabel { VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.Start,
                    FontSize = 14, FontAttributes = FontAttributes.Bold, LineBreakMode = LineBreakMode.WordWrap,
                };
                thisLabel.SetBinding(NOVALabel.TextProperty, new Binding("cCaption"));
                // A dynamic resource keeps the color tracking "DefaultText", so a theme change
                // also recolors rows already shown.
                thisLabel.SetDynamicResource(NOVALabel.TextColorProperty, "DefaultText");
                // For example, a cField of "Title" gives the id aid_JITitleCaption_label.
                thisLabel.SetBinding(Label.AutomationIdProperty, new Binding("cField",stringFormat:"aid_JI{0}Caption_label"));
                thisCaptionContentView.Content = thisLabel;
                frameGrid.Children.Add(thisCaptionContentView, 0, 0);

                var thisContentView = new NOVAContentView { Padding = new Thickness(0, 2, 0, 1) };
                var valueLabel = new NOVALabel { VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.Start, FontSize = 14,
                   LineBreakMode = LineBreakMode.WordWrap
                };
                valueLabel.SetBinding(NOVALabel.TextProperty, new Binding("cValue"));
                valueLabel.SetDynamicResource(NOVALabel.TextColorProperty, "TableValue");
                // The same cField with a Value suffix keeps the caption and value ids distinct for
                // each field.
                valueLabel.SetBinding(Label.AutomationIdProperty, new Binding("cField", stringFormat: "aid_JI{0}Value_label"));
                thisContentView.Content = valueLabel;
                
                frameGrid.Children.Add(thisContentView, 1, 0);
     
               return frameGrid;
            });
        }
    }
}
