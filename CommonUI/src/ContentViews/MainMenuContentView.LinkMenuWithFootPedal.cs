using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CommonUI.Cells;
using CommonUI.Controls;
using CommonUI.CustomExceptions;
using CommonUI.DataProviders;
using CommonUI.Helpers;
using CommonUI.Models.MainMenu;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Application = PortableResources.Application;
using MenuItem = CommonUI.Models.MainMenu.MenuItem;

namespace CommonUI.ContentViews
{
	/// <summary>
	/// This class handles the main menu display.
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MainMenuContentView : ContentView
	{
		#region fields
		/// <summary>
		/// Is this device in landscape mode?
		/// </summary>
		bool isLandscape;

		/// <summary>
		/// Decimal separator based on the selected culture.
		/// </summary>
		string decimalSeparator;
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="MainMenuContentView"/> class.
		/// </summary>
		/// <param name="_isLandscape">If set to <c>true</c> is landscape.</param>
		public MainMenuContentView(bool _isLandscape)
		{
			InitializeComponent();
			decimalSeparator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
			isLandscape = _isLandscape;
		}

		/// <summary>
		/// Sets the form header label.
		/// </summary>
		/// <param name="text">Text.</param>
		public void SetFormHeaderLabel(string text)
		{
			FormHeaderLabel.Text = text;
		}

		/// <summary>
		/// Creates the template of a menu group header: a bold label in the link color showing the group label.
		/// </summary>
		/// <returns>The group header template.</returns>
		DataTemplate CreateGroupHeaderTemplate()
		{
			return new DataTemplate(() =>
			{
				var groupLabel = new NOVALabel
				{
					VerticalOptions = LayoutOptions.Center,
					Style = (Style)GetStaticResource("SubMenuLabel")
				};
				groupLabel.SetBinding(Label.TextProperty, "GroupLabel");
				groupLabel.SetDynamicResource(Label.TextColorProperty, "Link");
				groupLabel.FontAttributes = FontAttributes.Bold;

				return new ViewCell { View = groupLabel };
			});
		}

		/// <summary>
		/// Creates the template of a menu item: an indented label showing the page label, colored by its enabled state.
		/// </summary>
		/// <returns>The menu item template.</returns>
		DataTemplate CreateMenuItemTemplate()
		{
			return new DataTemplate(() =>
			{
				var itemContentView = new NOVAContentView
				{
					Padding = new Thickness(11, 0, 0, 0)
				};

				var pageLabel = new NOVALabel
				{
					VerticalOptions = LayoutOptions.Center,
					Style = (Style)GetStaticResource("SubMenuLabel")
				};
				pageLabel.SetBinding(Label.TextProperty, "PageLabel");
				pageLabel.SetBinding(Label.TextColorProperty, new Binding("IsEnabled",
					converter: (IValueConverter)GetStaticResource("EnabledToTextColorForMenuConverter")));

				itemContentView.Content = pageLabel;

				return new ViewCell { View = itemContentView };
			});
		}

		/// <summary>
		/// Looks up a resource in this view's resources and then in the application's resources.
		/// </summary>
		/// <returns>The resource.</returns>
		/// <param name="key">Resource key.</param>
		object GetStaticResource(string key)
		{
			if (Resources != null && Resources.TryGetValue(key, out object value))
				return value;

			if (Xamarin.Forms.Application.Current?.Resources != null && Xamarin.Forms.Application.Current.Resources.TryGetValue(key, out value))
				return value;

			throw new KeyNotFoundException($"StaticResource not found for key {key}");
		}

		/// <summary>
		/// Transform the tapped label link item page. Depending on the page type (content only page or WebView page), the Navigation.PushAsync() method will 
		/// not be called, and the method to open content only pages will be called instead.
		/// </summary>
		/// <returns>The label tapped event.</returns>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>
		public async Task MenuItemLabelTappedEvent(object sender, EventArgs e)
		{
			//taps so quickly?! Ignore repeated taps that happen within 0.5 seconds.
			if (DateTime.UtcNow.Subtract(Settings.CurrentSettings.LastMenuItemTap).TotalSeconds < 0.5)
				return;

			try
			{
				Settings.CurrentSettings.LastMenuItemTap = DateTime.UtcNow;

				if (ActivityIndicatorHelper.ShowActivityIndicator == true)
				{
					//active dialog or another page pushed?!
					if (Navigation.NavigationStack.Count > 1)
						throw new PopupDialogException("Can not access menu items while the menu item busy indicator is visible.");
					return;
				}

				var _menuItem = (MenuItem)((NOVALabel)sender).BindingContext;

				if (_menuItem.Type == (int)MenuItemTypeEnum.WebWindow
					|| _menuItem.Type == (int)MenuItemTypeEnum.SalesInventory
					|| _menuItem.Type == (int)MenuItemTypeEnum.PayWindow)
				{
					await SharedOpenLinkPages.OpenLink(_menuItem, Navigation);
				}
				//these pages don't have a webview, so we can't use the ItemTappedEvent method to call Navigation.PushAsync()
				else if (_menuItem.Type == (int)MenuItemTypeEnum.SearchInventory)
				{
					SharedOpenLinkPages.OpenContentPage(_menuItem, Navigation);
				}

				//reset last menu item tap time. No need for tapping restrictions on menu page navigation. 
				Settings.CurrentSettings.LastMenuItemTap = DateTime.UtcNow.AddYears(-1);
			}
			catch (NovaAlertDialogException popupDialogException)
			{
				//dialog may not be visible, so we need to create it. Assign handler that clears AlertDialogView. 
				if (NOVAAlertDialog.AlertDialogView == null)
				{
					NOVAAlertDialog.AlertDialogView = new NOVAAlertDialog();
					NOVAAlertDialog.Closed += popupDialogException.PopupDialogView_Closed;
				}

				//explicitly needed to open the dialog. The ActivityIndicator may be displayed, so we don't want any new dialogs being added
				//to the root ContentPage, so we call the helper function that adds this dialog to AlertDialogView (pretty much an empty ContentPage anyways). 
				//The ActivityIndicator remains on top of the root ContentPage.
				NOVAAlertDialog.AlertDialogView.SetText(popupDialogException.DialogText);

				//open bottom ActionSheet
				if (Navigation.NavigationStack.LastOrDefault() is ActionSheetPage)
				{
					NOVAAlertDialog.AlertDialogView.SetButtonNamesAndHandlers(popupDialogException.LeftButtonText, popupDialogException.RightButtonText,
								popupDialogException.LeftButtonHandler, popupDialogException.RightButtonHandler);
					await NOVAAlertDialog.OpenAlertDialogFromActionSheet(popupDialogException.AlertHeader);
				}
				//open popup dialog and don't add any page to the view hierarchy.
				else
				{
					await NOVAAlertDialog.OpenAlertDialog(popupDialogException.AlertHeader, popupDialogException.DialogText, popupDialogException.LeftButtonText,
								popupDialogException.RightButtonText, popupDialogException.LeftButtonHandler, popupDialogException.RightButtonHandler);
				}
			}
			catch (Exception exception)
			{
				//in case the device is taking too long to load a website, just set the busy indicator to false.
				Settings.CurrentSettings.LastMenuItemTap = DateTime.UtcNow.AddYears(-1);
				CommonMethods.LogStringFile("\r\nCommonUI MainMenuContentView.MenuItemLabelTappedEvent " + exception);
				ActivityIndicatorHelper.ShowActivityIndicator = false;
			}
		}

		/// <summary>
		/// link item was tapped for regular menu item.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>
		void ItemTappedEvent(object sender, ItemTappedEventArgs e)
		{
			try
			{
				//taps so quickly?! Ignore repeated taps that happen within 0.5 seconds.
				if (DateTime.UtcNow.Subtract(Settings.CurrentSettings.LastMenuItemTap).TotalSeconds < 0.5)
					return;

				Settings.CurrentSettings.LastMenuItemTap = DateTime.UtcNow;

				if (e.Item is MenuItem _menuItem)
				{
					if (ActivityIndicatorHelper.ShowActivityIndicator == true)
					{
						//active dialog or another page pushed?!
						if (Navigation.NavigationStack.Count > 1)
							throw new PopupDialogException("Can not access menu items while the menu item busy indicator is visible.");
						return;
					}

					object navigationPage = SharedOpenLinkPages.OpenLink(_menuItem, Navigation);

					//another ContentPage could be opened in OpenContentPage.
					if (navigationPage != null)
						((ListView)sender).SelectedItem = null;
				}
				else
				{
					((ListView)sender).SelectedItem = null;
				}

				//reset last menu item tap time. No need for tapping restrictions on menu page navigation. 
				Settings.CurrentSettings.LastMenuItemTap = DateTime.UtcNow.AddYears(-1);
			}
			catch (NovaAlertDialogException popupDialogException)
			{
				//dialog may not be visible, so we need to create it. Assign handler that clears AlertDialogView. 
				if (NOVAAlertDialog.AlertDialogView == null)
				{
					NOVAAlertDialog.AlertDialogView = new NOVAAlertDialog();
					NOVAAlertDialog.Closed += popupDialogException.PopupDialogView_Closed;
				}

				//explicitly needed to open the dialog. The ActivityIndicator may be displayed, so we don't want any new dialogs being added
				//to the root ContentPage, so we call the helper function that adds this dialog to AlertDialogView (pretty much an empty ContentPage anyways). 
				//The ActivityIndicator remains on top of the root ContentPage.
				NOVAAlertDialog.AlertDialogView.SetText(popupDialogException.DialogText);

				//open bottom ActionSheet
				if (Navigation.NavigationStack.LastOrDefault() is ActionSheetPage)
				{
					NOVAAlertDialog.AlertDialogView.SetButtonNamesAndHandlers(popupDialogException.LeftButtonText, popupDialogException.RightButtonText,
								popupDialogException.LeftButtonHandler, popupDialogException.RightButtonHandler);
					_ = NOVAAlertDialog.OpenAlertDialogFromActionSheet(popupDialogException.AlertHeader);
				}
				//open popup dialog and don't add any page to the view hierarchy.
				else
				{
					_ = NOVAAlertDialog.OpenAlertDialog(popupDialogException.AlertHeader, popupDialogException.DialogText, popupDialogException.LeftButtonText,
								popupDialogException.RightButtonText, popupDialogException.LeftButtonHandler, popupDialogException.RightButtonHandler);
				}
			}
			catch (Exception exception)
			{
				//in case the device is taking too long to load a website, just set the busy indicator to false.
				Settings.CurrentSettings.LastMenuItemTap = DateTime.UtcNow.AddYears(-1);
				CommonMethods.LogStringFile("\r\nCommonUI MainMenuContentView.ItemTappedEvent " + exception);
				ActivityIndicatorHelper.ShowActivityIndicator = false;
			}
		}

		public async void OpenFootPedal()
		{
			CommonMethods.LogStringFile("\r\nCommonUI MainMenuContentView.OpenFootPedal async");
			//let the system auto focus the cell.
			await Task.Delay(TimeSpan.FromSeconds(1.5));

			if (DataProviders.SharedMainMenu.IsFootPedalMode == true)
			{
				try
				{
					CommonMethods.LogStringFile("\r\nCommonUI MainMenuContentView.OpenFootPedal getting main menu items");

					ObservableCollection<MenuItem> cartMainMenuItems = SharedMainMenu.GetMainMenuItems(SharedOpenLinkPages.CartLinkIDRoot);

					foreach (ObservableCollection<MenuItem> menuItemsObservableCollection in cartMainMenuItems.Select(m => m.ChildMenuItems))
					{
						foreach (MenuItem item in menuItemsObservableCollection)
						{
							if ((MenuItemTypeEnum)item.Type == MenuItemTypeEnum.PhoneScanner)
							{
								CommonMethods.LogStringFile("\r\nCommonUI MainMenuContentView.OpenFootPedal page backstack");
								foreach (Page page in Navigation.NavigationStack)
								{
									CommonMethods.LogStringFile("\r\n" + page.GetType() + " / " + $"{(page.BindingContext)?.GetType().ToString() ?? " Binding context was null"}");
								}

								try
								{
									await SharedOpenLinkPages.OpenLink(item, Navigation);
								}
								catch (Exception exception)
								{
									CommonMethods.LogStringFile("\r\nCommonUI MainMenuContentView.OpenFootPedal " + exception);

								}

								return;
							}
						}
					}
				}
				catch (Exception e)
				{
					await NOVAAlertDialog.OpenAlertDialog(header: "Error", text: "The foot pedal can only be opened from a page that has a menu item.");
				}
			}
		}
	}
}
