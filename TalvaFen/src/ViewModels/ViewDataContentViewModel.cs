/*
 * Shows the records of one local table at a time in a Zumero DataGrid, with one loader method per
 * table that reads its data through App.Context. A caller first runs LoadHeader for a table; it
 * splits that table's comma-separated column list into the shared HeaderArr, pads it to 47 entries
 * with "-1" and publishes it through the Column1_Header to Column47_Header properties. The
 * matching GetDataSource_ method then gives zero width to every grid column whose header is "-1"
 * and adds one WordPair per record, each field turned into a string in header order. Two timers,
 * each in its own field, close the screen after a delay, and two back commands close it on demand.
 */
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using FenteRio.Data.Models.AdminConsoleModel;
using FenteRio.Data.Models.Base.FunctionKeyModel;
using FenteRio.Data.Models.EmployeeModel;
using FenteRio.Data.Models.GroupModel;
using FenteRio.Data.Models.LockoutModel;
using FenteRio.Data.Models.PayPolicyModel;
using FenteRio.Data.Models.ProfileModel;
using FenteRio.Data.Models.PunchModel;
using FenteRio.Data.Models.ScheduleModel;
using PortableResources.Resources;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace TalvaFen.ViewModels
{
    /// <summary>
    /// HeaderArr is the only state shared between LoadHeader and the loaders, so LoadHeader must
    /// run for the same table before its loader sets column widths. If it has not run, the widths
    /// follow the headers of whichever table was loaded last, or the three-entry starting array.
    /// Columns are matched purely by position: header index i, grid column i and WordPair property
    /// Column(i+1) must all describe the same field.
    /// </summary>
    public class ViewDataContentViewModel : CommonUI.ViewModels.BaseViewModel
    {
        ObservableCollection<DataContentList> _DataContentLists;
        /// <summary>
        /// The setter raises a change notification on every assignment, including when the same
        /// collection is assigned again, so bound views always re-read the value.
        /// </summary>
        public ObservableCollection<DataContentList> DataContentLists { get { return _DataContentLists; } set { _DataContentLists = value; OnPropertyChanged(nameof(DataContentLists)); } }

        /// <summary>
        /// BackTap removes the page directly beneath this one from the navigation stack and then
        /// closes this screen. BackOnePageTap only closes this screen, leaving the rest of the
        /// stack as it was.
        /// </summary>
        public ICommand BackTap { get; set; }
        public ICommand BackOnePageTap { get; set; }

        /// <summary>
        /// PageDisplayTimer and CloseOnePageTimer are held in separate fields, and each has its own
        /// Enable and Disable pair. Starting or stopping one therefore never touches the other, and
        /// both can run at the same time.
        /// </summary>
        Timer_PageDisplay PageDisplayTimer;
        Timer_PageDisplay CloseOnePageTimer;

        /// <summary>
        /// 47 is the length of the longest column list, ProfileDB_ColumnNames, and the number of
        /// Column properties on WordPair and of ColumnN_Header properties. FillHeader pads shorter
        /// lists to this length, so LoadHeader can always read indexes 0 through 46.
        /// </summary>
        int MaxCol = 47;
                
        /// <summary>
        /// Starting value with only three entries. LoadHeader replaces it before reading indexes up
        /// to 46, and every loader indexes it by grid column. Until LoadHeader has run, a grid with
        /// more than three columns would read past its end.
        /// </summary>
        string[] HeaderArr = new string[] { "", "", "" };

        /// <summary>
        /// Each list gives a table's fields in the order its loader assigns them to Column1,
        /// Column2 and so on, so a name's position here is its grid column. Adding, removing or
        /// reordering a name needs the same change in the loader's WordPair initializer. This list
        /// has 32 names: 12 fixed fields, then cGroup1 to cGroup20 in Column13 to Column32.
        /// </summary>
        string EmployeeDB_ColumnNames = "cID,iSeq,nCardNumber,cSSN,cFirstName,cLastName,cImage,NameSort,dHireDate,dTerminateDate,iAccessSeq,lAllAccess,cGroup1,cGroup2,cGroup3,cGroup4,cGroup5,cGroup6,cGroup7,cGroup8,cGroup9,cGroup10,cGroup11,cGroup12,cGroup13,cGroup14,cGroup15,cGroup16,cGroup17,cGroup18,cGroup19,cGroup20";
        /// <summary>
        /// 17 names, matching the Column1 to Column17 values set by GetDataSource_Punch. After
        /// padding, grid indexes 17 to 46 carry "-1" and are hidden.
        /// </summary>
        string PunchDB_ColumnNames = "ID,cEmployeeID,cEmployeeSeqs,cGroups,cPunchType,nPayCode,nAmount,nQuantityGood,nQuantityBad,lIsTransfer,lUploaded,cSupervisorID,dPunchDate,dSupervisorPunchDate,cGPS,nEmployeeKeyType,cMealLockoutEnabled";
        /// <summary>
        /// 10 names, matching GetDataSource_FunctionKey, which fills Column1 to Column10.
        /// FillHeader pads the remaining 37 entries with "-1".
        /// </summary>
        string FunctionKeyDB_ColumnNames = "iFunctionKeySeq,iFunctionKeyTemplateID,iAccessSeq,nCode,nEmployeeKeyType,nPayCode,nTemplateType,cDescription,cGroupNumbers,cOrder";
        /// <summary>
        /// Exactly 47 names. FillHeader therefore returns this list unpadded, and no grid column is
        /// hidden for the profile table. cUserName, cPassword and cAdminPassword sit at columns 10,
        /// 11 and 34, which GetDataSource_Profile fills with asterisks instead of the stored
        /// values.
        /// </summary>
        string ProfileDB_ColumnNames = "iSeq,iSiteID,iClockID,cClockDescription,iDeviceSetupSeq,cDeviceID,cDeviceDescription,cDeviceType,cClientID,cUserName,cPassword,cAuthenticationID,cIPAddress,tAuthenticationExprired,cClockPrompt,iLanguage,iEmployeeKeyType,lValidGroups,lDaylightSave,lDaylighSavingPast,iDateFormat,iHourFormat,iEmpIDSize,lAtestTimesheet,iCardSize,iPunchElapsedTimeout,iKeyPressTimeout,iMessageDisplayTimeout,lLockout,lEmployeeScheduleLockout,lEmployeePunchLockout,lEmployeeMultClockLockout,cScheduleLockoutMessage,cAdminPassword,lPushType,iPushTimeInterval,iMaxPunchCountForPush,lSyncType,iSyncTimeInterval,cModel,lScheduleDataSync,iScheduleTimeInterval,iLastOutPunchSyncInterval,lPrivateMessage,lBreakMealPrimiumWaive,nKeepMaxUploadedPunchCount,lEmployeeLockoutValidate";
        /// <summary>
        /// 6 names for GetDataSource_EmployeeLockout, which fills Column1 to Column6.
        /// </summary>
        string EmployeeLockoutDB_ColumnNames = "iEmployeeSeq,lLockIn,lLockOut,nGraceIn,nGraceOut,nLockoutType";
        /// <summary>
        /// 20 names: six lock settings followed by a start and end minute pair for each weekday
        /// from Sunday to Saturday. This matches Column1 to Column20 in
        /// GetDataSource_GlobalLockout.
        /// </summary>
        string GlobalLockoutDB_ColumnNames = "nLockoutType,cLockMessage,lLockIn,lLockOut,nGraceIn,nGraceOut,nSunStartMinutes,nSunEndMinutes,nMonStartMinutes,nMonEndMinutes,nTueStartMinutes,nTueEndMinutes,nWedStartMinutes,nWedEndMinutes,nThuStartMinutes,nThuEndMinutes,nFriStartMinutes,nFriEndMinutes,nSatStartMinutes,nSatEndMinutes";
        /// <summary>
        /// 9 names in the same order as GetDataSource_PayPolicy's Column1 to Column9.
        /// </summary>
        string PayPolicyDB_ColumnNames = "iPayPolicySeq,nPayPolicy,lMealLock,lMultiMealLockout,lOffClockLockout,nMealLockDuration,nMealStartGrace,cDescription,cMealMessage";
        /// <summary>
        /// Only 2 names, so after padding, indexes 2 to 46 are "-1" and only the first two grid
        /// columns keep their width.
        /// </summary>
        string GroupDB_ColumnNames = "iGroupNumber,cGroupCaption";
        /// <summary>
        /// 9 names. nGPSLatitude and nGPSLongitude are at columns 7 and 8 in
        /// GetDataSource_GroupValue.
        /// </summary>
        string GroupValueDB_ColumnNames = "iGroupNumber,iGroupUserType,iGroupValueSeq,cGroupValue,cGroupDisplayText,cGroupValueDescription,nGPSLatitude,nGPSLongitude,iUpdate";
        /// <summary>
        /// 7 names for GetDataSource_LockoutSchedule: the employee and schedule keys, the work
        /// date, then the shift and meal start and end times.
        /// </summary>
        string LockoutScheduleDB_ColumnNames = "iEmployeeSeq,iScheduleSeq,dWorkDate,tStartTime,tEndTime,tMealStartTime,tMealEndTime";

        /// <summary>
        /// The constructor stores the navigation object that both back commands and
        /// OnPunchTimerTick use to find and remove pages. Any exception raised while building the
        /// object shows the unexpected-error message and is reported through PostError instead of
        /// escaping to the page.
        /// </summary>
        public ViewDataContentViewModel(INavigation navigation)
        {
            try
            {
                // CheckNetworkStatus runs before _navigation and the commands are set. If it
                // throws, the catch below runs and the object is left without navigation or
                // commands.
                CheckNetworkStatus();
                _navigation = navigation;

                // The lambda is not inside the constructor's try block. An exception from it is
                // raised when the command executes, not when the view model is created.
                BackTap = new Command(() =>
                {
                    // NavigationStack.Count - 2 is the page directly below the one on top, so this
                    // needs at least two pages on the stack. With one page, the index is -1 and
                    // indexing fails.
                    var page = _navigation.NavigationStack[_navigation.NavigationStack.Count - 2];
                    // The page below is removed first, while this screen is still on top.
                    // CloseCurrentScreen then runs against a stack that no longer contains it.
                    _navigation.RemovePage(page);
                    CloseCurrentScreen();                    
                });

                BackOnePageTap = new Command(() =>
                {
                    // This is the same call BackTap makes after removing a page, and the same call
                    // the ten-minute timer makes when it fires.
                    CloseCurrentScreen();
                });
            }
            catch (Exception ex)
            {
                // The user sees the generic unexpected-error text, and the exception itself goes
                // to PostError for reporting.
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// FillHeader turns a comma-separated list into an array of at least MaxCol entries when
        /// the list is shorter than MaxCol. Every padded or empty slot becomes the marker "-1",
        /// which the loaders read as "hide this column". Lists of MaxCol names or more come back
        /// exactly as String.Split produces them.
        /// </summary>
        private string[] FillHeader(string Header_ORG) {
            // An empty input skips the padding and falls through to the last return. Split on ""
            // yields a one-element array holding the empty string, which is shorter than
            // LoadHeader needs.
            if (Header_ORG != "")
            {
                // String.Split with ',' keeps empty fields. For example, "a,,b" gives three
                // entries, the middle one empty, and that entry is turned into "-1" below.
                string[] s_Arr = Header_ORG.Split(',');

                // Example: GroupDB_ColumnNames has 2 names, 2 < 47, so this branch builds a
                // 47-slot array. The 45 trailing slots start as null.
                if (s_Arr.Length < MaxCol)
                {
                    // A new array of MaxCol slots starts with every slot null. Only the first
                    // s_Arr.Length slots are overwritten by the copy.
                    string[] newArray = new string[MaxCol];
                    try
                    {
                        // The copy puts the split names at indexes 0 to s_Arr.Length - 1, leaving
                        // the rest null for the loop to fill.
                        Array.Copy(s_Arr, 0, newArray, 0, s_Arr.Length);
                        // The loop visits all MaxCol slots, so both the trailing nulls and any
                        // empty names inside the list become "-1". Example: for the group list,
                        // indexes 0 and 1 keep their names and indexes 2 to 46 become "-1".
                        for (int i = 0; i < MaxCol; i++)
                        {
                            // A null slot comes from the padding, while an empty string comes from
                            // two adjacent commas or a trailing comma in the source list. Both get
                            // the same marker.
                            if (newArray[i] == null)
                            {
                                newArray[i] = "-1";
                            }
                            else if (newArray[i] == "")
                            {
                                newArray[i] = "-1";
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure is reported, but newArray is still returned, possibly with
                        // some slots still null. LoadHeader would then fail on ToString for such a
                        // slot.
                        PostError(ex);
                    }

                    // A padded array always has exactly MaxCol entries, which is what LoadHeader's
                    // fixed indexes 0 to 46 require.
                    return newArray;
                }
                // Lists of 47 or more names return the raw split. Empty names in such a list stay
                // empty rather than becoming "-1", and any entries past index 46 are never read by
                // LoadHeader.
                return Header_ORG.Split(',');
            }
            return Header_ORG.Split(',');
        }

        /// <summary>
        /// LoadHeader picks the column list for TableName, runs it through FillHeader into
        /// HeaderArr, then copies entries 0 to 46 into the 47 header properties so bound labels
        /// update. It must run before a loader for the same table, because the loaders read
        /// HeaderArr to decide which columns to hide.
        /// </summary>
        public void LoadHeader(FenteRio.Data.Enumerations.ViewTableName TableName)
        {
            // A TableName with no case here leaves HeaderArr unchanged, so the headers and later
            // column widths stay those of the previous table, or of the three-entry start value.
            switch (TableName)
            {
                case FenteRio.Data.Enumerations.ViewTableName.EMPLOYEE:
                    HeaderArr = FillHeader(EmployeeDB_ColumnNames);
                    break;
                case FenteRio.Data.Enumerations.ViewTableName.PUNCH:
                    HeaderArr = FillHeader(PunchDB_ColumnNames);
                    break;
                case FenteRio.Data.Enumerations.ViewTableName.FUNCTIONKEY:
                    HeaderArr = FillHeader(FunctionKeyDB_ColumnNames);
                    break;
                case FenteRio.Data.Enumerations.ViewTableName.PROFILE:
                    HeaderArr = FillHeader(ProfileDB_ColumnNames);
                    break;
                case FenteRio.Data.Enumerations.ViewTableName.EMPLOYEELOCKOUT:
                    HeaderArr = FillHeader(EmployeeLockoutDB_ColumnNames);
                    break;
                case FenteRio.Data.Enumerations.ViewTableName.GROUP:
                    HeaderArr = FillHeader(GroupDB_ColumnNames);
                    break;
                case FenteRio.Data.Enumerations.ViewTableName.GROUPVALUE:
                    HeaderArr = FillHeader(GroupValueDB_ColumnNames);
                    break;
                case FenteRio.Data.Enumerations.ViewTableName.LOCKOUTSCHEDULE:
                    HeaderArr = FillHeader(LockoutScheduleDB_ColumnNames);
                    break;
                case FenteRio.Data.Enumerations.ViewTableName.GLOBALLOCKOUT:
                    HeaderArr = FillHeader(GlobalLockoutDB_ColumnNames);
                    break;
                case FenteRio.Data.Enumerations.ViewTableName.PAYPOLICY:
                    HeaderArr = FillHeader(PayPolicyDB_ColumnNames);
                    break;
            }

            // These assignments read fixed indexes 0 to 46, so HeaderArr must hold at least 47
            // entries here. Trim removes spaces around each name, and padded slots appear as the
            // text "-1". ToString on a string returns the same string, so a null slot would throw
            // here.
            Column1_Header = HeaderArr[0].ToString().Trim();
            Column2_Header = HeaderArr[1].ToString().Trim();
            Column3_Header = HeaderArr[2].ToString().Trim();
            Column4_Header = HeaderArr[3].ToString().Trim();
            Column5_Header = HeaderArr[4].ToString().Trim();
            Column6_Header = HeaderArr[5].ToString().Trim();
            Column7_Header = HeaderArr[6].ToString().Trim();
            Column8_Header = HeaderArr[7].ToString().Trim();
            Column9_Header = HeaderArr[8].ToString().Trim();
            Column10_Header = HeaderArr[9].ToString().Trim();

            // Columns 11 to 20 by table: for the employee list these are iAccessSeq, lAllAccess
            // and cGroup1 to cGroup8. For punches they run from lUploaded to cMealLockoutEnabled
            // at Column17, then "-1" from Column18 onward.
            Column11_Header = HeaderArr[10].ToString().Trim();
            Column12_Header = HeaderArr[11].ToString().Trim();
            Column13_Header = HeaderArr[12].ToString().Trim();
            Column14_Header = HeaderArr[13].ToString().Trim();
            Column15_Header = HeaderArr[14].ToString().Trim();
            Column16_Header = HeaderArr[15].ToString().Trim();
            Column17_Header = HeaderArr[16].ToString().Trim();
            Column18_Header = HeaderArr[17].ToString().Trim();
            Column19_Header = HeaderArr[18].ToString().Trim();
            Column20_Header = HeaderArr[19].ToString().Trim();

            // Columns 21 to 30 are the "-1" marker for every table except employee (cGroup9 to
            // cGroup18) and profile (iDateFormat to lEmployeeScheduleLockout).
            Column21_Header = HeaderArr[20].ToString().Trim();
            Column22_Header = HeaderArr[21].ToString().Trim();
            Column23_Header = HeaderArr[22].ToString().Trim();
            Column24_Header = HeaderArr[23].ToString().Trim();
            Column25_Header = HeaderArr[24].ToString().Trim();
            Column26_Header = HeaderArr[25].ToString().Trim();
            Column27_Header = HeaderArr[26].ToString().Trim();
            Column28_Header = HeaderArr[27].ToString().Trim();
            Column29_Header = HeaderArr[28].ToString().Trim();
            Column30_Header = HeaderArr[29].ToString().Trim();

            // From Column31 onward, only employee and profile carry names. Employee ends with
            // cGroup19 and cGroup20 at Column31 and Column32, after which its headers are "-1".
            Column31_Header = HeaderArr[30].ToString().Trim();
            Column32_Header = HeaderArr[31].ToString().Trim();
            Column33_Header = HeaderArr[32].ToString().Trim();
            Column34_Header = HeaderArr[33].ToString().Trim();
            Column35_Header = HeaderArr[34].ToString().Trim();
            Column36_Header = HeaderArr[35].ToString().Trim();
            Column37_Header = HeaderArr[36].ToString().Trim();
            Column38_Header = HeaderArr[37].ToString().Trim();
            Column39_Header = HeaderArr[38].ToString().Trim();
            Column40_Header = HeaderArr[39].ToString().Trim();

            // Columns 41 to 47 come only from the profile list, ending with
            // lEmployeeLockoutValidate at Column47_Header. Every other table shows "-1" here.
            Column41_Header = HeaderArr[40].ToString().Trim();
            Column42_Header = HeaderArr[41].ToString().Trim();
            Column43_Header = HeaderArr[42].ToString().Trim();
            Column44_Header = HeaderArr[43].ToString().Trim();
            Column45_Header = HeaderArr[44].ToString().Trim();
            Column46_Header = HeaderArr[45].ToString().Trim();
            Column47_Header = HeaderArr[46].ToString().Trim();
        }

        /// <summary>
        /// This loader is async void, so the caller cannot await it or catch its exceptions. Rows
        /// appear only after the local employee list has been read. Unlike the other loaders, it
        /// sets the width of every column, not just the hidden ones.
        /// </summary>
        public async void GetDataSource_Employee(Zumero.DataGrid dg) {
            // Rows can still be null on the first load. Existing rows are cleared before the
            // await, so the grid shows no stale data while the new list is read.
            if (dg.Rows != null)
            {
                dg.Rows.Clear();
            }

            // The employee list is requested with the CARDNUMBER key type. No null check follows,
            // so the foreach below assumes a non-null result.
            var employees = await App.Context.GetEmployeeListFromLocal(FenteRio.Data.Enumerations.EmployeeKeyType.CARDNUMBER);
            // A fresh collection replaces the one just cleared, so the grid's Rows always refers
            // to the collection being filled below.
            dg.Rows = new ObservableCollection<object>();

            // The loop runs over the grid's columns and reads HeaderArr at the same index. The
            // grid must therefore have no more columns than HeaderArr has entries, 47 after
            // LoadHeader.
            for (int i = 0; i <= dg.Columns.Count - 1; i++)
            {
                // With the 32-name employee list, indexes 32 to 46 hold "-1", so grid columns 33
                // to 47 are given zero width.
                if (HeaderArr[i] == "-1")
                {
                    dg.Columns[i].Width = 0;
                }
                else
                {
                    // Columns with a real header are set to 200 here. The other loaders never set
                    // a non-zero width, so they keep whatever width each column already has.
                    dg.Columns[i].Width = 200;
                }
            }

            // Each record becomes one WordPair whose ColumnN matches position N of
            // EmployeeDB_ColumnNames. Convert.ToString formats numbers and dates with the current
            // culture, and WordPair columns 33 to 47 are left at their default.
            foreach (var e in employees)
            {
                dg.Rows.Add(new WordPair { Column1 = e.cID,
                                           Column2 = Convert.ToString(e.iSeq),
                                           Column3 = Convert.ToString(e.nCardNumber),
                                           Column4 = string.IsNullOrEmpty(e.cSSN?.Trim()) ? e.cSSN : "****",
                                           Column5 = e.cFirstName,
                                           Column6 = e.cLastName,
                                           Column7 = e.cImage,
                                           Column8 = Convert.ToString(e.NameSort),
                                           Column9 = Convert.ToString(e.dHireDate),
                                           Column10 = Convert.ToString(e.dTerminateDate),
                                           Column11 = Convert.ToString(e.iAccessSeq),
                                           Column12 = Convert.ToString(e.lAllAccess),
                                           Column13 = e.cGroup1,
                                           Column14 = e.cGroup2,
                                           Column15 = e.cGroup3,
                                           Column16 = e.cGroup4,
                                           Column17 = e.cGroup5,
                                           Column18 = e.cGroup6,
                                           Column19 = e.cGroup7,
                                           Column20 = e.cGroup8,
                                           Column21 = e.cGroup9,
                                           Column22 = e.cGroup10,
                                           Column23 = e.cGroup11,
                                           Column24 = e.cGroup12,
                                           Column25 = e.cGroup13,
                                           Column26 = e.cGroup14,
                                           Column27 = e.cGroup15,
                                           Column28 = e.cGroup16,
                                           Column29 = e.cGroup17,
                                           Column30 = e.cGroup18,
                                           Column31 = e.cGroup19,
                                           Column32 = e.cGroup20
                                         });
            }
        }

        /// <summary>
        /// GetDataSource_Punch reads the punch records of the Sent data type and shows one row per
        /// punch in PunchDB_ColumnNames order. It only hides "-1" columns and does not set widths
        /// for the named ones.
        /// </summary>
        public async void GetDataSource_Punch(Zumero.DataGrid dg)
        {
            // The rows are cleared before the await, so the grid is empty while punches load and
            // stays empty if none come back.
            if (dg.Rows != null)
            {
                dg.Rows.Clear();
            }

            // The two arguments, the Sent punch data type and 0, are passed to App.Context
            // unchanged.
            var data = await App.Context.GetPunches(FenteRio.Data.Enumerations.PunchDataType.Sent, 0);
            // A null result returns before Rows is replaced, so the grid keeps the cleared
            // collection, or null if it had none.
            if (data == null) return;
            // The ObservableCollection constructor copies the returned items into a new
            // collection, which the foreach below walks.
            ObservableCollection<MobilePunch> punches = new ObservableCollection<MobilePunch>(data);
            dg.Rows = new ObservableCollection<object>();

            // Only "-1" columns are changed. For the 17-name punch list that is grid indexes 17 to
            // 46; columns 0 to 16 keep their current width.
            for (int i = 0; i <= dg.Columns.Count - 1; i++)
            {
                if (HeaderArr[i] == "-1")
                {
                    dg.Columns[i].Width = 0;
                }
            }

            // Every field goes through Convert.ToString, so numeric, flag and date fields become
            // culture-formatted text in Column1 to Column17.
            foreach (var e in punches)
            {
                dg.Rows.Add(new WordPair
                {
                    Column1 = Convert.ToString(e.ID),
                    Column2 = Convert.ToString(e.cEmployeeID),
                    Column3 = Convert.ToString(e.cEmployeeSeqs),
                    Column4 = Convert.ToString(e.cGroups),
                    Column5 = Convert.ToString(e.cPunchType),
                    Column6 = Convert.ToString(e.nPayCode),
                    Column7 = Convert.ToString(e.nAmount),
                    Column8 = Convert.ToString(e.nQuantityGood),
                    Column9 = Convert.ToString(e.nQuantityBad),
                    Column10 = Convert.ToString(e.lIsTransfer),
                    Column11 = Convert.ToString(e.lUploaded),
                    Column12 = Convert.ToString(e.cSupervisorID),
                    Column13 = Convert.ToString(e.dPunchDate),
                    Column14 = Convert.ToString(e.dSupervisorPunchDate),
                    Column15 = Convert.ToString(e.cGPS),
                    Column16 = Convert.ToString(e.nEmployeeKeyType),
                    Column17 = Convert.ToString(e.cMealLockoutEnabled)
                });
            }
        }
        
        /// <summary>
        /// GetDataSource_FunctionKey loads function-key records and shows one row each across
        /// Column1 to Column10, following FunctionKeyDB_ColumnNames.
        /// </summary>
        public async void GetDataSource_FunctionKey(Zumero.DataGrid dg)
        {
            if (dg.Rows != null)
            {
                dg.Rows.Clear();
            }

            // The returned collection is used directly with no copy, unlike the punch loader.
            var data = await App.Context.GetFunctionKey();
            // On null the method ends with the grid's rows cleared but not replaced.
            if (data == null) return;
            ObservableCollection<FunctionKey> functionkeys = data;
            dg.Rows = new ObservableCollection<object>();

            // With 10 names, indexes 10 to 46 are "-1", so every grid column after the tenth gets
            // zero width.
            for (int i = 0; i <= dg.Columns.Count - 1; i++)
            {
                if (HeaderArr[i] == "-1")
                {
                    dg.Columns[i].Width = 0;
                }
            }

            foreach (var e in functionkeys)
            {
                dg.Rows.Add(new WordPair
                {
                    Column1 = Convert.ToString(e.iFunctionKeySeq),
                    Column2 = Convert.ToString(e.iFunctionKeyTemplateID),
                    Column3 = Convert.ToString(e.iAccessSeq),
                    Column4 = Convert.ToString(e.nCode),
                    Column5 = Convert.ToString(e.nEmployeeKeyType),
                    Column6 = Convert.ToString(e.nPayCode),
                    Column7 = Convert.ToString(e.nTemplateType),
                    Column8 = Convert.ToString(e.cDescription),
                    Column9 = Convert.ToString(e.cGroupNumbers),
                    Column10 = Convert.ToString(e.cOrder)
                });
            }
        }
        
        /// <summary>
        /// GetDataSource_Profile shows the single clock profile as one row across all 47 columns.
        /// The profile list fills HeaderArr without padding, so the width loop finds no "-1" and
        /// hides nothing.
        /// </summary>
        public async void GetDataSource_Profile(Zumero.DataGrid dg)
        {
            if (dg.Rows != null)
            {
                dg.Rows.Clear();
            }

            // GetClockProfile returns one ClockProfile rather than a collection, which is why no
            // loop follows.
            var data = await App.Context.GetClockProfile();
            // If there is no profile, the method returns with the grid's rows cleared.
            if (data == null) return;
            ClockProfile profiles = data;
            dg.Rows = new ObservableCollection<object>();

            // Because ProfileDB_ColumnNames has exactly 47 names, this loop changes no widths when
            // LoadHeader ran for the profile table.
            for (int i = 0; i <= dg.Columns.Count - 1; i++)
            {
                if (HeaderArr[i] == "-1")
                {
                    dg.Columns[i].Width = 0;
                }
            }

            // Column10, Column11 and Column34 are set to five asterisks instead of the values at
            // those positions: cUserName, cPassword and cAdminPassword in ProfileDB_ColumnNames.
            // Every other column shows the matching profile property.
            dg.Rows.Add(new WordPair
            {
                Column1 = Convert.ToString(profiles.iSeq),
                Column2 = Convert.ToString(profiles.iSiteID),
                Column3 = Convert.ToString(profiles.iClockID),
                Column4 = Convert.ToString(profiles.cClockDescription),
                Column5 = Convert.ToString(profiles.iDeviceSetupSeq),
                Column6 = Convert.ToString(profiles.cDeviceID),
                Column7 = Convert.ToString(profiles.cDeviceDescription),
                Column8 = Convert.ToString(profiles.cDeviceType),
                Column9 = Convert.ToString(profiles.cClientID),
                Column10 = "*****",
                Column11 = "*****",
                Column12 = Convert.ToString(profiles.cAuthenticationID),
                Column13 = Convert.ToString(profiles.cIPAddress),
                Column14 = Convert.ToString(profiles.tAuthenticationExprired),
                Column15 = Convert.ToString(profiles.cClockPrompt),
                Column16 = Convert.ToString(profiles.iLanguage),
                Column17 = Convert.ToString(profiles.iEmployeeKeyType),
                Column18 = Convert.ToString(profiles.lValidGroups),
                Column19 = Convert.ToString(profiles.lDaylightSave),
                Column20 = Convert.ToString(profiles.lDaylighSavingPast),
                Column21 = Convert.ToString(profiles.iDateFormat),
                Column22 = Convert.ToString(profiles.iHourFormat),
                Column23 = Convert.ToString(profiles.iEmpIDSize),
                Column24 = Convert.ToString(profiles.lAtestTimesheet),
                Column25 = Convert.ToString(profiles.iCardSize),
                Column26 = Convert.ToString(profiles.iPunchElapsedTimeout),
                Column27 = Convert.ToString(profiles.iKeyPressTimeout),
                Column28 = Convert.ToString(profiles.iMessageDisplayTimeout),
                Column29 = Convert.ToString(profiles.lLockout),
                Column30 = Convert.ToString(profiles.lEmployeeScheduleLockout),
                Column31 = Convert.ToString(profiles.lEmployeePunchLockout),
                Column32 = Convert.ToString(profiles.lEmployeeMultClockLockout),
                Column33 = Convert.ToString(profiles.cScheduleLockoutMessage),
                Column34 = "*****",
                Column35 = Convert.ToString(profiles.lPushType),
                Column36 = Convert.ToString(profiles.iPushTimeInterval),
                Column37 = Convert.ToString(profiles.iMaxPunchCountForPush),
                Column38 = Convert.ToString(profiles.lSyncType),
                Column39 = Convert.ToString(profiles.iSyncTimeInterval),
                Column40 = Convert.ToString(profiles.cModel),
                Column41 = Convert.ToString(profiles.lScheduleDataSync),
                Column42 = Convert.ToString(profiles.iScheduleTimeInterval),
                Column43 = Convert.ToString(profiles.iLastOutPunchSyncInterval),
                Column44 = Convert.ToString(profiles.lPrivateMessage),
                Column45 = Convert.ToString(profiles.lBreakMealPrimiumWaive),
                Column46 = Convert.ToString(profiles.nKeepMaxUploadedPunchCount),
                Column47 = Convert.ToString(profiles.lEmployeeLockoutValidate)
            });
        }

        /// <summary>
        /// GetDataSource_EmployeeLockout shows one row per employee lockout record in Column1 to
        /// Column6, following EmployeeLockoutDB_ColumnNames.
        /// </summary>
        public async void GetDataSource_EmployeeLockout(Zumero.DataGrid dg)
        {
            if (dg.Rows != null)
            {
                dg.Rows.Clear();
            }

            var data = await App.Context.GetEmployeeLockout();
            // The early return on null leaves the grid with no rows, the same as the other
            // collection loaders.
            if (data == null) return;
            ObservableCollection<EmployeeLockout> employeelockouts = data;
            dg.Rows = new ObservableCollection<object>();

            // Indexes 6 to 46 are "-1" for this 6-name list, so only the first six grid columns
            // keep their width.
            for (int i = 0; i <= dg.Columns.Count - 1; i++)
            {
                if (HeaderArr[i] == "-1")
                {
                    dg.Columns[i].Width = 0;
                }
            }

            // The lock flags and grace values are turned into text with Convert.ToString; the
            // record values themselves are not changed.
            foreach (var e in employeelockouts)
            {
                dg.Rows.Add(new WordPair
                {
                    Column1 = Convert.ToString(e.iEmployeeSeq),
                    Column2 = Convert.ToString(e.lLockIn),
                    Column3 = Convert.ToString(e.lLockOut),
                    Column4 = Convert.ToString(e.nGraceIn),
                    Column5 = Convert.ToString(e.nGraceOut),
                    Column6 = Convert.ToString(e.nLockoutType)
                });
            }
        }
        
        /// <summary>
        /// GetDataSource_Group shows group numbers and captions, the narrowest table here, with
        /// only two named columns.
        /// </summary>
        public async void GetDataSource_Group(Zumero.DataGrid dg)
        {
            if (dg.Rows != null)
            {
                dg.Rows.Clear();
            }

            // No argument is passed, so the whole set returned by GetGroup is shown.
            var data = await  App.Context.GetGroup();
            if (data == null) return;
            ObservableCollection<Group> groups = data;
            dg.Rows = new ObservableCollection<object>();

            // For the 2-name group list, every grid column from index 2 onward is given zero
            // width.
            for (int i = 0; i <= dg.Columns.Count - 1; i++)
            {
                if (HeaderArr[i] == "-1")
                {
                    dg.Columns[i].Width = 0;
                }
            }

            // Each group fills only Column1 and Column2, and the other 45 WordPair columns keep
            // their default.
            foreach (var e in groups)
            {
                dg.Rows.Add(new WordPair
                {
                    Column1 = Convert.ToString(e.iGroupNumber),
                    Column2 = Convert.ToString(e.cGroupCaption)
                });
            }
        }
        
        /// <summary>
        /// GetDataSource_GroupValue shows group values, including their GPS latitude and longitude,
        /// in Column1 to Column9.
        /// </summary>
        public async void GetDataSource_GroupValue(Zumero.DataGrid dg)
        {
            if (dg.Rows != null)
            {
                dg.Rows.Clear();
            }

            // The argument 0 is passed to GetGroupValues unchanged.
            var data = await App.Context.GetGroupValues(0);
            if (data == null) return;
            ObservableCollection<GroupValue> groupvalues = data;
            dg.Rows = new ObservableCollection<object>();

            // Indexes 9 to 46 hold "-1" for this 9-name list and are hidden.
            for (int i = 0; i <= dg.Columns.Count - 1; i++)
            {
                if (HeaderArr[i] == "-1")
                {
                    dg.Columns[i].Width = 0;
                }
            }

            // Latitude and longitude go through Convert.ToString, so the decimal separator follows
            // the current culture.
            foreach (var e in groupvalues)
            {
                dg.Rows.Add(new WordPair
                {
                    Column1 = Convert.ToString(e.iGroupNumber),
                    Column2 = Convert.ToString(e.iGroupUserType),
                    Column3 = Convert.ToString(e.iGroupValueSeq),
                    Column4 = Convert.ToString(e.cGroupValue),
                    Column5 = Convert.ToString(e.cGroupDisplayText),
                    Column6 = Convert.ToString(e.cGroupValueDescription),
                    Column7 = Convert.ToString(e.nGPSLatitude),
                    Column8 = Convert.ToString(e.nGPSLongitude),
                    Column9 = Convert.ToString(e.iUpdate)
                });
            }
        }

        /// <summary>
        /// GetDataSource_PayPolicy shows meal-lock settings per pay policy in Column1 to Column9,
        /// following PayPolicyDB_ColumnNames.
        /// </summary>
        public async void GetDataSource_PayPolicy(Zumero.DataGrid dg)
        {
            if (dg.Rows != null)
            {
                dg.Rows.Clear();
            }

            // If the call returns null, the method returns after clearing the rows.
            var data = await App.Context.GetPayPolicy();
            if (data == null) return;
            ObservableCollection<PayPolicy> paypolicies = data;
            dg.Rows = new ObservableCollection<object>();

            // As with the group-value list, 9 names leave grid indexes 9 to 46 hidden.
            for (int i = 0; i <= dg.Columns.Count - 1; i++)
            {
                if (HeaderArr[i] == "-1")
                {
                    dg.Columns[i].Width = 0;
                }
            }

            // The boolean lock flags and numeric durations are turned into text here, and the
            // description and meal message are shown as text.
            foreach (var e in paypolicies)
            {
                dg.Rows.Add(new WordPair
                {
                    Column1 = Convert.ToString(e.iPayPolicySeq),
                    Column2 = Convert.ToString(e.nPayPolicy),
                    Column3 = Convert.ToString(e.lMealLock),
                    Column4 = Convert.ToString(e.lMultiMealLockout),
                    Column5 = Convert.ToString(e.lOffClockLockout),
                    Column6 = Convert.ToString(e.nMealLockDuration),
                    Column7 = Convert.ToString(e.nMealStartGrace),
                    Column8 = Convert.ToString(e.cDescription),
                    Column9 = Convert.ToString(e.cMealMessage)
                });
            }
        }

        /// <summary>
        /// GetDataSource_LockoutSchedule shows one row per employee schedule entry, with the work
        /// date and four time fields in Column3 to Column7.
        /// </summary>
        public async void GetDataSource_LockoutSchedule(Zumero.DataGrid dg)
        {
            if (dg.Rows != null)
            {
                dg.Rows.Clear();
            }

            // The whole returned schedule set is shown.
            var data = await App.Context.GetLockoutSchedule();
            if (data == null) return;
            ObservableCollection<LockoutSchedule> lockoutschedules = data;
            dg.Rows = new ObservableCollection<object>();

            // 7 names leave grid indexes 7 to 46 as "-1" and hidden.
            for (int i = 0; i <= dg.Columns.Count - 1; i++)
            {
                if (HeaderArr[i] == "-1")
                {
                    dg.Columns[i].Width = 0;
                }
            }

            // Convert.ToString formats the date and time fields with the current culture.
            foreach (var e in lockoutschedules)
            {
                dg.Rows.Add(new WordPair
                {
                    Column1 = Convert.ToString(e.iEmployeeSeq),
                    Column2 = Convert.ToString(e.iScheduleSeq),
                    Column3 = Convert.ToString(e.dWorkDate),
                    Column4 = Convert.ToString(e.tStartTime),
                    Column5 = Convert.ToString(e.tEndTime),
                    Column6 = Convert.ToString(e.tMealStartTime),
                    Column7 = Convert.ToString(e.tMealEndTime)
                });
            }
        }
        
        /// <summary>
        /// GetDataSource_GlobalLockout shows the single global lockout record as one row of 20
        /// columns. It is the only loader whose whole body is inside try/catch, so its failures are
        /// reported instead of escaping the async void method.
        /// </summary>
        public async void GetDataSource_GlobalLockout(Zumero.DataGrid dg)
        {
            try
            {
                if (dg.Rows != null)
                {
                    dg.Rows.Clear();
                }

                // GetGlobalLockout returns one GlobalLockout rather than a collection, so exactly
                // one row is added.
                var data = await App.Context.GetGlobalLockout();
                if (data == null) return;
                GlobalLockout globallockouts = data;
                dg.Rows = new ObservableCollection<object>();

                // The bound i < Count covers the same indexes as the other loaders' i <= Count -
                // 1. Grid indexes 20 to 46 are hidden for this 20-name list.
                for (int i = 0; i < dg.Columns.Count; i++)
                {
                    if (HeaderArr[i] == "-1")
                    {
                        dg.Columns[i].Width = 0;
                    }
                }

                // Columns 7 to 20 hold start and end minutes in pairs, Sunday first and Saturday
                // last, matching GlobalLockoutDB_ColumnNames.
                dg.Rows.Add(new WordPair
                {
                    Column1 = Convert.ToString(globallockouts.nLockoutType),
                    Column2 = Convert.ToString(globallockouts.cLockMessage),
                    Column3 = Convert.ToString(globallockouts.lLockIn),
                    Column4 = Convert.ToString(globallockouts.lLockOut),
                    Column5 = Convert.ToString(globallockouts.nGraceIn),
                    Column6 = Convert.ToString(globallockouts.nGraceOut),
                    Column7 = Convert.ToString(globallockouts.nSunStartMinutes),
                    Column8 = Convert.ToString(globallockouts.nSunEndMinutes),
                    Column9 = Convert.ToString(globallockouts.nMonStartMinutes),
                    Column10 = Convert.ToString(globallockouts.nMonEndMinutes),
                    Column11 = Convert.ToString(globallockouts.nTueStartMinutes),
                    Column12 = Convert.ToString(globallockouts.nTueEndMinutes),
                    Column13 = Convert.ToString(globallockouts.nWedStartMinutes),
                    Column14 = Convert.ToString(globallockouts.nWedEndMinutes),
                    Column15 = Convert.ToString(globallockouts.nThuStartMinutes),
                    Column16 = Convert.ToString(globallockouts.nThuEndMinutes),
                    Column17 = Convert.ToString(globallockouts.nFriStartMinutes),
                    Column18 = Convert.ToString(globallockouts.nFriEndMinutes),
                    Column19 = Convert.ToString(globallockouts.nSatStartMinutes),
                    Column20 = Convert.ToString(globallockouts.nSatEndMinutes)
                });
            }
            catch (Exception ex)
            {
                // Errors are reported only; no message is shown to the user, unlike the
                // constructor and timer callbacks.
                PostError(ex);
            }
        }

        /// <summary>
        /// LoadData sets IsBusy while InitData runs. It is async void, so callers cannot wait for
        /// it to finish.
        /// </summary>
        public async void LoadData()
        {
            IsBusy = true;
            await InitData();
            // IsBusy goes back to false only if InitData completes without throwing.
            IsBusy = false;
        }

        /// <summary>
        /// InitData has an empty body, so the task it returns is already complete and IsBusy is
        /// reset at once.
        /// </summary>
        public async Task InitData() {
        }

        #region PageDisplayTimer
        /// <summary>
        /// EnableTimer starts PageDisplayTimer, which calls OnTick, and through it
        /// OnPunchTimerTick, when it fires. An existing timer is fully disabled and replaced, so at
        /// most one page-display timer is held at a time.
        /// </summary>
        public void EnableTimer()
        {
            try
            {
                // The existing timer is stopped, disposed and cleared by DisableTimer before the
                // new one is created.
                if (PageDisplayTimer != null)
                {
                    DisableTimer();
                    PageDisplayTimer = new Timer_PageDisplay();
                }
                else
                {
                    PageDisplayTimer = new Timer_PageDisplay();
                }

                PageDisplayTimer.TimerEnabled = true;
                // The interval is 6000 ms times the profile's iKeyPressTimeout. For example, a
                // value of 5 gives 30000 ms, and a value of 0 gives 0 ms.
                PageDisplayTimer.IntervalInMilliSeconds = (6000 * App.Context.ClockProfile.iKeyPressTimeout);
                // The first run is delayed 500 ms after Timing is called.
                PageDisplayTimer.DelayStartInMilliSeconds = 500;
                // OnTick is handed to Timing with null as the second argument, which OnTick
                // ignores.
                PageDisplayTimer.Timing(OnTick, null);
            }
            catch (Exception ex)
            {
                PostError(ex);
            }
        }

        /// <summary>
        /// DisableTimer stops and disposes PageDisplayTimer and clears the field. It is safe to
        /// call when no timer exists, since a null field skips every step.
        /// </summary>
        public void DisableTimer()
        {
            try
            {
                if (PageDisplayTimer != null)
                {
                    // TimerEnabled is cleared before StopTiming and Dispose, so the timer is
                    // marked off before it is released.
                    PageDisplayTimer.TimerEnabled = false;
                    PageDisplayTimer.StopTiming();
                    PageDisplayTimer.Dispose();
                    if (PageDisplayTimer != null)
                    {
                        // Clearing the field lets EnableTimer take its "no timer" branch next time
                        // and keeps the disposed timer from being used again.
                        PageDisplayTimer = null;
                    }
                }
            }
            catch (Exception ex)
            {
                PostError(ex);
            }
        }

        /// <summary>
        /// OnPunchTimerTick removes the page below this one, closes the screen and stops the
        /// page-display timer. It always returns false, and OnTick ignores the result. Any failure
        /// shows the unexpected-error message.
        /// </summary>
        bool OnPunchTimerTick()
        {
            try
            {
                // As with BackTap, this needs at least two pages on the navigation stack, since
                // Count - 2 is the page directly below the top.
                var page = _navigation.NavigationStack[_navigation.NavigationStack.Count - 2];
                _navigation.RemovePage(page);

                CloseScreen();
                // StopTiming is called but the timer is not disposed or cleared, so a later
                // EnableTimer still finds it and disables it first.
                PageDisplayTimer.StopTiming();               
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);                
            }
            return false;
        }

        /// <summary>
        /// OnTick is the callback given to PageDisplayTimer. It wraps OnPunchTimerTick in a second
        /// try/catch, although that method already catches its own exceptions.
        /// </summary>
        private void OnTick(Object args)
        {
            try
            {
                OnPunchTimerTick();
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        #endregion

        #region CloseOnePageTimer

        /// <summary>
        /// EnableTimer_CloseOnePage starts a timer that closes this screen through
        /// CloseCurrentScreen after ten minutes. Like EnableTimer, it disables and replaces any
        /// timer already held in CloseOnePageTimer.
        /// </summary>
        public void EnableTimer_CloseOnePage()
        {
            try
            {
                if (CloseOnePageTimer != null)
                {
                    DisableTimer_CloseOnePage();
                    CloseOnePageTimer = new Timer_PageDisplay();
                }
                else
                {
                    CloseOnePageTimer = new Timer_PageDisplay();
                }

                CloseOnePageTimer.TimerEnabled = true;
                // 600000 ms is 10 × 60 × 1000, so both the interval and the start delay are ten
                // minutes. The first close happens ten minutes after this call, not at once.
                CloseOnePageTimer.IntervalInMilliSeconds = (600000); // 10 Minutes
                CloseOnePageTimer.DelayStartInMilliSeconds = (600000); // 10 Minutes
                // OnTick_CloseOnePage becomes the callback, again with null as the second
                // argument.
                CloseOnePageTimer.Timing(OnTick_CloseOnePage, null);
            }
            catch (Exception ex)
            {
                PostError(ex);
            }
        }

        /// <summary>
        /// DisableTimer_CloseOnePage stops, disposes and clears CloseOnePageTimer, mirroring
        /// DisableTimer, and does nothing when no timer exists.
        /// </summary>
        public void DisableTimer_CloseOnePage()
        {
            try
            {
                if (CloseOnePageTimer != null)
                {
                    CloseOnePageTimer.TimerEnabled = false;
                    CloseOnePageTimer.StopTiming();
                    // After Dispose, the field is cleared below so EnableTimer_CloseOnePage
                    // creates a fresh timer next time.
                    CloseOnePageTimer.Dispose();
                    if (CloseOnePageTimer != null)
                    {
                        CloseOnePageTimer = null;
                    }
                }
            }
            catch (Exception ex)
            {
                PostError(ex);
            }
        }

        /// <summary>
        /// OnTick_CloseOnePage is the ten-minute callback. It only calls CloseCurrentScreen and,
        /// unlike OnPunchTimerTick, does not remove the page beneath.
        /// </summary>
        private void OnTick_CloseOnePage(Object args)
        {
            try
            {
                CloseCurrentScreen();
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// CloseCurrentScreen is shared by both back commands and the ten-minute timer. It awaits
        /// CloseScreen4Clock and then stops CloseOnePageTimer if one exists. Because it is async
        /// void, callers continue before the screen has closed.
        /// </summary>
        public async void CloseCurrentScreen()
        {
            try
            {                
                // The await comes before the timer is stopped, so if CloseScreen4Clock throws, the
                // catch runs and the ten-minute timer keeps running.
                await CloseScreen4Clock();

                if (CloseOnePageTimer != null)
                {
                    // The timer is stopped but not disposed or cleared. EnableTimer_CloseOnePage
                    // will still find it and release it before starting a new one.
                    CloseOnePageTimer.StopTiming();
                }
            }
            catch (Exception ex)
            {
                PostError(ex);
            }
        }
        #endregion

        bool _IsGridVisible;
        /// <summary>
        /// IsGridVisible raises a change notification on every set, so a bound grid's visibility
        /// follows each assignment.
        /// </summary>
        public bool IsGridVisible
        {
            get
            {
                return _IsGridVisible;
            }
            set
            {
                _IsGridVisible = value;
                OnPropertyChanged(nameof(IsGridVisible));
            }
        }

        string _Title_NEWS;
        /// <summary>
        /// Title_NEWS is a bindable text value that notifies on every set like the other
        /// properties.
        /// </summary>
        public string Title_NEWS
        {
            get
            {
                return _Title_NEWS;
            }
            set
            {
                _Title_NEWS = value;
                OnPropertyChanged(nameof(Title_NEWS));
            }
        }

        #region DataGrid_Struct
        /// <summary>
        /// WordPair is one grid row: 47 string columns matching MaxCol, plus ButtonText and Action.
        /// As a BindableObject, each value is stored through a BindableProperty whose default mode
        /// is TwoWay. Loaders set only the columns their table uses, and the rest keep the default
        /// value.
        /// </summary>
        public class WordPair : BindableObject
        {
            public string Column1 { get { return (string)GetValue(Column1Property); } set { SetValue(Column1Property, value); } }
            /// <summary>
            /// Each BindableProperty is registered under nameof its CLR property, so the binding
            /// name and the property name stay the same if one is renamed through the IDE.
            /// </summary>
            public static readonly BindableProperty Column1Property = BindableProperty.Create(propertyName: nameof(Column1), returnType: typeof(string), declaringType: typeof(WordPair), defaultBindingMode: BindingMode.TwoWay);

            public string Column2 { get { return (string)GetValue(Column2Property); } set { SetValue(Column2Property, value); } }
            public static readonly BindableProperty Column2Property = BindableProperty.Create(propertyName: nameof(Column2), returnType: typeof(string), declaringType: typeof(WordPair), defaultBindingMode: BindingMode.TwoWay);

            public string Column3 { get { return (string)GetValue(Column3Property); } set { SetValue(Column3Property, value); } }
            public static readonly BindableProperty Column3Property = BindableProperty.Create(propertyName: nameof(Column3), returnType: typeof(string), declaringType: typeof(WordPair), defaultBindingMode: BindingMode.TwoWay);

            public string Column4 { get { return (string)GetValue(Column4Property); } set { SetValue(Column4Property, value); } }
            public static readonly BindableProperty Column4Property = BindableProperty.Create(propertyName: nameof(Column4), returnType: typeof(string), declaringType: typeof(WordPair), defaultBindingMode: BindingMode.TwoWay);

            public string Column5 { get { return (string)GetValue(Column5Property); } set { SetValue(Column5Property, value); } }
            public static readonly BindableProperty Column5Property = BindableProperty.Create(propertyName: nameof(Column5), returnType: typeof(string), declaringType: typeof(WordPair), defaultBindingMode: BindingMode.TwoWay);

            public string Column6 { get { return (string)GetValue(Column6Property); } set { SetValue(Column6Property, value); } }
            public static readonly BindableProperty Column6Property = BindableProperty.Create(propertyName: nameof(Column6), returnType: typeof(string), declaringType: typeof(WordPair), defaultBindingMode: BindingMode.TwoWay);

            public string Column7 { get { return (string)GetValue(Column7Property); } set { SetValue(Column7Property, value); } }
            public static readonly BindableProperty Column7Property = BindableProperty.Create(propertyName: nameof(Column7), returnType: typeof(string), declaringType: typeof(WordPair), defaultBindingMode: BindingMode.TwoWay);

            public string Column8 { get { return (string)GetValue(Column8Property); } set { SetValue(Column8Property, value); } }
            public static readonly BindableProperty Column8Property = BindableProperty.Create(propertyName: nameof(Column8), returnType: typeof(string), declaringType: typeof(WordPair), defaultBindingMode: BindingMode.TwoWay);

            public string Column9 { get { return (string)GetValue(Column9Property); } set { SetValue(Column9Property, value); } }
            public static readonly BindableProperty Column9Property = BindableProperty.Create(propertyName: nameof(Column9), returnType: typeof(string), declaringType: typeof(WordPair), defaultBindingMode: BindingMode.TwoWay);

            public string Column10 { get { return (string)GetValue(Column10Property); } set { SetValue(Column10Property, value); } }
            /// <summary>
            /// Column10 is where the profile loader writes asterisks in place of cUserName; in
            /// other tables it holds the tenth field, such as dTerminateDate for employees.
            /// </summary>
            public static readonly BindableProperty Column10Property = BindableProperty.Create(propertyName: nameof(Column10), returnType: typeof(string), declaringType: typeof(WordPair), defaultBindingMode: BindingMode.TwoWay);

            public string Column11 { get { return (string)GetValue(Column11Property); } set { SetValue(Column11Property, value); } }
            public static readonly BindableProperty Column11Property = BindableProperty.Create(propertyName: nameof(Column11), returnType: typeof(string), declaringType: typeof(WordPair), defaultBindingMode: BindingMode.TwoWay);

            public string Column12 { get { return (string)GetValue(Column12Property); } set { SetValue(Column12Property, value); } }
            public static readonly BindableProperty Column12Property = BindableProperty.Create(propertyName: nameof(Column12), returnType: typeof(string), declaringType: typeof(WordPair), defaultBindingMode: BindingMode.TwoWay);

            public string Column13 { get { return (string)GetValue(Column13Property); } set { SetValue(Column13Property, value); } }
            public static readonly BindableProperty Column13Property = BindableProperty.Create(propertyName: nameof(Column13), returnType: typeof(string), declaringType: typeof(WordPair), defaultBindingMode: BindingMode.TwoWay);

            public string Column14 { get { return (string)GetValue(Column14Property); } set { SetValue(Column14Property, value); } }
            public static readonly BindableProperty Column14Property = BindableProperty.Create(propertyName: nameof(Column14), returnType: typeof(string), declaringType: typeof(WordPair), defaultBindingMode: BindingMode.TwoWay);

            public string Column15 { get { return (string)GetValue(Column15Property); } set { SetValue(Column15Property, value); } }
            public static readonly BindableProperty Column15Property = BindableProperty.Create(propertyName: nameof(Column15), returnType: typeof(string), declaringType: typeof(WordPair), defaultBindingMode: BindingMode.TwoWay);

            public string Column16 { get { return (string)GetValue(Column16Property); } set { SetValue(Column16Property, value); } }
            public static readonly BindableProperty Column16Property = BindableProperty.Create(propertyName: nameof(Column16), returnType: typeof(string), declaringType: typeof(WordPair), defaultBindingMode: BindingMode.TwoWay);

            public string Column17 { get { return (string)GetValue(Column17Property); } set { SetValue(Column17Property, value); } }
            public static readonly BindableProperty Column17Property = BindableProperty.Create(propertyName: nameof(Column17), returnType: typeof(string), declaringType: typeof(WordPair), defaultBindingMode: BindingMode.TwoWay);

            public string Column18 { get { return (string)GetValue(Column18Property); } set { SetValue(Column18Property, value); } }
            public static readonly BindableProperty Column18Property = BindableProperty.Create(propertyName: nameof(Column18), returnType: typeof(string), declaringType: typeof(WordPair), defaultBindingMode: BindingMode.TwoWay);

            public string Column19 { get { return (string)GetValue(Column19Property); } set { SetValue(Column19Property, value); } }
            public static readonly BindableProperty Column19Property = BindableProperty.Create(propertyName: nameof(Column19), returnType: typeof(string), declaringType: typeof(WordPair), defaultBindingMode: BindingMode.TwoWay);

            public string Column20 { get { return (string)GetValue(Column20Property); } set { SetValue(Column20Property, value); } }
            public static readonly BindableProperty Column20Property = BindableProperty.Create(propertyName: nameof(Column20), returnType: typeof(string), declaringType: typeof(WordPair), defaultBindingMode: BindingMode.TwoWay);

            public string Column21 { get { return (string)GetValue(Column21Property); } set { SetValue(Column21Property, value); } }
            public static readonly BindableProperty Column21Property = BindableProperty.Create(propertyName: nameof(Column21), returnType: typeof(string), declaringType: typeof(WordPair), defaultBindingMode: BindingMode.TwoWay);

            public string Column22 { get { return (string)GetValue(Column22Property); } set { SetValue(Column22Property, value); } }
            public static readonly BindableProperty Column22Property = BindableProperty.Create(propertyName: nameof(Column22), returnType: typeof(string), declaringType: typeof(WordPair), defaultBindingMode: BindingMode.TwoWay);

            public string Column23 { get { return (string)GetValue(Column23Property); } set { SetValue(Column23Property, value); } }
            public static readonly BindableProperty Column23Property = BindableProperty.Create(propertyName: nameof(Column23), returnType: typeof(string), declaringType: typeof(WordPair), defaultBindingMode: BindingMode.TwoWay);

            public string Column24 { get { return (string)GetValue(Column24Property); } set { SetValue(Column24Property, value); } }
            public static readonly BindableProperty Column24Property = BindableProperty.Create(propertyName: nameof(Column24), returnType: typeof(string), declaringType: typeof(WordPair), defaultBindingMode: BindingMode.TwoWay);

            public string Column25 { get { return (string)GetValue(Column25Property); } set { SetValue(Column25Property, value); } }
            public static readonly BindableProperty Column25Property = BindableProperty.Create(propertyName: nameof(Column25), returnType: typeof(string), declaringType: typeof(WordPair), defaultBindingMode: BindingMode.TwoWay);

            public string Column26 { get { return (string)GetValue(Column26Property); } set { SetValue(Column26Property, value); } }
            /// <summary>
            /// Column26 is set only by the employee loader (cGroup14) and the profile loader
            /// (iPunchElapsedTimeout).
            /// </summary>
            public static readonly BindableProperty Column26Property = BindableProperty.Create(propertyName: nameof(Column26), returnType: typeof(string), declaringType: typeof(WordPair), defaultBindingMode: BindingMode.TwoWay);

            public string Column27 { get { return (string)GetValue(Column27Property); } set { SetValue(Column27Property, value); } }
            public static readonly BindableProperty Column27Property = BindableProperty.Create(propertyName: nameof(Column27), returnType: typeof(string), declaringType: typeof(WordPair), defaultBindingMode: BindingMode.TwoWay);

            public string Column28 { get { return (string)GetValue(Column28Property); } set { SetValue(Column28Property, value); } }
            public static readonly BindableProperty Column28Property = BindableProperty.Create(propertyName: nameof(Column28), returnType: typeof(string), declaringType: typeof(WordPair), defaultBindingMode: BindingMode.TwoWay);

            public string Column29 { get { return (string)GetValue(Column29Property); } set { SetValue(Column29Property, value); } }
            public static readonly BindableProperty Column29Property = BindableProperty.Create(propertyName: nameof(Column29), returnType: typeof(string), declaringType: typeof(WordPair), defaultBindingMode: BindingMode.TwoWay);

            public string Column30 { get { return (string)GetValue(Column30Property); } set { SetValue(Column30Property, value); } }
            public static readonly BindableProperty Column30Property = BindableProperty.Create(propertyName: nameof(Column30), returnType: typeof(string), declaringType: typeof(WordPair), defaultBindingMode: BindingMode.TwoWay);

            public string Column31 { get { return (string)GetValue(Column31Property); } set { SetValue(Column31Property, value); } }
            public static readonly BindableProperty Column31Property = BindableProperty.Create(propertyName: nameof(Column31), returnType: typeof(string), declaringType: typeof(WordPair), defaultBindingMode: BindingMode.TwoWay);

            public string Column32 { get { return (string)GetValue(Column32Property); } set { SetValue(Column32Property, value); } }
            public static readonly BindableProperty Column32Property = BindableProperty.Create(propertyName: nameof(Column32), returnType: typeof(string), declaringType: typeof(WordPair), defaultBindingMode: BindingMode.TwoWay);

            public string Column33 { get { return (string)GetValue(Column33Property); } set { SetValue(Column33Property, value); } }
            public static readonly BindableProperty Column33Property = BindableProperty.Create(propertyName: nameof(Column33), returnType: typeof(string), declaringType: typeof(WordPair), defaultBindingMode: BindingMode.TwoWay);

            public string Column34 { get { return (string)GetValue(Column34Property); } set { SetValue(Column34Property, value); } }
            /// <summary>
            /// Column34 is set only by the profile loader, always to five asterisks, at the
            /// cAdminPassword position.
            /// </summary>
            public static readonly BindableProperty Column34Property = BindableProperty.Create(propertyName: nameof(Column34), returnType: typeof(string), declaringType: typeof(WordPair), defaultBindingMode: BindingMode.TwoWay);

            public string Column35 { get { return (string)GetValue(Column35Property); } set { SetValue(Column35Property, value); } }
            public static readonly BindableProperty Column35Property = BindableProperty.Create(propertyName: nameof(Column35), returnType: typeof(string), declaringType: typeof(WordPair), defaultBindingMode: BindingMode.TwoWay);

            public string Column36 { get { return (string)GetValue(Column36Property); } set { SetValue(Column36Property, value); } }
            public static readonly BindableProperty Column36Property = BindableProperty.Create(propertyName: nameof(Column36), returnType: typeof(string), declaringType: typeof(WordPair), defaultBindingMode: BindingMode.TwoWay);

            public string Column37 { get { return (string)GetValue(Column37Property); } set { SetValue(Column37Property, value); } }
            public static readonly BindableProperty Column37Property = BindableProperty.Create(propertyName: nameof(Column37), returnType: typeof(string), declaringType: typeof(WordPair), defaultBindingMode: BindingMode.TwoWay);

            public string Column38 { get { return (string)GetValue(Column38Property); } set { SetValue(Column38Property, value); } }
            public static readonly BindableProperty Column38Property = BindableProperty.Create(propertyName: nameof(Column38), returnType: typeof(string), declaringType: typeof(WordPair), defaultBindingMode: BindingMode.TwoWay);

            public string Column39 { get { return (string)GetValue(Column39Property); } set { SetValue(Column39Property, value); } }
            public static readonly BindableProperty Column39Property = BindableProperty.Create(propertyName: nameof(Column39), returnType: typeof(string), declaringType: typeof(WordPair), defaultBindingMode: BindingMode.TwoWay);

            public string Column40 { get { return (string)GetValue(Column40Property); } set { SetValue(Column40Property, value); } }
            public static readonly BindableProperty Column40Property = BindableProperty.Create(propertyName: nameof(Column40), returnType: typeof(string), declaringType: typeof(WordPair), defaultBindingMode: BindingMode.TwoWay);

            public string Column41 { get { return (string)GetValue(Column41Property); } set { SetValue(Column41Property, value); } }
            public static readonly BindableProperty Column41Property = BindableProperty.Create(propertyName: nameof(Column41), returnType: typeof(string), declaringType: typeof(WordPair), defaultBindingMode: BindingMode.TwoWay);

            public string Column42 { get { return (string)GetValue(Column42Property); } set { SetValue(Column42Property, value); } }
            public static readonly BindableProperty Column42Property = BindableProperty.Create(propertyName: nameof(Column42), returnType: typeof(string), declaringType: typeof(WordPair), defaultBindingMode: BindingMode.TwoWay);

            public string Column43 { get { return (string)GetValue(Column43Property); } set { SetValue(Column43Property, value); } }
            public static readonly BindableProperty Column43Property = BindableProperty.Create(propertyName: nameof(Column43), returnType: typeof(string), declaringType: typeof(WordPair), defaultBindingMode: BindingMode.TwoWay);

            public string Column44 { get { return (string)GetValue(Column44Property); } set { SetValue(Column44Property, value); } }
            public static readonly BindableProperty Column44Property = BindableProperty.Create(propertyName: nameof(Column44), returnType: typeof(string), declaringType: typeof(WordPair), defaultBindingMode: BindingMode.TwoWay);

            public string Column45 { get { return (string)GetValue(Column45Property); } set { SetValue(Column45Property, value); } }
            public static readonly BindableProperty Column45Property = BindableProperty.Create(propertyName: nameof(Column45), returnType: typeof(string), declaringType: typeof(WordPair), defaultBindingMode: BindingMode.TwoWay);

            public string Column46 { get { return (string)GetValue(Column46Property); } set { SetValue(Column46Property, value); } }
            public static readonly BindableProperty Column46Property = BindableProperty.Create(propertyName: nameof(Column46), returnType: typeof(string), declaringType: typeof(WordPair), defaultBindingMode: BindingMode.TwoWay);

            public string Column47 { get { return (string)GetValue(Column47Property); } set { SetValue(Column47Property, value); } }
            /// <summary>
            /// Column47 is the last column and is set only from the profile's
            /// lEmployeeLockoutValidate, the 47th name in ProfileDB_ColumnNames.
            /// </summary>
            public static readonly BindableProperty Column47Property = BindableProperty.Create(propertyName: nameof(Column47), returnType: typeof(string), declaringType: typeof(WordPair), defaultBindingMode: BindingMode.TwoWay);

            public string ButtonText { get { return (string)GetValue(ButtonTextProperty); } set { SetValue(ButtonTextProperty, value); } }
            /// <summary>
            /// ButtonText and Action are not set by any loader in this class, so they keep their
            /// default value.
            /// </summary>
            public static readonly BindableProperty ButtonTextProperty = BindableProperty.Create(propertyName: nameof(ButtonText), returnType: typeof(string), declaringType: typeof(WordPair), defaultBindingMode: BindingMode.TwoWay);

            public Action Action { get { return (Action)GetValue(ActionProperty); } set { SetValue(ActionProperty, value); } }
            public static readonly BindableProperty ActionProperty = BindableProperty.Create(propertyName: nameof(Action), returnType: typeof(Action), declaringType: typeof(WordPair), defaultBindingMode: BindingMode.TwoWay);
            public WordPair()
            {
                PropertyChanged += (object sender, System.ComponentModel.PropertyChangedEventArgs e) =>
                {
                };
            }
        }
        #endregion

        #region Input String
        string _Column1_Header;
        /// <summary>
        /// Column1_Header is bound header text set by LoadHeader from HeaderArr[0]: cID for
        /// employees, ID for punches, iSeq for the profile. Like every header property here, it
        /// notifies on each set.
        /// </summary>
        public string Column1_Header
        {
            get
            {
                return _Column1_Header;
            }
            set
            {
                _Column1_Header = value;
                OnPropertyChanged(nameof(Column1_Header));
            }
        }

        string _Column2_Header;
        /// <summary>
        /// Column2_Header receives HeaderArr[1], the second name of the chosen list, for example
        /// cGroupCaption for the group table.
        /// </summary>
        public string Column2_Header
        {
            get
            {
                return _Column2_Header;
            }
            set
            {
                _Column2_Header = value;
                OnPropertyChanged(nameof(Column2_Header));
            }
        }

        string _Column3_Header;
        /// <summary>
        /// Column3_Header is the last header filled by the group table's padding, so it shows "-1"
        /// there because that list has only two names.
        /// </summary>
        public string Column3_Header
        {
            get
            {
                return _Column3_Header;
            }
            set
            {
                _Column3_Header = value;
                OnPropertyChanged(nameof(Column3_Header));
            }
        }

        string _Column4_Header;
        /// <summary>
        /// Column4_Header receives HeaderArr[3]: cSSN for employees, cGroups for punches, nCode for
        /// function keys.
        /// </summary>
        public string Column4_Header
        {
            get
            {
                return _Column4_Header;
            }
            set
            {
                _Column4_Header = value;
                OnPropertyChanged(nameof(Column4_Header));
            }
        }

        string _Column5_Header;
        /// <summary>
        /// Column5_Header shows nGraceOut for employee lockouts and nGraceIn for the global
        /// lockout, since the two lists order their grace fields differently.
        /// </summary>
        public string Column5_Header
        {
            get
            {
                return _Column5_Header;
            }
            set
            {
                _Column5_Header = value;
                OnPropertyChanged(nameof(Column5_Header));
            }
        }

        string _Column6_Header;
        /// <summary>
        /// Column6_Header is the last named header for employee lockouts (nLockoutType); from
        /// Column7 on, that table shows "-1".
        /// </summary>
        public string Column6_Header
        {
            get
            {
                return _Column6_Header;
            }
            set
            {
                _Column6_Header = value;
                OnPropertyChanged(nameof(Column6_Header));
            }
        }

        string _Column7_Header;
        /// <summary>
        /// Column7_Header is the last named header for the lockout schedule, tMealEndTime.
        /// </summary>
        public string Column7_Header
        {
            get
            {
                return _Column7_Header;
            }
            set
            {
                _Column7_Header = value;
                OnPropertyChanged(nameof(Column7_Header));
            }
        }

        string _Column8_Header;
        /// <summary>
        /// Column8_Header shows cDescription for function keys and pay policies, and nGPSLongitude
        /// for group values.
        /// </summary>
        public string Column8_Header
        {
            get
            {
                return _Column8_Header;
            }
            set
            {
                _Column8_Header = value;
                OnPropertyChanged(nameof(Column8_Header));
            }
        }

        string _Column9_Header;
        /// <summary>
        /// Column9_Header is the final named header for group values (iUpdate) and pay policies
        /// (cMealMessage).
        /// </summary>
        public string Column9_Header
        {
            get
            {
                return _Column9_Header;
            }
            set
            {
                _Column9_Header = value;
                OnPropertyChanged(nameof(Column9_Header));
            }
        }

        string _Column10_Header;
        /// <summary>
        /// Column10_Header is the last named header for function keys (cOrder); for the profile it
        /// is cUserName, whose values are masked.
        /// </summary>
        public string Column10_Header
        {
            get
            {
                return _Column10_Header;
            }
            set
            {
                _Column10_Header = value;
                OnPropertyChanged(nameof(Column10_Header));
            }
        }

        string _Column11_Header;
        /// <summary>
        /// Column11_Header for the profile is cPassword, whose values are masked; for punches it is
        /// lUploaded.
        /// </summary>
        public string Column11_Header
        {
            get
            {
                return _Column11_Header;
            }
            set
            {
                _Column11_Header = value;
                OnPropertyChanged(nameof(Column11_Header));
            }
        }

        string _Column12_Header;
        /// <summary>
        /// Column12_Header receives HeaderArr[11], for example lAllAccess for employees and
        /// cAuthenticationID for the profile.
        /// </summary>
        public string Column12_Header
        {
            get
            {
                return _Column12_Header;
            }
            set
            {
                _Column12_Header = value;
                OnPropertyChanged(nameof(Column12_Header));
            }
        }

        string _Column13_Header;
        /// <summary>
        /// Column13_Header is cGroup1 for employees, dPunchDate for punches and nWedStartMinutes
        /// for the global lockout.
        /// </summary>
        public string Column13_Header
        {
            get
            {
                return _Column13_Header;
            }
            set
            {
                _Column13_Header = value;
                OnPropertyChanged(nameof(Column13_Header));
            }
        }

        string _Column14_Header;
        /// <summary>
        /// Column14_Header receives HeaderArr[13]: dSupervisorPunchDate for punches,
        /// tAuthenticationExprired for the profile.
        /// </summary>
        public string Column14_Header
        {
            get
            {
                return _Column14_Header;
            }
            set
            {
                _Column14_Header = value;
                OnPropertyChanged(nameof(Column14_Header));
            }
        }

        string _Column15_Header;
        /// <summary>
        /// Column15_Header receives HeaderArr[14], for example cGPS for punches and
        /// nThuStartMinutes for the global lockout.
        /// </summary>
        public string Column15_Header
        {
            get
            {
                return _Column15_Header;
            }
            set
            {
                _Column15_Header = value;
                OnPropertyChanged(nameof(Column15_Header));
            }
        }

        string _Column16_Header;
        /// <summary>
        /// Column16_Header receives HeaderArr[15]: nEmployeeKeyType for punches and iLanguage for
        /// the profile.
        /// </summary>
        public string Column16_Header
        {
            get
            {
                return _Column16_Header;
            }
            set
            {
                _Column16_Header = value;
                OnPropertyChanged(nameof(Column16_Header));
            }
        }

        string _Column17_Header;
        /// <summary>
        /// Column17_Header is the last named header for punches, cMealLockoutEnabled.
        /// </summary>
        public string Column17_Header
        {
            get
            {
                return _Column17_Header;
            }
            set
            {
                _Column17_Header = value;
                OnPropertyChanged(nameof(Column17_Header));
            }
        }

        string _Column18_Header;
        /// <summary>
        /// Column18_Header receives HeaderArr[17], for example nFriEndMinutes for the global
        /// lockout.
        /// </summary>
        public string Column18_Header
        {
            get
            {
                return _Column18_Header;
            }
            set
            {
                _Column18_Header = value;
                OnPropertyChanged(nameof(Column18_Header));
            }
        }

        string _Column19_Header;
        /// <summary>
        /// Column19_Header receives HeaderArr[18]: cGroup7 for employees and lDaylightSave for the
        /// profile.
        /// </summary>
        public string Column19_Header
        {
            get
            {
                return _Column19_Header;
            }
            set
            {
                _Column19_Header = value;
                OnPropertyChanged(nameof(Column19_Header));
            }
        }

        string _Column20_Header;
        /// <summary>
        /// Column20_Header is the last named header for the global lockout, nSatEndMinutes; its
        /// later headers are "-1".
        /// </summary>
        public string Column20_Header
        {
            get
            {
                return _Column20_Header;
            }
            set
            {
                _Column20_Header = value;
                OnPropertyChanged(nameof(Column20_Header));
            }
        }

        string _Column21_Header;
        /// <summary>
        /// From Column21_Header on, only the employee and profile lists supply names; every other
        /// table shows "-1".
        /// </summary>
        public string Column21_Header
        {
            get
            {
                return _Column21_Header;
            }
            set
            {
                _Column21_Header = value;
                OnPropertyChanged(nameof(Column21_Header));
            }
        }

        string _Column22_Header;
        /// <summary>
        /// Column22_Header is cGroup10 for employees and iHourFormat for the profile.
        /// </summary>
        public string Column22_Header
        {
            get
            {
                return _Column22_Header;
            }
            set
            {
                _Column22_Header = value;
                OnPropertyChanged(nameof(Column22_Header));
            }
        }

        string _Column23_Header;
        /// <summary>
        /// Column23_Header receives HeaderArr[22], cGroup11 or iEmpIDSize depending on the table.
        /// </summary>
        public string Column23_Header
        {
            get
            {
                return _Column23_Header;
            }
            set
            {
                _Column23_Header = value;
                OnPropertyChanged(nameof(Column23_Header));
            }
        }

        string _Column24_Header;
        /// <summary>
        /// Column24_Header receives HeaderArr[23], cGroup12 or lAtestTimesheet.
        /// </summary>
        public string Column24_Header
        {
            get
            {
                return _Column24_Header;
            }
            set
            {
                _Column24_Header = value;
                OnPropertyChanged(nameof(Column24_Header));
            }
        }

        string _Column25_Header;
        /// <summary>
        /// Column25_Header receives HeaderArr[24], cGroup13 or iCardSize.
        /// </summary>
        public string Column25_Header
        {
            get
            {
                return _Column25_Header;
            }
            set
            {
                _Column25_Header = value;
                OnPropertyChanged(nameof(Column25_Header));
            }
        }

        string _Column26_Header;
        /// <summary>
        /// Column26_Header receives HeaderArr[25], cGroup14 or iPunchElapsedTimeout.
        /// </summary>
        public string Column26_Header
        {
            get
            {
                return _Column26_Header;
            }
            set
            {
                _Column26_Header = value;
                OnPropertyChanged(nameof(Column26_Header));
            }
        }

        string _Column27_Header;
        /// <summary>
        /// Column27_Header is cGroup15 for employees and iKeyPressTimeout for the profile, the same
        /// value EnableTimer multiplies by 6000.
        /// </summary>
        public string Column27_Header
        {
            get
            {
                return _Column27_Header;
            }
            set
            {
                _Column27_Header = value;
                OnPropertyChanged(nameof(Column27_Header));
            }
        }

        string _Column28_Header;
        /// <summary>
        /// Column28_Header receives HeaderArr[27], cGroup16 or iMessageDisplayTimeout.
        /// </summary>
        public string Column28_Header
        {
            get
            {
                return _Column28_Header;
            }
            set
            {
                _Column28_Header = value;
                OnPropertyChanged(nameof(Column28_Header));
            }
        }

        string _Column29_Header;
        /// <summary>
        /// Column29_Header receives HeaderArr[28], cGroup17 or lLockout.
        /// </summary>
        public string Column29_Header
        {
            get
            {
                return _Column29_Header;
            }
            set
            {
                _Column29_Header = value;
                OnPropertyChanged(nameof(Column29_Header));
            }
        }

        string _Column30_Header;
        /// <summary>
        /// Column30_Header receives HeaderArr[29], cGroup18 or lEmployeeScheduleLockout.
        /// </summary>
        public string Column30_Header
        {
            get
            {
                return _Column30_Header;
            }
            set
            {
                _Column30_Header = value;
                OnPropertyChanged(nameof(Column30_Header));
            }
        }

        string _Column31_Header;
        /// <summary>
        /// Column31_Header receives HeaderArr[30], cGroup19 or lEmployeePunchLockout.
        /// </summary>
        public string Column31_Header
        {
            get
            {
                return _Column31_Header;
            }
            set
            {
                _Column31_Header = value;
                OnPropertyChanged(nameof(Column31_Header));
            }
        }

        string _Column32_Header;
        /// <summary>
        /// Column32_Header is the last named employee header, cGroup20; for the profile it is
        /// lEmployeeMultClockLockout.
        /// </summary>
        public string Column32_Header
        {
            get
            {
                return _Column32_Header;
            }
            set
            {
                _Column32_Header = value;
                OnPropertyChanged(nameof(Column32_Header));
            }
        }

        string _Column33_Header;
        /// <summary>
        /// From Column33_Header on, only the profile list has names; here that is
        /// cScheduleLockoutMessage.
        /// </summary>
        public string Column33_Header
        {
            get
            {
                return _Column33_Header;
            }
            set
            {
                _Column33_Header = value;
                OnPropertyChanged(nameof(Column33_Header));
            }
        }

        string _Column34_Header;
        /// <summary>
        /// Column34_Header is cAdminPassword for the profile, whose values are masked.
        /// </summary>
        public string Column34_Header
        {
            get
            {
                return _Column34_Header;
            }
            set
            {
                _Column34_Header = value;
                OnPropertyChanged(nameof(Column34_Header));
            }
        }

        string _Column35_Header;
        /// <summary>
        /// Column35_Header receives HeaderArr[34], lPushType for the profile.
        /// </summary>
        public string Column35_Header
        {
            get
            {
                return _Column35_Header;
            }
            set
            {
                _Column35_Header = value;
                OnPropertyChanged(nameof(Column35_Header));
            }
        }

        string _Column36_Header;
        /// <summary>
        /// Column36_Header receives HeaderArr[35], iPushTimeInterval for the profile.
        /// </summary>
        public string Column36_Header
        {
            get
            {
                return _Column36_Header;
            }
            set
            {
                _Column36_Header = value;
                OnPropertyChanged(nameof(Column36_Header));
            }
        }

        string _Column37_Header;
        /// <summary>
        /// Column37_Header receives HeaderArr[36], iMaxPunchCountForPush for the profile.
        /// </summary>
        public string Column37_Header
        {
            get
            {
                return _Column37_Header;
            }
            set
            {
                _Column37_Header = value;
                OnPropertyChanged(nameof(Column37_Header));
            }
        }

        string _Column38_Header;
        /// <summary>
        /// Column38_Header receives HeaderArr[37], lSyncType for the profile.
        /// </summary>
        public string Column38_Header
        {
            get
            {
                return _Column38_Header;
            }
            set
            {
                _Column38_Header = value;
                OnPropertyChanged(nameof(Column38_Header));
            }
        }

        string _Column39_Header;
        /// <summary>
        /// Column39_Header receives HeaderArr[38], iSyncTimeInterval for the profile.
        /// </summary>
        public string Column39_Header
        {
            get
            {
                return _Column39_Header;
            }
            set
            {
                _Column39_Header = value;
                OnPropertyChanged(nameof(Column39_Header));
            }
        }

        string _Column40_Header;
        /// <summary>
        /// Column40_Header receives HeaderArr[39], cModel for the profile.
        /// </summary>
        public string Column40_Header
        {
            get
            {
                return _Column40_Header;
            }
            set
            {
                _Column40_Header = value;
                OnPropertyChanged(nameof(Column40_Header));
            }
        }

        string _Column41_Header;
        /// <summary>
        /// Column41_Header receives HeaderArr[40], lScheduleDataSync for the profile.
        /// </summary>
        public string Column41_Header
        {
            get
            {
                return _Column41_Header;
            }
            set
            {
                _Column41_Header = value;
                OnPropertyChanged(nameof(Column41_Header));
            }
        }

        string _Column42_Header;
        /// <summary>
        /// Column42_Header receives HeaderArr[41], iScheduleTimeInterval for the profile.
        /// </summary>
        public string Column42_Header
        {
            get
            {
                return _Column42_Header;
            }
            set
            {
                _Column42_Header = value;
                OnPropertyChanged(nameof(Column42_Header));
            }
        }

        string _Column43_Header;
        /// <summary>
        /// Column43_Header receives HeaderArr[42], iLastOutPunchSyncInterval for the profile.
        /// </summary>
        public string Column43_Header
        {
            get
            {
                return _Column43_Header;
            }
            set
            {
                _Column43_Header = value;
                OnPropertyChanged(nameof(Column43_Header));
            }
        }

        string _Column44_Header;
        /// <summary>
        /// Column44_Header receives HeaderArr[43], lPrivateMessage for the profile.
        /// </summary>
        public string Column44_Header
        {
            get
            {
                return _Column44_Header;
            }
            set
            {
                _Column44_Header = value;
                OnPropertyChanged(nameof(Column44_Header));
            }
        }

        string _Column45_Header;
        /// <summary>
        /// Column45_Header receives HeaderArr[44], lBreakMealPrimiumWaive for the profile.
        /// </summary>
        public string Column45_Header
        {
            get
            {
                return _Column45_Header;
            }
            set
            {
                _Column45_Header = value;
                OnPropertyChanged(nameof(Column45_Header));
            }
        }

        string _Column46_Header;
        /// <summary>
        /// Column46_Header receives HeaderArr[45], nKeepMaxUploadedPunchCount for the profile.
        /// </summary>
        public string Column46_Header
        {
            get
            {
                return _Column46_Header;
            }
            set
            {
                _Column46_Header = value;
                OnPropertyChanged(nameof(Column46_Header));
            }
        }

        string _Column47_Header;
        /// <summary>
        /// Column47_Header receives HeaderArr[46], the highest index LoadHeader reads:
        /// lEmployeeLockoutValidate for the profile and "-1" for every other table.
        /// </summary>
        public string Column47_Header
        {
            get
            {
                return _Column47_Header;
            }
            set
            {
                _Column47_Header = value;
                OnPropertyChanged(nameof(Column47_Header));
            }
        }
        #endregion

        /// <summary>
        /// This nested enum is a separate type from FenteRio.Data.Enumerations.ViewTableName, which
        /// LoadHeader takes. Its two members cannot be passed to LoadHeader without a conversion.
        /// </summary>
        public enum ViewTableName
        {
            EMPLOYEE = 1,
            PUNCH = 2
        };
    }
}
