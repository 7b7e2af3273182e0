/*
 * Builds the time-off page's visual tree in code instead of markup. It starts with a page resource
 * dictionary, then a five-row root grid that holds a header, two alternative tab bars, three
 * stacked tab panels, a footer request button and a busy overlay. Almost every part's visibility
 * is bound to a boolean on the binding context, so that object decides which tab bar and which
 * panel appear. Static helpers build the repeated tab buttons, separators, underline strips, panel
 * grids and lists, place them by row and column, and bind them to property paths built from a
 * name. Each list's DataTemplate loader receives the page and its enclosing elements through
 * parentValues before the template is assigned.
 */
using Xamarin.Forms;
using CommonUI.Controls;
using CommonUI.ContentViews;
using CommonUI.Converters.Shared;
using CommonUI.Converters.TimeOffHRConverters;
using CommonUI.Effects;
using CommonUI.Resources;

namespace CommonUI.Views
{
	public partial class TimeOffHRView : ContentPage
	{
		/// <summary>
		/// Both tab bars use this as their background; equal RGB components with alpha 1 give an
		/// opaque grey.
		/// </summary>
		static readonly Color TabBarColor = new Color (0.9725490212440491, 0.9725490212440491, 0.9725490212440491, 1d);
		/// <summary>
		/// Fills the one-unit columns between tab buttons.
		/// </summary>
		static readonly Color TabSeparatorColor = new Color (0.7647058963775635, 0.7647058963775635, 0.7647058963775635, 1d);

		private void InitializeComponent ()
		{
			// Held in a local because the header binding below uses it directly, as well as
			// registering it under a key.
			var reverseBooleanConverter = new ReverseBooleanConverter ();
			var resources = new ResourceDictionary ();
			resources.Add ("ReverseBooleanConverter", reverseBooleanConverter);
			resources.Add ("HexToColorConverter", new HexToColorConverter ());
			resources.Add ("ItemCountToListHeightConverter", new ItemCountToListHeightConverter ());
			resources.Add ("NullVisibilityConverter", new NullVisibilityConverter ());

			// Picks size 22 on Android and iOS and 18 on WinPhone.
			var titleFontSize = new OnPlatform<Font> {
				Android = Font.SystemFontOfSize (22),
				iOS = Font.SystemFontOfSize (22),
				WinPhone = Font.SystemFontOfSize (18)
			};
			resources.Add ("TitleFontSize", titleFontSize);

			// The base style "TitleStyle" is not defined in this dictionary, so it must resolve
			// from an enclosing or application-level dictionary.
			var titleLabelStyle = new Style (typeof (Label)) { BaseResourceKey = "TitleStyle" };
			// The cast uses OnPlatform's implicit conversion, which resolves the current
			// platform's Font once at this point, so the setter holds a fixed Font.
			titleLabelStyle.Setters.Add (new Setter { Property = Label.FontProperty, Value = (Font)titleFontSize });
			resources.Add ("TitleLabel", titleLabelStyle);
			Resources = resources;

			// Rows are: 0 header, 1 tab bar, 2 tab panels (star, takes the leftover height), 3
			// one-unit footer separator, 4 request button.
			var rootGrid = new NOVAGrid { RowSpacing = 0 };
			rootGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
			rootGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
			rootGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Star });
			rootGrid.RowDefinitions.Add (new RowDefinition { Height = new GridLength (1) });
			rootGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
			rootGrid.Effects.Add (new SafeAreaBottomPaddingEffect ());

			// Page header
			var header = new PageHeaderContentView ();
			Grid.SetRow (header, 0);
			header.SetBinding (PageHeaderContentView.PageTitleProperty, "MenuTitle");
			header.SetValue (PageHeaderContentView.ShowBackButtonProperty, true);
			// The header shows only when IsClock is false.
			header.SetBinding (VisualElement.IsVisibleProperty, new Binding ("IsClock", converter: reverseBooleanConverter));
			rootGrid.Children.Add (header);

