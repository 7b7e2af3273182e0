/*
 * Builds a one-row table layout for a single state tax entry, showing its description, current
 * amount and year-to-date amount. Each call creates a new grid whose labels bind by path to
 * `cDescription`, `nAmount` and `nYTDAmount`. The bindings name no source, so they resolve against
 * whatever binding context the grid gets. Each label's automation id is built from the
 * description, so rows for different entries get distinct ids.
 */
using CommonUI.Controls;
using CommonUI.Converters.PaycheckDetailsConverters;
using CommonUI.Converters.Shared;
using CommonUI.Resources;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Syncfusion.SfChart.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    public partial class PaycheckDetailsView : ContentPage
    {
        /// <summary>
        /// Nothing is shared between calls: each call builds a new grid and new labels, so every
        /// row gets its own controls.
        /// </summary>
        private NOVAGrid LoadDataTemplate()
        {
            {
                // The columns are a 5-unit gutter, a star column for the description and two fixed
                // 80-unit amount columns. On a 400-unit-wide row, the description gets 400 − 5 −
                // 80 − 80 = 235 units before any column spacing.
                var grid = new global::CommonUI.Controls.NOVAGrid
                {
                    VerticalOptions = global::Xamarin.Forms.LayoutOptions.FillAndExpand,
                    HorizontalOptions = global::Xamarin.Forms.LayoutOptions.FillAndExpand,
                    RowDefinitions =
                    {
                        new global::Xamarin.Forms.RowDefinition
                        {
                            // The single row has Auto height, so it grows to fit its tallest
                            // label.
                            Height = global::Xamarin.Forms.GridLength.Auto,
                        },
                    },
                    ColumnDefinitions =
                    {
                        new global::Xamarin.Forms.ColumnDefinition
                        {
                            // Nothing is placed in column 0. With padding set to zero below, this
                            // column is the only left inset before the description.
                            Width = new global::Xamarin.Forms.GridLength(5),
                        },
                        new global::Xamarin.Forms.ColumnDefinition
                        {
                            Width = global::Xamarin.Forms.GridLength.Star,
                        },
                        new global::Xamarin.Forms.ColumnDefinition
                        {
                            Width = new global::Xamarin.Forms.GridLength(80),
                        },
                        new global::Xamarin.Forms.ColumnDefinition
                        {
                            Width = new global::Xamarin.Forms.GridLength(80),
                        },
                    },
                };
                // A dynamic resource is used instead of a fixed color, so the background follows
                // later changes to the `TableBackground` resource.
                grid.SetDynamicResource(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, "TableBackground");
                grid.SetValue(global::Xamarin.Forms.Layout.PaddingProperty, new global::Xamarin.Forms.Thickness(0));
                // Padding and margin are both zero, so spacing between rows comes only from the
                // parent layout.
                grid.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0));
                {
                    global::CommonUI.Controls.NOVALabel descriptionLabel = new global::CommonUI.Controls.NOVALabel
                    {
                        FontSize = 12,
                        FontAttributes = global::Xamarin.Forms.FontAttributes.Bold,
                        VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center,
                        HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Start,
                    };
                    // The binding has no explicit source, so it reads `cDescription` from the
                    // grid's inherited binding context.
                    descriptionLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding
                    {
                        Path = "cDescription",
                    });
                    // The id is formatted from the description. For example, a description of `CA`
                    // gives `aid_CAStateTaxesDescription_label`.
                    descriptionLabel.SetBinding(global::Xamarin.Forms.Element.AutomationIdProperty, new global::Xamarin.Forms.Binding
                    {
                        Path = "cDescription",
                        StringFormat = "aid_{0}StateTaxesDescription_label",
                    });
                    global::CommonUI.Controls.NOVAGrid.SetColumn(descriptionLabel, 1);
                    descriptionLabel.SetValue(global::Xamarin.Forms.Grid.RowProperty, 0);
                    grid.Children.Add(descriptionLabel);
                }
                {
                    global::CommonUI.Controls.NOVALabel amountLabel = new global::CommonUI.Controls.NOVALabel
                    {
                        FontSize = 12,
                        VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center,
                        HorizontalOptions = global::Xamarin.Forms.LayoutOptions.End,
                    };
                    amountLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding
                    {
                        // `{0:C}` formats the value as currency in the current culture. For
                        // example, 12.5 shows as `$12.50` under en-US.
                        Path = "nAmount",
                        StringFormat = "{0:C}",
                    });
                    amountLabel.SetBinding(global::Xamarin.Forms.Element.AutomationIdProperty, new global::Xamarin.Forms.Binding
                    {
                        // This id is also keyed on the description rather than the amount, so it
                        // stays stable when the amount changes. The `Current` suffix keeps it
                        // distinct from the other two ids in the row.
                        Path = "cDescription",
                        StringFormat = "aid_{0}StateTaxesCurrent_label",
                    });
                    // The current amount goes in the first 80-unit column, and its End alignment
                    // right-aligns the text there.
                    global::CommonUI.Controls.NOVAGrid.SetColumn(amountLabel, 2);
                    amountLabel.SetValue(global::Xamarin.Forms.Grid.RowProperty, 0);
                    grid.Children.Add(amountLabel);
                }
                {
                    global::CommonUI.Controls.NOVALabel ytdAmountLabel = new global::CommonUI.Controls.NOVALabel
                    {
                        FontSize = 12,
                        VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center,
                        HorizontalOptions = global::Xamarin.Forms.LayoutOptions.End,
                    };
                    ytdAmountLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding
                    {
                        // The year-to-date column uses the same currency format, so both amount
                        // columns line up consistently.
                        Path = "nYTDAmount",
                        StringFormat = "{0:C}",
                    });
                    ytdAmountLabel.SetBinding(global::Xamarin.Forms.Element.AutomationIdProperty, new global::Xamarin.Forms.Binding
                    {
                        Path = "cDescription",
                        StringFormat = "aid_{0}StateTaxesYTD_label",
                    });
                    global::CommonUI.Controls.NOVAGrid.SetColumn(ytdAmountLabel, 3);
                    ytdAmountLabel.SetValue(global::Xamarin.Forms.Grid.RowProperty, 0);
                    grid.Children.Add(ytdAmountLabel);
                }
                // The caller receives a complete row that is already populated and bound.
                return grid;
            }
        }
    }
}
