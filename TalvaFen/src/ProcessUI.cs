/*
 * Offers a static employee check, ProcessUI.ValidateEmployee, whose result for any input ID is
 * false.
 */
namespace TalvaFen
{
    using System;
    using System.Threading.Tasks;
    using Xamarin.Forms;
    using FenteRio.Data.Models.EmployeeModel;
    using TalvaFen.Interface;

    public class ProcessUI
	{
		public ProcessUI()
		{
		}

		public static async Task<Boolean> ValidateEmployee(string InputEmployeeID)
		{
            return false;
		}
    }
}
