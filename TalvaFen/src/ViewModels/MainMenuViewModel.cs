using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using PortableResources.Resources;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.FunctionKeyModel;
using FenteRio.Data.Models.WebApiModel;
using BaseFunctionKey = FenteRio.Data.Models.Base.FunctionKeyModel.FunctionKey;

namespace TalvaFen.ViewModels
{
	/// <summary>
	/// The clock menu: the clock's function keys (View3), and the employee ID entry of a punch key
	/// (View6) where the menu itself takes the punch, also by badge scan or card at the idle menu.
	/// The other keys open their page. The side menu opens the admin console, the settings, the
	/// list of all keys (FunckeyView, on this view model) and the upload of offline punches.
	/// </summary>
	public class MainMenuViewModel : PunchBaseViewModel<MainMenuViewModel>
	{
		#region Fields

		/// <summary>
		/// The punch panel's mode of each clock key code: 51 punch (71 the in/out punch), 52 in, 53 out,
		/// 54 group transfer, 55 hours, 56 dollars, 59 offline punches, 65 schedule, 70 timesheet.
		/// </summary>
		static readonly Dictionary<int, string> Funckeys = new Dictionary<int, string>
		{
			{ 51, "PUNCH" }, { (int)FunctionKeyCode.MobilePunch, "PUNCH" }, { 52, "PUNCHIN" }, { 53, "PUNCHOUT" },
			{ 54, "GROUPTRANSFER" }, { 55, "HOURSINPUT" }, { 56, "DOLLARINPUT" }, { 59, "VIEWOFFLINEPUNCHES" },
			{ (int)FunctionKeyCode.ViewSchedules, "VIEWSCHEDULE" }, { (int)FunctionKeyCode.TimeSheet, "MANAGETIMESHEET" }
		};
		const int MultiEmployeeTransfer = 57;

		readonly Countdown _displayTimer = new Countdown();
		readonly Countdown _menuTimer = new Countdown();
		/// <summary>
		/// The context's clock keys the list was made from; a download replaces them.
		/// </summary>
		ObservableCollection<BaseFunctionKey> _clockKeys;
		ObservableCollection<FunctionKey> _functionKeyList = new ObservableCollection<FunctionKey>();
		object _functionKeySelected;
		bool _isInMainMenuPage;
		bool _viewAllEnabled;
		bool _faded;
		bool _view3 = true;
		bool _view6;
		string _statusCount = "";
		#endregion

		#region Constructors

		public MainMenuViewModel(INavigation navigation)
		{
			_navigation = navigation;
			DataContext = App.Context;
			HamburgerAction = new Command(() => Send("Hamburger"));
			AdminConsoleAction = new Command(() => OpenFromSideMenu(new Views.ACPasswordView()));
			SettingsAction = new Command(() => OpenFromSideMenu(new Views.SettingsView()));
			ViewAllAction = new Command(() => OpenFromSideMenu(new Views.FunckeyView(this)), () => _viewAllEnabled);
			UploadPunchAction = new Command(async () =>
			{
				Send("Hamburger");
				await UploadPunches();
			});
		}
		#endregion

		#region Methods

		/// <summary>
		/// The page of a clock key: the punch panel in the key's mode, the multi-employee transfer or
		/// the timesheet approval; null for a key the clock has no page for.
		/// </summary>
		public static Page GetFunctionKeyPage(FunctionKey pFunctionKeyObj)
		{
			if (Funckeys.TryGetValue(pFunctionKeyObj.nCode, out string funckey))
			{
				return new Views.PunchPanelView(pFunctionKeyObj.cDescription, funckey, pFunctionKeyObj);
			}
			if (pFunctionKeyObj.nCode == MultiEmployeeTransfer)
			{
				return new Views.MultiEmpGroupTransferView(pFunctionKeyObj.cDescription, pFunctionKeyObj);
			}
			if (pFunctionKeyObj.nCode == (int)FunctionKeyCode.ManageTimesheets)
			{
				return new Views.ManageTimeSheetView(pFunctionKeyObj.cDescription);
			}
			return null;
		}

		protected override string Funckey => _functionKeyObj != null && Funckeys.TryGetValue(_functionKeyObj.nCode, out string funckey) ? funckey : "PUNCH";

		public Task LoadData()
		{
			MenuTitle = App.Context.ClockProfile?.cClockDescription;
			LoadFunctionKeys();
			return Task.CompletedTask;
		}

		/// <summary>
		/// The clock's keys in their order, each once, in the app's language where the key has it.
		/// </summary>
		void LoadFunctionKeys()
		{
			_clockKeys = App.Context.FunctionKeyList.Clock;
			string language = App.Context.Settings?.cLanguage ?? "en";
			FunctionKeyList = new ObservableCollection<FunctionKey>(_clockKeys
				.GroupBy(k => k.iFunctionKeySeq)
				.Select(g => g.FirstOrDefault(k => (k.FunckeyLanguage ?? "").StartsWith(language, StringComparison.OrdinalIgnoreCase)) ?? g.First())
				.OrderBy(k => k.cOrder)
				.Select(k => JObject.FromObject(k).ToObject<FunctionKey>()));
		}

