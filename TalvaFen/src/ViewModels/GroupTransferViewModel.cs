using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using FenteRio.Data.Models.EmployeeModel;
using FenteRio.Data.Models.FunctionKeyModel;
using FenteRio.DataAccess;

namespace TalvaFen.ViewModels
{
	/// <summary>
	/// Group transfer of one employee: the groups, quantities and reason the function key asks for,
	/// then one transfer punch.
	/// </summary>
	public class GroupTransferViewModel : GroupTransferBaseViewModel<GroupTransferViewModel>
	{
		Employee _employee;

		public GroupTransferViewModel(INavigation navigation, FunctionKey pFunctionKeyObj) : base(navigation, pFunctionKeyObj)
		{
		}

		/// <summary>
		/// The employee (by sequence, else as given) and the group rows.
		/// </summary>
		public async Task InitData(int pEmpSeq, FunctionKey pFunctionKeyObj, string pEmployeeID)
		{
			_employee = await Tools.GetEmployeeByEmpSeq(App.Context, pEmpSeq) ?? new Employee { iSeq = pEmpSeq, cID = pEmployeeID };
			await InitGroups(pFunctionKeyObj);
		}

		protected override IEnumerable<Employee> TransferEmployees => new[] { _employee };
	}
}
