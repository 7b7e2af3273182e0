using System.Threading.Tasks;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.TimesheetModel;

namespace CommonUI.ViewModels
{
    /// <summary>
    /// The reload LoadFormData (TimesheetDetailsViewModel.InitViewData.cs) makes when it is forced.
    /// </summary>
    public partial class TimesheetDetailsViewModel : BaseViewModel
    {
        /// <summary>
        /// The time record with this sequence as the server now holds it; null when it can't be read.
        /// </summary>
        private async Task<TimesheetDetail> LoadTimesheetObject(int pTimeSeq)
        {
            var result = await App.Context.GetTimesheetDetailById<TimesheetDetail>(pTimeSeq);
            return result._errorCode == ErrorCodes.OK ? result.Data : null;
        }
    }
}
