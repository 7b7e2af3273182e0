using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using PortableResources.Resources;
using FenteRio.Data.Models.EmployeeModel;
using FenteRio.Data.Models.FunctionKeyModel;
using FenteRio.Data.Operation;

namespace TalvaFen.ViewModels
{
	/// <summary>
	/// The punch panel of a clock key (FunckeyID): the employee ID typed, scanned or read from a card,
	/// then the punch (PUNCH, PUNCHIN, PUNCHOUT; HOURSINPUT and DOLLARINPUT after the amount), or the
	/// employee's page in place of the panel (GROUPTRANSFER, VIEWOFFLINEPUNCHES, VIEWSCHEDULE,
	/// MANAGETIMESHEET). The panel closes after the clock profile's iKeyPressTimeout without input.
	/// </summary>
	public class PunchPanelViewModel : PunchBaseViewModel<PunchPanelViewModel>
	{
		#region Fields

		readonly bool _isDisplayOnly;
		readonly string _displayContext;
		readonly Countdown _pageTimer = new Countdown();
		readonly Countdown _messageTimer = new Countdown();
		int _topHeight;
		#endregion

		#region Constructors

		/// <summary>
		/// pIsDisplayOnly: the panel only shows pDisplayContext, it takes no input.
		/// </summary>
		public PunchPanelViewModel(INavigation navigation, FunctionKey pFunctionKeyObj, bool pIsDisplayOnly, string pDisplayContext)
		{
			_navigation = navigation;
			_functionKeyObj = pFunctionKeyObj;
			_isDisplayOnly = pIsDisplayOnly;
			_displayContext = pDisplayContext;
			DataContext = App.Context;
		}
		#endregion

		#region Methods

		protected override string Funckey => FunckeyID;

		/// <summary>
		/// The prompts of the mode; the amount entry shows from the start for hours and dollars.
		/// </summary>
		public void SetPanel()
		{
			SetPrompts();
			SecondInputPage = IsAmountInput;
			if (_isDisplayOnly)
			{
				PunchMsg = _displayContext;
				Send("HideKeyboard", false);
			}
		}

		/// <summary>
		/// With location tracking, a location problem shows before the ID is entered.
		/// </summary>
		public async Task InitdData()
		{
			if (App.Context.ClockProfile.lGPSLocationTracking && !_isDisplayOnly)
			{
				var location = await Tool.ValidateCurrentLocation(App.Context, App.Context.Session?.GPSLastLocation);
				if (location[1] != "")
				{
					cMessage1 = location[0];
					cMessage2 = location[1];
					Send("Error");
				}
			}
		}

		/// <summary>
		/// The employee's page replaces the panel; a group transfer is refused under lockout first.
		/// </summary>
		protected override async Task OpenEmployeePage(Employee pEmployee)
		{
			Page page = null;
			switch (FunckeyID)
			{
				case "GROUPTRANSFER":
					string lockout = await App.Context.CheckLockout(pEmployee, PunchRules.Transfer, DateTime.Now);
					if (lockout != null)
					{
						OnLockout(lockout);
						return;
					}
					page = new Views.GroupTransferView(MenuTitle, pEmployee.iSeq, _functionKeyObj, pEmployee.cID);
					break;
				case "VIEWOFFLINEPUNCHES":
					page = new Views.ViewOfflinePunchView(MenuTitle, pEmployee.iSeq);
					break;
				case "VIEWSCHEDULE":
					page = new CommonUI.Views.ViewSchedulesView(pEmployee.iSeq) { Title = MenuTitle };
					break;
				case "MANAGETIMESHEET":
					page = new Views.TimesheetSingleView(MenuTitle, pEmployee.iSeq, _functionKeyObj);
					break;
			}
			if (page != null)
			{
				_employee = null;
				TxtText = "";
				Page panel = _navigation.NavigationStack.LastOrDefault();
				await _navigation.PushAsync(page);
				if (panel is Views.PunchPanelView)
				{
					_navigation.RemovePage(panel);
				}
			}
		}

		protected override void OnEmptyID() => Send("ErrorEmptyEmpID");

		protected override void OnUnknownEmployee(bool pBadge)
		{
			Send("ErrorEmpID");
			Send("INVALID_PUNCH", (pBadge ? AppResources.INVALID_BADGE : AppResources.msgInvalidemployeeID) + "|");
		}

		protected override void OnLockout(string pMessage)
		{
			Send("LOCKOUT", pMessage);
			Send("INVALID_PUNCH", AppResources.PunchLockedOutMsg + "|" + pMessage);
		}

		/// <summary>
		/// The message goes after a while; the panel waits for the next employee.
		/// </summary>
		protected override void OnPunchShown() => _messageTimer.Start(MessageTimeout, () =>
		{
			PunchMsg = "";
			Send("ChangeBorderColor", "");
		});

		/// <summary>
		/// A badge scanned while the panel shows: the view takes it from ScanningCapturedData.
		/// </summary>
		void OnContextPropertyChange(object sender, EventArgs e)
		{
			if (sender as string == "ScanningCapturedData" && App.Context.Active_Punch && !_isDisplayOnly)
			{
				_badge = true;
				Device.BeginInvokeOnMainThread(() => Send("SCANNINGCAPTURE"));
			}
		}

		/// <summary>
		/// Polled while the panel shows: a card read is the employee's badge.
		/// </summary>
		public bool CheckMifareBlockData()
		{
			if (!App.Context.Active_Punch)
			{
				return false;
			}
			string card = App.MifareBlockData;
			if (!string.IsNullOrEmpty(card) && !_isDisplayOnly)
			{
				App.MifareBlockData = "";
				TxtText = card.Trim();
				_badge = true;
				_ = SubmitInputWithID();
			}
			return true;
		}

		/// <summary>
		/// The clock runs and the scanner is read while the panel shows.
		/// </summary>
		public override void EnableClockTimer()
		{
			base.EnableClockTimer();
			App.Context.PropertyChange -= OnContextPropertyChange;
			App.Context.PropertyChange += OnContextPropertyChange;
		}

		public override void DisableClockTimer()
		{
			base.DisableClockTimer();
			App.Context.PropertyChange -= OnContextPropertyChange;
		}

		/// <summary>
		/// The panel closes after pSeconds without input.
		/// </summary>
		public void EnableTimer(int pSeconds) => _pageTimer.Start(pSeconds, CloseScreen);

		public void DisableTimer()
		{
			_pageTimer.Stop();
			_messageTimer.Stop();
		}
		#endregion

		#region Properties

		/// <summary>
		/// The panel's mode: PUNCH, PUNCHIN, PUNCHOUT, GROUPTRANSFER, HOURSINPUT, DOLLARINPUT,
		/// VIEWOFFLINEPUNCHES, VIEWSCHEDULE or MANAGETIMESHEET.
		/// </summary>
		public string FunckeyID { get; set; }

		/// <summary>
		/// Badge data handed to the panel when it opens; it is submitted as the ID.
		/// </summary>
		public string ScanningCaptureData
		{
			get { return TxtText; }
			set
			{
				TxtText = value;
				_badge = true;
			}
		}

		/// <summary>
		/// Space above the entries, less while the keypad covers the page.
		/// </summary>
		public int TopHeight
		{
			get { return _topHeight; }
			set
			{
				_topHeight = value;
				OnPropertyChanged("TopHeight");
			}
		}
		#endregion
	}
}
