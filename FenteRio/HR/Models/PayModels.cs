/*
 * Holds the payroll data shapes: the paycheck with its lines as the payroll system sends them (the
 * *FromHCM types), the app's own paycheck, line, filter and chart types, direct deposit accounts,
 * pay information, payroll options, the W-2 and the benefit summary. Nearly all are property bags
 * with no logic of their own. DirectDeposit and BenefitsSummaryEnrollmentPlansDto raise
 * PropertyChanged from some setters, so a list bound to them redraws when those values change.
 * Many list properties start as empty lists, while a few start null and need a null check before
 * use.
 */
namespace FenteRio.Data.Models.Base.PaycheckModel
{
	public partial class NetPayDistributionsFromHCM
	{
		public string accountPayee { get; set; }
		public string type { get; set; }
		/// <summary>
		/// Money is kept as decimal here and in every line type below, so sums of cents add
		/// exactly, with no binary rounding.
		/// </summary>
		public decimal current { get; set; }
	}

	public partial class VacationsFromHCM
	{
		public string description { get; set; }
		public decimal startBalance { get; set; }
		public decimal accrued { get; set; }
		public decimal taken { get; set; }
		public decimal endBalance { get; set; }
	}

	public partial class EarningsFromHCM
	{
		/// <summary>
		/// A plain text label; no code here ties it to a code table.
		/// </summary>
		public string description { get; set; }
		/// <summary>
		/// True for a non-earning payment (expense refund...).
		/// </summary>
		public bool expense { get; set; }
		public decimal hours { get; set; }
		public decimal rate { get; set; }
		public decimal current { get; set; }
		public decimal ytd { get; set; }
	}

	public partial class DeductionsFromHCM
	{
		/// <summary>
		/// Unlike the other payroll lines, a deduction carries both a numeric id and a
		/// deductionCode, so two lines can share one code.
		/// </summary>
		public int id { get; set; }
		/// <summary>
		/// 570..599 are memo lines.
		/// </summary>
		public int deductionCode { get; set; }
		public string description { get; set; }
		public bool afterTax { get; set; }
		public decimal current { get; set; }
		public decimal ytd { get; set; }
	}

	public partial class TaxesFromHCM
	{
		/// <summary>
		/// 700..720 federal, 721..730 state, 731..734 local, 800..899 employer.
		/// </summary>
		public int code { get; set; }
		public string description { get; set; }
		public decimal current { get; set; }
		public decimal ytd { get; set; }
	}
}

