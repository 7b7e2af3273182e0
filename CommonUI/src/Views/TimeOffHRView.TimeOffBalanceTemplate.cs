/*
 * Builds in code the list cell that shows one time-off balance: a header with the bound HeaderText
 * above a two-column table of Taken, Accrued, Adjusted and Carryover amounts. LoadDataTemplate
 * builds the cell. It uses CreateCaption for the translated left-hand labels and CreateAmount for
 * the value-and-unit pair on the right of each row. Before building the rows, it looks up the
 * TimeOffHRPage element and the NullVisibilityConverter resource by walking parentValues through
 * FindReference and FindResource. Amounts bind to the cell's item, while each unit label binds to
 * that page's BindingContext. Colors are dynamic resources, so later theme changes reach cells
 * already built.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;

using CommonUI.Controls;
using CommonUI.Resources;

namespace CommonUI.Views {
    public partial class TimeOffHRView : global::Xamarin.Forms.ContentPage {
        private sealed partial class TimeOffBalanceTemplate {
            internal object LoadDataTemplate ()
            {
                var cell = new NOVAViewCell ();
                NameScope.SetNameScope (cell, new NameScope ());

                var layout = new NOVAGrid {
                    RowSpacing = 0d
                };
                layout.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
                layout.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });

                var header = new NOVAStackLayout {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0d,
                    Padding = new Thickness (15d, 5d)
                };
                Grid.SetRow (header, 0);
                header.SetDynamicResource (VisualElement.BackgroundColorProperty, "TableHeader");

                var headerLabel = new NOVALabel {
                    FontSize = 16d,
                    FontAttributes = FontAttributes.Bold,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Start
                };
                headerLabel.SetBinding (Label.TextProperty, new Binding ("HeaderText"));
                headerLabel.SetDynamicResource (Label.TextColorProperty, "TableHeaderText");
                header.Children.Add (headerLabel);
                layout.Children.Add (header);

                var table = new NOVAGrid {
                    Padding = new Thickness (15d, 5d)
                };
                Grid.SetRow (table, 1);
                table.SetDynamicResource (VisualElement.BackgroundColorProperty, "TableBackground");
                // There are four auto-height rows: Taken is 0, Accrued 1, Adjusted 2 and Carryover
                // 3. Column 0 sizes to its widest caption and column 1 takes the remaining width,
                // where each amount stack sits at the end.
                for (int i = 0; i < 4; i++)
                    table.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
                table.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Auto });
                table.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Star });

                // The page is looked up once and passed to every CreateAmount, so all four unit
                // labels share one source. It is null when no parent value's name scope holds that
                // name.
                var page = FindReference ("TimeOffHRPage");

                table.Children.Add (CreateCaption ("Taken", 0));
                table.Children.Add (CreateAmount ("TakenAmount", 0, page));

                table.Children.Add (CreateCaption ("Accrued", 1));
                table.Children.Add (CreateAmount ("AccruedAmount", 1, page));

                // This is null when the key is in neither the parents' resources nor the
                // application's, and then both Adjusted bindings below have no converter.
                var nullVisibilityConverter = FindResource ("NullVisibilityConverter") as IValueConverter;

                var adjustedCaption = CreateCaption ("Adjusted", 2);
                // The caption and amount of row 2 bind their visibility to the same AdjustedAmount
                // value, so they show or hide together. The other three rows have no such binding.
                adjustedCaption.SetBinding (VisualElement.IsVisibleProperty, new Binding ("AdjustedAmount", converter: nullVisibilityConverter));
                table.Children.Add (adjustedCaption);

                var adjustedAmount = CreateAmount ("AdjustedAmount", 2, page);
                adjustedAmount.SetBinding (VisualElement.IsVisibleProperty, new Binding ("AdjustedAmount", converter: nullVisibilityConverter));
                table.Children.Add (adjustedAmount);

                table.Children.Add (CreateCaption ("Carryover", 3));
                table.Children.Add (CreateAmount ("CarryoverAmount", 3, page));

                layout.Children.Add (table);
                cell.View = layout;
                return cell;
            }

            /// <summary>
            /// The caption goes in column 0 of the given row. textKey is translated once, when the
            /// cell is built, so the text is fixed rather than bound.
            /// </summary>
            static NOVALabel CreateCaption (string textKey, int row)
            {
                var label = new NOVALabel {
                    Text = (string)((IMarkupExtension)new TranslateExtension { Text = textKey }).ProvideValue (null),
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    FontSize = 14d,
                    FontAttributes = FontAttributes.Bold
                };
                Grid.SetRow (label, row);
                Grid.SetColumn (label, 0);
                label.SetDynamicResource (Label.TextColorProperty, "TableLabel");
                return label;
            }

            static NOVAStackLayout CreateAmount (string path, int row, object page)
            {
                var stack = new NOVAStackLayout {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.End
                };
                Grid.SetRow (stack, row);
                Grid.SetColumn (stack, 1);

                var amount = new NOVALabel {
                    VerticalOptions = LayoutOptions.Start,
                    FontSize = 14d
                };
                // N2 gives two decimals with group separators, so 1234.5 shows as 1,234.50 in a
                // culture that uses commas and points.
                amount.SetBinding (Label.TextProperty, new Binding (path, stringFormat: "{0:N2}"));
                amount.SetDynamicResource (Label.TextColorProperty, "TableValue");
                stack.Children.Add (amount);

                var unit = new NOVALabel {
                    VerticalOptions = LayoutOptions.Start,
                    FontSize = 14d
                };
                // The unit comes from the page's BindingContext rather than the item, so every row
                // shows the same unit.
                unit.SetBinding (Label.TextProperty, new Binding ("BindingContext.UnitType", source: page));
                unit.SetDynamicResource (Label.TextColorProperty, "TableValue");
                stack.Children.Add (unit);

                return stack;
            }

            /// <summary>
            /// Returns the first non-null match from the name scopes of parentValues, in their
            /// enumeration order. Values that are not a BindableObject, or have no name scope, are
            /// skipped.
            /// </summary>
            object FindReference (string name)
            {
                foreach (var value in parentValues) {
                    if (value is BindableObject bindable) {
                        var found = NameScope.GetNameScope (bindable)?.FindByName (name);
                        if (found != null)
                            return found;
                    }
                }
                return null;
            }

            /// <summary>
            /// parentValues are searched first, in order, so a key on a parent element wins over
            /// the same key in application resources. Elements with null Resources are passed over.
            /// </summary>
            object FindResource (string key)
            {
                foreach (var value in parentValues) {
                    if (value is VisualElement element && element.Resources != null && element.Resources.TryGetValue (key, out var resource))
                        return resource;
                }
                // Falls back to the current application's resources, and returns null when there
                // is no current application or no such key.
                var appResources = Application.Current?.Resources;
                if (appResources != null && appResources.TryGetValue (key, out var appResource))
                    return appResource;
                return null;
            }
        }
    }
}
