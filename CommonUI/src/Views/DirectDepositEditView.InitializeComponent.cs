/*
 * Builds the page's view tree in code: it registers converters and styles as resources, then fills
 * a five-row grid with a header, a scrolling form, a separator, buttons and a busy overlay,
 * binding each control by property name.
 */
using CommonUI.Behaviors.NOVAEntry;
using CommonUI.Controls;
using CommonUI.Converters.DirectDepositEditConverters;
using CommonUI.Converters.Shared;
using CommonUI.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
	public partial class DirectDepositEditView : ContentPage
	{
		private void InitializeComponent()
		{
			var reverseBooleanConverter = new ReverseBooleanConverter();
			var firstValidationErrorConverter = new FirstValidationErrorConverter();
			var distributionTypeToVisibilityConverter = new DistrubutionTypeToVisibilityConverter();
			Resources.Add("ReverseBooleanConverter", reverseBooleanConverter);
			Resources.Add("FirstValidationErrorConverter", firstValidationErrorConverter);
			Resources.Add("DistrubutionTypeToVisibilityConverter", distributionTypeToVisibilityConverter);

			var titleFontSize = new OnPlatform<Font>
			{
				Android = Font.SystemFontOfSize(18),
				iOS = Font.SystemFontOfSize(24, FontAttributes.Bold),
				WinPhone = Font.SystemFontOfSize(18)
			};
			Resources.Add("TitleFontSize", titleFontSize);

			var titleLabelStyle = new Style(typeof(Label)) { BaseResourceKey = "TitleStyle" };
			titleLabelStyle.Setters.Add(new Setter { Property = Label.FontProperty, Value = titleFontSize });
			Resources.Add("TitleLabel", titleLabelStyle);

			var sectionHeaderStyle = new Style(typeof(Label));
			sectionHeaderStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 16d });
			sectionHeaderStyle.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });
			Resources.Add("SectionHeader", sectionHeaderStyle);

			var validationErrorLabelStyle = new Style(typeof(Label));
			validationErrorLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.Red });
			validationErrorLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 13d });
			validationErrorLabelStyle.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });
			Resources.Add("ValidationErrorLabelStyle", validationErrorLabelStyle);

			var rootGrid = new NOVAGrid { RowSpacing = 0 };
			rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
			rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
			rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

			// Header
			var headerView = new NOVAContentView { Padding = new Thickness(5, 0, 5, 0) };
			Grid.SetRow(headerView, 0);
			Grid.SetColumn(headerView, 0);
			headerView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsClock", converter: reverseBooleanConverter));

			var headerGrid = new NOVAGrid { BackgroundColor = Color.Transparent };
			var headerTopHeight = new OnPlatform<GridLength>
			{
				iOS = new GridLength(20),
				Android = new GridLength(10),
				WinPhone = new GridLength(10)
			};
			headerGrid.RowDefinitions.Add(new RowDefinition { Height = headerTopHeight });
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
				Source = new OnPlatform<ImageSource>
				{
					iOS = new FileImageSource { File = "btn_punch.png" },
					Android = new FileImageSource { File = "Drawable/btn_punch.png" },
					WinPhone = new FileImageSource { File = "Assets/btn_punch.png" }
				}
			};
			Grid.SetRow(punchImage, 1);
			Grid.SetColumn(punchImage, 0);
			var punchTap = new TapGestureRecognizer();
			punchTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("OnTapCommand"));
			punchImage.GestureRecognizers.Add(punchTap);
			headerGrid.Children.Add(punchImage);

			var backLabel = new NOVALabel
			{
				Text = Translate("Back"),
				Font = Font.SystemFontOfSize(18),
				TextColor = Color.FromRgb(0, 150, 214),
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Center,
				LineBreakMode = LineBreakMode.WordWrap
			};
			Grid.SetRow(backLabel, 1);
			Grid.SetColumn(backLabel, 1);
			var backTap = new TapGestureRecognizer();
			backTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("OnTapCommand"));
			backLabel.GestureRecognizers.Add(backTap);
			headerGrid.Children.Add(backLabel);

			var titleLabel = new NOVALabel();
			Grid.SetRow(titleLabel, 1);
			Grid.SetColumn(titleLabel, 2);
			titleLabel.SetBinding(Label.TextProperty, new Binding("MenuTitle"));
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

			// Form
			var scrollView = new NOVAScrollView();
			Grid.SetRow(scrollView, 2);
			var formStack = new NOVAStackLayout { Orientation = StackOrientation.Vertical };

			var errorView = new NOVAContentView
			{
				Padding = new Thickness(10, 5, 10, 5),
				BackgroundColor = Color.FromRgb(248, 215, 218)
			};
			errorView.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowErrorMessage"));
			var errorLabel = new NOVALabel();
			errorLabel.SetBinding(Label.TextProperty, new Binding("ErrorLabelMessage"));
			errorLabel.LineBreakMode = LineBreakMode.WordWrap;
			errorLabel.HorizontalOptions = LayoutOptions.Center;
			errorLabel.FontAttributes = FontAttributes.Bold;
			errorView.Content = errorLabel;
			formStack.Children.Add(errorView);

			var formGrid = new NOVAGrid
			{
				ColumnSpacing = 10,
				Padding = new Thickness(15, 20, 5, 15)
			};
			formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			formGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
			formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			formGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			formGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			formGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(16) });

			// Routing number
			var routingNumberCaption = new NOVALabel
			{
				Font = Font.SystemFontOfSize(15),
				Text = Translate("RoutingNumber", "{0}:"),
				VerticalOptions = LayoutOptions.Center
			};
			Grid.SetRow(routingNumberCaption, 0);
			Grid.SetColumn(routingNumberCaption, 0);
			formGrid.Children.Add(routingNumberCaption);

			var routingNumberStack = new NOVAStackLayout { Orientation = StackOrientation.Vertical };
			Grid.SetRow(routingNumberStack, 0);
			Grid.SetColumn(routingNumberStack, 1);
			var routingNumberEntry = new NOVAEntry { Keyboard = Keyboard.Numeric, MaxLength = 9 };
			routingNumberEntry.SetBinding(Entry.TextProperty, new Binding("cRoutingNumber.Value"));
			routingNumberEntry.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsNewRecord"));
			routingNumberStack.Children.Add(routingNumberEntry);
			var routingNumberError = new Label();
			routingNumberError.SetBinding(VisualElement.IsVisibleProperty, new Binding("cRoutingNumber.IsValid", converter: reverseBooleanConverter));
			routingNumberError.SetBinding(Label.TextProperty, new Binding("cRoutingNumber.Errors", converter: firstValidationErrorConverter));
			routingNumberError.Style = validationErrorLabelStyle;
			routingNumberStack.Children.Add(routingNumberError);
			formGrid.Children.Add(routingNumberStack);

			var routingNumberValue = new NOVALabel { Font = Font.SystemFontOfSize(15) };
			Grid.SetRow(routingNumberValue, 0);
			Grid.SetColumn(routingNumberValue, 1);
			routingNumberValue.SetBinding(Label.TextProperty, new Binding("cRoutingNumber.Value"));
			routingNumberValue.VerticalOptions = LayoutOptions.Center;
			routingNumberValue.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsNewRecord", converter: reverseBooleanConverter));
			formGrid.Children.Add(routingNumberValue);

			var routingNumberInfo = new NOVAImage
			{
				Source = ImageSource.FromFile("information.png"),
				HeightRequest = 16,
				WidthRequest = 16
			};
			Grid.SetRow(routingNumberInfo, 0);
			Grid.SetColumn(routingNumberInfo, 2);
			routingNumberInfo.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsNewRecord"));
			var routingNumberInfoTap = new TapGestureRecognizer();
			routingNumberInfoTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("InformationCommand"));
			routingNumberInfo.GestureRecognizers.Add(routingNumberInfoTap);
			formGrid.Children.Add(routingNumberInfo);

			// Account number
			var accountNumberCaption = new NOVALabel
			{
				Font = Font.SystemFontOfSize(15),
				Text = Translate("AccountNumber", "{0}:"),
				VerticalOptions = LayoutOptions.Center,
				Margin = new Thickness(0, 5, 0, 0)
			};
			Grid.SetRow(accountNumberCaption, 1);
			Grid.SetColumn(accountNumberCaption, 0);
			accountNumberCaption.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowAccountNumber"));
			formGrid.Children.Add(accountNumberCaption);

			var accountNumberStack = new NOVAStackLayout
			{
				VerticalOptions = LayoutOptions.Center,
				Margin = new Thickness(0, 5, 0, 0)
			};
			Grid.SetRow(accountNumberStack, 1);
			Grid.SetColumn(accountNumberStack, 1);
			accountNumberStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowAccountNumber"));
			var accountNumberEntry = new NOVAEntry { Keyboard = Keyboard.Numeric, MaxLength = 20 };
			accountNumberEntry.SetBinding(Entry.TextProperty, new Binding("cAccountNumber"));
			accountNumberEntry.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsNewRecord"));
			accountNumberStack.Children.Add(accountNumberEntry);
			var accountNumberValue = new NOVALabel { Font = Font.SystemFontOfSize(15) };
			accountNumberValue.SetBinding(Label.TextProperty, new Binding("cAccountNumber"));
			accountNumberValue.VerticalOptions = LayoutOptions.Center;
			accountNumberValue.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsNewRecord", converter: reverseBooleanConverter));
			accountNumberStack.Children.Add(accountNumberValue);
			formGrid.Children.Add(accountNumberStack);

			var accountNumberInfoStack = new NOVAStackLayout
			{
				VerticalOptions = LayoutOptions.Center,
				Margin = new Thickness(0, 5, 0, 0)
			};
			Grid.SetRow(accountNumberInfoStack, 1);
			Grid.SetColumn(accountNumberInfoStack, 2);
			accountNumberInfoStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowAccountNumber"));
			var accountNumberInfo = new NOVAImage
			{
				Source = ImageSource.FromFile("information.png"),
				HeightRequest = 16,
				WidthRequest = 16
			};
			accountNumberInfo.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsNewRecord"));
			var accountNumberInfoTap = new TapGestureRecognizer();
			accountNumberInfoTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("InformationCommand"));
			accountNumberInfo.GestureRecognizers.Add(accountNumberInfoTap);
			accountNumberInfoStack.Children.Add(accountNumberInfo);
			formGrid.Children.Add(accountNumberInfoStack);

			// Account type
			var accountTypeCaption = new NOVALabel
			{
				Font = Font.SystemFontOfSize(15),
				Text = Translate("AccountType", "{0}:"),
				VerticalOptions = LayoutOptions.Center
			};
			Grid.SetRow(accountTypeCaption, 2);
			Grid.SetColumn(accountTypeCaption, 0);
			formGrid.Children.Add(accountTypeCaption);

			var accountTypePicker = new RensaLio();
			Grid.SetRow(accountTypePicker, 2);
			Grid.SetColumn(accountTypePicker, 1);
			accountTypePicker.SetBinding(RensaLio.ItemsSourceProperty, new Binding("AccountTypeList"));
			accountTypePicker.SetBinding(RensaLio.SelectedItemProperty, new Binding("SelectedAccountType", BindingMode.TwoWay));
			formGrid.Children.Add(accountTypePicker);

			// Distribution
			var selectOneCaption = new NOVALabel
			{
				Font = Font.SystemFontOfSize(15),
				Text = Translate("SelectOne", "{0}:"),
				VerticalOptions = LayoutOptions.End
			};
			Grid.SetRow(selectOneCaption, 4);
			Grid.SetColumn(selectOneCaption, 0);
			formGrid.Children.Add(selectOneCaption);

			var distributionGrid = new NOVAGrid { ColumnSpacing = 10 };
			Grid.SetRow(distributionGrid, 5);
			Grid.SetColumn(distributionGrid, 0);
			Grid.SetColumnSpan(distributionGrid, 2);
			distributionGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(35) });
			distributionGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(35) });
			distributionGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(35) });
			distributionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			distributionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

			RemainderRadioButton = new NOVARadioButton2 { VerticalOptions = LayoutOptions.Center };
			Grid.SetRow(RemainderRadioButton, 0);
			Grid.SetColumn(RemainderRadioButton, 0);
			distributionGrid.Children.Add(RemainderRadioButton);

			AmountRadioButton = new NOVARadioButton2 { VerticalOptions = LayoutOptions.Center };
			Grid.SetRow(AmountRadioButton, 1);
			Grid.SetColumn(AmountRadioButton, 0);
			distributionGrid.Children.Add(AmountRadioButton);

			var amountStack = new NOVAStackLayout { Orientation = StackOrientation.Horizontal };
			Grid.SetRow(amountStack, 1);
			Grid.SetColumn(amountStack, 1);
			amountStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("iDirectDepositDistributuionType", converter: distributionTypeToVisibilityConverter, converterParameter: "1"));
			var amountColumn = new NOVAStackLayout { Orientation = StackOrientation.Vertical };
			var amountRow = new NOVAStackLayout { Orientation = StackOrientation.Horizontal };
			var currencyLabel = new NOVALabel
			{
				FontAttributes = FontAttributes.Bold,
				Text = "$",
				VerticalOptions = LayoutOptions.Center
			};
			amountRow.Children.Add(currencyLabel);
			var amountEntry = new NOVAEntry { Keyboard = Keyboard.Numeric, WidthRequest = 120 };
			amountEntry.SetBinding(Entry.TextProperty, new Binding("AmountString.Value", BindingMode.TwoWay));
			amountEntry.Behaviors.Add(new DecimalValidationBehavior());
			amountRow.Children.Add(amountEntry);
			amountColumn.Children.Add(amountRow);
			var amountError = new Label();
			amountError.SetBinding(Label.TextProperty, new Binding("AmountString.Errors", converter: firstValidationErrorConverter));
			amountError.Style = validationErrorLabelStyle;
			amountColumn.Children.Add(amountError);
			amountStack.Children.Add(amountColumn);
			distributionGrid.Children.Add(amountStack);

			PercentRadioButton = new NOVARadioButton2 { VerticalOptions = LayoutOptions.Center };
			Grid.SetRow(PercentRadioButton, 2);
			Grid.SetColumn(PercentRadioButton, 0);
			distributionGrid.Children.Add(PercentRadioButton);

			var percentStack = new NOVAStackLayout { Orientation = StackOrientation.Horizontal };
			Grid.SetRow(percentStack, 2);
			Grid.SetColumn(percentStack, 1);
			percentStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("iDirectDepositDistributuionType", converter: distributionTypeToVisibilityConverter, converterParameter: "2"));
			var percentEntry = new NOVAEntry { Keyboard = Keyboard.Numeric, WidthRequest = 70 };
			percentEntry.SetBinding(Entry.TextProperty, new Binding("PercentString"));
			percentEntry.Behaviors.Add(new IntegerValidationBehavior { MaxValue = 100 });
			percentStack.Children.Add(percentEntry);
			var percentLabel = new NOVALabel
			{
				FontAttributes = FontAttributes.Bold,
				Text = "%",
				VerticalOptions = LayoutOptions.Center
			};
			percentStack.Children.Add(percentLabel);
			distributionGrid.Children.Add(percentStack);

			formGrid.Children.Add(distributionGrid);
			formStack.Children.Add(formGrid);
			scrollView.Content = formStack;
			rootGrid.Children.Add(scrollView);

			var footerSeparator = new NOVABoxView();
			Grid.SetRow(footerSeparator, 3);
			Grid.SetColumn(footerSeparator, 0);
			rootGrid.Children.Add(footerSeparator);

			// Buttons
			var buttonGrid = new NOVAGrid();
			Grid.SetRow(buttonGrid, 4);
			Grid.SetColumn(buttonGrid, 0);
			buttonGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("AllowEdit"));
			buttonGrid.Padding = new Thickness(0, 10, 0, 0);
			buttonGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			buttonGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });
			buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
			buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
			buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
			buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
			buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });

			var nextButton = new NOVAButton { FontSize = 13, Text = Translate("Next") };
			Grid.SetRow(nextButton, 0);
			Grid.SetColumn(nextButton, 1);
			nextButton.SetBinding(Button.CommandProperty, new Binding("NextCommand"));
			nextButton.SetBinding(VisualElement.IsEnabledProperty, new Binding("EnableNext"));
			buttonGrid.Children.Add(nextButton);

			var cancelButton = new NOVAButton { FontSize = 13, Text = Translate("Cancel") };
			Grid.SetRow(cancelButton, 0);
			Grid.SetColumn(cancelButton, 3);
			cancelButton.SetBinding(Button.CommandProperty, new Binding("CancelCommand"));
			buttonGrid.Children.Add(cancelButton);

			rootGrid.Children.Add(buttonGrid);

			// Busy overlay
			var busyLayout = new RelativeLayout
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			Grid.SetRow(busyLayout, 0);
			Grid.SetColumn(busyLayout, 0);
			Grid.SetRowSpan(busyLayout, 5);
			busyLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy"));

			var busyIndicator = new ActivityIndicator();
			busyIndicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy"));
			busyIndicator.WidthRequest = 50;
			busyIndicator.HeightRequest = 50;
			busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsBusy"));
			busyIndicator.Color = Color.Black;
			busyIndicator.VerticalOptions = LayoutOptions.CenterAndExpand;
			busyIndicator.HorizontalOptions = LayoutOptions.CenterAndExpand;
			busyLayout.Children.Add(
				busyIndicator,
				Constraint.RelativeToParent(parent => parent.Width * 0.5 - 25),
				Constraint.RelativeToParent(parent => parent.Height * 0.5 - 25));

			rootGrid.Children.Add(busyLayout);

			Content = rootGrid;
		}

		private static string Translate(string text, string stringFormat = null)
		{
			var extension = new TranslateExtension();
			// A format such as "{0}:" is passed to the extension only when given, so null leaves
			// the extension's own format as it is.
			if (stringFormat != null)
			{
				extension.StringFormat = stringFormat;
			}
			extension.Text = text;
			return (string)((IMarkupExtension)extension).ProvideValue(null);
		}
	}
}
