/*
 * Builds the row template used to display About fields, one row per bound item whose properties
 * cCaption, cValue, cField and bShowLink drive it. Each row is a one-row, two-column grid: the
 * bold caption sits in the left cell, and the right cell holds two stacked views showing the same
 * cValue. The bShowLink flag makes exactly one of them visible, either a plain value label or a
 * bold, tappable link label. Tapping the link runs a command taken from the page's context, with
 * the row item as its parameter.
 */
using CommonUI.ContentViews;
using CommonUI.Controls;
using CommonUI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace CommonUI.Views
{
    public partial class EmployeeHRProfileView : ContentPage
    {
        /// <summary>
        /// DataTemplate to load the About fields dynamically 
        /// </summary>
        object LoadDataTemplate()
        {
            // The factory lambda runs once for every realized row, so each row gets its own grid,
            // labels and tap recognizer instead of sharing instances.
            DataTemplate myDataTemplate = new DataTemplate(() =>
            {
                // build your data template layout
                var grid = new NOVAGrid
                {
                    BackgroundColor = Color.Transparent,
                    RowDefinitions =
                  {
                      new RowDefinition {
                          // An Auto row height lets the row grow to fit a caption that wraps onto
                          // several lines.
                          Height = new GridLength(1.0, GridUnitType.Auto)
                      }
                  },
                    ColumnDefinitions =
                  {
                      new ColumnDefinition {
                          // Two equal Star columns split the width evenly between the caption and
                          // the value.
                          Width = new GridLength(1.0,
                          GridUnitType.Star)
                      },
                      new ColumnDefinition {
                          Width = new GridLength(1.0,
                          GridUnitType.Star)
                      }
                  },
                    Padding = new Thickness(0)
                };

                // Caption view
                var novaCaptionContentView1 =
                     new NOVAContentView
                     {
                         Padding = new Thickness(0, 2, 0, 1)
                     };

                var captionLbl = new NOVALabel
                {
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 14,
                    LineBreakMode = LineBreakMode.WordWrap
                };
                captionLbl.SetBinding(Label.TextProperty, new Binding("cCaption"));
                // SetDynamicResource keeps the colour linked to the "DefaultText" resource, so
                // replacing that resource at runtime recolours existing rows.
                captionLbl.SetDynamicResource(Label.TextColorProperty, "DefaultText");
                // The stringFormat builds per-field automation ids, for example cField "Email"
                // gives "aid_ECEmailCaption_label".
                captionLbl.SetBinding(Label.AutomationIdProperty, new Binding("cField", stringFormat: "aid_EC{0}Caption_label"));
                novaCaptionContentView1.Content = captionLbl;
                grid.Children.Add(novaCaptionContentView1, 0, 0);

                //View
                var novaValueContentView1 =
                     new NOVAContentView
                     {
                         Padding = new Thickness(0, 2, 0, 1)
                     };
                // The inverted flag shows this plain value only when bShowLink is false, the
                // reverse of the link view below.
                novaValueContentView1.SetBinding(VisualElement.IsVisibleProperty, new Binding("bShowLink", converter: (IValueConverter)Application.Current.Resources["ReverseBooleanConverter"]));

                var valueLbl = new NOVALabel
                {
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    FontSize = 14
                };
                valueLbl.SetBinding(Label.TextProperty, new Binding("cValue"));
                valueLbl.SetDynamicResource(Label.TextColorProperty, "TableValue");
                valueLbl.SetBinding(Label.AutomationIdProperty, new Binding("cField", stringFormat: "aid_EC{0}Value_label"));
                novaValueContentView1.Content = valueLbl;
                // This view shares cell (1,0) with the link view, so exactly one of the two is
                // visible there at any time.
                grid.Children.Add(novaValueContentView1, 1, 0);

                //Link Binding
                var novaLinkValueContentView1 =
                     new NOVAContentView
                     {
                         Padding = new Thickness(0, 2, 0, 1)
                     };
                // The link view is visible only when bShowLink is true.
                novaLinkValueContentView1.SetBinding(VisualElement.IsVisibleProperty, new Binding("bShowLink"));

                var linkValueLbl = new NOVALabel
                {
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 14
                };

                linkValueLbl.SetBinding(Label.TextProperty, new Binding("cValue"));
                linkValueLbl.SetDynamicResource(Label.TextColorProperty, "Link");

                linkValueLbl.SetBinding(Label.AutomationIdProperty, new Binding("cField", stringFormat: "aid_EC{0}Value_link"));
                var tapGestureRecognizerLink = new TapGestureRecognizer();
                // The command binding uses HRProfilePage as its source, so OnLinkTapCommand is
                // looked up on that element's BindingContext rather than on the row item.
                tapGestureRecognizerLink.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OnLinkTapCommand", source: HRProfilePage));
                // The "." path passes the whole row item to the command, letting the handler tell
                // which field was tapped.
                tapGestureRecognizerLink.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

                linkValueLbl.GestureRecognizers.Add(tapGestureRecognizerLink);
                novaLinkValueContentView1.Content = linkValueLbl;
                grid.Children.Add(novaLinkValueContentView1, 1, 0);
                return grid;
            });
            // The template is returned as object, so a caller must cast it to DataTemplate to use
            // it as one.
            return myDataTemplate;
        }
    }
}
