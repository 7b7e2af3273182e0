/*
 * Loads this page's XAML at runtime and builds, in code, a two-column row that shows a bound
 * caption beside its bound value. __InitComponentRuntime parses the markup for this page type,
 * then looks up the element named "HRProfilePage" and stores it. The row template reads cCaption,
 * cValue and cField from each item's binding context.
 */
using CommonUI.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    public partial class EmployeeHRProfileView : ContentPage
    {
        private void __InitComponentRuntime()
        {
            Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(CommonUI.Views.EmployeeHRProfileView));
            // Must follow LoadFromXaml, since named elements exist only after the markup has been
            // loaded.
            HRProfilePage = this.FindByName<ContentPage>("HRProfilePage");
        }

        private sealed class ProfileFieldRowTemplate
        {
            /// <summary>
            /// Builds a new grid and labels on every call, so each row gets its own views and none
            /// are shared between items.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var grid = new NOVAGrid
                {
                    Padding = new Thickness(0),
                    BackgroundColor = Color.Transparent
                };
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // Two equal star columns split the width in half: a 360-unit row gives 180 to the
                // caption and 180 to the value.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                var captionLabel = new NOVALabel
                {
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    FontSize = 14,
                    FontAttributes = FontAttributes.Bold,
                    LineBreakMode = LineBreakMode.WordWrap
                };
                captionLabel.SetBinding(Label.TextProperty, new Binding("cCaption"));
                // A dynamic resource, unlike a fixed colour, updates the text colour if the
                // "DefaultText" resource is later replaced.
                captionLabel.SetDynamicResource(Label.TextColorProperty, "DefaultText");
                // The automation id comes from the item's cField: a cField of "Name" gives
                // "aid_PINameCaption_label".
                captionLabel.SetBinding(Element.AutomationIdProperty, new Binding("cField", stringFormat: "aid_PI{0}Caption_label"));

                var captionView = new NOVAContentView
                {
                    Padding = new Thickness(0, 2, 0, 1),
                    Content = captionLabel
                };
                Grid.SetRow(captionView, 0);
                Grid.SetColumn(captionView, 0);
                grid.Children.Add(captionView);

                var valueLabel = new NOVALabel
                {
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    FontSize = 14,
                    LineBreakMode = LineBreakMode.WordWrap
                };
                valueLabel.SetBinding(Label.TextProperty, new Binding("cValue"));
                valueLabel.SetDynamicResource(Label.TextColorProperty, "DefaultText");
                // Same pattern as the caption, so a cField of "Name" gives
                // "aid_PINameValue_label".
                valueLabel.SetBinding(Element.AutomationIdProperty, new Binding("cField", stringFormat: "aid_PI{0}Value_label"));

                var valueView = new NOVAContentView
                {
                    Padding = new Thickness(0, 2, 0, 1),
                    Content = valueLabel
                };
                Grid.SetRow(valueView, 0);
                Grid.SetColumn(valueView, 1);
                grid.Children.Add(valueView);

                return grid;
            }
        }
    }
}
