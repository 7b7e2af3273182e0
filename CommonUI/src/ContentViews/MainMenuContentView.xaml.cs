// ##REPLACE_WATERMARK##
using CommonUI.ViewModels;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.ContentViews
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MainMenuContentView : ContentView
	{
		private MainMenuViewModel _viewModel;

		/// <summary>
		/// The hamburger clicked command property
		/// </summary>
		public static readonly BindableProperty HamburgerClickedCommandProperty =
			BindableProperty.Create(nameof(HamburgerClickedCommand), typeof(ICommand), typeof(MainMenuContentView),
				default,
				BindingMode.OneWay);

		/// <summary>
		/// The hamburger clicked command property
		/// </summary>
		public ICommand HamburgerClickedCommand
		{
			get => (ICommand)GetValue(HamburgerClickedCommandProperty);
			set => SetValue(HamburgerClickedCommandProperty, value);
		}

		/// <summary>
		/// The menu item selected command property
		/// </summary>
		public static readonly BindableProperty MenuItemSelectedCommandProperty =
			BindableProperty.Create(nameof(MenuItemSelectedCommand), typeof(ICommand), typeof(MainMenuContentView),
				default,
				BindingMode.OneWay);

		/// <summary>
		/// The menu item selected command property
		/// </summary>
		public ICommand MenuItemSelectedCommand
		{
			get => (ICommand)GetValue(MenuItemSelectedCommandProperty);
			set => SetValue(MenuItemSelectedCommandProperty, value);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MainMenuContentView"/> class.
		/// </summary>
		public MainMenuContentView()
		{
			InitializeComponent();

			_viewModel = new MainMenuViewModel(Navigation);
			if (_viewModel.GetDeviceOSType() == FenteRio.Data.Enumerations.DeviceOSType.iOS)
			{
				NavigationPage.SetHasNavigationBar(this, false);
			}
			_viewModel.IsMasterMode = false;

			_viewModel.MenuSelectedCommand = new Command(() =>
			{
				if (MenuItemSelectedCommand.CanExecute(false))
				{
					MenuItemSelectedCommand.Execute(false);
				}
			});

			BindingContext = _viewModel;
		}

		private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
		{
			if (HamburgerClickedCommand.CanExecute(false))
			{
				HamburgerClickedCommand.Execute(false);
			}
		}
	}
}
