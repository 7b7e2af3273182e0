using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using PortableResources.Resources;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.EmployeeModel;
using FenteRio.Data.Models.FunctionKeyModel;
using FenteRio.Data.Operation;

namespace TalvaFen.ViewModels
{
	/// <summary>
	/// Group transfer of several employees at once: their IDs (typed or scanned) first, then the
	/// groups, quantities and reason; one transfer punch per employee.
	/// </summary>
	public class MultiEmpGroupTransferViewModel : GroupTransferBaseViewModel<MultiEmpGroupTransferViewModel>
	{
		string _txtText = "";

		public MultiEmpGroupTransferViewModel(INavigation navigation, FunctionKey pFunctionKeyObj) : base(navigation, pFunctionKeyObj)
		{
		}

		public async Task InitData(FunctionKey pFunctionKeyObj)
		{
			await InitGroups(pFunctionKeyObj);
			EnterIDPrompt = Tool.GetEnterEmployeeIDPrompt(App.Context, (EmployeeKeyType)(_functionKeyObj?.nEmployeeKeyType ?? 0));
		}

		/// <summary>
		/// The page is showing: the scanner is read for it.
		/// </summary>
		public void UpdateScanSetting()
		{
			App.IsMEGTProcessing = true;
			App.Context.Active_MultiEmpGrpx = true;
		}

		/// <summary>
		/// Adds the employee whose ID or badge is in TxtText: refused when empty, unknown, already
		/// in the list or locked out.
		/// </summary>
		public async Task SubmitInputWithID()
		{
			string id = (TxtText ?? "").Trim();
			TxtText = "";
			ActiveGroup = 0;
			if (id == "")
			{
				Send("ErrorInValidEmptyEmpID");
				return;
			}
			Employee employee = (await App.Context.GetEmployee(id, CheckNetworkConnection())).Data;
			if (employee == null)
			{
				Send("ErrorEmpID");
			}
			else if (vEmployeeMulti.Any(e => e.iSeq == employee.iSeq))
			{
				Send("ErrorDupEmpID");
			}
			else
			{
				string lockout = await App.Context.CheckLockout(employee, PunchRules.Transfer, System.DateTime.Now);
				if (lockout != null)
				{
					Send("Lockout", lockout);
				}
				else
				{
					vEmployeeMulti.Add(employee);
				}
			}
			// The view puts the focus back on the ID next, and the group row it leaves reports its
			// text: scans stay with the employees all the same.
			Device.BeginInvokeOnMainThread(() => ActiveGroup = 0);
		}

		/// <summary>
		/// Until a group row is worked on, a scan is an employee's badge.
		/// </summary>
		protected override void OnScanned(string pData)
		{
			if (ActiveGroup == 0)
			{
				Send("SCANNINGCAPTURE");
			}
			else
			{
				base.OnScanned(pData);
			}
		}

		protected override string MissingInput()
		{
			return vEmployeeMulti.Count == 0 ? AppResources.PleaseEnterValidEmpId : base.MissingInput();
		}

		protected override string Summary()
		{
			return string.Join("\n", vEmployeeMulti.Select(e => e.cEmployeeDisplayText)) + "\n" + base.Summary();
		}

		protected override IEnumerable<Employee> TransferEmployees => vEmployeeMulti;

		public ObservableCollection<Employee> vEmployeeMulti { get; } = new ObservableCollection<Employee>();

		public string EnterIDPrompt { get; set; }

		/// <summary>
		/// The employee ID or badge being entered.
		/// </summary>
		public string TxtText
		{
			get { return _txtText; }
			set
			{
				_txtText = value;
				OnPropertyChanged("TxtText");
			}
		}
	}
}
