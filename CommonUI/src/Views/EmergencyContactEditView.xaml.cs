/*
 * Builds the emergency contact edit form in code: the header, field grid, Save and Cancel buttons,
 * and busy overlay.
 */
using Xamarin.Forms;
using CommonUI.Controls;
using CommonUI.ContentViews;
using CommonUI.Converters.Shared;
using CommonUI.Effects;
using CommonUI.Resources;

namespace CommonUI.Views
{
    public partial class EmergencyContactEditView : ContentPage
    {
        private void InitializeComponent()
        {
            var reverseBooleanConverter = new ReverseBooleanConverter();
            var textTypeConverter = new TextTypeConverter();
            Resources.Add("ReverseBooleanConverter", reverseBooleanConverter);
            Resources.Add("TextTypeConverter", textTypeConverter);

            var titleFontSize = new OnPlatform<Font>
            {
                Android = (Font)new FontTypeConverter().ConvertFromInvariantString("18"),
                iOS = (Font)new FontTypeConverter().ConvertFromInvariantString("24,Bold"),
                WinPhone = (Font)new FontTypeConverter().ConvertFromInvariantString("18"),
            };
            Resources.Add("TitleFontSize", titleFontSize);

            var titleLabelStyle = new Style(typeof(Label)) { BaseResourceKey = "TitleStyle" };
            titleLabelStyle.Setters.Add(new Setter { Property = Label.FontProperty, Value = Resources["TitleFontSize"] });
            Resources.Add("TitleLabel", titleLabelStyle);

            NOVALabel CreateFieldLabel(string fieldPath, string automationId)
            {
                var label = new NOVALabel
                {
                    VerticalOptions = LayoutOptions.Center,
                    FontSize = 14,
                    AutomationId = automationId,
                    LineBreakMode = LineBreakMode.TailTruncation,
                };
                label.SetBinding(Label.TextProperty, fieldPath);
                label.SetDynamicResource(Label.TextColorProperty, "TableLabel");
                label.SetBinding(Label.TextTypeProperty, new Binding(fieldPath, converter: textTypeConverter));
                return label;
            }

            NOVALabel CreateRequiredMarker()
            {
                var marker = new NOVALabel
                {
                    Text = "*",
                    VerticalOptions = LayoutOptions.Center,
                    FontSize = 14,
                };
                marker.SetDynamicResource(Label.TextColorProperty, "TableLabel");
                return marker;
            }

            NOVAEntry CreateFieldEntry(string valuePath, string automationId)
            {
                var entry = new NOVAEntry
                {
                    VerticalOptions = LayoutOptions.Center,
                    AutomationId = automationId,
                };
                entry.SetBinding(Entry.TextProperty, valuePath);
                entry.TextChanged += NOVAEntryFieldValue_TextChanged;
                return entry;
            }

            NOVAContentView CreateCell(View content, int row, int column)
            {
                var cell = new NOVAContentView
                {
                    Padding = new Thickness(15, 5),
                    Content = content,
                };
                Grid.SetRow(cell, row);
                Grid.SetColumn(cell, column);
                return cell;
            }

            NOVAStackLayout CreateRequiredLabelCell(string fieldPath, string automationId, int row)
            {
                var stack = new NOVAStackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(15, 5),
                    Spacing = 2,
                };
                Grid.SetRow(stack, row);
                Grid.SetColumn(stack, 0);
                stack.Children.Add(CreateFieldLabel(fieldPath, automationId));
                stack.Children.Add(CreateRequiredMarker());
                return stack;
            }

            var rootGrid = new NOVAGrid { RowSpacing = 0 };
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.Effects.Add(new SafeAreaBottomPaddingEffect());

            var pageHeader = new PageHeaderContentView();
            Grid.SetRow(pageHeader, 0);
            pageHeader.SetBinding(PageHeaderContentView.PageTitleProperty, "MenuTitle");
            pageHeader.SetValue(PageHeaderContentView.ShowBackButtonProperty, true);
            pageHeader.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsClock", converter: reverseBooleanConverter));
            rootGrid.Children.Add(pageHeader);

