/*
 * Builds the card shown for each feed post: a rounded frame around a five-row grid with a pin icon
 * and title, edit and delete icons, a modified timestamp, expandable text, an image and a like
 * area. Each view binds to the post object that becomes its BindingContext. Views that bind with
 * source set to the page read the page's own BindingContext for commands and flags shared by all
 * cards. Colours come from dynamic resources, and the two converters are resolved through
 * FindResource when the card is built.
 */
using CommonUI.ContentViews;
using CommonUI.Controls;
using Xamarin.Forms;

namespace CommonUI.Views
{
    /// <summary>
    /// Feeds View.
    /// </summary>
    public partial class FeedsView : ContentPage
    {
        /// <summary>
        /// Gets the load data template.
        /// </summary>
        /// <returns>The load data template.</returns>
        object LoadDataTemplate()
        {
            // Padding is zero, so the inner grid's padding alone sets how far the content sits
            // from the rounded edge; the 15 side margin insets the card from the list edges.
            var frame = new Frame
            {
                CornerRadius = 10,
                Margin = new Thickness(15, 0),
                Padding = new Thickness(0),
                HasShadow = false
            };
            // A dynamic resource rather than a fixed colour, so the card repaints when
            // "TableBackground" is replaced in the resources, for example on a theme change.
            frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "TableBackground");

