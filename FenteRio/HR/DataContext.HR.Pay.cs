namespace FenteRio.DataAccess
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading.Tasks;
	using FenteRio.Data.Models;
	using FenteRio.Data.Models.BenefitSummaryModel;
	using FenteRio.Data.Models.PaycheckModel;
	using FenteRio.Data.Models.PayrollUserOptionsModel;
	using FenteRio.Data.Models.W2Model;
	using FenteRio.Data.Models.WebApiModel;

	public partial interface IDataContext
	{
		Task<DataResponseList<W2Year>> GetW2Years();
		Task<DataResponse<W2Details>> GetW2Details(int year);
		Task<DataResponse<PayrollAccountOptions>> GetPayrollAccountOptions();
		Task<DataResponse<PayrollAccountOptions>> SavePayrollAccountOptions(PayrollAccountOptions options);
		Task<DataResponse<BenefitSummary>> GetBenefitSummary();
	}

	/// <summary>
	/// Pay: paychecks (as the payroll system gives them, "paychecks" by employeeNumber), pay information,
	/// direct deposits, W-2s, payroll options and benefits, all of the signed-in employee.
	/// </summary>
	public partial class DataContext
	{
		/// <summary>
		/// A page of the signed-in employee's paychecks, newest first, narrowed by the filter when given.
		/// </summary>
		public async Task<DataResponse<PagedResponse<Paycheck>>> GetPaycheckList(int pageNumber, int pageSize, PaycheckFilter filter = null)
		{
			return await HRGet(async () =>
			{
				IEnumerable<PaycheckDetailFromHCM> checks = await WebApi.List<PaycheckDetailFromHCM>("paychecks", new { employeeNumber = HREmployeeSeq });
				if (filter != null)
				{
					if (!string.IsNullOrWhiteSpace(filter.cCheckNum))
					{
						checks = checks.Where(c => c.checkNumber.ToString() == filter.cCheckNum.Trim());
					}
					if (filter.nAmount > 0)
					{
						checks = checks.Where(c => c.totalCurrentNetPay == filter.nAmount);
					}
					if (filter.dCheckFromDate != null)
					{
						checks = checks.Where(c => c.checkDate.Date >= filter.dCheckFromDate.Value.Date);
					}
					if (filter.dCheckToDate != null)
					{
						checks = checks.Where(c => c.checkDate.Date <= filter.dCheckToDate.Value.Date);
					}
				}
				var list = checks.OrderByDescending(c => c.checkDate).ThenByDescending(c => c.checkNumber).Select(c => new Paycheck
				{
					iPaycheckSeq = c.checkId,
					iEmployeeSeq = c.employeeNumber,
					cPaycheckNumber = c.checkNumber.ToString(),
					dPaycheckDate = c.checkDate.DateTime,
					dPayPeriodStart = c.periodBeginDate.DateTime,
					dPayPeriodEnd = c.periodEndDate.DateTime,
					nAmount = c.totalCurrentNetPay,
					nGrossPay = c.totalCurEarnings
				});
				return HRPage(list, pageNumber, pageSize);
			});
		}

		/// <summary>
		/// A paycheck with all its lines.
		/// </summary>
		public async Task<DataResponse<PaycheckDetailFromHCM>> GetPaycheckDetails(int paycheckSeq)
		{
			return await HRGet(() => WebApi.One<PaycheckDetailFromHCM>("paychecks", new { checkId = paycheckSeq, employeeNumber = HREmployeeSeq }));
		}

		public async Task<DataResponse<PayInformationModel.PayInformation>> GetPayInformation()
		{
			return await HRGet(() => WebApi.One<PayInformationModel.PayInformation>("payinformation", new { iEmployeeSeq = HREmployeeSeq }));
		}

		/// <summary>
		/// The accounts an employee's pay goes to, in their order.
		/// </summary>
		public async Task<DataResponseList<DirectDeposit>> GetDirectDeposits(int employeeSeq)
		{
			return await HRGetList(async () => (await WebApi.List<DirectDeposit>("directdeposits", new { iEmployeeSeq = employeeSeq })).OrderBy(d => d.iOrder).AsEnumerable());
		}

		/// <summary>
		/// The years that have a W-2, newest first.
		/// </summary>
		public async Task<DataResponseList<W2Year>> GetW2Years()
		{
			return await HRGetList(async () => (await WebApi.List<W2Details>("w2s", new { iEmployeeSeq = HREmployeeSeq }))
				.Select(w => w.year).Distinct().OrderByDescending(y => y).Select(y => new W2Year { year = y }));
		}

		public async Task<DataResponse<W2Details>> GetW2Details(int year)
		{
			return await HRGet(() => WebApi.One<W2Details>("w2s", new { iEmployeeSeq = HREmployeeSeq, year }));
		}

		/// <summary>
		/// The payroll choices of the signed-in employee; the default ones when never saved.
		/// </summary>
		public async Task<DataResponse<PayrollAccountOptions>> GetPayrollAccountOptions()
		{
			return await HRGet(async () => await WebApi.One<PayrollAccountOptions>("payrollaccountoptions", new { iEmployeeSeq = HREmployeeSeq })
				?? new PayrollAccountOptions { iEmployeeSeq = HREmployeeSeq });
		}

		public async Task<DataResponse<PayrollAccountOptions>> SavePayrollAccountOptions(PayrollAccountOptions options)
		{
			options.iEmployeeSeq = HREmployeeSeq;
			return await HRSend(() => WebApi.Save("payrollaccountoptions", options, "iEmployeeSeq"));
		}

		public async Task<DataResponse<BenefitSummary>> GetBenefitSummary()
		{
			return await HRGet(() => WebApi.One<BenefitSummary>("benefitsummaries", new { iEmployeeSeq = HREmployeeSeq }));
		}
	}
}
