using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using CommonUI.ViewModels;
using PortableResources.Resources;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.EmployeeModel;
using FenteRio.Data.Models.FunctionKeyModel;
using FenteRio.Data.Models.PunchModel;
using FenteRio.Data.Models.WebApiModel;
using FenteRio.Data.Operation;

namespace TalvaFen.ViewModels
{
	/// <summary>
	/// What the clock menu and the punch panel share: the employee ID typed, scanned or read from a
	/// card, the hours or dollar amount, the punch (lockouts checked, kept on the device, sent when
	/// online) and its message, and the clock. Messages go out with the page's own view model type as
	/// sender (TSelf), as its view subscribes.
	/// </summary>
	public abstract class PunchBaseViewModel<TSelf> : BaseViewModel where TSelf : PunchBaseViewModel<TSelf>
	{
		#region Fields

		/// <summary>
		/// The employee whose ID was accepted, while the amount is awaited.
		/// </summary>
		protected Employee _employee;
		/// <summary>
		/// The ID came from the scanner or a card (a badge), not from the keypad.
		/// </summary>
		protected bool _badge;
		protected bool _processing;
		int _clockRun;
		string _txtText = "";
		string _dollarHoursText = "";
		string _punchMsg = "";
		string _currentTime;
		string _currentDate;
		string _menuTitle;
		string _enterIDPrompt;
		string _dollarHoursCaption;
		bool _secondInputPage;
		#endregion

		#region Methods

		protected void Send(string pMessage) => MessagingCenter.Send((TSelf)this, pMessage);

		protected void Send<TArgs>(string pMessage, TArgs pArgs) => MessagingCenter.Send((TSelf)this, pMessage, pArgs);

		/// <summary>
		/// PUNCH, PUNCHIN, PUNCHOUT, HOURSINPUT, DOLLARINPUT, GROUPTRANSFER... as the page runs.
		/// </summary>
		protected abstract string Funckey { get; }

		/// <summary>
		/// The punch of a mode, or null for a mode that opens a page.
		/// </summary>
		protected static string PunchTypeOf(string pFunckey)
		{
			switch (pFunckey)
			{
				case "PUNCH": return PunchRules.Punch;
				case "PUNCHIN": return PunchRules.In;
				case "PUNCHOUT": return PunchRules.Out;
				case "HOURSINPUT": return PunchRules.Hours;
				case "DOLLARINPUT": return PunchRules.Dollars;
			}
			return null;
		}

		protected bool IsAmountInput => Funckey == "HOURSINPUT" || Funckey == "DOLLARINPUT";

		protected static int KeyPressTimeout => App.Context.ClockProfile?.iKeyPressTimeout ?? 0;

		/// <summary>
		/// Seconds a punch message stays (3 when the clock profile sets none).
		/// </summary>
		protected static int MessageTimeout => (App.Context.ClockProfile?.iMessageDisplayTimeout ?? 0) > 0 ? App.Context.ClockProfile.iMessageDisplayTimeout : 3;

		/// <summary>
		/// The prompt for the ID (employee ID or card number, by the key) and the amount's caption.
		/// </summary>
		protected void SetPrompts()
		{
			EnterIDPrompt = Tool.GetEnterEmployeeIDPrompt(App.Context, (EmployeeKeyType)(_functionKeyObj?.nEmployeeKeyType ?? 0));
			DollarHoursCaption = Funckey == "DOLLARINPUT" ? AppResources.Amount : AppResources.hours;
		}

		/// <summary>
		/// The ID in TxtText: the employee is looked up (the table is downloaded again when online
		/// and the ID is unknown), then punched, asked for the amount, or its page opened.
		/// </summary>
		public async Task SubmitInputWithID()
		{
			string id = (TxtText ?? "").Trim();
			bool badge = _badge;
			_badge = false;
			if (_processing)
			{
				return;
			}
			if (id == "")
			{
				OnEmptyID();
				return;
			}
			_processing = true;
			Send("HideKeyboard", false);
			try
			{
				_employee = (await App.Context.GetEmployee(id, CheckNetworkConnection())).Data;
				if (_employee == null)
				{
					SecondInputPage = false;
					OnUnknownEmployee(badge);
				}
				else if (IsAmountInput)
				{
					SecondInputPage = true;
					DollarHoursText = "";
					Send("FocusDollarHoursTxtbox");
				}
				else if (PunchTypeOf(Funckey) != null)
				{
					await Punch(PunchTypeOf(Funckey), 0);
				}
				else
				{
					await OpenEmployeePage(_employee);
				}
			}
			catch (Exception ex)
			{
				DisplayError(AppResources.UnexpectedErrorMsg);
				PostError(ex);
			}
			_processing = false;
			Send("HideKeyboard", true);
		}