            var bodyGrid = new NOVAGrid { RowSpacing = 0 };
            Grid.SetRow(bodyGrid, 2);
            bodyGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            bodyGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            bodyGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            bodyGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var formGrid = new NOVAGrid { RowSpacing = 0 };
            Grid.SetRow(formGrid, 0);
            Grid.SetColumn(formGrid, 0);
            for (int row = 0; row < 7; row++)
            {
                formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }
            formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            formGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(200) });
            formGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var fullNameLabel = new NOVALabel
            {
                FontSize = 16,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                AutomationId = "aid_fullName_label",
            };
            fullNameLabel.SetBinding(Label.TextProperty, "Name");
            fullNameLabel.SetDynamicResource(Label.TextColorProperty, "TableHeaderText");
            var headerCell = CreateCell(fullNameLabel, 0, 0);
            Grid.SetColumnSpan(headerCell, 2);
            headerCell.SetDynamicResource(VisualElement.BackgroundColorProperty, "TableHeader");
            formGrid.Children.Add(headerCell);

            var requiredFieldsLabel = new NOVALabel
            {
                Text = (string)new TranslateExtension { Text = "RequiredFieldsMsg" }.ProvideValue(null),
                VerticalOptions = LayoutOptions.Center,
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                LineBreakMode = LineBreakMode.WordWrap,
            };
            requiredFieldsLabel.SetDynamicResource(Label.TextColorProperty, "TableLabel");
            var requiredFieldsCell = CreateCell(requiredFieldsLabel, 1, 0);
            Grid.SetColumnSpan(requiredFieldsCell, 2);
            requiredFieldsCell.Padding = new Thickness(15, 10, 15, 20);
            formGrid.Children.Add(requiredFieldsCell);

            formGrid.Children.Add(CreateRequiredLabelCell("NameField", "aid_NameDescription_label", 2));
            formGrid.Children.Add(CreateCell(CreateFieldEntry("Name", "aid_NameValue_textbox"), 2, 1));

            formGrid.Children.Add(CreateRequiredLabelCell("RelationshipField", "aid_RelationshipDescription_label", 3));
            formGrid.Children.Add(CreateCell(CreateFieldEntry("Relationship", "aid_RelationshipValue_textbox"), 3, 1));

            var homePhoneLabelCell = CreateCell(CreateFieldLabel("HomePhoneField", "aid_HomePhoneDescription_label"), 4, 0);
            homePhoneLabelCell.SetBinding(VisualElement.IsVisibleProperty, "ShowHomePhone");
            formGrid.Children.Add(homePhoneLabelCell);
            var homePhoneValueCell = CreateCell(CreateFieldEntry("HomePhone", "aid_HomePhoneValue_textbox"), 4, 1);
            homePhoneValueCell.SetBinding(VisualElement.IsVisibleProperty, "ShowHomePhone");
            formGrid.Children.Add(homePhoneValueCell);

            var workPhoneLabelCell = CreateCell(CreateFieldLabel("WorkPhoneField", "aid_WorkPhoneDescription_label"), 5, 0);
            workPhoneLabelCell.SetBinding(VisualElement.IsVisibleProperty, "ShowWorkPhone");
            formGrid.Children.Add(workPhoneLabelCell);
            var workPhoneValueCell = CreateCell(CreateFieldEntry("WorkPhone", "aid_WorkPhoneValue_textbox"), 5, 1);
            workPhoneValueCell.SetBinding(VisualElement.IsVisibleProperty, "ShowWorkPhone");
            formGrid.Children.Add(workPhoneValueCell);

            var otherPhoneLabelCell = CreateCell(CreateFieldLabel("OtherPhoneField", "aid_OtherPhoneDescription_label"), 6, 0);
            otherPhoneLabelCell.SetBinding(VisualElement.IsVisibleProperty, "ShowOtherPhone");
            formGrid.Children.Add(otherPhoneLabelCell);
            var otherPhoneValueCell = CreateCell(CreateFieldEntry("OtherPhone", "aid_OtherPhoneValue_textbox"), 6, 1);
            otherPhoneValueCell.SetBinding(VisualElement.IsVisibleProperty, "ShowOtherPhone");
            formGrid.Children.Add(otherPhoneValueCell);

            bodyGrid.Children.Add(formGrid);

            var divider = new NOVABoxView();
            Grid.SetRow(divider, 1);
            Grid.SetColumn(divider, 0);
            bodyGrid.Children.Add(divider);

            var buttonGrid = new NOVAGrid { Padding = new Thickness(0, 10, 0, 0) };
            Grid.SetRow(buttonGrid, 2);
            Grid.SetColumn(buttonGrid, 0);
            buttonGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsReadOnly", converter: reverseBooleanConverter));
            buttonGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            buttonGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });

            var saveButton = new NOVAButton
            {
                Text = (string)new TranslateExtension { Text = "Save" }.ProvideValue(null),
                AutomationId = "aid_save_button",
            };
            Grid.SetRow(saveButton, 0);
            Grid.SetColumn(saveButton, 1);
            saveButton.SetBinding(Button.CommandProperty, "SaveCommand");
            saveButton.SetBinding(VisualElement.IsEnabledProperty, "IsSaveEnabled");
            buttonGrid.Children.Add(saveButton);

            var cancelButton = new NOVAButton
            {
                Text = (string)new TranslateExtension { Text = "Cancel" }.ProvideValue(null),
                AutomationId = "aid_cancel_button",
            };
            Grid.SetRow(cancelButton, 0);
            Grid.SetColumn(cancelButton, 3);
            cancelButton.SetBinding(Button.CommandProperty, "CancelCommand");
            buttonGrid.Children.Add(cancelButton);

            bodyGrid.Children.Add(buttonGrid);

            var busyLayout = new RelativeLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
            Grid.SetRow(busyLayout, 0);
            Grid.SetColumn(busyLayout, 0);
            Grid.SetRowSpan(busyLayout, 3);
            busyLayout.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");

            var busyIndicator = new ActivityIndicator
            {
                WidthRequest = 50,
                HeightRequest = 50,
                Color = Color.Black,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
            };
            busyIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
            RelativeLayout.SetXConstraint(busyIndicator, Constraint.RelativeToParent(parent => parent.Width * 0.5 - 25));
            RelativeLayout.SetYConstraint(busyIndicator, Constraint.RelativeToParent(parent => parent.Height * 0.5 - 25));
            ((System.Collections.Generic.ICollection<View>)busyLayout.Children).Add(busyIndicator);

            bodyGrid.Children.Add(busyLayout);
            rootGrid.Children.Add(bodyGrid);

            Content = rootGrid;
        }
    }
}
