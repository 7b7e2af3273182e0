/*
 * Builds, in code, the list cell for one time-off entry: a header band bound to HeaderText stacked
 * above a detail grid with translated titles and bound StartDate, EndDate and Comments values.
 * LoadDataTemplate composes the cell, and two helpers create the title and value cells, each
 * already placed by row and column. Every color comes from a named dynamic resource, so a running
 * theme change recolors existing cells. Title text is translated once, when the cell is built.
 */
#pragma warning disable NDE

using CommonUI.Controls;
using CommonUI.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    public partial class TimeOffHRView : ContentPage
    {
        private sealed partial class TimeOffItemTemplate
        {
            /// <summary>
            /// Returns a new NOVAViewCell on each call, so each list row gets its own view tree;
            /// bindings resolve against whatever BindingContext the list assigns to that cell.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var headerLabel = new NOVALabel
                {
                    FontSize = 16,
                    FontAttributes = FontAttributes.Bold,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Start
                };
                // Binding path without a source, so it reads HeaderText from the item bound to the
                // cell.
                headerLabel.SetBinding(Label.TextProperty, new Binding("HeaderText"));
                headerLabel.SetDynamicResource(Label.TextColorProperty, "TableHeaderText");

                var headerLayout = new NOVAStackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0,
                    Padding = new Thickness(15, 5)
                };
                headerLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "TableHeader");
                // Row 0 of rootGrid; the detail grid takes row 1, which keeps the header above the
                // details.
                Grid.SetRow(headerLayout, 0);
                headerLayout.Children.Add(headerLabel);

                // Four Auto rows: three title/value pairs in rows 0 to 2 and the comment text in
                // row 3. The Auto first column sizes to the widest title, and the Star column
                // takes the remaining width.
                var detailGrid = new NOVAGrid
                {
                    Padding = new Thickness(15, 5),
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Star },
                    },
                };
                detailGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "TableBackground");
                Grid.SetRow(detailGrid, 1);

                detailGrid.Children.Add(CreateTitleLabel("StartDate", 0));
                // StartDate uses a fixed month/day/year pattern without leading zeros, while
                // EndDate below uses "d", the current culture's short date pattern, so the two may
                // render differently outside cultures that match M/d/yyyy.
                detailGrid.Children.Add(CreateValueLayout("StartDate", "{0:M/d/yyyy}", 0));
                detailGrid.Children.Add(CreateTitleLabel("EndDate", 1));
                detailGrid.Children.Add(CreateValueLayout("EndDate", "{0:d}", 1));
                detailGrid.Children.Add(CreateTitleLabel("Comments", 2));

                var lblComments = new NOVALabel
                {
                    VerticalOptions = LayoutOptions.Start,
                    FontSize = 14,
                    LineBreakMode = LineBreakMode.WordWrap
                };
                lblComments.SetBinding(Label.TextProperty, new Binding("Comments"));
                lblComments.SetDynamicResource(Label.TextColorProperty, "TableValue");
                // Row 3, column 0, with no column span, puts the comment text under its title in
                // the Auto-width column.
                Grid.SetRow(lblComments, 3);
                Grid.SetColumn(lblComments, 0);
                detailGrid.Children.Add(lblComments);

                // RowSpacing 0 keeps the header band flush against the detail background.
                var rootGrid = new NOVAGrid
                {
                    RowSpacing = 0,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                    },
                };
                rootGrid.Children.Add(headerLayout);
                rootGrid.Children.Add(detailGrid);

                return new NOVAViewCell
                {
                    View = rootGrid
                };
            }

            /// <summary>
            /// The text is set once from Translate rather than bound, so the title stays fixed
            /// after the cell is built; row and column are set here so callers only add the label.
            /// </summary>
            private static NOVALabel CreateTitleLabel(string textKey, int row)
            {
                var label = new NOVALabel
                {
                    Text = Translate(textKey),
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    FontSize = 14,
                    FontAttributes = FontAttributes.Bold
                };
                label.SetDynamicResource(Label.TextColorProperty, "TableLabel");
                Grid.SetRow(label, row);
                Grid.SetColumn(label, 0);
                return label;
            }

            /// <summary>
            /// Wraps the bound label in a horizontal stack with HorizontalOptions End, which pushes
            /// the value to the right edge of the Star column.
            /// </summary>
            private static NOVAStackLayout CreateValueLayout(string path, string stringFormat, int row)
            {
                var valueLabel = new NOVALabel
                {
                    VerticalOptions = LayoutOptions.Start,
                    FontSize = 14
                };
                // stringFormat is applied to the bound value, so a null or empty format leaves the
                // value's default string.
                valueLabel.SetBinding(Label.TextProperty, new Binding(path, stringFormat: stringFormat));
                valueLabel.SetDynamicResource(Label.TextColorProperty, "TableValue");

                var layout = new NOVAStackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.End
                };
                Grid.SetRow(layout, row);
                Grid.SetColumn(layout, 1);
                layout.Children.Add(valueLabel);
                return layout;
            }

            private static string Translate(string key)
            {
                // Calls the markup extension directly with a null service provider and casts the
                // result to string, which returns the translation for key at build time.
                return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
            }
        }
    }
}
