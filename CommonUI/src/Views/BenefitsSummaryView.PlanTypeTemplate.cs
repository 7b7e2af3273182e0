/*
 * Builds, in code, the item template for one plan type on the benefits summary page.
 * LoadDataTemplate returns a three-row grid: a tappable header, an expandable body, and a one-unit
 * separator. All bindings resolve against the item's binding context, except the tap command,
 * which is read from the root element's binding context. The root element is passed on to a nested
 * EnrollmentPlanTemplate for each enrollment plan, and FindResource looks up converters and styles
 * in the root element's resources before the application's.
 */
using CommonUI.Controls;
using CommonUI.Resources;
using Xamarin.Forms;

namespace CommonUI.Views
{
    public partial class BenefitsSummaryView : ContentPage
    {
        private sealed partial class PlanTypeTemplate
        {
            /// <summary>
            /// Returns a fresh visual tree on each call, so it can serve as the factory for a
            /// DataTemplate and build one tree per item.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var rootGrid = new NOVAGrid();
                rootGrid.RowSpacing = 0d;
                rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // The third row has a fixed height of one unit and holds only the separator at the
                // bottom.
                rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

                // Header row: plan type name, warning icon and expand/collapse sign
                var header = new NOVAGrid();
                Grid.SetRow(header, 0);
                Grid.SetColumn(header, 0);
                header.Padding = new Thickness(5d, 15d);
                header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                // Columns are the name, which takes the leftover width; the warning icon, sized to
                // its content; and a fixed 25-unit slot shared by the plus and minus signs.
                header.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(25) });

                var tapGestureRecognizer = new TapGestureRecognizer();
                // The source is root, so the command comes from the page-level binding context
                // rather than from the plan type item, which does not define it.
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ExpandCollapseDetailCommand", source: root));
                // The path "." passes the tapped plan type item itself as the command parameter,
                // so the command knows which section to toggle.
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                header.GestureRecognizers.Add(tapGestureRecognizer);

                var planTypeLabel = new NOVALabel();
                Grid.SetColumn(planTypeLabel, 0);
                planTypeLabel.Padding = new Thickness(5d, 0d, 0d, 0d);
                planTypeLabel.SetBinding(Label.TextProperty, new Binding("PlanType.Name"));
                // The "Header" parameter is passed to the converter along with HasWarning to pick
                // the header text color.
                planTypeLabel.SetBinding(Label.TextColorProperty, new Binding("HasWarning", converter: (IValueConverter)FindResource("WarningToTextColorConverter"), converterParameter: "Header"));
                planTypeLabel.VerticalOptions = LayoutOptions.Center;
                planTypeLabel.Style = (Style)FindResource("SectionHeader");
                planTypeLabel.LineBreakMode = LineBreakMode.WordWrap;
                header.Children.Add(planTypeLabel);

                var warningImage = new NOVAImage();
                Grid.SetColumn(warningImage, 1);
                warningImage.Source = ImageSource.FromFile("warning.png");
                warningImage.WidthRequest = 20d;
                warningImage.HeightRequest = 20d;
                warningImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasWarning"));
                warningImage.VerticalOptions = LayoutOptions.Center;
                warningImage.HorizontalOptions = LayoutOptions.End;
                header.Children.Add(warningImage);

