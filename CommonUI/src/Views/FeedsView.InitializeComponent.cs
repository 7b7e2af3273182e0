/*
 * Builds the feed home page in code. A five-row root grid holds the header; a scroll area over
 * rows 2 and 3 with the punch panel, post button, horizontal summary cards and the bound feed
 * list; a scroll-up copy of the punch panel and post button overlaid on row 2; the footer in row
 * 4; and a busy overlay across rows 0 to 3. Dynamic values are bound by property name to the
 * page's BindingContext, so none of them resolves until that context is set. Static helpers build
 * the repeated pieces.
 */
namespace CommonUI.Views
{
    using CommonUI.ContentViews;
    using CommonUI.Controls;
    using CommonUI.Converters.FeedConverters;
    using CommonUI.Converters.Shared;
    using CommonUI.Resources;
    using CommonUI.ViewModels;

    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    /// <summary>
    /// Displays the feeds page
    /// </summary>
    //[XamlCompilation(XamlCompilationOptions.Compile)] (one per class: the main piece has it)
    public partial class FeedsView : ContentPage
    {
        private FeedsView FeedsPage;

        /// <summary>
        /// SummaryGrid and the three card fields are kept so the page's runtime code can move the
        /// cards between columns after data loads.
        /// </summary>
        private NOVAGrid SummaryGrid;

        private Frame AnnouncementCard;

        private Frame WorkedCard;

        private Frame PTOCard;

