/*
 * Shows one employee's timesheet for a pay period picked from the server's list, and approves or
 * submits it. LoadData fetches the employee's name and the periods once, then LoadTimesheet reads
 * the rows and the summary and derives the total, the status text and the AllowApprove and
 * AllowSubmit flags. Approve and Submit both go through Step, which runs CheckRules, opens a
 * timesheet on the server when there is none yet, calls the server, and then reads the timesheet
 * again. EnableTimer counts generations in _pageTimer, so only the newest timer closes the page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using CommonUI.ViewModels;
using PortableResources.Resources;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.FunctionKeyModel;
using FenteRio.Data.Models.TimesheetModel;
using FenteRio.Data.Models.WebApiModel;
using FenteRio.DataAccess;
using PayPeriod = FenteRio.Data.Enumerations.PayPeriod;
using PayPeriodRecord = FenteRio.Data.Models.PayPeriodModel.PayPeriod;
using PickerItem = CommonUI.Controls.RensaLio.PickerItem;

namespace TalvaFen.ViewModels
{
	/// <summary>
	/// One employee's timesheet at the clock: the records of a pay period with their total, its
	/// approval status, and approve (by the clock's user) or submit, each refused with the reason
	/// when a rule of the access blocks it (ApproveCheckFailed). The page closes after the clock
	/// profile's iKeyPressTimeout without input.
	/// </summary>
	public class TimesheetSingleViewModel : BaseViewModel
	{
		#region Fields

		/// <summary>
		/// The employee whose timesheet is shown; every server call below is made for this
		/// sequence.
		/// </summary>
		readonly int _empSeq;
		/// <summary>
		/// The period asked for at construction; it is used only to pick the first selection in
		/// LoadData.
		/// </summary>
		readonly PayPeriod _period;
		/// <summary>
		/// Only periods that have both dates, ordered by their enum value; OpenTimesheet takes its
		/// dates from here.
		/// </summary>
		List<PayPeriodRecord> _periods = new List<PayPeriodRecord>();
		/// <summary>
		/// The first summary row of the period, or null when the server returns none; the status
		/// and the absence count come from it.
		/// </summary>
		TimesheetSummary _summary;
		/// <summary>
		/// Zero until a timesheet is known; OpenTimesheet treats zero as a timesheet that has not
		/// been opened yet.
		/// </summary>
		int _timesheetSeq;
		/// <summary>
		/// A generation count rather than a timer: each EnableTimer or DisableTimer call raises it,
		/// which makes every earlier pending timer stale.
		/// </summary>
		int _pageTimer;
		string _menuTitle;
		string _empFullName;
		string _statusText;
		decimal _totalHours;
		bool _allowApprove;
		bool _allowSubmit;
		ObservableCollection<PickerItem> _payPeriodList;
		PickerItem _selectedPayPeriod;
		ObservableCollection<TimesheetDetail> _timesheetList = new ObservableCollection<TimesheetDetail>();
		#endregion

		#region Constructors

		/// <summary>
		/// pSelectedPeriod chooses which period is selected first; nothing is loaded until LoadData
		/// runs.
		/// </summary>
		public TimesheetSingleViewModel(INavigation navigation, int pEmpSeq, string pEmpID, PayPeriod pSelectedPeriod, FunctionKey pFunctionKeyObj)
		{
			_navigation = navigation;
			_empSeq = pEmpSeq;
			_period = pSelectedPeriod;
			_functionKeyObj = pFunctionKeyObj;
			DataContext = App.Context;
			ApproveAction = new Command(async () => await Approve());
			SubmitAction = new Command(async () => await Submit());
		}
		#endregion

		#region Methods

		/// <summary>
		/// The employee and the pay periods (once), then the timesheet of the period picked.
		/// </summary>
		public async void LoadData()
		{
			// This method is async void, so the try block is the only place its errors are caught;
			// IsBusy is reset in finally on every path, including the early return.
			try
			{
				IsBusy = true;
				// A null list means this is the first load; later calls, such as a new period
				// picked, skip straight to LoadTimesheet.
				if (PayPeriodList == null)
				{
					EmpFullName = (await Tools.GetEmployeeByEmpSeq(App.Context, _empSeq))?.cEmployeeDisplayText;
					DataResponseList<PayPeriodRecord> periods = await App.Context.GetPayPeriods<PayPeriodRecord>(_empSeq);
					if (periods._errorCode != ErrorCodes.OK)
					{
						DisplayError(periods._errorCode);
						return;
					}
					// Records without a start or end date are dropped, so the .Value reads below
					// and in OpenTimesheet always find a date.
					_periods = periods.DataList.Where(p => p?.dStartDate != null && p.dEndDate != null).OrderBy(p => (int)p.PayPeriodEnum).ToList();
					PayPeriodList = new ObservableCollection<PickerItem>(_periods.Select(p => new PickerItem
					{
						ID = (int)p.PayPeriodEnum,
						Description = p.dStartDate.Value.ToString("MM/dd") + " - " + p.dEndDate.Value.ToString("MM/dd") + " (" + (p.PayPeriodEnum == PayPeriod.Previous ? AppResources.Previous : AppResources.Current) + ")"
					}));
					// Falls back to the first period when the one asked for is absent. The field
					// is set directly and the change is raised by hand, because the setter would
					// call LoadData again. When the list is empty the selection stays null and
					// LoadTimesheet returns at once.
					_selectedPayPeriod = PayPeriodList.FirstOrDefault(p => p.ID == (int)_period) ?? PayPeriodList.FirstOrDefault();
					OnPropertyChanged("SelectedPayPeriod");
				}
				await LoadTimesheet();
			}
			catch (Exception ex)
			{
				DisplayError(AppResources.UnexpectedErrorMsg);
				PostError(ex);
			}
			finally
			{
				IsBusy = false;
			}
		}

		/// <summary>
		/// The records and the summary of the period picked: total hours, status, what may be done.
		/// </summary>
		async Task LoadTimesheet()
		{
			if (SelectedPayPeriod == null)
			{
				return;
			}
			var period = (PayPeriod)SelectedPayPeriod.ID;
			DataResponseList<TimesheetDetail> details = await App.Context.GetTimesheetDetailWithoutGroup<TimesheetDetail>(_empSeq, period);
			// Both results must be OK; if either fails, its error is shown and the previous list
			// and flags stay as they were.
			DataResponseList<TimesheetSummary> summary = await App.Context.GetTimesheetSummary<TimesheetSummary>(period, "", _empSeq, null, 0);
			if (details._errorCode != ErrorCodes.OK || summary._errorCode != ErrorCodes.OK)
			{
				DisplayError(details._errorCode != ErrorCodes.OK ? details._errorCode : summary._errorCode);
				return;
			}
			TimesheetList = new ObservableCollection<TimesheetDetail>(details.DataList.OrderBy(t => t.dWorkDate).ThenBy(t => t.dPunchDate));
			// Only rows with a positive iTimeSeq count. Each adds its work hours and all five
			// overtime buckets, so a row of 8 work hours and 1.5 OT1 hours adds 9.5.
			TotalHours = TimesheetList.Where(t => t.iTimeSeq > 0).Sum(t => t.nWorkHours + t.nOT1Hours + t.nOT2Hours + t.nOT3Hours + t.nOT4Hours + t.nOT5Hours);
			_summary = summary.DataList.FirstOrDefault();
			// The ?? applies only when there is no summary row; a summary whose iTimesheetSeq is 0
			// leaves 0. Without a summary, the first positive row sequence is used, and 0 when
			// there is none.
			_timesheetSeq = _summary?.iTimesheetSeq ?? TimesheetList.Select(t => t.iTimesheetSeq).FirstOrDefault(s => s > 0);
			int status = _summary?.nApprovalStatus ?? 0;
			// Status 0 reads as open, 1 as submitted, and any other value as approved.
			StatusText = status == 0 ? AppResources.TimesheetStatus + ": " + AppResources.Open
				: status == 1 ? AppResources.TimesheetSubmittedMsg
				: AppResources.TimesheetStatus + ": " + AppResources.Approved;
			bool hasTime = TimesheetList.Count > 0 || _summary != null;
			AllowSubmit = hasTime && status == 0;
			// Approval needs a signed-in user, a status below the user's level and no
			// lApprovalStatus on the summary. A level-2 user may approve at status 0 or 1, but not
			// at status 2.
			AllowApprove = hasTime && App.Context.Profile?.User != null && status < UserApprovalLevel && !(_summary?.lApprovalStatus ?? false);
		}

		/// <summary>
		/// The approval level of the clock's user (1 when the access sets none).
		/// </summary>
		int UserApprovalLevel => Math.Max(App.Context.Access?.User?.nApprovalLevel ?? 0, 1);

		/// <summary>
		/// Why the access refuses the approval (pApprove) or the submit, or null: progressive
		/// approval out of turn, missing punches, absences, unconfirmed punches.
		/// </summary>
		string CheckRules(bool pApprove)
		{
			var user = App.Context.Access?.User;
			var employee = App.Context.Access?.Employee;
			int status = _summary?.nApprovalStatus ?? 0;
			// With progressive approval only the next level may act: status 0 needs level 1 and
			// status 1 needs level 2. The message names the current stage.
			if (pApprove && (user?.lProgressiveApproval ?? false) && status + 1 != UserApprovalLevel)
			{
				return string.Format(AppResources.Culture, AppResources.TimesheetApprovalProgressiveMsg, "'" + (status == 0 ? AppResources.Open : AppResources.Submit) + "'");
			}
			// Approval follows the user's flag and submission the employee's. The == false test
			// skips the check when the access, the user or the employee is null.
			bool checkMissing = pApprove ? user?.lAllowApproveWithMissingPunch == false : employee?.lAllowApproveWithMissingPunch == false;
			// For a submission, rows dated today are not counted, since that day may still be in
			// progress; for approval every row counts.
			int missing = TimesheetList.Count(t => (pApprove || t.dWorkDate.Date != DateTime.Today) && (t.lMissingInPunch || t.lMissingOutPunch));
			if (checkMissing && missing > 0)
			{
				return string.Format(AppResources.Culture, pApprove ? AppResources.TimesheetApprovalMissingPunchMsg : AppResources.TimesheetSubmitMissingPunchMsg, missing);
			}
			bool checkAbsent = pApprove ? user?.lAllowApproveWithAbsent == false : employee?.lAllowApproveWithAbsent == false;
			int absent = _summary?.nAbsenceException ?? 0;
			if (checkAbsent && absent > 0)
			{
				return string.Format(AppResources.Culture, pApprove ? AppResources.TimesheetApprovalAbsentMsg : AppResources.TimesheetSubmitAbsentMsg, absent);
			}
			// Unlike the two checks above, no access flag guards this one here.
			int unconfirmed = GetUnconfirmedPunchExceptionCount(TimesheetList.ToList(), pApprove);
			if (unconfirmed > 0)
			{
				return string.Format(AppResources.Culture, pApprove ? AppResources.TimesheetApprovalUnconfirmPunchMsg : AppResources.TimesheetSubmitUnconfirmPunchMsg, unconfirmed);
			}
			return null;
		}

		/// <summary>
		/// The timesheet of the period, opened on the server when it has none yet.
		/// </summary>
		async Task<bool> OpenTimesheet()
		{
			if (_timesheetSeq > 0)
			{
				return true;
			}
			// The record is found by the enum ID stored in the picker item, which matches how
			// PayPeriodList was built.
			PayPeriodRecord period = _periods.FirstOrDefault(p => (int)p.PayPeriodEnum == SelectedPayPeriod.ID);
			DataResponse<int> opened = await App.Context.OpenTimesheet(_empSeq, period.dStartDate.Value, period.dEndDate.Value, CheckNetworkConnection());
			if (opened._errorCode != ErrorCodes.OK)
			{
				DisplayError(opened._errorCode);
				return false;
			}
			// Keeping the new sequence makes later calls return early, without a second open.
			_timesheetSeq = opened.Data;
			return true;
		}

		async Task Approve()
		{
			await Step(true, async () =>
			{
				DataResponseList<PostResponseObject> response = await App.Context.ApproveTimesheets(_timesheetSeq.ToString(), CheckNetworkConnection(), "");
				// Success needs an OK code and at least one row reporting success.
				return response._errorCode == ErrorCodes.OK && response.DataList.Any(r => r.Success);
			});
		}

		async Task Submit()
		{
			await Step(false, async () =>
			{
				DataResponse<int> response = await App.Context.SubmitTimesheet(_timesheetSeq.ToString(), CheckNetworkConnection(), "");
				// The server's returned number must be positive to count as success.
				return response._errorCode == ErrorCodes.OK && response.Data > 0;
			});
		}

		/// <summary>
		/// Approves or submits: the rules first, then the server; the outcome is shown and the
		/// timesheet read again.
		/// </summary>
		async Task Step(bool pApprove, Func<Task<bool>> pCall)
		{
			try
			{
				// Each attempt, even a refused one, restarts the wait before the page closes.
				EnableTimer();
				string refused = CheckRules(pApprove);
				if (refused != null)
				{
					MessagingCenter.Send(this, "ApproveCheckFailed", refused);
					return;
				}
				IsBusy = true;
				// && stops early: the server call runs only once a timesheet exists. When opening
				// fails, its error is shown and the Error message below is still sent.
				bool done = await OpenTimesheet() && await pCall();
				IsBusy = false;
				// The view receives one of ApproveSuccess, ApproveError, SubmitSuccess or
				// SubmitError.
				MessagingCenter.Send(this, (pApprove ? "Approve" : "Submit") + (done ? "Success" : "Error"));
				// Reading again refreshes the status and both Allow flags after the change.
				await LoadTimesheet();
			}
			catch (Exception ex)
			{
				IsBusy = false;
				DisplayError(AppResources.UnexpectedErrorMsg);
				PostError(ex);
			}
		}

		/// <summary>
		/// The page closes after iKeyPressTimeout seconds; each action starts the wait again.
		/// </summary>
		public void EnableTimer()
		{
			// The closure keeps this call's number; a later call changes _pageTimer, so this
			// timer's tick does nothing.
			int run = ++_pageTimer;
			int seconds = App.Context.ClockProfile?.iKeyPressTimeout ?? 0;
			// Without a profile, or with a timeout of 0, no timer starts and the page stays open.
			if (seconds > 0)
			{
				Device.StartTimer(TimeSpan.FromSeconds(seconds), () =>
				{
					if (run == _pageTimer)
					{
						CloseScreen();
					}
					// Returning false makes Device.StartTimer fire only once.
					return false;
				});
			}
		}

		public void DisableTimer()
		{
			// Raising the count makes any pending tick stale without cancelling it.
			_pageTimer++;
		}
		#endregion

		#region Properties

		public ICommand ApproveAction { get; }
		public ICommand SubmitAction { get; }

		public string MenuTitle
		{
			get { return _menuTitle; }
			set
			{
				_menuTitle = value;
				OnPropertyChanged("MenuTitle");
			}
		}

		public string EmpFullName
		{
			get { return _empFullName; }
			set
			{
				_empFullName = value;
				OnPropertyChanged("EmpFullName");
			}
		}

		public ObservableCollection<PickerItem> PayPeriodList
		{
			get { return _payPeriodList; }
			set
			{
				_payPeriodList = value;
				OnPropertyChanged("PayPeriodList");
			}
		}

		/// <summary>
		/// Picking another period reads its timesheet.
		/// </summary>
		public PickerItem SelectedPayPeriod
		{
			get { return _selectedPayPeriod; }
			set
			{
				// Only a new, non-null item triggers a reload. LoadData then reloads only the
				// timesheet, because the list already exists.
				bool changed = value != null && value != _selectedPayPeriod;
				_selectedPayPeriod = value;
				OnPropertyChanged("SelectedPayPeriod");
				if (changed)
				{
					EnableTimer();
					LoadData();
				}
			}
		}

		public ObservableCollection<TimesheetDetail> TimesheetList
		{
			get { return _timesheetList; }
			set
			{
				_timesheetList = value;
				OnPropertyChanged("TimesheetList");
			}
		}

		public decimal TotalHours
		{
			get { return _totalHours; }
			set
			{
				_totalHours = value;
				OnPropertyChanged("TotalHours");
			}
		}

		public string StatusText
		{
			get { return _statusText; }
			set
			{
				_statusText = value;
				OnPropertyChanged("StatusText");
			}
		}

		public bool AllowApprove
		{
			get { return _allowApprove; }
			set
			{
				_allowApprove = value;
				OnPropertyChanged("AllowApprove");
			}
		}

		public bool AllowSubmit
		{
			get { return _allowSubmit; }
			set
			{
				_allowSubmit = value;
				OnPropertyChanged("AllowSubmit");
			}
		}
		#endregion
	}
}
