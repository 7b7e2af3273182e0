/*
 * Builds in code the visual cell for one emergency contact. LoadDataTemplate assembles a header
 * carrying the contact's name, a two-column caption/value table, and an Edit | Delete link row,
 * then wraps them in a view cell. Text and automation ids bind to the contact that becomes the
 * cell's binding context. Visibility flags and the Edit and Delete commands instead bind through
 * CreatePageBinding to the page's own BindingContext. The small helpers share one label style and
 * one binding style, so every caption, value and tap is wired the same way.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using CommonUI.Controls;
using CommonUI.Resources;

namespace CommonUI.Views
{
    public partial class EmergencyContactListView : ContentPage
    {
        /// <summary>
        /// Returns a new NOVAViewCell on each call, so every contact gets its own controls and
        /// bindings. The outer grid's rows are the header, the detail table, and a fixed 5-unit row
        /// with nothing placed in it, which leaves a gap below each entry.
        /// </summary>
        internal object LoadDataTemplate()
        {
            var grid = new NOVAGrid { RowSpacing = 0 };

            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5, GridUnitType.Absolute) });

            // Table Header
            var tableHeader = new NOVAStackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Padding = new Thickness(15, 5)
            };
            tableHeader.SetDynamicResource(VisualElement.BackgroundColorProperty, "TableHeader");

            var nameLabel = new NOVALabel
            {
                FontSize = 16,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            // Plain paths such as "Name" resolve against the cell's binding context, which is the
            // contact item, not the page.
            nameLabel.SetBinding(Label.TextProperty, "Name");
            nameLabel.SetDynamicResource(Label.TextColorProperty, "TableHeaderText");
            // The contact's Id is formatted into a per-item automation id, so an Id of 42 gives
            // "aid_42Name_label" and each row's labels stay distinct.
            nameLabel.SetBinding(Element.AutomationIdProperty, new Binding("Id", stringFormat: "aid_{0}Name_label"));
            tableHeader.Children.Add(nameLabel);

            grid.Children.Add(tableHeader, 0, 0);

            // Table Background
            var tableBackground = new NOVAGrid
            {
                Padding = new Thickness(15, 10),
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) },
                    new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) },
                    new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) },
                    new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) },
                    new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) },
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(0, GridUnitType.Auto) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                }
            };
            // The five Auto rows hold Relationship, the three phones and the link row. The Auto
            // first column sizes to the widest caption, and the Star column takes the rest for
            // values pushed to the right edge.
            tableBackground.SetDynamicResource(VisualElement.BackgroundColorProperty, "TableBackground");

            // Relationship
            tableBackground.Children.Add(CreateCaptionLabel("Relationship"), 0, 0);
            tableBackground.Children.Add(CreateValueLabel("Relationship", "aid_{0}Relationship_label"), 1, 0);

            // Home Phone
            var homePhoneCaption = CreateCaptionLabel("HomePhone");
            // Caption and value in a row must both bind to the same flag. An Auto row whose
            // children are all hidden takes no height, so hiding both collapses the row, while
            // hiding only one would leave a half-empty row.
            homePhoneCaption.SetBinding(VisualElement.IsVisibleProperty, CreatePageBinding("BindingContext.ShowHomePhone"));
            tableBackground.Children.Add(homePhoneCaption, 0, 1);

            var homePhoneValue = CreateValueLabel("HomePhone", "aid_{0}HomePhone_label");
            homePhoneValue.SetBinding(VisualElement.IsVisibleProperty, CreatePageBinding("BindingContext.ShowHomePhone"));
            tableBackground.Children.Add(homePhoneValue, 1, 1);

            // Work Phone
            var workPhoneCaption = CreateCaptionLabel("WorkPhone");
            workPhoneCaption.SetBinding(VisualElement.IsVisibleProperty, CreatePageBinding("BindingContext.ShowWorkPhone"));
            tableBackground.Children.Add(workPhoneCaption, 0, 2);

            var workPhoneValue = CreateValueLabel("WorkPhone", "aid_{0}WorkPhone_label");
            workPhoneValue.SetBinding(VisualElement.IsVisibleProperty, CreatePageBinding("BindingContext.ShowWorkPhone"));
            tableBackground.Children.Add(workPhoneValue, 1, 2);

            // Other Phone
            var otherPhoneCaption = CreateCaptionLabel("OtherPhone");
            otherPhoneCaption.SetBinding(VisualElement.IsVisibleProperty, CreatePageBinding("BindingContext.ShowOtherPhone"));
            tableBackground.Children.Add(otherPhoneCaption, 0, 3);

            var otherPhoneValue = CreateValueLabel("OtherPhone", "aid_{0}OtherPhone_label");
            otherPhoneValue.SetBinding(VisualElement.IsVisibleProperty, CreatePageBinding("BindingContext.ShowOtherPhone"));
            tableBackground.Children.Add(otherPhoneValue, 1, 3);

            // Edit/Delete buttons
            var buttons = new NOVAStackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 10,
                Padding = new Thickness(0, 10, 0, 0)
            };
            // AllowEdit is read from the page's view model, so it shows or hides the links for
            // every contact at once rather than per item.
            buttons.SetBinding(VisualElement.IsVisibleProperty, CreatePageBinding("BindingContext.AllowEdit"));

            var editLabel = new NOVALabel
            {
                Text = TranslateText("Edit"),
                FontSize = 14,
                FontAttributes = FontAttributes.Bold
            };
            editLabel.SetDynamicResource(Label.TextColorProperty, "Link");
            editLabel.SetBinding(Element.AutomationIdProperty, new Binding("Id", stringFormat: "aid_{0}Edit_label"));
            // Tapping Edit runs the page view model's EditCommand with the tapped contact as its
            // parameter, as wired in CreateTapGesture.
            editLabel.GestureRecognizers.Add(CreateTapGesture("BindingContext.EditCommand"));
            buttons.Children.Add(editLabel);

            var separatorLabel = new NOVALabel
            {
                Text = "|",
                FontSize = 14,
                FontAttributes = FontAttributes.Bold
            };
            separatorLabel.SetBinding(VisualElement.IsVisibleProperty, CreatePageBinding("BindingContext.AllowEdit"));
            buttons.Children.Add(separatorLabel);

            var deleteLabel = new NOVALabel
            {
                Text = TranslateText("Delete"),
                FontSize = 14,
                FontAttributes = FontAttributes.Bold
            };
            deleteLabel.SetDynamicResource(Label.TextColorProperty, "Link");
            deleteLabel.SetBinding(VisualElement.IsVisibleProperty, CreatePageBinding("BindingContext.AllowEdit"));
            deleteLabel.SetBinding(Element.AutomationIdProperty, new Binding("Id", stringFormat: "aid_{0}Delete_label"));
            deleteLabel.GestureRecognizers.Add(CreateTapGesture("BindingContext.DeleteCommand"));
            buttons.Children.Add(deleteLabel);

            tableBackground.Children.Add(buttons, 0, 4);
            // The link row starts in column 0 and spans both columns, so it lines up under the
            // captions instead of being squeezed into the caption column.
            Grid.SetColumnSpan(buttons, 2);

            grid.Children.Add(tableBackground, 0, 1);

            var viewCell = new NOVAViewCell
            {
                View = grid
            };

            return viewCell;
        }

        /// <summary>
        /// Captions are static translated text, not bindings, so they read the same for every
        /// contact and only their visibility varies.
        /// </summary>
        private NOVALabel CreateCaptionLabel(string textKey)
        {
            var label = new NOVALabel
            {
                Text = TranslateText(textKey),
                FontSize = 14,
                FontAttributes = FontAttributes.Bold
            };
            label.SetDynamicResource(Label.TextColorProperty, "TableLabel");
            return label;
        }

        /// <summary>
        /// `path` is the property on the contact item to show. `automationIdFormat` must contain
        /// {0}, which receives the item's Id.
        /// </summary>
        private NOVALabel CreateValueLabel(string path, string automationIdFormat)
        {
            var label = new NOVALabel
            {
                FontSize = 14,
                HorizontalOptions = LayoutOptions.End
            };
            label.SetBinding(Label.TextProperty, path);
            label.SetDynamicResource(Label.TextColorProperty, "TableLabel");
            label.SetBinding(Element.AutomationIdProperty, new Binding("Id", stringFormat: automationIdFormat));
            return label;
        }

        private TapGestureRecognizer CreateTapGesture(string commandPath)
        {
            var tap = new TapGestureRecognizer();
            // The command path is resolved from the page, because inside a cell the plain binding
            // context is the contact and holds no commands.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, CreatePageBinding(commandPath));
            // The "." path binds the whole binding context, so the command receives the contact
            // object itself rather than one of its properties.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            return tap;
        }

        private Binding CreatePageBinding(string path)
        {
            // With the page as the explicit source, a path like "BindingContext.ShowHomePhone"
            // reads the page's view model and follows changes to it, whatever item the cell is
            // showing.
            return new Binding(path, source: this);
        }

        private static string TranslateText(string textKey)
        {
            // The translate markup extension is called directly, outside XAML, with no service
            // provider passed. The result is cast to string, so the extension must return a string
            // for this key.
            return (string)((IMarkupExtension)new TranslateExtension { Text = textKey }).ProvideValue(null);
        }
    }
}
