/*
 * Builds the data behind an hours summary screen for the _IEMPSEQ value and pay period given to
 * the constructor. It decides which numeric columns appear, where each one sits in the grid and
 * how wide it is, then fetches timesheet detail rows once and regroups them into summary rows. The
 * constructor only stores inputs and sets up the group-by choices and commands. InitData, reached
 * through LoadData, must run next: it lays out the columns first and only then sets
 * SelectedGroupBy, whose setter starts the fetch and grouping. Each summary row copies the layout
 * state (RowNWidth, the column indexes and the IsShow flags) as it is when the row is built, and
 * the fetched list is cached, so changing the grouping regroups without calling the service again.
 */
using static CommonUI.Controls.RensaLio;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.TimesheetModel;
using FenteRio.Data.Models.WebApiModel;
using PortableResources;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using TimesheetField = FenteRio.Data.Models.TimesheetModel.TimesheetField;
using TimesheetFieldEnum = FenteRio.Data.Enumerations.TimesheetField;

namespace CommonUI.ViewModels
{
    using Resources = PortableResources.Resources;

    /// <summary>
    /// Holds two kinds of state that must agree: layout state (captions, column positions, widths,
    /// visibility), set by InitControlVisibility, and the summary data built from it by
    /// LoadSummaryListView. Each bindable property stores its value and then raises
    /// OnPropertyChanged with its own name.
    /// </summary>
    public class TimesheetHoursViewModel : BaseViewModel
    {
        /// <summary>
        /// Passed to GetTimesheetDetail together with the pay period. It is set only in the
        /// constructor, so one instance always summarizes the same timesheet.
        /// </summary>
        int _IEMPSEQ = 0;
        public ICommand BackTap { get; set; }
        /// <summary>
        /// Second argument of the fetch; like _IEMPSEQ it is fixed for the life of the instance.
        /// </summary>
        PayPeriod _selectedPayPeriod;
        /// <summary>
        /// Cache of the fetched detail rows. Null means not yet fetched. After the first load it
        /// holds either the fetched list or an empty list on an error code, so later group-by
        /// changes reuse it and never call the service again. If the fetch itself throws, the field
        /// stays null and the next load tries again.
        /// </summary>
        ObservableCollection<TimesheetDetail> _timesheetList = null;
        /// <summary>
        /// Refers to App.Context.TimesheetFields while columns are laid out outside clock mode; its
        /// order becomes the column order.
        /// </summary>
        ObservableCollection<TimesheetField> _fieldDefinition = null;

