using System.Linq;
using System.Threading.Tasks;
using FenteRio.Data.Models.GroupModel;
using PortableResources.Resources;

namespace CommonUI.ViewModels
{
    /// <summary>
    /// The two helpers GetGroup (EmployeeTimesheetDetailViewModel.GroupSelectionAndGetGroup.cs) calls when a cascading group has no linked value.
    /// </summary>
    public partial class EmployeeTimesheetDetailViewModel : BaseViewModel
    {
        /// <summary>
        /// Shows the message of a group that the linkage left without values: message 5126 is group 1,
        /// 5128 group 2 ... 5164 group 20.
        /// </summary>
        private Task LoadErrorMessages(int pMessageNumber)
        {
            int groupNumber = (pMessageNumber - 5126) / 2 + 1;
            string caption = _groupList?.FirstOrDefault(g => g.iGroupNumber == groupNumber)?.cGroupCaption;
            DisplayError(string.IsNullOrEmpty(caption) ? AppResources.GroupError : AppResources.PleaseEnterGroup + ": " + caption);
            return Task.CompletedTask;
        }

        /// <summary>
        /// A value for a group the server's linkage list leaves out: the employee's home value of that group,
        /// else an empty value of the group.
        /// </summary>
        private GroupValue CreateOfflineGroupValue(int pGroupNumber)
        {
            EmployeeGroup home = EmpHomeGrp?.FirstOrDefault(g => g.iGroupNumber == pGroupNumber);
            return new GroupValue
            {
                iGroupNumber = pGroupNumber,
                iGroupValueSeq = home?.iGroupValueSeq ?? 0,
                cGroupValue = home?.cGroupValue ?? "",
                cGroupNumberDescription = _groupList?.FirstOrDefault(g => g.iGroupNumber == pGroupNumber)?.cGroupCaption
            };
        }
    }
}
