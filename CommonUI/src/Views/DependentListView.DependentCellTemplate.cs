/*
 * Builds the visual tree for one row of a dependents list in code: a three-row grid with a colored
 * header that shows the first name, a body of caption and value pairs, and a row of tap links.
 * Header and body colors come from converters applied to the row item's IsActive value. Automation
 * ids are formatted from the row's Index. Link commands bind through the owning page's
 * BindingContext, so a tap reaches the page's view model and passes the row item as the parameter.
 */
using CommonUI.Controls;
using CommonUI.Resources;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    public partial class DependentListView : ContentPage
    {
        private sealed class DependentCellTemplate
        {
            /// <summary>
            /// Inside a cell the binding context is the row item, so this reference is how cells
            /// reach page-level commands and the AllowEdit flag; FindResource also searches its
            /// resources first.
            /// </summary>
            private readonly DependentListView page;

            internal DependentCellTemplate(DependentListView page)
            {
                this.page = page;
            }

            /// <summary>
            /// Returns a new cell with its own controls on every call, so list cells never share
            /// elements. Its object-returning, parameterless shape matches the factory that a
            /// DataTemplate constructor accepts.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cell = new NOVAViewCell();

                var cellGrid = new NOVAGrid { RowSpacing = 0d };
                cellGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                cellGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                cellGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // Nothing is placed in this fixed five-unit row, so it acts as a gap below each
                // dependent's body.
                cellGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });

                var header = new NOVAStackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0d,
                    Padding = new Thickness(15d, 5d)
                };
                Grid.SetRow(header, 0);
                // The converter turns the bool IsActive into a color. If the key is in neither the
                // page nor the application resources, the binding gets no converter.
                header.SetBinding(VisualElement.BackgroundColorProperty, StatusBinding("StatusToHeaderColorConverter"));

                var nameLabel = new NOVALabel
                {
                    FontSize = 16d,
                    FontAttributes = FontAttributes.Bold,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Start
                };
                nameLabel.SetBinding(Label.TextProperty, new Binding("FirstName"));
                nameLabel.SetBinding(Label.TextColorProperty, StatusBinding("StatusToHeaderTextColorConverter"));
                // Index is formatted into the id, so a row with Index 2 gets the id
                // "aid_2Name_label".
                nameLabel.SetBinding(Element.AutomationIdProperty, AutomationBinding("aid_{0}Name_label"));
                header.Children.Add(nameLabel);
                cellGrid.Children.Add(header);

                var body = new NOVAGrid
                {
                    Padding = new Thickness(15d, 10d),
                    RowSpacing = 0d
                };
                Grid.SetRow(body, 1);
                body.SetBinding(VisualElement.BackgroundColorProperty, StatusBinding("StatusToBodyColorConverter"));
                body.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                body.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                body.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                body.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                body.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                body.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var relationshipCaption = CreateCaption(Translate("Relationship"), 0);
                body.Children.Add(relationshipCaption);

                var relationshipValue = CreateValue(new Binding("Relationship"), 0, "aid_{0}Relationship_label");
                body.Children.Add(relationshipValue);

                var birthDateCaption = CreateCaption(Translate("BirthDate"), 1);
                body.Children.Add(birthDateCaption);

                // For example, the seventh of March 2015 is shown as 03/07/2015.
                var birthDateValue = CreateValue(new Binding("BirthDate") { StringFormat = "{0:MM/dd/yyyy}" }, 1, "aid_{0}Birthdate_label");
                body.Children.Add(birthDateValue);

                // The format appends a question mark to the translated caption text.
                var studentCaption = CreateCaption(Translate("CollegeStudent", "{0}?"), 2);
                body.Children.Add(studentCaption);

                var studentValue = CreateValue(new Binding("Student"), 2, "aid_{0}IsStudent_label");
                body.Children.Add(studentValue);

                var actions = new NOVAStackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 10d
                };
                Grid.SetRow(actions, 3);
                Grid.SetColumn(actions, 0);
                Grid.SetColumnSpan(actions, 2);
                // Shown only for active dependents. The lone link added below shares row 3 and
                // uses the reversed flag, so exactly one of the two is visible at a time.
                actions.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsActive"));

                var viewLink = CreateLink(Translate("View"), "aid_{0}View_label", "BindingContext.ViewOnTapCommand");
                actions.Children.Add(viewLink);

                // Separators follow AllowEdit like the Change and Inactivate links, so a read-only
                // row shows just "View" with no dangling bar.
                actions.Children.Add(CreateSeparator());

                var changeLink = CreateLink(Translate("Change"), "aid_{0}Change_label", "BindingContext.ChangeOnTapCommand");
                changeLink.SetBinding(VisualElement.IsVisibleProperty, PageBinding("BindingContext.AllowEdit"));
                actions.Children.Add(changeLink);

                actions.Children.Add(CreateSeparator());

                var inactivateLink = CreateLink(Translate("Inactivate"), "aid_{0}Inactivate_label", "BindingContext.InactivateOnTapCommand");
                inactivateLink.SetBinding(VisualElement.IsVisibleProperty, PageBinding("BindingContext.AllowEdit"));
                actions.Children.Add(inactivateLink);

                body.Children.Add(actions);

                // Uses the same command and automation id format as the active View link; only one
                // of the two is visible, so the id stays unique among what is shown.
                var inactiveViewLink = CreateLink(Translate("View"), "aid_{0}View_label", "BindingContext.ViewOnTapCommand");
                Grid.SetRow(inactiveViewLink, 3);
                Grid.SetColumn(inactiveViewLink, 0);
                inactiveViewLink.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsActive") { Converter = FindResource("ReverseBooleanConverter") as IValueConverter });
                body.Children.Add(inactiveViewLink);

                cellGrid.Children.Add(body);

                cell.View = cellGrid;
                return cell;
            }

            /// <summary>
            /// Caption goes in column 0 of the given body row, with its color following the active
            /// state like the value beside it.
            /// </summary>
            private NOVALabel CreateCaption(string text, int row)
            {
                var label = new NOVALabel
                {
                    Text = text,
                    FontSize = 14d,
                    FontAttributes = FontAttributes.Bold
                };
                Grid.SetRow(label, row);
                Grid.SetColumn(label, 0);
                label.SetBinding(Label.TextColorProperty, StatusBinding("StatusToBodyTextColorConverter"));
                return label;
            }

            /// <summary>
            /// The value is right-aligned in the star-sized column 1, so it sits at the far edge
            /// across from its caption in column 0.
            /// </summary>
            private NOVALabel CreateValue(Binding textBinding, int row, string automationFormat)
            {
                var label = new NOVALabel
                {
                    FontSize = 14d,
                    HorizontalOptions = LayoutOptions.End
                };
                Grid.SetRow(label, row);
                Grid.SetColumn(label, 1);
                label.SetBinding(Label.TextProperty, textBinding);
                label.SetBinding(Label.TextColorProperty, StatusBinding("StatusToBodyTextColorConverter"));
                label.SetBinding(Element.AutomationIdProperty, AutomationBinding(automationFormat));
                return label;
            }

            private NOVALabel CreateLink(string text, string automationFormat, string commandPath)
            {
                var label = new NOVALabel
                {
                    Text = text,
                    FontSize = 14d,
                    FontAttributes = FontAttributes.Bold
                };
                // A dynamic resource rather than a fixed color, so the text changes if the "Link"
                // resource is replaced while the page is shown.
                label.SetDynamicResource(Label.TextColorProperty, "Link");
                label.SetBinding(Element.AutomationIdProperty, AutomationBinding(automationFormat));

                var tap = new TapGestureRecognizer();
                tap.SetBinding(TapGestureRecognizer.CommandProperty, PageBinding(commandPath));
                // The "." path binds the parameter to the row item itself, which tells the page
                // command which dependent was tapped.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                label.GestureRecognizers.Add(tap);
                return label;
            }

            private NOVALabel CreateSeparator()
            {
                var label = new NOVALabel
                {
                    Text = "|",
                    FontSize = 14d,
                    FontAttributes = FontAttributes.Bold
                };
                label.SetBinding(VisualElement.IsVisibleProperty, PageBinding("BindingContext.AllowEdit"));
                return label;
            }

            /// <summary>
            /// Every status-driven color uses this helper, so each converter key must turn a bool
            /// into a Color.
            /// </summary>
            private Binding StatusBinding(string converterKey)
            {
                return new Binding("IsActive") { Converter = FindResource(converterKey) as IValueConverter };
            }

            private static Binding AutomationBinding(string format)
            {
                return new Binding("Index") { StringFormat = format };
            }

            private Binding PageBinding(string path)
            {
                // Setting Source replaces the cell's row context with the page. Paths therefore
                // start with "BindingContext." to reach the page's view model.
                return new Binding(path) { Source = page };
            }

            /// <summary>
            /// Looks in the page's resources first, then the application's. Null is returned when
            /// the key is in neither or either object is missing.
            /// </summary>
            private object FindResource(string key)
            {
                if (page != null && page.Resources != null && page.Resources.TryGetValue(key, out var value))
                    return value;
                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                    return value;
                return null;
            }

            private static string Translate(string key, string stringFormat = null)
            {
                var extension = new TranslateExtension { Text = key };
                if (stringFormat != null)
                    extension.StringFormat = stringFormat;
                // The markup extension is called directly with no service provider, and its result
                // is cast to string.
                return (string)((IMarkupExtension)extension).ProvideValue(null);
            }
        }
    }
}