namespace FenteRio.Data.Models.PaycheckModel
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using FenteRio.Data.Models.Base.PaycheckModel;

	/// <summary>
	/// A paycheck of the list, or the summary of the one shown.
	/// </summary>
	public partial class Paycheck
	{
		public int iPaycheckSeq { get; set; }
		public int iEmployeeSeq { get; set; }
		public string cPaycheckNumber { get; set; }
		/// <summary>
		/// Paycheck uses DateTime while PaycheckDetailFromHCM uses DateTimeOffset, so a copy from
		/// one to the other must pick a part, such as .DateTime or .Date.
		/// </summary>
		public DateTime dPaycheckDate { get; set; }
		public DateTime dPayPeriodStart { get; set; }
		public DateTime dPayPeriodEnd { get; set; }
		public decimal nAmount { get; set; }
		public decimal nGrossPay { get; set; }
		public decimal nEarningsPay { get; set; }
		public decimal nNonEarningsPay { get; set; }
		public decimal nPreTaxDeductions { get; set; }
		public decimal nTaxes { get; set; }
		public decimal nDeductions { get; set; }
		public decimal nTotalDeductions { get; set; }
		public decimal nAvailablePTOHours { get; set; }
		public string cMessage { get; set; }
	}

	/// <summary>
	/// What the paycheck list is narrowed to; empty values don't narrow.
	/// </summary>
	public partial class PaycheckFilter
	{
		/// <summary>
		/// A text filter: null or "" is the empty state that doesn't narrow.
		/// </summary>
		public string cCheckNum { get; set; }
		/// <summary>
		/// Not nullable, so the only empty state the amount can have is 0.
		/// </summary>
		public decimal nAmount { get; set; }
		/// <summary>
		/// Nullable, so either end of the date range can be left open.
		/// </summary>
		public DateTime? dCheckFromDate { get; set; }
		public DateTime? dCheckToDate { get; set; }
	}

	/// <summary>
	/// A paycheck with its lines, as the payroll system gives it.
	/// </summary>
	public partial class PaycheckDetailFromHCM
	{
		public int checkId { get; set; }
		public int employeeNumber { get; set; }
		public int checkNumber { get; set; }
		/// <summary>
		/// Carries the offset the payroll system sent along with the time.
		/// </summary>
		public DateTimeOffset checkDate { get; set; }
		public DateTimeOffset periodBeginDate { get; set; }
		public DateTimeOffset periodEndDate { get; set; }
		public decimal totalCurrentNetPay { get; set; }
		public decimal totalCurEarnings { get; set; }
		public decimal totalCurPretaxDeductions { get; set; }
		public decimal totalCurTax { get; set; }
		public decimal totalCurAftertaxDeductions { get; set; }
		public decimal totalYtdNetPay { get; set; }
		public decimal totalYtdEarnings { get; set; }
		public decimal totalYtdPretaxDeductions { get; set; }
		public decimal totalYtdTax { get; set; }
		public decimal totalYtdAftertaxDeductions { get; set; }
		public string message1 { get; set; }
		public string message2 { get; set; }
		/// <summary>
		/// These lists start empty, so a reader can loop over them when the JSON leaves them out; a
		/// JSON null still replaces the list with null.
		/// </summary>
		public List<NetPayDistributionsFromHCM> netPayDistributions { get; set; } = new List<NetPayDistributionsFromHCM>();
		public List<VacationsFromHCM> vacations { get; set; } = new List<VacationsFromHCM>();
		public List<EarningsFromHCM> earnings { get; set; } = new List<EarningsFromHCM>();
		public List<DeductionsFromHCM> deductions { get; set; } = new List<DeductionsFromHCM>();
		public List<TaxesFromHCM> taxes { get; set; } = new List<TaxesFromHCM>();
	}

	public partial class NetPayAccount
	{
		public string cAccountNumber { get; set; }
		public string cTransferType { get; set; }
		public decimal nPayAmount { get; set; }
	}

	public partial class AvailableBalance
	{
		public string cDescription { get; set; }
		public decimal nBeginning { get; set; }
		public decimal nAccrued { get; set; }
		public decimal nTaken { get; set; }
		public decimal nEnding { get; set; }
	}

	public partial class Earnings
	{
		public string cDescription { get; set; }
		public decimal nHours { get; set; }
		public decimal nRate { get; set; }
		public decimal nAmount { get; set; }
		public decimal nYTDAmount { get; set; }
	}

	public partial class NonEarningsPay
	{
		public string cDescription { get; set; }
		public decimal nAmount { get; set; }
		public decimal nYTDAmount { get; set; }
	}

	public partial class Deduction
	{
		public string cDescription { get; set; }
		public string cPayee { get; set; }
		public bool lIsPreTax { get; set; }
		public decimal nAmount { get; set; }
		public decimal nYTDAmount { get; set; }
	}

	public partial class Memo
	{
		public string cDescription { get; set; }
		public decimal nAmount { get; set; }
		public decimal nYTDAmount { get; set; }
	}

	public partial class Taxes
	{
		public string cDescription { get; set; }
		/// <summary>
		/// Nullable, unlike the other line types, so a tax with no figure is kept apart from a zero
		/// figure.
		/// </summary>
		public decimal? nAmount { get; set; }
		public decimal? nYTDAmount { get; set; }
	}

	/// <summary>
	/// A row of the time-off table of a paycheck: Id names the row, column1..10 one balance each.
	/// </summary>
	public partial class PTORow
	{
		/// <summary>
		/// The columns are strings, so each cell holds text that is already formatted, not a number
		/// to sum.
		/// </summary>
		public string Id { get; set; }
		public string column1 { get; set; }
		public string column2 { get; set; }
		public string column3 { get; set; }
		public string column4 { get; set; }
		public string column5 { get; set; }
		public string column6 { get; set; }
		public string column7 { get; set; }
		public string column8 { get; set; }
		public string column9 { get; set; }
		public string column10 { get; set; }
	}

	/// <summary>
	/// A slice of the paycheck chart: its name, amount and "amount (percent)" text.
	/// </summary>
	public partial class PayChartDataModel
	{
		/// <summary>
		/// There is no parameterless constructor, so every slice is built with its name, amount and
		/// text at once.
		/// </summary>
		public PayChartDataModel(string name, decimal value, string percentageValue)
		{
			Name = name;
			Value = value;
			PercentageValue = percentageValue;
		}

		public string Name { get; set; }
		public decimal Value { get; set; }
		public string PercentageValue { get; set; }
	}

	/// <summary>
	/// A bank account the net pay goes to. iDirectDepositDistributuionType: 0 remainder, 1 amount, 2 percent;
	/// iAccountType: 0 checking, 1 savings. The l*, CanMove* and rowColor fields are for the list only.
	/// </summary>
	public partial class DirectDeposit : INotifyPropertyChanged, ICloneable
	{
		/// <summary>
		/// Backing fields for the three properties that announce their changes; the other
		/// properties raise no event.
		/// </summary>
		bool _canMoveUp;
		bool _canMoveDown;
		int _order;

		public event PropertyChangedEventHandler PropertyChanged;

		public int iDirectDepositSeq { get; set; }
		public int iEmployeeSeq { get; set; }
		public string cRoutingNumber { get; set; }
		public string cAccountNumber { get; set; }
		public int iAccountType { get; set; }
		public string cAccountTypeString { get; set; }
		public int iDirectDepositDistributuionType { get; set; }
		public decimal nAmount { get; set; }
		public decimal nPercentage { get; set; }
		/// <summary>
		/// These flags and rowColor are not tied to iDirectDepositDistributuionType in code;
		/// whoever fills the list must keep them in step.
		/// </summary>
		public bool lShowAmount { get; set; }
		public bool lShowPercent { get; set; }
		public bool lShowRemainder { get; set; }
		public string rowColor { get; set; }

		/// <summary>
		/// Raises PropertyChanged on every set, even when the value is the same, so a bound list
		/// redraws the row each time the order is reassigned.
		/// </summary>
		public int iOrder
		{
			get { return _order; }
			set { _order = value; OnPropertyChanged("iOrder"); }
		}

		/// <summary>
		/// CanMoveUp and CanMoveDown are set from outside; nothing here works them out from iOrder.
		/// </summary>
		public bool CanMoveUp
		{
			get { return _canMoveUp; }
			set { _canMoveUp = value; OnPropertyChanged("CanMoveUp"); }
		}

		public bool CanMoveDown
		{
			get { return _canMoveDown; }
			set { _canMoveDown = value; OnPropertyChanged("CanMoveDown"); }
		}

		/// <summary>
		/// MemberwiseClone copies every field one by one. All data fields are value types or
		/// strings, so later edits to the copy leave the original unchanged, but the copy also
		/// starts with the same PropertyChanged subscribers.
		/// </summary>
		public object Clone()
		{
			return MemberwiseClone();
		}

		/// <summary>
		/// Private, so only this class's own setters raise the event.
		/// </summary>
		void OnPropertyChanged(string name)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
		}
	}
}

