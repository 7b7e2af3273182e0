/*
 * Backs the expense-entry screens. One view model serves the read-only line page, the edit page,
 * the scan page and the search pickers it pushes. The constructor picks one of four start-up paths
 * from the sheet, line and timesheet sequence numbers, then builds the row layout and group
 * defaults from a comma-separated field list. Editing works on the *Temp properties: EditClicked
 * seeds them from the committed values, and SaveClicked validates them, sends them through
 * App.Context.SaveExpenseDetail and copies them back on success. Group picks live in
 * _selectedGroupValueList and the twenty SelectedGroupItem properties, and views learn of outcomes
 * through MessagingCenter messages.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static CommonUI.Controls.RensaLio;
using System.Threading.Tasks;
using FenteRio.Data.Models.WebApiModel;
using CommonUI.Views;
using FenteRio.DataAccess;
using System.Text.RegularExpressions;
using Plugin.Media.Abstractions;
using Plugin.Media;
using PortableResources;
using PortableResources.Resources;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.ExpenseModel;
using FenteRio.Data.Models.TimesheetModel;
using FenteRio.Data.Models.GroupModel;
using CommonUI.OCR;
using CommonUI.Interface;
using FenteRio.Data.Models.Base.WebApiModel;
using ExpensePeriod = FenteRio.Data.Models.Base.ExpenseModel.ExpensePeriod;
using Group = FenteRio.Data.Models.GroupModel.Group;

namespace CommonUI.ViewModels
{
    /// <summary>
    /// Members not declared here, such as IsBusy, _navigation, CheckNetworkStatus,
    /// CheckNetworkConnection, DisplayError, PostError, CloseScreen and OnPropertyChanged, come
    /// from BaseViewModel. State is written both by commands and by continuations of async void
    /// methods that finish after their callers return. Nothing here locks, so the order in which
    /// those continuations land decides the final values.
    /// </summary>
    public class ExpenseDetailsListViewModel : BaseViewModel
    {
        /// <summary>
        /// Default grid row for each form field, in a fixed order starting at row 3.
        /// InitControlVisibility overwrites the rows of the fields named in the field list with
        /// consecutive numbers, so a field absent from the list keeps its default here and its
        /// Display flag stays false.
        /// </summary>
        private int _DisplayDateRow = 3;
        private int _DisplayGRP1Row = 4;
        private int _DisplayGRP2Row = 5;
        private int _DisplayGRP3Row = 6;
        private int _DisplayGRP4Row = 7;
        private int _DisplayGRP5Row = 8;
        private int _DisplayGRP6Row = 9;
        private int _DisplayGRP7Row = 10;
        private int _DisplayGRP8Row = 11;
        private int _DisplayGRP9Row = 12;
        private int _DisplayGRP10Row = 13;
        private int _DisplayGRP11Row = 14;
        private int _DisplayGRP12Row = 15;
        private int _DisplayGRP13Row = 16;
        private int _DisplayGRP14Row = 17;
        private int _DisplayGRP15Row = 18;
        private int _DisplayGRP16Row = 19;
        private int _DisplayGRP17Row = 20;
        private int _DisplayGRP18Row = 21;
        private int _DisplayGRP19Row = 22;
        private int _DisplayGRP20Row = 23;
        /// <summary>
        /// Expense category, type, charge source, amount, adjusted amount, note and description
        /// follow the twenty group rows in the default order; the adjusted-amount row only moves
        /// when the screen is in mode 3.
        /// </summary>
        private int _DisplayExpCatRow = 24;
        private int _DisplayExpTypeRow = 25;
        private int _DisplayChargeSourceRow = 26;
        private int _DisplayExpAmountRow = 27;
        private int _DisplayAdjAmountRow = 28;
        private int _DisplayNoteRow = 29;
        private int _DisplayExpDescRow = 30;

        /// <summary>
        /// Group linkage rules, fetched once in InitEditViewData. The null test on this field also
        /// decides whether _grpViewModel is created, so the rules and the group picker view model
        /// are always set up together on the first call.
        /// </summary>
        private ObservableCollection<GroupLinkage> _groupLinkageDefinition;
        /// <summary>
        /// The expense line being shown or edited. For a new line it is the caller's object with
        /// iExpenseSeq 0. SaveClicked reads its sequence numbers, falls back to its stored
        /// category, type and charge source, and writes the saved attachment name back into it.
        /// </summary>
        private ExpenseDetail _expenseDetailObj;
        /// <summary>
        /// Twenty slots: after InitializerGroupValue, index i holds group number i + 1. Later steps
        /// replace a slot (InitSelectedGroupValue) or change its fields in place
        /// (InitialGroupValue), and InitGroupValueList then pushes the slots into the
        /// SelectedGroupItem properties.
        /// </summary>
        private List<GroupValue> _selectedGroupValueList;
        /// <summary>
        /// Group assignments of the logged-in employee. GetEmployeeHomeGroup loads them on first
        /// use and then reuses them for every group that SaveClicked has to fill.
        /// </summary>
        private List<EmployeeGroup> _empHomeGroupValueList;
        private string _fieldDefinition; // this string is comma separated
        /// <summary>
        /// Group definitions used for captions. They are taken from App.Context.Groups when that
        /// cache is non-empty, and fetched otherwise.
        /// </summary>
        private ObservableCollection<Group> _groupList;

        /// <summary>
        /// The owning sheet. Its period bounds limit the date in SetExpensePeriod, its approval
        /// status decides IsEdit in LoadFormData, and in modes 2 and 3 it is saved again as the
        /// sheet object.
        /// </summary>
        private ExpenseSheet _pExpenseSheetObj;
        /// <summary>
        /// Optional timesheet entry the expense is created from. When its iTimeSeq is positive it
        /// supplies the starting date and the group values, which are merged before the line's own
        /// values.
        /// </summary>
        private TimesheetDetail _objTimesheetDetail;
        private string _pEmployeeID = "";
        private int _pEmployeeSeq;
        /// <summary>
        /// Every expense type, loaded in InitEditViewData and InitReadOnlyViewData. SaveClicked
        /// scans it by description to find the factor used for the adjusted amount.
        /// </summary>
        private ObservableCollection<ExpenseType> _allExpenseTypeList;
        /// <summary>
        /// Screen mode passed by the caller, with the values listed on GetExpensePeriod. It chooses
        /// the period lookup branch, whether a date may leave the sheet's period, and whether an
        /// adjusted-amount row is laid out.
        /// </summary>
        private int _AddSheetorRecord;
        /// <summary>
        /// SetExpensePeriod acts only while this is true. Nothing in this class sets it, so it has
        /// to be set from outside.
        /// </summary>
        public bool IsFocused;
        /// <summary>
        /// Bounds of the period last returned by the server, null until a lookup succeeds.
        /// Comparing a DateTime with a null DateTime? gives false, so the range checks in
        /// CheckExpensePeriod and SaveClicked treat every date as in range while these are null.
        /// </summary>
        private DateTime? PeriodStartTime, PeriodEndTime;
        public OCR.Expense ocrExpense = new OCR.Expense();
        ImageText imgText;
        OCRProcessing ocrProcessing;
        public bool OCRFilledExpenseDate { get; set; }
        public bool OCRFilledExpenseAmount { get; set; }
        public Color FocusBackgroundColor { get; set; }
        /// <summary>
        /// Captures the synchronization context current at construction. TakePhoto and PickPhoto
        /// run their continuations on it, so the properties they set change on that thread.
        /// TaskScheduler.FromCurrentSynchronizationContext throws InvalidOperationException when
        /// there is no context, and a field initializer runs before the constructor's try block, so
        /// the view model has to be built on the UI thread.
        /// </summary>
        private readonly TaskScheduler _scheduler = TaskScheduler.FromCurrentSynchronizationContext();

        /// <summary>
        /// Search view models used by the focus methods. Each raises an event whose sender is the
        /// picked item, and the _…Clicked handlers below receive it. InitEditViewData creates all
        /// four, so the focus commands only work after that call.
        /// </summary>
        private GroupSearchViewModel _grpViewModel;
        private ExpenseCSSearchViewModel _expCSViewModel;
        private ExpenseSearchViewModel _expViewModel;
        private ExpenseTypeSearchViewModel _expTypeViewModel;

        public ExpenseDetailsListViewModel(INavigation navigation, ExpenseSheet pExpenseSheetObj, ExpenseDetail pExpenseDetailObj, int pEmployeeSeq, string pEmployeeID, int AddSheetorRecord, TimesheetDetail objTimesheetDetail = null)
        {
            try
            {
                // Cleared again at the end of the try block. Several calls below start async work
                // that is still running at that point and sets IsBusy on its own.
                IsBusy = true;
                CheckNetworkStatus();
                _navigation = navigation;
                _expenseDetailObj = pExpenseDetailObj;
                _pExpenseSheetObj = pExpenseSheetObj;
                _pEmployeeSeq = pEmployeeSeq;
                _pEmployeeID = pEmployeeID;
                _AddSheetorRecord = AddSheetorRecord;
                FocusBackgroundColor = Color.FromHex("#FFE87C");
                _objTimesheetDetail = objTimesheetDetail;

                // Resets the shared focus marker in App.Context. The save, cancel, delete, remove
                // and attach actions reset it too.
                App.Context.ExpenseLastFocus = 0;

                // Administrators use the field list stored on the user record, and every other
                // profile uses the one on the employee record. Both are parsed by
                // InitControlVisibility.
                if (App.Context.CurrentProfileType == ProfileType.Administrator)
                {
                    _fieldDefinition = App.Context.Access.User.cExpenseFields;
                }
                else
                {
                    _fieldDefinition = App.Context.Access.Employee.cExpenseFields;
                }
                // The order matters here. InitializerGroupValue creates the twenty slots and
                // display flags that InitControlVisibility writes into. InitControlVisibility is
                // async void, so it returns here at its first await and finishes the group setup
                // later.
                InitializerGroupValue();
                InitControlVisibility();

                // Existing line. LoadFormData fills the committed fields, and the date and period
                // come from the stored expense date. dExpenseDate.Value throws when the line has
                // no date, and the catch reports it.
                if (pExpenseSheetObj.iExpenseSheetSeq > 0 && pExpenseDetailObj.iExpenseSeq > 0)
                {
                    IsDetailNew = false;
                    IsSheetNew = false;
                    LoadFormData(pExpenseDetailObj);
                    Date = _expenseDetailObj.dExpenseDate.Value;
                    DateTemp = _expenseDetailObj.dExpenseDate.Value;
                    // The date goes to the lookup as MM/dd/yyyy in the invariant culture. The
                    // returned task is not awaited, so the constructor carries on while the period
                    // loads.
                    GetExpensePeriod(DateTemp.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture));
                }
                else if (pExpenseSheetObj.iExpenseSheetSeq > 0 && pExpenseDetailObj.iExpenseSeq == 0)
                {
                    // RemoveAttBtn true with IsAttached false is the no-attachment state.
                    // ManageAttachedImage only changes the attachment flags when its first
                    // argument is true, so these calls leave them at their current values.
                    RemoveAttBtn = true;
                    IsAttached = false;
                    ManageAttachedImage(IsAttached, RemoveAttBtn);

                    IsDetailNew = true;
                    IsSheetNew = false;
                    if (_objTimesheetDetail != null && _objTimesheetDetail.iTimeSeq > 0)
                    {
                        Date = _objTimesheetDetail.dWorkDate;
                        DateTemp = _objTimesheetDetail.dWorkDate;
                    }
                    else
                    {
                        Date = _pExpenseSheetObj.dExpensePeriodStart.Value;
                        DateTemp = _pExpenseSheetObj.dExpensePeriodStart.Value;
                    }
                    GetExpensePeriod(DateTemp.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture));
                    // Preselects the category and the type when exactly one choice exists. Both
                    // methods are async void and finish in the background.
                    InitExpenseCategory();
                    InitExpenseType();
                }
                else if (_objTimesheetDetail != null && _objTimesheetDetail.iTimeSeq > 0)
                {
                    RemoveAttBtn = true;
                    IsAttached = false;
                    ManageAttachedImage(IsAttached, RemoveAttBtn);

                    IsDetailNew = true;
                    IsSheetNew = true;
                    ExpShtDescript = "";
                    ExpShtDescriptTemp = "";

                    ProcessingDateInfoFromTimesheet(_objTimesheetDetail);

                    InitExpenseCategory();
                    InitExpenseType();
                }
                else
                {
                    RemoveAttBtn = true;
                    IsAttached = false;
                    ManageAttachedImage(IsAttached, RemoveAttBtn);

                    IsSheetNew = true;
                    IsDetailNew = true;
                    ExpShtDescript = "";
                    ExpShtDescriptTemp = "";
                    GetDefaultPeriod();
                    InitExpenseCategory();
                    InitExpenseType();
                }
                IsBusy = false;
                // Clears the double-save guard, which SaveClicked sets while a save runs.
                isSaveAlreadyClicked = false;
                // The commands are built last. If an earlier step throws, the catch skips this
                // call and every command property stays null.
                InitailCommands();
            }
            catch (System.Exception exc)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(exc);
                IsBusy = false;
            }
        }

        /// <summary>
        /// Copies the timesheet work date into Date and DateTemp and loads its period. It is async
        /// void, so callers do not wait for the period, and errors are shown here instead of being
        /// thrown.
        /// </summary>
        private async void ProcessingDateInfoFromTimesheet(TimesheetDetail timesheetDetail)
        {
            try
            {
                if ((timesheetDetail != null) && (timesheetDetail.iTimeSeq > 0))
                {
                    Date = timesheetDetail.dWorkDate;
                    DateTemp = timesheetDetail.dWorkDate;
                    await GetExpensePeriod(DateTemp.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture));
                }
            }
            catch (System.Exception exc)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(exc);
            }
        }

        /// <summary>
        /// Creates every bindable command. Group focus commands 1 to 8 read the slot at index 0 to
        /// 7 and open the picker for that slot's group number, doing nothing when the list is
        /// shorter; groups 9 to 20 get no command here.
        /// </summary>
        public void InitailCommands()
        {
            try
            {
                EditAction = new Command(() => { EditClicked(); });
                // Save and cancel first reset the focus marker and send
                // ChangeBackgroundColorAllWhite, so the views can clear any highlighted field
                // before the screen changes.
                SaveAction = new Command(() => { App.Context.ExpenseLastFocus = 0; MessagingCenter.Send<ExpenseDetailsListViewModel>(this, "ChangeBackgroundColorAllWhite"); SaveClicked(); });
                DeleteAction = new Command(() => { App.Context.ExpenseLastFocus = 0; DeleteClicked(); });
                CancelAction = new Command(() => { App.Context.ExpenseLastFocus = 0; MessagingCenter.Send<ExpenseDetailsListViewModel>(this, "ChangeBackgroundColorAllWhite"); CancelClicked(); });
                GroupFocus1Action = new Command(() => { if (_selectedGroupValueList.Count > 0) { GroupFocus(_selectedGroupValueList[0].iGroupNumber); } });
                GroupFocus2Action = new Command(() => { if (_selectedGroupValueList.Count > 1) { GroupFocus(_selectedGroupValueList[1].iGroupNumber); } });
                GroupFocus3Action = new Command(() => { if (_selectedGroupValueList.Count > 2) { GroupFocus(_selectedGroupValueList[2].iGroupNumber); } });
                GroupFocus4Action = new Command(() => { if (_selectedGroupValueList.Count > 3) { GroupFocus(_selectedGroupValueList[3].iGroupNumber); } });
                GroupFocus5Action = new Command(() => { if (_selectedGroupValueList.Count > 4) { GroupFocus(_selectedGroupValueList[4].iGroupNumber); } });
                GroupFocus6Action = new Command(() => { if (_selectedGroupValueList.Count > 5) { GroupFocus(_selectedGroupValueList[5].iGroupNumber); } });
                GroupFocus7Action = new Command(() => { if (_selectedGroupValueList.Count > 6) { GroupFocus(_selectedGroupValueList[6].iGroupNumber); } });
                GroupFocus8Action = new Command(() => { if (_selectedGroupValueList.Count > 7) { GroupFocus(_selectedGroupValueList[7].iGroupNumber); } });
                ExpCSFocus1Action = new Command(() => { ExpCSFocus(0); });
                ExpCatFocus1Action = new Command(() => { ExpCatFocus(0); });
                // IsBusy doubles as a guard: a second tap while the type picker is being pushed is
                // ignored, and the flag is cleared once the push completes.
                ExpTypeFocus1Action = new Command(async () => { if (!IsBusy) { IsBusy = true; await ExpTypeFocus(0); IsBusy = false; } });
                ScanExpenseAction = new Command(() => { AttachImage(); });
                // Removing the attachment clears ExpAttachment and sets IsAttached false, so
                // SaveClicked takes its no-attachment branch and sends an empty file name with
                // null data.
                RemoveAtt = new Command(() => { App.Context.ExpenseLastFocus = 0; IsAttached = false; RemoveAttBtn = true; ManageAttachedImage(IsAttached, RemoveAttBtn); ExpAttachment = null; ExpEditImg = null; });
                // Confirms a scanned image. It needs ImageByte from a capture or pick, and a
                // non-empty name, or else it sends AttachNameError. On success the bytes and name
                // become the pending attachment, the edit preview is decoded, and the scan page
                // closes.
                AttachPicCommand = new Command(() =>
                {
                    if (ImageByte != null)
                    {
                        if (ExpScanAttachName == null || ExpScanAttachName.Length == 0)
                        {
                            MessagingCenter.Send<ExpenseDetailsListViewModel>(this, "AttachNameError");
                        }
                        else
                        {
                            RemoveAttBtn = false;
                            IsAttached = true;
                            ManageAttachedImage(IsAttached, RemoveAttBtn);
                            ExpAttachment = ImageByte;
                            ExpAttachName = ExpScanAttachName;

                            // ConvertByteToImage is a platform service. A null result keeps the
                            // previous preview.
                            ImageSource ImgToDisplay = DependencyService.Get<IImageProcess>().ConvertByteToImage(ImageByte);
                            if (ImgToDisplay != null)
                            {
                                ExpEditImg = ImgToDisplay;
                            }

                            // Closes the scan page only. The pending attachment is sent with the
                            // next save, not here.
                            CloseScreen();
                        }
                    }
                });
                // Sends the Hamburger message for the hosting view to handle.
                OnTapCommand = new Command(() => { MessagingCenter.Send<ExpenseDetailsListViewModel>(this, "Hamburger"); });
            }
            catch (System.Exception exc)
            {
                PostError(exc);
            }

        }//InitailCommands

        //OCR Related
        public void AttachImage()
        {
            // Builds a default attachment name from the sheet purpose and the next record number;
            // for example purpose Travel with ExpenseDetailRecordAmount 4 gives Travel5, and no
            // purpose gives 5. It then clears the previous scan state and pushes the scan page.
            try
            {
                App.Context.ExpenseLastFocus = 0;
                if (ExpShtPurpose != null)
                {
                    ExpScanAttachName = ExpShtPurpose + (App.Context.ExpenseDetailRecordAmount + 1);
                }
                else
                {
                    ExpScanAttachName = (App.Context.ExpenseDetailRecordAmount + 1).ToString();
                }
                ShowAttach = false;
                _imageSource = null;
                var ConvertImgPath = "Attach Image";

                // The scan page shares this view model, so its capture and pick commands fill
                // ImageByte and ExpScanAttachName on this instance.
                _navigation.PushAsync(new ExpenseScanView(this) { Title = ConvertImgPath });
            }
            catch (Exception ex)
            {
                PostError(ex);
            }
        }
        /// <summary>
        /// Asks the server for the initial period. Only when both bounds come back does it store
        /// them and, unless DateTemp already equals the start, move Date and DateTemp to the start
        /// and load that period's picker entry. There is no catch, so a failure ends up in the
        /// returned task, which the constructor does not await.
        /// </summary>
        public async Task GetDefaultPeriod()
        {
            var dResponse = await App.Context.GetInitExpensePeriodDates<ExpensePeriod>();
            if (dResponse._errorCode == ErrorCodes.NoError)
            {
                if (dResponse.Data.dStartDate.HasValue)
                {
                    if (dResponse.Data.dEndDate.HasValue)
                    {
                        PeriodStartTime = dResponse.Data.dStartDate;
                        PeriodEndTime = dResponse.Data.dEndDate;
                        // The condition is true for any DateTemp other than the exact period
                        // start, so a date inside the period is also moved to the start.
                        if (DateTemp < dResponse.Data.dStartDate.Value || DateTemp > dResponse.Data.dStartDate.Value)
                        {
                            DateTemp = dResponse.Data.dStartDate.Value;
                            Date = DateTemp;
                            await GetExpensePeriod(DateTemp.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture));
                        }
                    }
                }
            }
        }//GetDefaultPeriod
        /// <summary>
        /// Looks up the period containing date and rebuilds ExpensePeriodList with a single entry,
        /// ID 0, labelled with both bounds as MM/dd/yy joined by a dash, then selects it. The add
        /// modes pull DateTemp back to the period start when it lies outside; mode 3 keeps DateTemp
        /// and refreshes the sheet period text, purpose and description.
        /// </summary>
        public async Task GetExpensePeriod(string date)//AddSheetorRecord: 1=Add new sheet and record; 2=Add new record; 3=Edit record
        {
            try
            {
                IsBusy = true;
                List<PickerItem> pickerList = new List<PickerItem>();
                // Mode 1: only the period changes, and the purpose is left for the user to type.
                if (_AddSheetorRecord == 1)
                {
                    var dResponse = await App.Context.GetExpPeriod<ExpensePeriod>(date);
                    if (dResponse._errorCode == ErrorCodes.NoError)
                    {
                        if (dResponse.Data != null)
                        {
                            if (dResponse.Data.dStartDate.HasValue)
                            {
                                if (dResponse.Data.dEndDate.HasValue)
                                {
                                    PeriodStartTime = dResponse.Data.dStartDate;
                                    PeriodEndTime = dResponse.Data.dEndDate;
                                    // Pulls the working date back to the period start; this
                                    // happens only in the add modes.
                                    if (DateTemp < dResponse.Data.dStartDate.Value || DateTemp > dResponse.Data.dEndDate.Value)
                                    {
                                        DateTemp = dResponse.Data.dStartDate.Value;
                                    }
                                    pickerList.Add(new PickerItem
                                    {
                                        ID = 0,
                                        Description = dResponse.Data.dStartDate.Value.ToString("MM/dd/yy") + " - " + dResponse.Data.dEndDate.Value.ToString("MM/dd/yy")
                                    });
                                }
                            }
                        }
                    }
                }
                else if (_AddSheetorRecord == 2)
                {
                    // Mode 2: the purpose comes from the existing sheet before the lookup.
                    ExpShtPurpose = _pExpenseSheetObj.cExpenseSheetDescription;
                    var dResponse = await App.Context.GetExpPeriod<ExpensePeriod>(date);
                    if (dResponse._errorCode == ErrorCodes.NoError)
                    {
                        if (dResponse.Data != null)
                        {
                            if (dResponse.Data.dStartDate.HasValue)
                            {
                                if (dResponse.Data.dEndDate.HasValue)
                                {
                                    PeriodStartTime = dResponse.Data.dStartDate;
                                    PeriodEndTime = dResponse.Data.dEndDate;
                                    if (DateTemp < dResponse.Data.dStartDate.Value || DateTemp > dResponse.Data.dEndDate.Value)
                                    {
                                        DateTemp = dResponse.Data.dStartDate.Value;
                                    }
                                    pickerList.Add(new PickerItem
                                    {
                                        ID = 0,
                                        Description = dResponse.Data.dStartDate.Value.ToString("MM/dd/yy") + " - " + dResponse.Data.dEndDate.Value.ToString("MM/dd/yy")
                                    });
                                }
                            }
                        }
                    }
                }
                else if (_AddSheetorRecord == 3)
                {
                    // Mode 3: shows the sheet's stored period text, its purpose and the line's
                    // description.
                    ExpShtPeriod = _pExpenseSheetObj.PeriodDate;
                    ExpShtPurpose = _pExpenseSheetObj.cExpenseSheetDescription;
                    ExpShtDescript = _expenseDetailObj.cExpenseDescription;
                    var dResponse = await App.Context.GetExpPeriod<ExpensePeriod>(date);
                    if (dResponse._errorCode == ErrorCodes.NoError)
                    {
                        if (dResponse.Data != null)
                        {
                            if (dResponse.Data.dStartDate.HasValue)
                            {
                                if (dResponse.Data.dEndDate.HasValue)
                                {
                                    PeriodStartTime = dResponse.Data.dStartDate;
                                    PeriodEndTime = dResponse.Data.dEndDate;
                                    pickerList.Add(new PickerItem
                                    {
                                        ID = 0,
                                        Description = dResponse.Data.dStartDate.Value.ToString("MM/dd/yy") + " - " + dResponse.Data.dEndDate.Value.ToString("MM/dd/yy")
                                    });
                                }
                            }
                        }
                    }
                    else
                    {
                        DisplayError(dResponse._errorCode);
                        IsBusy = false;
                        return;
                    }
                }
                // When no entry was built, because the lookup failed or a bound was missing,
                // ExpensePeriodList and SelectedExpensePeriod keep their earlier values.
                // SaveClicked treats a null selection as a missing date.
                if (pickerList != null && pickerList.Count > 0)
                {
                    ExpensePeriodList = new ObservableCollection<PickerItem>(pickerList);
                    SelectedExpensePeriod = ExpensePeriodList[0];
                }
            }
            catch (System.Exception exc)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(exc);
            }
            // Runs after both the normal path and the catch. The mode 3 error path clears IsBusy
            // itself before returning.
            IsBusy = false;
        }
        /// <summary>
        /// Commits DateTemp after the date changes, but only while IsFocused is true. In modes 2
        /// and 3 a date outside the sheet's stored period is reset to its start and DateRangeError
        /// is sent. dExpensePeriodStart.Value throws when the sheet has no start date, and the
        /// catch reports it.
        /// </summary>
        public async void SetExpensePeriod()
        {
            try
            {
                if (IsFocused)
                {
                    if (_AddSheetorRecord > 1)
                    {
                        if (DateTemp < _pExpenseSheetObj.dExpensePeriodStart.Value ||
                            DateTemp > _pExpenseSheetObj.dExpensePeriodEnd.Value)
                        {
                            DateTemp = _pExpenseSheetObj.dExpensePeriodStart.Value;
                            MessagingCenter.Send<ExpenseDetailsListViewModel>(this, "DateRangeError");
                        }
                    }
                    Date = DateTemp;
                    await GetExpensePeriod(DateTemp.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture));
                }
            }
            catch (System.Exception exc)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(exc);
            }
        }
        /// <summary>
        /// Checks dt against the loaded period bounds. In modes 2 and 3 an out-of-range date only
        /// sends DateRangeError and changes nothing. In mode 1 it reloads the period for DateTemp,
        /// not dt, so DateTemp must already hold the new date. With no bounds loaded the
        /// comparisons are false and nothing happens.
        /// </summary>
        public async void CheckExpensePeriod(DateTime dt)
        {
            try
            {
                if (_AddSheetorRecord > 1)
                {
                    if (dt < PeriodStartTime || dt > PeriodEndTime)
                    {
                        MessagingCenter.Send<ExpenseDetailsListViewModel>(this, "DateRangeError");
                        return;
                    }
                }
                else
                {
                    if (dt < PeriodStartTime || dt > PeriodEndTime)
                    {
                        await GetExpensePeriod(DateTemp.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture));

                    }
                }
            }
            catch (System.Exception exc)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(exc);
            }
        }

        /// <summary>
        /// Copies a saved line into the committed display properties. Amounts are shown with two
        /// decimals, so 12.5 becomes 12.50: nExpenseValue goes to ExpAmount and nExpenseAmount to
        /// ExpAdjAmount. The cast of dExpenseDate throws when it is null, and the catch reports it.
        /// </summary>
        private void LoadFormData(ExpenseDetail pExpenseDetailObj)
        {
            try
            {
                _expenseDetailObj = pExpenseDetailObj;
                Date = (DateTime)pExpenseDetailObj.dExpenseDate;
                GroupItem1Caption = "";

                ExpGroupName = "";
                ExpGroup = "";
                string result = String.Format("{0:0.00}", pExpenseDetailObj.nExpenseValue);
                ExpAmount = result.ToString();
                string result1 = String.Format("{0:0.00}", pExpenseDetailObj.nExpenseAmount);
                ExpAdjAmount = result1.ToString();
                ExpCategory = pExpenseDetailObj.cExpenseCategory;
                ExpType = pExpenseDetailObj.cExpenseType;
                ExpChargeSource = pExpenseDetailObj.cExpenseChargeSource;
                ExpNotes = pExpenseDetailObj.cNotes;
                ExpAtt = pExpenseDetailObj.AttachmentData;
                ExpRdOnlyAttachName = pExpenseDetailObj.cAttachmentFileName;
                // The attachment date text stays empty when no date is stored.
                if (pExpenseDetailObj.dAttachmentDate == null)
                {
                    ExpRdOnlyAttachDate = "";
                }
                else
                {
                    ExpRdOnlyAttachDate = pExpenseDetailObj.dAttachmentDate.Value.ToString();
                }

                // Device.OnPlatform picks a value per platform: the stored attachment is decoded
                // for preview only on iOS and Android. Setting DecodedImgSource also updates
                // HasAttach through its setter.
                if (Device.OnPlatform(iOS: true, Android: true, WinPhone: false))
                {
                    if (ExpAtt != null && ExpAtt.Length != 0)
                    {
                        ImageSource ImgToDisplay = DependencyService.Get<IImageProcess>().ConvertByteToImage(ExpAtt);
                        if (ImgToDisplay != null)
                        {
                            DecodedImgSource = ImgToDisplay;
                        }
                    }
                    else
                    {
                        DecodedImgSource = null;
                    }
                }

                // Editing rule: administrators may edit while the sheet's approval status is 0 or
                // 1, and other profiles only at 0. Any other status makes the page read-only.
                if (App.Context.CurrentProfileType == ProfileType.Administrator)
                {
                    if (_pExpenseSheetObj.nApprovalStatus == 0 || _pExpenseSheetObj.nApprovalStatus == 1)
                    {
                        IsEdit = true;
                    }
                    else
                    {
                        IsEdit = false;
                    }
                }
                else
                {
                    if (_pExpenseSheetObj.nApprovalStatus == 0)
                    {
                        IsEdit = true;
                    }
                    else
                    {
                        IsEdit = false;
                    }
                }

            }
            catch (System.Exception exc)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(exc);
            }
        }


        /// <summary>
        /// Prepares the edit page. It loads group captions, linkage rules and the expense types,
        /// builds the search view models the focus commands push, fills the group properties, and
        /// picks the amount label and attachment mode. It must run before any focus command. Failed
        /// loads show the server error and fall back to empty collections.
        /// </summary>
        public async Task InitEditViewData()
        {
            try
            {
                IsBusy = true;

                // isIOS comes out true on iOS and WinPhone and false on Android.
                isIOS = Device.OnPlatform(iOS: true, Android: false, WinPhone: true);

                // Reuses the app-wide group cache when it holds entries, and fetches only while
                // the field is still null. A failed fetch leaves an empty collection, so a later
                // call does not fetch again.
                if (_groupList == null && App.Context.Groups != null && App.Context.Groups.Count > 0)
                {
                    _groupList = App.Context.Groups;
                }

                if (_groupList == null)
                {
                    DataResponseList<Group> dGroups = await App.Context.GetGroups<Group>();
                    if (dGroups._errorCode == ErrorCodes.NoError)
                    {
                        _groupList = dGroups.DataList;
                    }
                    else
                    {
                        _groupList = new ObservableCollection<Group>();
                        DisplayError(dGroups._errorCode);
                    }
                }

                // The linkage rules and the group search view model are set up together on the
                // first call only, so the group picker handler is subscribed once. The picker gets
                // Date in MM/dd/yyyy form as it stands at that moment.
                if (_groupLinkageDefinition == null)
                {
                    DataResponseList<GroupLinkage> d = await App.Context.GetGroupLinkages<GroupLinkage>();
                    if (d._errorCode == ErrorCodes.NoError)
                    {
                        _groupLinkageDefinition = d.DataList;
                    }
                    else
                    {
                        _groupLinkageDefinition = new ObservableCollection<GroupLinkage>();
                        DisplayError(d._errorCode);
                    }

                    _grpViewModel = new GroupSearchViewModel(_navigation, false, Date.ToString("MM/dd/yyyy"));
                    _grpViewModel.SelectedGroupClicked += _grpViewModel_SelectedGroupClicked;
                }

                // These three are created again on every call, each with a fresh subscription to
                // its picked-item handler.
                _expCSViewModel = new ExpenseCSSearchViewModel(_navigation);
                _expCSViewModel.SelectedExpCSClicked += _expCSViewModel_SelectedExpenseCSClicked;

                _expViewModel = new ExpenseSearchViewModel(_navigation);
                _expViewModel.SelectedExpCatClicked += _expViewModel_SelectedExpenseCatClicked;

                _expTypeViewModel = new ExpenseTypeSearchViewModel(_navigation);
                _expTypeViewModel.SelectedExpTypeClicked += _expViewModel_SelectedExpenseTypeClicked;

                // Pushes the current slots into the SelectedGroupItem properties and captions now
                // that _groupList is known.
                InitGroupValueList();
                if (_expenseDetailObj != null)
                {
                    if(_expenseDetailObj.dExpenseDate != null)
                    {
                        Date = (DateTime)_expenseDetailObj.dExpenseDate;
                    }
                }

                // The label reads Mileage when the type contains MIL in any letter case, for
                // example a type named Mileage; otherwise it reads Amount.
                if (_expenseDetailObj.cExpenseType != null)
                {
                    if (_expenseDetailObj.cExpenseType.ToUpper().Contains("MIL"))
                    {
                        lblExpAmount = AppResources.Mileage + ":";
                    }
                    else
                    {
                        lblExpAmount = AppResources.Amount + ":";
                    }
                }
                else
                {
                    lblExpAmount = AppResources.Amount + ":";
                }

                // SaveClicked needs the full type list to find the factor of the chosen type.
                DataResponseList<ExpenseType> dLResponse = await App.Context.GetExpenseTypes<ExpenseType>();
                if (dLResponse._errorCode == ErrorCodes.NoError)
                {
                    _allExpenseTypeList = dLResponse.DataList;
                }
                else
                {
                    _allExpenseTypeList = new ObservableCollection<ExpenseType>();
                    DisplayError(dLResponse._errorCode);
                }

                // The OCR setting decides which one of IsAttached_OCR and IsAttached_NotOCR is
                // set.
                if (App.Context.Settings.lEnableOCR)
                {
                    IsAttached_OCR = true;
                    IsAttached_NotOCR = false;
                }
                else
                {
                    IsAttached_OCR = false;
                    IsAttached_NotOCR = true;
                }

                var currentdate = DateTemp;
                DateTemp = currentdate;

            }
            catch (System.Exception exc)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(exc);
            }
            IsBusy = false;
        }

        /// <summary>
        /// Read-only counterpart of InitEditViewData. It loads group captions and expense types and
        /// sets the amount label, but builds no search view models and leaves IsBusy alone.
        /// </summary>
        public async Task InitReadOnlyViewData()
        {
            try
            {
                isIOS = Device.OnPlatform(iOS: true, Android: false, WinPhone: true);

                if (_groupList == null && App.Context.Groups != null && App.Context.Groups.Count > 0)
                {
                    _groupList = App.Context.Groups;
                }

                if (_groupList == null)
                {
                    DataResponseList<Group> dGroups = await App.Context.GetGroups<Group>();
                    if (dGroups._errorCode == ErrorCodes.NoError)
                    {
                        _groupList = dGroups.DataList;
                    }
                    else
                    {
                        _groupList = new ObservableCollection<Group>();
                        DisplayError(dGroups._errorCode);
                    }
                }

                InitGroupValueList();
                if (_expenseDetailObj.cExpenseType != null && _expenseDetailObj.cExpenseType.ToUpper().Contains("MIL"))
                {
                    lblExpAmount = AppResources.Mileage + ":";
                }
                else
                {
                    lblExpAmount = AppResources.Amount + ":";
                }

                DataResponseList<ExpenseType> dLResponse = await App.Context.GetExpenseTypes<ExpenseType>();
                if (dLResponse._errorCode == ErrorCodes.NoError)
                {
                    _allExpenseTypeList = dLResponse.DataList;
                }
                else
                {
                    _allExpenseTypeList = new ObservableCollection<ExpenseType>();
                    DisplayError(dLResponse._errorCode);
                }
            }
            catch (System.Exception exc)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(exc);
            }
        }

        /// <summary>
        /// Stores a slot in the SelectedGroupItem property matching its group number and looks up
        /// that number's caption in _groupList. Numbers outside 1 to 20 are ignored.
        /// </summary>
        private void ProcessGroupValueAndCaption(GroupValue SelectGroupValue)
        {
            try
            {
                int groupNumber = SelectGroupValue.iGroupNumber;
                switch (groupNumber)
                {
                    case 1:
                        SelectedGroupItem1 = SelectGroupValue;
                        GroupItem1Caption = FenteRio.DataAccess.Tools.GetGroupCaption(_groupList, SelectGroupValue.iGroupNumber);
                        break;
                    case 2:
                        SelectedGroupItem2 = SelectGroupValue;
                        GroupItem2Caption = FenteRio.DataAccess.Tools.GetGroupCaption(_groupList, SelectGroupValue.iGroupNumber);
                        break;
                    case 3:
                        SelectedGroupItem3 = SelectGroupValue;
                        GroupItem3Caption = FenteRio.DataAccess.Tools.GetGroupCaption(_groupList, SelectGroupValue.iGroupNumber);
                        break;
                    case 4:
                        SelectedGroupItem4 = SelectGroupValue;
                        GroupItem4Caption = FenteRio.DataAccess.Tools.GetGroupCaption(_groupList, SelectGroupValue.iGroupNumber);
                        break;
                    case 5:
                        SelectedGroupItem5 = SelectGroupValue;
                        GroupItem5Caption = FenteRio.DataAccess.Tools.GetGroupCaption(_groupList, SelectGroupValue.iGroupNumber);
                        break;
                    case 6:
                        SelectedGroupItem6 = SelectGroupValue;
                        GroupItem6Caption = FenteRio.DataAccess.Tools.GetGroupCaption(_groupList, SelectGroupValue.iGroupNumber);
                        break;
                    case 7:
                        SelectedGroupItem7 = SelectGroupValue;
                        GroupItem7Caption = FenteRio.DataAccess.Tools.GetGroupCaption(_groupList, SelectGroupValue.iGroupNumber);
                        break;
                    case 8:
                        SelectedGroupItem8 = SelectGroupValue;
                        GroupItem8Caption = FenteRio.DataAccess.Tools.GetGroupCaption(_groupList, SelectGroupValue.iGroupNumber);
                        break;
                    case 9:
                        SelectedGroupItem9 = SelectGroupValue;
                        GroupItem9Caption = FenteRio.DataAccess.Tools.GetGroupCaption(_groupList, SelectGroupValue.iGroupNumber);
                        break;
                    case 10:
                        SelectedGroupItem10 = SelectGroupValue;
                        GroupItem10Caption = FenteRio.DataAccess.Tools.GetGroupCaption(_groupList, SelectGroupValue.iGroupNumber);
                        break;
                    case 11:
                        SelectedGroupItem11 = SelectGroupValue;
                        GroupItem11Caption = FenteRio.DataAccess.Tools.GetGroupCaption(_groupList, SelectGroupValue.iGroupNumber);
                        break;
                    case 12:
                        SelectedGroupItem12 = SelectGroupValue;
                        GroupItem12Caption = FenteRio.DataAccess.Tools.GetGroupCaption(_groupList, SelectGroupValue.iGroupNumber);
                        break;
                    case 13:
                        SelectedGroupItem13 = SelectGroupValue;
                        GroupItem13Caption = FenteRio.DataAccess.Tools.GetGroupCaption(_groupList, SelectGroupValue.iGroupNumber);
                        break;
                    case 14:
                        SelectedGroupItem14 = SelectGroupValue;
                        GroupItem14Caption = FenteRio.DataAccess.Tools.GetGroupCaption(_groupList, SelectGroupValue.iGroupNumber);
                        break;
                    case 15:
                        SelectedGroupItem15 = SelectGroupValue;
                        GroupItem15Caption = FenteRio.DataAccess.Tools.GetGroupCaption(_groupList, SelectGroupValue.iGroupNumber);
                        break;
                    case 16:
                        SelectedGroupItem16 = SelectGroupValue;
                        GroupItem16Caption = FenteRio.DataAccess.Tools.GetGroupCaption(_groupList, SelectGroupValue.iGroupNumber);
                        break;
                    case 17:
                        SelectedGroupItem17 = SelectGroupValue;
                        GroupItem17Caption = FenteRio.DataAccess.Tools.GetGroupCaption(_groupList, SelectGroupValue.iGroupNumber);
                        break;
                    case 18:
                        SelectedGroupItem18 = SelectGroupValue;
                        GroupItem18Caption = FenteRio.DataAccess.Tools.GetGroupCaption(_groupList, SelectGroupValue.iGroupNumber);
                        break;
                    case 19:
                        SelectedGroupItem19 = SelectGroupValue;
                        GroupItem19Caption = FenteRio.DataAccess.Tools.GetGroupCaption(_groupList, SelectGroupValue.iGroupNumber);
                        break;
                    case 20:
                        SelectedGroupItem20 = SelectGroupValue;
                        GroupItem20Caption = FenteRio.DataAccess.Tools.GetGroupCaption(_groupList, SelectGroupValue.iGroupNumber);
                        break;
                }//switch
            }
            catch (System.Exception exc)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(exc);
            }
        }

        /// <summary>
        /// Walks the slots and sends each non-null one through ProcessGroupValueAndCaption, so the
        /// bound group properties mirror _selectedGroupValueList.
        /// </summary>
        private void InitGroupValueList()
        {
            try
            {
                if (_selectedGroupValueList != null && _selectedGroupValueList.Count > 0)
                {
                    for (int i = 0; i < _selectedGroupValueList.Count; i++)
                    {
                        GroupValue groupValue = _selectedGroupValueList[i];
                        if (groupValue != null)
                        {
                            int groupNumber = 0;
                            if (int.TryParse(Convert.ToString(groupValue.iGroupNumber), out groupNumber))
                            {
                                ProcessGroupValueAndCaption(groupValue);
                            }//if (int.TryParse(Convert.ToString(groupValue.iGroupNumber), out groupNumber) == true)
                        }//if (groupValue != null)
                    }//for (int i = 0; i < _selectedGroupValueList.Count; i++)

                }//if (_selectedGroupValueList != null && _selectedGroupValueList.Count > 0)

            }
            catch (System.Exception exc)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(exc);
            }
        }

        /// <summary>
        /// Raised by the group picker with the picked value as sender. It replaces only the
        /// SelectedGroupItem property for that group number, which is what SaveClicked reads; the
        /// caption and _selectedGroupValueList stay as they were. A sender of another type is
        /// ignored.
        /// </summary>
        private void _grpViewModel_SelectedGroupClicked(object sender, EventArgs e)
        {
            GroupValue SelectGroupValue = sender as GroupValue;
            if (SelectGroupValue != null)
            {
                switch (SelectGroupValue.iGroupNumber)
                {
                    case 1:
                        SelectedGroupItem1 = SelectGroupValue;
                        break;
                    case 2:
                        SelectedGroupItem2 = SelectGroupValue;
                        break;
                    case 3:
                        SelectedGroupItem3 = SelectGroupValue;
                        break;
                    case 4:
                        SelectedGroupItem4 = SelectGroupValue;
                        break;
                    case 5:
                        SelectedGroupItem5 = SelectGroupValue;
                        break;
                    case 6:
                        SelectedGroupItem6 = SelectGroupValue;
                        break;
                    case 7:
                        SelectedGroupItem7 = SelectGroupValue;
                        break;
                    case 8:
                        SelectedGroupItem8 = SelectGroupValue;
                        break;
                    case 9:
                        SelectedGroupItem9 = SelectGroupValue;
                        break;
                    case 10:
                        SelectedGroupItem10 = SelectGroupValue;
                        break;
                    case 11:
                        SelectedGroupItem11 = SelectGroupValue;
                        break;
                    case 12:
                        SelectedGroupItem12 = SelectGroupValue;
                        break;
                    case 13:
                        SelectedGroupItem13 = SelectGroupValue;
                        break;
                    case 14:
                        SelectedGroupItem14 = SelectGroupValue;
                        break;
                    case 15:
                        SelectedGroupItem15 = SelectGroupValue;
                        break;
                    case 16:
                        SelectedGroupItem16 = SelectGroupValue;
                        break;
                    case 17:
                        SelectedGroupItem17 = SelectGroupValue;
                        break;
                    case 18:
                        SelectedGroupItem18 = SelectGroupValue;
                        break;
                    case 19:
                        SelectedGroupItem19 = SelectGroupValue;
                        break;
                    case 20:
                        SelectedGroupItem20 = SelectGroupValue;
                        break;
                }//switch
            }//if (SelectGroupValue != null)

        }//_grpViewModel_SelectedGroupClicked

        /// <summary>
        /// Charge source picker result. The description fills ExpChargeSourceTemp for display, and
        /// iSeq fills ExpChargeSourceSeq, which SaveClicked sends as the line's charge source.
        /// </summary>
        private void _expCSViewModel_SelectedExpenseCSClicked(object sender, EventArgs e)
        {
            ExpenseChargeSource SelectExpCSValue = sender as ExpenseChargeSource;
            ExpChargeSourceTemp = SelectExpCSValue.cDescription;
            ExpChargeSourceSeq = SelectExpCSValue.iSeq;
        }//_expCSViewModel_SelectedExpenseCSClicked
        /// <summary>
        /// Category picker result, stored the same way in ExpCategoryTemp and ExpCategorySeq.
        /// </summary>
        private void _expViewModel_SelectedExpenseCatClicked(object sender, EventArgs e)
        {
            ExpenseCategory SelectExpCatValue = sender as ExpenseCategory;
            ExpCategoryTemp = SelectExpCatValue.cDescription;
            ExpCategorySeq = SelectExpCatValue.iSeq;
        }//_expViewModel_SelectedExpenseCatClicked
        /// <summary>
        /// Type picker result. Besides the description and sequence it switches the amount label,
        /// so a type containing MIL shows the Mileage label.
        /// </summary>
        private void _expViewModel_SelectedExpenseTypeClicked(object sender, EventArgs e)
        {
            ExpenseType SelectExpTypeValue = sender as ExpenseType;
            ExpTypeTemp = SelectExpTypeValue.cDescription;
            ExpTypeSeq = SelectExpTypeValue.iSeq;
            if (ExpTypeTemp.ToUpper().Contains("MIL"))
            {
                lblExpAmount = AppResources.Mileage + ":";
            }
            else
            {
                lblExpAmount = AppResources.Amount + ":";
            }
        }//_expViewModel_SelectedExpenseTypeClicked

        /// <summary>
        /// Preselects the category only when the lookup returns exactly one; with none or several
        /// the fields stay blank for the user.
        /// </summary>
        private async void InitExpenseCategory()
        {
            try
            {
                ObservableCollection<ExpenseCategory> defaultExpenseCategories = await FenteRio.DataAccess.Tools.GetExpenseCategory(App.Context);
                if (defaultExpenseCategories != null && defaultExpenseCategories.Count == 1)
                {
                    ExpCategoryTemp = Convert.ToString(defaultExpenseCategories[0].cDescription);
                    ExpCategorySeq = defaultExpenseCategories[0].iSeq;
                }
            }
            catch (System.Exception exc)
            {
                PostError(exc);
            }
        }//InitExpenseCategory
        /// <summary>
        /// Same one-choice rule for the expense type.
        /// </summary>
        private async void InitExpenseType()
        {
            try
            {
                ObservableCollection<ExpenseType> defualtExpenseTypes = await FenteRio.DataAccess.Tools.GetExpenseType(App.Context);
                if (defualtExpenseTypes != null && defualtExpenseTypes.Count == 1)
                {
                    ExpTypeTemp = Convert.ToString(defualtExpenseTypes[0].cDescription);
                    ExpTypeSeq = defualtExpenseTypes[0].iSeq;
                }
            }
            catch (System.Exception exc)
            {
                PostError(exc);
            }
        }//InitExpenseType

        /// <summary>
        /// Returns a group's only current value when the lookup yields exactly one, otherwise a new
        /// GroupValue. The second argument is true only for non-Company profiles with a network
        /// connection. Errors are posted, and the new GroupValue is returned.
        /// </summary>
        private async Task<GroupValue> GetGroupValueWhenOnlyOneValueInGroupValueList(int iGroupNumber)
        {
            GroupValue groupValue = new GroupValue();
            try
            {
                DataResponseList<GroupValue> oDataResponseList = await App.Context.GetCurrentGroupValues<GroupValue>(iGroupNumber, (App.Context.CurrentProfileType != ProfileType.Company && CheckNetworkConnection()));
                if (oDataResponseList._errorCode == ErrorCodes.NoError)
                {
                    ObservableCollection<GroupValue> results = oDataResponseList.DataList;
                    if (results.Count == 1)
                    {
                        groupValue = results[0];
                    }//if (results.Count == 1)

                }//if (oDataResponseList._errorCode == ErrorCodes.NoError)

            }
            catch (System.Exception exc)
            {
                PostError(exc);
            }

            return groupValue;
        }//GetGroupValueWhenOnlyOneValueInGroupValueList

        /// <summary>
        /// Fetches group assignments for the employee on the logged-in profile,
        /// App.Context.Profile.Employee, not the sheet employee passed to the constructor. On a
        /// server error or an exception it returns an empty list.
        /// </summary>
        private async Task<List<EmployeeGroup>> PopulateEmployeeHomeGroup()
        {
            List<EmployeeGroup> empGroupValueList = new List<EmployeeGroup>();
            try
            {
                DataResponseList<EmployeeGroup> empGroupValue = await App.Context.GetEmployeeGroups<EmployeeGroup>(App.Context.Profile.Employee.iSeq);
                if (empGroupValue._errorCode == ErrorCodes.NoError)
                {
                    empGroupValueList = empGroupValue.DataList.ToList();
                }

            }
            catch (System.Exception exc)
            {
                PostError(exc);
            }

            return empGroupValueList;
        }

        /// <summary>
        /// Resolves the employee's home value for a group number; SaveClicked uses it to fill
        /// groups the user left empty. The assignment list is fetched once and cached even when
        /// empty. The first entry with the matching number is turned into a GroupValue by
        /// GetGroupByGroupValue, and with no match the result is a new GroupValue.
        /// </summary>
        private async Task<GroupValue> GetEmployeeHomeGroup(int GroupNumber)
        {
            GroupValue groupValue = new GroupValue();
            try
            {
                if(_empHomeGroupValueList == null)
                {
                    _empHomeGroupValueList = await PopulateEmployeeHomeGroup();
                }
                
                if (_empHomeGroupValueList != null && _empHomeGroupValueList.Count > 0)
                {
                    for (int i = 0; i < _empHomeGroupValueList.Count; i++)
                    {
                        if (_empHomeGroupValueList[i].iGroupNumber == GroupNumber)
                        {
                            groupValue = await App.Context.GetGroupByGroupValue(GroupNumber, CheckNetworkConnection(), _empHomeGroupValueList[i].cGroupValue);
                            break;
                        }//if(_empHomeGroupValueList[i].iGroupNumber == GroupNumber)
                    }//for (int i = 0; i < _empHomeGroupValueList.Count; i++)

                }//if (_empHomeGroupValueList != null && _empHomeGroupValueList.Count > 0)

            }
            catch (System.Exception exc)
            {
                PostError(exc);
            }

            return groupValue;
        }

        /// <summary>
        /// Camera capture used on every platform except WinPhone. It takes a rear-camera photo with
        /// the options below, saved to the album, and makes it the scan preview. ImageByte is
        /// filled from the file path through BitmapTo64, and ShowAttach marks a successful scan. A
        /// cancelled capture returns null.
        /// </summary>
        private async Task<Xamarin.Forms.ImageSource> TakePicture()
        {
            ImageSource = null;
            try
            {
                var mediaService = CrossMedia.Current;
                var ImagefromCamera = await mediaService.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
                {
                    Directory = "Sample",
                    SaveToAlbum = true,
                    CompressionQuality = 75,
                    CustomPhotoSize = 50,
                    DefaultCamera = CameraDevice.Rear
                });
                if (ImagefromCamera != null)
                {
                    // FromStream's factory runs only when the image is loaded, and it disposes the
                    // media file after opening its stream.
                    ImageSource = ImageSource.FromStream(() =>
                    {
                        var stream = ImagefromCamera.GetStream();
                        ImagefromCamera.Dispose();
                        return stream;
                    });

                    if (ImageSource != null)
                    {
                        ImageByte = await DependencyService.Get<IImageProcess>().BitmapTo64(ImagefromCamera.Path);

                        ShowAttach = true;//Scan success
                        return ImageSource;
                    }
                }

                return null;
            }
            catch (System.Exception exc)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(exc);
                return null;
            }
        }
        /// <summary>
        /// WinPhone capture: front camera with cropping. The continuation runs on _scheduler so its
        /// property changes reach the UI thread. Because the continuation is itself async,
        /// ContinueWith yields a task of a task, which is why there are two awaits.
        /// </summary>
        private async Task<MediaFile> TakePhoto()
        {
            try
            {
                await CrossMedia.Current.Initialize();
                if (CrossMedia.Current.IsCameraAvailable && CrossMedia.Current.IsTakePhotoSupported)
                {
                    var mediaOptions = new StoreCameraMediaOptions
                    {
                        Directory = "Sample",
                        Name = "test.jpg",
                        AllowCropping = true,
                        DefaultCamera = CameraDevice.Front
                    };
                    // t.Result rethrows a failed capture as an AggregateException, which reaches
                    // the outer catch through the awaits.
                    return await (await CrossMedia.Current.TakePhotoAsync(mediaOptions).ContinueWith(async t =>
                    {
                        var mediaFile = t.Result;
                        if (mediaFile == null)
                        {
                            return null;
                        }

                        // The rotated image from the platform service is preferred; when rotation
                        // returns null, the preview reads the raw file stream.
                        ImageSource RotatedImage = await DependencyService.Get<IImageProcess>().rotateBitmap(t.Result.Path);
                        ImageByte = await DependencyService.Get<IImageProcess>().BitmapTo64(t.Result.Path);

                        if (RotatedImage != null)
                        {
                            ImageSource = RotatedImage;
                        }
                        else
                        {
                            ImageSource = ImageSource.FromStream(() => mediaFile.GetStream());
                        }

                        ShowAttach = true;//Scan success

                        return mediaFile;
                    }, _scheduler));
                }
                else
                {
                    return null;
                }
            }
            catch (System.Exception exc)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(exc);
                return null;
            }
        }
        /// <summary>
        /// Gallery pick, with the same continuation, rotation and ImageByte handling as TakePhoto.
        /// It returns null when picking is unsupported or the user cancels.
        /// </summary>
        private async Task<MediaFile> PickPhoto()
        {
            try
            {
                await CrossMedia.Current.Initialize();
                if (CrossMedia.Current.IsPickPhotoSupported)
                {
                    return await (await CrossMedia.Current.PickPhotoAsync().ContinueWith(async t =>
                    {
                        var mediaFile = t.Result;
                        if (mediaFile == null)
                        {
                            return null;
                        }

                        ImageSource RotatedImage = await DependencyService.Get<IImageProcess>().rotateBitmap(t.Result.Path);
                        ImageByte = await DependencyService.Get<IImageProcess>().BitmapTo64(t.Result.Path);

                        if (RotatedImage != null)
                        {
                            ImageSource = RotatedImage;
                        }
                        else
                        {
                            ImageSource = ImageSource.FromStream(() => mediaFile.GetStream());
                        }

                        ShowAttach = true;//Scan success

                        return mediaFile;
                    }, _scheduler));
                }
                else
                {
                    return null;
                }
            }
            catch (System.Exception exc)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(exc);
                return null;
            }
        }
        private async Task SelectPicture()
        {

        }

        /// <summary>
        /// Creates twenty slots numbered 1 to 20 with value sequence 0, and twenty false display
        /// flags. The code elsewhere indexes into these lists without bounds checks: slot
        /// GroupNumber - 1 and flags 0 to 19.
        /// </summary>
        private void InitializerGroupValue()
        {
            try
            {
                #region _selectedGroupValueList
                _selectedGroupValueList = new List<GroupValue>();
                for (int i = 0; i < 20; i++)
                {
                    _selectedGroupValueList.Add(
                        new GroupValue()
                        {
                            iGroupNumber = i + 1,
                            iGroupValueSeq = 0,
                        }
                        );
                }//for
                #endregion

                #region _DisplayGroupFieldList
                _DisplayGroupFieldList = new List<bool>();
                for (int i = 0; i < 20; i++)
                {
                    _DisplayGroupFieldList.Add(false);
                }
                #endregion
            }
            catch (System.Exception exc)
            {
                PostError(exc);
            }
        }

        /// <summary>
        /// Reads the field codes in order and gives each one the next grid row starting at 3,
        /// marking it visible. For example, in mode 3 the list EXPNDATE,EXPNVALUE,GRPN1 puts the
        /// date on row 3, the amount on 4, the adjusted amount on 5 and group 1 on 6. Listed groups
        /// with a single value are preset, then timesheet and line values are merged in and pushed
        /// to the properties.
        /// </summary>
        private async void InitControlVisibility()
        {
            try
            {
                int Counter = 3;
                // A null field list makes Split throw. The catch only posts the error, so every
                // field stays hidden.
                List<string> fieldDefinitionList = _fieldDefinition.Split(',').ToList();
                List<bool> bDisplayGroup = _DisplayGroupFieldList;
                foreach (string f in fieldDefinitionList)
                {
                    // Codes are upper-cased before parsing, so the list may use any letter case.
                    ExpenseField result = FenteRio.Data.Enumerations.EnumParser.ParseEnum<ExpenseField>(f.ToUpper());
                    switch (result)
                    {
                        case ExpenseField.EXPNDATE:
                            DisplayDateRow = Counter;
                            DisplayEXPNDATE = true;
                            break;
                        case ExpenseField.EXPNVALUE:
                            DisplayExpAmountRow = Counter;
                            // Only mode 3 reserves an extra row for the adjusted amount, which
                            // shifts every later field down by one.
                            if (_AddSheetorRecord == 3)
                                DisplayAdjAmountRow = ++Counter;
                            DisplayEXPNVALUE = true;
                            break;
                        case ExpenseField.EXPNDESC:
                            DisplayExpDescRow = Counter;
                            DisplayEXPNDESC = true;
                            break;
                        case ExpenseField.EXPNNOTE:
                            DisplayNoteRow = Counter;
                            DisplayEXPNNOTE = true;
                            break;
                        case ExpenseField.EXPNCATID:
                            DisplayExpCatRow = Counter;
                            DisplayEXPNCATID = true;
                            break;
                        case ExpenseField.EXPNTYPID:
                            DisplayExpTypeRow = Counter;
                            DisplayEXPNTYPID = true;
                            break;
                        case ExpenseField.CHRDSRCID:
                            DisplayChargeSourceRow = Counter;
                            DisplayCHRDSRCID = true;
                            break;
                        case ExpenseField.EXPATTACHMENTP:
                            // The attachment flag is set through its backing field, so no change
                            // notification is raised here, and the row counter still advances.
                            _displayEXPATTACHMENT = true;
                            break;
                        case ExpenseField.GRPN1:
                            DisplayGRP1Row = Counter;
                            bDisplayGroup[0] = true;
                            // These awaits sit in an async void loop. The constructor regains
                            // control at the first one, and the rest of the loop and the merging
                            // below run later.
                            await InitSelectedGroupValue(1);
                            break;
                        case ExpenseField.GRPN2:
                            DisplayGRP2Row = Counter;
                            bDisplayGroup[1] = true;
                            await InitSelectedGroupValue(2);
                            break;
                        case ExpenseField.GRPN3:
                            DisplayGRP3Row = Counter;
                            bDisplayGroup[2] = true;
                            await InitSelectedGroupValue(3);
                            break;
                        case ExpenseField.GRPN4:
                            DisplayGRP4Row = Counter;
                            bDisplayGroup[3] = true;
                            await InitSelectedGroupValue(4);
                            break;
                        case ExpenseField.GRPN5:
                            DisplayGRP5Row = Counter;
                            bDisplayGroup[4] = true;
                            await InitSelectedGroupValue(5);
                            break;
                        case ExpenseField.GRPN6:
                            DisplayGRP6Row = Counter;
                            bDisplayGroup[5] = true;
                            await InitSelectedGroupValue(6);
                            break;
                        case ExpenseField.GRPN7:
                            DisplayGRP7Row = Counter;
                            bDisplayGroup[6] = true;
                            await InitSelectedGroupValue(7);
                            break;
                        case ExpenseField.GRPN8:
                            DisplayGRP8Row = Counter;
                            bDisplayGroup[7] = true;
                            await InitSelectedGroupValue(8);
                            break;
                        case ExpenseField.GRPN9:
                            DisplayGRP9Row = Counter;
                            bDisplayGroup[8] = true;
                            await InitSelectedGroupValue(9);
                            break;
                        case ExpenseField.GRPN10:
                            DisplayGRP10Row = Counter;
                            bDisplayGroup[9] = true;
                            await InitSelectedGroupValue(10);
                            break;
                        case ExpenseField.GRPN11:
                            DisplayGRP11Row = Counter;
                            bDisplayGroup[10] = true;
                            await InitSelectedGroupValue(11);
                            break;
                        case ExpenseField.GRPN12:
                            DisplayGRP12Row = Counter;
                            bDisplayGroup[11] = true;
                            await InitSelectedGroupValue(12);
                            break;
                        case ExpenseField.GRPN13:
                            DisplayGRP13Row = Counter;
                            bDisplayGroup[12] = true;
                            await InitSelectedGroupValue(13);
                            break;
                        case ExpenseField.GRPN14:
                            DisplayGRP14Row = Counter;
                            bDisplayGroup[13] = true;
                            await InitSelectedGroupValue(14);
                            break;
                        case ExpenseField.GRPN15:
                            DisplayGRP15Row = Counter;
                            bDisplayGroup[14] = true;
                            await InitSelectedGroupValue(15);
                            break;
                        case ExpenseField.GRPN16:
                            DisplayGRP16Row = Counter;
                            bDisplayGroup[15] = true;
                            await InitSelectedGroupValue(16);
                            break;
                        case ExpenseField.GRPN17:
                            DisplayGRP17Row = Counter;
                            bDisplayGroup[16] = true;
                            await InitSelectedGroupValue(17);
                            break;
                        case ExpenseField.GRPN18:
                            DisplayGRP18Row = Counter;
                            bDisplayGroup[17] = true;
                            await InitSelectedGroupValue(18);
                            break;
                        case ExpenseField.GRPN19:
                            DisplayGRP19Row = Counter;
                            bDisplayGroup[18] = true;
                            await InitSelectedGroupValue(19);
                            break;
                        case ExpenseField.GRPN20:
                            DisplayGRP20Row = Counter;
                            bDisplayGroup[19] = true;
                            await InitSelectedGroupValue(20);
                            break;
                    }
                    // Every code, including the attachment code and codes without a case, uses up
                    // one row number.
                    ++Counter;
                }
                // Reassigning the same list raises the DisplayGroupFieldList notification for the
                // views.
                DisplayGroupFieldList = bDisplayGroup;
                // Timesheet values are applied first and the line's own values second, so for a
                // group present in both, the line's value wins.
                if (_objTimesheetDetail != null && _objTimesheetDetail.iTimeSeq > 0 && _objTimesheetDetail.GroupValueList != null && _objTimesheetDetail.GroupValueList.Count > 0)
                {
                    InitialGroupValue(_objTimesheetDetail.GroupValueList, ref _selectedGroupValueList);
                }
                if (_expenseDetailObj.GroupValueList != null && _expenseDetailObj.GroupValueList.Count > 0)
                {
                    InitialGroupValue(_expenseDetailObj.GroupValueList, ref _selectedGroupValueList);
                }//if (_expenseDetailObj.GroupValueList != null && _expenseDetailObj.GroupValueList.Count > 0)

                InitGroupValueList();
            }
            catch (System.Exception exc)
            {
                PostError(exc);
            }
        }//InitControlVisibility

        /// <summary>
        /// Copies incoming values into matching slots in place. For each value, the first slot with
        /// the same group number takes its fields through ConvertedFromBase and gets a display
        /// text; for example value 100 with description Sales becomes [100] Sales. Values whose
        /// number has no slot are skipped. An exception on one value is posted and that value is
        /// skipped.
        /// </summary>
        private void InitialGroupValue(ObservableCollection<FenteRio.Data.Models.Base.GroupModel.GroupValue> oGroupValueList, ref List<GroupValue> SelectedGroupValueList)
        {
            try
            {
                List<GroupValue> GroupValueList = GetConfiguredGroupValueList(oGroupValueList);
                if (SelectedGroupValueList != null && GroupValueList != null)
                {
                    if (SelectedGroupValueList.Count > 0 && GroupValueList.Count > 0)
                    {
                        for (int i = 0; i < GroupValueList.Count; i++)
                        {
                            for (int j = 0; j < SelectedGroupValueList.Count; j++)
                            {
                                if (GroupValueList[i].iGroupNumber == SelectedGroupValueList[j].iGroupNumber)
                                {
                                    try
                                    {
                                        SelectedGroupValueList[j].ConvertedFromBase(GroupValueList[i]);
                                        SelectedGroupValueList[j].cGroupDisplayText = "[" + GroupValueList[i].cGroupValue + "] " + GroupValueList[i].cGroupValueDescription;
                                        break;
                                    }
                                    catch (System.Exception exc)
                                    {
                                        PostError(exc);
                                        break;
                                    }
                                }//if (GroupValueList[i].iGroupNumber == SelectedGroupValueList[j].iGroupNumber)
                            }//for (int j = 0; j < SelectedGroupValueList.Count; j++)
                        }//for (int i = 0; i < GroupValueList.Count; i++)
                    }//if (SelectedGroupValueList.Count > 0 && GroupValueList.Count > 0)
                }//if (SelectedGroupValueList != null && GroupValueList != null)
            }
            catch (System.Exception exc)
            {
                PostError(exc);
            }
        }//InitialGroupValue

        /// <summary>
        /// Converts base group values to GroupValue, copying number, sequence, value and
        /// description and building the bracketed display text. A null input gives an empty list.
        /// </summary>
        private List<GroupValue> GetConfiguredGroupValueList(ObservableCollection<FenteRio.Data.Models.Base.GroupModel.GroupValue> GroupValueList)
        {
            List<GroupValue> result = new List<GroupValue>();
            try
            {
                if (GroupValueList != null && GroupValueList != null)
                {
                    result = GroupValueList.Select(item =>
                    {
                        GroupValue _groupValie = new GroupValue();
                        _groupValie.iGroupNumber = item.iGroupNumber;
                        _groupValie.iGroupValueSeq = item.iGroupValueSeq;
                        _groupValie.cGroupValue = item.cGroupValue;
                        _groupValie.cGroupValueDescription = item.cGroupValueDescription;
                        _groupValie.cGroupDisplayText = "[" + item.cGroupValue + "] " + item.cGroupValueDescription;
                        return _groupValie;
                    }).ToList();
                }//if (GroupValueList != null && GroupValueList != null)
            }
            catch (System.Exception exc)
            {
                PostError(exc);
            }

            return result;
        }//GetConfiguredGroupValueList

        /// <summary>
        /// Fills slot GroupNumber - 1 with the group's single value when one exists, meaning
        /// iGroupValueSeq is positive; otherwise the slot keeps its placeholder. GroupNumber must
        /// be 1 to 20 for the index to exist.
        /// </summary>
        private async Task InitSelectedGroupValue(int GroupNumber)
        {
            try
            {
                GroupValue groupValue = await GetGroupValueWhenOnlyOneValueInGroupValueList(GroupNumber);
                if (groupValue.iGroupValueSeq > 0)
                {
                    _selectedGroupValueList[GroupNumber - 1] = groupValue;
                }
            }
            catch (System.Exception exc)
            {
                PostError(exc);
            }
        }

        /// <summary>
        /// Same merge as InitialGroupValue, taken directly from a timesheet entry: each slot takes
        /// the first timesheet value with its group number.
        /// </summary>
        private void ProcessGroupDataFromTimesheet(TimesheetDetail objTimesheet)
        {
            try
            {
                if (objTimesheet != null && objTimesheet.iTimeSeq > 0 && objTimesheet.GroupValueList != null)
                {
                    for (int i = 0; i < _selectedGroupValueList.Count; i++)
                    {
                        for (int j = 0; j < objTimesheet.GroupValueList.Count; j++)
                        {
                            if (objTimesheet.GroupValueList[j].iGroupNumber == _selectedGroupValueList[i].iGroupNumber)
                            {
                                _selectedGroupValueList[i].ConvertedFromBase(objTimesheet.GroupValueList[j]);
                                _selectedGroupValueList[i].cGroupDisplayText = "[" + objTimesheet.GroupValueList[j].cGroupValue + "] " + objTimesheet.GroupValueList[j].cGroupValueDescription;
                                break;
                            }//if
                        }//for j
                    }//for i
                }//if(_objTimesheetDetail != null && _objTimesheetDetail.iTimeSeq > 0 && _objTimesheetDetail.GroupValueList != null)
            }
            catch (System.Exception exc)
            {
                PostError(exc);
            }
        }

        #region Bindable Properties

        private string _expShtDescript = "";
        /// <summary>
        /// Line description, used as both the shown and the edited value. SaveClicked requires it
        /// only for a new line on a new sheet, and only when the description field is listed.
        /// </summary>
        public string ExpShtDescript
        {
            get
            {
                return _expShtDescript;
            }
            set
            {
                _expShtDescript = value;
                OnPropertyChanged("ExpShtDescript");
            }
        }

        /// <summary>
        /// Committed expense date shown on the read-only page. It changes only when DateTemp is
        /// committed or a save succeeds. The setter always notifies.
        /// </summary>
        public DateTime Date
        {
            get
            {
                return _Date;
            }
            set
            {
                _Date = value;
                OnPropertyChanged("Date");
            }
        }
        private DateTime _Date;

        /// <summary>
        /// Working date for the edit page's picker. The setter notifies only on a real change, so
        /// assigning the date it already holds raises nothing.
        /// </summary>
        public DateTime DateTemp
        {
            get
            {
                return _DateTemp;
            }

            set
            {
                if (_DateTemp != value)
                {
                    _DateTemp = value;
                    OnPropertyChanged("DateTemp");
                }
            }
        }
        private DateTime _DateTemp;

        /// <summary>
        /// True for a line not yet saved. Together with IsSheetNew it selects SaveClicked's checks
        /// and what happens after saving.
        /// </summary>
        public bool IsDetailNew
        {
            get
            {
                return _isDetailNew;
            }
            set
            {
                _isDetailNew = value;
                OnPropertyChanged("IsDetailNew");
            }
        }
        bool _isDetailNew;

        /// <summary>
        /// True while no sheet exists yet. SaveClicked then sends a new sheet object with sequence
        /// 0 instead of the caller's sheet.
        /// </summary>
        public bool IsSheetNew
        {
            get
            {
                return _isSheetNew;
            }
            set
            {
                _isSheetNew = value;
                OnPropertyChanged("IsSheetNew");
            }
        }
        bool _isSheetNew;

        /// <summary>
        /// Row properties hold the numbers computed by InitControlVisibility for the views to bind.
        /// Each setter notifies even when the value is unchanged.
        /// </summary>
        public int DisplayDateRow
        {
            get { return _DisplayDateRow; }
            set
            {
                _DisplayDateRow = value;
                OnPropertyChanged("DisplayDateRow");
            }
        }
        /// <summary>
        /// Group rows follow the same pattern; only groups named in the field list get a computed
        /// row.
        /// </summary>
        public int DisplayGRP1Row
        {
            get { return _DisplayGRP1Row; }
            set
            {
                _DisplayGRP1Row = value;
                OnPropertyChanged("DisplayGRP1Row");
            }
        }
        public int DisplayGRP2Row
        {
            get { return _DisplayGRP2Row; }
            set
            {
                _DisplayGRP2Row = value;
                OnPropertyChanged("DisplayGRP2Row");
            }
        }
        public int DisplayGRP3Row
        {
            get { return _DisplayGRP3Row; }
            set
            {
                _DisplayGRP3Row = value;
                OnPropertyChanged("DisplayGRP3Row");
            }
        }
        public int DisplayGRP4Row
        {
            get { return _DisplayGRP4Row; }
            set
            {
                _DisplayGRP4Row = value;
                OnPropertyChanged("DisplayGRP4Row");
            }
        }
        public int DisplayGRP5Row
        {
            get { return _DisplayGRP5Row; }
            set
            {
                _DisplayGRP5Row = value;
                OnPropertyChanged("DisplayGRP5Row");
            }
        }
        public int DisplayGRP6Row
        {
            get { return _DisplayGRP6Row; }
            set
            {
                _DisplayGRP6Row = value;
                OnPropertyChanged("DisplayGRP6Row");
            }
        }
        public int DisplayGRP7Row
        {
            get { return _DisplayGRP7Row; }
            set
            {
                _DisplayGRP7Row = value;
                OnPropertyChanged("DisplayGRP7Row");
            }
        }
        public int DisplayGRP8Row
        {
            get { return _DisplayGRP8Row; }
            set
            {
                _DisplayGRP8Row = value;
                OnPropertyChanged("DisplayGRP8Row");
            }
        }
        public int DisplayGRP9Row
        {
            get { return _DisplayGRP9Row; }
            set
            {
                _DisplayGRP9Row = value;
                OnPropertyChanged("DisplayGRP9Row");
            }
        }
        public int DisplayGRP10Row
        {
            get { return _DisplayGRP10Row; }
            set
            {
                _DisplayGRP10Row = value;
                OnPropertyChanged("DisplayGRP10Row");
            }
        }
        public int DisplayGRP11Row
        {
            get { return _DisplayGRP11Row; }
            set
            {
                _DisplayGRP11Row = value;
                OnPropertyChanged("DisplayGRP11Row");
            }
        }
        public int DisplayGRP12Row
        {
            get { return _DisplayGRP12Row; }
            set
            {
                _DisplayGRP12Row = value;
                OnPropertyChanged("DisplayGRP12Row");
            }
        }
        public int DisplayGRP13Row
        {
            get { return _DisplayGRP13Row; }
            set
            {
                _DisplayGRP13Row = value;
                OnPropertyChanged("DisplayGRP13Row");
            }
        }
        public int DisplayGRP14Row
        {
            get { return _DisplayGRP14Row; }
            set
            {
                _DisplayGRP14Row = value;
                OnPropertyChanged("DisplayGRP14Row");
            }
        }
        public int DisplayGRP15Row
        {
            get { return _DisplayGRP15Row; }
            set
            {
                _DisplayGRP15Row = value;
                OnPropertyChanged("DisplayGRP15Row");
            }
        }
        public int DisplayGRP16Row
        {
            get { return _DisplayGRP16Row; }
            set
            {
                _DisplayGRP16Row = value;
                OnPropertyChanged("DisplayGRP16Row");
            }
        }
        public int DisplayGRP17Row
        {
            get { return _DisplayGRP17Row; }
            set
            {
                _DisplayGRP17Row = value;
                OnPropertyChanged("DisplayGRP17Row");
            }
        }
        public int DisplayGRP18Row
        {
            get { return _DisplayGRP18Row; }
            set
            {
                _DisplayGRP18Row = value;
                OnPropertyChanged("DisplayGRP18Row");
            }
        }
        public int DisplayGRP19Row
        {
            get { return _DisplayGRP19Row; }
            set
            {
                _DisplayGRP19Row = value;
                OnPropertyChanged("DisplayGRP19Row");
            }
        }
        public int DisplayGRP20Row
        {
            get { return _DisplayGRP20Row; }
            set
            {
                _DisplayGRP20Row = value;
                OnPropertyChanged("DisplayGRP20Row");
            }
        }
        /// <summary>
        /// Category, type and charge source rows, set when their codes appear in the field list.
        /// </summary>
        public int DisplayExpCatRow
        {
            get { return _DisplayExpCatRow; }
            set
            {
                _DisplayExpCatRow = value;
                OnPropertyChanged("DisplayExpCatRow");
            }
        }
        public int DisplayExpTypeRow
        {
            get { return _DisplayExpTypeRow; }
            set
            {
                _DisplayExpTypeRow = value;
                OnPropertyChanged("DisplayExpTypeRow");
            }
        }
        public int DisplayChargeSourceRow
        {
            get { return _DisplayChargeSourceRow; }
            set
            {
                _DisplayChargeSourceRow = value;
                OnPropertyChanged("DisplayChargeSourceRow");
            }
        }
        /// <summary>
        /// Amount row; in mode 3 the adjusted-amount row always comes right after it.
        /// </summary>
        public int DisplayExpAmountRow
        {
            get { return _DisplayExpAmountRow; }
            set
            {
                _DisplayExpAmountRow = value;
                OnPropertyChanged("DisplayExpAmountRow");
            }
        }
        public int DisplayAdjAmountRow
        {
            get { return _DisplayAdjAmountRow; }
            set
            {
                _DisplayAdjAmountRow = value;
                OnPropertyChanged("DisplayAdjAmountRow");
            }
        }
        public int DisplayNoteRow
        {
            get { return _DisplayNoteRow; }
            set
            {
                _DisplayNoteRow = value;
                OnPropertyChanged("DisplayNoteRow");
            }
        }
        public int DisplayExpDescRow
        {
            get { return _DisplayExpDescRow; }
            set
            {
                _DisplayExpDescRow = value;
                OnPropertyChanged("DisplayExpDescRow");
            }
        }

        public bool DisplayGroupField1
        {
            get
            {
                return _displayGroupField1;
            }
            set
            {
                _displayGroupField1 = value;
                OnPropertyChanged("DisplayGroupField1");
            }
        }
        private bool _displayGroupField1;

        public bool DisplayGroupField2
        {
            get
            {
                return _displayGroupField2
                    ;
            }
            set
            {
                _displayGroupField2 = value;
                OnPropertyChanged("DisplayGroupField2");
            }
        }
        private bool _displayGroupField2
            ;

        public bool DisplayGroupField3
        {
            get
            {
                return _displayGroupField3;
            }
            set
            {
                _displayGroupField3 = value;
                OnPropertyChanged("DisplayGroupField3");
            }
        }
        private bool _displayGroupField3;

        public bool DisplayGroupField4
        {
            get
            {
                return _displayGroupField4;
            }
            set
            {
                _displayGroupField4 = value;
                OnPropertyChanged("DisplayGroupField4");
            }
        }
        private bool _displayGroupField4;

        public bool DisplayGroupField5
        {
            get
            {
                return _displayGroupField5;
            }
            set
            {
                _displayGroupField5 = value;
                OnPropertyChanged("DisplayGroupField5");
            }
        }
        private bool _displayGroupField5;

        public bool DisplayGroupField6
        {
            get
            {
                return _displayGroupField6;
            }
            set
            {
                _displayGroupField6 = value;
                OnPropertyChanged("DisplayGroupField6");
            }
        }
        private bool _displayGroupField6;

        public bool DisplayGroupField7
        {
            get
            {
                return _displayGroupField7;
            }
            set
            {
                _displayGroupField7 = value;
                OnPropertyChanged("DisplayGroupField7");
            }
        }
        private bool _displayGroupField7;

        public bool DisplayGroupField8
        {
            get
            {
                return _displayGroupField8;
            }
            set
            {
                _displayGroupField8 = value;
                OnPropertyChanged("DisplayGroupField8");
            }
        }
        private bool _displayGroupField8;

        public bool DisplayGroupField9
        {
            get
            {
                return _displayGroupField9;
            }
            set
            {
                _displayGroupField9 = value;
                OnPropertyChanged("DisplayGroupField9");
            }
        }
        private bool _displayGroupField9;

        public bool DisplayGroupField10
        {
            get
            {
                return _displayGroupField10;
            }
            set
            {
                _displayGroupField10 = value;
                OnPropertyChanged("DisplayGroupField10");
            }
        }
        private bool _displayGroupField10;

        public bool DisplayGroupField11
        {
            get
            {
                return _displayGroupField11;
            }
            set
            {
                _displayGroupField11 = value;
                OnPropertyChanged("DisplayGroupField11");
            }
        }
        private bool _displayGroupField11;

        public bool DisplayGroupField12
        {
            get
            {
                return _displayGroupField12;
            }
            set
            {
                _displayGroupField12 = value;
                OnPropertyChanged("DisplayGroupField12");
            }
        }
        private bool _displayGroupField12;

        public bool DisplayGroupField13
        {
            get
            {
                return _displayGroupField13;
            }
            set
            {
                _displayGroupField13 = value;
                OnPropertyChanged("DisplayGroupField13");
            }
        }
        private bool _displayGroupField13;

        public bool DisplayGroupField14
        {
            get
            {
                return _displayGroupField14;
            }
            set
            {
                _displayGroupField14 = value;
                OnPropertyChanged("DisplayGroupField14");
            }
        }
        private bool _displayGroupField14;

        public bool DisplayGroupField15
        {
            get
            {
                return _displayGroupField15;
            }
            set
            {
                _displayGroupField15 = value;
                OnPropertyChanged("DisplayGroupField15");
            }
        }
        private bool _displayGroupField15;

        public bool DisplayGroupField16
        {
            get
            {
                return _displayGroupField16;
            }
            set
            {
                _displayGroupField16 = value;
                OnPropertyChanged("DisplayGroupField16");
            }
        }
        private bool _displayGroupField16;

        public bool DisplayGroupField17
        {
            get
            {
                return _displayGroupField17;
            }
            set
            {
                _displayGroupField17 = value;
                OnPropertyChanged("DisplayGroupField17");
            }
        }
        private bool _displayGroupField17;

        public bool DisplayGroupField18
        {
            get
            {
                return _displayGroupField18;
            }
            set
            {
                _displayGroupField18 = value;
                OnPropertyChanged("DisplayGroupField18");
            }
        }
        private bool _displayGroupField18;

        public bool DisplayGroupField19
        {
            get
            {
                return _displayGroupField19;
            }
            set
            {
                _displayGroupField19 = value;
                OnPropertyChanged("DisplayGroupField19");
            }
        }
        private bool _displayGroupField19;

        public bool DisplayGroupField20
        {
            get
            {
                return _displayGroupField20;
            }
            set
            {
                _displayGroupField20 = value;
                OnPropertyChanged("DisplayGroupField20");
            }
        }
        private bool _displayGroupField20;

        /// <summary>
        /// GetExpensePeriod is the only method here that sets this list, and it replaces the whole
        /// list with one entry.
        /// </summary>
        public ObservableCollection<PickerItem> ExpensePeriodList
        {
            get
            {
                return _expensePeriodList;
            }
            set
            {
                _expensePeriodList = value;
                OnPropertyChanged("ExpensePeriodList");
            }
        }
        public ObservableCollection<PickerItem> _expensePeriodList;

        /// <summary>
        /// Twenty visibility flags, with index n for group n + 1, filled by InitControlVisibility.
        /// </summary>
        public List<bool> DisplayGroupFieldList
        {
            get
            {
                return _DisplayGroupFieldList;
            }
            set
            {
                _DisplayGroupFieldList = value;
                OnPropertyChanged("DisplayGroupFieldList");
            }
        }
        private List<bool> _DisplayGroupFieldList;

        /// <summary>
        /// Null until a period lookup succeeds. SaveClicked then treats the date as missing and
        /// skips copying the purpose and description. The setter notifies only on a change.
        /// </summary>
        public PickerItem SelectedExpensePeriod
        {
            get { return _selectedExpensePeriod; }
            set
            {
                try
                {
                    if (_selectedExpensePeriod != value)
                    {
                        _selectedExpensePeriod = value;
                        OnPropertyChanged("SelectedExpensePeriod");
                    }
                }
                catch (System.Exception exc)
                {
                    DisplayError(AppResources.UnexpectedErrorMsg);
                    PostError(exc);
                }
            }
        }
        private PickerItem _selectedExpensePeriod;

        /// <summary>
        /// Sheet purpose. SaveClicked requires it in every mode, and AttachImage uses it as the
        /// prefix of default attachment names.
        /// </summary>
        public string ExpShtPurpose
        {
            get { return _expShtPurpose; }
            set
            {
                _expShtPurpose = value;
                OnPropertyChanged("ExpShtPurpose");
            }
        }
        private string _expShtPurpose;

        /// <summary>
        /// Stored period text of the sheet, filled in mode 3.
        /// </summary>
        public string ExpShtPeriod
        {
            get { return _expShtPeriod; }
            set
            {
                _expShtPeriod = value;
                OnPropertyChanged("ExpShtPeriod");
            }
        }
        private string _expShtPeriod;

        /// <summary>
        /// Cleared when a new sheet starts; the constructor sets it alongside ExpShtDescript.
        /// </summary>
        public string ExpShtDescriptTemp
        {
            get { return _expShtDescriptTemp; }
            set
            {
                _expShtDescriptTemp = value;
                OnPropertyChanged("ExpShtDescriptTemp");
            }
        }
        private string _expShtDescriptTemp;

        /// <summary>
        /// ExpGroup and ExpGroupName are only blanked by LoadFormData in this class.
        /// </summary>
        public string ExpGroup
        {
            get { return _expGroup; }
            set
            {
                _expGroup = value;
                OnPropertyChanged("ExpGroup");
            }
        }
        private string _expGroup;
        public string ExpGroupName
        {
            get { return _expGroupName; }
            set
            {
                _expGroupName = value;
                OnPropertyChanged("ExpGroupName");
            }
        }
        private string _expGroupName;
        /// <summary>
        /// Committed amount text with two decimals. The edit page works on ExpAmountTemp, and this
        /// is updated only by a successful save.
        /// </summary>
        public string ExpAmount
        {
            get { return _expAmount; }
            set
            {
                _expAmount = value;
                OnPropertyChanged("ExpAmount");
            }
        }
        private string _expAmount;

        /// <summary>
        /// Edited amount text. SaveClicked checks it against a numeric pattern and parses it.
        /// </summary>
        public string ExpAmountTemp
        {
            get { return _expAmountTemp; }
            set
            {
                _expAmountTemp = value;
                OnPropertyChanged("ExpAmountTemp");
            }
        }
        private string _expAmountTemp;

        //ExpAdjAmount_read
        public string ExpAdjAmount
        {
            get { return _expAdjAmount; }
            set
            {
                _expAdjAmount = value;
                OnPropertyChanged("ExpAdjAmount");
            }
        }
        private string _expAdjAmount;
        //ExpAdjAmount_write
        public string ExpAdjAmountTemp
        {
            get { return _expAdjAmountTemp; }
            set
            {
                _expAdjAmountTemp = value;
                OnPropertyChanged("ExpAdjAmountTemp");
            }
        }
        private string _expAdjAmountTemp;

        /// <summary>
        /// Amount label: the Amount or Mileage resource with a trailing colon, chosen from the
        /// expense type.
        /// </summary>
        public string lblExpAmount
        {
            get { return _lblexpAmount; }
            set
            {
                _lblexpAmount = value;
                OnPropertyChanged("lblExpAmount");
            }
        }
        private string _lblexpAmount;

        /// <summary>
        /// Stored attachment bytes of the saved line. SaveClicked sends them again when the line
        /// stays attached and no new image is pending.
        /// </summary>
        public byte[] ExpAtt
        {
            get { return _expAtt; }
            set
            {
                _expAtt = value;
                OnPropertyChanged("ExpAtt");
            }
        }
        private byte[] _expAtt;
        /// <summary>
        /// Preview of the stored attachment. Its setter also sets HasAttach.
        /// </summary>
        public ImageSource DecodedImgSource
        {
            get { return _decodedImgSource; }
            set
            {
                _decodedImgSource = value;
                // HasAttach is true only when an image exists and the attachment field is in the
                // field list.
                if (DecodedImgSource == null)
                {
                    HasAttach = false;
                }
                else
                {
                    HasAttach = DisplayEXPATTACHMENT;
                }
                OnPropertyChanged("DecodedImgSource");
            }
        }
        private ImageSource _decodedImgSource;
        /// <summary>
        /// Preview on the edit page, showing either the stored image or a newly scanned one.
        /// </summary>
        public ImageSource ExpEditImg
        {
            get { return _expEditImg; }
            set
            {
                _expEditImg = value;
                OnPropertyChanged("ExpEditImg");
            }
        }
        private ImageSource _expEditImg;

        public string ExpChargeSource
        {
            get { return _expChargeSource; }
            set
            {
                _expChargeSource = value;
                OnPropertyChanged("ExpChargeSource");
            }
        }
        private string _expChargeSource;

        /// <summary>
        /// Charge source text shown while editing. The picker sets it together with
        /// ExpChargeSourceSeq.
        /// </summary>
        public string ExpChargeSourceTemp
        {
            get { return _expChargeSourceTemp; }
            set
            {
                _expChargeSourceTemp = value;
                OnPropertyChanged("ExpChargeSourceTemp");
            }
        }
        private string _expChargeSourceTemp;
        /// <summary>
        /// 0 means nothing was picked. In mode 3 SaveClicked then keeps the line's stored charge
        /// source; in the add modes 0 is sent as is.
        /// </summary>
        public int ExpChargeSourceSeq
        {
            get { return _expChargeSourceSeq; }
            set
            {
                _expChargeSourceSeq = value;
                OnPropertyChanged("ExpChargeSourceSeq");
            }
        }
        private int _expChargeSourceSeq;

        public string ExpCategory
        {
            get { return _expCategory; }
            set
            {
                _expCategory = value;
                OnPropertyChanged("ExpCategory");
            }
        }
        private string _expCategory;
        /// <summary>
        /// Category text shown while editing; SaveClicked saves this text as the line's category
        /// name.
        /// </summary>
        public string ExpCategoryTemp
        {
            get { return _expCategoryTemp; }
            set
            {
                _expCategoryTemp = value;
                OnPropertyChanged("ExpCategoryTemp");
            }
        }
        private string _expCategoryTemp;
        public string ExpType
        {
            get { return _expType; }
            set
            {
                _expType = value;
                OnPropertyChanged("ExpType");
            }
        }
        private string _expType;
        public string ExpTypeTemp
        {
            get { return _expTypeTemp; }
            set
            {
                _expTypeTemp = value;
                OnPropertyChanged("ExpTypeTemp");
            }
        }
        private string _expTypeTemp;
        /// <summary>
        /// 0 means no category was picked. The add modes fail with CATEGORY when the field is
        /// listed, and mode 3 falls back to the stored category.
        /// </summary>
        public int ExpCategorySeq
        {
            get { return _expCategorySeq; }
            set
            {
                _expCategorySeq = value;
                OnPropertyChanged("ExpCategorySeq");
            }
        }
        private int _expCategorySeq;
        /// <summary>
        /// 0 means no type was picked, with the same rules as the category sequence.
        /// </summary>
        public int ExpTypeSeq
        {
            get { return _expTypeSeq; }
            set
            {
                _expTypeSeq = value;
                OnPropertyChanged("ExpTypeSeq");
            }
        }
        private int _expTypeSeq;

        public string ExpNotes
        {
            get { return _expNotes; }
            set
            {
                _expNotes = value;
                OnPropertyChanged("ExpNotes");
            }
        }
        private string _expNotes;
        /// <summary>
        /// Edited notes, copied into ExpNotes after a successful save.
        /// </summary>
        public string ExpNotesTemp
        {
            get { return _expNotesTemp; }
            set
            {
                _expNotesTemp = value;
                OnPropertyChanged("ExpNotesTemp");
            }
        }
        private string _expNotesTemp;

        public string Status
        {
            get
            {
                return _status;
            }
            private set
            {
                _status = value;
                OnPropertyChanged("Status");
            }
        }
        private string _status;

        /// <summary>
        /// Pending new attachment bytes from the scan page; null when no new image is waiting. When
        /// it is not null, SaveClicked takes its first attachment branch.
        /// </summary>
        public byte[] ExpAttachment
        {
            get
            {
                return _expAttachment;
            }
            set
            {
                _expAttachment = value;
                OnPropertyChanged("ExpAttachment");
            }
        }
        private byte[] _expAttachment;
        /// <summary>
        /// Name for a pending or kept attachment. SaveClicked adds .jpg when the name lacks it.
        /// </summary>
        public string ExpAttachName
        {
            get
            {
                return _expAttachName;
            }
            set
            {
                _expAttachName = value;
                OnPropertyChanged("ExpAttachName");
            }
        }
        private string _expAttachName;
        /// <summary>
        /// Read-only copies of the stored attachment name and date, refreshed after a save in mode
        /// 3.
        /// </summary>
        public string ExpRdOnlyAttachName
        {
            get { return _expRdOnlyAttachName; }
            set
            {
                _expRdOnlyAttachName = value;
                OnPropertyChanged("ExpRdOnlyAttachName");
            }
        }
        private string _expRdOnlyAttachName;
        public string ExpRdOnlyAttachDate
        {
            get { return _expRdOnlyAttachDate; }
            set
            {
                _expRdOnlyAttachDate = value;
                OnPropertyChanged("ExpRdOnlyAttachDate");
            }
        }
        private string _expRdOnlyAttachDate;

        /// <summary>
        /// Whether the line keeps an attachment. When it is false and no new image is pending,
        /// SaveClicked clears the attachment.
        /// </summary>
        public bool IsAttached
        {
            get { return _IsAttached; }
            set
            {
                _IsAttached = value;
                OnPropertyChanged("IsAttached");
            }
        }
        private bool _IsAttached;

        /// <summary>
        /// Shown when OCR is enabled. ManageAttach sets it only when the attachment field is
        /// listed.
        /// </summary>
        public bool IsAttached_OCR
        {
            get { return _IsAttached_OCR; }
            set
            {
                _IsAttached_OCR = value;
                OnPropertyChanged("IsAttached_OCR");
            }
        }
        private bool _IsAttached_OCR;

        public bool IsAttached_NotOCR
        {
            get { return _IsAttached_NotOCR; }
            set
            {
                _IsAttached_NotOCR = value;
                OnPropertyChanged("IsAttached_NotOCR");
            }
        }
        private bool _IsAttached_NotOCR;

        public bool HasAttach
        {
            get { return _HasAttach; }
            set
            {
                _HasAttach = value;
                OnPropertyChanged("HasAttach");
            }
        }
        private bool _HasAttach;

        /// <summary>
        /// In this class it is always set to the opposite of IsAttached.
        /// </summary>
        public bool RemoveAttBtn
        {
            get { return _RemoveAttBtn; }
            set
            {
                _RemoveAttBtn = value;
                OnPropertyChanged("RemoveAttBtn");
            }
        }
        private bool _RemoveAttBtn;
        public bool RemoveAttBtn_OCR
        {
            get { return _RemoveAttBtn_OCR; }
            set
            {
                _RemoveAttBtn_OCR = value;
                OnPropertyChanged("RemoveAttBtn_OCR");
            }
        }
        private bool _RemoveAttBtn_OCR;

        /// <summary>
        /// Set by LoadFormData from the approval status and profile. It keeps its default false for
        /// new lines, which never reach LoadFormData.
        /// </summary>
        public bool IsEdit
        {
            get { return _IsEdit; }
            set
            {
                _IsEdit = value;
                OnPropertyChanged("IsEdit");
            }
        }
        private bool _IsEdit;

        public bool isIOS
        {
            get { return _isIOS; }
            set
            {
                _isIOS = value;
                OnPropertyChanged("isIOS");
            }
        }
        private bool _isIOS;

        public string MenuTitle
        {
            get { return _MenuTitle; }
            set
            {
                _MenuTitle = value;
                OnPropertyChanged("MenuTitle");
            }
        }
        private string _MenuTitle;

        public ICommand EditAction { get; protected set; }

        public ICommand SaveAction { get; protected set; }

        public ICommand CancelAction { get; protected set; }

        public ICommand DeleteAction { get; protected set; }

        public ICommand ScanExpenseAction { get; protected set; }

        public ICommand RemoveAtt { get; protected set; }

        public ICommand GroupFocus1Action { get; protected set; }

        public ICommand GroupFocus2Action { get; protected set; }

        public ICommand GroupFocus3Action { get; protected set; }

        public ICommand GroupFocus4Action { get; protected set; }

        public ICommand GroupFocus5Action { get; protected set; }

        public ICommand GroupFocus6Action { get; protected set; }

        public ICommand GroupFocus7Action { get; protected set; }

        public ICommand GroupFocus8Action { get; protected set; }

        public ICommand ExpCSFocus1Action { get; protected set; }
        public ICommand ExpCatFocus1Action { get; protected set; }

        public ICommand ExpTypeFocus1Action { get; protected set; }
        public ICommand OnTapCommand { get; protected set; }
        #endregion

        #region DependencyService ImageTourceBinding
        // DependencyService ImageTourceBinding  

        private Command _ScanPictureCommand;
        private Command _selectPictureCommand;
        private ImageSource _imageSource;
        public IImageProcess _ImgProcess;
        private byte[] _imageByte;
        private string _expScanAttachName;
        private bool _IsDollars;
        private bool _ShowAttach;

        /// <summary>
        /// Scan page preview, set by the capture and pick methods.
        /// </summary>
        public ImageSource ImageSource
        {
            get { return _imageSource; }
            set
            {
                _imageSource = value;
                OnPropertyChanged("ImageSource");
            }
        }

        /// <summary>
        /// Bytes of the last capture or pick as returned by BitmapTo64. AttachPicCommand requires
        /// them and copies them to ExpAttachment.
        /// </summary>
        public byte[] ImageByte
        {
            get { return _imageByte; }
            set
            {
                _imageByte = value;
                OnPropertyChanged("ImageByte");
            }
        }

        public ICommand ScanNameCommand { get; protected set; }
        public ICommand ScanAmtCommand { get; protected set; }
        public ICommand AttachPicCommand { get; protected set; }

        #endregion

        /// <summary>
        /// Name typed on the scan page and prefilled by AttachImage. It must be non-empty before an
        /// image can be attached.
        /// </summary>
        public string ExpScanAttachName
        {
            get
            {
                return _expScanAttachName;
            }
            set
            {
                _expScanAttachName = value;
                OnPropertyChanged("ExpScanAttachName");
            }
        }
        public bool IsDollars
        {
            get
            {
                return _IsDollars;
            }
            set
            {
                _IsDollars = value;
                OnPropertyChanged("IsDollars");
            }
        }

        /// <summary>
        /// False when the scan page opens, and true after a successful capture or pick.
        /// </summary>
        public bool ShowAttach
        {
            get
            {
                return _ShowAttach;
            }
            set
            {
                _ShowAttach = value;
                OnPropertyChanged("ShowAttach");
            }
        }

        /// <summary>
        /// Created on first access and cached, so the platform check matters only at that time.
        /// WinPhone uses TakePhoto, and other platforms use TakePicture.
        /// </summary>
        public Command ScanPictureCommand
        {
            get
            {

                if (Device.OnPlatform(iOS: false, Android: false, WinPhone: true))
                {
                    return _ScanPictureCommand
                        ?? (_ScanPictureCommand = new Command(async () =>
                        {
                            await TakePhoto();
                        }));


                }
                else
                {
                    return _ScanPictureCommand ??
                       (_ScanPictureCommand = new Command(async () => await TakePicture(), () => true));
                }
            }
        }
        /// <summary>
        /// On iOS, Android and WinPhone the cached command runs PickPhoto; the other branch is for
        /// any other platform.
        /// </summary>
        public Command SelectPictureCommand
        {
            get
            {
                if (Device.OnPlatform(iOS: true, Android: true, WinPhone: true))
                {
                    return _selectPictureCommand
                        ?? (_selectPictureCommand = new Command(async () =>
                        {
                            await PickPhoto();
                        },
                      () =>
                      {
                          return true;
                      }));
                }
                else
                {
                    return _selectPictureCommand ?? (_selectPictureCommand = new Command(async () => await SelectPicture(), () => true));
                }
            }
        }

        /// <summary>
        /// Copies every committed value into its Temp property, restores the attachment state from
        /// the stored bytes, and pushes the edit page titled [ID] first last for the sheet's
        /// employee. Edits go to the Temp copies, so leaving without saving keeps the committed
        /// values.
        /// </summary>
        private async void EditClicked()
        {
            try
            {
                DateTemp = Date;
                ExpAmountTemp = ExpAmount;
                ExpAdjAmountTemp = ExpAdjAmount;
                ExpCategoryTemp = ExpCategory;
                ExpTypeTemp = ExpType;
                ExpNotesTemp = ExpNotes;
                ExpChargeSourceTemp = ExpChargeSource;
                var ConvertImgPath = "[" + _pExpenseSheetObj.cEmployeeID + "] " + _pExpenseSheetObj.cEmployeeFirstName + " " + _pExpenseSheetObj.cEmployeeLastName;
                // A stored attachment starts as attached, with its preview and name filled in;
                // otherwise the attached flags are cleared.
                if (ExpAtt != null && ExpAtt.Length != 0)
                {
                    RemoveAttBtn = false;
                    IsAttached = true;
                    ManageAttachedImage(IsAttached, RemoveAttBtn);
                    ExpEditImg = DependencyService.Get<IImageProcess>().ConvertByteToImage(ExpAtt);
                    if (_expenseDetailObj != null)
                    {
                        ExpAttachName = _expenseDetailObj.cAttachmentFileName;
                    }

                }
                else
                {
                    RemoveAttBtn = true;
                    IsAttached = false;
                    ManageAttachedImage(IsAttached, RemoveAttBtn);
                }
                await _navigation.PushAsync(new ExpenseDetailsEditView(this) { Title = ConvertImgPath });
            }
            catch (System.Exception exc)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(exc);
            }
        }//EditClicked

        /// <summary>
        /// Forwards the attached flag to ManageAttach. Errors are only posted.
        /// </summary>
        private void ManageAttachedImage(bool attached, bool IsAttBtnRemoved)
        {
            try
            {
                ManageAttach(attached);
            }
            catch (System.Exception exc)
            {
                PostError(exc);
            }
        }//ManageAttachedImage

        /// <summary>
        /// When the flag is true it shows the OCR or plain attachment controls, depending on the
        /// OCR setting and only if the attachment field is listed. When the flag is false it
        /// changes nothing.
        /// </summary>
        private void ManageAttach(bool IsAttachButtonRemoved)
        {
            try
            {
                if (IsAttachButtonRemoved)
                {
                    if (App.Context.Settings.lEnableOCR)
                    {
                        IsAttached_OCR = DisplayEXPATTACHMENT;
                        IsAttached_NotOCR = false;
                    }
                    else
                    {
                        IsAttached_OCR = false;
                        IsAttached_NotOCR = DisplayEXPATTACHMENT;
                    }
                }
            }
            catch (System.Exception exc)
            {
                PostError(exc);
            }
        }//ManageAttach

        /// <summary>
        /// Validates the edited values, assembles the sheet and line objects, saves them through
        /// App.Context.SaveExpenseDetail, and reports each outcome with a MessagingCenter message.
        /// The isSaveAlreadyClicked flag drops repeat taps while a save runs. On success the Temp
        /// values become the committed ones and the screen closes.
        /// </summary>
        private async void SaveClicked()
        {
            try
            {
                if (isSaveAlreadyClicked == false)
                {
                    isSaveAlreadyClicked = true;
                    IsBusy = true;

                    ExpenseDetail saveDetailObject = new ExpenseDetail();
                    ExpenseSheet saveSheetObject = new ExpenseSheet();
                    bool FieldValidation = true;
                    string FieldError = "";
                    // Stays 0 unless the chosen type text matches an entry in _allExpenseTypeList.
                    decimal ExpenseFactor = 0;

                    // All twenty groups go into the saved list, shown or not. A group whose value
                    // sequence is 0 is first filled from the employee's home group, which may
                    // itself be a new GroupValue with no value.
                    List<GroupValue> saveGroupList = new List<GroupValue>();
                    for (int index = 0; index < _selectedGroupValueList.Count; index++)
                    {
                        switch (_selectedGroupValueList[index].iGroupNumber)
                        {
                            case 1:
                                // The same pattern repeats for all twenty cases: the group number
                                // of the slot selects the matching SelectedGroupItem property.
                                if (SelectedGroupItem1.iGroupValueSeq == 0)
                                {
                                    SelectedGroupItem1 = await GetEmployeeHomeGroup(SelectedGroupItem1.iGroupNumber);
                                }
                                saveGroupList.Add(SelectedGroupItem1);
                                break;
                            case 2:
                                if (SelectedGroupItem2.iGroupValueSeq == 0)
                                {
                                    SelectedGroupItem2 = await GetEmployeeHomeGroup(SelectedGroupItem2.iGroupNumber);
                                }
                                saveGroupList.Add(SelectedGroupItem2);
                                break;
                            case 3:
                                if (SelectedGroupItem3.iGroupValueSeq == 0)
                                {
                                    SelectedGroupItem3 = await GetEmployeeHomeGroup(SelectedGroupItem3.iGroupNumber);
                                }
                                saveGroupList.Add(SelectedGroupItem3);
                                break;
                            case 4:
                                if (SelectedGroupItem4.iGroupValueSeq == 0)
                                {
                                    SelectedGroupItem4 = await GetEmployeeHomeGroup(SelectedGroupItem4.iGroupNumber);
                                }
                                saveGroupList.Add(SelectedGroupItem4);
                                break;
                            case 5:
                                if (SelectedGroupItem5.iGroupValueSeq == 0)
                                {
                                    SelectedGroupItem5 = await GetEmployeeHomeGroup(SelectedGroupItem5.iGroupNumber);
                                }
                                saveGroupList.Add(SelectedGroupItem5);
                                break;
                            case 6:
                                if (SelectedGroupItem6.iGroupValueSeq == 0)
                                {
                                    SelectedGroupItem6 = await GetEmployeeHomeGroup(SelectedGroupItem6.iGroupNumber);
                                }
                                saveGroupList.Add(SelectedGroupItem6);
                                break;
                            case 7:
                                if (SelectedGroupItem7.iGroupValueSeq == 0)
                                {
                                    SelectedGroupItem7 = await GetEmployeeHomeGroup(SelectedGroupItem7.iGroupNumber);
                                }
                                saveGroupList.Add(SelectedGroupItem7);
                                break;
                            case 8:
                                if (SelectedGroupItem8.iGroupValueSeq == 0)
                                {
                                    SelectedGroupItem8 = await GetEmployeeHomeGroup(SelectedGroupItem8.iGroupNumber);
                                }
                                saveGroupList.Add(SelectedGroupItem8);
                                break;
                            case 9:
                                if (SelectedGroupItem9.iGroupValueSeq == 0)
                                {
                                    SelectedGroupItem9 = await GetEmployeeHomeGroup(SelectedGroupItem9.iGroupNumber);
                                }
                                saveGroupList.Add(SelectedGroupItem9);
                                break;
                            case 10:
                                if (SelectedGroupItem10.iGroupValueSeq == 0)
                                {
                                    SelectedGroupItem10 = await GetEmployeeHomeGroup(SelectedGroupItem10.iGroupNumber);
                                }
                                saveGroupList.Add(SelectedGroupItem10);
                                break;
                            case 11:
                                if (SelectedGroupItem11.iGroupValueSeq == 0)
                                {
                                    SelectedGroupItem11 = await GetEmployeeHomeGroup(SelectedGroupItem11.iGroupNumber);
                                }
                                saveGroupList.Add(SelectedGroupItem11);
                                break;
                            case 12:
                                if (SelectedGroupItem12.iGroupValueSeq == 0)
                                {
                                    SelectedGroupItem12 = await GetEmployeeHomeGroup(SelectedGroupItem12.iGroupNumber);
                                }
                                saveGroupList.Add(SelectedGroupItem12);
                                break;
                            case 13:
                                if (SelectedGroupItem13.iGroupValueSeq == 0)
                                {
                                    SelectedGroupItem13 = await GetEmployeeHomeGroup(SelectedGroupItem13.iGroupNumber);
                                }
                                saveGroupList.Add(SelectedGroupItem13);
                                break;
                            case 14:
                                if (SelectedGroupItem14.iGroupValueSeq == 0)
                                {
                                    SelectedGroupItem14 = await GetEmployeeHomeGroup(SelectedGroupItem14.iGroupNumber);
                                }
                                saveGroupList.Add(SelectedGroupItem14);
                                break;
                            case 15:
                                if (SelectedGroupItem15.iGroupValueSeq == 0)
                                {
                                    SelectedGroupItem15 = await GetEmployeeHomeGroup(SelectedGroupItem15.iGroupNumber);
                                }
                                saveGroupList.Add(SelectedGroupItem15);
                                break;
                            case 16:
                                if (SelectedGroupItem16.iGroupValueSeq == 0)
                                {
                                    SelectedGroupItem16 = await GetEmployeeHomeGroup(SelectedGroupItem16.iGroupNumber);
                                }
                                saveGroupList.Add(SelectedGroupItem16);
                                break;
                            case 17:
                                if (SelectedGroupItem17.iGroupValueSeq == 0)
                                {
                                    SelectedGroupItem17 = await GetEmployeeHomeGroup(SelectedGroupItem17.iGroupNumber);
                                }
                                saveGroupList.Add(SelectedGroupItem17);
                                break;
                            case 18:
                                if (SelectedGroupItem18.iGroupValueSeq == 0)
                                {
                                    SelectedGroupItem18 = await GetEmployeeHomeGroup(SelectedGroupItem18.iGroupNumber);
                                }
                                saveGroupList.Add(SelectedGroupItem18);
                                break;
                            case 19:
                                if (SelectedGroupItem19.iGroupValueSeq == 0)
                                {
                                    SelectedGroupItem19 = await GetEmployeeHomeGroup(SelectedGroupItem19.iGroupNumber);
                                }
                                saveGroupList.Add(SelectedGroupItem19);
                                break;
                            case 20:
                                if (SelectedGroupItem20.iGroupValueSeq == 0)
                                {
                                    SelectedGroupItem20 = await GetEmployeeHomeGroup(SelectedGroupItem20.iGroupNumber);
                                }
                                saveGroupList.Add(SelectedGroupItem20);
                                break;
                        }
                    }

                    // New sheet and new line: both sequences are 0, the picked category, type and
                    // charge source are sent, and the sheet is created for the employee passed in.
                    // The purpose is checked first; after that only the first failing check among
                    // category, type, amount and description is recorded, and each applies only
                    // when its field is listed.
                    if (IsSheetNew && IsDetailNew)
                    {
                        saveDetailObject.iExpenseSeq = 0;
                        saveDetailObject.iExpenseSheetSeq = 0;
                        saveDetailObject.iExpenseCategorySeq = ExpCategorySeq;
                        saveDetailObject.iExpenseTypeSeq = ExpTypeSeq;
                        saveDetailObject.iExpenseChargeSourceSeq = ExpChargeSourceSeq;
                        saveSheetObject.iExpenseSheetSeq = 0;
                        saveSheetObject.iEmployeeSeq = _pEmployeeSeq;
                        if (ExpShtPurpose != null)
                        {
                            if (ExpShtPurpose.Length <= 0)
                            {
                                FieldValidation = false;
                                FieldError = "Purpose";
                            }
                        }
                        else
                        {
                            FieldValidation = false;
                            FieldError = "Purpose";
                        }
                        // The field checks run only when the purpose passed.
                        if (FieldError == "")
                        {
                            if (_displayEXPNCATID && ExpCategorySeq == 0)
                            {
                                FieldValidation = false;
                                FieldError = "CATEGORY";
                            }
                            else if (_displayEXPNTYPID && ExpTypeSeq == 0)
                            {
                                FieldValidation = false;
                                FieldError = "TYPE";
                            }
                            else if (_displayEXPNVALUE && string.IsNullOrEmpty(ExpAmountTemp))
                            {
                                FieldValidation = false;
                                FieldError = "AMOUNT";
                            }
                            else if (_displayEXPNDESC && ExpShtDescript == "")
                            {
                                FieldValidation = false;
                                FieldError = "DESC";
                            }
                        }

                    }
                    else if (!IsSheetNew && IsDetailNew)
                    {
                        saveDetailObject.iExpenseSeq = 0;
                        saveDetailObject.iExpenseSheetSeq = _pExpenseSheetObj.iExpenseSheetSeq;
                        saveDetailObject.iExpenseCategorySeq = ExpCategorySeq;
                        saveDetailObject.iExpenseTypeSeq = ExpTypeSeq;
                        saveDetailObject.iExpenseChargeSourceSeq = ExpChargeSourceSeq;
                        saveSheetObject = _pExpenseSheetObj;
                        if (ExpShtPurpose != null)
                        {
                            if (ExpShtPurpose.Length <= 0)
                            {
                                FieldValidation = false;
                                FieldError = "Purpose";
                            }
                        }
                        else
                        {
                            FieldValidation = false;
                            FieldError = "Purpose";
                        }
                        if (FieldError == "")
                        {
                            if (_displayEXPNCATID && ExpCategorySeq == 0)
                            {
                                FieldValidation = false;
                                FieldError = "CATEGORY";
                            }
                            else if (_displayEXPNTYPID && ExpTypeSeq == 0)
                            {
                                FieldValidation = false;
                                FieldError = "TYPE";
                            }
                            else if (_displayEXPNVALUE && string.IsNullOrEmpty(ExpAmountTemp))
                            {
                                FieldValidation = false;
                                FieldError = "AMOUNT";
                            }
                        }
                    }
                    else if (!IsSheetNew && !IsDetailNew)
                    {
                        saveDetailObject.iExpenseSeq = _expenseDetailObj.iExpenseSeq;
                        saveDetailObject.iExpenseSheetSeq = _expenseDetailObj.iExpenseSheetSeq;
                        if (ExpCategorySeq == 0)
                        {
                            saveDetailObject.iExpenseCategorySeq = _expenseDetailObj.iExpenseCategorySeq;
                        }
                        else
                        {
                            saveDetailObject.iExpenseCategorySeq = ExpCategorySeq;
                        }
                        if (ExpTypeSeq == 0)
                        {
                            saveDetailObject.iExpenseTypeSeq = _expenseDetailObj.iExpenseTypeSeq;
                        }
                        else
                        {
                            saveDetailObject.iExpenseTypeSeq = ExpTypeSeq;
                        }
                        if (ExpChargeSourceSeq == 0)
                        {
                            saveDetailObject.iExpenseChargeSourceSeq = _expenseDetailObj.iExpenseChargeSourceSeq;
                        }
                        else
                        {
                            saveDetailObject.iExpenseChargeSourceSeq = ExpChargeSourceSeq;
                        }
                        saveSheetObject = _pExpenseSheetObj;
                        if (ExpShtPurpose != null)
                        {
                            if (ExpShtPurpose.Length <= 0)
                            {
                                FieldValidation = false;
                                FieldError = "Purpose";
                            }
                        }
                        else
                        {
                            FieldValidation = false;
                            FieldError = "Purpose";
                        }
                        if (FieldError == "")
                        {
                            if (_displayEXPNCATID && saveDetailObject.iExpenseCategorySeq == 0)
                            {
                                FieldValidation = false;
                                FieldError = "CATEGORY";
                            }
                            else if (_displayEXPNTYPID && saveDetailObject.iExpenseTypeSeq == 0)
                            {
                                FieldValidation = false;
                                FieldError = "TYPE";
                            }
                            else if (_displayEXPNVALUE && ExpAmountTemp == "")
                            {
                                FieldValidation = false;
                                FieldError = "AMOUNT";
                            }
                        }
                    }

                    // The purpose and description are copied only when a period is selected.
                    if (SelectedExpensePeriod != null)
                    {
                        saveSheetObject.cExpenseSheetDescription = ExpShtPurpose;
                        saveDetailObject.cExpenseDescription = ExpShtDescript;
                    }


                    // The date checks apply only when the date field is listed. A missing period
                    // gives DATE, a date outside the loaded bounds gives EXPENSEDATEOUTOFPP, and
                    // otherwise the period ID and bounds go on the sheet. These checks come after
                    // the field checks above and overwrite their error code, so the last failure
                    // found is the one reported.
                    if (_displayEXPNDATE)
                    {
                        DateTime dt = DateTemp;
                        if (SelectedExpensePeriod != null)
                        {
                            if (dt < PeriodStartTime || dt > PeriodEndTime)
                            {
                                FieldValidation = false;
                                FieldError = "EXPENSEDATEOUTOFPP";
                            }
                            else
                            {
                                // Every entry built by GetExpensePeriod has ID 0, so the sheet
                                // always gets a period sequence of 0 here.
                                saveSheetObject.iExpensePeriodSeq = SelectedExpensePeriod.ID;
                                saveSheetObject.dExpensePeriodStart = PeriodStartTime;
                                saveSheetObject.dExpensePeriodEnd = PeriodEndTime;
                            }
                        }
                        else
                        {
                            FieldValidation = false;
                            FieldError = "DATE";
                        }
                    }

                    if (_displayEXPNVALUE)
                    {
                        if (ExpAmountTemp != null && ExpAmountTemp.Length > 0)
                        {
                            // The amount must be an optional minus sign, then digits, then
                            // optional decimals after a dot. 12, -3.50 and 0.5 pass; 1,000, .5 and
                            // 12. fail and give AMOUNT.
                            Regex dRegex = new Regex(@"^(-?\d+)(\.\d+)?$");
                            bool result = dRegex.Match(ExpAmountTemp).Success;
                            if (!result)
                            {
                                FieldValidation = false;
                                FieldError = "AMOUNT";
                            }
                        }
                    }

                    // Each error code has its own message. Purpose maps to FieldValidationError2,
                    // DATE to 3, AMOUNT to 4, DESC to 5, CATEGORY to 6 and TYPE to 7.
                    if (FieldValidation == false)
                    {
                        IsBusy = false;
                        if (FieldError.CompareTo("Purpose") == 0) //purpose
                            MessagingCenter.Send<ExpenseDetailsListViewModel>(this, "FieldValidationError2");
                        else if (FieldError == "DATE")
                            MessagingCenter.Send<ExpenseDetailsListViewModel>(this, "FieldValidationError3");
                        else if (FieldError == "EXPENSEDATEOUTOFPP")
                            MessagingCenter.Send<ExpenseDetailsListViewModel>(this, "EXPENSEDATEOUTOFPP");
                        else if (FieldError == "AMOUNT")
                            MessagingCenter.Send<ExpenseDetailsListViewModel>(this, "FieldValidationError4");
                        else if (FieldError == "DESC")
                            MessagingCenter.Send<ExpenseDetailsListViewModel>(this, "FieldValidationError5");
                        else if (FieldError == "CATEGORY")
                            MessagingCenter.Send<ExpenseDetailsListViewModel>(this, "FieldValidationError6");
                        else if (FieldError == "TYPE")
                            MessagingCenter.Send<ExpenseDetailsListViewModel>(this, "FieldValidationError7");
                        else if (FieldError == "GROUP")
                        {
                            MessagingCenter.Send<ExpenseDetailsListViewModel>(this, "FieldValidationError8");
                        }
                        else
                            MessagingCenter.Send<ExpenseDetailsListViewModel>(this, "FieldValidationError9");
                    }
                    else
                    {
                        // The amount is rounded to two places by formatting it as text; for
                        // example 12.3 becomes 12.30. When the amount field is not listed and
                        // ExpAmountTemp is null, Convert.ToDecimal gives 0.
                        saveDetailObject.dExpenseDate = new DateTime?(DateTemp);
                        string result = String.Format("{0:0.00}", Convert.ToDecimal(ExpAmountTemp));
                        saveDetailObject.nExpenseValue = Convert.ToDecimal(result);
                        saveDetailObject.cExpenseCategory = ExpCategoryTemp;
                        saveDetailObject.cExpenseType = ExpTypeTemp;
                        saveDetailObject.cExpenseChargeSource = ExpChargeSourceTemp;
                        saveDetailObject.cNotes = ExpNotesTemp;

                        // Keeps the factor of the type whose description equals the chosen type
                        // text. With duplicate descriptions the last match wins, and with no match
                        // the factor stays 0.
                        for (int i = 0; i < _allExpenseTypeList.Count; i++)
                        {
                            if (_allExpenseTypeList[i].cDescription == saveDetailObject.cExpenseType)
                            {
                                ExpenseFactor = _allExpenseTypeList[i].nFactor;
                            }
                        }

                        saveDetailObject.GroupValueList = new ObservableCollection<FenteRio.Data.Models.Base.GroupModel.GroupValue>(saveGroupList);

                        // A pending new image is sent with a name ending in .jpg, stamped with the
                        // current time; for example Travel5 becomes Travel5.jpg, and an empty name
                        // becomes attachment.jpg. With nothing attached, the name is cleared and
                        // the data set to null. Otherwise the stored name and bytes are sent
                        // again.
                        if (ExpAttachment != null)
                        {
                            if (ExpAttachName == "")
                            {
                                saveDetailObject.cAttachmentFileName = "attachment.jpg";
                            }
                            else if (!ExpAttachName.Contains(".jpg"))
                            {
                                saveDetailObject.cAttachmentFileName = ExpAttachName + ".jpg";
                            }
                            else
                            {
                                saveDetailObject.cAttachmentFileName = ExpAttachName;
                            }
                            saveDetailObject.AttachmentData = ExpAttachment;
                            saveDetailObject.dAttachmentDate = DateTime.Now;
                        }
                        else if (!IsAttached)
                        {
                            saveDetailObject.cAttachmentFileName = "";
                            saveDetailObject.AttachmentData = null;
                        }
                        else
                        {
                            if (_expenseDetailObj != null)
                            {
                                saveDetailObject.cAttachmentFileName = _expenseDetailObj.cAttachmentFileName;
                            }
                            if (ExpAtt != null && ExpAtt.Length != 0)
                            {
                                saveDetailObject.AttachmentData = ExpAtt;
                            }
                        }

                        ExpenseSheet expenseSheet = new ExpenseSheet();
                        // The network flag from CheckNetworkConnection is passed to the save call.
                        var sdResponse = await App.Context.SaveExpenseDetail(saveSheetObject, saveDetailObject, CheckNetworkConnection());
                        // On success the edited values become the committed ones, and the saved
                        // attachment name is written back into the line object.
                        if (sdResponse._errorCode == ErrorCodes.NoError)
                        {
                            expenseSheet = sdResponse.Data;
                            Date = DateTemp;
                            ExpAmount = ExpAmountTemp;
                            ExpAdjAmount = ExpAdjAmountTemp;
                            ExpCategory = ExpCategoryTemp;
                            ExpType = ExpTypeTemp;
                            ExpNotes = ExpNotesTemp;
                            ExpChargeSource = ExpChargeSourceTemp;
                            ExpAtt = saveDetailObject.AttachmentData;
                            _expenseDetailObj.cAttachmentFileName = saveDetailObject.cAttachmentFileName;
                            IsBusy = false;
                        }
                        else
                        {
                            // A server error is shown, and the method returns without sending
                            // SaveSuccess or closing the screen.
                            DisplayError(sdResponse._errorCode);
                            IsBusy = false;
                            return;
                        }

                        // A null sheet in a successful response sends SaveError instead of
                        // closing.
                        if (expenseSheet != null)
                        {
                            if (IsSheetNew && IsDetailNew)
                            {
                                // Administrators creating a new sheet also get PopExpense before
                                // SaveSuccess.
                                if (App.Context.CurrentProfileType == ProfileType.Administrator)
                                {
                                    MessagingCenter.Send<ExpenseDetailsListViewModel>(this, "PopExpense");
                                }
                            }
                            else if (!IsSheetNew && !IsDetailNew)
                            {
                                // In edit mode the adjusted amount is recomputed from the factor;
                                // for example value 100.00 with factor 0.5 shows 50.00. With
                                // factor 0 the edited ExpAdjAmountTemp copied above stays.
                                if (ExpenseFactor != 0)
                                {
                                    ExpAdjAmount = String.Format("{0:0.00}", saveDetailObject.nExpenseValue * ExpenseFactor);
                                }
                                // Refreshes the read-only attachment name, the date (the current
                                // time when none was sent) and the preview.
                                ExpRdOnlyAttachName = saveDetailObject.cAttachmentFileName;
                                if (!(saveDetailObject.dAttachmentDate == null))
                                {
                                    ExpRdOnlyAttachDate = saveDetailObject.dAttachmentDate.Value.ToString();
                                }
                                else
                                {
                                    ExpRdOnlyAttachDate = DateTime.Now.ToString();
                                }

                                if (Device.OnPlatform(iOS: true, Android: true, WinPhone: false))
                                {
                                    if (saveDetailObject.AttachmentData != null && saveDetailObject.AttachmentData.Length != 0)
                                    {
                                        ImageSource ImgToDisplay = DependencyService.Get<IImageProcess>().ConvertByteToImage(saveDetailObject.AttachmentData);
                                        if (ImgToDisplay != null)
                                        {
                                            DecodedImgSource = ImgToDisplay;
                                        }
                                    }
                                    else
                                    {
                                        DecodedImgSource = null;
                                    }
                                }
                                IsBusy = false;
                            }
                            else
                            {
                                IsBusy = false;
                            }

                            // SaveSuccess is sent before the screen closes.
                            MessagingCenter.Send<ExpenseDetailsListViewModel>(this, "SaveSuccess");
                            CloseScreen();
                        }
                        else
                        {
                            MessagingCenter.Send<ExpenseDetailsListViewModel>(this, "SaveError");
                        }
                    }
                    // Reached on validation failures and after a completed save, so the next tap
                    // can save again.
                    isSaveAlreadyClicked = false;
                }//if (isSaveAlreadyClicked == false)
            }
            catch (System.Exception exc)
            {
                isSaveAlreadyClicked = false;
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(exc);
            }
        }//SaveClicked

        /// <summary>
        /// Closes without touching the committed values; the Temp edits are dropped.
        /// </summary>
        private void CancelClicked()
        {
            CloseScreen();
        }

        /// <summary>
        /// Deletes the line by its sequence number, sent as text. A positive returned count means
        /// success: the screen closes first, then DeleteSuccess is sent. Zero or a server error
        /// sends DeleteError.
        /// </summary>
        public async void DeleteClicked()
        {
            try
            {
                IsBusy = true;
                int status = 0;
                DataResponse<int> dResponse = await App.Context.DeleteExpenseDetail(_expenseDetailObj.iExpenseSeq.ToString(), CheckNetworkConnection());
                if (dResponse._errorCode == ErrorCodes.NoError)
                {
                    status = dResponse.Data;
                }
                IsBusy = false;
                if (status > 0)
                {
                    CloseScreen();
                    MessagingCenter.Send<ExpenseDetailsListViewModel>(this, "DeleteSuccess");
                }
                else
                {
                    MessagingCenter.Send<ExpenseDetailsListViewModel>(this, "DeleteError");
                }
            }
            catch (System.Exception exc)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(exc);
            }
        }//DeleteClicked

        /// <summary>
        /// The getter creates an empty category on first read, so bindings never receive null.
        /// </summary>
        public ExpenseCategory selectedExpCatItem1
        {
            get
            {
                if (_selectedExpCatItem1 == null)
                {
                    _selectedExpCatItem1 = new ExpenseCategory();
                }
                return _selectedExpCatItem1;
            }
            set
            {
                _selectedExpCatItem1 = value;
                OnPropertyChanged("selectedExpCatItem1");
            }
        }
        private ExpenseCategory _selectedExpCatItem1;


        /// <summary>
        /// Field visibility flags set by InitControlVisibility. SaveClicked reads their backing
        /// fields to decide which checks apply.
        /// </summary>
        public bool DisplayEXPNDATE
        {
            get
            {
                return _displayEXPNDATE;
            }
            set
            {
                _displayEXPNDATE = value;
                OnPropertyChanged("DisplayEXPNDATE");
            }
        }
        private bool _displayEXPNDATE;
        public bool DisplayEXPNVALUE
        {
            get
            {
                return _displayEXPNVALUE;
            }
            set
            {
                _displayEXPNVALUE = value;
                OnPropertyChanged("DisplayEXPNVALUE");
            }
        }
        private bool _displayEXPNVALUE;
        public bool DisplayEXPNDESC
        {
            get
            {
                return _displayEXPNDESC;
            }
            set
            {
                _displayEXPNDESC = value;
                OnPropertyChanged("DisplayEXPNDESC");
            }
        }
        private bool _displayEXPNDESC;

        public bool DisplayEXPNNOTE
        {
            get
            {
                return _displayEXPNNOTE;
            }
            set
            {
                _displayEXPNNOTE = value;
                OnPropertyChanged("DisplayEXPNNOTE");
            }
        }
        private bool _displayEXPNNOTE;
        public bool DisplayEXPNCATID
        {
            get
            {
                return _displayEXPNCATID;
            }
            set
            {
                _displayEXPNCATID = value;
                OnPropertyChanged("DisplayEXPNCATID");
            }
        }
        private bool _displayEXPNCATID;
        public bool DisplayEXPNTYPID
        {
            get
            {
                return _displayEXPNTYPID;
            }
            set
            {
                _displayEXPNTYPID = value;
                OnPropertyChanged("DisplayEXPNTYPID");
            }
        }
        private bool _displayEXPNTYPID;
        public bool DisplayCHRDSRCID
        {
            get
            {
                return _displayCHRDSRCID;
            }
            set
            {
                _displayCHRDSRCID = value;
                OnPropertyChanged("DisplayCHRDSRCID");
            }
        }
        private bool _displayCHRDSRCID;
        /// <summary>
        /// Also gates the attachment controls in ManageAttach and the HasAttach value in
        /// DecodedImgSource.
        /// </summary>
        public bool DisplayEXPATTACHMENT
        {
            get
            {
                return _displayEXPATTACHMENT;
            }
            set
            {
                _displayEXPATTACHMENT = value;
                OnPropertyChanged("DisplayEXPATTACHMENT");
            }
        }
        private bool _displayEXPATTACHMENT;
        //------------------------------------------------------------------------group
        //expense group item 1
        public GroupValue SelectedGroupItem1
        {
            // Each SelectedGroupItem getter creates an empty GroupValue on first read, so
            // SaveClicked can read iGroupValueSeq without a null check.
            get
            {
                if (_selectedGroupItem1 == null)
                {
                    _selectedGroupItem1 = new GroupValue();
                }
                return _selectedGroupItem1;
            }
            set
            {
                _selectedGroupItem1 = value;
                OnPropertyChanged("SelectedGroupItem1");
            }
        }
        private GroupValue _selectedGroupItem1;

        /// <summary>
        /// Captions are set by ProcessGroupValueAndCaption; LoadFormData blanks caption 1 only.
        /// </summary>
        public string GroupItem1Caption
        {
            get { return _groupItem1Caption; }
            set
            {
                _groupItem1Caption = value;
                OnPropertyChanged("GroupItem1Caption");
            }
        }
        private string _groupItem1Caption;

        /// <summary>
        /// Filled from slot 2 by InitGroupValueList, from the picker by the selection handler, or
        /// from the home group during save.
        /// </summary>
        public GroupValue SelectedGroupItem2
        {
            get
            {
                if (_selectedGroupItem2 == null)
                {
                    _selectedGroupItem2 = new GroupValue();
                }
                return _selectedGroupItem2;
            }
            set
            {
                _selectedGroupItem2 = value;
                OnPropertyChanged("SelectedGroupItem2");
            }
        }
        private GroupValue _selectedGroupItem2;

        public string GroupItem2Caption
        {
            get { return _groupItem2Caption; }
            set
            {
                _groupItem2Caption = value;
                OnPropertyChanged("GroupItem2Caption");
            }
        }
        private string _groupItem2Caption;

        public GroupValue SelectedGroupItem3
        {
            get
            {
                if (_selectedGroupItem3 == null)
                {
                    _selectedGroupItem3 = new GroupValue();
                }
                return _selectedGroupItem3;
            }
            set
            {
                _selectedGroupItem3 = value;
                OnPropertyChanged("SelectedGroupItem3");
            }
        }
        private GroupValue _selectedGroupItem3;

        public string GroupItem3Caption
        {
            get { return _groupItem3Caption; }
            set
            {
                _groupItem3Caption = value;
                OnPropertyChanged("GroupItem3Caption");
            }
        }
        private string _groupItem3Caption;

        public GroupValue SelectedGroupItem4
        {
            get
            {
                if (_selectedGroupItem4 == null)
                {
                    _selectedGroupItem4 = new GroupValue();
                }
                return _selectedGroupItem4;
            }
            set
            {
                _selectedGroupItem4 = value;
                OnPropertyChanged("SelectedGroupItem4");
            }
        }
        private GroupValue _selectedGroupItem4;

        public string GroupItem4Caption
        {
            get { return _groupItem4Caption; }
            set
            {
                _groupItem4Caption = value;
                OnPropertyChanged("GroupItem4Caption");
            }
        }
        private string _groupItem4Caption;


        public GroupValue SelectedGroupItem5
        {
            get
            {
                if (_selectedGroupItem5 == null)
                {
                    _selectedGroupItem5 = new GroupValue();
                }
                return _selectedGroupItem5;
            }
            set
            {
                _selectedGroupItem5 = value;
                OnPropertyChanged("SelectedGroupItem5");
            }
        }
        private GroupValue _selectedGroupItem5;

        public string GroupItem5Caption
        {
            get { return _groupItem5Caption; }
            set
            {
                _groupItem5Caption = value;
                OnPropertyChanged("GroupItem5Caption");
            }
        }
        private string _groupItem5Caption;


        public GroupValue SelectedGroupItem6
        {
            get
            {
                if (_selectedGroupItem6 == null)
                {
                    _selectedGroupItem6 = new GroupValue();
                }
                return _selectedGroupItem6;
            }
            set
            {
                _selectedGroupItem6 = value;
                OnPropertyChanged("SelectedGroupItem6");
            }
        }
        private GroupValue _selectedGroupItem6;

        public string GroupItem6Caption
        {
            get { return _groupItem6Caption; }
            set
            {
                _groupItem6Caption = value;
                OnPropertyChanged("GroupItem6Caption");
            }
        }
        private string _groupItem6Caption;

        public GroupValue SelectedGroupItem7
        {
            get
            {
                if (_selectedGroupItem7 == null)
                {
                    _selectedGroupItem7 = new GroupValue();
                }
                return _selectedGroupItem7;
            }
            set
            {
                _selectedGroupItem7 = value;
                OnPropertyChanged("SelectedGroupItem7");
            }
        }
        private GroupValue _selectedGroupItem7;

        public string GroupItem7Caption
        {
            get { return _groupItem7Caption; }
            set
            {
                _groupItem7Caption = value;
                OnPropertyChanged("GroupItem7Caption");
            }
        }
        private string _groupItem7Caption;


        public GroupValue SelectedGroupItem8
        {
            get
            {
                if (_selectedGroupItem8 == null)
                {
                    _selectedGroupItem8 = new GroupValue();
                }
                return _selectedGroupItem8;
            }
            set
            {
                _selectedGroupItem8 = value;
                OnPropertyChanged("SelectedGroupItem8");
            }
        }
        private GroupValue _selectedGroupItem8;

        public string GroupItem8Caption
        {
            get { return _groupItem8Caption; }
            set
            {
                _groupItem8Caption = value;
                OnPropertyChanged("GroupItem8Caption");
            }
        }
        private string _groupItem8Caption;


        public GroupValue SelectedGroupItem9
        {
            get
            {
                if (_selectedGroupItem9 == null)
                {
                    _selectedGroupItem9 = new GroupValue();
                }
                return _selectedGroupItem9;
            }
            set
            {
                _selectedGroupItem9 = value;
                OnPropertyChanged("SelectedGroupItem9");
            }
        }
        private GroupValue _selectedGroupItem9;

        public string GroupItem9Caption
        {
            get { return _groupItem9Caption; }
            set
            {
                _groupItem9Caption = value;
                OnPropertyChanged("GroupItem9Caption");
            }
        }
        private string _groupItem9Caption;


        public GroupValue SelectedGroupItem10
        {
            get
            {
                if (_selectedGroupItem10 == null)
                {
                    _selectedGroupItem10 = new GroupValue();
                }
                return _selectedGroupItem10;
            }
            set
            {
                _selectedGroupItem10 = value;
                OnPropertyChanged("SelectedGroupItem10");
            }
        }
        private GroupValue _selectedGroupItem10;

        public string GroupItem10Caption
        {
            get { return _groupItem10Caption; }
            set
            {
                _groupItem10Caption = value;
                OnPropertyChanged("GroupItem10Caption");
            }
        }
        private string _groupItem10Caption;


        public GroupValue SelectedGroupItem11
        {
            get
            {
                if (_selectedGroupItem11 == null)
                {
                    _selectedGroupItem11 = new GroupValue();
                }
                return _selectedGroupItem11;
            }
            set
            {
                _selectedGroupItem11 = value;
                OnPropertyChanged("SelectedGroupItem11");
            }
        }
        private GroupValue _selectedGroupItem11;

        public string GroupItem11Caption
        {
            get { return _groupItem11Caption; }
            set
            {
                _groupItem11Caption = value;
                OnPropertyChanged("GroupItem11Caption");
            }
        }
        private string _groupItem11Caption;


        public GroupValue SelectedGroupItem12
        {
            get
            {
                if (_selectedGroupItem12 == null)
                {
                    _selectedGroupItem12 = new GroupValue();
                }
                return _selectedGroupItem12;
            }
            set
            {
                _selectedGroupItem12 = value;
                OnPropertyChanged("SelectedGroupItem12");
            }
        }
        private GroupValue _selectedGroupItem12;

        public string GroupItem12Caption
        {
            get { return _groupItem12Caption; }
            set
            {
                _groupItem12Caption = value;
                OnPropertyChanged("GroupItem12Caption");
            }
        }
        private string _groupItem12Caption;


        public GroupValue SelectedGroupItem13
        {
            get
            {
                if (_selectedGroupItem13 == null)
                {
                    _selectedGroupItem13 = new GroupValue();
                }
                return _selectedGroupItem13;
            }
            set
            {
                _selectedGroupItem13 = value;
                OnPropertyChanged("SelectedGroupItem13");
            }
        }
        private GroupValue _selectedGroupItem13;

        public string GroupItem13Caption
        {
            get { return _groupItem13Caption; }
            set
            {
                _groupItem13Caption = value;
                OnPropertyChanged("GroupItem13Caption");
            }
        }
        private string _groupItem13Caption;


        public GroupValue SelectedGroupItem14
        {
            get
            {
                if (_selectedGroupItem14 == null)
                {
                    _selectedGroupItem14 = new GroupValue();
                }
                return _selectedGroupItem14;
            }
            set
            {
                _selectedGroupItem14 = value;
                OnPropertyChanged("SelectedGroupItem14");
            }
        }
        private GroupValue _selectedGroupItem14;

        public string GroupItem14Caption
        {
            get { return _groupItem14Caption; }
            set
            {
                _groupItem14Caption = value;
                OnPropertyChanged("GroupItem14Caption");
            }
        }
        private string _groupItem14Caption;


        public GroupValue SelectedGroupItem15
        {
            get
            {
                if (_selectedGroupItem15 == null)
                {
                    _selectedGroupItem15 = new GroupValue();
                }
                return _selectedGroupItem15;
            }
            set
            {
                _selectedGroupItem15 = value;
                OnPropertyChanged("SelectedGroupItem15");
            }
        }
        private GroupValue _selectedGroupItem15;

        public string GroupItem15Caption
        {
            get { return _groupItem15Caption; }
            set
            {
                _groupItem15Caption = value;
                OnPropertyChanged("GroupItem15Caption");
            }
        }
        private string _groupItem15Caption;


        public GroupValue SelectedGroupItem16
        {
            get
            {
                if (_selectedGroupItem16 == null)
                {
                    _selectedGroupItem16 = new GroupValue();
                }
                return _selectedGroupItem16;
            }
            set
            {
                _selectedGroupItem16 = value;
                OnPropertyChanged("SelectedGroupItem16");
            }
        }
        private GroupValue _selectedGroupItem16;

        public string GroupItem16Caption
        {
            get { return _groupItem16Caption; }
            set
            {
                _groupItem16Caption = value;
                OnPropertyChanged("GroupItem16Caption");
            }
        }
        private string _groupItem16Caption;

        public GroupValue SelectedGroupItem17
        {
            get
            {
                if (_selectedGroupItem17 == null)
                {
                    _selectedGroupItem17 = new GroupValue();
                }
                return _selectedGroupItem17;
            }
            set
            {
                _selectedGroupItem17 = value;
                OnPropertyChanged("SelectedGroupItem17");
            }
        }
        private GroupValue _selectedGroupItem17;

        public string GroupItem17Caption
        {
            get { return _groupItem17Caption; }
            set
            {
                _groupItem17Caption = value;
                OnPropertyChanged("GroupItem17Caption");
            }
        }
        private string _groupItem17Caption;

        public GroupValue SelectedGroupItem18
        {
            get
            {
                if (_selectedGroupItem18 == null)
                {
                    _selectedGroupItem18 = new GroupValue();
                }
                return _selectedGroupItem18;
            }
            set
            {
                _selectedGroupItem18 = value;
                OnPropertyChanged("SelectedGroupItem18");
            }
        }
        private GroupValue _selectedGroupItem18;

        public string GroupItem18Caption
        {
            get { return _groupItem18Caption; }
            set
            {
                _groupItem18Caption = value;
                OnPropertyChanged("GroupItem18Caption");
            }
        }
        private string _groupItem18Caption;
        public GroupValue SelectedGroupItem19
        {
            get
            {
                if (_selectedGroupItem19 == null)
                {
                    _selectedGroupItem19 = new GroupValue();
                }
                return _selectedGroupItem19;
            }
            set
            {
                _selectedGroupItem19 = value;
                OnPropertyChanged("SelectedGroupItem19");
            }
        }
        private GroupValue _selectedGroupItem19;

        public string GroupItem19Caption
        {
            get { return _groupItem19Caption; }
            set
            {
                _groupItem19Caption = value;
                OnPropertyChanged("GroupItem19Caption");
            }
        }
        private string _groupItem19Caption;

        /// <summary>
        /// Group 20 is the last slot; InitializerGroupValue creates exactly twenty, so no higher
        /// number has a property.
        /// </summary>
        public GroupValue SelectedGroupItem20
        {
            get
            {
                if (_selectedGroupItem20 == null)
                {
                    _selectedGroupItem20 = new GroupValue();
                }
                return _selectedGroupItem20;
            }
            set
            {
                _selectedGroupItem20 = value;
                OnPropertyChanged("SelectedGroupItem20");
            }
        }
        private GroupValue _selectedGroupItem20;

        public string GroupItem20Caption
        {
            get { return _groupItem20Caption; }
            set
            {
                _groupItem20Caption = value;
                OnPropertyChanged("GroupItem20Caption");
            }
        }
        private string _groupItem20Caption;
        //---------------------------------------------------------------------group.end
        public bool isSaveAlreadyClicked
        {
            get
            {
                return _isSaveAlreadyClicked;
            }
            set
            {
                _isSaveAlreadyClicked = value;
                OnPropertyChanged("isSaveAlreadyClicked");
            }
        }
        /// <summary>
        /// Save guard: SaveClicked sets it at the start of a save and clears it at the end or in
        /// its catch. The constructor also clears it.
        /// </summary>
        private bool _isSaveAlreadyClicked = false;

        /// <summary>
        /// Pushes the group picker for a group number, with zero old and key sequences.
        /// _grpViewModel must already exist, so InitEditViewData has to run first. The pick comes
        /// back through _grpViewModel_SelectedGroupClicked.
        /// </summary>
        public async void GroupFocus(int pGroupNum)
        {
            int KeyValueSeq = 0;
            int OldGroupSeq = 0;
            await _navigation.PushAsync(new GroupSearchView(_grpViewModel, pGroupNum, OldGroupSeq, KeyValueSeq, null, 0, null));
        }
        /// <summary>
        /// Same pattern for the charge source picker. The argument goes to the picker as its group
        /// number, and the command passes 0.
        /// </summary>
        public async void ExpCSFocus(int pGroupNum)
        {
            int KeyValueSeq = 0;
            int OldGroupSeq = 0;
            await _navigation.PushAsync(new ExpenseCSSearchView(_expCSViewModel, pGroupNum, OldGroupSeq, KeyValueSeq));
        }
        /// <summary>
        /// Category picker. Its result arrives in _expViewModel_SelectedExpenseCatClicked.
        /// </summary>
        public async void ExpCatFocus(int pGroupNum)
        {
            int KeyValueSeq = 0;
            int OldGroupSeq = 0;
            await _navigation.PushAsync(new ExpenseSearchView(_expViewModel, pGroupNum, OldGroupSeq, KeyValueSeq));
        }
        /// <summary>
        /// Type picker. It returns a Task so ExpTypeFocus1Action can keep IsBusy set until the push
        /// finishes.
        /// </summary>
        public async Task ExpTypeFocus(int pGroupNum)
        {
            int KeyValueSeq = 0;
            int OldGroupSeq = 0;
            await _navigation.PushAsync(new ExpenseTypeSearchView(_expTypeViewModel, pGroupNum, OldGroupSeq, KeyValueSeq));
        }
    }


}
