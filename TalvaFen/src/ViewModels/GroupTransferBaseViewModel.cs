using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using CommonUI.ViewModels;
using PortableResources.Resources;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.EmployeeModel;
using FenteRio.Data.Models.FunctionKeyModel;
using FenteRio.Data.Models.GroupModel;
using FenteRio.Data.Models.PunchModel;
using FenteRio.Data.Models.WebApiModel;
using FenteRio.Data.Operation;
using FenteRio.DataAccess;
using PickerItem = CommonUI.Controls.RensaLio.PickerItem;

namespace TalvaFen.ViewModels
{
	/// <summary>
	/// What the group transfer pages share: the 20 group rows (row n is group n), quantity good and
	/// scrap, the reason code, the scanner in scan mode, the page timeout and the transfer punch.
	/// Messages go out with the page's own view model type as sender (TSelf), as its view subscribes.
	/// </summary>
	public abstract class GroupTransferBaseViewModel<TSelf> : BaseViewModel where TSelf : GroupTransferBaseViewModel<TSelf>
	{
		#region Fields

		/// <summary>
		/// The value chosen for each group row, null while none is.
		/// </summary>
		readonly GroupValue[] _selected = new GroupValue[20];
		string _qtyGood = "";
		string _qtyScrap = "";
		/// <summary>
		/// Why the location refuses the transfer (lLocationLockout), or null.
		/// </summary>
		string _locationError;
		bool _page1;
		bool _page2;
		bool _confirming;
		bool _pendingCheck;
		Timer_PageDisplay _pageTimer;
		#endregion

		#region Constructors

		protected GroupTransferBaseViewModel(INavigation navigation, FunctionKey pFunctionKeyObj)
		{
			_navigation = navigation;
			_functionKeyObj = pFunctionKeyObj;
			InputAction = new Command(() => OnInputClicked(true));
			ScanAction = new Command(() => OnScanClicked(true));
		}
		#endregion

		#region Methods

		/// <summary>
		/// The employees the transfer punch is for.
		/// </summary>
		protected abstract IEnumerable<Employee> TransferEmployees { get; }

		protected void Send(string pMessage) => MessagingCenter.Send((TSelf)this, pMessage);

		protected void Send<TArgs>(string pMessage, TArgs pArgs) => MessagingCenter.Send((TSelf)this, pMessage, pArgs);

		/// <summary>
		/// Reads the rows the function key asks for (cGroupNumbers, else the clock profile's
		/// cTransferGroups), their captions, the quantity and reason settings and the reason codes,
		/// then checks the location. The page starts in scan mode, reading the scanner.
		/// </summary>
		protected async Task InitGroups(FunctionKey pFunctionKeyObj)
		{
			_functionKeyObj = pFunctionKeyObj ?? _functionKeyObj;
			var profile = App.Context.ClockProfile;
			string rows = string.IsNullOrWhiteSpace(_functionKeyObj?.cGroupNumbers) ? profile.cTransferGroups : _functionKeyObj.cGroupNumbers;
			List<string> numbers = (rows ?? "").Split(',').Select(n => n.Trim()).ToList();
			ObservableCollection<Group> groups = await App.Context.GetGroup() ?? new ObservableCollection<Group>();
			for (int i = 0; i < 20; i++)
			{
				Group group = groups.FirstOrDefault(g => g.iGroupNumber == i + 1);
				bool show = group != null && numbers.Contains((i + 1).ToString());
				lDisplayGroup.Add(show);
				GroupCaptionList.Add(group?.cGroupCaption ?? "");
				TransferGrpList.Add(show ? (i + 1).ToString() : "0");
				TransferGrpValueList.Add("");
			}
			EntryNr = lDisplayGroup.IndexOf(true) + 1;
			IsQuantityGoodEnabled = profile.lQuantityGood;
			IsQuantityScrapeEnabled = profile.lQuantityScrap;
			if (profile.lReasonCode || (_functionKeyObj?.lReasonCode ?? false))
			{
				ReasonCodeList = new ObservableCollection<PickerItem>((await App.Context.GetReasonCodeList()).Select(r => new PickerItem { ID = r.iReasonSeq, Code = r.cReasonCode, Description = r.cDescription }));
				IsReasonCodeEnabled = ReasonCodeList.Count > 0;
			}
			Page2 = true;
			ReadScanner();
			await CheckLocation();
		}

