/*
 * Builds the feed-post edit page in code: a header, a scrolling form for title, end date, content,
 * image and the likes and pin switches, then Post, Save and Cancel buttons and a busy overlay.
 * Every value is bound by property path to the page's BindingContext.
 */
using CommonUI.ContentViews;
using CommonUI.Controls;
using CommonUI.Converters.Shared;
using CommonUI.Effects;
using CommonUI.Resources;
using CommonUI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views {
    //[XamlCompilation(XamlCompilationOptions.Compile)] (one per class: the main piece has it)
    public partial class FeedEditView :ContentPage {
        private const string TableLabelColorKey = "TableLabel";

        private void InitializeComponent() {
            var reverseBooleanConverter = new ReverseBooleanConverter();
            Resources.Add("ReverseBooleanConverter", reverseBooleanConverter);

            var pageGrid = new NOVAGrid { RowSpacing = 0 };
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            pageGrid.Effects.Add(new SafeAreaBottomPaddingEffect());

            var header = new PageHeaderContentView();
            Grid.SetRow(header, 0);
            header.SetBinding(PageHeaderContentView.PageTitleProperty, "MenuTitle");
            header.SetValue(PageHeaderContentView.ShowBackButtonProperty, true);
            pageGrid.Children.Add(header);

            var contentGrid = new NOVAGrid { RowSpacing = 0 };
            Grid.SetRow(contentGrid, 2);
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var requiredFieldsLabel = new NOVALabel {
                Padding = new Thickness(10, 5),
                Text = Translate("RequiredFieldsMsg"),
                VerticalOptions = LayoutOptions.Center,
                FontSize = 14,
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetRow(requiredFieldsLabel, 0);
            Grid.SetColumn(requiredFieldsLabel, 0);
            SetTableLabelColor(requiredFieldsLabel, Label.TextColorProperty);
            contentGrid.Children.Add(requiredFieldsLabel);

            var scrollView = new NOVAScrollView {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(scrollView, 1);
            Grid.SetColumn(scrollView, 0);

            var scrollStack = new StackLayout { Orientation = StackOrientation.Vertical };

            var formGrid = new NOVAGrid {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(5, 2),
                RowSpacing = 15
            };
            formGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            formGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            formGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            formGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            formGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            formGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            formGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
            formGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            formGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            formGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });

            // Title
            var titleStack = new NOVAStackLayout { Orientation = StackOrientation.Horizontal, Spacing = 2 };
            Grid.SetRow(titleStack, 0);
            Grid.SetColumn(titleStack, 1);
            var titleLabel = CreateFieldLabel(Translate("Title"), "aid_title_label");
            titleLabel.LineBreakMode = LineBreakMode.WordWrap;
            titleStack.Children.Add(titleLabel);
            titleStack.Children.Add(CreateFieldLabel("*", "aid_titleRequired_label"));
            formGrid.Children.Add(titleStack);

            var titleEntry = new NOVAEntry();
            Grid.SetRow(titleEntry, 0);
            Grid.SetColumn(titleEntry, 2);
            SetTableLabelColor(titleEntry, Entry.TextColorProperty);
            titleEntry.TextChanged += NOVAEntryFieldValue_TextChanged;
            titleEntry.MaxLength = 50;
            titleEntry.SetBinding(Entry.TextProperty, "FeedPost.Title");
            titleEntry.AutomationId = "aid_title_textbox";
            formGrid.Children.Add(titleEntry);

            // End date
            var endDateLabel = CreateFieldLabel(Translate("EndDate"), "aid_endDate_label");
            endDateLabel.LineBreakMode = LineBreakMode.WordWrap;
            Grid.SetRow(endDateLabel, 1);
            Grid.SetColumn(endDateLabel, 1);
            formGrid.Children.Add(endDateLabel);

            var endDatePicker = new NOVADatePicker();
            Grid.SetRow(endDatePicker, 1);
            Grid.SetColumn(endDatePicker, 2);
            endDatePicker.SetBinding(NOVADatePicker.NullableDateProperty, "EndDate", BindingMode.TwoWay);
            endDatePicker.SetBinding(NOVADatePicker.MinimumDateProperty, "CurrentDate");
            endDatePicker.AutomationId = "aid_endDate_select";
            formGrid.Children.Add(endDatePicker);

            // Post
            var postStack = new NOVAStackLayout { Orientation = StackOrientation.Horizontal, Spacing = 2 };
            Grid.SetRow(postStack, 2);
            Grid.SetColumn(postStack, 1);
            var postLabel = CreateFieldLabel(Translate("Post"), "aid_post_label");
            postLabel.LineBreakMode = LineBreakMode.WordWrap;
            postStack.Children.Add(postLabel);
            postStack.Children.Add(CreateFieldLabel("*", "aid_postRequired_label"));
            formGrid.Children.Add(postStack);

            var startDateLabel = new NOVALabel {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                AutomationId = "aid_startDate_label"
            };
            Grid.SetRow(startDateLabel, 2);
            Grid.SetColumn(startDateLabel, 2);
            startDateLabel.SetBinding(Label.TextProperty, "CurrentDate", stringFormat: "{0:MM/dd/yyyy}");
            formGrid.Children.Add(startDateLabel);

            var contentEditor = new NOVAEditor { HeightRequest = 200 };
            Grid.SetRow(contentEditor, 3);
            Grid.SetColumn(contentEditor, 1);
            Grid.SetColumnSpan(contentEditor, 2);
            contentEditor.TextChanged += NOVAEntryFieldValue_TextChanged;
            contentEditor.SetBinding(Editor.TextProperty, "FeedPost.Content");
            contentEditor.AutomationId = "aid_content_textbox";
            contentEditor.MaxLength = 2000;
            formGrid.Children.Add(contentEditor);

            // Image
            var feedImage = new NOVAImage();
            Grid.SetRow(feedImage, 4);
            Grid.SetColumn(feedImage, 1);
            Grid.SetColumnSpan(feedImage, 3);
            feedImage.SetBinding(Image.SourceProperty, "FeedImage");
            formGrid.Children.Add(feedImage);

            var imageButton = new NOVAButton();
            Grid.SetRow(imageButton, 5);
            Grid.SetColumn(imageButton, 1);
            Grid.SetColumnSpan(imageButton, 3);
            imageButton.SetBinding(Button.TextProperty, "ImageButtonText");
            imageButton.SetBinding(Button.CommandProperty, "ImageCommand");
            imageButton.AutomationId = "aid_addImage_button";
            imageButton.IsSecondary = true;
            formGrid.Children.Add(imageButton);

            // Likes
            var likesLabel = CreateFieldLabel(Translate("Likes"), "aid_likes_label");
            likesLabel.LineBreakMode = LineBreakMode.WordWrap;
            Grid.SetRow(likesLabel, 6);
            Grid.SetColumn(likesLabel, 1);
            formGrid.Children.Add(likesLabel);

            var likesSwitch = new NOVASwitch();
            Grid.SetRow(likesSwitch, 6);
            Grid.SetColumn(likesSwitch, 2);
            likesSwitch.SetBinding(Switch.IsToggledProperty, "FeedPost.IsLikeAllowed");
            likesSwitch.AutomationId = "aid_likes_switch";
            likesSwitch.Toggled += NOVASwitch_Toggled;
            formGrid.Children.Add(likesSwitch);

            // Pin
            var pinLabel = CreateFieldLabel(Translate("Pin"), "aid_pin_label");
            pinLabel.LineBreakMode = LineBreakMode.WordWrap;
            Grid.SetRow(pinLabel, 7);
            Grid.SetColumn(pinLabel, 1);
            formGrid.Children.Add(pinLabel);

            var pinSwitch = new NOVASwitch();
            Grid.SetRow(pinSwitch, 7);
            Grid.SetColumn(pinSwitch, 2);
            pinSwitch.SetBinding(Switch.IsToggledProperty, "FeedPost.Pinned");
            pinSwitch.AutomationId = "aid_pin_switch";
            pinSwitch.Toggled += NOVASwitch_Toggled;
            formGrid.Children.Add(pinSwitch);

            scrollStack.Children.Add(formGrid);
            scrollView.Content = scrollStack;
            contentGrid.Children.Add(scrollView);

            var separator = new NOVABoxView();
            Grid.SetRow(separator, 2);
            Grid.SetColumn(separator, 0);
            contentGrid.Children.Add(separator);

            // Buttons
            var buttonGrid = new NOVAGrid { Padding = new Thickness(0, 10, 0, 0) };
            Grid.SetRow(buttonGrid, 3);
            Grid.SetColumn(buttonGrid, 0);
            buttonGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsReadOnly", converter: reverseBooleanConverter));
            buttonGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            buttonGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            buttonGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });

            var addButton = new NOVAButton { Text = Translate("Post") };
            Grid.SetRow(addButton, 0);
            Grid.SetColumn(addButton, 1);
            Grid.SetColumnSpan(addButton, 3);
            addButton.SetBinding(Button.CommandProperty, "SaveFeedCommand");
            addButton.SetBinding(VisualElement.IsEnabledProperty, "IsSaveEnabled");
            addButton.SetBinding(VisualElement.IsVisibleProperty, "IsNew");
            addButton.AutomationId = "aid_add_button";
            buttonGrid.Children.Add(addButton);

            var saveButton = new NOVAButton { Text = Translate("Save") };
            Grid.SetRow(saveButton, 1);
            Grid.SetColumn(saveButton, 1);
            saveButton.SetBinding(Button.CommandProperty, "SaveFeedCommand");
            saveButton.SetBinding(VisualElement.IsEnabledProperty, "IsSaveEnabled");
            saveButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsNew", converter: reverseBooleanConverter));
            saveButton.AutomationId = "aid_save_button";
            buttonGrid.Children.Add(saveButton);

            var cancelButton = new NOVAButton { Text = Translate("Cancel") };
            Grid.SetRow(cancelButton, 1);
            Grid.SetColumn(cancelButton, 3);
            cancelButton.SetBinding(Button.CommandProperty, "CancelCommand");
            cancelButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsNew", converter: reverseBooleanConverter));
            cancelButton.AutomationId = "aid_cancel_button";
            buttonGrid.Children.Add(cancelButton);

            contentGrid.Children.Add(buttonGrid);

            // Busy overlay
            var busyLayout = new RelativeLayout {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(busyLayout, 0);
            Grid.SetColumn(busyLayout, 0);
            Grid.SetRowSpan(busyLayout, 4);
            busyLayout.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");

            var busyIndicator = new ActivityIndicator {
                WidthRequest = 50,
                HeightRequest = 50,
                Color = Color.Black,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            busyIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
            RelativeLayout.SetXConstraint(busyIndicator, Constraint.RelativeToParent(parent => parent.Width * 0.5 - 25));
            RelativeLayout.SetYConstraint(busyIndicator, Constraint.RelativeToParent(parent => parent.Height * 0.5 - 25));
            ((System.Collections.Generic.ICollection<View>)busyLayout.Children).Add(busyIndicator);

            contentGrid.Children.Add(busyLayout);
            pageGrid.Children.Add(contentGrid);

            Content = pageGrid;
        }

        /// <summary>
        /// Runs TranslateExtension outside XAML with a null service provider and casts its result
        /// to a string.
        /// </summary>
        private static string Translate(string key) {
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        /// <summary>
        /// A dynamic resource is used so the colour follows later changes to the "TableLabel"
        /// resource.
        /// </summary>
        private static void SetTableLabelColor(Element element, BindableProperty colorProperty) {
            ((IDynamicResourceHandler)element).SetDynamicResource(colorProperty, TableLabelColorKey);
        }

        private static NOVALabel CreateFieldLabel(string text, string automationId) {
            var label = new NOVALabel {
                Text = text,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 14,
                AutomationId = automationId
            };
            SetTableLabelColor(label, Label.TextColorProperty);
            return label;
        }
    }
}
