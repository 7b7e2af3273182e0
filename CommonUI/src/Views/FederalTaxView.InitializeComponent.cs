/*
 * Builds the federal tax page in code: a header, a form whose rows switch between read-only values
 * and editors on IsEditMode, Edit/Save/Cancel buttons, and a busy overlay, all bound to the page's
 * binding context.
 */
using System;
using CommonUI.Behaviors.NOVAEntry;
using CommonUI.Controls;
using CommonUI.Converters.Shared;
using CommonUI.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FenteRio.Data;
using FenteRio.DataAccess;

namespace CommonUI.Views
{
    //[XamlCompilation(XamlCompilationOptions.Compile)] (one per class: the main piece has it)
    public partial class FederalTaxView : ContentPage
    {
        private void InitializeComponent()
        {
            var reverseBooleanConverter = new ReverseBooleanConverter();
            var yesNoBooleanConverter = new YesNoBooleanConverter();
            var byteArrayToImageConverter = new ByteArrayToImageConverter();
            Font titleFontSize = ForPlatform(
                Font.SystemFontOfSize(24, FontAttributes.Bold),
                Font.SystemFontOfSize(20),
                Font.SystemFontOfSize(18));

            var titleLabelStyle = new Style(typeof(Label)) { BaseResourceKey = "TitleStyle" };
            titleLabelStyle.Setters.Add(new Setter { Property = Label.FontProperty, Value = titleFontSize });

            Resources = new ResourceDictionary
            {
                { "ReverseBooleanConverter", reverseBooleanConverter },
                { "YesNoBooleanConverter", yesNoBooleanConverter },
                { "ByteArrayToImageConverter", byteArrayToImageConverter },
                { "TitleFontSize", titleFontSize },
                { "TitleLabel", titleLabelStyle }
            };

            FederalTaxPage = this;

            // Page root
            var rootGrid = new NOVAGrid { RowSpacing = 0 };
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // Header
            var headerView = new NOVAContentView { Padding = new Thickness(5, 0, 5, 0) };
            Grid.SetRow(headerView, 0);
            Grid.SetColumn(headerView, 0);
            headerView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsClock", converter: reverseBooleanConverter));

            var headerGrid = new NOVAGrid { BackgroundColor = Color.Transparent };
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = ForPlatform(new GridLength(20), new GridLength(10), new GridLength(10)) });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(68) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(68) });

            var punchImage = new NOVAImage
            {
                HeightRequest = 35,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Source = ForPlatform(
                    ImageSource.FromFile("btn_punch.png"),
                    ImageSource.FromFile("Drawable/btn_punch.png"),
                    ImageSource.FromFile("Assets/btn_punch.png"))
            };
            Grid.SetRow(punchImage, 1);
            Grid.SetColumn(punchImage, 0);
            var punchTap = new TapGestureRecognizer();
            punchTap.SetBinding(TapGestureRecognizer.CommandProperty, "OnTapCommand");
            punchImage.GestureRecognizers.Add(punchTap);
            headerGrid.Children.Add(punchImage);

            var backLabel = new NOVALabel
            {
                Text = Translate("Back"),
                FontSize = 18,
                TextColor = Color.FromRgb(0, 150, 214),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.WordWrap
            };
            Grid.SetRow(backLabel, 1);
            Grid.SetColumn(backLabel, 1);
            var backTap = new TapGestureRecognizer();
            backTap.SetBinding(TapGestureRecognizer.CommandProperty, "OnTapCommand");
            backLabel.GestureRecognizers.Add(backTap);
            headerGrid.Children.Add(backLabel);

            var titleLabel = new NOVALabel();
            Grid.SetRow(titleLabel, 1);
            Grid.SetColumn(titleLabel, 2);
            titleLabel.SetBinding(Label.TextProperty, "MenuTitle");
            titleLabel.Style = titleLabelStyle;
            titleLabel.HorizontalOptions = LayoutOptions.Center;
            titleLabel.VerticalOptions = LayoutOptions.Center;
            titleLabel.LineBreakMode = LineBreakMode.WordWrap;
            headerGrid.Children.Add(titleLabel);

            var headerSeparator = new NOVAGrid
            {
                BackgroundColor = Color.FromRgb(216, 216, 216),
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(headerSeparator, 2);
            Grid.SetColumn(headerSeparator, 0);
            Grid.SetColumnSpan(headerSeparator, 4);
            headerGrid.Children.Add(headerSeparator);

            headerView.Content = headerGrid;
            rootGrid.Children.Add(headerView);

            // Body
            var contentGrid = new NOVAGrid();
            Grid.SetRow(contentGrid, 2);
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var scrollView = new NOVAScrollView();
            Grid.SetRow(scrollView, 0);

            var formGrid = new NOVAGrid { RowSpacing = 0 };
            Grid.SetRow(formGrid, 0);
            for (int row = 0; row < 5; row++)
            {
                formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }
            formGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1) });
            formGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(150) });
            formGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            // Error message
            var errorView = new NOVAContentView { Padding = new Thickness(5), IsVisible = true };
            Grid.SetRow(errorView, 0);
            Grid.SetColumn(errorView, 1);
            Grid.SetColumnSpan(errorView, 2);
            var errorLabel = new NOVALabel();
            Grid.SetRow(errorLabel, 0);
            Grid.SetColumn(errorLabel, 1);
            errorLabel.SetBinding(Label.TextProperty, "ErrorMessage");
            errorLabel.VerticalOptions = LayoutOptions.Center;
            errorLabel.FontSize = 15;
            errorLabel.TextColor = Color.Red;
            errorView.Content = errorLabel;
            formGrid.Children.Add(errorView);

            // Filing status
            var filingStatusCaptionView = new NOVAContentView { Padding = new Thickness(5, 5, 10, 5), IsVisible = true };
            Grid.SetRow(filingStatusCaptionView, 1);
            Grid.SetColumn(filingStatusCaptionView, 1);
            var filingStatusCaption = new NOVALabel { Text = Translate("FilingStatus", "{0}:") };
            Grid.SetRow(filingStatusCaption, 1);
            Grid.SetColumn(filingStatusCaption, 1);
            filingStatusCaptionView.Content = filingStatusCaption;
            formGrid.Children.Add(filingStatusCaptionView);

            var filingStatusValueView = new NOVAContentView { Padding = new Thickness(5, 5, 10, 5) };
            Grid.SetRow(filingStatusValueView, 1);
            Grid.SetColumn(filingStatusValueView, 2);
            filingStatusValueView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEditMode", converter: reverseBooleanConverter));
            var filingStatusValue = new NOVALabel();
            filingStatusValue.SetBinding(Label.TextProperty, "ogFilingStatus");
            filingStatusValueView.Content = filingStatusValue;
            formGrid.Children.Add(filingStatusValueView);

            var filingStatusEditView = new NOVAContentView { Padding = new Thickness(5, 0, 10, 5) };
            Grid.SetRow(filingStatusEditView, 1);
            Grid.SetColumn(filingStatusEditView, 2);
            filingStatusEditView.SetBinding(VisualElement.IsVisibleProperty, "IsEditMode");
            var filingStatusPicker = new RensaLio();
            filingStatusPicker.SetBinding(RensaLio.ItemsSourceProperty, "FilingStatusList");
            filingStatusPicker.SetBinding(RensaLio.SelectedItemProperty, new Binding("SelectedPickerItem", BindingMode.TwoWay));
            filingStatusPicker.HorizontalOptions = LayoutOptions.FillAndExpand;
            filingStatusEditView.Content = filingStatusPicker;
            formGrid.Children.Add(filingStatusEditView);

            // Allowances
            var allowancesCaptionView = new NOVAContentView { Padding = new Thickness(5, 5, 10, 5), IsVisible = true };
            Grid.SetRow(allowancesCaptionView, 2);
            Grid.SetColumn(allowancesCaptionView, 1);
            var allowancesCaption = new NOVALabel { Text = Translate("Allowances", "{0}:") };
            Grid.SetRow(allowancesCaption, 2);
            Grid.SetColumn(allowancesCaption, 1);
            allowancesCaptionView.Content = allowancesCaption;
            formGrid.Children.Add(allowancesCaptionView);

            var allowancesValueView = new NOVAContentView { Padding = new Thickness(5, 5, 10, 5) };
            Grid.SetRow(allowancesValueView, 2);
            Grid.SetColumn(allowancesValueView, 2);
            allowancesValueView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEditMode", converter: reverseBooleanConverter));
            var allowancesValue = new NOVALabel();
            allowancesValue.SetBinding(Label.TextProperty, "ogAllowances");
            allowancesValueView.Content = allowancesValue;
            formGrid.Children.Add(allowancesValueView);

            var allowancesEditView = new NOVAContentView { Padding = new Thickness(5, 5, 10, 5) };
            Grid.SetRow(allowancesEditView, 2);
            Grid.SetColumn(allowancesEditView, 2);
            allowancesEditView.SetBinding(VisualElement.IsVisibleProperty, "IsEditMode");
            var allowancesEntry = new NOVAEntry { Keyboard = Keyboard.Numeric };
            Grid.SetRow(allowancesEntry, 2);
            Grid.SetColumn(allowancesEntry, 2);
            allowancesEntry.SetBinding(Entry.TextProperty, "Allowances");
            allowancesEntry.HorizontalTextAlignment = TextAlignment.End;
            allowancesEntry.Behaviors.Add(new IntegerValidationBehavior { MaxValue = 99 });
            allowancesEditView.Content = allowancesEntry;
            formGrid.Children.Add(allowancesEditView);

            // Amount withheld
            var amountWithheldCaptionView = new NOVAContentView { Padding = new Thickness(5, 5, 10, 5), IsVisible = true };
            Grid.SetRow(amountWithheldCaptionView, 3);
            Grid.SetColumn(amountWithheldCaptionView, 1);
            var amountWithheldCaption = new NOVALabel
            {
                Text = Translate("AmountWithheld", "{0}:"),
                LineBreakMode = LineBreakMode.WordWrap
            };
            Grid.SetRow(amountWithheldCaption, 3);
            Grid.SetColumn(amountWithheldCaption, 1);
            amountWithheldCaptionView.Content = amountWithheldCaption;
            formGrid.Children.Add(amountWithheldCaptionView);

            var amountWithheldValueView = new NOVAContentView { Padding = new Thickness(5, 5, 10, 5) };
            Grid.SetRow(amountWithheldValueView, 3);
            Grid.SetColumn(amountWithheldValueView, 2);
            amountWithheldValueView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEditMode", converter: reverseBooleanConverter));
            var amountWithheldValue = new NOVALabel();
            amountWithheldValue.SetBinding(Label.TextProperty, new Binding("ogAmountWithheld", stringFormat: "${0}"));
            amountWithheldValueView.Content = amountWithheldValue;
            formGrid.Children.Add(amountWithheldValueView);

            var amountWithheldEditView = new NOVAContentView { Padding = new Thickness(5, 5, 10, 5) };
            Grid.SetRow(amountWithheldEditView, 3);
            Grid.SetColumn(amountWithheldEditView, 2);
            amountWithheldEditView.SetBinding(VisualElement.IsVisibleProperty, "IsEditMode");
            var amountWithheldEntry = new NOVAEntry { Keyboard = Keyboard.Numeric };
            Grid.SetRow(amountWithheldEntry, 3);
            Grid.SetColumn(amountWithheldEntry, 2);
            amountWithheldEntry.SetBinding(Entry.TextProperty, "AmountWithheld");
            amountWithheldEntry.HorizontalTextAlignment = TextAlignment.End;
            amountWithheldEntry.Behaviors.Add(new DecimalValidationBehavior { MaxValue = 99999999.99m });
            amountWithheldEditView.Content = amountWithheldEntry;
            formGrid.Children.Add(amountWithheldEditView);

            // Claim exemption
            var claimExemptionCaptionView = new NOVAContentView { Padding = new Thickness(5, 5, 10, 5) };
            Grid.SetRow(claimExemptionCaptionView, 4);
            Grid.SetColumn(claimExemptionCaptionView, 1);
            claimExemptionCaptionView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEditMode", converter: reverseBooleanConverter));
            var claimExemptionCaption = new NOVALabel
            {
                Text = Translate("ClaimExemption", "{0}:"),
                LineBreakMode = LineBreakMode.WordWrap
            };
            Grid.SetRow(claimExemptionCaption, 4);
            Grid.SetColumn(claimExemptionCaption, 1);
            claimExemptionCaptionView.Content = claimExemptionCaption;
            formGrid.Children.Add(claimExemptionCaptionView);

            var claimExemptionValueView = new NOVAContentView { Padding = new Thickness(5, 5, 10, 5) };
            Grid.SetRow(claimExemptionValueView, 4);
            Grid.SetColumn(claimExemptionValueView, 2);
            claimExemptionValueView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEditMode", converter: reverseBooleanConverter));
            var claimExemptionValue = new NOVALabel();
            claimExemptionValue.SetBinding(Label.TextProperty, new Binding("ogClaimExemption", converter: yesNoBooleanConverter));
            claimExemptionValueView.Content = claimExemptionValue;
            formGrid.Children.Add(claimExemptionValueView);

            var claimExemptionEditView = new NOVAContentView { Padding = new Thickness(5, 10, 5, 10) };
            Grid.SetRow(claimExemptionEditView, 4);
            Grid.SetColumn(claimExemptionEditView, 1);
            Grid.SetColumnSpan(claimExemptionEditView, 2);
            claimExemptionEditView.SetBinding(VisualElement.IsVisibleProperty, "IsEditMode");

            var claimExemptionStack = new NOVAStackLayout
            {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.FromRgb(225, 225, 254)
            };

            var claimExemptionHeaderGrid = new NOVAGrid
            {
                BackgroundColor = Color.FromRgb(58, 83, 148),
                Padding = new Thickness(5)
            };
            claimExemptionHeaderGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            claimExemptionHeaderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            var claimExemptionHeader = new NOVALabel
            {
                Text = Translate("ClaimExemption"),
                FontSize = 15,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(claimExemptionHeader, 0);
            Grid.SetColumn(claimExemptionHeader, 0);
            claimExemptionHeaderGrid.Children.Add(claimExemptionHeader);
            claimExemptionStack.Children.Add(claimExemptionHeaderGrid);

            var claimExemptionBodyGrid = new NOVAGrid
            {
                BackgroundColor = Color.FromRgb(225, 225, 254),
                Padding = new Thickness(10)
            };
            claimExemptionBodyGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            claimExemptionBodyGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            claimExemptionBodyGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            claimExemptionBodyGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
            claimExemptionBodyGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var lastYearConditionLabel = new NOVALabel { FontSize = 15, LineBreakMode = LineBreakMode.WordWrap };
            Grid.SetRow(lastYearConditionLabel, 0);
            Grid.SetColumn(lastYearConditionLabel, 0);
            Grid.SetColumnSpan(lastYearConditionLabel, 2);
            var lastYearConditionText = new FormattedString();
            lastYearConditionText.Spans.Add(new Span { Text = "1. Last year I had a right to a refund of" });
            lastYearConditionText.Spans.Add(new Span { Text = " all ", FontAttributes = FontAttributes.Bold });
            lastYearConditionText.Spans.Add(new Span { Text = "federal income tax withheld because I had" });
            lastYearConditionText.Spans.Add(new Span { Text = " no ", FontAttributes = FontAttributes.Bold });
            lastYearConditionText.Spans.Add(new Span { Text = "tax liability." });
            lastYearConditionLabel.FormattedText = lastYearConditionText;
            claimExemptionBodyGrid.Children.Add(lastYearConditionLabel);

            var thisYearConditionLabel = new NOVALabel { FontSize = 15, LineBreakMode = LineBreakMode.WordWrap };
            Grid.SetRow(thisYearConditionLabel, 1);
            Grid.SetColumn(thisYearConditionLabel, 0);
            Grid.SetColumnSpan(thisYearConditionLabel, 2);
            var thisYearConditionText = new FormattedString();
            thisYearConditionText.Spans.Add(new Span { Text = "2. This year I expect a refund of" });
            thisYearConditionText.Spans.Add(new Span { Text = " all ", FontAttributes = FontAttributes.Bold });
            thisYearConditionText.Spans.Add(new Span { Text = "federal income tax withheld because I expect to have" });
            thisYearConditionText.Spans.Add(new Span { Text = " no ", FontAttributes = FontAttributes.Bold });
            thisYearConditionText.Spans.Add(new Span { Text = "tax liability." });
            thisYearConditionLabel.FormattedText = thisYearConditionText;
            claimExemptionBodyGrid.Children.Add(thisYearConditionLabel);

            var claimExemptionCheckBox = new NOVACheckBox();
            Grid.SetRow(claimExemptionCheckBox, 2);
            Grid.SetColumn(claimExemptionCheckBox, 0);
            claimExemptionCheckBox.SetBinding(NOVACheckBox.CheckedProperty, "ClaimExemption");
            claimExemptionBodyGrid.Children.Add(claimExemptionCheckBox);

            var certifyLabel = new NOVALabel { FontSize = 15, LineBreakMode = LineBreakMode.WordWrap };
            Grid.SetRow(certifyLabel, 2);
            Grid.SetColumn(certifyLabel, 1);
            var certifyText = new FormattedString();
            certifyText.Spans.Add(new Span { Text = "I claim exemption from withholdings for 2018, and I certify that I meet" });
            certifyText.Spans.Add(new Span { Text = " both ", FontAttributes = FontAttributes.Bold });
            certifyText.Spans.Add(new Span { Text = "of the above conditions for exemption." });
            certifyLabel.FormattedText = certifyText;
            claimExemptionBodyGrid.Children.Add(certifyLabel);

            claimExemptionStack.Children.Add(claimExemptionBodyGrid);
            claimExemptionEditView.Content = claimExemptionStack;
            formGrid.Children.Add(claimExemptionEditView);

            scrollView.Content = formGrid;
            contentGrid.Children.Add(scrollView);

            var buttonDivider = new NOVABoxView();
            Grid.SetRow(buttonDivider, 1);
            Grid.SetColumn(buttonDivider, 0);
            contentGrid.Children.Add(buttonDivider);

            // Buttons
            var buttonGrid = new NOVAGrid();
            Grid.SetRow(buttonGrid, 2);
            Grid.SetColumn(buttonGrid, 0);
            buttonGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            buttonGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            buttonGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });

            EditButton = new NOVAButton { Text = Translate("Edit") };
            Grid.SetRow(EditButton, 1);
            Grid.SetColumn(EditButton, 1);
            Grid.SetColumnSpan(EditButton, 3);
            EditButton.SetBinding(Button.CommandProperty, "EditAction");
            EditButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEditMode", converter: reverseBooleanConverter));
            buttonGrid.Children.Add(EditButton);

            SaveButton = new NOVAButton { Text = Translate("Save") };
            Grid.SetRow(SaveButton, 1);
            Grid.SetColumn(SaveButton, 1);
            SaveButton.SetBinding(Button.CommandProperty, "SaveAction");
            SaveButton.SetBinding(VisualElement.IsVisibleProperty, "IsEditMode");
            SaveButton.SetBinding(VisualElement.IsEnabledProperty, "ChangeExist");
            buttonGrid.Children.Add(SaveButton);

            CancelButton = new NOVAButton { Text = Translate("Cancel") };
            Grid.SetRow(CancelButton, 1);
            Grid.SetColumn(CancelButton, 3);
            CancelButton.SetBinding(Button.CommandProperty, "CancelAction");
            CancelButton.SetBinding(VisualElement.IsVisibleProperty, "IsEditMode");
            buttonGrid.Children.Add(CancelButton);

            contentGrid.Children.Add(buttonGrid);

            // Busy overlay
            var busyLayout = new RelativeLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(busyLayout, 0);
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
        /// Resolves translated text by calling TranslateExtension.ProvideValue with no service
        /// provider, passing the optional format along.
        /// </summary>
        private static string Translate(string key, string stringFormat = null)
        {
            var extension = new TranslateExtension { Text = key, StringFormat = stringFormat };
            return (string)((IMarkupExtension)extension).ProvideValue(null);
        }

        /// <summary>
        /// Returns the value for the running platform. Any platform other than the three named gets
        /// default(T), for example null for an ImageSource.
        /// </summary>
        private static T ForPlatform<T>(T iOS, T android, T winPhone)
        {
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    return iOS;
                case Device.Android:
                    return android;
                case "WinPhone":
                    return winPhone;
                default:
                    return default(T);
            }
        }
    }
}