		/// <summary>
		/// A key was tapped: on the menu a punch key opens the ID entry here; any other key, or a
		/// key from the list of all keys, opens its page.
		/// </summary>
		async void OpenFunctionKey(FunctionKey pKey)
		{
			try
			{
				Funckeys.TryGetValue(pKey.nCode, out string funckey);
				if (IsInMainMenuPage && PunchTypeOf(funckey) != null)
				{
					_functionKeyObj = pKey;
					ShowInput();
					return;
				}
				Device.BeginInvokeOnMainThread(() => FunctionKeySelected = null);
				Page page = GetFunctionKeyPage(pKey);
				if (page != null)
				{
					await _navigation.PushAsync(page);
				}
				else
				{
					await NavigateToWFMPage(pKey);
				}
			}
			catch (Exception ex)
			{
				DisplayError(AppResources.UnexpectedErrorMsg);
				PostError(ex);
			}
		}

		/// <summary>
		/// The ID entry of the key chosen (View6).
		/// </summary>
		void ShowInput()
		{
			_menuTimer.Stop();
			_employee = null;
			PunchView = true;
			View3 = false;
			View6 = true;
			SecondInputPage = false;
			TxtText = "";
			DollarHoursText = "";
			PunchMsg = "";
			SetPrompts();
			Send("ChangeBorderColor", "");
			EnableDisplayTimer(KeyPressTimeout);
			Send("FocusInputTxtBoxSingleTxtbox");
		}

		/// <summary>
		/// Back to the idle menu: the keys, nothing chosen.
		/// </summary>
		void ResetMenu()
		{
			_employee = null;
			_functionKeyObj = null;
			PunchView = false;
			SecondInputPage = false;
			View4 = false;
			View5 = false;
			View6 = false;
			View3 = true;
			TxtText = "";
			DollarHoursText = "";
			PunchMsg = "";
			FunctionKeySelected = null;
			Send("ChangeBorderColor", "");
			Send("UnFocusTxtBox");
			_displayTimer.Stop();
		}

		/// <summary>
		/// A badge scanned or a card read at the menu punches with the key chosen, or at the idle
		/// menu with the clock's punch key.
		/// </summary>
		async void OnBadge(string pData)
		{
			string data = (pData ?? "").Trim();
			if (data == "" || _processing || !IsInMainMenuPage)
			{
				return;
			}
			if (!View6)
			{
				_functionKeyObj = FunctionKeyList.FirstOrDefault(k => k.nCode == 51);
				ShowInput();
			}
			SecondInputPage = false;
			TxtText = data;
			_badge = true;
			await SubmitInputWithID();
		}

		void OnContextPropertyChange(object sender, EventArgs e)
		{
			if (sender as string == "ScanningCapturedData" && !App.Context.Active_Punch)
			{
				Device.BeginInvokeOnMainThread(() => OnBadge(App.Context.ScanningCapturedData));
			}
		}

		/// <summary>
		/// Polled while the menu shows: keys downloaded again, a card read, a swipe (opens or closes
		/// the side menu unless the page is locked).
		/// </summary>
		public bool CheckFunctionKeyStatus()
		{
			if (!IsInMainMenuPage)
			{
				return false;
			}
			if (!ReferenceEquals(_clockKeys, App.Context.FunctionKeyList.Clock))
			{
				LoadFunctionKeys();
			}
			string card = App.MifareBlockData;
			if (!string.IsNullOrEmpty(card))
			{
				App.MifareBlockData = "";
				OnBadge(card);
			}
			if (App.IsSwipeRD || App.IsSwipeLU)
			{
				App.IsSwipeRD = false;
				App.IsSwipeLU = false;
				if (!IsPageLock)
				{
					Send("Swipe");
				}
			}
			return true;
		}

		/// <summary>
		/// Sends the punches kept offline; the view tells how many the server took.
		/// </summary>
		async Task UploadPunches()
		{
			DataResponse<int> response = await App.Context.PostOfflinePunches();
			if (response._errorCode == ErrorCodes.OK && response.Data > 0)
			{
				Send("PostOfflinePunchSuccess", response.Data + " " + AppResources.PunchesUploadedMsg);
			}
			else
			{
				Send("PostOfflinePunchError");
			}
		}

		async void OpenFromSideMenu(Page pPage)
		{
			Send("Hamburger");
			await _navigation.PushAsync(pPage);
		}

		protected override void OnEmptyID() => RejectPunch(AppResources.PleaseEnterField, "");

