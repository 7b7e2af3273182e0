/*
 * Builds a TimesheetDetail from the form's fields and saves it through
 * App.Context.SaveTimesheetDetail. The overload that takes a TimesheetViewModel first checks the
 * entry against that view's other records. On an overlap it sends "PunchOverlapped" with the
 * clashing time and returns without saving. Both overloads read the same shared fields (_in, _out,
 * _punchDate, the hour and quantity strings, and the selected pay code, reason and groups). A good
 * save marks App.Context.TimeRecordModified and refreshes existing records. It then closes the
 * screen and sends "SaveSuccess"; otherwise it sends "SaveError".
 */
#region Using Directives

using FenteRio.Data.Models.GroupModel;
using FenteRio.Data.Models.PayCodeModel;
using FenteRio.Data.Models.ReasonModel;
using FenteRio.Data.Models.TimesheetModel;
using PortableResources.Resources;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

#endregion

namespace CommonUI.ViewModels
{
	/// <summary>
	/// Represents the Timesheet Details View Model.
	/// </summary>
	public partial class TimesheetDetailsViewModel : BaseViewModel
    {
		#region Methods

        #region Private Methods				

        /// <summary>
        /// Saves without any overlap check. IsBusy stays true until the save answer arrives or an
        /// exception is caught.
        /// </summary>
        async void SaveClicked()
		{
			try
			{
				IsBusy = true;

				var timesheetDetail = new TimesheetDetail();
				// New records go out with sequence, approval status and pay rate all 0. Edits keep
				// the loaded record's values, so the save updates that sequence.
				if (IsNew)
				{
					timesheetDetail.iTimeSeq = 0;
					timesheetDetail.nApprovalStatus = 0;
					timesheetDetail.nPayRate = 0;
				}
				else
				{
					timesheetDetail.iTimeSeq = _timesheetDetailObj.iTimeSeq;
					timesheetDetail.nApprovalStatus = _timesheetDetailObj.nApprovalStatus;
					timesheetDetail.nPayRate = _timesheetDetailObj.nPayRate;
				}

				// The time of day is added to the punch date. A date at midnight plus 08:30 gives
				// 08:30 on that date. A missing time leaves the field null.
				timesheetDetail.dIn = _in != null ? _punchDate + _in : null;
				timesheetDetail.dOut = _out != null ? _punchDate + _out : null;
								
				decimal regHours, ot1Hours, ot2Hours, ot3Hours, ot4Hours, ot5Hours;
				// Text that is empty or can't be parsed under the current culture becomes 0. For
				// example, "7.5" gives 7.5 and "" gives 0.
				if (!decimal.TryParse(_regHours, out regHours))
					regHours = 0;

				if (!decimal.TryParse(_ot1Hours, out ot1Hours))
					ot1Hours = 0;

				if (!decimal.TryParse(_ot2Hours, out ot2Hours))
					ot2Hours = 0;

				if (!decimal.TryParse(_ot3Hours, out ot3Hours))
					ot3Hours = 0;

				if (!decimal.TryParse(_ot4Hours, out ot4Hours))
					ot4Hours = 0;

				if (!decimal.TryParse(_ot5Hours, out ot5Hours))
					ot5Hours = 0;

				timesheetDetail.nWorkHours = regHours;
				timesheetDetail.nOT1Hours = ot1Hours;
				timesheetDetail.nOT2Hours = ot2Hours;
				timesheetDetail.nOT3Hours = ot3Hours;
				timesheetDetail.nOT4Hours = ot4Hours;
				timesheetDetail.nOT5Hours = ot5Hours;

                decimal amount;
                if (!decimal.TryParse(_amount, out amount))
                    amount = 0;
                timesheetDetail.nPayAmount = amount;
                // Employee data always comes from _timesheetDetailObj, even for new records, so
                // that object must be loaded in both cases.
                timesheetDetail.iEmployeeSeq = _timesheetDetailObj.iEmployeeSeq;
				timesheetDetail.cEmployeeID = _timesheetDetailObj.cEmployeeID;
				timesheetDetail.dPunchDate = _punchDate;
				timesheetDetail.dWorkDate = _punchDate;
				// _selectedPaycode is dereferenced directly. If it is null, the exception lands in
				// the catch and the unexpected-error message is shown.
				timesheetDetail.nPayCode = _selectedPaycode.nPayCode;
				if (_selectedReasonCode != null)
					timesheetDetail.cReasonCode = _selectedReasonCode.cReasonCode;
				else
					timesheetDetail.cReasonCode = "";
				timesheetDetail.lCalcOverride = _isCalcOverride;
				timesheetDetail.cNotes = _notes;
				// GPS text is carried over only for a punch time that is present; otherwise it is
				// cleared to "".
				if (_in != null)
   					timesheetDetail.cInGPS = _timesheetDetailObj.cInGPS;
				else
					timesheetDetail.cInGPS = "";

				if (_out != null)
                    timesheetDetail.cOutGPS = _timesheetDetailObj.cOutGPS;
				else
					timesheetDetail.cOutGPS = "";

				// Position i maps to SelectedGroupItem1 through SelectedGroupItem8. A count of 3
				// adds items 1 to 3; positions above 8 add nothing.
				List<GroupValue> formattedList = new List<GroupValue>();
				for (int i = 1; i <= _selectedGroupValueList.Count; i++)
				{
					switch (i)
					{
						case 1:
							formattedList.Add(SelectedGroupItem1);
							break;
						case 2:
							formattedList.Add(SelectedGroupItem2);
							break;
						case 3:
							formattedList.Add(SelectedGroupItem3);
							break;
						case 4:
							formattedList.Add(SelectedGroupItem4);
							break;
						case 5:
							formattedList.Add(SelectedGroupItem5);
							break;
						case 6:
							formattedList.Add(SelectedGroupItem6);
							break;
						case 7:
							formattedList.Add(SelectedGroupItem7);
							break;
						case 8:
							formattedList.Add(SelectedGroupItem8);
							break;
					}
				}
				timesheetDetail.GroupValueList = new ObservableCollection<FenteRio.Data.Models.Base.GroupModel.GroupValue>(formattedList);

				// Quantities are parsed as double and fall back to 0 on failure.
				double quantityGood;
				if (!double.TryParse(_quantityGood, out quantityGood))
					quantityGood = 0;

				double quantityScrap;
				if (!double.TryParse(_quantityScrap, out quantityScrap))
					quantityScrap = 0;

				timesheetDetail.nQuantityGoodDL = quantityGood;
				timesheetDetail.nQuantityBadDL = quantityScrap;

				// The flag is sent as the text "TRUE" or "FALSE".
				if (IsUnauthorizedOT)
					timesheetDetail.cUnauthorizedOT = "TRUE";
				else
					timesheetDetail.cUnauthorizedOT = "FALSE";

				// status stays 0 unless the response code is AllOk. Only a positive Data value
				// counts as a saved record.
				int status = 0;
				var response = await App.Context.SaveTimesheetDetail(timesheetDetail, CheckNetworkConnection());
				if (response._errorCode == FenteRio.Data.Enumerations.ErrorCodes.AllOk)
				{
					App.Context.TimeRecordModified = true;
					status = response.Data;
				}

				// Busy is cleared before the refresh, the navigation and the messages.
				IsBusy = false;
				if (status > 0)
				{
					// Only an existing record (loaded sequence above 0) is reloaded after saving.
					if (_timesheetDetailObj.iTimeSeq > 0)
						await RefreshData();

					CloseScreen();
					MessagingCenter.Send(this, "SaveSuccess");
				}
				else
					MessagingCenter.Send(this, "SaveError");
			}
			catch (Exception exception)
			{
				DisplayError (AppResources.UnexpectedErrorMsg);
				PostError (exception);
				IsBusy = false;
			}	
		}