			// Two tabs: available and scheduled
			var twoTabsGrid = new NOVAGrid { RowSpacing = 0, ColumnSpacing = 0, BackgroundColor = TabBarColor };
			// Both tab bars sit in row 1, so only the ShowTwoTabs and ShowAllTabs flags decide
			// which one shows, or whether both overlap.
			twoTabsGrid.SetBinding (VisualElement.IsVisibleProperty, "ShowTwoTabs");
			Grid.SetRow (twoTabsGrid, 1);
			Grid.SetColumn (twoTabsGrid, 0);
			// Row 0 holds the buttons and the 5-unit row 1 holds the underline strips; the columns
			// are star, 1, star, with the separator in the middle.
			twoTabsGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Star });
			twoTabsGrid.RowDefinitions.Add (new RowDefinition { Height = new GridLength (5) });
			twoTabsGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Star });
			twoTabsGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (1) });
			twoTabsGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Star });

			// The tab name becomes a binding prefix, so "Available" binds
			// AvailableBackgroundColor, AvailableTextColor and AvailableClickAction.
			twoTabsGrid.Children.Add (CreateTabButton ("Available", "Available", 0));
			twoTabsGrid.Children.Add (CreateTabSeparator (1));
			twoTabsGrid.Children.Add (CreateTabButton ("Scheduled", "Scheduled", 2));
			twoTabsGrid.Children.Add (CreateTabLine ("AvailableLineColor", 0));
			twoTabsGrid.Children.Add (CreateTabLine ("ScheduledLineColor", 2));
			rootGrid.Children.Add (twoTabsGrid);

			// Three tabs: available, pending and scheduled
			var allTabsGrid = new NOVAGrid { RowSpacing = 0, ColumnSpacing = 0, BackgroundColor = TabBarColor };
			allTabsGrid.SetBinding (VisualElement.IsVisibleProperty, "ShowAllTabs");
			Grid.SetRow (allTabsGrid, 1);
			Grid.SetColumn (allTabsGrid, 0);
			allTabsGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Star });
			allTabsGrid.RowDefinitions.Add (new RowDefinition { Height = new GridLength (5) });
			// Five columns: buttons go at 0, 2 and 4, separators at 1 and 3, and each underline
			// sits under its button's column.
			allTabsGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Star });
			allTabsGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (1) });
			allTabsGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Star });
			allTabsGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (1) });
			allTabsGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Star });

			allTabsGrid.Children.Add (CreateTabButton ("Available", "Available", 0));
			allTabsGrid.Children.Add (CreateTabSeparator (1));
			allTabsGrid.Children.Add (CreateTabButton ("Pending", "Pending", 2));
			allTabsGrid.Children.Add (CreateTabSeparator (3));
			allTabsGrid.Children.Add (CreateTabButton ("Scheduled", "Scheduled", 4));
			allTabsGrid.Children.Add (CreateTabLine ("AvailableLineColor", 0));
			allTabsGrid.Children.Add (CreateTabLine ("PendingLineColor", 2));
			allTabsGrid.Children.Add (CreateTabLine ("ScheduledLineColor", 4));
			rootGrid.Children.Add (allTabsGrid);

			// Available leave
			var availableGrid = CreateTabContentGrid ("IsAvailableTabSelected");
			// Only this panel has two rows: an auto row for the as-of date bar and a star row for
			// the list. The other panels have a single row and put their list in row 0.
			availableGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
			availableGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Star });

			var asOfLayout = new NOVAStackLayout {
				Orientation = StackOrientation.Horizontal,
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Center,
				Padding = new Thickness (20, 10, 20, 10)
			};
			Grid.SetRow (asOfLayout, 0);
			Grid.SetColumn (asOfLayout, 0);
			var asOfLabel = new NOVALabel { Text = Translate ("LeaveAvailableAsOf"), VerticalOptions = LayoutOptions.Center };
			asOfLayout.Children.Add (asOfLabel);
			var asOfDatePicker = new NOVADatePicker ();
			// Changing the picked date writes AsOfDate back to the binding context.
			asOfDatePicker.SetBinding (DatePicker.DateProperty, "AsOfDate");
			asOfLayout.Children.Add (asOfDatePicker);
			availableGrid.Children.Add (asOfLayout);

			// Row 1 puts the list below the as-of bar.
			var availableLeaveList = CreateLeaveList ("AvailableLeaveList", 1);
			var availableLeaveLoader = new AvailableLeaveTemplate { root = this };
			var availableLeaveTemplate = new DataTemplate (availableLeaveLoader.LoadDataTemplate);
			// The array order is template, list, panel grid, root grid, page. It is filled after
			// the template exists, because the template wraps the loader's method, and before
			// ItemTemplate is set, so the array is in place before the list can call
			// LoadDataTemplate.
			availableLeaveLoader.parentValues = new object[] { availableLeaveTemplate, availableLeaveList, availableGrid, rootGrid, this };
			availableLeaveList.ItemTemplate = availableLeaveTemplate;
			availableGrid.Children.Add (availableLeaveList);
			rootGrid.Children.Add (availableGrid);

			// Scheduled leave
			var scheduledGrid = CreateTabContentGrid ("IsScheduledTabSelected");
			// One star row, matching the list placed in row 0.
			scheduledGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Star });
			var scheduledLeaveList = CreateLeaveList ("ScheduledLeaveList", 0);
			var scheduledLeaveLoader = new ScheduledLeaveTemplate { root = this };
			var scheduledLeaveTemplate = new DataTemplate (scheduledLeaveLoader.LoadDataTemplate);
			scheduledLeaveLoader.parentValues = new object[] { scheduledLeaveTemplate, scheduledLeaveList, scheduledGrid, rootGrid, this };
			scheduledLeaveList.ItemTemplate = scheduledLeaveTemplate;
			scheduledGrid.Children.Add (scheduledLeaveList);
			rootGrid.Children.Add (scheduledGrid);

			// Pending leave
			var pendingGrid = CreateTabContentGrid ("IsPendingTabSelected");
			// Built the same way as the scheduled panel, with a single star row and the list in
			// row 0.
			pendingGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Star });
			var pendingLeaveList = CreateLeaveList ("PendingLeaveList", 0);
			var pendingLeaveLoader = new PendingLeaveTemplate { root = this };
			var pendingLeaveTemplate = new DataTemplate (pendingLeaveLoader.LoadDataTemplate);
			pendingLeaveLoader.parentValues = new object[] { pendingLeaveTemplate, pendingLeaveList, pendingGrid, rootGrid, this };
			pendingLeaveList.ItemTemplate = pendingLeaveTemplate;
			pendingGrid.Children.Add (pendingLeaveList);
			rootGrid.Children.Add (pendingGrid);

			// Footer
			var footerSeparator = new NOVABoxView ();
			// Row 3 is the one-unit row, so the box draws as a thin line above the button. It
			// shares the button's ShowRequestButton flag.
			Grid.SetRow (footerSeparator, 3);
			Grid.SetColumn (footerSeparator, 0);
			// FooterSeparatorColor is not in this page's dictionary, so it is looked up
			// dynamically in enclosing or application resources.
			footerSeparator.SetDynamicResource (BoxView.ColorProperty, "FooterSeparatorColor");
			footerSeparator.SetBinding (VisualElement.IsVisibleProperty, "ShowRequestButton");
			rootGrid.Children.Add (footerSeparator);

			// The 5-unit side columns and the 5-unit bottom row inset the button, and the top
			// padding adds 10 above it.
			var requestGrid = new NOVAGrid { Padding = new Thickness (0, 10, 0, 0) };
			Grid.SetRow (requestGrid, 4);
			requestGrid.SetBinding (VisualElement.IsVisibleProperty, "ShowRequestButton");
			requestGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
			requestGrid.RowDefinitions.Add (new RowDefinition { Height = new GridLength (5) });
			requestGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (5) });
			requestGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Star });
			requestGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (5) });

			var requestButton = new NOVAButton { FontSize = 13, Text = Translate ("RequestLeave") };
			Grid.SetRow (requestButton, 0);
			Grid.SetColumn (requestButton, 1);
			requestButton.SetBinding (Button.CommandProperty, "RequestLeaveAction");
			requestGrid.Children.Add (requestButton);
			rootGrid.Children.Add (requestGrid);

			// Busy overlay
			var busyLayout = new RelativeLayout {
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			Grid.SetRow (busyLayout, 0);
			Grid.SetColumn (busyLayout, 0);
			// Spans rows 0–2 (header, tab bar, panels) but not the footer rows. Because it is
			// added after them, it is drawn on top of those rows.
			Grid.SetRowSpan (busyLayout, 3);
			busyLayout.SetBinding (VisualElement.IsVisibleProperty, "IsBusy");

			var busyIndicator = new ActivityIndicator {
				WidthRequest = 50,
				HeightRequest = 50,
				Color = Color.Black,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HorizontalOptions = LayoutOptions.CenterAndExpand
			};
			busyIndicator.SetBinding (VisualElement.IsVisibleProperty, "IsBusy");
			busyIndicator.SetBinding (ActivityIndicator.IsRunningProperty, "IsBusy");
			// Centers the 50×50 indicator: with a parent width of 400, x = 400 × 0.5 − 25 = 175,
			// so it spans 175–225 around the midpoint 200.
			busyLayout.Children.Add (busyIndicator,
				Constraint.RelativeToParent (parent => parent.Width * 0.5 - 25),
				Constraint.RelativeToParent (parent => parent.Height * 0.5 - 25));
			rootGrid.Children.Add (busyLayout);

			// Content is assigned only once the whole tree is built.
			Content = rootGrid;
		}

		static string Translate (string key)
		{
			// ProvideValue gets a null service provider, and its result is cast straight to
			// string.
			return (string)new TranslateExtension { Text = key }.ProvideValue (null);
		}

		static NOVAButton CreateTabButton (string textKey, string tabName, int column)
		{
			var button = new NOVAButton { Text = Translate (textKey) };
			Grid.SetRow (button, 0);
			Grid.SetColumn (button, column);
			// The three paths are formed by appending fixed suffixes to tabName, so the binding
			// context needs properties with those exact names.
			button.SetBinding (VisualElement.BackgroundColorProperty, tabName + "BackgroundColor");
			button.SetBinding (Button.TextColorProperty, tabName + "TextColor");
			button.SetBinding (Button.CommandProperty, tabName + "ClickAction");
			return button;
		}

		static NOVABoxView CreateTabSeparator (int column)
		{
			var separator = new NOVABoxView { Color = TabSeparatorColor, WidthRequest = 1 };
			Grid.SetRow (separator, 0);
			// Spanning both rows makes the divider run through the underline strip as well.
			Grid.SetRowSpan (separator, 2);
			Grid.SetColumn (separator, column);
			return separator;
		}

		static NOVABoxView CreateTabLine (string colorPath, int column)
		{
			var line = new NOVABoxView ();
			// The strip's color is bound per tab, so the binding context can color the selected
			// tab's underline differently.
			line.SetBinding (BoxView.ColorProperty, colorPath);
			Grid.SetRow (line, 1);
			Grid.SetColumn (line, column);
			return line;
		}

		static NOVAGrid CreateTabContentGrid (string visibilityPath)
		{
			// Every panel is placed in root row 2, so the three IsXTabSelected flags alone decide
			// which panel is seen.
			var grid = new NOVAGrid { RowSpacing = 0, Padding = new Thickness (0, 10) };
			grid.SetBinding (VisualElement.IsVisibleProperty, visibilityPath);
			Grid.SetRow (grid, 2);
			Grid.SetColumn (grid, 0);
			return grid;
		}

		static NOVAListView CreateLeaveList (string itemsPath, int row)
		{
			// HasUnevenRows lets each templated cell size itself instead of using one fixed row
			// height.
			var list = new NOVAListView {
				HasUnevenRows = true,
				SeparatorVisibility = SeparatorVisibility.None
			};
			Grid.SetRow (list, row);
			Grid.SetColumn (list, 0);
			// Binds the items to a collection property on the page's binding context, named by
			// itemsPath.
			list.SetBinding (ItemsView<Cell>.ItemsSourceProperty, itemsPath);
			return list;
		}
	}
}