            // Row 0 holds the title and actions, 1 the timestamp, 2 the text, 3 the image and 4
            // the like area. Each row is Auto, so it takes its content's height. Column 0 takes
            // the remaining width and column 1 fits the action or like icons.
            var content = new NOVAGrid
            {
                Padding = new Thickness(20, 10),
                BackgroundColor = Color.Transparent,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) },
                    new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) },
                    new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) },
                    new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) },
                    new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(0, GridUnitType.Auto) }
                }
            };

            // Nested grid so the pin icon and title share column 0 of the card; both of its
            // columns are Auto, so the pin and title sit side by side at their natural widths.
            var titleGrid = new NOVAGrid
            {
                Padding = new Thickness(0),
                BackgroundColor = Color.Transparent,
                ColumnSpacing = 0,
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(0, GridUnitType.Auto) },
                    new ColumnDefinition { Width = new GridLength(0, GridUnitType.Auto) }
                }
            };
            Grid.SetRow(titleGrid, 0);
            Grid.SetColumn(titleGrid, 0);

            var pinLabel = new Label
            {
                Padding = new Thickness(0, 6, 0, 0),
                Text = "\uF08D",
                FontSize = 15,
                FontFamily = "FontAwesomeSolid",
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 25,
                HeightRequest = 25
            };
            Grid.SetRow(pinLabel, 0);
            Grid.SetColumn(pinLabel, 0);
            pinLabel.SetDynamicResource(Label.TextColorProperty, "DefaultText");
            // The AutomationId is built from the post's Id, so a post with Id 42 gets
            // "aid_42Pin_label". Every element below follows the same pattern, giving each card
            // unique automation ids.
            pinLabel.SetBinding(Element.AutomationIdProperty, new Binding("Id", stringFormat: "aid_{0}Pin_label"));
            // Shown only for posts whose Pinned value is true.
            pinLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("Pinned"));
            titleGrid.Children.Add(pinLabel);

            // WordWrap lets a long title grow to several lines; the Auto row then grows to match.
            var titleLabel = new NOVALabel
            {
                Padding = new Thickness(0),
                FontSize = 16,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                VerticalTextAlignment = TextAlignment.Start,
                LineBreakMode = LineBreakMode.WordWrap
            };
            Grid.SetRow(titleLabel, 0);
            Grid.SetColumn(titleLabel, 1);
            titleLabel.SetBinding(Label.TextProperty, new Binding("Title"));
            titleLabel.SetDynamicResource(Label.TextColorProperty, "DefaultText");
            titleLabel.SetBinding(Element.AutomationIdProperty, new Binding("Id", stringFormat: "aid_{0}Title_label"));
            titleGrid.Children.Add(titleLabel);

            content.Children.Add(titleGrid);

            // The -15 right margin pulls the icons into the grid's 20 right padding, so they end 5
            // units from the card edge instead of 20.
            var actionsLayout = new NOVAStackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 15,
                Margin = new Thickness(0, 0, -15, 0)
            };
            Grid.SetRow(actionsLayout, 0);
            // Shares cell (0,1) with nothing else in row 0; the title grid stays in column 0, so
            // the icons do not overlap the title.
            Grid.SetColumn(actionsLayout, 1);
            // Bound to the page's BindingContext, not the post, so edit and delete appear on every
            // card or on none, according to the page's AllowCreateFeed.
            actionsLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.AllowCreateFeed", source: this));

            var editLabel = new Label
            {
                Text = "\uF044",
                FontSize = 16,
                FontFamily = "FontAwesomeSolid",
                WidthRequest = 25,
                HeightRequest = 25,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start
            };
            editLabel.SetDynamicResource(Label.TextColorProperty, "Link");
            editLabel.SetBinding(Element.AutomationIdProperty, new Binding("Id", stringFormat: "aid_{0}Edit_label"));
            var editTap = new TapGestureRecognizer();
            // The command comes from the page's BindingContext because the post object does not
            // carry it; the binding source is the page itself.
            editTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.EditCommand", source: this));
            // Edit receives only the post's Id as its parameter, while delete and like below
            // receive the whole post object.
            editTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("Id"));
            editLabel.GestureRecognizers.Add(editTap);
            actionsLayout.Children.Add(editLabel);

            var deleteLabel = new Label
            {
                Text = "\uF2ED",
                FontSize = 16,
                FontFamily = "FontAwesomeSolid",
                WidthRequest = 25,
                HeightRequest = 25,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start
            };
            deleteLabel.SetDynamicResource(Label.TextColorProperty, "Link");
            deleteLabel.SetBinding(Element.AutomationIdProperty, new Binding("Id", stringFormat: "aid_{0}Delete_label"));
            var deleteTap = new TapGestureRecognizer();
            deleteTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.DeleteCommand", source: this));
            // The "." path passes the card's whole BindingContext, the post itself, to
            // DeleteCommand.
            deleteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            deleteLabel.GestureRecognizers.Add(deleteTap);
            actionsLayout.Children.Add(deleteLabel);

            content.Children.Add(actionsLayout);

            var modifiedLabel = new NOVALabel
            {
                FontSize = 12
            };
            Grid.SetRow(modifiedLabel, 1);
            Grid.SetColumn(modifiedLabel, 0);
            // Spanning both columns lets the timestamp use the full card width below the title and
            // icons.
            Grid.SetColumnSpan(modifiedLabel, 2);
            // Formats Modified as two-digit month, day and four-digit year, then a 12-hour time
            // with an AM/PM designator.
            modifiedLabel.SetBinding(Label.TextProperty, new Binding("Modified", stringFormat: "{0:MM/dd/yyyy hh:mm tt}"));
            modifiedLabel.SetDynamicResource(Label.TextColorProperty, "DefaultText");
            modifiedLabel.SetBinding(Element.AutomationIdProperty, new Binding("Id", stringFormat: "aid_{0}Modified_label"));
            content.Children.Add(modifiedLabel);

            var seeMoreView = new SeeMoreContentView();
            Grid.SetRow(seeMoreView, 2);
            Grid.SetColumn(seeMoreView, 0);
            Grid.SetColumnSpan(seeMoreView, 2);
            // The post's Content text goes to SeeMoreContentView, which does its own display of
            // that text.
            seeMoreView.SetBinding(SeeMoreContentView.ContentTextProperty, new Binding("Content"));
            content.Children.Add(seeMoreView);

            var feedImage = new NOVAImage();
            Grid.SetRow(feedImage, 3);
            Grid.SetColumn(feedImage, 0);
            Grid.SetColumnSpan(feedImage, 2);
            feedImage.SetBinding(Image.SourceProperty, new Binding("FeedImage"));
            feedImage.SetBinding(Element.AutomationIdProperty, new Binding("Id", stringFormat: "aid_{0}Image_image"));
            content.Children.Add(feedImage);

            // The Margin puts 15 units of space above the like area. HeightRequest 40 gives it a
            // fixed tap height, and End alignment keeps it at the right of its Auto column.
            var likeLayout = new NOVAStackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 40,
                Margin = new Thickness(0, 15, 0, 0)
            };
            Grid.SetRow(likeLayout, 4);
            Grid.SetColumn(likeLayout, 1);
            // The post's IsLikeAllowed hides the entire like area, count included, independent of
            // the page-level DisableLike flag used below.
            likeLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLikeAllowed"));
            var likeTap = new TapGestureRecognizer();
            likeTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.LikeTapCommand", source: this));
            likeTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            // The recognizer is on the layout, not on an icon, so a tap anywhere in it, on the
            // count or on either heart label, runs LikeTapCommand with the post as parameter.
            likeLayout.GestureRecognizers.Add(likeTap);

            var likesCountLabel = new NOVALabel
            {
                FontSize = 12,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            likesCountLabel.SetDynamicResource(Label.TextColorProperty, "DefaultText");
            likesCountLabel.SetBinding(Label.TextProperty, new Binding("LikesCount"));
            likesCountLabel.SetBinding(Element.AutomationIdProperty, new Binding("Id", stringFormat: "aid_{0}LikeCount_label"));
            likeLayout.Children.Add(likesCountLabel);

            var likeActionLabel = new Label
            {
                Text = "\uF004",
                FontSize = 16,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            likeActionLabel.SetDynamicResource(Label.TextColorProperty, "Link");
            // No fixed FontFamily is set; the family comes from IsLiked through the converter, so
            // the same glyph is drawn in whichever font the converter returns. FindResource throws
            // if the key is in neither the page nor the application resources, so the converter
            // must be registered before the card is built.
            likeActionLabel.SetBinding(Label.FontFamilyProperty, new Binding("IsLiked", converter: (IValueConverter)FindResource("IsLikedToFontFamilyConverter")));
            likeActionLabel.SetBinding(Element.AutomationIdProperty, new Binding("Id", stringFormat: "aid_{0}LikeAction_label"));
            // This label and the next one bind to the same page-level DisableLike. This one goes
            // through the converter and the next one binds directly, so the two alternate between
            // the live icon and the dimmed copy.
            likeActionLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.DisableLike", converter: (IValueConverter)FindResource("ReverseBooleanConverter"), source: this));
            likeLayout.Children.Add(likeActionLabel);

            // Always drawn in FontAwesomeSolid at 0.3 opacity, so it appears as a faded version of
            // the like icon.
            var disabledLikeLabel = new Label
            {
                Text = "\uF004",
                FontSize = 16,
                FontFamily = "FontAwesomeSolid",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Opacity = 0.3
            };
            disabledLikeLabel.SetDynamicResource(Label.TextColorProperty, "Link");
            disabledLikeLabel.SetBinding(Element.AutomationIdProperty, new Binding("Id", stringFormat: "aid_{0}LikeAction2_label"));
            disabledLikeLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.DisableLike", source: this));
            likeLayout.Children.Add(disabledLikeLabel);

            content.Children.Add(likeLayout);

            // Each call builds a new, separate tree of views and returns the outer frame as
            // object, so every post gets its own card instance with its own bindings.
            frame.Content = content;
            return frame;
        }

        /// <summary>
        /// Looks up a resource on the page first, then on the application.
        /// </summary>
        /// <param name="key">The resource key.</param>
        /// <returns>The resource.</returns>
        object FindResource(string key) =>
            Resources != null && Resources.TryGetValue(key, out var value)
                ? value
                : Application.Current.Resources[key];
    }
}