namespace FenteRio.Data.Models
{
	/// <summary>
	/// Holds the pay information of the signed-in employee.
	/// </summary>
	public partial class PayInformationModel
	{
		/// <summary>
		/// Rate, salary, pay frequency and standard hours.
		/// </summary>
		public partial class PayInformation
		{
			/// <summary>
			/// A nested type, named from outside as PayInformationModel.PayInformation.
			/// </summary>
			public int iEmployeeSeq { get; set; }
			public string EmploymentType { get; set; }
			public string PayFrequency { get; set; }
			public decimal HourlyRate { get; set; }
			public decimal AnnualSalary { get; set; }
			public decimal MonthlySalary { get; set; }
			public decimal PayPeriodSalary { get; set; }
			public decimal PayPeriodHours { get; set; }
			public decimal StandardHours { get; set; }
		}
	}
}

namespace FenteRio.Data.Models.PayrollUserOptionsModel
{
	/// <summary>
	/// The payroll choices of an employee: onlineOnlyW2 means no paper W-2.
	/// </summary>
	public partial class PayrollAccountOptions
	{
		public int iEmployeeSeq { get; set; }
		/// <summary>
		/// Keyed by iEmployeeSeq, so each employee has one such choice.
		/// </summary>
		public bool onlineOnlyW2 { get; set; }
	}
}

