/*
 * Builds, entirely in code, a time-off request form with a type picker, start and end dates, an
 * amount with a Calculate button, comments, and Request and Cancel buttons. Each date has a hidden
 * date picker. Tapping the date's frame focuses that picker and disables the other one. When a
 * date is selected, the handler writes the date into three labels, shows only that side's labels,
 * and recalculates the amount through the RequestHrTimeOffViewModel found in the binding context.
 * A start date later than the current end date also moves the end date forward.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CommonUI.Managers;
using CommonUI.Controls;
using CommonUI.ContentViews;
using CommonUI.Converters.Shared;
using CommonUI.Effects;
using NOVAData.DataServices.OtherServices;
using NOVAData.ViewModel;
using NOVAData.ViewModel.HR;
using CommonUI.Resources;

namespace CommonUI.Views
{
    public partial class RequestHRTimeOffView : ContentPage
    {
        /// <summary>
        /// These controls are kept as fields because the tap and date-selected handlers update them
        /// after construction. They are assigned only inside InitializeComponent.
        /// </summary>
        NOVADatePicker StartDatePicker;
        NOVALabel StartYearLabel;
        NOVALabel StartDayOfWeekLabel;
        NOVALabel StartDateLabel;
        NOVADatePicker EndDatePicker;
        NOVALabel EndYearLabel;
        NOVALabel EndDayOfWeekLabel;
        NOVALabel EndDateLabel;
        NOVAEditor CommentsEditor;

        public RequestHRTimeOffView()
        {
            // The connectivity check runs first. InitializeComponent must run before
            // PopulateFields, because PopulateFields writes to the picker and label fields it
            // creates.
            ConnectivityManager.CheckConnetivity();
            InitializeComponent();
            PopulateFields();
        }

        /// <summary>
        /// Creates the page resources, then a five-row root grid. Row 0 holds a header that is
        /// hidden when IsClock is true. Row 2 holds the content grid, which contains a scrolling
        /// form, a separator, the buttons and a busy overlay. The busy overlay spans the content
        /// rows and is visible while IsBusy is true. Its 50×50 spinner is placed at half the
        /// parent's width and height minus 25, which centres it. For example, in a 300-wide area it
        /// sits at x 125.
        /// </summary>
        private void InitializeComponent()
        {
            //Page resources
            var reverseBooleanConverter = new ReverseBooleanConverter();
            Resources.Add("ReverseBooleanConverter", reverseBooleanConverter);

            var titleFontSize = new OnPlatform<Font>
            {
                Android = Font.SystemFontOfSize(22),
                iOS = Font.SystemFontOfSize(22),
                WinPhone = Font.SystemFontOfSize(18)
            };
            Resources.Add("TitleFontSize", titleFontSize);

            var titleLabelStyle = new Style(typeof(Label)) { BaseResourceKey = "TitleStyle" };
            titleLabelStyle.Setters.Add(new Setter { Property = Label.FontProperty, Value = (Font)titleFontSize });
            Resources.Add("TitleLabel", titleLabelStyle);

            //Root layout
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

            var contentGrid = new NOVAGrid { RowSpacing = 0 };
            Grid.SetRow(contentGrid, 2);
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var scrollView = new NOVAScrollView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(scrollView, 0);

            var formGrid = new NOVAGrid { RowSpacing = 0 };
            formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            formGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            //Warning message
            var warningLabel = new NOVALabel
            {
                VerticalOptions = LayoutOptions.Center,
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Red,
                LineBreakMode = LineBreakMode.WordWrap
            };
            warningLabel.SetBinding(Label.TextProperty, "ErrorMessage");

            var warningView = new NOVAContentView { Padding = new Thickness(10), Content = warningLabel };
            Grid.SetRow(warningView, 0);
            Grid.SetColumn(warningView, 0);
            warningView.SetBinding(VisualElement.IsVisibleProperty, "WasWarned");
            formGrid.Children.Add(warningView);

            //Request type
            var typeLayout = new StackLayout { Orientation = StackOrientation.Vertical, Padding = new Thickness(10) };
            Grid.SetRow(typeLayout, 1);
            Grid.SetColumn(typeLayout, 0);
            typeLayout.Children.Add(CreateCaptionLabel("SelectType"));

            var typePicker = new RensaLio();
            typePicker.SetBinding(RensaLio.ItemsSourceProperty, "OptionItemSource");
            typePicker.SetBinding(RensaLio.SelectedItemProperty, new Binding("SelectedOption", BindingMode.TwoWay));
            typeLayout.Children.Add(typePicker);
            formGrid.Children.Add(typeLayout);

            //Start and End dates
            var datesGrid = new NOVAGrid { Padding = new Thickness(10) };
            Grid.SetRow(datesGrid, 2);
            Grid.SetColumn(datesGrid, 0);
            datesGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            datesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            datesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            StartDatePicker = new NOVADatePicker { IsVisible = false };
            StartDatePicker.SetBinding(DatePicker.DateProperty, "SelectedStartDate");
            StartDatePicker.DateSelected += Start_DateSelected;
            StartYearLabel = CreateDateLabel(12, false);
            StartDayOfWeekLabel = CreateDateLabel(22, true);
            StartDateLabel = CreateDateLabel(22, true);

            var startDateColumn = CreateDateColumn("StartDate", StartDatePicker, StartYearLabel, StartDayOfWeekLabel, StartDateLabel,
                StartDateFrame_Tapped, new Thickness(0, 0, 5, 0));
            Grid.SetRow(startDateColumn, 0);
            Grid.SetColumn(startDateColumn, 0);
            datesGrid.Children.Add(startDateColumn);

            EndDatePicker = new NOVADatePicker { IsVisible = false };
            EndDatePicker.SetBinding(DatePicker.DateProperty, "SelectedEndDate");
            EndDatePicker.DateSelected += End_DateSelected;
            EndYearLabel = CreateDateLabel(12, false);
            EndDayOfWeekLabel = CreateDateLabel(22, true);
            EndDateLabel = CreateDateLabel(22, true);

            var endDateColumn = CreateDateColumn("EndDate", EndDatePicker, EndYearLabel, EndDayOfWeekLabel, EndDateLabel,
                EndDateFrame_Tapped, new Thickness(5, 0, 0, 0));
            Grid.SetRow(endDateColumn, 0);
            Grid.SetColumn(endDateColumn, 1);
            datesGrid.Children.Add(endDateColumn);

            formGrid.Children.Add(datesGrid);

            //Amount
            var amountGrid = new NOVAGrid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(10)
            };
            Grid.SetRow(amountGrid, 3);
            Grid.SetColumn(amountGrid, 0);
            amountGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            amountGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            amountGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            amountGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var amountLabel = CreateCaptionLabel("Amount");
            Grid.SetRow(amountLabel, 0);
            Grid.SetColumn(amountLabel, 0);
            amountGrid.Children.Add(amountLabel);

            var amountEntry = new NOVAEntry { Keyboard = Keyboard.Numeric };
            amountEntry.SetBinding(Entry.TextProperty, "Amount");
            amountEntry.SetDynamicResource(Entry.TextColorProperty, "TableLabel");
            amountEntry.SetBinding(Entry.PlaceholderProperty, "Unit");

            var amountView = new NOVAContentView { Padding = new Thickness(0, 0, 5, 0), Content = amountEntry };
            Grid.SetRow(amountView, 1);
            Grid.SetColumn(amountView, 0);
            amountGrid.Children.Add(amountView);

            var calculateButton = new NOVAButton { Text = Translate("Calculate"), IsSecondary = true };
            calculateButton.SetBinding(Button.CommandProperty, "CalculateCommand");
            calculateButton.SetBinding(VisualElement.IsVisibleProperty, "ShowCalculate");

            var calculateView = new NOVAContentView { Padding = new Thickness(5, 0, 0, 0), Content = calculateButton };
            Grid.SetRow(calculateView, 1);
            Grid.SetColumn(calculateView, 1);
            amountGrid.Children.Add(calculateView);

            formGrid.Children.Add(amountGrid);

            //Comments
            var commentsLayout = new StackLayout { Orientation = StackOrientation.Vertical, Padding = new Thickness(10) };
            Grid.SetRow(commentsLayout, 4);
            Grid.SetColumn(commentsLayout, 0);
            commentsLayout.Children.Add(CreateCaptionLabel("EnterComments"));

            CommentsEditor = new NOVAEditor { HeightRequest = 100 };
            CommentsEditor.SetBinding(Editor.TextProperty, "Comments");
            CommentsEditor.SetDynamicResource(Editor.TextColorProperty, "TableLabel");
            commentsLayout.Children.Add(CommentsEditor);

            formGrid.Children.Add(commentsLayout);

            scrollView.Content = formGrid;
            contentGrid.Children.Add(scrollView);

            var separator = new NOVABoxView();
            Grid.SetRow(separator, 1);
            Grid.SetColumn(separator, 0);
            contentGrid.Children.Add(separator);

            //Action buttons
            var buttonsGrid = new NOVAGrid { Padding = new Thickness(0, 10, 0, 0) };
            Grid.SetRow(buttonsGrid, 2);
            Grid.SetColumn(buttonsGrid, 0);
            buttonsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            buttonsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });
            buttonsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
            buttonsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            buttonsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
            buttonsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            buttonsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });

            var requestButton = new NOVAButton { Text = Translate("RequestTimeOff") };
            Grid.SetRow(requestButton, 0);
            Grid.SetColumn(requestButton, 1);
            requestButton.SetBinding(Button.CommandProperty, "RequestTimeOffCommand");
            buttonsGrid.Children.Add(requestButton);

            var cancelButton = new NOVAButton { Text = Translate("Cancel") };
            Grid.SetRow(cancelButton, 0);
            Grid.SetColumn(cancelButton, 3);
            cancelButton.SetBinding(Button.CommandProperty, "CancelCommand");
            buttonsGrid.Children.Add(cancelButton);

            contentGrid.Children.Add(buttonsGrid);

            //Busy indicator
            var busyLayout = new RelativeLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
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
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            busyIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
            busyLayout.Children.Add(busyIndicator,
                Constraint.RelativeToParent(parent => parent.Width * 0.5 - 25),
                Constraint.RelativeToParent(parent => parent.Height * 0.5 - 25));

            contentGrid.Children.Add(busyLayout);

            rootGrid.Children.Add(contentGrid);

            Content = rootGrid;
        }

        /// <summary>
        /// Calls the TranslateExtension markup extension directly from code, without a service
        /// provider, to get the localized string for a resource key.
        /// </summary>
        static string Translate(string key) =>
            (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);

        static NOVALabel CreateCaptionLabel(string textKey)
        {
            var label = new NOVALabel
            {
                Text = Translate(textKey),
                VerticalOptions = LayoutOptions.Center,
                FontSize = 14
            };
            label.SetDynamicResource(Label.TextColorProperty, "TableLabel");
            return label;
        }

        /// <summary>
        /// Used for the three date lines. Year labels use size 12 and are not bold; the weekday and
        /// date labels use size 22 and are bold.
        /// </summary>
        static NOVALabel CreateDateLabel(double fontSize, bool isBold)
        {
            var label = new NOVALabel { FontSize = fontSize };
            if (isBold)
            {
                label.FontAttributes = FontAttributes.Bold;
            }
            label.SetDynamicResource(Label.TextColorProperty, "TableLabel");
            return label;
        }

        /// <summary>
        /// Builds one date column with three children in order: a caption (calendar icon plus
        /// translated label), the hidden picker at child index 1, and a bordered frame showing the
        /// three labels. Tapping the frame raises the given handler, which is how the hidden picker
        /// is opened.
        /// </summary>
        static StackLayout CreateDateColumn(string captionKey, NOVADatePicker datePicker, NOVALabel yearLabel,
            NOVALabel dayOfWeekLabel, NOVALabel dateLabel, EventHandler tapped, Thickness padding)
        {
            var captionLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            captionLayout.Children.Add(new NOVAImage
            {
                HeightRequest = 35,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Source = "black_calendar.png"
            });
            captionLayout.Children.Add(CreateCaptionLabel(captionKey));

            var labelsLayout = new StackLayout { Orientation = StackOrientation.Vertical };
            labelsLayout.Children.Add(yearLabel);
            labelsLayout.Children.Add(dayOfWeekLabel);
            labelsLayout.Children.Add(dateLabel);

            var dateFrame = new NOVAFrame
            {
                BackgroundColor = Color.Transparent,
                HeightRequest = 90,
                BorderColor = new Color(0.8, 0.8, 0.8),
                HasShadow = false,
                Content = labelsLayout
            };
            var tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += tapped;
            dateFrame.GestureRecognizers.Add(tapGesture);

            var column = new StackLayout { Orientation = StackOrientation.Vertical, Padding = padding };
            column.Children.Add(captionLayout);
            column.Children.Add(datePicker);
            column.Children.Add(dateFrame);
            return column;
        }

        private void PopulateFields()
        {
            // The view model is set as BindingContext only after the labels are filled. Every
            // control, including both pickers, inherits it from the page, which is where the
            // handlers look for it.
            var viewModel = new RequestHrTimeOffViewModel();
            var date = DateTime.Now;

            StartDatePicker.Date = date;
            // The labels are filled directly because the pickers are hidden. For example, a
            // Monday, 5 March shows as "2018", "Monday" and "05-Mar", with month and day names
            // taken from the current culture.
            StartDateLabel.Text = date.ToString("dd-MMM");
            StartDayOfWeekLabel.Text = date.ToString("dddd");
            StartYearLabel.Text = date.ToString("yyyy");

            EndDatePicker.Date = date;
            EndDateLabel.Text = date.ToString("dd-MMM");
            EndDayOfWeekLabel.Text = date.ToString("dddd");
            EndYearLabel.Text = date.ToString("yyyy");

            BindingContext = viewModel;
        }

        void StartDateFrame_Tapped(object sender, EventArgs e) => ShowDatePicker(true);

        void EndDateFrame_Tapped(object sender, EventArgs e) => ShowDatePicker(false);

        /// <summary>
        /// End_DateSelected shows only the end labels. It re-enables the start picker, which
        /// ShowDatePicker(false) disabled, and then recalculates.
        /// </summary>
        private void End_DateSelected(object sender, DateChangedEventArgs e)
        {
            SetDateLabels(EndDateLabel, EndDayOfWeekLabel, EndYearLabel, e.NewDate);
            SetDateLabelsVisibility(false);
            StartDatePicker.IsEnabled = true;
            CalculateTimeOffAmount();
        }

        private void Start_DateSelected(object sender, DateChangedEventArgs e)
        {
            SetDateLabels(StartDateLabel, StartDayOfWeekLabel, StartYearLabel, e.NewDate);
            SetDateLabelsVisibility(true);
            // The end picker is re-enabled here, so CalculateTimeOffAmount below passes its
            // IsEnabled check.
            EndDatePicker.IsEnabled = true;

            //Sync the Start Date with End Date, if End Date value lesser than Start Date value
            var hrViewModel = StartDatePicker.BindingContext as RequestHrTimeOffViewModel;

            // The end date is read from the view model's HRRequestModel, not from the end picker.
            // For example, with an end date of the 5th and a newly picked start of the 10th, the
            // end picker and labels both move to the 10th.
            if (hrViewModel != null && hrViewModel.HRRequestModel.EndDate < e.NewDate)
            {
                EndDatePicker.Date = e.NewDate;
                SetDateLabels(EndDateLabel, EndDayOfWeekLabel, EndYearLabel, e.NewDate);
            }

            CalculateTimeOffAmount();
        }

        /// <summary>
        /// The calculation runs only when the end picker's binding context is the view model and
        /// the end picker is enabled. While a start-date pick is pending, the end picker is
        /// disabled, so the calculation is skipped.
        /// </summary>
        private void CalculateTimeOffAmount()
        {
            if (!(EndDatePicker.BindingContext is RequestHrTimeOffViewModel viewModel)) return;
            if (!EndDatePicker.IsEnabled) return;
            viewModel.Calculate();
        }

        /// <summary>
        /// Enables the chosen picker, disables the other, and focuses the chosen one. The result of
        /// the parent walk is only a candidate: any value other than the matching field is replaced
        /// by that field, so focus always lands on StartDatePicker or EndDatePicker.
        /// </summary>
        void ShowDatePicker(bool isStart = false)
        {
            if (isStart)
            {
                //Disable EndDatePicker
                StartDatePicker.IsEnabled = true;
                EndDatePicker.IsEnabled = false;

                //Focus on StartDatePicker
                var frame = EndDatePicker.Parent as Frame;
                var viewCell = frame?.Parent as NOVAFrame;
                var stackLayout = viewCell?.Parent as Layout<View>;
                var horizontalStackLayout = stackLayout?.Parent as StackLayout;

                var layout = horizontalStackLayout?.Children?[0] as Layout<View>;
                var startDatePicker = layout?.Children?[1] as DatePicker;

                //Handle when StartDatePicker is not focused because the Frame is tapped
                //and not the date Labels.
                if( startDatePicker != StartDatePicker)
                {
                    startDatePicker = StartDatePicker;
                }

                startDatePicker.Focus();
            }
            else
            {
                //Disable StartDatePicker
                EndDatePicker.IsEnabled = true;
                StartDatePicker.IsEnabled = false;

                //Focus on EndDatePicker
                var frame = EndDatePicker.Parent as Frame;
                var viewCell = frame?.Parent as NOVAFrame;
                var stackLayout = viewCell?.Parent as Layout<View>;
                var horizontalStackLayout = stackLayout?.Parent as StackLayout;

                var layout = horizontalStackLayout?.Children?[0] as Layout<View>;
                var endDatePicker = layout?.Children?[1] as DatePicker;

                //Handle when EndDatePicker is not focused because the Frame is tapped
                //and not the date Labels.
                if (endDatePicker != EndDatePicker)
                {
                    endDatePicker = EndDatePicker;
                }

                endDatePicker.Focus();
            }

            //Set the Date Labels to not visible.
            //They would be made visible again when the date is selected
            SetDateLabelsVisibility(false);
        }

        /// <summary>
        /// Writes one date into the three labels of a side in "dd-MMM", full weekday and four-digit
        /// year form.
        /// </summary>
        void SetDateLabels(NOVALabel dateLabel, NOVALabel dayOfWeekLabel, NOVALabel yearLabel, DateTime date)
        {
            dateLabel.Text = date.ToString("dd-MMM");
            dayOfWeekLabel.Text = date.ToString("dddd");
            yearLabel.Text = date.ToString("yyyy");
        }

        /// <summary>
        /// Exactly one side's labels are visible after each call. True shows the start labels and
        /// hides the end labels, and false does the reverse.
        /// </summary>
        void SetDateLabelsVisibility(bool isStart)
        {
            if (isStart)
            {
                StartDateLabel.IsVisible = true;
                StartDayOfWeekLabel.IsVisible = true;
                StartYearLabel.IsVisible = true;
                EndDateLabel.IsVisible = false;
                EndDayOfWeekLabel.IsVisible = false;
                EndYearLabel.IsVisible = false;
            }
            else
            {
                StartDateLabel.IsVisible = false;
                StartDayOfWeekLabel.IsVisible = false;
                StartYearLabel.IsVisible = false;
                EndDateLabel.IsVisible = true;
                EndDayOfWeekLabel.IsVisible = true;
                EndYearLabel.IsVisible = true;
            }
        }
    }
}
