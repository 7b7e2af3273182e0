using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using CommonUI.ViewModels;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.SettingModel;
using TalvaFen.Views;

namespace TalvaFen.ViewModels
{
	/// <summary>
	/// Settings view model: GPS, notifications and the language of the function keys, each stored
	/// as soon as it changes, and the way to the passcode settings.
	/// </summary>
	public class SettingsViewModel : BaseViewModel
	{
		#region Fields

		/// <summary>
		/// The languages the function keys come in (Settings.cLanguage).
		/// </summary>
		static readonly string[] _languages = { "en", "es", "fr", "zh-hans", "zh-hant" };
		/// <summary>
		/// Set while the stored settings are shown (and until they first are), so nothing is saved then.
		/// </summary>
		bool _loading = true;
		bool _useGPS;
		bool _enableNotification;
		int _languageIndex;
		#endregion

		#region Constructors

		public SettingsViewModel(INavigation navigation)
		{
			_navigation = navigation;
			LanguageList = _languages.Select(l => new CultureInfo(l).NativeName).ToList();
			ManagePasscodeAction = new Command(async () => await ManagePasscode());
		}
		#endregion

		#region Methods

		/// <summary>
		/// Shows the stored settings.
		/// </summary>
		public void LoadData()
		{
			_loading = true;
			UseGPS = App.Context.Settings.lUseGPS;
			EnableNotification = App.Context.Settings.lEnableNotification;
			LanguageIndex = Math.Max(0, Array.IndexOf(_languages, App.Context.Settings.cLanguage ?? App.Language));
			_loading = false;
		}

		/// <summary>
		/// A passcode in use is asked for first; PasscodeViewModel then opens ManagePasscodeView.
		/// </summary>
		async Task ManagePasscode()
		{
			if (App.Context.Settings.nLoginMethod == (int)LoginMethod.Passcode)
			{
				await _navigation.PushAsync(new PasscodeView(App.loginManager, PasscodeViewModel.PageType.CheckPasscode_Settings, false));
			}
			else
			{
				await _navigation.PushAsync(new ManagePasscodeView());
			}
		}

		/// <summary>
		/// Changes the device's settings and stores them.
		/// </summary>
		internal static async Task SaveSetting(Action<Setting> pChange)
		{
			pChange(App.Context.Settings);
			await App.Context.SaveMobileSettings(App.Context.Settings);
		}
		#endregion

		#region Properties

		public bool UseGPS
		{
			get { return _useGPS; }
			set
			{
				_useGPS = value;
				OnPropertyChanged("UseGPS");
				if (!_loading)
					SaveSetting(s => s.lUseGPS = value);
			}
		}

		public bool EnableNotification
		{
			get { return _enableNotification; }
			set
			{
				_enableNotification = value;
				OnPropertyChanged("EnableNotification");
				if (!_loading)
					SaveSetting(s => s.lEnableNotification = value);
			}
		}

		/// <summary>
		/// The languages by their own names.
		/// </summary>
		public List<string> LanguageList { get; }

		public int LanguageIndex
		{
			get { return _languageIndex; }
			set
			{
				_languageIndex = value;
				OnPropertyChanged("LanguageIndex");
				if (!_loading && value >= 0)
				{
					App.Language = _languages[value];
					SaveSetting(s => s.cLanguage = _languages[value]);
				}
			}
		}

		public ICommand ManagePasscodeAction { get; set; }
		#endregion
	}
}