		protected override void OnUnknownEmployee(bool pBadge)
		{
			Send(pBadge ? "INVALID_BADGE" : "ErrorEmpID");
			RejectPunch(pBadge ? AppResources.INVALID_BADGE : AppResources.msgInvalidemployeeID, "");
		}

		protected override void OnLockout(string pMessage) => RejectPunch(AppResources.PunchLockedOutMsg, pMessage);

		protected override void OnPunchShown() => EnableDisplayTimer(MessageTimeout);

		/// <summary>
		/// The clock, and the punches waiting to be sent (blinking while there are some).
		/// </summary>
		protected override void OnClockTick()
		{
			base.OnClockTick();
			int pending = App.Context.PendingUploadPunchCount;
			StatusCount = pending > 0 ? AppResources.OfflinePunchStatus + ": " + pending : "";
			bool fade = pending > 0 && !_faded;
			if (fade != _faded)
			{
				_faded = fade;
				Send(fade ? "StartAnimation" : "ReStartAnimation");
			}
		}

		/// <summary>
		/// The ID entry goes back to the idle menu after pSeconds without input.
		/// </summary>
		public void EnableDisplayTimer(int pSeconds) => _displayTimer.Start(pSeconds, ResetMenu);

		public void DisableDisplayTimer() => _displayTimer.Stop();

		/// <summary>
		/// The menu goes back to its idle state after iKeyPressTimeout without input.
		/// </summary>
		public void EnableMenuTimer() => _menuTimer.Start(KeyPressTimeout, () =>
		{
			if (IsInMainMenuPage && !View6)
			{
				ResetMenu();
			}
		});

		public void DisableMenuTimer() => _menuTimer.Stop();

		/// <summary>
		/// The list of all keys can be opened while the menu shows.
		/// </summary>
		public void EnableViewAllButton()
		{
			_viewAllEnabled = true;
			((Command)ViewAllAction).ChangeCanExecute();
		}

		public void DisableViewAllButton()
		{
			_viewAllEnabled = false;
			((Command)ViewAllAction).ChangeCanExecute();
		}
		#endregion

		#region Properties

		public ICommand HamburgerAction { get; }
		public ICommand AdminConsoleAction { get; }
		public ICommand SettingsAction { get; }
		public ICommand ViewAllAction { get; }
		public ICommand UploadPunchAction { get; }

		/// <summary>
		/// The menu page shows: it reads the scanner then, and a card read before is dropped.
		/// </summary>
		public bool IsInMainMenuPage
		{
			get { return _isInMainMenuPage; }
			set
			{
				_isInMainMenuPage = value;
				App.Context.PropertyChange -= OnContextPropertyChange;
				if (value)
				{
					App.MifareBlockData = "";
					App.Context.PropertyChange += OnContextPropertyChange;
				}
			}
		}

		public ObservableCollection<FunctionKey> FunctionKeyList
		{
			get { return _functionKeyList; }
			set
			{
				_functionKeyList = value;
				OnPropertyChanged("FunctionKeyList");
			}
		}

		/// <summary>
		/// The key tapped in the menu or in the list of all keys; it stays chosen while its ID entry shows.
		/// Both lists are bound to it, so the key comes back once from the other list: it opens once.
		/// </summary>
		public object FunctionKeySelected
		{
			get { return _functionKeySelected; }
			set
			{
				bool changed = !ReferenceEquals(_functionKeySelected, value);
				_functionKeySelected = value;
				OnPropertyChanged("FunctionKeySelected");
				if (changed && value is FunctionKey key)
				{
					OpenFunctionKey(key);
				}
			}
		}

		/// <summary>
		/// The function keys.
		/// </summary>
		public bool View3
		{
			get { return _view3; }
			set
			{
				_view3 = value;
				OnPropertyChanged("View3");
			}
		}

		/// <summary>
		/// The employee ID entry and the punch message.
		/// </summary>
		public bool View6
		{
			get { return _view6; }
			set
			{
				_view6 = value;
				OnPropertyChanged("View6");
			}
		}

		/// <summary>
		/// States App.OnBackPressed closes; this menu shows neither (View3 and View6 are its panels).
		/// </summary>
		public bool View4 { get; set; }
		public bool View5 { get; set; }
		/// <summary>
		/// The ID entry of a punch key is open (the back key returns to the keys).
		/// </summary>
		public bool PunchView { get; set; }
		/// <summary>
		/// The page is covered or its input is leaving; a swipe is ignored then.
		/// </summary>
		public bool IsPageLock { get; set; }
		public bool isMaster { get; set; }
		public bool isDetail { get; set; } = true;
		public bool IsExpandTap { get; set; }
		public bool IsExpandTap_SN { get; set; }
		public bool IsExpandLanguage { get; set; }

		/// <summary>
		/// How many punches wait to be sent.
		/// </summary>
		public string StatusCount
		{
			get { return _statusCount; }
			set
			{
				_statusCount = value;
				OnPropertyChanged("StatusCount");
			}
		}
		#endregion
	}
}
