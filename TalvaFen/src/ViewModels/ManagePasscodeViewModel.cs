using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using CommonUI.ViewModels;
using FenteRio.Data.Enumerations;
using TalvaFen.Interface;
using TalvaFen.Views;

namespace TalvaFen.ViewModels
{
	/// <summary>
	/// Passcode settings: whether the passcode is the login method, changing it, and touch ID
	/// where the device has it.
	/// </summary>
	public class ManagePasscodeViewModel : BaseViewModel
	{
		#region Fields

		/// <summary>
		/// Set while the stored settings are shown (and until they first are), so nothing is saved then.
		/// </summary>
		bool _loading = true;
		bool _usePasscode;
		bool _useTouchID;
		bool _showTouchID;
		#endregion

		#region Constructors

		public ManagePasscodeViewModel(INavigation navigation)
		{
			_navigation = navigation;
			ChangePasscodeAction = new Command(async () => await SetPasscode());
		}
		#endregion

		#region Methods

		/// <summary>
		/// Shows the stored settings.
		/// </summary>
		public void LoadData()
		{
			_loading = true;
			UsePasscode = App.Context.Settings.nLoginMethod == (int)LoginMethod.Passcode;
			UseTouchID = App.Context.Settings.lUseTouchID;
			_loading = false;
		}

		/// <summary>
		/// A new passcode, entered twice; saving it makes the passcode the login method.
		/// </summary>
		async Task SetPasscode()
		{
			await _navigation.PushAsync(new PasscodeView(App.loginManager, PasscodeViewModel.PageType.SavePasscode, false));
		}
		#endregion

		#region Properties

		/// <summary>
		/// Turned on, asks for the new passcode (the switch goes back if none is saved); turned off,
		/// the password is the login method again.
		/// </summary>
		public bool UsePasscode
		{
			get { return _usePasscode; }
			set
			{
				_usePasscode = value;
				OnPropertyChanged("UsePasscode");
				ShowTouchID = value && (DependencyService.Get<ITouchID>()?.HasTouchDevice() ?? false);
				if (_loading || value == (App.Context.Settings.nLoginMethod == (int)LoginMethod.Passcode))
					return;
				if (value)
					SetPasscode();
				else
					SettingsViewModel.SaveSetting(s => { s.nLoginMethod = (int)LoginMethod.Password; s.lUseTouchID = false; });
			}
		}

		public bool UseTouchID
		{
			get { return _useTouchID; }
			set
			{
				_useTouchID = value;
				OnPropertyChanged("UseTouchID");
				if (!_loading)
					SettingsViewModel.SaveSetting(s => s.lUseTouchID = value);
			}
		}

		public bool ShowTouchID
		{
			get { return _showTouchID; }
			set
			{
				_showTouchID = value;
				OnPropertyChanged("ShowTouchID");
			}
		}

		public ICommand ChangePasscodeAction { get; set; }
		#endregion
	}
}