        #region constructor
        /// <summary>
        /// Stores the inputs and prepares the commands and group-by choices, but does no layout and
        /// no fetching, so LoadData or InitData has to be called afterwards.
        /// </summary>
        public TimesheetHoursViewModel(INavigation navigation, int pIEMPSEQ, PayPeriod pSelectedPeriod)
        {
            try
            {
                CheckNetworkStatus();

                // Device.OnPlatform takes values for iOS, Android and Windows Phone in that order,
                // so isIOS is true on iOS and Windows Phone and false on Android.
                isIOS = Device.OnPlatform<bool>(true, false, true);

                _navigation = navigation;
                _IEMPSEQ = pIEMPSEQ;
                _selectedPayPeriod = pSelectedPeriod;

                // LoadSummaryListView switches on these IDs: 0 groups by paycode, 1 by work date
                // and 2 by week. InitData selects index 0 as the default, so the first entry
                // decides the initial grouping. Changing an ID changes which grouping that entry
                // selects.
                GroupByList = new ObservableCollection<PickerItem>();
                GroupByList.Add(new PickerItem() { ID = 0, Description = Resources.AppResources.Paycode });
                GroupByList.Add(new PickerItem() { ID = 1, Description = Resources.AppResources.Work_Date });
                GroupByList.Add(new PickerItem() { ID = 2, Description = Resources.AppResources.Week });

                // These captions come from system settings and are exposed for binding. The widths
                // of the quantity columns are measured from resource strings, not from these
                // values.
                QuantityGoodCaption = App.Context.SystemSettings.cQuantityGoodCaption;
                QuantityScrapCaption = App.Context.SystemSettings.cQuantityScrapCaption;

                // The tap does not navigate here. It publishes a "Hamburger" message with this
                // instance as sender, and any subscriber registered for this sender type handles
                // it.
                OnTapCommand = new Command(() =>
                {
                    MessagingCenter.Send<TimesheetHoursViewModel>(this, "Hamburger");
                });

                // Closing does not clear _timesheetList or the layout state. If the same instance
                // is shown and loaded again, the cached rows are regrouped instead of being
                // fetched.
                this.BackTap = new Command(() =>
                {
                    this.CloseScreen();
                });
            }
            catch( Exception ex )
            {
                // The constructor still completes after showing and posting the error, so the
                // instance can exist with some of its setup missing.
                DisplayError(Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Only sets MenuTitle; whether the title is visible is decided separately by InitData
        /// through IsShowTitle.
        /// </summary>
        public void LoadTitle(String Title)
        {
            MenuTitle = Title;
        }
        #endregion

        #region Commands and Tap Gesture
        /// <summary>
        /// Order matters here. InitControlVisibility must finish before SelectedGroupBy is set,
        /// because setting it starts LoadSummaryListView and every summary row copies the column
        /// indexes, widths and flags as they are at that moment. The setter does not await the
        /// load, so this method returns once grouping has started, not when the rows are ready.
        /// </summary>
        public async Task InitData()
        {
            try
            {
                // The title is shown only when IsClock is true.
                if (IsClock )
                    IsShowTitle = true;
                else
                    IsShowTitle = false;

                // If layout throws, the catch below runs before SelectedGroupBy is assigned, so no
                // fetch or grouping takes place on that call.
                await InitControlVisibility();

                // Selecting the first entry, group by paycode, triggers the first fetch through
                // the setter. Calling InitData again redoes the layout and regroups from the
                // cached list without fetching.
                SelectedGroupBy = GroupByList[0];
            }
            catch( Exception ex )
            {
                DisplayError(Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        #region "Build Timesheet Summary"

        /// <summary>
        /// Decides which columns appear, their grid positions and their widths. Positions are
        /// handed out one after another from 2 in the order fields are met, so a column's index
        /// depends on how many placed columns come before it, not on its type. Example: if the
        /// field list is RegHours, OT2, AmountEarnings, they get columns 2, 3 and 4, and widths are
        /// written to Row2Width, Row3Width and Row4Width.
        /// </summary>
        private async Task InitControlVisibility()
        {
            //set default value
            OT1Caption = Resources.AppResources.OT1;
            OT2Caption = Resources.AppResources.OT2;
            OT3Caption = Resources.AppResources.OT3;
            OT4Caption = Resources.AppResources.OT4;
            OT5Caption = Resources.AppResources.OT5;
            CompOT1Caption = Resources.AppResources.CompOT1;
            CompOT2Caption = Resources.AppResources.CompOT2;
            CompOT3Caption = Resources.AppResources.CompOT3;
            CompOT4Caption = Resources.AppResources.CompOT4;
            CompOT5Caption = Resources.AppResources.CompOT5;
            CompTotalOTCaption = Resources.AppResources.CompTotalHours;


            // Next grid position to hand out. It starts at 2, the lowest index SetColumnWidth
            // handles and the lowest default column index, and each placed column post-increments
            // it.
            int RowCount = 2;

            // Outside clock mode only fields in App.Context.TimesheetFields are shown. Every flag
            // is cleared first, so a column that is not in the list stays hidden even if an
            // earlier call had shown it.
            if (!IsClock)
            {
                IsShowRegHours = false;
                IsShowOT1 = false;
                IsShowOT2 = false;
                IsShowOT3 = false;
                IsShowOT4 = false;
                IsShowOT5 = false;
                IsShowEarnDeduct = false;
                IsShowQuantityGood = false;
                IsShowQuantityBad = false;
                IsShowCompOT1 = false;
                IsShowCompOT2 = false;
                IsShowCompOT3 = false;
                IsShowCompOT4 = false;
                IsShowCompOT5 = false;
                IsShowCompTotalOT = false;

                //Get captions for OT columns
                if (App.Context.Profile.Employee != null)
                {
                    // Both caption lists are read only when Employee is non-null. A null list
                    // leaves its whole group at the resource defaults.
                    if (App.Context.Profile.Employee.cOvertimeCaptions != null)
                    {
                        // The comma-separated list fills OT1 to OT5 by position. Entries past the
                        // fifth are ignored, and a shorter list leaves the remaining OT captions
                        // at their defaults. Example: "Double,Triple" sets OT1Caption to "Double"
                        // and OT2Caption to "Triple". Entries are not trimmed, so a space after a
                        // comma stays in the caption and adds to its measured width. An empty
                        // string yields one empty caption with width 0.
                        var categories = App.Context.Profile.Employee.cOvertimeCaptions.Split(',').ToList();
                        int i = 0;
                        foreach (var c in categories)
                        {
                            switch (i)
                            {
                                case 0: OT1Caption = categories[i]; break;
                                case 1: OT2Caption = categories[i]; break;
                                case 2: OT3Caption = categories[i]; break;
                                case 3: OT4Caption = categories[i]; break;
                                case 4: OT5Caption = categories[i]; break;
                            }
                            i++;
                        }
                    }

                    if (App.Context.Profile.Employee.cCompOTCaptions != null)
                    {
                        // This list is shifted by one compared with the OT list. The first entry
                        // becomes the total caption and entries two to six become CompOT1 to
                        // CompOT5. Example: "Total,A,B" sets CompTotalOTCaption to "Total",
                        // CompOT1Caption to "A" and CompOT2Caption to "B". A seventh entry or more
                        // is ignored.
                        var categories = App.Context.Profile.Employee.cCompOTCaptions.Split(',').ToList();
                        int i = 0;
                        foreach (var c in categories)
                        {
                            switch (i)
                            {
                                case 0: CompTotalOTCaption = categories[i]; break;
                                case 1: CompOT1Caption = categories[i]; break;
                                case 2: CompOT2Caption = categories[i]; break;
                                case 3: CompOT3Caption = categories[i]; break;
                                case 4: CompOT4Caption = categories[i]; break;
                                case 5: CompOT5Caption = categories[i]; break;
                            }
                            i++;
                        }
                    }
                }

                // Fields are placed in the list's own order. A field type that appears twice is
                // placed twice: the later entry overwrites the column property and uses up another
                // index. A field with no matching case is skipped without using an index. Column
                // properties of fields that are not placed keep whatever value they already had,
                // but their flag stays false.
                _fieldDefinition = App.Context.TimesheetFields;
                foreach (var f in _fieldDefinition)
                {
                    switch (f.FieldEnum)
                    {
                        case TimesheetFieldEnum.RegHours:
                            RegHoursColumn = RowCount;
                            IsShowRegHours = true;
                            // Regular hours, earnings and quantity widths are measured from
                            // resource strings. The OT and comp columns use the captions resolved
                            // above, so a long employee caption widens its own column.
                            await SetColumnWidth(RowCount++, Resources.AppResources.Reg);
                            break;
                        case TimesheetFieldEnum.OT1:
                            OT1Column = RowCount;
                            IsShowOT1 = true;
                            await SetColumnWidth(RowCount++, OT1Caption);
                            break;
                        case TimesheetFieldEnum.OT2:
                            OT2Column = RowCount;
                            IsShowOT2 = true;
                            await SetColumnWidth(RowCount++, OT2Caption);
                            break;
                        case TimesheetFieldEnum.OT3:
                            OT3Column = RowCount;
                            IsShowOT3 = true;
                            await SetColumnWidth(RowCount++, OT3Caption);
                            break;
                        case TimesheetFieldEnum.OT4:
                            OT4Column = RowCount;
                            IsShowOT4 = true;
                            await SetColumnWidth(RowCount++, OT4Caption);
                            break;
                        case TimesheetFieldEnum.OT5:
                            OT5Column = RowCount;
                            IsShowOT5 = true;
                            await SetColumnWidth(RowCount++, OT5Caption);
                            break;
                        case TimesheetFieldEnum.AmountEarnings:      //Earn/Deduct
                            EarnDeductColumn = RowCount;
                            IsShowEarnDeduct = true;
                            await SetColumnWidth(RowCount++, Resources.AppResources.Earn_Ded);
                            break;
                        case TimesheetFieldEnum.quantity_good:      //Quantity Good
                            QuantityGoodColumn = RowCount;
                            IsShowQuantityGood = true;
                            await SetColumnWidth(RowCount++, Resources.AppResources.QuantityGood);
                            break;
                        case TimesheetFieldEnum.quantity_bad:      //Quantity Bad
                            QuantityBadColumn = RowCount;
                            IsShowQuantityBad = true;
                            await SetColumnWidth(RowCount++, Resources.AppResources.QuantityBad);
                            break;
                        case TimesheetFieldEnum.compot_hours1:
                            CompOT1Column = RowCount;
                            IsShowCompOT1 = true;
                            await SetColumnWidth(RowCount++, CompOT1Caption);
                            break;
                        case TimesheetFieldEnum.compot_hours2:
                            CompOT2Column = RowCount;
                            IsShowCompOT2 = true;
                            await SetColumnWidth(RowCount++, CompOT2Caption);
                            break;
                        case TimesheetFieldEnum.compot_hours3:
                            CompOT3Column = RowCount;
                            IsShowCompOT3 = true;
                            await SetColumnWidth(RowCount++, CompOT3Caption);
                            break;
                        case TimesheetFieldEnum.compot_hours4:
                            CompOT4Column = RowCount;
                            IsShowCompOT4 = true;
                            await SetColumnWidth(RowCount++, CompOT4Caption);
                            break;
                        case TimesheetFieldEnum.compot_hours5:
                            CompOT5Column = RowCount;
                            IsShowCompOT5 = true;
                            await SetColumnWidth(RowCount++, CompOT5Caption);
                            break;
                        // The sixth comp field drives the total column and CompTotalOTCaption, not
                        // a sixth comp OT column.
                        case TimesheetFieldEnum.compot_hours6:
                            CompTotalOTColumn = RowCount;
                            IsShowCompTotalOT = true;
                            await SetColumnWidth(RowCount++, CompTotalOTCaption);
                            break;

                    }

                }
            }
            else
            {
                //For Clock Come in with all columns
                IsShowRegHours = true;
                // In clock mode every flag is set true up front, and the employee caption lists
                // are never read, so the headings come from the resource defaults.
                IsShowOT1 = true;
                IsShowOT2 = true;
                IsShowOT3 = true;
                IsShowOT4 = true;
                IsShowOT5 = true;
                IsShowEarnDeduct = true;
                IsShowQuantityGood = true;
                IsShowQuantityBad = true;
                IsShowCompOT1 = true;
                IsShowCompOT2 = true;
                IsShowCompOT3 = true;
                IsShowCompOT4 = true;
                IsShowCompOT5 = true;
                IsShowCompTotalOT = true;

                // Fixed field numbers, compared below against the integer values of the field enum
                // cases. Their order in this list, not enum order, is the column order in clock
                // mode. A number that equals none of the cases is skipped without taking an index.
                // Because every flag is already true, a field whose number is not in this list is
                // still visible but keeps its default column index.
                List<int> lstColumns = new List<int>();
                lstColumns.Add(4);
                lstColumns.Add(5);
                lstColumns.Add(6);
                lstColumns.Add(7);
                lstColumns.Add(8);
                lstColumns.Add(9);
                lstColumns.Add(10);
                lstColumns.Add(36);
                lstColumns.Add(37);
                lstColumns.Add(40);
                lstColumns.Add(41);
                lstColumns.Add(42);
                lstColumns.Add(43);
                lstColumns.Add(44);
                lstColumns.Add(39);

                // Same placement logic as the non-clock branch. The enum cases are cast to int so
                // they can be compared with the plain numbers in lstColumns.
                foreach (var f in lstColumns)
                {
                    switch (f)
                    {
                        case (int)TimesheetFieldEnum.RegHours:
                            RegHoursColumn = RowCount;
                            IsShowRegHours = true;
                            await SetColumnWidth(RowCount++, Resources.AppResources.Reg);
                            break;
                        case (int)TimesheetFieldEnum.OT1:
                            OT1Column = RowCount;
                            IsShowOT1 = true;
                            await SetColumnWidth(RowCount++, OT1Caption);
                            break;
                        case (int)TimesheetFieldEnum.OT2:
                            OT2Column = RowCount;
                            IsShowOT2 = true;
                            await SetColumnWidth(RowCount++, OT2Caption);
                            break;
                        case (int)TimesheetFieldEnum.OT3:
                            OT3Column = RowCount;
                            IsShowOT3 = true;
                            await SetColumnWidth(RowCount++, OT3Caption);
                            break;
                        case (int)TimesheetFieldEnum.OT4:
                            OT4Column = RowCount;
                            IsShowOT4 = true;
                            await SetColumnWidth(RowCount++, OT4Caption);
                            break;
                        case (int)TimesheetFieldEnum.OT5:
                            OT5Column = RowCount;
                            IsShowOT5 = true;
                            await SetColumnWidth(RowCount++, OT5Caption);
                            break;
                        case (int)TimesheetFieldEnum.AmountEarnings:      //Earn/Deduct
                            EarnDeductColumn = RowCount;
                            IsShowEarnDeduct = true;
                            await SetColumnWidth(RowCount++, Resources.AppResources.Earn_Ded);
                            break;
                        case (int)TimesheetFieldEnum.quantity_good:      //Quantity Good
                            QuantityGoodColumn = RowCount;
                            IsShowQuantityGood = true;
                            await SetColumnWidth(RowCount++, Resources.AppResources.QuantityGood);
                            break;
                        case (int)TimesheetFieldEnum.quantity_bad:      //Quantity Bad
                            QuantityBadColumn = RowCount;
                            IsShowQuantityBad = true;
                            await SetColumnWidth(RowCount++, Resources.AppResources.QuantityBad);
                            break;
                        case (int)TimesheetFieldEnum.compot_hours1:
                            CompOT1Column = RowCount;
                            IsShowCompOT1 = true;
                            await SetColumnWidth(RowCount++, CompOT1Caption);
                            break;
                        case (int)TimesheetFieldEnum.compot_hours2:
                            CompOT2Column = RowCount;
                            IsShowCompOT2 = true;
                            await SetColumnWidth(RowCount++, CompOT2Caption);
                            break;
                        case (int)TimesheetFieldEnum.compot_hours3:
                            CompOT3Column = RowCount;
                            IsShowCompOT3 = true;
                            await SetColumnWidth(RowCount++, CompOT3Caption);
                            break;
                        case (int)TimesheetFieldEnum.compot_hours4:
                            CompOT4Column = RowCount;
                            IsShowCompOT4 = true;
                            await SetColumnWidth(RowCount++, CompOT4Caption);
                            break;
                        case (int)TimesheetFieldEnum.compot_hours5:
                            CompOT5Column = RowCount;
                            IsShowCompOT5 = true;
                            await SetColumnWidth(RowCount++, CompOT5Caption);
                            break;
                        case (int)TimesheetFieldEnum.compot_hours6:
                            CompTotalOTColumn = RowCount;
                            IsShowCompTotalOT = true;
                            await SetColumnWidth(RowCount++, CompTotalOTCaption);
                            break;

                    }
                } //end for
            }
        }

        /// <summary>
        /// Estimates a column's width as 11 per caption character and stores it in the RowNWidth
        /// property whose number equals RowCount. Example: a 7-character caption at RowCount 3 sets
        /// Row3Width to 77. The method contains no await, so the width is already set when the
        /// caller's await returns. A null caption throws on Length.
        /// </summary>
        private async Task SetColumnWidth(int RowCount, String Caption)
        {

            int nFontWidth = 11;
            int nLength = Caption.Length;

            // Only positions 2 to 16 map to a property; any other index changes no width. The
            // estimate depends only on the character count, never on the font or the individual
            // glyphs.
            switch (RowCount)
            {
                case 2: Row2Width = nLength * nFontWidth; break;
                case 3: Row3Width = nLength * nFontWidth; break;
                case 4: Row4Width = nLength * nFontWidth; break;
                case 5: Row5Width = nLength * nFontWidth; break;
                case 6: Row6Width = nLength * nFontWidth; break;
                case 7: Row7Width = nLength * nFontWidth; break;
                case 8: Row8Width = nLength * nFontWidth; break;
                case 9: Row9Width = nLength * nFontWidth; break;
                case 10: Row10Width = nLength * nFontWidth; break;
                case 11: Row11Width = nLength * nFontWidth; break;
                case 12: Row12Width = nLength * nFontWidth; break;
                case 13: Row13Width = nLength * nFontWidth; break;
                case 14: Row14Width = nLength * nFontWidth; break;
                case 15: Row15Width = nLength * nFontWidth; break;
                case 16: Row16Width = nLength * nFontWidth; break;
            }
        }

        /// <summary>
        /// Entry point for the view; it wraps InitData with IsBusy. As async void it cannot be
        /// awaited by its caller, and InitData catches its own exceptions.
        /// </summary>
        public async void LoadData()
        {
            IsBusy = true;
            await InitData();
            IsBusy = false;
        }

        /// <summary>
        /// Fetches the detail rows on first use and computes the grand totals. It then groups rows
        /// with iTimeSeq above 0 by the selected key and publishes them as HoursSummaryList. It
        /// runs as async void, started from the SelectedGroupBy setter, and catches its own errors,
        /// reporting them with the generic message.
        /// </summary>
        private async void LoadSummaryListView()
        {
            try
            {
                //Get time summary using WebApi...
                if (_timesheetList == null)
                {
                    // Only a call with _timesheetList still null reaches the service. The result
                    // is kept in _timesheetList for every later regroup.
                    var timesheetResponse = await App.Context.GetTimesheetDetail<TimesheetDetail>(_IEMPSEQ, _selectedPayPeriod);
                    // Only the success code keeps DataList; any other code is handed to
                    // DisplayError as it is.
                    if (timesheetResponse._errorCode == ErrorCodes.Success)
                        _timesheetList = timesheetResponse.DataList;
                    else
                    {
                        // An empty list replaces the failed response so the Count checks below do
                        // not run against null.
                        _timesheetList = new ObservableCollection<TimesheetDetail>();
                        DisplayError(timesheetResponse._errorCode);
                    }

                    //Get start date and end date
                    if (_timesheetList.Count > 0)
                    {
                        // Taken over all fetched rows, including those with iTimeSeq of 0 or less.
                        // Only the year of _startDate is used later, as the anchor for week
                        // grouping.
                        _startDate = _timesheetList.Min(s => s.dWorkDate);
                        _endDate = _timesheetList.Max(s => s.dWorkDate);

                        //get the total of Regular Hours, OT1, OT2, OT3, OT4 and OT5
                        TotalRegHours = _timesheetList.Sum(s => s.nWorkHours);
                        // Grand totals are summed over every fetched row, not only rows with
                        // iTimeSeq above 0, so they can differ from the sum of the grouped rows.
                        // They are computed once, inside the first-fetch block, and stay at their
                        // previous values, 0 at first, when no rows were fetched.
                        TotalOT1Hours = _timesheetList.Sum(s => s.nOT1Hours);
                        TotalOT2Hours = _timesheetList.Sum(s => s.nOT2Hours);
                        TotalOT3Hours = _timesheetList.Sum(s => s.nOT3Hours);
                        TotalOT4Hours = _timesheetList.Sum(s => s.nOT4Hours);
                        TotalOT5Hours = _timesheetList.Sum(s => s.nOT5Hours);
                        TotalEarnDeduct = _timesheetList.Sum(s => s.nPayAmount);
                        // The quantity sums produce double values, while the hour and pay sums are
                        // decimal.
                        TotalQuantityGood = _timesheetList.Sum(s => s.nQuantityGoodDL);
                        TotalQuantityBad = _timesheetList.Sum(s => s.nQuantityBadDL);
                        // TotalCompHours sums nCompOTTotalHours, while the comp OT totals below
                        // sum the nRawCompOT fields.
                        TotalCompHours = _timesheetList.Sum(s => s.nCompOTTotalHours);
                        TotalCompOT1Hours = _timesheetList.Sum(s => s.nRawCompOT1Hours);
                        TotalCompOT2Hours = _timesheetList.Sum(s => s.nRawCompOT2Hours);
                        TotalCompOT3Hours = _timesheetList.Sum(s => s.nRawCompOT3Hours);
                        TotalCompOT4Hours = _timesheetList.Sum(s => s.nRawCompOT4Hours);
                        TotalCompOT5Hours = _timesheetList.Sum(s => s.nRawCompOT5Hours);

                    }
                }

                // When no rows were fetched, HoursSummaryList keeps its previous value, which is
                // null on the first load. When rows exist but none has iTimeSeq above 0, it
                // becomes an empty collection.
                if (_timesheetList.Count > 0)
                {
                    // Stays empty if the selected ID matches none of the three branches, and the
                    // empty list is then published.
                    List<TimesheetHoursSummary> lstSummaryList = new List<TimesheetHoursSummary>();

                    // Groups by paycode. Rows with iTimeSeq of 0 or less are left out of every
                    // grouping. Ordering is applied after projection, on the GroupedKey strings.
                    if (_selectedGroupBy.ID == 0)
                    {
                        // Each summary row also gets a copy of the current widths, column indexes
                        // and visibility flags, so the bindings on every row can use them. These
                        // are values copied now, and a later layout change reaches only rows built
                        // after it.
                        lstSummaryList = _timesheetList.Where(x => x.iTimeSeq > 0).GroupBy(h => h.cPaycode).Select(x => new TimesheetHoursSummary()
                        {
                            GroupedKey = x.Key,
                            nWorkHours = x.Sum(a => a.nWorkHours),
                            nOT1Hours = x.Sum(a => a.nOT1Hours),
                            nOT2Hours = x.Sum(a => a.nOT2Hours),
                            nOT3Hours = x.Sum(a => a.nOT3Hours),
                            nOT4Hours = x.Sum(a => a.nOT4Hours),
                            nOT5Hours = x.Sum(a => a.nOT5Hours),
                            nPayAmount = x.Sum(a => a.nPayAmount),
                            nQuantityGoodDL = x.Sum(a => a.nQuantityGoodDL),
                            nQuantityBadDL = x.Sum(a => a.nQuantityBadDL),
                            nRawCompOT1Hours = x.Sum(a => a.nRawCompOT1Hours),
                            nRawCompOT2Hours = x.Sum(a => a.nRawCompOT2Hours),
                            nRawCompOT3Hours = x.Sum(a => a.nRawCompOT3Hours),
                            nRawCompOT4Hours = x.Sum(a => a.nRawCompOT4Hours),
                            nRawCompOT5Hours = x.Sum(a => a.nRawCompOT5Hours),
                            nCompOTTotalHours = x.Sum(a => a.nCompOTTotalHours),
                            SummaryRow2Width = Row2Width,
                            SummaryRow3Width = Row3Width,
                            SummaryRow4Width = Row4Width,
                            SummaryRow5Width = Row5Width,
                            SummaryRow6Width = Row6Width,
                            SummaryRow7Width = Row7Width,
                            SummaryRow8Width = Row8Width,
                            SummaryRow9Width = Row9Width,
                            SummaryRow10Width = Row10Width,
                            SummaryRow11Width = Row11Width,
                            SummaryRow12Width = Row12Width,
                            SummaryRow13Width = Row13Width,
                            SummaryRow14Width = Row14Width,
                            SummaryRow15Width = Row15Width,
                            SummaryRow16Width = Row16Width,
                            SummaryRegHoursColumn = RegHoursColumn,
                            SummaryOT1Column = OT1Column,
                            SummaryOT2Column = OT2Column,
                            SummaryOT3Column = OT3Column,
                            SummaryOT4Column = OT4Column,
                            SummaryOT5Column = OT5Column,
                            SummaryEarnDeductColumn = EarnDeductColumn,
                            SummaryQuantityGoodColumn = QuantityGoodColumn,
                            SummaryQuantityBadColumn = QuantityBadColumn,
                            SummaryCompOT1Column = CompOT1Column,
                            SummaryCompOT2Column = CompOT2Column,
                            SummaryCompOT3Column = CompOT3Column,
                            SummaryCompOT4Column = CompOT4Column,
                            SummaryCompOT5Column = CompOT5Column,
                            SummaryCompTotalOTColumn = CompTotalOTColumn,
                            SummaryIsShowRegHours = IsShowRegHours,
                            SummaryIsShowOT1 = IsShowOT1,
                            SummaryIsShowOT2 = IsShowOT2,
                            SummaryIsShowOT3 = IsShowOT3,
                            SummaryIsShowOT4 = IsShowOT4,
                            SummaryIsShowOT5 = IsShowOT5,
                            SummaryIsShowEarnDeduct = IsShowEarnDeduct,
                            SummaryIsShowQuantityGood = IsShowQuantityGood,
                            SummaryIsShowQuantityBad = IsShowQuantityBad,
                            SummaryIsShowCompOT1 = IsShowCompOT1,
                            SummaryIsShowCompOT2 = IsShowCompOT2,
                            SummaryIsShowCompOT3 = IsShowCompOT3,
                            SummaryIsShowCompOT4 = IsShowCompOT4,
                            SummaryIsShowCompOT5 = IsShowCompOT5,
                            SummaryIsShowCompTotalOT = IsShowCompTotalOT,
                            rowColor = "#FFFFFF"
                        }).OrderBy(a => a.GroupedKey).ToList(); //end lstSummaryList = _timesheetList
                    }
                    else if (_selectedGroupBy.ID == 1)
                    {
                        // Uses the full dWorkDate value as the key, so rows whose dates differ
                        // only in time of day form separate groups that show the same text. Groups
                        // are ordered by the date before formatting, so the order is
                        // chronological, not by text. The slashes in the format are replaced by
                        // the current culture's date separator.
                        lstSummaryList = _timesheetList.Where(x => x.iTimeSeq > 0).GroupBy(h => h.dWorkDate).OrderBy(g => g.Key).Select(x => new TimesheetHoursSummary()
                        {
                            GroupedKey = x.Key.ToString("MM/dd/yyyy"),
                            nWorkHours = x.Sum(a => a.nWorkHours),
                            nOT1Hours = x.Sum(a => a.nOT1Hours),
                            nOT2Hours = x.Sum(a => a.nOT2Hours),
                            nOT3Hours = x.Sum(a => a.nOT3Hours),
                            nOT4Hours = x.Sum(a => a.nOT4Hours),
                            nOT5Hours = x.Sum(a => a.nOT5Hours),
                            nPayAmount = x.Sum(a => a.nPayAmount),
                            nQuantityGoodDL = x.Sum(a => a.nQuantityGoodDL),
                            nQuantityBadDL = x.Sum(a => a.nQuantityBadDL),
                            nRawCompOT1Hours = x.Sum(a => a.nRawCompOT1Hours),
                            nRawCompOT2Hours = x.Sum(a => a.nRawCompOT2Hours),
                            nRawCompOT3Hours = x.Sum(a => a.nRawCompOT3Hours),
                            nRawCompOT4Hours = x.Sum(a => a.nRawCompOT4Hours),
                            nRawCompOT5Hours = x.Sum(a => a.nRawCompOT5Hours),
                            nCompOTTotalHours = x.Sum(a => a.nCompOTTotalHours),
                            SummaryRow2Width = Row2Width,
                            SummaryRow3Width = Row3Width,
                            SummaryRow4Width = Row4Width,
                            SummaryRow5Width = Row5Width,
                            SummaryRow6Width = Row6Width,
                            SummaryRow7Width = Row7Width,
                            SummaryRow8Width = Row8Width,
                            SummaryRow9Width = Row9Width,
                            SummaryRow10Width = Row10Width,
                            SummaryRow11Width = Row11Width,
                            SummaryRow12Width = Row12Width,
                            SummaryRow13Width = Row13Width,
                            SummaryRow14Width = Row14Width,
                            SummaryRow15Width = Row15Width,
                            SummaryRow16Width = Row16Width,
                            SummaryRegHoursColumn = RegHoursColumn,
                            SummaryOT1Column = OT1Column,
                            SummaryOT2Column = OT2Column,
                            SummaryOT3Column = OT3Column,
                            SummaryOT4Column = OT4Column,
                            SummaryOT5Column = OT5Column,
                            SummaryEarnDeductColumn = EarnDeductColumn,
                            SummaryQuantityGoodColumn = QuantityGoodColumn,
                            SummaryQuantityBadColumn = QuantityBadColumn,
                            SummaryCompOT1Column = CompOT1Column,
                            SummaryCompOT2Column = CompOT2Column,
                            SummaryCompOT3Column = CompOT3Column,
                            SummaryCompOT4Column = CompOT4Column,
                            SummaryCompOT5Column = CompOT5Column,
                            SummaryCompTotalOTColumn = CompTotalOTColumn,
                            SummaryIsShowRegHours = IsShowRegHours,
                            SummaryIsShowOT1 = IsShowOT1,
                            SummaryIsShowOT2 = IsShowOT2,
                            SummaryIsShowOT3 = IsShowOT3,
                            SummaryIsShowOT4 = IsShowOT4,
                            SummaryIsShowOT5 = IsShowOT5,
                            SummaryIsShowEarnDeduct = IsShowEarnDeduct,
                            SummaryIsShowQuantityGood = IsShowQuantityGood,
                            SummaryIsShowQuantityBad = IsShowQuantityBad,
                            SummaryIsShowCompOT1 = IsShowCompOT1,
                            SummaryIsShowCompOT2 = IsShowCompOT2,
                            SummaryIsShowCompOT3 = IsShowCompOT3,
                            SummaryIsShowCompOT4 = IsShowCompOT4,
                            SummaryIsShowCompOT5 = IsShowCompOT5,
                            SummaryIsShowCompTotalOT = IsShowCompTotalOT,
                            rowColor = "#FFFFFF"
                        }).ToList(); //end lstSummaryList = _timesheetList
                    }
                    else if (_selectedGroupBy.ID == 2)
                    {
                        //get day of week from startdate
                        int startDayOffset = (int)new DateTime(_startDate.Year, 1, 1).DayOfWeek + (7 - 1);
                        // Each key counts days from January 1 of _startDate's year, adds 1 plus
                        // startDayOffset (January 1's DayOfWeek, with Sunday as 0, plus 6) and
                        // divides by 7, so the key changes on each Sunday. The label reverses this
                        // to give that Sunday's date. Example: if January 1 is a Wednesday, the
                        // offset is 9. January 1 to 4 get key 1 and are labeled January 1 minus 3,
                        // the Sunday before. January 5 gets key 2 and is labeled January 5. Keys
                        // only count days, so they remain consistent past the year's end.
                        lstSummaryList = _timesheetList.Where(x => x.iTimeSeq > 0).GroupBy(h => ((h.dWorkDate.Date - new DateTime(_startDate.Year, 1, 1)).Days + 1 + startDayOffset) / 7).OrderBy(g => g.Key).Select(x => new TimesheetHoursSummary()
                        {
                            GroupedKey = PortableResources.Resources.AppResources.Week_of + " " + new DateTime(_startDate.Year, 1, 1).AddDays(-1).AddDays(x.Key * 7).AddDays(0 - startDayOffset).ToString("MM/dd/yyyy"),
                            nWorkHours = x.Sum(a => a.nWorkHours),
                            nOT1Hours = x.Sum(a => a.nOT1Hours),
                            nOT2Hours = x.Sum(a => a.nOT2Hours),
                            nOT3Hours = x.Sum(a => a.nOT3Hours),
                            nOT4Hours = x.Sum(a => a.nOT4Hours),
                            nOT5Hours = x.Sum(a => a.nOT5Hours),
                            nPayAmount = x.Sum(a => a.nPayAmount),
                            nQuantityGoodDL = x.Sum(a => a.nQuantityGoodDL),
                            nQuantityBadDL = x.Sum(a => a.nQuantityBadDL),
                            nRawCompOT1Hours = x.Sum(a => a.nRawCompOT1Hours),
                            nRawCompOT2Hours = x.Sum(a => a.nRawCompOT2Hours),
                            nRawCompOT3Hours = x.Sum(a => a.nRawCompOT3Hours),
                            nRawCompOT4Hours = x.Sum(a => a.nRawCompOT4Hours),
                            nRawCompOT5Hours = x.Sum(a => a.nRawCompOT5Hours),
                            nCompOTTotalHours = x.Sum(a => a.nCompOTTotalHours),
                            SummaryRow2Width = Row2Width,
                            SummaryRow3Width = Row3Width,
                            SummaryRow4Width = Row4Width,
                            SummaryRow5Width = Row5Width,
                            SummaryRow6Width = Row6Width,
                            SummaryRow7Width = Row7Width,
                            SummaryRow8Width = Row8Width,
                            SummaryRow9Width = Row9Width,
                            SummaryRow10Width = Row10Width,
                            SummaryRow11Width = Row11Width,
                            SummaryRow12Width = Row12Width,
                            SummaryRow13Width = Row13Width,
                            SummaryRow14Width = Row14Width,
                            SummaryRow15Width = Row15Width,
                            SummaryRow16Width = Row16Width,
                            SummaryRegHoursColumn = RegHoursColumn,
                            SummaryOT1Column = OT1Column,
                            SummaryOT2Column = OT2Column,
                            SummaryOT3Column = OT3Column,
                            SummaryOT4Column = OT4Column,
                            SummaryOT5Column = OT5Column,
                            SummaryEarnDeductColumn = EarnDeductColumn,
                            SummaryQuantityGoodColumn = QuantityGoodColumn,
                            SummaryQuantityBadColumn = QuantityBadColumn,
                            SummaryCompOT1Column = CompOT1Column,
                            SummaryCompOT2Column = CompOT2Column,
                            SummaryCompOT3Column = CompOT3Column,
                            SummaryCompOT4Column = CompOT4Column,
                            SummaryCompOT5Column = CompOT5Column,
                            SummaryCompTotalOTColumn = CompTotalOTColumn,
                            SummaryIsShowRegHours = IsShowRegHours,
                            SummaryIsShowOT1 = IsShowOT1,
                            SummaryIsShowOT2 = IsShowOT2,
                            SummaryIsShowOT3 = IsShowOT3,
                            SummaryIsShowOT4 = IsShowOT4,
                            SummaryIsShowOT5 = IsShowOT5,
                            SummaryIsShowEarnDeduct = IsShowEarnDeduct,
                            SummaryIsShowQuantityGood = IsShowQuantityGood,
                            SummaryIsShowQuantityBad = IsShowQuantityBad,
                            SummaryIsShowCompOT1 = IsShowCompOT1,
                            SummaryIsShowCompOT2 = IsShowCompOT2,
                            SummaryIsShowCompOT3 = IsShowCompOT3,
                            SummaryIsShowCompOT4 = IsShowCompOT4,
                            SummaryIsShowCompOT5 = IsShowCompOT5,
                            SummaryIsShowCompTotalOT = IsShowCompTotalOT,
                            rowColor = "#FFFFFF"
                        }).ToList(); //end lstSummaryList = _timesheetList
                    }


                    //Set the row color of the listview
                    for (int i = 0; i < lstSummaryList.Count; i++)
                    {
                        // Odd-indexed rows (the second, fourth, and so on) get the alternate color
                        // over the white set during projection. This runs after sorting, so the
                        // stripes follow the display order.
                        if (i % 2 == 1)
                        {
                            lstSummaryList[i].rowColor = "#E1E1FE";
                        }
                    }

                    // A new collection is assigned instead of editing the old one, so the setter
                    // raises the change notification and the list rebinds.
                    HoursSummaryList = new ObservableCollection<TimesheetHoursSummary>(lstSummaryList);
                }

            }
            catch (Exception ex)
            {
                DisplayError(Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }
        #endregion
        #endregion

        #region Properties
        public ObservableCollection<PickerItem> GroupByList { get; set; }
        /// <summary>
        /// The setter starts LoadSummaryListView before raising its own notification and does not
        /// await it, so the new summary arrives later through HoursSummaryList. Any assignment,
        /// even of the same item, regroups from the cached rows. A null selection throws inside the
        /// load's try block once rows exist, and the error is reported with the generic message.
        /// </summary>
        public PickerItem SelectedGroupBy
        {
            get { return _selectedGroupBy; }
            set
            {
                _selectedGroupBy = value;
                LoadSummaryListView();
                OnPropertyChanged(nameof(SelectedGroupBy));
            }
        }

        /// <summary>
        /// Null until InitData selects the first group-by item.
        /// </summary>
        private PickerItem _selectedGroupBy = null;

        private ObservableCollection<TimesheetHoursSummary> _hoursSummaryList = null;

        /// <summary>
        /// Null until a grouping runs with at least one fetched row.
        /// </summary>
        public ObservableCollection<TimesheetHoursSummary> HoursSummaryList
        {
            get
            {
                return _hoursSummaryList;
            }
            set
            {
                _hoursSummaryList = value;
                OnPropertyChanged(nameof(HoursSummaryList));
            }
        }

        /// <summary>
        /// Set only on the first fetch, as the sum of nWorkHours over all fetched rows; the other
        /// totals below follow the same pattern with their own field.
        /// </summary>
        public decimal TotalRegHours
        {
            get
            {
                return _totalRegHours;
            }
            set
            {
                _totalRegHours = value;
                OnPropertyChanged(nameof(TotalRegHours));
            }
        }

        public decimal TotalOT1Hours
        {
            get
            {
                return _totalOT1Hours;
            }
            set
            {
                _totalOT1Hours = value;
                OnPropertyChanged(nameof(TotalOT1Hours));
            }
        }

        public decimal TotalOT2Hours
        {
            get
            {
                return _totalOT2Hours;
            }
            set
            {
                _totalOT2Hours = value;
                OnPropertyChanged(nameof(TotalOT2Hours));
            }
        }

        public decimal TotalOT3Hours
        {
            get { return _totalOT3Hours; }
            set
            {
                _totalOT3Hours = value;
                OnPropertyChanged(nameof(TotalOT3Hours));
            }
        }

        public decimal TotalOT4Hours
        {
            get
            {
                return _totalOT4Hours;
            }
            set
            {
                _totalOT4Hours = value;
                OnPropertyChanged(nameof(TotalOT4Hours));
            }
        }

        public decimal TotalOT5Hours
        {
            get
            {
                return _totalOT5Hours;
            }
            set
            {
                _totalOT5Hours = value;
                OnPropertyChanged(nameof(TotalOT5Hours));
            }
        }

        public decimal TotalOT6Hours
        {
            get
            {
                return _totalOT6Hours;
            }
            set
            {
                _totalOT6Hours = value;
                OnPropertyChanged(nameof(TotalOT6Hours));
            }
        }

        public decimal TotalOT7Hours
        {
            get
            {
                return _totalOT7Hours;
            }
            set
            {
                _totalOT7Hours = value;
                OnPropertyChanged(nameof(TotalOT7Hours));
            }
        }

        public decimal TotalOT8Hours
        {
            get { return _totalOT8Hours; }
            set
            {
                _totalOT8Hours = value;
                OnPropertyChanged(nameof(TotalOT8Hours));
            }
        }

        public decimal TotalOT9Hours
        {
            get
            {
                return _totalOT9Hours;
            }
            set
            {
                _totalOT9Hours = value;
                OnPropertyChanged(nameof(TotalOT9Hours));
            }
        }

        public decimal TotalOT10Hours
        {
            get
            {
                return _totalOT10Hours;
            }
            set
            {
                _totalOT10Hours = value;
                OnPropertyChanged(nameof(TotalOT10Hours));
            }
        }

        public decimal TotalCompHours
        {
            get
            {
                return _totalCompHours;
            }
            set
            {
                _totalCompHours = value;
                OnPropertyChanged(nameof(TotalCompHours));
            }
        }

        public decimal TotalCompOT1Hours
        {
            get
            {
                return _totalCompOT1Hours;
            }
            set
            {
                _totalCompOT1Hours = value;
                OnPropertyChanged(nameof(TotalCompOT1Hours));
            }
        }

        public decimal TotalCompOT2Hours
        {
            get
            {
                return _totalCompOT2Hours;
            }
            set
            {
                _totalCompOT2Hours = value;
                OnPropertyChanged(nameof(TotalCompOT2Hours));
            }
        }

        public decimal TotalCompOT3Hours
        {
            get { return _totalCompOT3Hours; }
            set
            {
                _totalCompOT3Hours = value;
                OnPropertyChanged(nameof(TotalCompOT3Hours));
            }
        }

        public decimal TotalCompOT4Hours
        {
            get
            {
                return _totalCompOT4Hours;
            }
            set
            {
                _totalCompOT4Hours = value;
                OnPropertyChanged(nameof(TotalCompOT4Hours));
            }
        }

        public decimal TotalCompOT5Hours
        {
            get
            {
                return _totalCompOT5Hours;
            }
            set
            {
                _totalCompOT5Hours = value;
                OnPropertyChanged(nameof(TotalCompOT5Hours));
            }
        }

        public decimal TotalCompOT6Hours
        {
            get
            {
                return _totalCompOT6Hours;
            }
            set
            {
                _totalCompOT6Hours = value;
                OnPropertyChanged(nameof(TotalCompOT6Hours));
            }
        }

        public decimal TotalCompOT7Hours
        {
            get
            {
                return _totalCompOT7Hours;
            }
            set
            {
                _totalCompOT7Hours = value;
                OnPropertyChanged(nameof(TotalCompOT7Hours));
            }
        }

        public decimal TotalCompOT8Hours
        {
            get { return _totalCompOT8Hours; }
            set
            {
                _totalCompOT8Hours = value;
                OnPropertyChanged(nameof(TotalCompOT8Hours));
            }
        }

        public decimal TotalCompOT9Hours
        {
            get
            {
                return _totalCompOT9Hours;
            }
            set
            {
                _totalCompOT9Hours = value;
                OnPropertyChanged(nameof(TotalCompOT9Hours));
            }
        }

        public decimal TotalCompOT10Hours
        {
            get
            {
                return _totalCompOT10Hours;
            }
            set
            {
                _totalCompOT10Hours = value;
                OnPropertyChanged(nameof(TotalCompOT10Hours));
            }
        }

        /// <summary>
        /// Sum of nPayAmount. It is decimal like the hour totals, while the two quantity totals
        /// below are double.
        /// </summary>
        public decimal TotalEarnDeduct
        {
            get
            {
                return _totalEarnDeduct;
            }
            set
            {
                _totalEarnDeduct = value;
                OnPropertyChanged(nameof(TotalEarnDeduct));
            }
        }

        public double TotalQuantityGood
        {
            get
            {
                return _totalQuantityGood;
            }
            set
            {
                _totalQuantityGood = value;
                OnPropertyChanged(nameof(TotalQuantityGood));
            }
        }

        public double TotalQuantityBad
        {
            get
            {
                return _totalQuantityBad;
            }
            set
            {
                _totalQuantityBad = value;
                OnPropertyChanged(nameof(TotalQuantityBad));
            }
        }


        /// <summary>
        /// Backing storage for the totals. Most are private auto-properties instead of fields,
        /// which behaves the same for these accessors. All start at 0, which is what the totals
        /// show until rows are fetched.
        /// </summary>
        private decimal _totalRegHours { get; set; }
        private decimal _totalOT1Hours { get; set; }
        private decimal _totalOT2Hours { get; set; }
        private decimal _totalOT3Hours = 0;
        private decimal _totalOT4Hours { get; set; }
        private decimal _totalOT5Hours { get; set; }
        private decimal _totalOT6Hours { get; set; }
        private decimal _totalOT7Hours { get; set; }
        private decimal _totalOT8Hours = 0;
        private decimal _totalOT9Hours { get; set; }
        private decimal _totalOT10Hours { get; set; }
        private decimal _totalCompHours { get; set; }
        private decimal _totalCompOT1Hours { get; set; }
        private decimal _totalCompOT2Hours { get; set; }
        private decimal _totalCompOT3Hours { get; set; }
        private decimal _totalCompOT4Hours { get; set; }
        private decimal _totalCompOT5Hours { get; set; }
        private decimal _totalCompOT6Hours { get; set; }
        private decimal _totalCompOT7Hours { get; set; }
        private decimal _totalCompOT8Hours { get; set; }
        private decimal _totalCompOT9Hours { get; set; }
        private decimal _totalCompOT10Hours { get; set; }
        private decimal _totalEarnDeduct { get; set; }
        private double _totalQuantityGood { get; set; }
        private double _totalQuantityBad { get; set; }

        /// <summary>
        /// Earliest dWorkDate among the fetched rows. Its year anchors the week numbering in
        /// LoadSummaryListView.
        /// </summary>
        DateTime _startDate;
        DateTime _endDate;
        bool _IsShowTitle = false;
        /// <summary>
        /// True only in clock mode, as set by InitData.
        /// </summary>
        public bool IsShowTitle
        {
            get { return _IsShowTitle; }
            set
            {
                _IsShowTitle = value;
                OnPropertyChanged(nameof(IsShowTitle));
            }
        }

        String _MenuTitle;
        /// <summary>
        /// Assigned through LoadTitle.
        /// </summary>
        public String MenuTitle
        {
            get { return _MenuTitle; }
            set
            {
                _MenuTitle = value;
                OnPropertyChanged(nameof(MenuTitle));
            }
        }

        // Boolean to handle older platform can't use image in tabbed
        bool _isIOS = false;
        /// <summary>
        /// Set once in the constructor from Device.OnPlatform.
        /// </summary>
        public bool isIOS
        {
            get
            {
                return _isIOS;
            }
            set
            {
                _isIOS = value;
                OnPropertyChanged(nameof(isIOS));
            }
        }

        /// <summary>
        /// Assigned once in the constructor; the protected setter keeps outside code from replacing
        /// it.
        /// </summary>
        public ICommand OnTapCommand { get; protected set; }
        #endregion
        #region Set Column Width

        /// <summary>
        /// RowNWidth holds the width for grid position N, 2 to 16. SetColumnWidth writes it as
        /// caption length times 11, and each summary row copies it. A position no placed column
        /// reaches keeps its last width (0 until first set), so widths from an earlier layout can
        /// remain when fewer columns are placed later.
        /// </summary>
        public int Row2Width
        {
            get
            {
               return _Row2Width;
            }
            set
            {
                _Row2Width = value;
                OnPropertyChanged(nameof(Row2Width));
            }
        }

        public int Row3Width
        {
            get
            {
                return _Row3Width;
            }
            set
            {
                _Row3Width = value;
                OnPropertyChanged(nameof(Row3Width));
            }
        }

        public int Row4Width
        {
            get
            {
                return _Row4Width;
            }
            set
            {
                _Row4Width = value;
                OnPropertyChanged(nameof(Row4Width));
            }
        }

        public int Row5Width
        {
            get
            {
                return _Row5Width;
            }
            set
            {
                _Row5Width = value;
                OnPropertyChanged(nameof(Row5Width));
            }
        }

        public int Row6Width
        {
            get
            {
                return _Row6Width;
            }
            set
            {
                _Row6Width = value;
                OnPropertyChanged(nameof(Row6Width));
            }
        }

        public int Row7Width
        {
            get
            {
                return _Row7Width;
            }
            set
            {
                _Row7Width = value;
                OnPropertyChanged(nameof(Row7Width));
            }
        }

        public int Row8Width
        {
            get
            {
                return _Row8Width;
            }
            set
            {
                _Row8Width = value;
                OnPropertyChanged(nameof(Row8Width));
            }
        }

        public int Row9Width
        {
            get
            {
                return _Row9Width;
            }
            set
            {
                _Row9Width = value;
                OnPropertyChanged(nameof(Row9Width));
            }
        }

        public int Row10Width
        {
            get
            {
                return _Row10Width;
            }
            set
            {
                _Row10Width = value;
                OnPropertyChanged(nameof(Row10Width));
            }
        }

        public int Row11Width
        {
            get
            {
                return _Row11Width;
            }
            set
            {
                _Row11Width = value;
                OnPropertyChanged(nameof(Row11Width));
            }
        }

        public int Row12Width
        {
            get
            {
                return _Row12Width;
            }
            set
            {
                _Row12Width = value;
                OnPropertyChanged(nameof(Row12Width));
            }
        }

        public int Row13Width
        {
            get
            {
                return _Row13Width;
            }
            set
            {
                _Row13Width = value;
                OnPropertyChanged(nameof(Row13Width));
            }
        }

        public int Row14Width
        {
            get
            {
                return _Row14Width;
            }
            set
            {
                _Row14Width = value;
                OnPropertyChanged(nameof(Row14Width));
            }
        }

        public int Row15Width
        {
            get
            {
                return _Row15Width;
            }
            set
            {
                _Row15Width = value;
                OnPropertyChanged(nameof(Row15Width));
            }
        }
        public int Row16Width
        {
            get
            {
                return _Row16Width;
            }
            set
            {
                _Row16Width = value;
                OnPropertyChanged(nameof(Row16Width));
            }
        }


        #endregion

        #region Properties
        /// <summary>
        /// Single-space defaults that last only until InitControlVisibility replaces every caption
        /// with a resource string.
        /// </summary>
        private String _OT1Caption = " ";
        private String _OT2Caption = " ";
        private String _OT3Caption = " ";
        private String _OT4Caption = " ";
        private String _OT5Caption = " ";
        private String _CompOT1Caption = " ";
        private String _CompOT2Caption = " ";
        private String _CompOT3Caption = " ";
        private String _CompOT4Caption = " ";
        private String _CompOT5Caption = " ";
        private String _CompTotalOTCaption = " ";

        /// <summary>
        /// Default positions 2 to 16 in field-type order. InitControlVisibility overwrites the
        /// index of each column it places, so these values remain only for columns it never places.
        /// Those columns are hidden outside clock mode and visible in it.
        /// </summary>
        private int _RegHoursColumn = 2;
        private int _OT1Column = 3;
        private int _OT2Column = 4;
        private int _OT3Column = 5;
        private int _OT4Column = 6;
        private int _OT5Column = 7;
        private int _EarnDeductColumn = 8;
        private int _QuantityGoodColumn = 9;
        private int _QuantityBadColumn = 10;
        private int _CompOT1Column = 11;
        private int _CompOT2Column = 12;
        private int _CompOT3Column = 13;
        private int _CompOT4Column = 14;
        private int _CompOT5Column = 15;
        private int _CompTotalOTColumn = 16;

        /// <summary>
        /// Outside clock mode, OT captions may come from the employee's cOvertimeCaptions and comp
        /// captions from cCompOTCaptions; otherwise they hold resource strings. Each caption also
        /// determines its column's width.
        /// </summary>
        public String OT1Caption { get { return _OT1Caption; } set { _OT1Caption = value; OnPropertyChanged(nameof(OT1Caption)); } }
        public String OT2Caption { get { return _OT2Caption; } set { _OT2Caption = value; OnPropertyChanged(nameof(OT2Caption)); } }
        public String OT3Caption { get { return _OT3Caption; } set { _OT3Caption = value; OnPropertyChanged(nameof(OT3Caption)); } }
        public String OT4Caption { get { return _OT4Caption; } set { _OT4Caption = value; OnPropertyChanged(nameof(OT4Caption)); } }
        public String OT5Caption { get { return _OT5Caption; } set { _OT5Caption = value; OnPropertyChanged(nameof(OT5Caption)); } }
        public String CompOT1Caption { get { return _CompOT1Caption; } set { _CompOT1Caption = value; OnPropertyChanged(nameof(CompOT1Caption)); } }
        public String CompOT2Caption { get { return _CompOT2Caption; } set { _CompOT2Caption = value; OnPropertyChanged(nameof(CompOT2Caption)); } }
        public String CompOT3Caption { get { return _CompOT3Caption; } set { _CompOT3Caption = value; OnPropertyChanged(nameof(CompOT3Caption)); } }
        public String CompOT4Caption { get { return _CompOT4Caption; } set { _CompOT4Caption = value; OnPropertyChanged(nameof(CompOT4Caption)); } }
        public String CompOT5Caption { get { return _CompOT5Caption; } set { _CompOT5Caption = value; OnPropertyChanged(nameof(CompOT5Caption)); } }
        public String CompTotalOTCaption { get { return _CompTotalOTCaption; } set { _CompTotalOTCaption = value; OnPropertyChanged(nameof(CompTotalOTCaption)); } }

        /// <summary>
        /// Grid positions assigned by InitControlVisibility. Placed columns always get distinct
        /// increasing positions, so two properties share a position only when at least one of them
        /// was not placed.
        /// </summary>
        public int RegHoursColumn { get { return _RegHoursColumn; } set { _RegHoursColumn = value; OnPropertyChanged(nameof(RegHoursColumn)); } }
        public int OT1Column { get { return _OT1Column; } set { _OT1Column = value; OnPropertyChanged(nameof(OT1Column)); } }
        public int OT2Column { get { return _OT2Column; } set { _OT2Column = value; OnPropertyChanged(nameof(OT2Column)); } }
        public int OT3Column { get { return _OT3Column; } set { _OT3Column = value; OnPropertyChanged(nameof(OT3Column)); } }
        public int OT4Column { get { return _OT4Column; } set { _OT4Column = value; OnPropertyChanged(nameof(OT4Column)); } }
        public int OT5Column { get { return _OT5Column; } set { _OT5Column = value; OnPropertyChanged(nameof(OT5Column)); } }
        public int EarnDeductColumn { get { return _EarnDeductColumn; } set { _EarnDeductColumn = value; OnPropertyChanged(nameof(EarnDeductColumn)); } }
        public int QuantityGoodColumn { get { return _QuantityGoodColumn; } set { _QuantityGoodColumn = value; OnPropertyChanged(nameof(QuantityGoodColumn)); } }
        public int QuantityBadColumn { get { return _QuantityBadColumn; } set { _QuantityBadColumn = value; OnPropertyChanged(nameof(QuantityBadColumn)); } }
        public int CompOT1Column { get { return _CompOT1Column; } set { _CompOT1Column = value; OnPropertyChanged(nameof(CompOT1Column)); } }
        public int CompOT2Column { get { return _CompOT2Column; } set { _CompOT2Column = value; OnPropertyChanged(nameof(CompOT2Column)); } }
        public int CompOT3Column { get { return _CompOT3Column; } set { _CompOT3Column = value; OnPropertyChanged(nameof(CompOT3Column)); } }
        public int CompOT4Column { get { return _CompOT4Column; } set { _CompOT4Column = value; OnPropertyChanged(nameof(CompOT4Column)); } }
        public int CompOT5Column { get { return _CompOT5Column; } set { _CompOT5Column = value; OnPropertyChanged(nameof(CompOT5Column)); } }
        public int CompTotalOTColumn { get { return _CompTotalOTColumn; } set { _CompTotalOTColumn = value; OnPropertyChanged(nameof(CompTotalOTColumn)); } }


        /// <summary>
        /// All false until InitControlVisibility runs. Outside clock mode a flag becomes true only
        /// when its field is placed.
        /// </summary>
        private bool _IsShowRegHours = false;
        private bool _IsShowOT1 = false;
        private bool _IsShowOT2 = false;
        private bool _IsShowOT3 = false;
        private bool _IsShowOT4 = false;
        private bool _IsShowOT5 = false;
        private bool _IsShowEarnDeduct = false;
        private bool _IsShowQuantityGood = false;
        private bool _IsShowQuantityBad = false;
        private bool _IsShowCompOT1 = false;
        private bool _IsShowCompOT2 = false;
        private bool _IsShowCompOT3 = false;
        private bool _IsShowCompOT4 = false;
        private bool _IsShowCompOT5 = false;
        private bool _IsShowCompTotalOT = false;


        public bool IsShowRegHours { get { return _IsShowRegHours; } set { _IsShowRegHours = value; OnPropertyChanged(nameof(IsShowRegHours)); } }
        public bool IsShowOT1 { get { return _IsShowOT1; } set { _IsShowOT1 = value; OnPropertyChanged(nameof(IsShowOT1)); } }
        public bool IsShowOT2 { get { return _IsShowOT2; } set { _IsShowOT2 = value; OnPropertyChanged(nameof(IsShowOT2)); } }
        public bool IsShowOT3 { get { return _IsShowOT3; } set { _IsShowOT3 = value; OnPropertyChanged(nameof(IsShowOT3)); } }
        public bool IsShowOT4 { get { return _IsShowOT4; } set { _IsShowOT4 = value; OnPropertyChanged(nameof(IsShowOT4)); } }
        public bool IsShowOT5 { get { return _IsShowOT5; } set { _IsShowOT5 = value; OnPropertyChanged(nameof(IsShowOT5)); } }
        public bool IsShowEarnDeduct { get { return _IsShowEarnDeduct; } set { _IsShowEarnDeduct = value; OnPropertyChanged(nameof(IsShowEarnDeduct)); } }
        public bool IsShowQuantityGood { get { return _IsShowQuantityGood; } set { _IsShowQuantityGood = value; OnPropertyChanged(nameof(IsShowQuantityGood)); } }
        public bool IsShowQuantityBad { get { return _IsShowQuantityBad; } set { _IsShowQuantityBad = value; OnPropertyChanged(nameof(IsShowQuantityBad)); } }

        public bool IsShowCompOT1 { get { return _IsShowCompOT1; } set { _IsShowCompOT1 = value; OnPropertyChanged(nameof(IsShowCompOT1)); } }
        public bool IsShowCompOT2 { get { return _IsShowCompOT2; } set { _IsShowCompOT2 = value; OnPropertyChanged(nameof(IsShowCompOT2)); } }
        public bool IsShowCompOT3 { get { return _IsShowCompOT3; } set { _IsShowCompOT3 = value; OnPropertyChanged(nameof(IsShowCompOT3)); } }
        public bool IsShowCompOT4 { get { return _IsShowCompOT4; } set { _IsShowCompOT4 = value; OnPropertyChanged(nameof(IsShowCompOT4)); } }
        public bool IsShowCompOT5 { get { return _IsShowCompOT5; } set { _IsShowCompOT5 = value; OnPropertyChanged(nameof(IsShowCompOT5)); } }
        public bool IsShowCompTotalOT { get { return _IsShowCompTotalOT; } set { _IsShowCompTotalOT = value; OnPropertyChanged(nameof(IsShowCompTotalOT)); } }


        /// <summary>
        /// The caption for the Product Units "Good" value
        /// </summary>
        public string QuantityGoodCaption
        {
            get { return _quantityGoodCaption; }
            set
            {
                _quantityGoodCaption = value;
                OnPropertyChanged(nameof(QuantityGoodCaption));
            }
        }
        private string _quantityGoodCaption;

        /// <summary>
        /// The caption for the Product Units "Scrap" value
        /// </summary>
        public string QuantityScrapCaption
        {
            get { return _quantityScrapCaption; }
            set
            {
                _quantityScrapCaption = value;
                OnPropertyChanged(nameof(QuantityScrapCaption));
            }
        }
        private string _quantityScrapCaption;


        private int _Row2Width;
        private int _Row3Width;
        private int _Row4Width;
        private int _Row5Width;
        private int _Row6Width;
        private int _Row7Width;
        private int _Row8Width;
        private int _Row9Width;
        private int _Row10Width;
        private int _Row11Width;
        private int _Row12Width;
        private int _Row13Width;
        private int _Row14Width;
        private int _Row15Width;
        private int _Row16Width;
        #endregion
    }
}
