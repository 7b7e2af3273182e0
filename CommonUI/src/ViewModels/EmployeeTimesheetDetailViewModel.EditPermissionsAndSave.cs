/*
 * Backs the edit-and-save side of the timesheet detail screen: permission setters that combine the
 * requested value with online read-only, paycode-access and expense flags, an unauthorized-paycode
 * setter that also sets per-time text status codes, and the Edit and Save handlers. EditClicked
 * reloads paycode, reason and group linkage and then derives partial-edit from
 * UnauthorizedPaycode. SaveClicked rejects punches that overlap other entries on the same work
 * date, builds a new TimesheetDetail from the screen's backing fields, sends it through
 * App.Context and reports the outcome to the view through MessagingCenter messages.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using CommonUI.Models;
using Xamarin.Forms;
using CommonUI.Views;
using FenteRio.Data.Models.Base.TimesheetModel;
using FenteRio.Data.Enumerations;
using PortableResources;
using PortableResources.Resources;
using FenteRio.Data.Models.TimesheetModel;
using FenteRio.Data.Models.PayCodeModel;
using FenteRio.Data.Models.ReasonModel;
using FenteRio.Data.Models.GroupModel;
using FenteRio.Data.Models.Base.GroupModel;
using FenteRio.Data.Models.Base.ReasonModel;
using FenteRio.Data.Models.Base.PayCodeModel;
using FenteRio.Data.Models;
using Syncfusion.SfChart.XForms;
using static Syncfusion.SfChart.XForms.SfChart;
using Xamarin.Essentials;
using FenteRio.Data.Models.Base.WebApiModel;
using FenteRio.Data.Models.WebApiModel;
using TimesheetDetail = FenteRio.Data.Models.TimesheetModel.TimesheetDetail;
using GroupValue = FenteRio.Data.Models.GroupModel.GroupValue;
using PayCode = FenteRio.Data.Models.Base.PayCodeModel.PayCode;
using Reason = FenteRio.Data.Models.Base.ReasonModel.Reason;

namespace CommonUI.ViewModels
{
	public partial class EmployeeTimesheetDetailViewModel : BaseViewModel
	{
		
		/// <summary>
		/// Requesting true grants full edit only when the online read-only key is off and the user
		/// has paycode access; note editing follows the read-only key alone, so a user without
		/// paycode access can still edit notes. Setting false clears both. The change is raised on
		/// every set, even when the value is unchanged.
		/// </summary>
		public bool AllowEdit
		{
			get { return _allowEdit; }
			set
			{
				if (value)
				{
					//If user doesn't go to managed online since the function has been disabled.
					if (IsOnlineReadOnlyFunctionKey)
					{
						_allowEdit = false;
						AllowEditNote = false;
					}
					else
					{
						AllowEditNote = true;
						if (HasNoPayCodeAccess)
						{
							_allowEdit = false;
						}
						else
						{
							_allowEdit = true;
						}
					}
				}
				else
				{
					_allowEdit = false;
					AllowEditNote = false;
				}
				OnPropertyChanged(nameof(AllowEdit));
			}

		}

		/// <summary>
		/// Acts only when the value differs from the current one, so repeated sets raise nothing. A
		/// granted delete needs the same two conditions as full edit, and the final result is
		/// pushed into AllowAddExpense, which may narrow it further.
		/// </summary>
		public bool AllowDelete
        {
			get { return _allowDelete; }
			set
			{
				if (_allowDelete != value)
				{
					if (value)
					{
						if (IsOnlineReadOnlyFunctionKey)
						{
							_allowDelete = false;
						}
						else
						{
							if (HasNoPayCodeAccess)
							{
								_allowDelete = false;
							}
							else
							{
								_allowDelete = true;
							}
						}
					}
					else
					{
						_allowDelete = false;
					}
					// AllowAddExpense then also requires the expense function key, so expense
					// adding is never allowed when delete is not.
					AllowAddExpense = _allowDelete;
					OnPropertyChanged(nameof(AllowDelete));
				}
			}
        }

		/// <summary>
		/// The result is true only when true is requested and the expense function key is present;
		/// the first assignment is always overwritten by one of the branches below.
		/// </summary>
		public bool AllowAddExpense
        {
			get { return _allowAddExpense; }
			set
			{
				_allowAddExpense = value;
				if (value)
				{
					if (IsThereExpenseFunctionKey)
                    {
						_allowAddExpense = true;
                    }
					else
					{
						_allowAddExpense = false;
					}
				}
				else
				{
					_allowAddExpense = false;
				}
				OnPropertyChanged(nameof(AllowAddExpense));
			}
		}

		public bool AllowUnauthorizedOTEdit
		{
			get { return _AllowUnauthorizedOTEdit; }
			set
			{
				_AllowUnauthorizedOTEdit = value;
				OnPropertyChanged(nameof(AllowUnauthorizedOTEdit));
			}
		}

		/// <summary>
		/// Asymmetric on purpose: true is stored as given, but false is turned into true when the
		/// user has no paycode access.
		/// </summary>
		public bool AllowPartialEdit
		{
			get { return _allowPartialEdit; }
			set
			{
				if (value)
				{
					_allowPartialEdit = value;
				}
				else
				{
					if(HasNoPayCodeAccess)
					{
						//if user has no accessary items, user can edit
						_allowPartialEdit = true;
					}
					else
					{
						//if user has accessary items, the selected paycode is invalid, partial edit
						_allowPartialEdit = false;
					}
						
				}
				OnPropertyChanged(nameof(AllowPartialEdit));
			}
		}

		/// <summary>
		/// Setting false still yields true when the user has no paycode access. The setter then
		/// sets nInTextColorStatus and nOutTextColorStatus: 1 when the time has a value and the
		/// paycode or any of the twenty group items is unauthorized, 2 when it has a value and
		/// nothing is unauthorized, 3 when the time is empty.
		/// </summary>
		public bool UnauthorizedPaycode
		{
			get { return _unauthorizedPaycode; }
			set
			{
				if (value)
				{
					_unauthorizedPaycode = true;
				}
                else
                {
					if (HasNoPayCodeAccess)
					{
						_unauthorizedPaycode = true;
					}
					else
					{
						_unauthorizedPaycode = false;
					}
				}

				if(In.HasValue && _unauthorizedPaycode)
                {
					//In time is unauthorized by paycode
					nInTextColorStatus = 1;
				}
				else if(In.HasValue && _unauthorizedPaycode==false)
                {
					// A flagged group item also forces the paycode flag to true. So for In 08:00
					// with Group 3 unauthorized, In gets status 1, and the Out check below then
					// takes its first branch because the flag is already set.
					if (UnauthorizedGroupItem1 || UnauthorizedGroupItem2 || UnauthorizedGroupItem3 || UnauthorizedGroupItem4 || UnauthorizedGroupItem5 ||
						UnauthorizedGroupItem6 || UnauthorizedGroupItem7 || UnauthorizedGroupItem8 || UnauthorizedGroupItem9 || UnauthorizedGroupItem10 ||
						UnauthorizedGroupItem11 || UnauthorizedGroupItem12 || UnauthorizedGroupItem13 || UnauthorizedGroupItem14 || UnauthorizedGroupItem15 ||
						UnauthorizedGroupItem16 || UnauthorizedGroupItem17 || UnauthorizedGroupItem18 || UnauthorizedGroupItem19 || UnauthorizedGroupItem20)
					{
						//If In time is unauthorized by group code setting
						_unauthorizedPaycode = true;
						nInTextColorStatus = 1;
					}
					else
					{
						nInTextColorStatus = 2;
					}
				}
				else if(In.HasValue==false)
                {
					nInTextColorStatus = 3;
				}

				if (Out.HasValue && _unauthorizedPaycode)
				{
					//Out time is unauthorized by paycode
					nOutTextColorStatus = 1;
				}
				else if (Out.HasValue && _unauthorizedPaycode == false)
				{
					if (UnauthorizedGroupItem1 || UnauthorizedGroupItem2 || UnauthorizedGroupItem3 || UnauthorizedGroupItem4 || UnauthorizedGroupItem5 ||
						UnauthorizedGroupItem6 || UnauthorizedGroupItem7 || UnauthorizedGroupItem8 || UnauthorizedGroupItem9 || UnauthorizedGroupItem10 ||
						UnauthorizedGroupItem11 || UnauthorizedGroupItem12 || UnauthorizedGroupItem13 || UnauthorizedGroupItem14 || UnauthorizedGroupItem15 ||
						UnauthorizedGroupItem16 || UnauthorizedGroupItem17 || UnauthorizedGroupItem18 || UnauthorizedGroupItem19 || UnauthorizedGroupItem20)
					{
						//If Out time is unauthorized by group code setting
						_unauthorizedPaycode = true;
						nOutTextColorStatus = 1;
					}
					else
					{
						nOutTextColorStatus = 2;
					}
				}
				else if (Out.HasValue == false)
				{
					nOutTextColorStatus = 3;
				}
				// Only one change notification is raised here; the two text status values are
				// assigned directly, so whatever shows them is refreshed by that code, not by this
				// setter.
				OnPropertyChanged(nameof(UnauthorizedPaycode));
			}
		}

		public ICommand EditAction { get; protected set; }
		public ICommand SaveAction { get; protected set; }
		public ICommand CancelAction { get; protected set; }
		public ICommand DeleteAction { get; protected set; }
		public ICommand RefreshAction { get; protected set; }

		/// <summary>
		/// Twenty commands, numbered like the SelectedGroupItem and UnauthorizedGroupItem
		/// properties.
		/// </summary>
		public ICommand GroupFocus1Action { get; protected set; }
		public ICommand GroupFocus2Action { get; protected set; }
		public ICommand GroupFocus3Action { get; protected set; }
		public ICommand GroupFocus4Action { get; protected set; }
		public ICommand GroupFocus5Action { get; protected set; }
		public ICommand GroupFocus6Action { get; protected set; }
		public ICommand GroupFocus7Action { get; protected set; }
		public ICommand GroupFocus8Action { get; protected set; }
		public ICommand GroupFocus9Action { get; protected set; }
		public ICommand GroupFocus10Action { get; protected set; }
		public ICommand GroupFocus11Action { get; protected set; }
		public ICommand GroupFocus12Action { get; protected set; }
		public ICommand GroupFocus13Action { get; protected set; }
		public ICommand GroupFocus14Action { get; protected set; }
		public ICommand GroupFocus15Action { get; protected set; }
		public ICommand GroupFocus16Action { get; protected set; }
		public ICommand GroupFocus17Action { get; protected set; }
		public ICommand GroupFocus18Action { get; protected set; }
		public ICommand GroupFocus19Action { get; protected set; }
		public ICommand GroupFocus20Action { get; protected set; }
		
		public ICommand AddExpenseAction { get; protected set; }
		public ICommand BackTap { get; protected set; }

		public ICommand CompAdjustmentAction { get; protected set; }

		/// <summary>
		/// async void, so callers cannot await it; every failure is caught here and shown as the
		/// generic error.
		/// </summary>
		private async void EditClicked()
		{
			try
			{
				Page page = _navigation.NavigationStack[_navigation.NavigationStack.Count - 1];
				if (page.GetType() == typeof(TimesheetDetailsView))
				{
					string title = page.Title;
				}


				// The linkage must be loaded before UnauthorizedPaycode is read, because the
				// partial-edit state below is derived from it.
				await GetPayCodeReasonCodeAndGroupLinkage();
				// With no paycode access, the false branch still ends as true through the
				// AllowPartialEdit setter.
				if (UnauthorizedPaycode)
				{                   
					AllowPartialEdit = true;
				}
				else
				{
					AllowPartialEdit = false;
				}
				
			}
			catch (Exception ex)
			{
				DisplayError(AppResources.UnexpectedErrorMsg);
				PostError(ex);
			}
		}

		/// <summary>
		/// async void command handler. Overlap validation runs before anything is built, and any
		/// overlap sends PunchOverlapped with the clashing time and stops the save.
		/// </summary>
		private async void SaveClicked()
		{
			try
			{
				IsBusy = true;

				// Only entries with the same work date as the screen's WorkDate are compared;
				// other days never cause an overlap.
				List<TimesheetDetail> similarList = TimesheetList.ToList().Where(e => e.dWorkDate == WorkDate).ToList();
				if (similarList != null && similarList.Count > 0)
				{
					DateTime? inTimeCompare = null;
					DateTime? outTimeCompare = null;
					// Candidate times are the punch date plus the entered time of day; a missing
					// time stays null and selects which checks below apply.
					if (_in != null)
                    {
						inTimeCompare = _punchDate + _in.Value;
					}
					if (_out != null)
					{
						outTimeCompare = _punchDate + _out.Value;
					}

					foreach (TimesheetDetail s in similarList)
					{
						//If edit time (new rec below _timesheetDetailObj.iTimeSeq=0 or not same)-> to validate
						if (IsNew || s.iTimeSeq != _timesheetDetailObj.iTimeSeq)
						{
							// Entries whose paycode is "Absent" never count as overlapping.
							if (s.cPaycode.CompareTo("Absent") != 0)
							{
								//12-15 12:50-12:50
								//-----
								//16-18 12:50-12:50 ok
								//-----
								//14-15 12:50-12:50 overlapped
								if (_in != null && _out != null)
								{
									if (s.dIn != null && s.dOut != null)
									{
										// Existing entries are treated as half-open ranges. With
										// an existing entry from 12:00 to 15:00, a new 14:00–15:00
										// fails here, a new 10:00–16:00 fails at the enclosing
										// check below, and a new 15:00–18:00 passes because its in
										// time equals the old out time.
										if (inTimeCompare >= s.dIn && inTimeCompare < s.dOut)
										{
											Xamarin.Forms.MessagingCenter.Send<EmployeeTimesheetDetailViewModel, string>(this, "PunchOverlapped", inTimeCompare.ToString());
											return;
										}
										if (outTimeCompare > s.dIn && outTimeCompare <= s.dOut)
										{
											Xamarin.Forms.MessagingCenter.Send<EmployeeTimesheetDetailViewModel, string>(this, "PunchOverlapped", outTimeCompare.ToString());
											return;
										}
										if (s.dIn >= inTimeCompare && s.dOut <= outTimeCompare)
										{
											Xamarin.Forms.MessagingCenter.Send<EmployeeTimesheetDetailViewModel, string>(this, "PunchOverlapped", inTimeCompare.ToString());
											return;
										}
										// Also rejects an in time equal to an existing in time, or
										// an entry whose in and out are the same moment.
										if (inTimeCompare == s.dIn || inTimeCompare == outTimeCompare)
										{
											Xamarin.Forms.MessagingCenter.Send<EmployeeTimesheetDetailViewModel, string>(this, "PunchOverlapped", inTimeCompare.ToString() + ", " + outTimeCompare.ToString());
											return;
										}
									}
								}
								//Inside of in/out, overlapped
								if (_in == null && _out != null)
								{
									if (s.dIn != null && s.dOut != null)
									{
										if (outTimeCompare > s.dIn && outTimeCompare < s.dOut)
										{
											Xamarin.Forms.MessagingCenter.Send<EmployeeTimesheetDetailViewModel, string>(this, "PunchOverlapped", outTimeCompare.ToString());
											return;
										}
									}
								}
								if (_in != null && _out == null)
								{
									if (s.dIn != null && s.dOut != null)
									{
										if (inTimeCompare > s.dIn && inTimeCompare < s.dOut)
										{
											Xamarin.Forms.MessagingCenter.Send<EmployeeTimesheetDetailViewModel, string>(this, "PunchOverlapped", inTimeCompare.ToString());
											return;
										}
									}
								}
								//Inside of in/out, overlapped
								if (_in != null && _out != null)
								{
									if (s.dIn == null)
									{
										if (s.dOut != null)
										{
											if (s.dOut > inTimeCompare && s.dOut < outTimeCompare)
											{
												Xamarin.Forms.MessagingCenter.Send<EmployeeTimesheetDetailViewModel, string>(this, "PunchOverlapped", s.dOut.ToString());
												return;
											}
										}

									}
								}
								//Inside of in/out, overlapped
								if (_in != null && _out != null)
								{
									if (s.dIn != null)
									{
										if (s.dOut == null)
										{
											if (s.dIn > inTimeCompare && s.dIn < outTimeCompare)
											{
												Xamarin.Forms.MessagingCenter.Send<EmployeeTimesheetDetailViewModel, string>(this, "PunchOverlapped", s.dIn.ToString());
												return;
											}
										}
									}
								}
							}
						}
					}
				}

				TimesheetDetail timesheetDetailObj = new TimesheetDetail();

				timesheetDetailObj.dPayPeriodStart = PPStartDate;
				timesheetDetailObj.dPayPeriodEnd = PPEndDate;
				// A sequence of 0 or 1 is treated as a new record, and IsNew stays true for the
				// rest of this instance.
				if (_timesheetDetailObj.iTimeSeq <= 1)
				{
					IsNew = true;
				}
				// New records start with sequence 0, approval status 0 and pay rate 0; edits keep
				// these from the loaded record.
				if (IsNew)
				{
					timesheetDetailObj.iTimeSeq = 0;
					timesheetDetailObj.nApprovalStatus = 0;
					timesheetDetailObj.nPayRate = 0;
				}
				else
				{
					timesheetDetailObj.iTimeSeq = _timesheetDetailObj.iTimeSeq;
					timesheetDetailObj.nApprovalStatus = _timesheetDetailObj.nApprovalStatus;

					timesheetDetailObj.nPayRate = _timesheetDetailObj.nPayRate;
				}
				// Nullable addition: an empty in or out time gives a null punch rather than
				// midnight of the punch date.
				timesheetDetailObj.dIn = _punchDate + _in;
				timesheetDetailObj.dOut = _punchDate + _out;
				decimal regHours, ot1Hours, ot2Hours, ot3Hours, ot4Hours, ot5Hours;
				// Hour fields are strings from the screen; text that does not parse under the
				// current culture is stored as 0 instead of blocking the save.
				if (!decimal.TryParse(_regHours, out regHours))
				{
					regHours = 0;
				}
                if (!decimal.TryParse(_ot1Hours, out ot1Hours))
                {
                    ot1Hours = 0;
                }
                if (!decimal.TryParse(_ot2Hours, out ot2Hours))
                {
                    ot2Hours = 0;
                }
                if (!decimal.TryParse(_ot3Hours, out ot3Hours))
                {
                    ot3Hours = 0;
                }
                if (!decimal.TryParse(_ot4Hours, out ot4Hours))
                {
                    ot4Hours = 0;
                }
                if (!decimal.TryParse(_ot5Hours, out ot5Hours))
                {
                    ot5Hours = 0;
                }
                timesheetDetailObj.nWorkHours = regHours;
				timesheetDetailObj.nOT1Hours = ot1Hours;
				timesheetDetailObj.nOT2Hours = ot2Hours;
				timesheetDetailObj.nOT3Hours = ot3Hours;
				timesheetDetailObj.nOT4Hours = ot4Hours;
				timesheetDetailObj.nOT5Hours = ot5Hours;

				decimal amount;
				if (!decimal.TryParse(_amount, out amount))
                {
					amount = 0;
                }
				timesheetDetailObj.nPayAmount = amount;

				timesheetDetailObj.iEmployeeSeq = _timesheetDetailObj.iEmployeeSeq;
				timesheetDetailObj.cEmployeeID = _timesheetDetailObj.cEmployeeID;
				timesheetDetailObj.dPunchDate = _punchDate;
				// Work date is set to the punch date, so a saved entry is grouped under the day it
				// was punched.
				timesheetDetailObj.dWorkDate = _punchDate;

				// A selected paycode is required here; the reason code falls back to an empty
				// string when none is chosen.
				timesheetDetailObj.nPayCode = _selectedPaycode.nPayCode;
				if (_selectedReasonCode != null)
				{
					timesheetDetailObj.cReasonCode = _selectedReasonCode.cReasonCode;
				}
				else
				{
					timesheetDetailObj.cReasonCode = "";
				}

				timesheetDetailObj.lCalcOverride = _isCalcOverride;

				timesheetDetailObj.cNotes = _notes;
				// GPS text from the loaded record is kept only for a time that is still present,
				// so clearing a time also clears its location.
				if (_in != null)
				{
					timesheetDetailObj.cInGPS = _timesheetDetailObj.cInGPS;
				}
				else
				{
					timesheetDetailObj.cInGPS = "";
				}
				if (_out != null)
				{
					timesheetDetailObj.cOutGPS = _timesheetDetailObj.cOutGPS;
				}
				else
				{
					timesheetDetailObj.cOutGPS = "";
				}

				// For each group definition, the item currently selected in the matching numbered
				// slot is copied; group numbers outside 1–20 add nothing.
				List<GroupValue> selectedGroupValueList = new List<GroupValue>();
				for (int j = 0; j < _selectedGroupValueList.Count; j++)
				{
					switch (_selectedGroupValueList[j].iGroupNumber)
					{
						case 1:
							selectedGroupValueList.Add(SelectedGroupItem1);
							break;
						case 2:
							selectedGroupValueList.Add(SelectedGroupItem2);
							break;
						case 3:
							selectedGroupValueList.Add(SelectedGroupItem3);
							break;
						case 4:
							selectedGroupValueList.Add(SelectedGroupItem4);
							break;
						case 5:
							selectedGroupValueList.Add(SelectedGroupItem5);
							break;
						case 6:
							selectedGroupValueList.Add(SelectedGroupItem6);
							break;
						case 7:
							selectedGroupValueList.Add(SelectedGroupItem7);
							break;
						case 8:
							selectedGroupValueList.Add(SelectedGroupItem8);
							break;
						case 9:
							selectedGroupValueList.Add(SelectedGroupItem9);
							break;
						case 10:
							selectedGroupValueList.Add(SelectedGroupItem10);
							break;
						case 11:
							selectedGroupValueList.Add(SelectedGroupItem11);
							break;
						case 12:
							selectedGroupValueList.Add(SelectedGroupItem12);
							break;
						case 13:
							selectedGroupValueList.Add(SelectedGroupItem13);
							break;
						case 14:
							selectedGroupValueList.Add(SelectedGroupItem14);
							break;
						case 15:
							selectedGroupValueList.Add(SelectedGroupItem15);
							break;
						case 16:
							selectedGroupValueList.Add(SelectedGroupItem16);
							break;
						case 17:
							selectedGroupValueList.Add(SelectedGroupItem17);
							break;
						case 18:
							selectedGroupValueList.Add(SelectedGroupItem18);
							break;
						case 19:
							selectedGroupValueList.Add(SelectedGroupItem19);
							break;
						case 20:
							selectedGroupValueList.Add(SelectedGroupItem20);
							break;
					}
				}
				timesheetDetailObj.GroupValueList = new ObservableCollection<FenteRio.Data.Models.Base.GroupModel.GroupValue>(selectedGroupValueList);

				double qtyGood = 0;
				double qtyScrap = 0;
				// Good and scrap quantities follow the same rule as hours: unparseable text
				// becomes 0.
				if (!double.TryParse(_quantityGood, out qtyGood))
				{
					qtyGood = 0;
				}
				if (!double.TryParse(_quantityScrap, out qtyScrap))
				{
					qtyScrap = 0;
				}
				timesheetDetailObj.nQuantityGoodDL = qtyGood;
				timesheetDetailObj.nQuantityBadDL = qtyScrap;

				// The unauthorized overtime flag is sent as the text "TRUE" or "FALSE", not as a
				// bool.
				if(IsUnauthorizedOT)
                {
					timesheetDetailObj.cUnauthorizedOT = "TRUE";
                }
                else
                {
					timesheetDetailObj.cUnauthorizedOT = "FALSE";
				}

				int status = 0;
				string cMessage = "";
				string errorMessage = "";

				// The network state is passed along with the record; the returned Data is used as
				// the success status below.
				DataResponse<int> dataResponse = await App.Context.SaveTimesheetDetail(timesheetDetailObj, CheckNetworkConnection());

				// NoError marks time records as modified and takes the returned status;
				// ManualAuthorized keeps the service's own description; any other error is kept
				// only if CheckErrorMsg maps its description to a non-empty message.
				if (dataResponse._errorCode == ErrorCodes.NoError)
                {
					App.Context.TimeRecordModified = true;
					status = dataResponse.Data;
				}
				else if(dataResponse._errorCode == ErrorCodes.ManualAuthorized)
                {
					errorMessage = dataResponse._errorDescription;
                }
				else if (dataResponse._errorDescription != "" && CheckErrorMsg(dataResponse._errorDescription) != "")
				{
					cMessage = CheckErrorMsg(dataResponse._errorDescription);
				}

				IsBusy = false;

				// Only a positive status counts as success. A new record has no local copy to
				// refresh, so reload happens only for existing records before the screen closes.
				if (status > 0)
				{
					if (_timesheetDetailObj.iTimeSeq > 0)
					{
						await RefreshData();
					}
					// Set before closing so that the disappearing handling knows the close came
					// from a successful save.
					bPageDisappearing = true;
					CloseScreen();
					Xamarin.Forms.MessagingCenter.Send<EmployeeTimesheetDetailViewModel>(this, "SaveSuccess");
				}
                else
                {
                    // Failure messages are chosen in order: mapped accrual message, then the
                    // manual-authorization description, then a generic SaveError.
                    if (cMessage != "")
                    {
                        Xamarin.Forms.MessagingCenter.Send<EmployeeTimesheetDetailViewModel, string>(this, "AccrualHoursMsg", cMessage);
                    }
					else if(!string.IsNullOrEmpty(errorMessage))
                    {
						Xamarin.Forms.MessagingCenter.Send<EmployeeTimesheetDetailViewModel, string>(this, "CustomErrorMsg", errorMessage);
					}
                    else
                    {
						Xamarin.Forms.MessagingCenter.Send<EmployeeTimesheetDetailViewModel>(this, "SaveError");
                    }
                }
			}
			catch (Exception ex)
			{
				// The busy and processing flags are cleared in the error path too, so the screen
				// can be used again after an unexpected exception.
				bProcessingSave = false;
				IsBusy = false;
				DisplayError(AppResources.UnexpectedErrorMsg);
				PostError(ex);
			}
			bProcessingSave = false;

		}
	}
}
