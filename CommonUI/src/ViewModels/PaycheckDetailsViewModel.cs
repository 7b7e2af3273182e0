/*
 * Builds the state of a paycheck-details screen from one paycheck record fetched through
 * App.Context. LoadData picks which paycheck to show, falling back to the most recent one, whose
 * sequence is cached in App.LastPaycheckSeq. It then splits the detail response into bindable
 * collections and totals: net pay distribution, a PTO balance grid, earnings, non-earnings pay,
 * pre-tax and post-tax deductions, memos, employee and employer taxes, and a five-slice pay chart.
 * Each public property raises OnPropertyChanged from its setter, so the view refreshes as LoadData
 * assigns values. Commands built in the constructor pop back, push the W2 or history pages, and
 * toggle the collapsible sections.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models;
using FenteRio.Data.Models.Base;
using FenteRio.Data.Models.PaycheckModel;
using FenteRio.Data.Models.WebApiModel;
using PortableResources.Resources;
using Xamarin.Forms;
using NetPayDistributionsFromHCM = FenteRio.Data.Models.Base.PaycheckModel.NetPayDistributionsFromHCM;
using VacationsFromHCM = FenteRio.Data.Models.Base.PaycheckModel.VacationsFromHCM;
using EarningsFromHCM = FenteRio.Data.Models.Base.PaycheckModel.EarningsFromHCM;
using DeductionsFromHCM = FenteRio.Data.Models.Base.PaycheckModel.DeductionsFromHCM;
using TaxesFromHCM = FenteRio.Data.Models.Base.PaycheckModel.TaxesFromHCM;

namespace CommonUI.ViewModels
{
    /// <summary>
    /// View model bound by the paycheck details page. LoadData must be awaited after construction
    /// for any of the collection or total properties to be non-null. Until then, only the commands
    /// and the expanded flags are usable.
    /// </summary>
    public class PaycheckDetailsViewModel : BaseViewModel
    {
        /// <summary>
        /// Inclusive bounds of the deduction codes that LoadData routes into MemoList instead of
        /// the pre-tax or post-tax deduction lists. A code of 570 or 599 counts as a memo; 569 and
        /// 600 do not.
        /// </summary>
        private const int MEMO_DEDUCTION_CODE_START = 570;
        private const int MEMO_DEDUCTION_CODE_END = 599;
        #region Getter/Setters

        /// <summary>
        /// Sequence of the paycheck LoadData actually requested. When the caller passes 0, this
        /// holds the resolved latest sequence rather than 0.
        /// </summary>
        private int _PaycheckSeq;
        private string _MenuTitle;
        /// <summary>
        /// Current-period figures built by LoadData. The PTO hours, earnings pay and non-earnings
        /// pay are filled in during the load before the object is published through PaycheckObject.
        /// </summary>
        private Paycheck _paycheckObject;
        /// <summary>
        /// Year-to-date counterpart of the paycheck object. Only the totals are set: gross,
        /// pre-tax, taxes, after-tax deductions, their sum and net pay. Identity fields and dates
        /// stay at their defaults.
        /// </summary>
        private Paycheck _YTDPaycheckObject;
        private AvailableBalance _balanceObject;
        private ObservableCollection<NetPayAccount> _netPayAccountList;
        private bool _isPayDetailsExpanded;
        private bool _isPaySummaryExpanded;
        private bool _isNetPayExpanded;
        /// <summary>
        /// Header row of the PTO grid: each vacation entry's description sits in its own numbered
        /// column, in the order the entries arrive.
        /// </summary>
        private PTORow _ptoDescriptionRow;
        /// <summary>
        /// Four value rows of the PTO grid, tagged Beginning, Accrued, Taken and Ending. Column n
        /// of every row belongs to the nth vacation entry.
        /// </summary>
        private ObservableCollection<PTORow> _ptoRowList;
        /// <summary>
        /// Number of vacation entries in the response. It can exceed the ten columns that the grid
        /// rows fill.
        /// </summary>
        private int _ptoCount;
        private bool _isAvailableBalanceExpanded;
        private ObservableCollection<Earnings> _earningsList;
        private Earnings _earningsTotal;
        private bool _isEarningsExpanded;
        private ObservableCollection<NonEarningsPay> _nonEarningsPayList;
        private NonEarningsPay _nonEarningsPayTotal;
        private bool _isNonEarningsExpanded;
        private ObservableCollection<Deduction> _preTaxDeductionList;
        private Deduction _preTaxDeductionTotal;
        private ObservableCollection<Deduction> _postTaxDeductionList;
        private Deduction _postTaxDeductionTotal;
        private bool _isDeductionsExpanded;
        private ObservableCollection<Memo> _memoList;
        private bool _isMemoExpanded;
        private ObservableCollection<Taxes> _federalTaxList;
        private ObservableCollection<Taxes> _stateTaxList;
        private ObservableCollection<Taxes> _localTaxList;
        private Taxes _employeeTaxTotal;
        private ObservableCollection<Taxes> _employerTaxList;
        private Taxes _employerTaxTotal;
        private bool _isTaxesExpanded;
        /// <summary>
        /// Set to true by LoadData as soon as one deduction falls in the memo code range, so the
        /// view can show the memo section.
        /// </summary>
        private bool _hasMemos;
        /// <summary>
        /// Set to true by LoadData when any tax code falls in 800..899, so the view can show the
        /// employer tax section.
        /// </summary>
        private bool _hasEmployerTaxes;
        private ObservableCollection<PayChartDataModel> _chartData;
        /// <summary>
        /// Starts true, so the paycheck history command works before LoadData runs. LoadData sets
        /// it false only when no paycheck sequence can be found.
        /// </summary>
        private bool _hasPaycheck = true;
        #endregion

        /// <summary>
        /// Stores the navigation service and creates every command. Each toggle command flips its
        /// matching Is...Expanded flag, and the flag's setter raises the change notification that
        /// expands or collapses the section.
        /// </summary>
        public PaycheckDetailsViewModel(INavigation navigation)
        {
            // Kept for the navigation commands. The back command pops the current page, and the W2
            // and history commands push new pages onto this stack.
            _navigation = navigation;

            // Command for the PayDetails button
            OnTapCommand = new Command(async () => await _navigation.PopAsync());

            // The IsBusy check stops a second tap from pushing a second W2 page while the first
            // push is still being awaited. IsBusy is cleared only after PushAsync completes.
            W2OnTapCommand = new Command(async () =>
            {
                if (!IsBusy)
                {
                    IsBusy = true;
                    await _navigation.PushAsync(new Views.W2ListView());
                    IsBusy = false;
                }
            });

            // Same double-tap guard as the W2 command. It also does nothing when HasPaycheck is
            // false, which LoadData sets when the employee has no paycheck. The false argument is
            // passed straight to the list view's constructor.
            PayHistoryOnTapCommand = new Command(async () =>
            {
                if (!IsBusy && HasPaycheck)
                {
                    IsBusy = true;
                    await _navigation.PushAsync(new Views.PaycheckListView(false));
                    IsBusy = false;
                }
            });

            // Command for the drop-down
            PayDetailsOnTapCommand = new Command(() => IsPayDetailsExpanded = (IsPayDetailsExpanded ? false : true));

            // Command for the drop-down
            PaySummaryOnTapCommand = new Command(() => IsPaySummaryExpanded = (IsPaySummaryExpanded ? false : true));

            // Command for the drop-down
            NetPayOnTapCommand = new Command(() => IsNetPayExpanded = (IsNetPayExpanded ? false : true));

            // Command for the drop-down
            AvailableBalanceOnTapCommand = new Command(() => IsAvailableBalanceExpanded = (IsAvailableBalanceExpanded ? false : true));
            
            // Command for the drop-down
            EarningsOnTapCommand = new Command(() => IsEarningsExpanded = (IsEarningsExpanded ? false : true));
            
            // Command for the drop-down
            NonEarningsOnTapCommand = new Command(() => IsNonEarningsExpanded = (IsNonEarningsExpanded ? false : true));
            
            // Command for the drop-down
            DeductionsOnTapCommand = new Command(() => IsDeductionsExpanded = (IsDeductionsExpanded ? false : true));

            // Command for the drop-down
            MemoOnTapCommand = new Command(() => IsMemoExpanded = (IsMemoExpanded ? false : true));

            // Command for the drop-down
            TaxesOnTapCommand = new Command(() => IsTaxesExpanded = (IsTaxesExpanded ? false : true));
        }

        /// <summary>
        /// Loads one paycheck and fills every bindable property from it. A pPaycheckSeq of 0 means
        /// the most recent paycheck. If the detail request fails, no property is reassigned and
        /// values from any earlier load stay in place. Any exception clears IsBusy, shows the
        /// generic error message and is reported through PostError, so callers never see it.
        /// </summary>
        public async Task LoadData(int pPaycheckSeq)
        {
            try
            {
                // Returns before touching IsBusy or calling the service, so nothing is loaded once
                // the base class has flagged the page as ending.
                if (_terminatePage)
                    return;

                // Runs before the paycheck requests. This call is not awaited, so LoadData
                // continues without waiting for it.
                AutoPostOfflinePunches();
                // Set before the first await so the view shows the busy state for the whole load.
                // Every exit path below (early return, normal end, catch) sets it back to false.
                IsBusy = true;

                DataResponse<PaycheckDetailFromHCM> getPaycheckDetailResponse;


                // A null cache means the latest sequence has not been looked up yet. The lookup
                // asks for page 1 with page size 1, so the first item is the most recent paycheck.
                // Success with an empty page leaves the cache at 0 (no paychecks). A failed call
                // resets it to null so the next LoadData tries again.
                if (App.LastPaycheckSeq == null)
                {
                    App.LastPaycheckSeq = 0;
                    //get last paycheck seq
                    DataResponse<PagedResponse<Paycheck>> lastPaycheckResponse = await App.Context.GetPaycheckList(1, 1, null);

                    // Only a successful response is read; its PagedList may still be empty, which
                    // FirstOrDefault turns into null.
                    if (lastPaycheckResponse._errorCode == ErrorCodes.Success)
                    {
                        var paycheckObject = lastPaycheckResponse.Data.PagedList.FirstOrDefault();
                        if (paycheckObject != null)
                        {
                            App.LastPaycheckSeq = paycheckObject.iPaycheckSeq;
                        }
                    }
                    else
                    {
                        // Undoes the 0 written above. Because GetValueOrDefault maps null to 0 as
                        // well, this load still ends as "no paycheck", but a later call will query
                        // again instead of trusting 0.
                        App.LastPaycheckSeq = null;
                    }
                }

                // Both null and 0 mean no paycheck can be shown. HasPaycheck goes false, which
                // also disables the history command, and the method returns without requesting
                // details.
                if (App.LastPaycheckSeq.GetValueOrDefault() == 0)
                {
                    HasPaycheck = false;
                    IsBusy = false;
                    return;
                }

                // Example: a caller passing 0 with LastPaycheckSeq = 4512 loads paycheck 4512; a
                // caller passing 4300 loads 4300 regardless of the cache.
                if (pPaycheckSeq == 0)
                {
                    pPaycheckSeq = App.LastPaycheckSeq.GetValueOrDefault();
                }

                HasPaycheck = true;
                this._PaycheckSeq = pPaycheckSeq;
                // Single request for the full detail. Every list and total below is derived from
                // this one response.
                getPaycheckDetailResponse = await App.Context.GetPaycheckDetails(pPaycheckSeq);

                PaycheckDetailFromHCM paycheckDetailFromHCM = new PaycheckDetailFromHCM();

                // Everything that follows runs only on success. On any other error code, the
                // method just clears IsBusy, leaving previous collections, totals and chart
                // intact.
                if (getPaycheckDetailResponse._errorCode == ErrorCodes.Success)
                {
                    paycheckDetailFromHCM = getPaycheckDetailResponse.Data;

                    // Maps the header fields of the response onto the current-period paycheck.
                    // nTotalDeductions is pre-tax plus after-tax deductions; e.g. 150 + 100 gives
                    // 250.
                    Paycheck paycheckObject = new Paycheck
                    {
                        iPaycheckSeq = paycheckDetailFromHCM.checkId,
                        iEmployeeSeq = paycheckDetailFromHCM.employeeNumber,
                        cPaycheckNumber = paycheckDetailFromHCM.checkNumber.ToString(),
                        dPaycheckDate = paycheckDetailFromHCM.checkDate.DateTime,
                        dPayPeriodStart = paycheckDetailFromHCM.periodBeginDate.DateTime,
                        dPayPeriodEnd = paycheckDetailFromHCM.periodEndDate.DateTime,
                        nAmount = paycheckDetailFromHCM.totalCurrentNetPay,
                        nGrossPay = paycheckDetailFromHCM.totalCurEarnings,
                        nPreTaxDeductions = paycheckDetailFromHCM.totalCurPretaxDeductions,
                        nTaxes = paycheckDetailFromHCM.totalCurTax,
                        nDeductions = paycheckDetailFromHCM.totalCurAftertaxDeductions,
                        nTotalDeductions = (paycheckDetailFromHCM.totalCurPretaxDeductions + paycheckDetailFromHCM.totalCurAftertaxDeductions),
                        cMessage = paycheckDetailFromHCM.message1
                    };

                    // A second message, when present, is appended to the first after a line break,
                    // a space and another line break. If message1 is null, string concatenation
                    // treats it as empty and the result starts with that separator.
                    if (paycheckDetailFromHCM.message2 != null && paycheckDetailFromHCM.message2 != "")
                    {
                        paycheckObject.cMessage = paycheckObject.cMessage + "\n \n" + paycheckDetailFromHCM.message2;
                    }

                    // Year-to-date totals follow the same shape as the current paycheck: total
                    // deductions again sum pre-tax and after-tax amounts.
                    Paycheck ytdPaycheckObject = new Paycheck
                    {
                        nGrossPay = paycheckDetailFromHCM.totalYtdEarnings,
                        nPreTaxDeductions = paycheckDetailFromHCM.totalYtdPretaxDeductions,
                        nTaxes = paycheckDetailFromHCM.totalYtdTax,
                        nDeductions = paycheckDetailFromHCM.totalYtdAftertaxDeductions,
                        nTotalDeductions = (paycheckDetailFromHCM.totalYtdPretaxDeductions + paycheckDetailFromHCM.totalYtdAftertaxDeductions),
                        nAmount = paycheckDetailFromHCM.totalYtdNetPay
                    };
                    // Assigned early because nothing below changes it, unlike the current
                    // paycheck, which is published last.
                    YTDPaycheckObject = ytdPaycheckObject;

                    // One row per net pay distribution entry, keeping the response order. A fresh
                    // collection replaces the old one, so the view rebinds through the property
                    // change.
                    this.NetPayAccountList = new ObservableCollection<NetPayAccount>();
                    foreach (NetPayDistributionsFromHCM netPayDist in paycheckDetailFromHCM.netPayDistributions)
                    {
                        NetPayAccount netPayAccountObject = new NetPayAccount
                        {
                            cAccountNumber = netPayDist.accountPayee,
                            cTransferType = netPayDist.type,
                            nPayAmount = netPayDist.current,
                        };
                        this.NetPayAccountList.Add(netPayAccountObject);
                    }

                    // columnIndex starts at 1 and increases once per vacation entry. Entry n fills
                    // column n of the header row and of all four value rows.
                    var columnIndex = 1;
                    // Header row plus four value rows, built locally and only published after the
                    // loop, so the view never sees a half-filled grid.
                    var ptoDescriptionRow = new PTORow();
                    var row1 = new PTORow();
                    var row2 = new PTORow();
                    var row3 = new PTORow();
                    var row4 = new PTORow();
                    // Replaced with an empty collection before the null check, so a response
                    // without vacations leaves the grid with no value rows.
                    PTORowList = new ObservableCollection<PTORow>();

                    // Keeps every vacation entry, including any past the tenth column, so the PTO
                    // hours total below counts all of them.
                    var availableBalances = new ObservableCollection<AvailableBalance>();
                    if (paycheckDetailFromHCM.vacations != null)
                    {
                        // Counts every entry in the vacations list, even those the ten-column grid
                        // has no room for.
                        PTOCount = paycheckDetailFromHCM.vacations.Count;
                        foreach (VacationsFromHCM vacation in paycheckDetailFromHCM.vacations)
                        {
                            var availableBalance = new AvailableBalance
                            {
                                cDescription = vacation.description,
                                nBeginning = vacation.startBalance,
                                nAccrued = vacation.accrued,
                                nTaken = vacation.taken,
                                nEnding = vacation.endBalance,
                            };

                            availableBalances.Add(availableBalance);
                            // Only indices 1 through 10 match a case. An eleventh or later entry
                            // still gets an AvailableBalance but no grid column.
                            switch (columnIndex)
                            {
                                case 1:
                                    ptoDescriptionRow.column1 = vacation.description;
                                    // The "N" format writes the number with group separators and
                                    // two decimals for the current culture; e.g. 40 becomes
                                    // "40.00".
                                    row1.column1 = vacation.startBalance.ToString("N");
                                    row2.column1 = vacation.accrued.ToString("N");
                                    row3.column1 = vacation.taken.ToString("N");
                                    row4.column1 = vacation.endBalance.ToString("N");
                                    break;
                                case 2:
                                    ptoDescriptionRow.column2 = vacation.description;
                                    row1.column2 = vacation.startBalance.ToString("N");
                                    row2.column2 = vacation.accrued.ToString("N");
                                    row3.column2 = vacation.taken.ToString("N");
                                    row4.column2 = vacation.endBalance.ToString("N");
                                    break;
                                case 3:
                                    ptoDescriptionRow.column3 = vacation.description;
                                    row1.column3 = vacation.startBalance.ToString("N");
                                    row2.column3 = vacation.accrued.ToString("N");
                                    row3.column3 = vacation.taken.ToString("N");
                                    row4.column3 = vacation.endBalance.ToString("N");
                                    break;
                                case 4:
                                    ptoDescriptionRow.column4 = vacation.description;
                                    row1.column4 = vacation.startBalance.ToString("N");
                                    row2.column4 = vacation.accrued.ToString("N");
                                    row3.column4 = vacation.taken.ToString("N");
                                    row4.column4 = vacation.endBalance.ToString("N");
                                    break;
                                case 5:
                                    ptoDescriptionRow.column5 = vacation.description;
                                    row1.column5 = vacation.startBalance.ToString("N");
                                    row2.column5 = vacation.accrued.ToString("N");
                                    row3.column5 = vacation.taken.ToString("N");
                                    row4.column5 = vacation.endBalance.ToString("N");
                                    break;
                                case 6:
                                    ptoDescriptionRow.column6 = vacation.description;
                                    row1.column6 = vacation.startBalance.ToString("N");
                                    row2.column6 = vacation.accrued.ToString("N");
                                    row3.column6 = vacation.taken.ToString("N");
                                    row4.column6 = vacation.endBalance.ToString("N");
                                    break;
                                case 7:
                                    ptoDescriptionRow.column7 = vacation.description;
                                    row1.column7 = vacation.startBalance.ToString("N");
                                    row2.column7 = vacation.accrued.ToString("N");
                                    row3.column7 = vacation.taken.ToString("N");
                                    row4.column7 = vacation.endBalance.ToString("N");
                                    break;
                                case 8:
                                    ptoDescriptionRow.column8 = vacation.description;
                                    row1.column8 = vacation.startBalance.ToString("N");
                                    row2.column8 = vacation.accrued.ToString("N");
                                    row3.column8 = vacation.taken.ToString("N");
                                    row4.column8 = vacation.endBalance.ToString("N");
                                    break;
                                case 9:
                                    ptoDescriptionRow.column9 = vacation.description;
                                    row1.column9 = vacation.startBalance.ToString("N");
                                    row2.column9 = vacation.accrued.ToString("N");
                                    row3.column9 = vacation.taken.ToString("N");
                                    row4.column9 = vacation.endBalance.ToString("N");
                                    break;
                                case 10:
                                    ptoDescriptionRow.column10 = vacation.description;
                                    row1.column10 = vacation.startBalance.ToString("N");
                                    row2.column10 = vacation.accrued.ToString("N");
                                    row3.column10 = vacation.taken.ToString("N");
                                    row4.column10 = vacation.endBalance.ToString("N");
                                    break;
                            }
                            // Incremented after each entry, so the first vacation lands in column
                            // 1, the second in column 2, and so on.
                            columnIndex++;
                        }
                        // With an empty list, the header row and the value rows are not published,
                        // so the view shows an empty grid.
                        if (paycheckDetailFromHCM.vacations.Count > 0)
                        {
                            PTODescriptionRow = ptoDescriptionRow;
                            // Row labels for the grid. Each value row carries its own label in Id
                            // so the view can show it beside the columns.
                            row1.Id = "Beginning";
                            row2.Id = "Accrued";
                            row3.Id = "Taken";
                            row4.Id = "Ending";
                            PTORowList.Add(row1);
                            PTORowList.Add(row2);
                            PTORowList.Add(row3);
                            PTORowList.Add(row4);
                        }
                        // Sum of the ending balances of all vacation entries; e.g. endings 40, 16
                        // and 8 give 64 available hours. Skipped when vacations is null, leaving
                        // the property at its default.
                        paycheckObject.nAvailablePTOHours = availableBalances.Sum(x => x.nEnding);
                    }

                    // First of two passes over the earnings array. This pass keeps only entries
                    // whose expense flag is false; the second pass keeps the true ones.
                    this.EarningsList = new ObservableCollection<Earnings>();
                    foreach (EarningsFromHCM earning in paycheckDetailFromHCM.earnings)
                    {
                        if (earning.expense == false)
                        {
                            Earnings earningsObject = new Earnings
                            {
                                cDescription = earning.description,
                                nAmount = earning.current,
                                nHours = earning.hours,
                                nRate = earning.rate,
                                nYTDAmount = earning.ytd
                            };
                            this.EarningsList.Add(earningsObject);
                        }
                    }
                    // The paycheck's earnings pay is the sum of current amounts over the
                    // non-expense entries only, not the gross pay from the header.
                    paycheckObject.nEarningsPay = EarningsList.Sum(x => x.nAmount);

                    // Totals row for the earnings table. Rate is left unset because adding rates
                    // across lines has no meaning.
                    var earningsTotal = new Earnings
                    {
                        nAmount = EarningsList.Sum(x => x.nAmount),
                        nHours = EarningsList.Sum(x => x.nHours),
                        nYTDAmount = EarningsList.Sum(x => x.nYTDAmount),
                    };
                    EarningsTotal = earningsTotal;

                    // Second pass: expense-flagged earnings become non-earnings pay with only
                    // description, current amount and year-to-date amount.
                    this.NonEarningsPayList = new ObservableCollection<NonEarningsPay>();
                    foreach (EarningsFromHCM earning in paycheckDetailFromHCM.earnings)
                    {
                        if (earning.expense == true)
                        {
                            NonEarningsPay nonEarningsPayObject = new NonEarningsPay
                            {
                                cDescription = earning.description,
                                nAmount = earning.current,
                                nYTDAmount = earning.ytd
                            };
                            this.NonEarningsPayList.Add(nonEarningsPayObject);
                        }
                    }
                    // Kept separate from nEarningsPay. For example, 2000 of earnings and 75 of
                    // expense lines give nEarningsPay 2000 and nNonEarningsPay 75.
                    paycheckObject.nNonEarningsPay = this.NonEarningsPayList.Sum(x => x.nAmount);

                    var nonEarningsPayTotal = new NonEarningsPay
                    {
                        nAmount = NonEarningsPayList.Sum(x => x.nAmount),
                        nYTDAmount = NonEarningsPayList.Sum(x => x.nYTDAmount),
                    };
                    NonEarningsPayTotal = nonEarningsPayTotal;

                    // All three lists are new before the loop, so each deduction lands in exactly
                    // one of them: memo first, then pre-tax, then post-tax.
                    this.PreTaxDeductionList = new ObservableCollection<Deduction>();
                    this.PostTaxDeductionList = new ObservableCollection<Deduction>();
                    // HasMemos is not reset here. It only turns true inside the loop.
                    this.MemoList = new ObservableCollection<Memo>();
                    foreach (DeductionsFromHCM deduction in paycheckDetailFromHCM.deductions)
                    {
                        // The memo range is checked first, so a deduction coded 570..599 becomes a
                        // memo whether or not it is flagged after-tax.
                        if (deduction.deductionCode >= MEMO_DEDUCTION_CODE_START && deduction.deductionCode <= MEMO_DEDUCTION_CODE_END)
                        {
                            // Set on the first memo found; later memos set it again with the same
                            // value.
                            HasMemos = true;
                            Memo memoObject = new Memo
                            {
                                cDescription = deduction.description,
                                nAmount = deduction.current,
                                nYTDAmount = deduction.ytd
                            };
                            this.MemoList.Add(memoObject);
                        }
                        else if (deduction.afterTax == false)
                        {
                            // Pre-tax branch. lIsPreTax is the negation of afterTax, which is true
                            // here. cPayee takes the text of the deduction id.
                            Deduction deductionObject = new Deduction
                            {
                                cDescription = deduction.description,
                                cPayee = deduction.id.ToString(),
                                lIsPreTax = !deduction.afterTax,
                                nAmount = deduction.current,
                                nYTDAmount = deduction.ytd
                            };
                            this.PreTaxDeductionList.Add(deductionObject);
                        }
                        else
                        {
                            // Everything not caught by the memo range or the pre-tax test lands
                            // here, with lIsPreTax false.
                            Deduction deductionObject = new Deduction
                            {
                                cDescription = deduction.description,
                                cPayee = deduction.id.ToString(),
                                lIsPreTax = !deduction.afterTax,
                                nAmount = deduction.current,
                                nYTDAmount = deduction.ytd
                            };
                            this.PostTaxDeductionList.Add(deductionObject);
                        }
                    }

                    // Pre-tax and post-tax tables each get their own totals row, summing current
                    // and year-to-date amounts independently.
                    var preTaxDeductionTotal = new Deduction
                    {
                        nAmount = PreTaxDeductionList.Sum(x => x.nAmount),
                        nYTDAmount = PreTaxDeductionList.Sum(x => x.nYTDAmount),
                    };
                    PreTaxDeductionTotal = preTaxDeductionTotal;

                    var postTaxDeductionTotal = new Deduction
                    {
                        nAmount = PostTaxDeductionList.Sum(x => x.nAmount),
                        nYTDAmount = PostTaxDeductionList.Sum(x => x.nYTDAmount),
                    };
                    PostTaxDeductionTotal = postTaxDeductionTotal;

                    // Taxes are sorted by code into three non-overlapping ranges. Separate ifs are
                    // used, but with disjoint ranges a tax joins at most one list. A code outside
                    // 700..734 joins none of them.
                    this.FederalTaxList = new ObservableCollection<Taxes>();
                    this.StateTaxList = new ObservableCollection<Taxes>();
                    this.LocalTaxList = new ObservableCollection<Taxes>();
                    foreach (TaxesFromHCM tax in paycheckDetailFromHCM.taxes)
                    {
                        // Inclusive range: codes 700 through 720 go to the federal list.
                        if (tax.code >= 700 && tax.code <= 720)
                        {
                            this.FederalTaxList.Add(
                                new Taxes
                                {
                                    cDescription = tax.description,
                                    nAmount = tax.current,
                                    nYTDAmount = tax.ytd
                                });
                        }
                        // Inclusive range: codes 721 through 730 go to the state list.
                        if (tax.code >= 721 && tax.code <= 730)
                        {
                            this.StateTaxList.Add(
                                new Taxes
                                {
                                    cDescription = tax.description,
                                    nAmount = tax.current,
                                    nYTDAmount = tax.ytd
                                });
                        }
                        // Inclusive range: codes 731 through 734 go to the local list.
                        if (tax.code >= 731 && tax.code <= 734)
                        {
                            this.LocalTaxList.Add(
                                new Taxes
                                {
                                    cDescription = tax.description,
                                    nAmount = tax.current,
                                    nYTDAmount = tax.ytd
                                });
                        }
                    }

                    // Employee tax total adds the three lists' sums, for both current and
                    // year-to-date amounts. Employer taxes are kept out of it. Example: federal
                    // 200, state 80, local 15 give 295.
                    var employeeTaxTotal = new Taxes
                    {
                        nAmount = FederalTaxList.Sum(x => x.nAmount) + StateTaxList.Sum(x => x.nAmount) + LocalTaxList.Sum(x => x.nAmount),
                        nYTDAmount = FederalTaxList.Sum(x => x.nYTDAmount) + StateTaxList.Sum(x => x.nYTDAmount) + LocalTaxList.Sum(x => x.nYTDAmount),
                    };
                    EmployeeTaxTotal = employeeTaxTotal;

                    // Separate pass over the same taxes array, keeping only codes 800..899. These
                    // never overlap the employee ranges above.
                    this.EmployerTaxList = new ObservableCollection<Taxes>();
                    foreach (TaxesFromHCM tax in paycheckDetailFromHCM.taxes)
                    {
                        if (tax.code >= 800 && tax.code <= 899)
                        {
                            // Raised on the first employer tax. It is not cleared when a paycheck
                            // has none.
                            HasEmployerTaxes = true;
                            this.EmployerTaxList.Add(
                                new Taxes
                                {
                                    cDescription = tax.description,
                                    nAmount = tax.current,
                                    nYTDAmount = tax.ytd
                                });
                        }
                    }

                    // Totals row for the employer table, built even when the list is empty, in
                    // which case both sums are 0.
                    var employerTaxTotal = new Taxes
                    {
                        nAmount = EmployerTaxList.Sum(x => x.nAmount),
                        nYTDAmount = EmployerTaxList.Sum(x => x.nYTDAmount),
                    };
                    EmployerTaxTotal = employerTaxTotal;

                    // Published only after nAvailablePTOHours, nEarningsPay and nNonEarningsPay
                    // are filled in. Because the setter raises the change notification, bindings
                    // read the completed object.
                    PaycheckObject = paycheckObject;

                    // The ?? 0 makes a tax line without an amount count as zero in the chart
                    // figures.
                    decimal fedTaxes = FederalTaxList.Sum(x => x.nAmount ?? 0);
                    decimal stateTaxes = StateTaxList.Sum(x => x.nAmount ?? 0);
                    // Leftover slice: earnings total minus net pay, federal taxes, state taxes and
                    // all deductions. Example: 2000 − 1400 − 200 − 80 − 250 = 70. Local taxes and
                    // anything else unassigned end up here. The value goes negative when the other
                    // parts exceed the earnings total.
                    decimal otherAmount = earningsTotal.nAmount - paycheckObject.nAmount - fedTaxes - stateTaxes - paycheckObject.nTotalDeductions;

                    // Five slices in fixed order, each with a localized label, its amount and a
                    // "currency (percent)" text. Every percentage is measured against the earnings
                    // total, not against the sum of the slices.
                    ChartData = new ObservableCollection<PayChartDataModel>()
                    {
                        new PayChartDataModel(AppResources.NetPay, paycheckObject.nAmount, GetPercentageFormat(paycheckObject.nAmount, earningsTotal.nAmount)),
                        new PayChartDataModel(AppResources.FederalTaxes, fedTaxes, GetPercentageFormat(fedTaxes, earningsTotal.nAmount)),
                        new PayChartDataModel(AppResources.StateTaxes, stateTaxes, GetPercentageFormat(stateTaxes, earningsTotal.nAmount)),
                        new PayChartDataModel(AppResources.Deductions, paycheckObject.nTotalDeductions, GetPercentageFormat(paycheckObject.nTotalDeductions, earningsTotal.nAmount)),
                        new PayChartDataModel(AppResources.Others, otherAmount, GetPercentageFormat(otherAmount, earningsTotal.nAmount))
                    };
                }
                // Reached on success and on a non-success response alike, so the busy indicator
                // always clears after a completed request.
                IsBusy = false;
            }
            catch (Exception ex)
            {
                // Cleared first, so the busy state does not stay on behind the error message.
                IsBusy = false;
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Returns a percentage format of provided parameters. Note that this is intended for use with currency/financial 
        /// values
        /// </summary>
        private string GetPercentageFormat(decimal part, decimal total)
        {
            // A zero total yields 0% instead of dividing by zero. Math.Round on a decimal rounds
            // half to even: 125 of 1000 is 12.5 and shows as 12%, while 135 of 1000 shows as 14%.
            // The rounded slices need not add up to 100.
            var percent = total == 0 ? 0m : Math.Round((100m * part) / total);
            // {0:C} formats the amount as currency for the current culture; e.g. 1400 of 2000
            // under a US-dollar culture gives "$1,400.00 (70%)".
            return string.Format("{0:C} ({1}%)", part, percent);
        }

        /// <summary>
        /// Like every property below, the setter stores the value and then raises a change
        /// notification named after the property, so bindings update on each assignment.
        /// </summary>
        public string MenuTitle
        {
            get
            {
                return _MenuTitle;
            }
            set
            {
                _MenuTitle = value;
                this.OnPropertyChanged("MenuTitle");
            }
        }
        /// <summary>
        /// Reassigning this property is the only way bindings learn of changes. Setting fields on
        /// the existing Paycheck instance does not raise a notification here.
        /// </summary>
        public Paycheck PaycheckObject
        {
            get
            {
                return _paycheckObject;
            }
            set
            {
                _paycheckObject = value;
                this.OnPropertyChanged("PaycheckObject");
            }
        }
        /// <summary>
        /// Holds only the year-to-date totals set by LoadData.
        /// </summary>
        public Paycheck YTDPaycheckObject
        {
            get
            {
                return _YTDPaycheckObject;
            }
            set
            {
                _YTDPaycheckObject = value;
                this.OnPropertyChanged("YTDPaycheckObject");
            }
        }
        public AvailableBalance BalanceObject
        {
            get
            {
                return _balanceObject;
            }
            set
            {
                _balanceObject = value;
                this.OnPropertyChanged("BalanceObject");
            }
        }
        /// <summary>
        /// Rebuilt as a new collection on each successful LoadData.
        /// </summary>
        public ObservableCollection<NetPayAccount> NetPayAccountList
        {
            get
            {
                return _netPayAccountList;
            }
            set
            {
                _netPayAccountList = value;
                this.OnPropertyChanged("NetPayAccountList");
            }
        }
        public bool IsPayDetailsExpanded
        {
            get
            {
                return _isPayDetailsExpanded;
            }
            set
            {
                _isPayDetailsExpanded = value;
                this.OnPropertyChanged("IsPayDetailsExpanded");
            }
        }
        public bool IsPaySummaryExpanded
        {
            get
            {
                return _isPaySummaryExpanded;
            }
            set
            {
                _isPaySummaryExpanded = value;
                this.OnPropertyChanged("IsPaySummaryExpanded");
            }
        }
        public bool IsNetPayExpanded
        {
            get
            {
                return _isNetPayExpanded;
            }
            set
            {
                _isNetPayExpanded = value;
                this.OnPropertyChanged("IsNetPayExpanded");
            }
        }
        /// <summary>
        /// Holds the header row of the PTO grid. It is published only when the response has at
        /// least one vacation entry.
        /// </summary>
        public PTORow PTODescriptionRow
        {
            get
            {
                return _ptoDescriptionRow;
            }
            set
            {
                _ptoDescriptionRow = value;
                this.OnPropertyChanged("PTODescriptionRow");
            }
        }

        /// <summary>
        /// Either empty or exactly four rows (Beginning, Accrued, Taken, Ending) after LoadData
        /// reaches the vacations step.
        /// </summary>
        public ObservableCollection<PTORow> PTORowList
        {
            get
            {
                return _ptoRowList;
            }
            set
            {
                _ptoRowList = value;
                this.OnPropertyChanged("PTORowList");
            }
        }

        /// <summary>
        /// Set only when the response includes a vacations list.
        /// </summary>
        public int PTOCount
        {
            get
            {
                return _ptoCount;
            }
            set
            {
                _ptoCount = value;
                this.OnPropertyChanged("PTOCount");
            }
        }
        public bool IsAvailableBalanceExpanded
        {
            get
            {
                return _isAvailableBalanceExpanded;
            }
            set
            {
                _isAvailableBalanceExpanded = value;
                this.OnPropertyChanged("IsAvailableBalanceExpanded");
            }
        }
        /// <summary>
        /// Non-expense earnings only. Expense-flagged entries go to NonEarningsPayList.
        /// </summary>
        public ObservableCollection<Earnings> EarningsList
        {
            get
            {
                return _earningsList;
            }
            set
            {
                _earningsList = value;
                this.OnPropertyChanged("EarningsList");
            }
        }
        /// <summary>
        /// Sum row for the earnings table: amount, hours and year-to-date amount. Its nAmount is
        /// also the base for every chart percentage.
        /// </summary>
        public Earnings EarningsTotal
        {
            get
            {
                return _earningsTotal;
            }
            set
            {
                _earningsTotal = value;
                this.OnPropertyChanged("EarningsTotal");
            }
        }
        public bool IsEarningsExpanded
        {
            get
            {
                return _isEarningsExpanded;
            }
            set
            {
                _isEarningsExpanded = value;
                this.OnPropertyChanged("IsEarningsExpanded");
            }
        }
        /// <summary>
        /// Expense-flagged earnings, listed separately from regular earnings.
        /// </summary>
        public ObservableCollection<NonEarningsPay> NonEarningsPayList
        {
            get
            {
                return _nonEarningsPayList;
            }
            set
            {
                _nonEarningsPayList = value;
                this.OnPropertyChanged("NonEarningsPayList");
            }
        }
        public NonEarningsPay NonEarningsPayTotal
        {
            get
            {
                return _nonEarningsPayTotal;
            }
            set
            {
                _nonEarningsPayTotal = value;
                this.OnPropertyChanged("NonEarningsPayTotal");
            }
        }
        public bool IsNonEarningsExpanded
        {
            get
            {
                return _isNonEarningsExpanded;
            }
            set
            {
                _isNonEarningsExpanded = value;
                this.OnPropertyChanged("IsNonEarningsExpanded");
            }
        }
        /// <summary>
        /// Deductions outside the memo range whose afterTax flag is false.
        /// </summary>
        public ObservableCollection<Deduction> PreTaxDeductionList
        {
            get
            {
                return _preTaxDeductionList;
            }
            set
            {
                _preTaxDeductionList = value;
                this.OnPropertyChanged("PreTaxDeductionList");
            }
        }
        public Deduction PreTaxDeductionTotal
        {
            get
            {
                return _preTaxDeductionTotal;
            }
            set
            {
                _preTaxDeductionTotal = value;
                this.OnPropertyChanged("PreTaxDeductionTotal");
            }
        }
        public ObservableCollection<Deduction> PostTaxDeductionList
        {
            get
            {
                return _postTaxDeductionList;
            }
            set
            {
                _postTaxDeductionList = value;
                this.OnPropertyChanged("PostTaxDeductionList");
            }
        }
        public Deduction PostTaxDeductionTotal
        {
            get
            {
                return _postTaxDeductionTotal;
            }
            set
            {
                _postTaxDeductionTotal = value;
                this.OnPropertyChanged("PostTaxDeductionTotal");
            }
        }
        public bool IsDeductionsExpanded
        {
            get
            {
                return _isDeductionsExpanded;
            }
            set
            {
                _isDeductionsExpanded = value;
                this.OnPropertyChanged("IsDeductionsExpanded");
            }
        }
        /// <summary>
        /// Deductions whose codes fall in the memo range, in response order.
        /// </summary>
        public ObservableCollection<Memo> MemoList
        {
            get
            {
                return _memoList;
            }
            set
            {
                _memoList = value;
                this.OnPropertyChanged("MemoList");
            }
        }
        public bool IsMemoExpanded
        {
            get
            {
                return _isMemoExpanded;
            }
            set
            {
                _isMemoExpanded = value;
                this.OnPropertyChanged("IsMemoExpanded");
            }
        }
        /// <summary>
        /// Taxes coded 700..720. Their current amounts feed both the employee total and the federal
        /// chart slice.
        /// </summary>
        public ObservableCollection<Taxes> FederalTaxList
        {
            get
            {
                return _federalTaxList;
            }
            set
            {
                _federalTaxList = value;
                this.OnPropertyChanged("FederalTaxList");
            }
        }
        public ObservableCollection<Taxes> StateTaxList
        {
            get
            {
                return _stateTaxList;
            }
            set
            {
                _stateTaxList = value;
                this.OnPropertyChanged("StateTaxList");
            }
        }
        public ObservableCollection<Taxes> LocalTaxList
        {
            get
            {
                return _localTaxList;
            }
            set
            {
                _localTaxList = value;
                this.OnPropertyChanged("LocalTaxList");
            }
        }
        /// <summary>
        /// Sum of the federal, state and local lists; employer taxes are excluded.
        /// </summary>
        public Taxes EmployeeTaxTotal
        {
            get
            {
                return _employeeTaxTotal;
            }
            set
            {
                _employeeTaxTotal = value;
                this.OnPropertyChanged("EmployeeTaxTotal");
            }
        }
        /// <summary>
        /// Taxes coded 800..899, summed separately into EmployerTaxTotal.
        /// </summary>
        public ObservableCollection<Taxes> EmployerTaxList {
            get
            {
                return _employerTaxList;
            }
            set
            {
                _employerTaxList = value;
                this.OnPropertyChanged("EmployerTaxList");
            }
        }
        public Taxes EmployerTaxTotal
        {
            get
            {
                return _employerTaxTotal;
            }
            set
            {
                _employerTaxTotal = value;
                this.OnPropertyChanged("EmployerTaxTotal");
            }
        }
        public bool IsTaxesExpanded
        {
            get
            {
                return _isTaxesExpanded;
            }
            set
            {
                _isTaxesExpanded = value;
                this.OnPropertyChanged("IsTaxesExpanded");
            }
        }
        /// <summary>
        /// Drives visibility of the memo section. Only LoadData sets it.
        /// </summary>
        public bool HasMemos
        {
            get
            {
                return _hasMemos;
            }
            set
            {
                _hasMemos = value;
                this.OnPropertyChanged("HasMemos");
            }
        }

        /// <summary>
        /// Drives visibility of the employer tax section. Only LoadData sets it.
        /// </summary>
        public bool HasEmployerTaxes
        {
            get
            {
                return _hasEmployerTaxes;
            }
            set
            {
                _hasEmployerTaxes = value;
                this.OnPropertyChanged("HasEmployerTaxes");
            }
        }

        /// <summary>
        /// Replaced on each successful load with a new five-item collection; the percentages are
        /// already formatted into each item's text.
        /// </summary>
        public ObservableCollection<PayChartDataModel> ChartData
        {
            get
            {
                return _chartData;
            }
            set
            {
                _chartData = value;
                this.OnPropertyChanged("ChartData");
            }
        }

        /// <summary>
        /// False only after LoadData finds no paycheck sequence. It also gates the paycheck history
        /// command.
        /// </summary>
        public bool HasPaycheck
        {
            get
            {
                return _hasPaycheck;
            }
            set
            {
                _hasPaycheck = value;
                this.OnPropertyChanged("HasPaycheck");
            }
        }

        #region Commands

        // Command for when user clicks on the 'Pay Details' button
        public ICommand OnTapCommand { get; protected set; }
        // Command for when user clicks the drop-down
        public ICommand PayDetailsOnTapCommand { get; protected set; }
        // Command for when user clicks the drop-down
        public ICommand PaySummaryOnTapCommand { get; protected set; }
        // Command for when user clicks the drop-down
        public ICommand NetPayOnTapCommand { get; protected set; }
        // Command for when user clicks the drop-down
        public ICommand AvailableBalanceOnTapCommand { get; protected set; }
        // Command for when user clicks the drop-down
        public ICommand EarningsOnTapCommand { get; protected set; }
        // Command for when user clicks the drop-down
        public ICommand NonEarningsOnTapCommand { get; protected set; }
        // Command for when user clicks the drop-down
        public ICommand DeductionsOnTapCommand { get; protected set; }
        // Command for when user clicks the drop-down
        public ICommand MemoOnTapCommand { get; protected set; }
        // Command for when user clicks the drop-down
        public ICommand TaxesOnTapCommand { get; protected set; }

        // Command for W2 button
        public ICommand W2OnTapCommand { get; protected set; }

        // Command for Paycheck History button
        public ICommand PayHistoryOnTapCommand { get; protected set; }

        #endregion
    }
}