namespace FenteRio.Data.Models.Base.W2Model
{
	using System.Collections.Generic;

	/// <summary>
	/// The boxes of a W-2 (wage and tax statement).
	/// </summary>
	public partial class WageAndTaxStatement
	{
		public string employerName { get; set; }
		public string employerIdNumber { get; set; }
		public string employeeName { get; set; }
		/// <summary>
		/// The boxes are nullable, so a box with no figure is kept apart from one that is 0.
		/// </summary>
		public decimal? wagesTipsOtherComp { get; set; }
		public decimal? federalIncomeTaxWithheld { get; set; }
		public decimal? socialSecurityWages { get; set; }
		public decimal? socialSecurityTaxWithheld { get; set; }
		public decimal? medicareWagesAndTips { get; set; }
		public decimal? medicareTaxWithheld { get; set; }
		public decimal? socialSecurityTips { get; set; }
		public decimal? allocatedTips { get; set; }
		public decimal? dependentCareBenefits { get; set; }
		public decimal? nonqualifiedPlans { get; set; }
		/// <summary>
		/// Has no initializer, unlike stateTaxList and otherList, so it can be null and must be
		/// checked before a loop.
		/// </summary>
		public List<BoxDetails> w2Box12List { get; set; }
		public List<StateTaxDetails> stateTaxList { get; set; } = new List<StateTaxDetails>();
		public List<Box15To20Details> box15To20DetailsList { get; set; }
		public List<OtherDetails> otherList { get; set; } = new List<OtherDetails>();
	}

	/// <summary>
	/// A line of box 12: sequence 0..3 is 12a..12d.
	/// </summary>
	public partial class BoxDetails
	{
		/// <summary>
		/// For example, sequence 2 is box 12c.
		/// </summary>
		public int sequence { get; set; }
		public string code { get; set; }
		public decimal? amount { get; set; }
	}

	public partial class StateTaxDetails
	{
		public string stateName { get; set; }
		public string employerStateId { get; set; }
		public decimal? statesWagesTipsEtc { get; set; }
		public decimal? stateIncomeTax { get; set; }
		/// <summary>
		/// No initializer here either, so a state with no localities may hold null rather than an
		/// empty list.
		/// </summary>
		public List<LocalTaxDetails> w2LocalList { get; set; }
	}

	public partial class LocalTaxDetails
	{
		public string description { get; set; }
		public decimal? localWagesTipsEtc { get; set; }
		public decimal? localIncomeTax { get; set; }
	}

	/// <summary>
	/// A row of boxes 15 to 20 as shown: one per state, then one per further locality.
	/// </summary>
	public partial class Box15To20Details
	{
		public int Id { get; set; }
		public string stateName { get; set; }
		public string employerStateId { get; set; }
		/// <summary>
		/// The state figures are text in this display row, while the local figures stay decimal?.
		/// </summary>
		public string stateWagesTipsEtc { get; set; }
		public string stateIncomeTax { get; set; }
		public string localDescription { get; set; }
		public decimal? localWagesTipsEtc { get; set; }
		public decimal? localIncomeTax { get; set; }
	}

	/// <summary>
	/// Box 14 (other): up to three descriptions with amounts.
	/// </summary>
	public partial class OtherDetails
	{
		public int Id { get; set; }
		public string description1 { get; set; }
		public decimal? amount1 { get; set; }
		public string description2 { get; set; }
		public decimal? amount2 { get; set; }
		public string description3 { get; set; }
		public decimal? amount3 { get; set; }
	}
}

namespace FenteRio.Data.Models.W2Model
{
	using FenteRio.Data.Models.Base.W2Model;

	/// <summary>
	/// The W-2 of one year of an employee.
	/// </summary>
	public partial class W2Details
	{
		public int iEmployeeSeq { get; set; }
		public int year { get; set; }
		/// <summary>
		/// Starts as an empty statement, so the page can bind to its boxes before any data arrives;
		/// a JSON null would still replace it.
		/// </summary>
		public WageAndTaxStatement wageAndTaxStatement { get; set; } = new WageAndTaxStatement();
	}