		/// <summary>
		/// The hours or dollar amount for the employee accepted: a number, not 0, is punched with
		/// the key's pay code; anything else is refused and asked again.
		/// </summary>
		public async void StartAmountInput()
		{
			if (_employee == null)
			{
				OnEmptyID();
				return;
			}
			if (!decimal.TryParse((DollarHoursText ?? "").Trim(), NumberStyles.Number, CultureInfo.CurrentCulture, out decimal amount) || amount == 0)
			{
				PunchMsg = AppResources.RequireNumericInput;
				DollarHoursText = "";
				Send("ChangeBorderColor", "Reject");
				App.PlayAudio?.FailSound();
				Send("FocusDollarHoursTxtbox");
				return;
			}
			_processing = true;
			try
			{
				await Punch(PunchTypeOf(Funckey), amount);
			}
			catch (Exception ex)
			{
				DisplayError(AppResources.UnexpectedErrorMsg);
				PostError(ex);
			}
			_processing = false;
		}

		/// <summary>
		/// Stores the punch of the accepted employee: refused under a location lockout, or by the
		/// employee's lockouts (SavePunch); kept offline when the server can't take it.
		/// </summary>
		async Task Punch(string pPunchType, decimal pAmount)
		{
			if (App.Context.ClockProfile.lGPSLocationTracking && App.Context.ClockProfile.lLocationLockout)
			{
				List<string> location = await Tool.ValidateCurrentLocation(App.Context, App.Context.Session?.GPSLastLocation);
				if (location[1] != "")
				{
					ShowError(location[1]);
					return;
				}
			}
			var punch = new MobilePunch
			{
				cPunchType = pPunchType,
				cEmployeeID = _employee.cID,
				cEmployeeSeqs = _employee.iSeq.ToString(),
				iFunctionKeySeq = _functionKeyObj?.iFunctionKeySeq ?? 0,
				nPayCode = _functionKeyObj?.nPayCode ?? 0,
				nEmployeeKeyType = _functionKeyObj?.nEmployeeKeyType ?? 0,
				nAmount = pAmount,
				dPunchDate = DateTime.Now
			};
			DataResponse<MobilePunch> response = await App.Context.SavePunch(punch, CheckNetworkConnection());
			if (response._errorCode == ErrorCodes.InvalidDataPunchNoTimesheetLockoutPeriodConflict)
			{
				OnLockout(response._errorDescription);
			}
			else if (response._errorCode != ErrorCodes.OK)
			{
				ShowError(string.IsNullOrEmpty(response._errorDescription) ? GetErrorMessage(response._errorCode) : response._errorDescription);
			}
			else
			{
				await AcceptPunch(response.Data);
			}
		}

		/// <summary>
		/// Shows who punched, what and when, whether the server has it, and the employee's messages.
		/// </summary>
		async Task AcceptPunch(MobilePunch pPunch)
		{
			string what = pPunch.cPunchType == PunchRules.In ? AppResources.InPunch
				: pPunch.cPunchType == PunchRules.Out ? AppResources.OutPunch
				: pPunch.cPunchType == PunchRules.Hours ? AppResources.hours + " " + pPunch.nAmount
				: AppResources.Amount + " " + pPunch.nAmount;
			var lines = new List<string>
			{
				_employee.cEmployeeDisplayText,
				what + " " + pPunch.dPunchDate.ToString("t"),
				pPunch.lUploaded ? AppResources.PunchAccepted : AppResources.PunchAccepted + " (" + AppResources.Offline + ")"
			};
			lines.AddRange((await App.Context.GetClockMessages(_employee.iSeq)).Select(m => m.cMessage));
			_employee = null;
			TxtText = "";
			DollarHoursText = "";
			PunchMsg = string.Join("\n", lines);
			Send("ChangeBorderColor", "Accept");
			App.PlayAudio?.SuccessSound();
			OnPunchShown();
		}

