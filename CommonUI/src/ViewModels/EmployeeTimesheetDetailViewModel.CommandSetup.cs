/*
 * Builds the Xamarin.Forms commands for the timesheet detail view model and the helpers those
 * commands use. CommandAction creates every command. Save checks the required reason and notes for
 * the current profile type, then the date and time rules, and only then calls SaveClicked. Add
 * expense loads the employee's expense sheets and opens either the expense list or a new expense
 * editor. The twenty group focus commands forward to GroupFocus, and comp adjustment opens only
 * for saved records that are not pending calculation. CheckPayCodeAccess sets AllowPartialEdit,
 * AllowDelete and UnauthorizedPaycode from the pay code list and the group authorization flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using static CommonUI.Controls.RensaLio;
using System.Collections.ObjectModel;

using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.TimesheetModel;
using FenteRio.Data.Models.PayCodeModel;
using FenteRio.Data.Models.ReasonModel;
using FenteRio.Data.Models.GroupModel;
using FenteRio.Data.Models.ExpenseModel;
using FenteRio.DataAccess;
using FenteRio.Data.Models.PunchModel;

using PortableResources.Resources;
using CommonUI.Views;

namespace CommonUI.ViewModels
{
    public partial class EmployeeTimesheetDetailViewModel : BaseViewModel
    {
        /// <summary>
        /// Only creates the commands; the lambdas run later, when the user invokes them. The outer
        /// try/catch therefore covers only construction, which is why each command that can fail
        /// has its own try/catch.
        /// </summary>
        void CommandAction()
        {
            try
            {
                // Sends the "Hamburger" message; what happens next depends entirely on whichever
                // subscriber handles it.
                OnTapCommand = new Command(() =>
                {
                        // Action Button
                        MessagingCenter.Send(this, "Hamburger");
                });
                //Button Command
                EditAction = new Command(() => EditClicked());
                SaveAction = new Command(() =>
                {
                    // Taps are ignored while a save is already running or the page is going away,
                    // so rapid double taps cannot save twice.
                    if (bProcessingSave || bPageDisappearing)
                        return;

                    // Set before validation. Each rejecting path below (validation message,
                    // DateSaveError, exception) clears it again, otherwise every later tap would
                    // be ignored. Paths that reach SaveClicked leave it set here.
                    bProcessingSave = true;
                    try
                    {
                        bool lRequireReasonOnTimesheet = false;
                        bool lRequireNotesOnTimesheet = false;

                        // Requirements come from the employee access record for employees and the
                        // user access record for managers. For any other profile type both stay
                        // false, so neither check applies.
                        if (App.Context.CurrentProfileType == ProfileType.Employee)
                        {
                            lRequireReasonOnTimesheet = App.Context.Access.Employee.lRequireReasonOnTimesheet;
                            lRequireNotesOnTimesheet = App.Context.Access.Employee.lRequireNotesOnTimesheet;
                        }
                        else if (App.Context.CurrentProfileType == ProfileType.Manager)
                        {
                            lRequireReasonOnTimesheet = App.Context.Access.User.lRequireReasonOnTimesheet;
                            lRequireNotesOnTimesheet = App.Context.Access.User.lRequireNotesOnTimesheet;
                        }

                        // Messages accumulate so both missing fields appear in one dialog. If both
                        // are missing, the result is the reason message, a blank line, then the
                        // note message.
                        string strErrorMsg = "";

                        // Checked only when the reason field is shown; a hidden field can never
                        // block the save.
                        if (DisplayReasonCode && lRequireReasonOnTimesheet && _selectedReasonCode == null)
                            strErrorMsg = AppResources.ReasonCodeRequiredMsg;

                        if (DisplayNotes && lRequireNotesOnTimesheet)
                        {
                            // Notes made only of spaces or line breaks count as missing.
                            if (string.IsNullOrWhiteSpace(_notes))
                            {
                                if (!string.IsNullOrEmpty(strErrorMsg))
                                    strErrorMsg += "\n\n";

                                strErrorMsg += AppResources.NoteRequiredMsg;
                            }
                        }

                        if (!string.IsNullOrEmpty(strErrorMsg))
                        {
                            MessagingCenter.Send<EmployeeTimesheetDetailViewModel, string>(this, "CustomErrorMsg", strErrorMsg);
                            bProcessingSave = false;
                            return;
                        }

                        // Rejects a new record with no date. It also rejects a record with neither
                        // In nor Out time, no calculation override, and a pay code whose
                        // nCalculate is 1. If _selectedPaycode is null when the date test passes,
                        // the dereference throws and the catch block below handles it.
                        if ((!this.PunchDateNullable.HasValue && this.IsNew) || (!this._in.HasValue && !this._out.HasValue && !this._isCalcOverride && this._selectedPaycode.nCalculate == 1))
                        {
                            MessagingCenter.Send(this, "DateSaveError");
                            bProcessingSave = false;
                        }
                        else if (!this.IsNew)
                        {
                            // For an existing record whose pay code has nCalculate 2 and does not
                            // use In/Out as reference times, both times are cleared before saving,
                            // so stale clock times are not stored with it.
                            if (this._selectedPaycode.nCalculate == 2)
                            {
                                if (!this._selectedPaycode.lInOutReferenceTimes)
                                {
                                    this.In = new TimeSpan?();
                                    this.Out = new TimeSpan?();
                                }
                            }
                            this.SaveClicked();
                        }
                        else
                        {
                            // New records keep the picked date in the nullable property; it is
                            // copied into PunchDate so SaveClicked sees a concrete date.
                            if (this.PunchDateNullable.HasValue)
                            {
                                this.PunchDate = PunchDateNullable.Value;
                                this.SaveClicked();
                            }
                            else
                            {
                                MessagingCenter.Send(this, "DateSaveError");
                                bProcessingSave = false;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Shows a generic error, reports the exception, and clears the guard so
                        // the user can try the save again.
                        DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                        PostError(ex);

                        bProcessingSave = false;
                    }
                });
                CancelAction = new Command(() => CancelClicked());

                // IsBusy wraps only the fetch. The catch block also clears it, because an
                // exception thrown by the await skips the reset below.
                AddExpenseAction = new Command(async () =>
                {
                    try
                    {
                        IsBusy = true;
                        var expenseSheets = await GetExpenseSheetsFromTimeRecord(_timesheetDetailObj);
                        IsBusy = false;
                        
                        ObservableCollection<ExpenseSheet> eSheets = expenseSheets;

                        if (eSheets != null)
                        {

                            // With at least one sheet, the expense list opens for the employee
                            // stored on the first sheet, using the selected pay period ID cast to
                            // PayPeriod. An empty or null result opens a blank expense editor for
                            // this view model's employee instead.
                            if (eSheets.Count > 0)
                            {
                                await _navigation.PushAsync(new ExpenseView(eSheets[0].iEmployeeSeq, eSheets[0].cEmployeeID, eSheets[0].cEmployeeFirstName, eSheets[0].cEmployeeLastName, (PayPeriod)SelectedPayPeriod.ID, _timesheetDetailObj)
                                { Title = MenuTitle });
                            }
                            else
                            {
                                await _navigation.PushAsync(new ExpenseDetailsEditView(this._IEMPSEQ, this._CEMPID, _timesheetDetailObj)
                                { Title = MenuTitle });
                            }
                        }
                        else
                        {
                            await _navigation.PushAsync(new ExpenseDetailsEditView(this._IEMPSEQ, this._CEMPID, _timesheetDetailObj)
                            { Title = MenuTitle });
                        }

                    }
                    catch (Exception ex)
                    {
                        IsBusy = false;
                        DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                        PostError(ex);
                    }
                });

                // Delegates to RefreshData; nothing here catches its exceptions.
                RefreshAction = new Command(async () =>
                {
                    await RefreshData();
                });

                // Group focus commands 1 to 20 share one pattern: a slot number is focused only if
                // Tools.GroupExisted finds that slot in the selected group values, so taps on
                // absent groups do nothing.
                GroupFocus1Action = new Command(() =>
                {
                    if (Tools.GroupExisted(_selectedGroupValueList, 1))
                        GroupFocus(1);
                });
                GroupFocus2Action = new Command(() =>
                {
                    if (Tools.GroupExisted(_selectedGroupValueList, 2))
                        GroupFocus(2);
                });
                GroupFocus3Action = new Command(() =>
                {
                    if (Tools.GroupExisted(_selectedGroupValueList, 3))
                        GroupFocus(3);
                });
                GroupFocus4Action = new Command(() =>
                {
                    if (Tools.GroupExisted(_selectedGroupValueList, 4))
                        GroupFocus(4);
                });
                GroupFocus5Action = new Command(() =>
                {
                    if (Tools.GroupExisted(_selectedGroupValueList, 5))
                        GroupFocus(5);
                });
                GroupFocus6Action = new Command(() =>
                {
                    if (Tools.GroupExisted(_selectedGroupValueList, 6))
                        GroupFocus(6);
                });
                GroupFocus7Action = new Command(() =>
                {
                    if (Tools.GroupExisted(_selectedGroupValueList, 7))
                        GroupFocus(7);
                });
                GroupFocus8Action = new Command(() =>
                {
                    if (Tools.GroupExisted(_selectedGroupValueList, 8))
                        GroupFocus(8);
                });
                GroupFocus9Action = new Command(() =>
                {
                    if (Tools.GroupExisted(_selectedGroupValueList, 9))
                        GroupFocus(9);
                });
                GroupFocus10Action = new Command(() =>
                {
                    if (Tools.GroupExisted(_selectedGroupValueList, 10))
                        GroupFocus(10);
                });
                GroupFocus11Action = new Command(() =>
                {
                    if (Tools.GroupExisted(_selectedGroupValueList, 11))
                        GroupFocus(11);
                });
                GroupFocus12Action = new Command(() =>
                {
                    if (Tools.GroupExisted(_selectedGroupValueList, 12))
                        GroupFocus(12);
                });
                GroupFocus13Action = new Command(() =>
                {
                    if (Tools.GroupExisted(_selectedGroupValueList, 13))
                        GroupFocus(13);
                });
                GroupFocus14Action = new Command(() =>
                {
                    if (Tools.GroupExisted(_selectedGroupValueList, 14))
                        GroupFocus(14);
                });
                GroupFocus15Action = new Command(() =>
                {
                    if (Tools.GroupExisted(_selectedGroupValueList, 15))
                        GroupFocus(15);
                });
                GroupFocus16Action = new Command(() =>
                {
                    if (Tools.GroupExisted(_selectedGroupValueList, 16))
                        GroupFocus(16);
                });
                GroupFocus17Action = new Command(() =>
                {
                    if (Tools.GroupExisted(_selectedGroupValueList, 17))
                        GroupFocus(17);
                });
                GroupFocus18Action = new Command(() =>
                {
                    if (Tools.GroupExisted(_selectedGroupValueList, 18))
                        GroupFocus(18);
                });
                GroupFocus19Action = new Command(() =>
                {
                    if (Tools.GroupExisted(_selectedGroupValueList, 19))
                        GroupFocus(19);
                });
                GroupFocus20Action = new Command(() =>
                {
                    if (Tools.GroupExisted(_selectedGroupValueList, 20))
                        GroupFocus(20);
                });

                // Ignored while busy. The adjustment page opens only for a record with a positive
                // iTimeSeq that is not PendingCalc. PushAsync is not awaited, so IsBusy goes back
                // to false as soon as the push starts, not when navigation completes.
                CompAdjustmentAction = new Command(() =>
                {
                    if (IsBusy == false)
                    {
                        if (_timesheetDetailObj.iTimeSeq > 0 && !_timesheetDetailObj.PendingCalc)
                        {
                            IsBusy = true;
                            _navigation.PushAsync(new CompAdjustmentView(this._IEMPSEQ, _timesheetDetailObj));
                            IsBusy = false;
                        }
                    }
                });

            }
            catch (Exception ex)
            {
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Packs the access token and the record's employee sequence into a SpreadsheetPayload,
        /// with the remaining numeric fields fixed at 0. The timesheet record itself is passed
        /// along as well.
        /// </summary>
        private async Task<ObservableCollection<ExpenseSheet>> GetExpenseSheetsFromTimeRecord (TimesheetDetail timesheetDetail)
        {
            SpreadsheetPayload payLoad = new SpreadsheetPayload()
            {
                cAccessToken = App.Context.AccessToken,
                iDataSetNumber = 0,
                iItemSeq = timesheetDetail.iEmployeeSeq,
                iSeqParam = 0
            };

            return await ExpenseSheet.GetExpenseSheetsFromEmployee(payLoad, timesheetDetail);
        }

        /// <summary>
        /// Passes the record straight to ExpenseSheet without changing it.
        /// </summary>
        private async Task<ExpenseSheet> GetExpenseSheetFromTimeRecord(TimesheetDetail timesheetDetail)
        {
            return await ExpenseSheet.GetExpenseSheetFromTimeRecord(timesheetDetail);
        }

        /// <summary>
        /// Three cases mark the pay code unauthorized and switch to partial edit without delete: no
        /// pay code access at all, or a code missing from _paycodeList. If the code is in the list,
        /// unauthorized depends only on the group flags, and AllowPartialEdit and AllowDelete are
        /// left as they were. Exceptions are shown and reported rather than thrown.
        /// </summary>
        private void CheckPayCodeAccess(int nPayCode)
        {
            try
            {
                int? EmpUserSeq = 0;
                if (App.Context.CurrentProfileType == ProfileType.Employee)
                    EmpUserSeq = App.Context.Profile.Employee.iSeq;
                else if (App.Context.CurrentProfileType == ProfileType.Manager)
                    EmpUserSeq = App.Context.Profile.User.iSeq;

                if (!HasNoPayCodeAccess)
                {
                    // For a new record the argument is ignored. The record takes the first listed
                    // pay code, so the lookup below always finds a match. If _paycodeList is
                    // empty, indexing it throws, and the catch block handles the exception.
                    if (IsNew && _timesheetDetailObj != null)
                    {
                        _timesheetDetailObj.nPayCode = _paycodeList[0].nPayCode;
                        nPayCode = _timesheetDetailObj.nPayCode;
                    }

                    List<PayCode> _filteredPaycodeList = _paycodeList.Where(x => x.nPayCode == nPayCode).ToList();

                    if (_filteredPaycodeList != null)
                    {
                        // Example: with nPayCode 7 and no list entry whose nPayCode is 7, the
                        // filtered list is empty, so the record falls back to partial edit with
                        // delete disabled.
                        if (_filteredPaycodeList.Count < 1)
                        {
                            AllowPartialEdit = true;
                            AllowDelete = false;
                            UnauthorizedPaycode = true;
                        }
                        else
                        {
                            // One unauthorized group item among the twenty is enough to mark the
                            // pay code unauthorized, even though the code itself is in the list.
                            if (UnauthorizedGroupItem1 == true || UnauthorizedGroupItem2 == true
                                || UnauthorizedGroupItem3 == true || UnauthorizedGroupItem4 == true
                                || UnauthorizedGroupItem5 == true || UnauthorizedGroupItem6 == true
                                || UnauthorizedGroupItem7 == true || UnauthorizedGroupItem8 == true
                                || UnauthorizedGroupItem9 == true || UnauthorizedGroupItem10 == true
                                || UnauthorizedGroupItem11 == true || UnauthorizedGroupItem12 == true
                                || UnauthorizedGroupItem13 == true || UnauthorizedGroupItem14 == true
                                || UnauthorizedGroupItem15 == true || UnauthorizedGroupItem16 == true
                                || UnauthorizedGroupItem17 == true || UnauthorizedGroupItem18 == true
                                || UnauthorizedGroupItem19 == true || UnauthorizedGroupItem20 == true)
                            {
                                UnauthorizedPaycode = true;
                            }
                            else
                            {
                                UnauthorizedPaycode = false;
                            }
                        }
                    }
                    else
                    {
                        AllowPartialEdit = true;
                        AllowDelete = false;
                        UnauthorizedPaycode = true;
                    }
                }
                else
                {
                    AllowPartialEdit = true;
                    AllowDelete = false;
                    UnauthorizedPaycode = true;
                }
            }
            catch(Exception ex)
            {
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// MenuTitle is the title given to the expense pages that the add expense command pushes.
        /// </summary>
        public void LoadTitle(String Title) => MenuTitle = Title; 
    }
}