	/// <summary>
	/// A year that has a W-2.
	/// </summary>
	public partial class W2Year
	{
		public int year { get; set; }
	}
}

namespace FenteRio.Data.Models.BenefitSummaryModel
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using FenteRio.Data.Models.Base.BenefitSummaryModel;

	/// <summary>
	/// The benefit plans of an employee grouped by plan type, with the costs the client lets them see.
	/// </summary>
	public partial class BenefitSummary
	{
		public int iEmployeeSeq { get; set; }
		public ShowCostsOptionsTypes ShowCostsOptions { get; set; }
		/// <summary>
		/// Starts empty, so a summary with no plans shows no sections instead of failing on null.
		/// </summary>
		public List<BenefitsSummaryEnrollmentPlansDto> GroupedEnrollmentPlans { get; set; } = new List<BenefitsSummaryEnrollmentPlansDto>();
		public BenefitTotalCostDetails TotalCostDetails { get; set; } = new BenefitTotalCostDetails();
	}

	/// <summary>
	/// The plans of one plan type; the section opens and closes with isExpanded.
	/// </summary>
	public partial class BenefitsSummaryEnrollmentPlansDto : INotifyPropertyChanged
	{
		bool _isExpanded;

		public event PropertyChangedEventHandler PropertyChanged;

		public BenefitPlanType PlanType { get; set; } = new BenefitPlanType();
		public List<BenefitEnrollmentPlan> EnrollmentPlans { get; set; } = new List<BenefitEnrollmentPlan>();

		/// <summary>
		/// False for a null list as well as an empty one; for example, 0 plans gives false and 1
		/// plan gives true.
		/// </summary>
		public bool hasEnrollmentPlans
		{
			// Worked out on each read and never announced, so a view bound to it won't refresh if
			// EnrollmentPlans is replaced later.
			get { return EnrollmentPlans != null && EnrollmentPlans.Count > 0; }
		}

		public bool HasWarning
		{
			// True when at least one plan has HasWarning set; a null or empty list gives false.
			get { return EnrollmentPlans != null && EnrollmentPlans.Any(p => p.HasWarning); }
		}

		public bool isExpanded
		{
			get { return _isExpanded; }
			// Announces the change on every set, so the section's view opens or closes to match.
			set { _isExpanded = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("isExpanded")); }
		}
	}

	public partial class BenefitPlanType
	{
		public string Name { get; set; }
	}

	public partial class BenefitEnrollmentPlan
	{
		public string PlanName { get; set; }
		public bool HasWarning { get; set; }
		public bool HasMessage { get; set; }
		public string Message { get; set; }
		/// <summary>
		/// Starts as an empty enrollment, so the plan's fields can be read before any data is
		/// filled in.
		/// </summary>
		public BenefitEnrollment Enrollment { get; set; } = new BenefitEnrollment();
	}

	/// <summary>
	/// The enrollment of an employee in a plan. PayPeriod D/W/M/Y is how often the costs fall.
	/// </summary>
	public partial class BenefitEnrollment
	{
		public string CoverageLevel { get; set; }
		public DateTime? EffectiveDate { get; set; }
		/// <summary>
		/// The enrollment figures are nullable, so a plan with no volume, approval or cost leaves
		/// them null rather than 0.
		/// </summary>
		public decimal? Volume { get; set; }
		public bool? IsCoverageReducedDueToNoEOI { get; set; }
		public DateTime? ProofOfGoodHealth { get; set; }
		public decimal? AmountApproved { get; set; }
		public string PayPeriod { get; set; }
		public string PayPeriodDescription { get; set; }
		public decimal? EmployeeCost { get; set; }
		public decimal? CompanyCost { get; set; }
	}

	public partial class BenefitTotalCostDetails
	{
		/// <summary>
		/// The totals are plain decimals, so a missing total reads as 0.
		/// </summary>
		public decimal EmployeeTotalPerPaycheck { get; set; }
		public decimal CompanyTotalPerPaycheck { get; set; }
		public decimal EmployeeTotalPerYear { get; set; }
		public decimal CompanyTotalPerYear { get; set; }
		public decimal BenefitsTotalPerYear { get; set; }
	}
}