		/// <summary>
		/// Shows a refused punch: the short reason, the long one under it.
		/// </summary>
		public void RejectPunch(string pShortMsg, string pLongMsg)
		{
			TxtText = "";
			PunchMsg = string.IsNullOrEmpty(pLongMsg) ? pShortMsg : pShortMsg + "\n" + pLongMsg;
			Send("ChangeBorderColor", "Reject");
			App.PlayAudio?.FailSound();
			App.Vibration?.Vibrate(500);
			OnPunchShown();
		}

		/// <summary>
		/// A punch that could not be stored: the view shows cMessage2 in red.
		/// </summary>
		protected void ShowError(string pMessage)
		{
			TxtText = "";
			cMessage1 = AppResources.Error;
			cMessage2 = pMessage;
			Send("Error");
			App.PlayAudio?.FailSound();
			OnPunchShown();
		}

		protected abstract void OnEmptyID();

		protected abstract void OnUnknownEmployee(bool pBadge);

		protected abstract void OnLockout(string pMessage);

		/// <summary>
		/// A punch message is showing; the page takes it away after a while.
		/// </summary>
		protected abstract void OnPunchShown();

		/// <summary>
		/// Opens the page of a mode that is not a punch, for the employee.
		/// </summary>
		protected virtual Task OpenEmployeePage(Employee pEmployee) => Task.CompletedTask;

		/// <summary>
		/// Shows the time and date every second while the page shows.
		/// </summary>
		public virtual void EnableClockTimer()
		{
			int run = ++_clockRun;
			OnClockTick();
			Device.StartTimer(TimeSpan.FromSeconds(1), () =>
			{
				if (run == _clockRun)
				{
					OnClockTick();
				}
				return run == _clockRun;
			});
		}

		public virtual void DisableClockTimer()
		{
			_clockRun++;
		}

		protected virtual void OnClockTick()
		{
			CurrentTime = DateTime.Now.ToString("T");
			CurrentDate = DateTime.Now.ToString("D");
		}
		#endregion

		#region Properties

		public string MenuTitle
		{
			get { return _menuTitle; }
			set
			{
				_menuTitle = value;
				OnPropertyChanged("MenuTitle");
			}
		}

		/// <summary>
		/// The employee ID or badge being entered.
		/// </summary>
		public string TxtText
		{
			get { return _txtText; }
			set
			{
				_txtText = value;
				OnPropertyChanged("TxtText");
			}
		}

		/// <summary>
		/// The hours or dollar amount being entered.
		/// </summary>
		public string DollarHoursText
		{
			get { return _dollarHoursText; }
			set
			{
				_dollarHoursText = value;
				OnPropertyChanged("DollarHoursText");
			}
		}

		/// <summary>
		/// The outcome of the last punch.
		/// </summary>
		public string PunchMsg
		{
			get { return _punchMsg; }
			set
			{
				_punchMsg = value;
				OnPropertyChanged("PunchMsg");
			}
		}

		public string CurrentTime
		{
			get { return _currentTime; }
			set
			{
				_currentTime = value;
				OnPropertyChanged("CurrentTime");
			}
		}

		public string CurrentDate
		{
			get { return _currentDate; }
			set
			{
				_currentDate = value;
				OnPropertyChanged("CurrentDate");
			}
		}

		public string EnterIDPrompt
		{
			get { return _enterIDPrompt; }
			set
			{
				_enterIDPrompt = value;
				OnPropertyChanged("EnterIDPrompt");
			}
		}

		public string DollarHoursCaption
		{
			get { return _dollarHoursCaption; }
			set
			{
				_dollarHoursCaption = value;
				OnPropertyChanged("DollarHoursCaption");
			}
		}

		/// <summary>
		/// The hours or dollar amount is asked for.
		/// </summary>
		public bool SecondInputPage
		{
			get { return _secondInputPage; }
			set
			{
				_secondInputPage = value;
				OnPropertyChanged("SecondInputPage");
			}
		}

		/// <summary>
		/// Title and text of the "Error" message.
		/// </summary>
		public string cMessage1 { get; set; }
		public string cMessage2 { get; set; }
		#endregion

		/// <summary>
		/// Runs an action once on the main thread after some seconds, unless started again or stopped first.
		/// </summary>
		protected sealed class Countdown
		{
			int _run;

			public void Start(int pSeconds, Action pAction)
			{
				int run = ++_run;
				if (pSeconds > 0)
				{
					Device.StartTimer(TimeSpan.FromSeconds(pSeconds), () =>
					{
						if (run == _run)
						{
							pAction();
						}
						return false;
					});
				}
			}

			public void Stop()
			{
				_run++;
			}
		}
	}
}
