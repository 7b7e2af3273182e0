/*
 * Turns a "ClockIn" or "ClockOut" command parameter into one enabled punch function key and opens
 * its page. The command keeps the employee's function keys with the four punch codes. When offline
 * it drops keys whose template is not Punch. It loads schedules from yesterday to tomorrow only
 * when some key is schedule-based, and enables those keys through
 * GetEmployeeScheduleAndVerifyPaycode. IsBusy blocks a second run while the first awaits, and
 * InPunchTime and OutPunchTime are notifying properties the command never reads.
 */
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.FunctionKeyModel;
using FenteRio.Data.Models.ScheduleModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using MenuItem = FenteRio.Data.Models.MainMenuModel.MenuItem;

namespace CommonUI.ViewModels
{
    /// <summary>
    /// Defines the <see cref="PunchPanelViewModel" />.
    /// </summary>
    public class PunchPanelViewModel : BaseViewModel
    {
        /// <summary>
        /// Defines the _inPunchTime.
        /// </summary>
        DateTime? _inPunchTime;

        /// <summary>
        /// Defines the _outPunchTime.
        /// </summary>
        DateTime? _outPunchTime;

        /// <summary>
        /// Initializes a new instance of the <see cref="PunchPanelViewModel" /> class.
        /// </summary>
        /// <param name="navigation">The navigation<see cref="INavigation"/>.</param>
        public PunchPanelViewModel(INavigation navigation)
        {
            _navigation = navigation;
            DataContext = App.Context;

            ClockInOutCommand = new Command<object>(async (obj) =>
            {
                string trimmedParam = obj.ToString().Trim();

                // A tap while a previous run is still awaiting finds IsBusy true and does nothing.
                if (!IsBusy)
                {
                    IsBusy = true;

                    // With no employee key list, nothing is chosen and only IsBusy is toggled.
                    if (this.DataContext.FunctionKeyList.Employee != null)
                    {
                        // Ordering by cOrder means each FirstOrDefault below picks the matching
                        // key with the lowest cOrder.
                        var wFunctionKeys = this.DataContext.FunctionKeyList.Employee.Where(a => a.nCode == (int)EmployeeFuncKeyCode.BreakOut || a.nCode == (int)EmployeeFuncKeyCode.ClockIn || a.nCode == (int)EmployeeFuncKeyCode.ClockOut || a.nCode == (int)EmployeeFuncKeyCode.BreakIn).OrderBy(a => a.cOrder);
                        List<MenuItem> menuData = wFunctionKeys.Select(a => new MenuItem { FunctionKeyObject = a, PageLabel = a.cDescription }).ToList();
                        if (!Tools.IsOnline())
                        {
                            menuData = menuData.Where(x => x.FunctionKeyObject.nTemplateType == FunctionKeyTemplateType.Punch).ToList();
                        }

                        List<Schedule> lstScheduleOfEmp = new List<Schedule>();
                        // A non-normal error code leaves the list empty, so every schedule-based
                        // key ends up disabled.
                        if (menuData.Exists(x => x.FunctionKeyObject.IsBaseOnPayCodeSchedule))
                        {
                            var listScheduleAssign = await this.DataContext.GetSchedulesByEmployee<Schedule>(DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1), this.DataContext.Profile.Employee.iSeq, true, true, true);

                            if (listScheduleAssign._errorCode == ErrorCodes.Nova_Normal)
                            {
                                lstScheduleOfEmp = listScheduleAssign.DataList.ToList();
                            }
                        }

                        // Get the current network time 
                        DateTime? currentDateTime = DateTime.Now;
                        //enforce online
                        if (DataContext.Access?.Employee?.lOverrideAccessTime == true)
                        {
                            // GetNetworkTime returns a nullable value, and a null time makes every
                            // schedule-based key disabled.
                            currentDateTime = await DataContext.GetNetworkTime();
                        }
                        foreach (var menu in menuData)
                        {
                            if (menu.FunctionKeyObject.IsBaseOnPayCodeSchedule)
                            {
                                // Keys not tied to a pay-code schedule are always enabled, while
                                // schedule-based ones need a matching schedule.
                                menu.IsEnabled = GetEmployeeScheduleAndVerifyPaycode(menu.FunctionKeyObject.nPayCode, lstScheduleOfEmp, currentDateTime);
                            }
                            else
                            {
                                menu.IsEnabled = true;
                            }
                        }

                        FenteRio.Data.Models.Base.FunctionKeyModel.FunctionKey functionKey = null;
                        // ClockIn prefers an enabled ClockIn key and falls back to an enabled
                        // BreakOut key. BreakIn keys pass the filter, but neither branch selects
                        // them. Any other parameter text leaves functionKey null, so no page
                        // opens.
                        if (trimmedParam == "ClockIn")
                        {
                            var workfunction52 = menuData.Where(x => x.IsEnabled && x.FunctionKeyObject.nCode == (int)EmployeeFuncKeyCode.ClockIn).FirstOrDefault();
                            if (workfunction52 != null)
                            {
                                functionKey = workfunction52.FunctionKeyObject;
                            }
                            else
                            {
                                var workfunction51 = menuData.Where(x => x.IsEnabled && x.FunctionKeyObject.nCode == (int)EmployeeFuncKeyCode.BreakOut).FirstOrDefault();
                                if (workfunction51 != null)
                                {
                                    functionKey = workfunction51.FunctionKeyObject;
                                }
                            }
                        }
                        else if (trimmedParam == "ClockOut")
                        {
                            // ClockOut uses the same order, an enabled ClockOut key first and then
                            // an enabled BreakOut key.
                            var workfunction53 = menuData.Where(x => x.IsEnabled && x.FunctionKeyObject.nCode == (int)EmployeeFuncKeyCode.ClockOut).FirstOrDefault();
                            if (workfunction53 != null)
                            {
                                functionKey = workfunction53.FunctionKeyObject;
                            }
                            else
                            {
                                var workfunction51 = menuData.Where(x => x.IsEnabled && x.FunctionKeyObject.nCode == (int)EmployeeFuncKeyCode.BreakOut).FirstOrDefault();
                                if (workfunction51 != null)
                                {
                                    functionKey = workfunction51.FunctionKeyObject;
                                }
                            }
                        }
                        // Only the properties listed in the initializer are carried into the new
                        // FunctionKey, and any other property keeps its default.
                        if (functionKey != null)
                        {
                            //need to clone to pass it around and deposit job, just the instance of the page, not the resouce.
                            FunctionKey clockAction = new FunctionKey()
                            {
                                cDescription = functionKey.cDescription,
                                cGroupNumbers = functionKey.cGroupNumbers,
                                cOrder = functionKey.cOrder,
                                iAccessSeq = functionKey.iAccessSeq,
                                iFunctionKeySeq = functionKey.iFunctionKeySeq,
                                iFunctionKeyTemplateID = functionKey.iFunctionKeyTemplateID,
                                nCode = functionKey.nCode,
                                nTemplateType = functionKey.nTemplateType,
                                nEmployeeKeyType = functionKey.nEmployeeKeyType,
                                IsBaseOnPayCodeSchedule = functionKey.IsBaseOnPayCodeSchedule,
                                IsEnableNote = functionKey.IsEnableNote,
                                IsSubmitRule = functionKey.IsSubmitRule,
                                FunckeyLanguage = functionKey.FunckeyLanguage,
                                lReasonCode = functionKey.lReasonCode,
                                nPayCode = functionKey.nPayCode
                            };
                            // The command waits for navigation to finish before IsBusy is
                            // released.
                            await App.loginManager.NavigateToFenteRioPage(clockAction, "");
                        }
                        menuData = null;
                        lstScheduleOfEmp = null;
                    }
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// The GetEmployeeScheduleAndVerifyPaycode.
        /// </summary>
        /// <param name="payCode">The payCode<see cref="int"/>.</param>
        /// <param name="scheduleList">The scheduleList<see cref="List{Schedule}"/>.</param>
        /// <param name="CurrentDateTime">The CurrentDateTime<see cref="DateTime?"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        bool GetEmployeeScheduleAndVerifyPaycode(int payCode, List<Schedule> scheduleList, DateTime? CurrentDateTime)
        {
            // Returns true when a schedule with the given pay code, dated today or yesterday,
            // covers the current time. When the employee applies shift rounding, the start moves
            // earlier by the rounding-in minutes and the end moves later by the rounding-out
            // minutes.
            var itemEnabled = false;

            decimal shiftRounding = 0, shiftGraceIn = 0, shiftGraceOut = 0, shiftRoundingOut = 0;

            try
            {
                // A null time skips the scan, so the result is false.
                if (CurrentDateTime != null)
                {
                    // Without lApplyShiftRoundingPunch the rounding values stay 0 and the window
                    // is exactly start to end.
                    if (this.DataContext.Profile?.Employee?.lApplyShiftRoundingPunch == true)
                    {
                        shiftRounding = this.DataContext.Profile?.Employee?.nShiftRoundingIn ?? 0;
                        shiftGraceIn = this.DataContext.Profile?.Employee?.nShiftGraceIn ?? 0;
                        shiftGraceOut = this.DataContext.Profile?.Employee?.nShiftGraceOut ?? 0;
                        shiftRoundingOut = this.DataContext.Profile?.Employee?.nShiftRoundingOut ?? 0;
                    }

                    // Sorting by work date makes the earlier matching schedule the one that ends
                    // the loop.
                    var listSchedule = scheduleList.Where(x => x.nPayCode == payCode).OrderBy(x => x.dWorkDate).ToList();
                    foreach (var item in listSchedule)
                    {
                        // Check employee have schedule or not.
                        if (item.dWorkDate.Date == CurrentDateTime.Value.Date || item.dWorkDate.Date == CurrentDateTime.Value.Date.AddDays(-1))
                        {
                            // Example: a start of 08:00 with rounding-in 15 opens at 07:45, and an
                            // end of 17:00 with rounding-out 10 closes at 17:10. A punch at 07:50
                            // or 17:05 therefore enables the key, and 07:40 does not.
                            if (item.tStartTime.Value.AddMinutes((double)-shiftRounding) <= CurrentDateTime.Value) // Matched StartTime.
                            {
                                if (item.tEndTime.Value.AddMinutes((double)shiftRoundingOut) >= CurrentDateTime.Value)   // Matched EndTime.
                                {
                                    itemEnabled = true;
                                    // One match is enough, so the scan stops here.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is shown and posted, and the method returns false, so a failure leaves
                // the key disabled.
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }

            return itemEnabled;
        }

        /// <summary>
        /// Gets or sets the InPunchTime.
        /// </summary>
        public DateTime? InPunchTime
        {
            get { return _inPunchTime; }
            set
            {
                // Each setter stores the value and then raises its own change notification.
                _inPunchTime = value;
                OnPropertyChanged(nameof(InPunchTime));
            }
        }

        /// <summary>
        /// Gets or sets the OutPunchTime.
        /// </summary>
        public DateTime? OutPunchTime
        {
            get { return _outPunchTime; }
            set
            {
                _outPunchTime = value;
                OnPropertyChanged(nameof(OutPunchTime));
            }
        }

        /// <summary>
        /// Gets the ClockInOutCommand.
        /// </summary>
        public ICommand ClockInOutCommand { protected set; get; }
    }
}
