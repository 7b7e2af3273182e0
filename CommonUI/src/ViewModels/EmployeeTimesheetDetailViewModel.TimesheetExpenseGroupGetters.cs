/*
 * Loads the data behind a single timesheet record: the record itself, the expense sheets for the
 * expense period that contains its work date, and a group value for one group number. Each method
 * calls App.Context and checks the returned error code. On a bad code or an exception it returns
 * null, an empty collection or a blank GroupValue rather than throwing. GetTimesheetDetail reads
 * _timesheetDetailObj, GetExpenses replaces objExpensePeroid as a side effect, and GetGroupValues
 * reads EmpHomeGrp.
 */
using FenteRio.Data;
using Enumerations = FenteRio.Data.Enumerations;
using FenteRio.Data.Models;
using FenteRio.Data.Models.Base;
using FenteRio.Data.Models.ExpenseModel;
using FenteRio.Data.Models.GroupModel;
using FenteRio.Data.Models.TimesheetModel;
using FenteRio.Data.Models.WebApiModel;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace CommonUI.ViewModels
{
    public partial class EmployeeTimesheetDetailViewModel : BaseViewModel
    {
        /// <summary>
        /// Looks the record up by _timesheetDetailObj.iTimeSeq, so that object must be set first. A
        /// non-OK error code returns null without showing anything, while an exception shows the
        /// generic error and returns null.
        /// </summary>
        public async Task<TimesheetDetail> GetTimesheetDetail()
        {
            try
            {
                DataResponse<TimesheetDetail> Response = await App.Context.GetTimesheetDetailById<TimesheetDetail>(_timesheetDetailObj.iTimeSeq);

                if (Response._errorCode == Enumerations.ErrorCodes.OK)
                {
                    return Response.Data;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(e);
                return null;
            }
        }
        public async Task<ObservableCollection<ExpenseSheet>> GetExpenses(TimesheetDetail timesheetDetail)
        {
            // Starts empty, so every early exit and every caught exception gives the caller an
            // empty collection instead of null.
            ObservableCollection<ExpenseSheet> _allExpenseSheet = new ObservableCollection<ExpenseSheet>();

            try
            {
                if (timesheetDetail != null)
                {
                    if (timesheetDetail.iTimeSeq > 0)
                    {
                        // The work date is sent as month/day/year with the invariant culture, so
                        // the request text does not change with the device locale.
                        var Response = await App.Context.GetExpPeriod<FenteRio.Data.Models.Base.ExpenseModel.ExpensePeriod>(timesheetDetail.dWorkDate.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture));
                        if (Response._errorCode == Enumerations.ErrorCodes.OK)
                        {
                            // The stored period is replaced whenever the call succeeds, even when
                            // Data is null, in which case both of its dates end up null.
                            objExpensePeroid = new ExpensePeriod();
                            objExpensePeroid.dStartDate = Response.Data?.dStartDate;
                            objExpensePeroid.dEndDate = Response.Data?.dEndDate;
                            if (Response.Data != null 
                                && Response.Data.dStartDate != null && Response.Data.dEndDate != null)
                            {
                                // The period bounds use the "d" short-date pattern, which follows
                                // the current culture, unlike the invariant format used for the
                                // period lookup above.
                                var Response1 = await App.Context.GetExpenseSheet<ExpenseSheet>(Convert.ToDateTime(Response.Data.dStartDate).ToString("d"), Convert.ToDateTime(Response.Data.dEndDate).ToString("d"));

                                if (Response1._errorCode == Enumerations.ErrorCodes.OK && Response1.DataList != null)
                                    _allExpenseSheet = Response1.DataList;
                            }
                        }
                    }
                }
            }
            catch (Exception error)
            {
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(error);
            }

            return _allExpenseSheet;

        }
        public async Task<GroupValue> GetGroupValues(int grpNum, ObservableCollection<GroupValue> GroupList)
        {
            GroupValue _groupValue = new GroupValue();

            try
            {
                // With no candidates passed in, the employee's home group for grpNum is resolved
                // through GetEmployeeGroup. If EmpHomeGrp is null or has no match, the blank
                // GroupValue is returned.
                if (GroupList.Count < 1)
                {
                    if (EmpHomeGrp != null)
                    {
                        EmployeeGroup _empGrp = EmpHomeGrp
                            .Where(g => g.iGroupNum == grpNum)
                            .FirstOrDefault();

                        if (_empGrp != null)
                            _groupValue = await GetEmployeeGroup(grpNum, _empGrp);
                    }

                }
                else
                {
                    // With candidates passed in, the first one is used only when it is flagged as
                    // linkage-filtered. Otherwise the blank GroupValue is returned.
                    if (GroupList[0].isGroupLinkageFiltered)
                        _groupValue = GroupList.ElementAt(0);
                }
            }
            catch (Exception error)
            {
                // Unlike the other getters here, a failure is only posted and is not shown to the
                // user.
                PostError(error);
            }
            return _groupValue;
        }
    }
}