		/// <summary>
		/// The overlap check runs only when the view has a non-empty list. With no list it goes
		/// straight to the save.
		/// </summary>
		async void SaveClicked(TimesheetViewModel pTimesheetViewModel)
		{
			try
			{
				if (pTimesheetViewModel != null && pTimesheetViewModel.TimesheetList != null && pTimesheetViewModel.TimesheetList.Count > 0)
				{
					DateTime? inTime = null;
					DateTime? outTime = null;

					if (_in != null)
						inTime = _punchDate + _in;

					if (_out != null)
						outTime = _punchDate + _out;

					foreach (TimesheetDetail existingDetail in pTimesheetViewModel.TimesheetList)
					{
						// The record being edited is skipped, so it can't clash with itself. When
						// creating a record, every entry is checked.
						if (IsNew || existingDetail.iTimeSeq != _timesheetDetailObj.iTimeSeq)
						{
							// Entries with the pay code "Absent" never block a save.
							if (existingDetail.cPaycode.CompareTo("Absent") != 0)
							{
								// When both ranges are complete, the first three tests catch a
								// start inside, an end inside, or an existing range inside the new
								// one. Example: existing 08:00–12:00 and new 11:00–13:00 clashes
								// at 11:00. New 07:00–08:00 passes, because a range may end
								// exactly where another begins.
								if (_in != null && _out != null)
								{
									if (existingDetail.dIn != null && existingDetail.dOut != null)
									{
										if (inTime >= existingDetail.dIn && inTime < existingDetail.dOut)
										{
											MessagingCenter.Send(this, "PunchOverlapped", inTime.ToString());
											return;
										}

										if (outTime > existingDetail.dIn && outTime <= existingDetail.dOut)
										{
											MessagingCenter.Send(this, "PunchOverlapped", outTime.ToString());
											return;
										}

										if (existingDetail.dIn >= inTime && existingDetail.dOut <= outTime)
										{
											MessagingCenter.Send(this, "PunchOverlapped", inTime.ToString());
											return;
										}
										
										if (inTime == existingDetail.dIn || inTime == outTime)
										{
											MessagingCenter.Send(this, "PunchOverlapped", inTime.ToString() + ", " + outTime.ToString());
											return;
										}
										// This record is fully checked, so the one-sided tests
										// below are skipped for it.
										continue;
									}
								}

								// Only an out time is given: it clashes when strictly inside a
								// complete existing range.
								if ((_in == null && _out != null) && (existingDetail.dIn != null && existingDetail.dOut != null) && (outTime > existingDetail.dIn && outTime < existingDetail.dOut))
								{
									MessagingCenter.Send(this, "PunchOverlapped", outTime.ToString());
									return;
								}

								// Only an in time is given: same strict test.
								if ((_in != null && _out == null) && (existingDetail.dIn != null && existingDetail.dOut != null) && (inTime > existingDetail.dIn && inTime < existingDetail.dOut))
								{
									MessagingCenter.Send(this, "PunchOverlapped", inTime.ToString());
									return;
								}

								// The existing entry has only an out time: it clashes when
								// strictly inside the new complete range.
								if ((_in != null && _out != null) && existingDetail.dIn == null && (existingDetail.dOut != null && (existingDetail.dOut > inTime && existingDetail.dOut < outTime)))
								{
									MessagingCenter.Send(this, "PunchOverlapped", existingDetail.dOut.ToString());
									return;
								}

								// The existing entry has only an in time: same strict test.
								if ((_in != null && _out != null) && (existingDetail.dIn != null && existingDetail.dOut == null && (existingDetail.dIn > inTime && existingDetail.dIn < outTime)))
								{
									MessagingCenter.Send(this, "PunchOverlapped", existingDetail.dIn.ToString());
									return;
								}
							}							
						}
					}
				}

				// From here the build and save match the parameterless overload.
				IsBusy = true;

				var timesheetDetail = new TimesheetDetail();
				if (IsNew)
				{
					timesheetDetail.iTimeSeq = 0;
					timesheetDetail.nApprovalStatus = 0;
					timesheetDetail.nPayRate = 0;
				}
				else
				{
					timesheetDetail.iTimeSeq = _timesheetDetailObj.iTimeSeq;
					timesheetDetail.nApprovalStatus = _timesheetDetailObj.nApprovalStatus;
					timesheetDetail.nPayRate = _timesheetDetailObj.nPayRate;
				}

				// Unlike the other overload, a missing time leaves dIn or dOut at the new object's
				// default rather than assigning it.
				if (_in != null)
					// in time
					timesheetDetail.dIn = _punchDate + _in;

				if (_out != null)
					// out time
					timesheetDetail.dOut = _punchDate + _out;

				decimal regHours, ot1Hours, ot2Hours, ot3Hours, ot4Hours, ot5Hours;
				if (!decimal.TryParse(_regHours, out regHours))
					regHours = 0;

				if (!decimal.TryParse(_ot1Hours, out ot1Hours))
					ot1Hours = 0;

				if (!decimal.TryParse(_ot2Hours, out ot2Hours))
					ot2Hours = 0;

				if (!decimal.TryParse(_ot3Hours, out ot3Hours))
					ot3Hours = 0;

				if (!decimal.TryParse(_ot4Hours, out ot4Hours))
					ot4Hours = 0;

				if (!decimal.TryParse(_ot5Hours, out ot5Hours))
					ot5Hours = 0;

				timesheetDetail.nWorkHours = regHours;
				timesheetDetail.nOT1Hours = ot1Hours;
				timesheetDetail.nOT2Hours = ot2Hours;
				timesheetDetail.nOT3Hours = ot3Hours;
				timesheetDetail.nOT4Hours = ot4Hours;
				timesheetDetail.nOT5Hours = ot5Hours;

                decimal amount;
                if (!decimal.TryParse(_amount, out amount))
                    amount = 0;
                timesheetDetail.nPayAmount = amount;
                timesheetDetail.iEmployeeSeq = _timesheetDetailObj.iEmployeeSeq;
				timesheetDetail.cEmployeeID = _timesheetDetailObj.cEmployeeID;
				timesheetDetail.dPunchDate = _punchDate;
				timesheetDetail.dWorkDate = _punchDate;
				timesheetDetail.nPayCode = _selectedPaycode.nPayCode;
				if (_selectedReasonCode != null)
					timesheetDetail.cReasonCode = _selectedReasonCode.cReasonCode;
				else
					timesheetDetail.cReasonCode = "";
				timesheetDetail.lCalcOverride = _isCalcOverride;
				timesheetDetail.cNotes = _notes;
				if (_in != null)
					timesheetDetail.cInGPS = _timesheetDetailObj.cInGPS;
				else
					timesheetDetail.cInGPS = "";

				if (_out != null)
					timesheetDetail.cOutGPS = _timesheetDetailObj.cOutGPS;
				else
					timesheetDetail.cOutGPS = "";

				List<GroupValue> formattedList = new List<GroupValue>();
				for (int i = 1; i <= _selectedGroupValueList.Count; i++)
				{
					switch (i)
					{
						case 1:
							formattedList.Add(SelectedGroupItem1);
							break;
						case 2:
							formattedList.Add(SelectedGroupItem2);
							break;
						case 3:
							formattedList.Add(SelectedGroupItem3);
							break;
						case 4:
							formattedList.Add(SelectedGroupItem4);
							break;
						case 5:
							formattedList.Add(SelectedGroupItem5);
							break;
						case 6:
							formattedList.Add(SelectedGroupItem6);
							break;
						case 7:
							formattedList.Add(SelectedGroupItem7);
							break;
						case 8:
							formattedList.Add(SelectedGroupItem8);
							break;
					}
				}
				timesheetDetail.GroupValueList = new ObservableCollection<FenteRio.Data.Models.Base.GroupModel.GroupValue>(formattedList);

				double quantityGood;
				if (!double.TryParse(_quantityGood, out quantityGood))
					quantityGood = 0;

				double quantityScrap;
				if (!double.TryParse(_quantityScrap, out quantityScrap))
					quantityScrap = 0;

				timesheetDetail.nQuantityGoodDL = quantityGood;
				timesheetDetail.nQuantityBadDL = quantityScrap;

				if (IsUnauthorizedOT)
					timesheetDetail.cUnauthorizedOT = "TRUE";
				else
					timesheetDetail.cUnauthorizedOT = "FALSE";

				int status = 0;
				var response = await App.Context.SaveTimesheetDetail(timesheetDetail, CheckNetworkConnection());
				if (response._errorCode == FenteRio.Data.Enumerations.ErrorCodes.AllOk)
				{
					App.Context.TimeRecordModified = true;
					status = response.Data;
				}

				IsBusy = false;
				if (status > 0)
				{
					if (_timesheetDetailObj.iTimeSeq > 0)
						await RefreshData();

					CloseScreen();
					MessagingCenter.Send(this, "SaveSuccess");
				}
				else
					MessagingCenter.Send(this, "SaveError");
			}
			catch (Exception exception)
			{
				DisplayError (AppResources.UnexpectedErrorMsg);
				PostError (exception);
				IsBusy = false;
			}	
		}

		#endregion		

		#endregion
	}
}