		/// <summary>
		/// With GPS tracking on, takes the device's position (MyPosition) and checks it
		/// (Tool.ValidateCurrentLocation): its error is shown, and refuses the transfer under
		/// location lockout; with lAutoGrpXOnLocation the place found fills its group row, which
		/// can't be changed then.
		/// </summary>
		async Task CheckLocation()
		{
			if (!App.Context.ClockProfile.lGPSLocationTracking)
			{
				return;
			}
			List<string> location = await Tool.ValidateCurrentLocation(App.Context, App.Context.Session?.GPSLastLocation);
			string[] gps = (App.Context.Session?.GPSLastLocation ?? "").Split(',');
			if (gps.Length == 2 && double.TryParse(gps[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double latitude) && double.TryParse(gps[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double longitude))
			{
				MyPosition = new Position(latitude, longitude);
				Send("MyPosition");
			}
			if (location[1] != "")
			{
				_locationError = App.Context.ClockProfile.lLocationLockout ? location[1] : null;
				cMessage1 = location[0];
				cMessage2 = location[1];
				Send("Message");
			}
			else if (App.Context.ClockProfile.lAutoGrpXOnLocation && location[3] != "" && int.TryParse(location[2], out int group) && group >= 1 && group <= 20 && lDisplayGroup[group - 1])
			{
				GroupValue value = (await App.Context.ValidateGroupValue(group, location[3])).Data;
				if (value != null)
				{
					TransferGrpValueList[group - 1] = value.cGroupValue;
					SetGroupValue(group - 1, value, true);
				}
			}
		}

		/// <summary>
		/// Keeps the value of a row and shows its description; pLocked also disables the row's entry.
		/// </summary>
		void SetGroupValue(int pIndex, GroupValue pValue, bool pLocked = false)
		{
			_selected[pIndex] = pValue;
			Send("GROUPDESCRIPTION", new List<string> { pIndex.ToString(), pValue?.cGroupValueDescription ?? pValue?.cGroupDisplayText ?? "", pLocked ? "1" : "0" });
		}

		/// <summary>
		/// "group:valueSeq" of the values chosen, as the linkage checks take them.
		/// </summary>
		string SelectedGroupString()
		{
			return string.Join(",", _selected.Where(v => v != null).Select(v => v.iGroupNumber + ":" + v.iGroupValueSeq));
		}

		/// <summary>
		/// Input mode (typed values). pFocus moves the focus to the next empty row.
		/// </summary>
		public void OnInputClicked(bool pFocus)
		{
			Page1 = true;
			Page2 = false;
			StartInput(pFocus);
		}

		/// <summary>
		/// Scan mode: what the scanner reads goes to the focused field. pFocus moves the focus to
		/// the next empty row, otherwise to the employee ID (multi-employee page).
		/// </summary>
		public void OnScanClicked(bool pFocus)
		{
			Page1 = false;
			Page2 = true;
			StartInput(pFocus);
		}

		void StartInput(bool pFocus)
		{
			ReadScanner();
			Send(pFocus ? "Entry" : "FocusTextBox");
		}

		/// <summary>
		/// Reads the scanner (once) while the page shows.
		/// </summary>
		void ReadScanner()
		{
			App.Context.PropertyChange -= OnContextPropertyChange;
			App.Context.PropertyChange += OnContextPropertyChange;
		}

		void OnContextPropertyChange(object sender, EventArgs e)
		{
			if (sender as string == "ScanningCapturedData" && Page2)
			{
				Device.BeginInvokeOnMainThread(() => OnScanned((App.Context.ScanningCapturedData ?? "").Trim()));
			}
		}

		/// <summary>
		/// A scanned value goes to the focused row.
		/// </summary>
		protected virtual void OnScanned(string pData)
		{
			Send("SCANGROUP", pData);
		}

		/// <summary>
		/// Closes the page after the clock profile's iKeyPressTimeout seconds without input.
		/// </summary>
		public void EnableTimer()
		{
			StopTimer();
			int seconds = App.Context.ClockProfile?.iKeyPressTimeout ?? 0;
			if (seconds > 0)
			{
				_pageTimer = new Timer_PageDisplay(true, 1000 * seconds, 1000);
				_pageTimer.Timing(state => Device.BeginInvokeOnMainThread(CloseScreen), null);
			}
		}

		/// <summary>
		/// The page leaves: no timeout, and the scanner is no longer read.
		/// </summary>
		public void DisableTimer()
		{
			StopTimer();
			App.Context.PropertyChange -= OnContextPropertyChange;
		}

		void StopTimer()
		{
			_pageTimer?.StopTiming();
			_pageTimer?.Dispose();
			_pageTimer = null;
		}

		/// <summary>
		/// The search image of a row: lists the group's values the linkage from the row before
		/// allows; the one picked becomes the row's value.
		/// </summary>
		public async void GroupFocus(int pRow)
		{
			try
			{
				DisableTimer();
				ActiveGroup = pRow;
				EntryNr = pRow + 1;
				GroupValue primary = _selected.Take(pRow - 1).LastOrDefault(v => v != null);
				var search = new GroupSearchViewModel(_navigation, true, DateTime.Now.ToString("d"));
				search.SelectedGroupClicked += (sender, e) =>
				{
					_confirming = false;
					SetGroupValue(pRow - 1, (GroupValue)sender);
					IsSelectedGroup = true;
				};
				await _navigation.PushAsync(new Views.GroupSearchView(search, pRow, primary?.iGroupNumber ?? 0, primary?.iGroupValueSeq ?? 0) { Title = GroupCaptionList[pRow - 1] });
			}
			catch (Exception ex)
			{
				App.Context.lClockGroupSearchInProcessing = false;
				PostError(ex);
			}
		}

		/// <summary>
		/// Text of a field as it changes: rows 1-20, 21 quantity good, 22 quantity scrap. A row
		/// typed over no longer holds its checked value.
		/// </summary>
		public void UpdateGroupValue(int pIndex, string pText)
		{
			string text = (pText ?? "").Trim();
			_pendingCheck = false;
			_confirming = false;
			if (pIndex == 21)
			{
				_qtyGood = text;
			}
			else if (pIndex == 22)
			{
				_qtyScrap = text;
			}
			else if (pIndex >= 1 && pIndex <= 20)
			{
				ActiveGroup = pIndex;
				if (text != "" && !string.Equals(_selected[pIndex - 1]?.cGroupValue?.Trim(), text, StringComparison.OrdinalIgnoreCase))
				{
					_selected[pIndex - 1] = null;
				}
			}
		}

		/// <summary>
		/// A row was completed: its value is checked against the group's values and the linkages
		/// from the values chosen (unless the clock profile has lValidateGroup off). An unknown value
		/// shows the error; IsSelectedGroup tells the view whether the row holds a value.
		/// </summary>
		public async Task OnEnterGroupCompleted(int pRow, string pValue)
		{
			if (pRow < 1 || pRow > 20 || !lDisplayGroup[pRow - 1] || TransferGrpValueList[pRow - 1] != "")
			{
				return;
			}
			string value = (pValue ?? "").Trim();
			ActiveGroup = pRow;
			EntryNr = pRow + 1;
			if (value == "" || string.Equals(_selected[pRow - 1]?.cGroupValue?.Trim(), value, StringComparison.OrdinalIgnoreCase))
			{
				IsSelectedGroup = _selected[pRow - 1] != null;
				return;
			}
			GroupValue found = App.Context.ClockProfile.lValidateGroup
				? (await App.Context.ValidateGroupValue(pRow, value, SelectedGroupString())).Data
				: new GroupValue { iGroupNumber = pRow, cGroupValue = value };
			IsSelectedGroup = found != null;
			SetGroupValue(pRow - 1, found);
			if (found == null)
			{
				cMessage1 = AppResources.Error;
				cMessage2 = AppResources.TheEnteredValue + " '" + value + "' " + AppResources.IsInvalid + ". " + AppResources.PleaseReEnter;
				Send("Message");
			}
		}

		/// <summary>
		/// Once every input is there, asks to confirm the transfer ("Confirm"). When the last input
		/// was given but another is missing, says which. The check runs after the events of the
		/// current input, so a quantity still being typed (its text changes next) is not taken.
		/// </summary>
		public void CheckAllInputs()
		{
			_pendingCheck = true;
			Device.BeginInvokeOnMainThread(() =>
			{
				if (!_pendingCheck || _confirming)
				{
					return;
				}
				_pendingCheck = false;
				string missing = MissingInput();
				if (missing == null)
				{
					_confirming = true;
					DisableTimer();
					cMessage1 = AppResources.ConfirmPunch;
					cMessage2 = Summary();
					Send("Confirm");
				}
				else if (IsReasonCodeEnabled ? SelectedReasonCode != null : IsQuantityScrapeEnabled ? _qtyScrap != "" : IsQuantityGoodEnabled ? _qtyGood != "" : ActiveGroup == lDisplayGroup.LastIndexOf(true) + 1)
				{
					cMessage1 = AppResources.Error;
					cMessage2 = missing;
					Send("Message");
				}
			});
		}

		/// <summary>
		/// What is still missing before the transfer, or null.
		/// </summary>
		protected virtual string MissingInput()
		{
			if (_locationError != null)
			{
				return _locationError;
			}
			for (int i = 0; i < 20; i++)
			{
				if (lDisplayGroup[i] && _selected[i] == null)
				{
					return AppResources.PleaseEnterGroup + ": " + GroupCaptionList[i];
				}
			}
			if (IsQuantityGoodEnabled && !decimal.TryParse(_qtyGood, out decimal good))
			{
				return AppResources.PleaseEnterField + ": " + AppResources.QuantityGood;
			}
			if (IsQuantityScrapeEnabled && !decimal.TryParse(_qtyScrap, out decimal scrap))
			{
				return AppResources.PleaseEnterField + ": " + AppResources.Quantity_Scrap;
			}
			if (IsReasonCodeEnabled && SelectedReasonCode == null)
			{
				return AppResources.ReasonCodeRequiredMsg;
			}
			return null;
		}

		/// <summary>
		/// The transfer as the confirmation shows it, one line per input.
		/// </summary>
		protected virtual string Summary()
		{
			var lines = new List<string>();
			for (int i = 0; i < 20; i++)
			{
				if (_selected[i] != null)
				{
					lines.Add(GroupCaptionList[i] + ": " + (_selected[i].cGroupDisplayText ?? _selected[i].cGroupValue));
				}
			}
			if (IsQuantityGoodEnabled)
			{
				lines.Add(AppResources.QuantityGood + ": " + _qtyGood);
			}
			if (IsQuantityScrapeEnabled)
			{
				lines.Add(AppResources.Quantity_Scrap + ": " + _qtyScrap);
			}
			if (IsReasonCodeEnabled)
			{
				lines.Add(AppResources.ReasonCode + ": " + SelectedReasonCode?.Description);
			}
			return string.Join("\n", lines);
		}

		/// <summary>
		/// Stores one transfer punch per employee (SavePunch: kept on the device, sent at once when
		/// online, refused by a lockout), shows the outcome and closes the page.
		/// </summary>
		public async Task RealPunch(string pSupervisorID)
		{
			IsBusy = true;
			var lines = new List<string>();
			bool failed = false;
			foreach (Employee employee in TransferEmployees.ToList())
			{
				var punch = new MobilePunch
				{
					cPunchType = PunchRules.Transfer,
					lIsTransfer = true,
					cEmployeeSeqs = employee.iSeq.ToString(),
					cEmployeeID = employee.cID,
					iFunctionKeySeq = _functionKeyObj?.iFunctionKeySeq ?? 0,
					nPayCode = _functionKeyObj?.nPayCode ?? 0,
					nEmployeeKeyType = _functionKeyObj?.nEmployeeKeyType ?? 0,
					cGroups = string.Join(",", _selected.Where(v => v != null).Select(v => v.iGroupNumber + ":" + v.cGroupValue)),
					nQuantityGood = decimal.TryParse(_qtyGood, out decimal good) ? good : 0,
					nQuantityBad = decimal.TryParse(_qtyScrap, out decimal scrap) ? scrap : 0,
					cReasonCode = SelectedReasonCode?.Code,
					cSupervisorID = string.IsNullOrEmpty(pSupervisorID) ? null : pSupervisorID,
					dPunchDate = DateTime.Now
				};
				DataResponse<MobilePunch> response = await App.Context.SavePunch(punch, CheckNetworkConnection());
				failed |= response._errorCode != ErrorCodes.OK;
				lines.Add(employee.cEmployeeDisplayText + ": " + (response._errorCode == ErrorCodes.OK ? punch.dPunchDate.ToString("g") : string.IsNullOrEmpty(response._errorDescription) ? GetErrorMessage(response._errorCode) : response._errorDescription));
			}
			IsBusy = false;
			cMessage1 = failed ? AppResources.PunchRejected : AppResources.PunchSuccessful;
			cMessage2 = string.Join("\n", lines);
			Send("Message");
			DisableTimer();
			CloseScreen();
		}
		#endregion

		#region Properties

		/// <summary>
		/// Input mode.
		/// </summary>
		public bool Page1
		{
			get { return _page1; }
			set
			{
				_page1 = value;
				OnPropertyChanged("Page1");
			}
		}

		/// <summary>
		/// Scan mode.
		/// </summary>
		public bool Page2
		{
			get { return _page2; }
			set
			{
				_page2 = value;
				OnPropertyChanged("Page2");
			}
		}

		public ICommand InputAction { get; set; }
		public ICommand ScanAction { get; set; }
		public string MenuTitle { get; set; }
		public bool IsQuantityGoodEnabled { get; set; }
		public bool IsQuantityScrapeEnabled { get; set; }
		public bool IsReasonCodeEnabled { get; set; }
		/// <summary>
		/// Whether the row completed last holds a value.
		/// </summary>
		public bool IsSelectedGroup { get; set; } = true;
		public ObservableCollection<PickerItem> ReasonCodeList { get; set; } = new ObservableCollection<PickerItem>();
		public PickerItem SelectedReasonCode { get; set; }
		/// <summary>
		/// Whether each of the 20 group rows is shown.
		/// </summary>
		public List<bool> lDisplayGroup { get; set; } = new List<bool>();
		public List<string> GroupCaptionList { get; set; } = new List<string>();
		/// <summary>
		/// The group number of each row, "0" for the rows not shown.
		/// </summary>
		public List<string> TransferGrpList { get; set; } = new List<string>();
		/// <summary>
		/// The value given to a row by the location (its entry is disabled), else "".
		/// </summary>
		public List<string> TransferGrpValueList { get; set; } = new List<string>();
		public Position MyPosition { get; set; }
		/// <summary>
		/// The row (1-20) last worked on.
		/// </summary>
		public int ActiveGroup { get; set; }
		/// <summary>
		/// The row (1-based) the "Entry" message moves the focus from.
		/// </summary>
		public int EntryNr { get; set; }
		public Color FocusedBackGroundColor { get; set; } = Color.FromHex("#FFE87C");
		public string cMessage1 { get; set; }
		public string cMessage2 { get; set; }
		#endregion
	}
}