        /// <summary>
        /// Initializes a new instance of the <see cref="FeedsView" /> class.
        /// </summary>
        public FeedsView()
        {
            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            var reverseBooleanConverter = new ReverseBooleanConverter();

            var sectionHeader = new Style(typeof(Label));
            sectionHeader.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 16d });
            sectionHeader.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });

            this.Resources = new ResourceDictionary();
            this.Resources.Add("SectionHeader", sectionHeader);
            this.Resources.Add("IsLikedToFontFamilyConverter", new IsLikedToFontFamilyConverter());
            this.Resources.Add("ReverseBooleanConverter", reverseBooleanConverter);

            this.FeedsPage = this;

            // Page layout
            var rootGrid = new NOVAGrid { RowSpacing = 0 };
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var header = new PageHeaderContentView { AutomationId = "aid_header_layout" };
            header.SetValue(PageHeaderContentView.ShowEmployeeImageProperty, true);
            header.SetValue(PageHeaderContentView.ShowNotificationButtonProperty, true);
            header.SetValue(PageHeaderContentView.ShowBannerProperty, true);
            Grid.SetRow(header, 0);
            rootGrid.Children.Add(header);

            // Scrollable feed content
            var feedScroll = new NOVAScrollView();
            Grid.SetRow(feedScroll, 2);
            Grid.SetRowSpan(feedScroll, 2);
            feedScroll.SetBinding(NOVAScrollView.ScrollEndReachedCommandProperty, "LoadMoreCommand");
            feedScroll.SetBinding(NOVAScrollView.ScrollUpCommandProperty, "ScrollUpCommand");
            feedScroll.SetBinding(NOVAScrollView.ScrollDownCommandProperty, "ScrollDownCommand");

            var contentGrid = new NOVAGrid();
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var punchPanel = CreatePunchPanel();
            Grid.SetRow(punchPanel, 0);
            contentGrid.Children.Add(punchPanel);

            var separator = CreateSeparator();
            Grid.SetRow(separator, 1);
            contentGrid.Children.Add(separator);

            var postButton = CreatePostButton("aid_post_button");
            Grid.SetRow(postButton, 2);
            contentGrid.Children.Add(postButton);

            // Summary cards
            var summaryScroll = new NOVAScrollView { Orientation = ScrollOrientation.Horizontal };
            Grid.SetRow(summaryScroll, 3);
            summaryScroll.SetBinding(VisualElement.IsVisibleProperty, "IsOnline");

            this.SummaryGrid = new NOVAGrid { Margin = new Thickness(15, 0, 0, 0), ColumnSpacing = 0 };
            this.SummaryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            this.SummaryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            this.SummaryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            this.SummaryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            this.SummaryGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Announcement card
            this.AnnouncementCard = CreateCard(0);
            this.AnnouncementCard.BackgroundColor = Color.AliceBlue;
            this.AnnouncementCard.SetBinding(VisualElement.IsVisibleProperty, "ShowAnnouncement");

            var announcementGrid = new NOVAGrid { BackgroundColor = Color.Transparent };
            announcementGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            announcementGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            announcementGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            announcementGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(16) });

            var closeImage = new Image { Source = ImageSource.FromFile("close.png"), VerticalOptions = LayoutOptions.Start };
            Grid.SetRow(closeImage, 0);
            Grid.SetColumn(closeImage, 1);
            Grid.SetRowSpan(closeImage, 2);
            var closeTap = new TapGestureRecognizer();
            closeTap.SetBinding(TapGestureRecognizer.CommandProperty, "CloseAnnouncementCommand");
            closeImage.GestureRecognizers.Add(closeTap);
            announcementGrid.Children.Add(closeImage);

            var announcementTitle = new NOVALabel
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                TextColor = Color.Black,
                LineBreakMode = LineBreakMode.WordWrap,
                AutomationId = "aid_announcementTitle_label"
            };
            Grid.SetRow(announcementTitle, 0);
            Grid.SetColumn(announcementTitle, 0);
            announcementTitle.SetBinding(Label.TextProperty, "AnnouncementTitle");
            announcementGrid.Children.Add(announcementTitle);

            var announcementBody = new NOVALabel
            {
                LineBreakMode = LineBreakMode.WordWrap,
                FontSize = 14,
                AutomationId = "aid_announcementBody_label"
            };
            Grid.SetRow(announcementBody, 1);
            Grid.SetColumn(announcementBody, 0);
            Grid.SetColumnSpan(announcementBody, 2);
            announcementBody.SetBinding(Label.TextProperty, "AnnouncementBody");
            announcementBody.SetDynamicResource(Label.TextColorProperty, "DefaultText");
            announcementGrid.Children.Add(announcementBody);

            this.AnnouncementCard.Content = announcementGrid;
            this.SummaryGrid.Children.Add(this.AnnouncementCard);

            // Hours worked card
            this.WorkedCard = CreateCard(1);
            this.WorkedCard.SetDynamicResource(VisualElement.BackgroundColorProperty, "TableBackground");
            this.WorkedCard.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleWorkedCard");
            this.WorkedCard.WidthRequest = 170;

            var workedGrid = CreateCardGrid();
            workedGrid.Children.Add(CreateCardTitle("Pay_Period", "aid_hoursTitle_label"));

            var hoursBody = new NOVALabel
            {
                LineBreakMode = LineBreakMode.WordWrap,
                FontSize = 12,
                AutomationId = "aid_hoursBody_label"
            };
            Grid.SetRow(hoursBody, 1);
            Grid.SetColumn(hoursBody, 0);
            hoursBody.SetBinding(Label.TextProperty, "HoursWorkedDescription");
            hoursBody.SetDynamicResource(Label.TextColorProperty, "DefaultText");
            workedGrid.Children.Add(hoursBody);

            workedGrid.Children.Add(CreateCardLink("Details", "aid_hoursDetail_label", "ViewDashboardOnTapCommand"));

            this.WorkedCard.Content = workedGrid;
            this.SummaryGrid.Children.Add(this.WorkedCard);

            // Time off card
            this.PTOCard = CreateCard(2);
            this.PTOCard.SetDynamicResource(VisualElement.BackgroundColorProperty, "TableBackground");
            this.PTOCard.SetBinding(VisualElement.IsVisibleProperty, "IsVisiblePTOCard");
            this.PTOCard.WidthRequest = 170;

            var ptoGrid = CreateCardGrid();
            ptoGrid.Children.Add(CreateCardTitle("TimeOff", "aid_ptoTitle_label"));

            var ptoBody = new NOVALabel
            {
                LineBreakMode = LineBreakMode.WordWrap,
                FontSize = 16,
                AutomationId = "aid_ptoBody_label"
            };
            Grid.SetRow(ptoBody, 1);
            Grid.SetColumn(ptoBody, 0);
            ptoBody.SetBinding(Label.TextProperty, new Binding("TotalAvailablePTO", stringFormat: "{0:N}"));
            ptoBody.SetDynamicResource(Label.TextColorProperty, "DefaultText");
            ptoGrid.Children.Add(ptoBody);

            var requestTimeOff = CreateCardLink("RequestTimeOff", "aid_ptoDetail_label", "TimeOffOnTapCommand");
            requestTimeOff.SetBinding(VisualElement.IsVisibleProperty, "HasRequestTimeOffLink");
            ptoGrid.Children.Add(requestTimeOff);

            this.PTOCard.Content = ptoGrid;
            this.SummaryGrid.Children.Add(this.PTOCard);

            summaryScroll.Content = this.SummaryGrid;
            contentGrid.Children.Add(summaryScroll);

            // Offline message
            var offlineLabel = new NOVALabel
            {
                Text = Translate("msgOffline"),
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(offlineLabel, 4);
            offlineLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsOnline", converter: reverseBooleanConverter));
            contentGrid.Children.Add(offlineLabel);

            // Feed list
            var feedContainer = new NOVAStackLayout { Orientation = StackOrientation.Vertical };
            Grid.SetRow(feedContainer, 4);
            feedContainer.SetBinding(VisualElement.IsVisibleProperty, "IsOnline");

            var noFeedStack = new NOVAStackLayout
            {
                Margin = new Thickness(0, 25),
                Padding = new Thickness(20, 10),
                Spacing = 20
            };
            noFeedStack.SetDynamicResource(VisualElement.BackgroundColorProperty, "TableBackground");
            noFeedStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasFeedData", converter: reverseBooleanConverter));

            var noFeedTitle = new NOVALabel
            {
                Text = Translate("FeedWelcomeMsg"),
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                AutomationId = "aid_noFeedTitle_label",
                LineBreakMode = LineBreakMode.WordWrap
            };
            noFeedTitle.SetDynamicResource(Label.TextColorProperty, "DefaultText");
            noFeedStack.Children.Add(noFeedTitle);

            var firstPostImage = new NOVAImage { Source = ImageSource.FromFile("firstpost.png"), Margin = new Thickness(-20, -10) };
            noFeedStack.Children.Add(firstPostImage);

            feedContainer.Children.Add(noFeedStack);

            var feedStack = new NOVAStackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 15,
                Margin = new Thickness(0, 25),
                AutomationId = "aid_feed_stack"
            };
            feedStack.SetBinding(BindableLayout.ItemsSourceProperty, "FeedList");
            feedStack.SetBinding(VisualElement.IsVisibleProperty, "HasFeedData");
            BindableLayout.SetItemTemplate(feedStack, new DataTemplate(this.CreateFeedItemView));
            feedContainer.Children.Add(feedStack);

            contentGrid.Children.Add(feedContainer);

            feedScroll.Content = contentGrid;
            rootGrid.Children.Add(feedScroll);

            // Panel shown while scrolling up
            var scrollUpGrid = new NOVAGrid();
            Grid.SetRow(scrollUpGrid, 2);
            scrollUpGrid.SetBinding(VisualElement.IsVisibleProperty, "ScrollUpActive");
            scrollUpGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            scrollUpGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            scrollUpGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var scrollPunchPanel = CreatePunchPanel();
            Grid.SetRow(scrollPunchPanel, 0);
            scrollUpGrid.Children.Add(scrollPunchPanel);

            var scrollSeparator = CreateSeparator();
            Grid.SetRow(scrollSeparator, 1);
            scrollUpGrid.Children.Add(scrollSeparator);

            var scrollPostButton = CreatePostButton("aid_postScroll_button");
            Grid.SetRow(scrollPostButton, 2);
            scrollUpGrid.Children.Add(scrollPostButton);

            rootGrid.Children.Add(scrollUpGrid);

            var footer = new NavigationFooterContentView();
            Grid.SetRow(footer, 4);
            rootGrid.Children.Add(footer);

            // Busy indicator
            var busyLayout = new RelativeLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                AutomationId = "aid_isBusy_layout"
            };
            Grid.SetRow(busyLayout, 0);
            Grid.SetColumn(busyLayout, 0);
            Grid.SetRowSpan(busyLayout, 4);
            busyLayout.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");

            var busyIndicator = new ActivityIndicator
            {
                WidthRequest = 50,
                HeightRequest = 50,
                Color = Color.Black,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                AutomationId = "aid_isBusyIndicator_indicator"
            };
            busyIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
            busyLayout.Children.Add(
                busyIndicator,
                Constraint.RelativeToParent(parent => (parent.Width * 0.5) - 25),
                Constraint.RelativeToParent(parent => (parent.Height * 0.5) - 25));

            rootGrid.Children.Add(busyLayout);

            this.Content = rootGrid;
        }

        private static string Translate(string key)
        {
            // ProvideValue is called with no service provider and the result is cast to string.
            // The localized text is therefore assigned once as plain static text.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private static PunchPanelContentView CreatePunchPanel()
        {
            // This is called twice, once for the scrolling content and once for the scroll-up
            // overlay. A view can have only one parent, so each use needs a new instance; the same
            // holds for the separator and the post button.
            var punchPanel = new PunchPanelContentView();
            punchPanel.SetBinding(PunchPanelContentView.InPunchTimeProperty, "InPunchTime");
            punchPanel.SetBinding(PunchPanelContentView.OutPunchTimeProperty, "OutPunchTime");
            punchPanel.SetBinding(VisualElement.IsVisibleProperty, "HasPunchingEnabled");
            return punchPanel;
        }

        private static NOVABoxView CreateSeparator()
        {
            var separator = new NOVABoxView { HeightRequest = 1 };
            separator.SetDynamicResource(BoxView.ColorProperty, "SectionSeparatorColor");
            return separator;
        }

        private static NOVAButton CreatePostButton(string automationId)
        {
            // The automationId argument tells the two post-button copies apart for UI automation.
            var postButton = new NOVAButton
            {
                Text = Translate("CreateANewPost"),
                IsSecondary = true,
                Margin = new Thickness(15),
                AutomationId = automationId
            };
            postButton.SetBinding(VisualElement.IsVisibleProperty, "AllowCreateFeed");
            postButton.SetBinding(Button.CommandProperty, "CreateFeedCommand");
            return postButton;
        }

        private static Frame CreateCard(int column)
        {
            // Every card sits in row 0 of SummaryGrid. The right margin of 15 spaces it from the
            // next card.
            var card = new Frame
            {
                CornerRadius = 10f,
                Margin = new Thickness(0, 5, 15, 10),
                Padding = new Thickness(10),
                HasShadow = true
            };
            Grid.SetRow(card, 0);
            Grid.SetColumn(card, column);
            return card;
        }

        private static NOVAGrid CreateCardGrid()
        {
            var cardGrid = new NOVAGrid { BackgroundColor = Color.Transparent };
            cardGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            cardGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // Row 2 takes the remaining height, so the link that CreateCardLink places there,
            // aligned End, lands at the card's bottom-right.
            cardGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            cardGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            return cardGrid;
        }

        private static NOVALabel CreateCardTitle(string key, string automationId)
        {
            var title = new NOVALabel
            {
                Text = Translate(key),
                FontAttributes = FontAttributes.Bold,
                FontSize = 18,
                LineBreakMode = LineBreakMode.WordWrap,
                AutomationId = automationId
            };
            Grid.SetRow(title, 0);
            Grid.SetColumn(title, 0);
            title.SetDynamicResource(Label.TextColorProperty, "DefaultText");
            return title;
        }

        private static NOVALabel CreateCardLink(string key, string automationId, string commandPath)
        {
            var link = new NOVALabel
            {
                Text = Translate(key),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.End,
                LineBreakMode = LineBreakMode.WordWrap,
                FontSize = 12,
                AutomationId = automationId
            };
            Grid.SetRow(link, 2);
            Grid.SetColumn(link, 0);
            link.SetDynamicResource(Label.TextColorProperty, "Link");
            var linkTap = new TapGestureRecognizer();
            // The command is looked up by path on the inherited BindingContext, so commandPath
            // must name a command property of the view model.
            linkTap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            link.GestureRecognizers.Add(linkTap);
            return link;
        }
    }
}
