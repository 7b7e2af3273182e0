/*
 * Builds the visual tree for one section of the HR profile in code. The result is a grid with a
 * 35-unit header row showing the bound Name on a themed background. Its auto-sized second row is a
 * vertical stack that repeats an item template for each entry of the bound displayList. Each
 * generated item receives the same root page reference.
 */
using CommonUI.Controls;
using CommonUI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    public partial class EmployeeHRProfileView : ContentPage
    {
        private sealed partial class SectionTemplate
        {
            /// <summary>
            /// Builds a new grid on every call. The bindings are relative paths, so the grid takes
            /// its values from whatever BindingContext the section is given.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var sectionGrid = new NOVAGrid
                {
                    RowSpacing = 0,
                    Padding = new Thickness(15, 0),
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                sectionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                sectionGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(35) });
                // The header row stays at 35 units, while this row grows with the number of items.
                sectionGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var headerGrid = new NOVAGrid
                {
                    Padding = new Thickness(10, 5)
                };
                Grid.SetRow(headerGrid, 0);
                // Dynamic resources let the colours follow theme changes while the page is shown.
                headerGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "TableHeader");
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var nameLabel = new NOVALabel();
                Grid.SetColumn(nameLabel, 0);
                nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
                nameLabel.FontSize = 16;
                nameLabel.FontAttributes = FontAttributes.Bold;
                nameLabel.SetDynamicResource(Label.TextColorProperty, "TableHeaderText");
                nameLabel.VerticalOptions = LayoutOptions.Center;
                nameLabel.HorizontalOptions = LayoutOptions.Start;
                nameLabel.LineBreakMode = LineBreakMode.WordWrap;
                nameLabel.AutomationId = "aid_ECName_label";
                headerGrid.Children.Add(nameLabel);
                sectionGrid.Children.Add(headerGrid);

                var itemsLayout = new NOVAStackLayout();
                Grid.SetRow(itemsLayout, 1);
                Grid.SetColumn(itemsLayout, 0);
                itemsLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "TableBackground");
                // Each element of displayList becomes the BindingContext of one generated item.
                itemsLayout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("displayList"));
                itemsLayout.Orientation = StackOrientation.Vertical;
                itemsLayout.Spacing = 0;
                itemsLayout.Padding = new Thickness(10);
                // This factory runs once per item, so each item gets a fresh ItemTemplate with
                // root copied from this section template.
                var itemTemplate = new DataTemplate(() => new ItemTemplate { root = root }.LoadDataTemplate());
                BindableLayout.SetItemTemplate(itemsLayout, itemTemplate);
                sectionGrid.Children.Add(itemsLayout);

                return sectionGrid;
            }

            internal sealed partial class ItemTemplate
            {
                /// <summary>
                /// Assigned by the object initializer in the item factory; the empty constructor
                /// leaves it null.
                /// </summary>
                internal EmployeeHRProfileView root;

                public ItemTemplate()
                {
                }
            }
        }
    }
}
