/*
 * Holds the bindable state of a timesheet detail screen: captions, show and edit flags, integer
 * Row* values and COMP hour strings. Each property setter stores its backing field and raises
 * OnPropertyChanged with the property's own name, so bound controls refresh. An idle timer closes
 * the screen: EnableTimer builds a Timer_PageDisplay from the clock profile's key-press timeout,
 * the timer calls OnTick, and OnTick calls OnPunchTimerTick, which calls CloseScreen4Clock.
 * GetEmployeeGroup and GetExpenseSheetToApprove query App.Context asynchronously. Errors go to
 * PostError, sometimes with DisplayError, and are not rethrown, so callers get default objects
 * back instead of exceptions.
 */
namespace CommonUI.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using System.Windows.Input;

    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    using PortableResources;
    using CommonUI;
    using FenteRio.Data.Enumerations;
    using FenteRio.Data.Models;
    using FenteRio.Data.Models.Base;
    using FenteRio.Data.Models.GroupModel;
    using FenteRio.Data.Models.TimesheetModel;
    using FenteRio.Data.Models.WebApiModel;
    using FenteRio.Data.Models.ExpenseModel;
    using FenteRio.Data;
    public partial class EmployeeTimesheetDetailViewModel : BaseViewModel
    {

        #region Variables + Constructor

        /// <summary>
        /// Method to get the group value of an employee group.
        /// </summary>
        /// <param name="grpNum">The group number to get the values for.</param>
        /// <returns>returns the matching Group Value.</returns>
        private async Task<GroupValue> GetEmployeeGroup(int grpNum, EmployeeGroup EmployeeGrpVal)
        {
            // Stays an empty GroupValue when the call reports an error, when something throws, or
            // when nothing matches, so callers always get an object rather than null and must
            // check its fields to tell a miss from a hit.
            var retVal = new GroupValue();

            try
            {
                // The second argument is true only for a profile that is not Kiosk and has a
                // network connection. Because of the && short-circuit, CheckNetworkConnection is
                // never called for Kiosk. The last argument is the logged-in employee's iSeq for
                // an Employee profile and 0 for any other profile type.
                var GropValue = await App.Context.GetCurrentGroupValues<GroupValue>(grpNum, App.Context.CurrentProfileType != ProfileType.Kiosk && CheckNetworkConnection(), 0, 0, true, false, App.Context.CurrentProfileType == ProfileType.Employee ? App.Context.Profile.Employee.iSeq : 0);

                // DataList is read only on success, so a failed call never reaches the filter
                // below.
                if (GropValue._errorCode == ErrorCodes.Success)
                {
                    // Matches on iGroupValueSeq alone, taken from the employee group passed in. If
                    // EmployeeGrpVal is null, the lambda throws while ToList runs, provided the
                    // list has at least one item. The catch then logs the exception and the empty
                    // value is returned.
                    var tempGrpVal = GropValue.DataList.Where((x) => x.iGroupValueSeq == EmployeeGrpVal.iGroupValueSeq).ToList();

                    // When several values share the same sequence, the first one in server order
                    // wins.
                    if (tempGrpVal.Count > 0)
                        retVal = tempGrpVal[0];
                }
                else
                {
                    // The error code is shown to the user, and retVal stays the empty default.
                    DisplayError(GropValue._errorCode);
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged here and not rethrown, so awaiting callers continue with
                // the empty value.
                PostError(e);
            }

            return retVal;
        }

        /// <summary>
        /// Units Good Label Property.
        /// </summary>
        public string QuantityGoodCaption
        {
            get => this._quantityGoodCaption;
            set
            {
                this._quantityGoodCaption = value;
                // The string passed must equal the property name exactly, or bindings to
                // QuantityGoodCaption will not refresh.
                this.OnPropertyChanged("QuantityGoodCaption");
            }
        }

        /// <summary>
        /// Units Scrap Label Property.
        /// </summary>
        public string QuantityScrapCaption
        {
            get => this._quantityScrapCaption;
            set
            {
                this._quantityScrapCaption = value;
                this.OnPropertyChanged("QuantityScrapCaption");
            }
        }





        /// <summary>
        /// This method starts the page display timer
        /// </summary>
        public void EnableTimer()
        {
            try
            {
                // A running timer goes through DisableTimer first, so at most one timer is left
                // calling OnTick. DisableTimer also sets the field to null before a new instance
                // is assigned.
                if (this.PageDisplayTimer != null)
                {
                    this.DisableTimer();
                    this.PageDisplayTimer = new Timer_PageDisplay();
                }
                else
                {
                    this.PageDisplayTimer = new Timer_PageDisplay();
                }

                // The timer is enabled before its interval and start delay are set, and Timing is
                // called last of all.
                this.PageDisplayTimer.TimerEnabled = true;
                // iKeyPressTimeout is treated as seconds. For example, a timeout of 30 becomes 30
                // × 1000 = 30000 ms. A timeout of 0 gives a zero interval and delay.
                this.PageDisplayTimer.IntervalInMilliSeconds = 1000 * (App.Context.ClockProfile.iKeyPressTimeout);
                // The start delay equals the interval, so the first tick comes one full timeout
                // after enabling, not at once.
                this.PageDisplayTimer.DelayStartInMilliSeconds = 1000 * (App.Context.ClockProfile.iKeyPressTimeout);
                // OnTick is registered with null state, and OnTick ignores its argument.
                this.PageDisplayTimer.Timing(this.OnTick, null);
            }
            catch (Exception e)
            {
                // Any exception raised while building or configuring the timer, for example from
                // reading App.Context.ClockProfile, is logged. It is not shown to the user.
                this.PostError(e);
            }
        }

        /// <summary>
        /// This method stops the page display timer
        /// </summary>
        public void DisableTimer()
        {
            try
            {
                if (this.PageDisplayTimer != null)
                {
                    // Steps run in this order: clear the enabled flag, stop timing, dispose, then
                    // drop the reference. StopTiming is called before Dispose.
                    this.PageDisplayTimer.TimerEnabled = false;
                    this.PageDisplayTimer.StopTiming();
                    this.PageDisplayTimer.Dispose();
                    if (this.PageDisplayTimer != null)
                    {
                        // Setting the field to null sends a later EnableTimer into its else
                        // branch. It also makes OnPunchTimerTick and CloseCurrentScreen skip their
                        // StopTiming calls.
                        this.PageDisplayTimer = null;
                    }
                }
            }
            catch (Exception e)
            {
                this.PostError(e);
            }
        }

        /// <summary>
        /// Closes the screen when the timer elapses.
        /// </summary>
        /// <returns>true or false.</returns>
        bool OnPunchTimerTick()
        {
            try
            {
                // The Task returned by CloseScreen4Clock is not awaited here, unlike in
                // CloseCurrentScreen. StopTiming below can therefore run while the close is still
                // in progress, and an exception thrown inside that Task does not reach this catch.
                this.CloseScreen4Clock();

                // The timer is stopped after the first close so it does not keep firing. The null
                // check covers a timer already cleared by DisableTimer.
                if (this.PageDisplayTimer != null)
                {
                    this.PageDisplayTimer.StopTiming();
                }
            }
            catch (Exception e)
            {
                this.PostError(e);
            }

            // The result is always false, and OnTick discards it.
            return false;
        }

        /// <summary>
        /// Timer callback that handles the timer tick.
        /// </summary>
        /// <param name="args">off timer tick. not used</param>
        private void OnTick(object args)
        {
            // args is not used
            try
            {
                // The OnPunchTimerTick call is wrapped a second time here, so any exception on the
                // timer callback is caught here rather than left unhandled.
                this.OnPunchTimerTick();
            }
            catch (Exception e)
            {
                // The user sees the generic unexpected-error message, and the exception is then
                // logged.
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                this.PostError(e);
            }
        }

        /// <summary>
        /// If the Navigation Stack has more than 2 pages,
        /// removes the page below the current one, then closes the screen.
        /// </summary>
        public async Task<bool> CloseCurrentScreen()
        {
            // Becomes true only when the page removal, the awaited close and the timer stop all
            // finish without an exception. Otherwise the method returns false.
            bool retVal = false;
            try
            {
                // With more than two pages, the page just below the current one is removed before
                // closing. For example, with a stack of three pages, Count - 2 = 1, so the page at
                // index 1 is removed and the current page ends up directly above the root. With
                // two pages or fewer, nothing is removed.
                if (this._navigation.NavigationStack.Count > 2)
                {
                    Page menuPage = this._navigation.NavigationStack[this._navigation.NavigationStack.Count - 2];
                    _navigation.RemovePage(menuPage);
                }
                // The close is awaited here, so the timer is stopped only after it completes.
                await this.CloseScreen4Clock();
                if (this.PageDisplayTimer != null)
                {
                    // The timer is only stopped, not disposed or set to null. DisableTimer does
                    // both.
                    this.PageDisplayTimer.StopTiming();
                }
                retVal = true;
            }
            catch (Exception e)
            {
                // Exceptions are logged and the method returns false. No message is shown to the
                // user.
                PostError(e);
            }

            return retVal;
        }
        #endregion

        #region Command Properties
        /// <summary>
        /// The On Tap Command Property
        /// </summary>
        public ICommand OnTapCommand { get; protected set; }



        /// <summary>
        /// Work Date Property.
        /// </summary>
        public DateTime WorkDate
        {
            get => this._WorkDate;
            set
            {
                this._WorkDate = value;
                // Sends the "INITLOADINGTIMESHEET" message with the new date as a nullable
                // DateTime on every set, even when the value is unchanged. The message goes out
                // before the WorkDate change notification.
                MessagingCenter.Send<EmployeeTimesheetDetailViewModel, DateTime?>(this, "INITLOADINGTIMESHEET", this.WorkDate);
                this.OnPropertyChanged("WorkDate");
            }
        }


        /// <summary>
        /// Enabled Property for the allowing editing controls.
        /// </summary>
        public bool EnableEditing
        {
            get => this._EnabledEditing;
            set
            {
                this._EnabledEditing = value;
                this.OnPropertyChanged("EnableEditing");
            }
        }


        /// <summary>
        /// Show save button property
        /// </summary>
        public bool ShowSaveButton
        {
            get => this._ShowSaveButton;
            set
            {
                // When IsNew and AllowPartialEdit are both true, the button is forced hidden
                // whatever value is assigned. For example, setting true stores false. The
                // notification is still raised. The flags are checked only at set time, so a later
                // change to IsNew does not re-evaluate the stored value.
                if (this.IsNew && AllowPartialEdit)
                {
                    this._ShowSaveButton = false;
                }
                else
                {
                    this._ShowSaveButton = value;
                }
                this.OnPropertyChanged("ShowSaveButton");
            }
        }


        /// <summary>
        /// Note editable property
        /// </summary>
        public bool NoteEditable
        {
            get => this._noteEditable;
            set
            {
                // Uses the same rule as ShowSaveButton: a new record with partial editing allowed
                // always stores false, so the note can't be edited.
                if (this.IsNew && AllowPartialEdit)
                {
                    this._noteEditable = false;
                }
                else
                {
                    this._noteEditable = value;
                }

                this.OnPropertyChanged("NoteEditable");
            }
        }

        /// <summary>
        /// Show cancel button Property
        /// </summary>
        public bool ShowCancelButton
        {
            get => this._ShowCancelButton;
            set
            {
                this._ShowCancelButton = value;
                this.OnPropertyChanged("ShowCancelButton");
            }
        }

        /// <summary>
        /// Show Delete button Property
        /// </summary>
        public bool ShowDeleteButton
        {
            get => this._ShowDeleteButton;
            set
            {
                this._ShowDeleteButton = value;
                this.OnPropertyChanged("ShowDeleteButton");
            }
        }

        /// <summary>
        /// Shows the save button only on the second and later calls. The first call just sets
        /// IsSBShown.
        /// </summary>
        private void DispalySaveButton()
        {
            try
            {
                // Example: IsSBShown false, so the first call sets it true and changes nothing
                // else. The next call sets ShowSaveButton true, which can still be forced to false
                // by the IsNew and AllowPartialEdit rule.
                if (!IsSBShown)
                {
                    IsSBShown = true;
                }
                else
                {
                    // Goes through the ShowSaveButton setter, not the backing field, so its
                    // new-record rule and change notification both apply.
                    ShowSaveButton = true;
                }
            }
            catch (Exception e)
            {
                PostError(e);
            }
        }

        /// <summary>
        /// OT1 Caption Property
        /// </summary>
        public string OT1Caption
        {
            get => this._OT1Caption;
            set
            {
                // None of the OT caption setters check the value, so null or empty captions are
                // stored and shown as given.
                this._OT1Caption = value;
                this.OnPropertyChanged("OT1Caption");
            }
        }

        /// <summary>
        /// OT2 Caption Property
        /// </summary>
        public string OT2Caption
        {
            get => this._OT2Caption;
            set
            {
                this._OT2Caption = value;
                this.OnPropertyChanged("OT2Caption");
            }
        }


        /// <summary>
        /// OT3 Caption Proeprty
        /// </summary>
        public string OT3Caption
        {
            get => this._OT3Caption;
            set
            {
                this._OT3Caption = value;
                this.OnPropertyChanged("OT3Caption");
            }
        }

        /// <summary>
        /// OT4 Caption Property
        /// </summary>
        public string OT4Caption
        {
            get => this._OT4Caption;
            set
            {
                this._OT4Caption = value;
                this.OnPropertyChanged("OT4Caption");
            }
        }

        /// <summary>
        /// OT5 Caption Property
        /// </summary>
        public string OT5Caption
        {
            get => this._OT5Caption;
            set
            {
                this._OT5Caption = value;
                this.OnPropertyChanged("OT5Caption");
            }
        }




        /// <summary>
        /// Row for WorkDate
        /// </summary>
        public int RowDWorkDate
        {
            get => this._RowDWorkDate;
            set
            {
                // Every Row* property below stores the integer as given, with no range check, and
                // raises a change notification named after the property. Any value, including
                // negative numbers or duplicates across properties, is accepted.
                this._RowDWorkDate = value;
                this.OnPropertyChanged("RowDWorkDate");
            }
        }

        /// <summary>
        /// Row for Paycode
        /// </summary>
        public int RowPaycode
        {
            get => this._RowPaycode;
            set
            {
                this._RowPaycode = value;
                this.OnPropertyChanged("RowPaycode");
            }
        }

        /// <summary>
        /// Row for Amount
        /// </summary>
        public int RowAmount
        {
            get => this._RowAmount;
            set
            {
                this._RowAmount = value;
                this.OnPropertyChanged("RowAmount");
            }
        }


        /// <summary>
        /// Row for Time In
        /// </summary>
        public int RowTimeIn
        {
            get => this._RowTimeIn;
            set
            {
                this._RowTimeIn = value;
                this.OnPropertyChanged("RowTimeIn");
            }
        }

        /// <summary>
        /// Row for Time Out
        /// </summary>
        public int RowTimeOut
        {
            get => this._RowTimeOut;
            set
            {
                this._RowTimeOut = value;
                this.OnPropertyChanged("RowTimeOut");
            }
        }

        /// <summary>
        /// Row for Calc Override
        /// </summary>
        public int RowCalculateOverride
        {
            get => this._RowCalculateOverride;
            set
            {
                this._RowCalculateOverride = value;
                this.OnPropertyChanged("RowCalculateOverride");
            }
        }

        /// <summary>
        /// Row For Reg Hours
        /// </summary>
        public int RowRegHour
        {
            get => this._RowRegHour;
            set
            {
                this._RowRegHour = value;
                this.OnPropertyChanged("RowRegHour");
            }
        }

        /// <summary>
        /// Row for OT1
        /// </summary>
        public int RowOT1
        {
            get => this._RowOT1;
            set
            {
                this._RowOT1 = value;
                this.OnPropertyChanged("RowOT1");
            }
        }

        /// <summary>
        /// Row for OT2
        /// </summary>
        public int RowOT2
        {
            get => this._RowOT2;
            set
            {
                this._RowOT2 = value;
                this.OnPropertyChanged("RowOT2");
            }
        }

        /// <summary>
        /// Row for OT3
        /// </summary>
        public int RowOT3
        {
            get => this._RowOT3;
            set
            {
                this._RowOT3 = value;
                this.OnPropertyChanged("RowOT3");
            }
        }

        /// <summary>
        /// Row for OT4
        /// </summary>
        public int RowOT4
        {
            get => this._RowOT4;
            set
            {
                this._RowOT4 = value;
                this.OnPropertyChanged("RowOT4");
            }
        }

        /// <summary>
        /// Row for OT5
        /// </summary>
        public int RowOT5
        {
            get => this._RowOT5;
            set
            {
                this._RowOT5 = value;
                this.OnPropertyChanged("RowOT5");
            }
        }

        /// <summary>
        /// Row for UNAU OT
        /// </summary>
        public int RowUNAUOT
        {
            get => this._RowUNAUOT;
            set
            {
                this._RowUNAUOT = value;
                this.OnPropertyChanged("RowUNAUOT");
            }
        }

        /// <summary>
        /// row for status.
        /// </summary>
        public int RowStatus
        {
            get => this._RowStatus;
            set
            {
                this._RowStatus = value;
                this.OnPropertyChanged("RowStatus");
            }
        }

        /// <summary>
        /// Row for Quantity Good
        /// </summary>
        public int RowQuantityGood
        {
            get => this._RowQuantityGood;
            set
            {
                this._RowQuantityGood = value;
                this.OnPropertyChanged("RowQuantityGood");
            }
        }

        /// <summary>
        /// Row For Quantity Scrap
        /// </summary>
        public int RowQuantityScrap
        {
            get => this._RowQuantityScrap;
            set
            {
                this._RowQuantityScrap = value;
                this.OnPropertyChanged("RowQuantityScrap");
            }
        }

        /// <summary>
        /// row for Reason Code
        /// </summary>
        public int RowReasonCode
        {
            get => this._RowReasonCode;
            set
            {
                this._RowReasonCode = value;
                this.OnPropertyChanged("RowReasonCode");
            }
        }

        /// <summary>
        /// Row for Notes
        /// </summary>
        public int RowNotes
        {
            get => this._RowNotes;
            set
            {
                this._RowNotes = value;
                this.OnPropertyChanged("RowNotes");
            }
        }

        /// <summary>
        /// Row for Group1
        /// </summary>
        public int RowGroup1
        {
            get => this._RowGroup1;
            set
            {
                // RowGroup1 through RowGroup20 follow one pattern, one property per group number.
                // A new group needs its own backing field, property and notification name.
                this._RowGroup1 = value;
                this.OnPropertyChanged("RowGroup1");
            }
        }

        /// <summary>
        /// Row for Group2
        /// </summary>
        public int RowGroup2
        {
            get => this._RowGroup2;
            set
            {
                this._RowGroup2 = value;
                this.OnPropertyChanged("RowGroup2");
            }
        }


        /// <summary>
        /// Row for Group3
        /// </summary>
        public int RowGroup3
        {
            get => this._RowGroup3;
            set
            {
                this._RowGroup3 = value;
                this.OnPropertyChanged("RowGroup3");
            }
        }

        /// <summary>
        /// Row for Group4
        /// </summary>
        public int RowGroup4
        {
            get => this._RowGroup4;
            set
            {
                this._RowGroup4 = value;
                this.OnPropertyChanged("RowGroup4");
            }
        }

        /// <summary>
        /// Row for Group5
        /// </summary>
        public int RowGroup5
        {
            get => this._RowGroup5;
            set
            {
                this._RowGroup5 = value;
                this.OnPropertyChanged("RowGroup5");
            }
        }

        /// <summary>
        /// Row for Group6
        /// </summary>
        public int RowGroup6
        {
            get => this._RowGroup6;
            set
            {
                this._RowGroup6 = value;
                this.OnPropertyChanged("RowGroup6");
            }
        }

        /// <summary>
        /// Row for Group7
        /// </summary>
        public int RowGroup7
        {
            get => this._RowGroup7;
            set
            {
                this._RowGroup7 = value;
                this.OnPropertyChanged("RowGroup7");
            }
        }

        /// <summary>
        /// Row for Group8
        /// </summary>
        public int RowGroup8
        {
            get => this._RowGroup8;
            set
            {
                this._RowGroup8 = value;
                this.OnPropertyChanged("RowGroup8");
            }
        }

        /// <summary>
        /// Row for Group9
        /// </summary>
        public int RowGroup9
        {
            get => this._RowGroup9;
            set
            {
                this._RowGroup9 = value;
                this.OnPropertyChanged("RowGroup9");
            }
        }

        /// <summary>
        /// Row for Group10
        /// </summary>
        public int RowGroup10
        {
            get => this._RowGroup10;
            set
            {
                this._RowGroup10 = value;
                this.OnPropertyChanged("RowGroup10");
            }
        }

        /// <summary>
        /// Row for Group11
        /// </summary>
        public int RowGroup11
        {
            get => this._RowGroup11;
            set
            {
                this._RowGroup11 = value;
                this.OnPropertyChanged("RowGroup11");
            }
        }

        /// <summary>
        /// Row for Group12
        /// </summary>
        public int RowGroup12
        {
            get => this._RowGroup12;
            set
            {
                this._RowGroup12 = value;
                this.OnPropertyChanged("RowGroup12");
            }
        }

        /// <summary>
        /// Row for Group13
        /// </summary>
        public int RowGroup13
        {
            get => this._RowGroup13;
            set
            {
                this._RowGroup13 = value;
                this.OnPropertyChanged("RowGroup13");
            }
        }

        /// <summary>
        /// Row for Group14
        /// </summary>
        public int RowGroup14
        {
            get => this._RowGroup14;
            set
            {
                this._RowGroup14 = value;
                this.OnPropertyChanged("RowGroup14");
            }
        }

        /// <summary>
        /// Row for Group15
        /// </summary>
        public int RowGroup15
        {
            get => this._RowGroup15;
            set
            {
                this._RowGroup15 = value;
                this.OnPropertyChanged("RowGroup15");
            }
        }

        /// <summary>
        /// Row for Group16
        /// </summary>
        public int RowGroup16
        {
            get => this._RowGroup16;
            set
            {
                this._RowGroup16 = value;
                this.OnPropertyChanged("RowGroup16");
            }
        }

        /// <summary>
        /// Row for Group17
        /// </summary>
        public int RowGroup17
        {
            get => this._RowGroup17;
            set
            {
                this._RowGroup17 = value;
                this.OnPropertyChanged("RowGroup17");
            }
        }

        /// <summary>
        /// Row for Group18
        /// </summary>
        public int RowGroup18
        {
            get => this._RowGroup18;
            set
            {
                this._RowGroup18 = value;
                this.OnPropertyChanged("RowGroup18");
            }
        }

        /// <summary>
        /// Row for Group19
        /// </summary>
        public int RowGroup19
        {
            get => this._RowGroup19;
            set
            {
                this._RowGroup19 = value;
                this.OnPropertyChanged("RowGroup19");
            }
        }

        /// <summary>
        /// Row for Group20
        /// </summary>
        public int RowGroup20
        {
            get => this._RowGroup20;
            set
            {
                this._RowGroup20 = value;
                this.OnPropertyChanged("RowGroup20");
            }
        }

        /// <summary>
        /// Row for Map
        /// </summary>
        public int RowMap
        {
            get => this._RowMap;
            set
            {
                this._RowMap = value;
                this.OnPropertyChanged("RowMap");
            }
        }

        /// <summary>
        /// Row for Total Hour.
        /// </summary>
        public int RowCOMPTotalHour
        {
            get => this._RowCOMPTotalHour;
            set
            {
                // The COMP Row* properties follow the same store-and-notify pattern as the other
                // Row* properties. Each value lives in its own backing field.
                this._RowCOMPTotalHour = value;
                this.OnPropertyChanged("RowCOMPTotalHour");
            }
        }

        /// <summary>
        /// Row for COMP OT1
        /// </summary>
        public int RowCOMPOT1
        {
            get => this._RowCOMPOT1;
            set
            {
                this._RowCOMPOT1 = value;
                this.OnPropertyChanged("RowCOMPOT1");
            }
        }

        /// <summary>
        /// Row for COMP OT2
        /// </summary>
        public int RowCOMPOT2
        {
            get => this._RowCOMPOT2;
            set
            {
                this._RowCOMPOT2 = value;
                this.OnPropertyChanged("RowCOMPOT2");
            }
        }

        /// <summary>
        /// Row for COMP OT3
        /// </summary>
        public int RowCOMPOT3
        {
            get => this._RowCOMPOT3;
            set
            {
                this._RowCOMPOT3 = value;
                this.OnPropertyChanged("RowCOMPOT3");
            }
        }

        /// <summary>
        /// Row for COMP OT4
        /// </summary>
        public int RowCOMPOT4
        {
            get => this._RowCOMPOT4;
            set
            {
                this._RowCOMPOT4 = value;
                this.OnPropertyChanged("RowCOMPOT4");
            }
        }

        /// <summary>
        /// Row for COMP OT5
        /// </summary>
        public int RowCOMPOT5
        {
            get => this._RowCOMPOT5;
            set
            {
                this._RowCOMPOT5 = value;
                this.OnPropertyChanged("RowCOMPOT5");
            }
        }

        /// <summary>
        /// Row for COMP Adjust
        /// </summary>
        public int RowCompAdj
        {
            get => this._RowCompAdj;
            set
            {
                this._RowCompAdj = value;
                this.OnPropertyChanged("RowCompAdj");
            }
        }


        /// <summary>
        /// COMP Total Hour Property
        /// </summary>
        public string COMPTotalHour
        {
            get => this._COMPTotalHour;
            set
            {
                // COMP values are kept as strings with no parsing or formatting here. Whatever
                // text is assigned is what bindings display.
                this._COMPTotalHour = value;
                this.OnPropertyChanged("COMPTotalHour");
            }
        }

        /// <summary>
        /// COMP OT1 Property
        /// </summary>
        public string COMPOT1
        {
            get => this._COMPOT1;
            set
            {
                this._COMPOT1 = value;
                this.OnPropertyChanged("COMPOT1");
            }
        }

        /// <summary>
        /// COMP OT2 Property
        /// </summary>
        public string COMPOT2
        {
            get => this._COMPOT2;
            set
            {
                this._COMPOT2 = value;
                this.OnPropertyChanged("COMPOT2");
            }
        }

        /// <summary>
        /// COMP OT3 Property
        /// </summary>
        public string COMPOT3
        {
            get => this._COMPOT3;
            set
            {
                this._COMPOT3 = value;
                this.OnPropertyChanged("COMPOT3");
            }
        }


        /// <summary>
        /// COMP OT4 Property
        /// </summary>
        public string COMPOT4
        {
            get => this._COMPOT4;
            set
            {
                this._COMPOT4 = value;
                this.OnPropertyChanged("COMPOT4");
            }
        }

        /// <summary>
        /// COMP OT5 Property
        /// </summary>
        public string COMPOT5
        {
            get => this._COMPOT5;
            set
            {
                this._COMPOT5 = value;
                this.OnPropertyChanged("COMPOT5");
            }
        }


        #endregion

        /// <summary>
        /// To return the expense sheet that belongs to given timesheet.
        /// TO be used only when editing a timesheet.
        /// </summary>
        /// <param name="timesheetDetail">The timesheet object to get expense sheet.</param>
        /// <returns>Expense sheet object</returns>
        public async Task<ExpenseSheet> GetExpenseSheetToApprove(TimesheetDetail timesheetDetail)
        {
            // A fresh empty ExpenseSheet is returned in these cases: the timesheet is null, it has
            // no positive iTimeSeq, a lookup fails or finds nothing, or an exception is caught.
            ExpenseSheet expSheetItem = new ExpenseSheet();
            try
            {
                // The iTimeSeq > 0 check limits the lookup to timesheets that already have a
                // sequence number.
                if (timesheetDetail != null && timesheetDetail.iTimeSeq > 0)
                {

                    // The work date is formatted as month, day and four-digit year, separated by
                    // slashes, using the invariant culture. The text is the same whatever the
                    // device's culture.
                    var expPeriodResult = await App.Context.GetExpPeriod<ExpensePeriod>(timesheetDetail.dWorkDate.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture));

                    // Both period bounds must be present, because the next line converts each one
                    // with Convert.ToDateTime.
                    if (expPeriodResult._errorCode == ErrorCodes.Success && expPeriodResult.Data != null && expPeriodResult.Data.dStartDate != null && expPeriodResult.Data.dEndDate != null)
                    {
                        // ToString("d") uses the current culture's short date pattern, unlike the
                        // invariant format above. These two date strings therefore follow the
                        // device's culture.
                        var expShtResult = await App.Context.GetExpenseSheet<ExpenseSheet>(Convert.ToDateTime(expPeriodResult.Data.dStartDate).ToString("d"), Convert.ToDateTime(expPeriodResult.Data.dEndDate).ToString("d"));

                        // Only the first returned sheet is used. Other sheets for the same period
                        // are ignored.
                        if (expShtResult._errorCode == ErrorCodes.Success && expShtResult.DataList != null && expShtResult.DataList.Count > 0)
                        {
                            // The fields are copied one by one into the new object instead of
                            // returning the list element. Any ExpenseSheet field not copied below
                            // keeps its default value.
                            expSheetItem.cApprovalStatus = expShtResult.DataList[0].cApprovalStatus;
                            expSheetItem.cEmployeeFirstName = expShtResult.DataList[0].cEmployeeFirstName;
                            expSheetItem.cEmployeeID = expShtResult.DataList[0].cEmployeeID;
                            expSheetItem.cEmployeeLastName = expShtResult.DataList[0].cEmployeeLastName;
                            expSheetItem.cExpenseSheetDescription = expShtResult.DataList[0].cExpenseSheetDescription;
                            expSheetItem.dExpensePeriodEnd = expShtResult.DataList[0].dExpensePeriodEnd;
                            expSheetItem.dExpensePeriodStart = expShtResult.DataList[0].dExpensePeriodStart;
                            expSheetItem.iEmployeeSeq = expShtResult.DataList[0].iEmployeeSeq;
                            expSheetItem.iExpensePeriodSeq = expShtResult.DataList[0].iExpensePeriodSeq;
                            expSheetItem.iExpenseSheetSeq = expShtResult.DataList[0].iExpenseSheetSeq;
                            expSheetItem.nApprovalStatus = expShtResult.DataList[0].nApprovalStatus;
                            expSheetItem.nExpenseSheetAmount = expShtResult.DataList[0].nExpenseSheetAmount;
                            expSheetItem.nExpShtAmtDecimal = expShtResult.DataList[0].nExpShtAmtDecimal;
                            expSheetItem.PeriodDate = expShtResult.DataList[0].PeriodDate;
                            expSheetItem.SubmitGroupValue = expShtResult.DataList[0].SubmitGroupValue;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from either lookup shows the generic message and is logged. The
                // empty sheet is then returned.
                this.DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                this.PostError(ex);
            }

            return expSheetItem;
        }
    }
}