                var expandLabel = new NOVALabel();
                Grid.SetColumn(expandLabel, 2);
                expandLabel.Text = "+";
                expandLabel.VerticalOptions = LayoutOptions.Center;
                expandLabel.HorizontalOptions = LayoutOptions.End;
                expandLabel.FontSize = 20d;
                expandLabel.TextColor = new Color(0.8274509906768799, 0.8274509906768799, 0.8274509906768799, 1d);
                expandLabel.FontAttributes = FontAttributes.Bold;
                // The plus binds isExpanded through the ReverseBooleanConverter resource, while
                // the minus below binds it directly, so the two signs share column 2 and switch on
                // the same flag.
                expandLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("isExpanded", converter: (IValueConverter)FindResource("ReverseBooleanConverter")));
                header.Children.Add(expandLabel);

                var collapseLabel = new NOVALabel();
                Grid.SetColumn(collapseLabel, 2);
                collapseLabel.Text = "-";
                collapseLabel.VerticalOptions = LayoutOptions.Center;
                collapseLabel.HorizontalOptions = LayoutOptions.End;
                collapseLabel.FontSize = 20d;
                collapseLabel.TextColor = new Color(0.8274509906768799, 0.8274509906768799, 0.8274509906768799, 1d);
                collapseLabel.FontAttributes = FontAttributes.Bold;
                collapseLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("isExpanded"));
                header.Children.Add(collapseLabel);

                rootGrid.Children.Add(header);

                // Message shown when there are no enrollment plans
                var noBenefitsStack = new NOVAStackLayout();
                // This layout and plansStack both sit in row 1 and both show only while isExpanded
                // is true, so they overlap in the same cell.
                Grid.SetRow(noBenefitsStack, 1);
                Grid.SetColumn(noBenefitsStack, 0);
                noBenefitsStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("isExpanded"));
                noBenefitsStack.SetDynamicResource(VisualElement.BackgroundColorProperty, "TableBackground");
                noBenefitsStack.Padding = new Thickness(10d);
                noBenefitsStack.VerticalOptions = LayoutOptions.FillAndExpand;
                noBenefitsStack.HorizontalOptions = LayoutOptions.FillAndExpand;

                var noBenefitsLabel = new NOVALabel();
                noBenefitsLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("hasEnrollmentPlans", converter: (IValueConverter)FindResource("ReverseBooleanConverter")));
                // The translated text is resolved once, when the template is built, and is not
                // bound, so it does not change afterwards.
                noBenefitsLabel.Text = (string)new TranslateExtension { Text = "NoBenefitsMsg" }.ProvideValue(null);
                noBenefitsLabel.LineBreakMode = LineBreakMode.WordWrap;
                noBenefitsLabel.FontSize = 14d;
                noBenefitsLabel.FontAttributes = FontAttributes.Bold;
                noBenefitsStack.Children.Add(noBenefitsLabel);

                rootGrid.Children.Add(noBenefitsStack);

                // List of enrollment plans
                var plansStack = new NOVAStackLayout();
                Grid.SetRow(plansStack, 1);
                Grid.SetColumn(plansStack, 0);
                plansStack.Orientation = StackOrientation.Vertical;
                // BindableLayout creates one child per entry in EnrollmentPlans, using the item
                // template set below.
                plansStack.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("EnrollmentPlans"));
                plansStack.Spacing = 0d;
                plansStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("isExpanded"));
                var planTemplate = new EnrollmentPlanTemplate();
                // Giving the nested template the same root lets its bindings and resource lookups
                // reach the page-level context, as the header's tap command does here.
                planTemplate.root = root;
                // The DataTemplate calls planTemplate.LoadDataTemplate once per plan, so every
                // plan gets its own tree.
                BindableLayout.SetItemTemplate(plansStack, new DataTemplate(planTemplate.LoadDataTemplate));
                rootGrid.Children.Add(plansStack);

                var separator = new NOVABoxView();
                Grid.SetRow(separator, 2);
                Grid.SetColumn(separator, 0);
                separator.SetDynamicResource(BoxView.ColorProperty, "SectionSeparatorColor");
                rootGrid.Children.Add(separator);

                return rootGrid;
            }

            /// <summary>
            /// Checks root's own resources first, so a key defined there takes precedence over a
            /// key with the same name in Application.Current.Resources. If root or its Resources is
            /// null, only the application dictionary is used.
            /// </summary>
            private object FindResource(string key)
            {
                object value;
                if (root != null && root.Resources != null && root.Resources.TryGetValue(key, out value))
                    return value;
                return Application.Current.Resources[key];
            }
        }
    }
}
