using FenteRio.Data.Enumerations;

namespace CommonUI.Utilities
{
    /// <summary>
    /// Names the sub-navigation menus use for function keys and for the clock app's own pages.
    /// </summary>
    public static class Enumeration
    {
        /// <summary>
        /// A function key's nCode as the menus name it. The entries that open a clock app page
        /// (GetFenteRioPage) share their codes with BaseViewModel.NavigateToWFMPage's; HOME and
        /// PUNCHWITHBEACONS are the keys the app adds itself.
        /// </summary>
        public enum Menu
        {
            PUNCH = (int)FunctionKeyCode.MobilePunch,
            TIMESUMMARY = (int)FunctionKeyCode.WorkOrderTracking,
            TIMEOFFBALANCE = (int)FunctionKeyCode.MyInfo,
            TIMEOFFREQUEST = (int)FunctionKeyCode.CompanyInfo,
            TEAMTIMEOFFREQUEST = (int)FunctionKeyCode.WorkSummary,
            TEAMTIMESHEET = (int)FunctionKeyCode.MyLobby,
            TEAMTIMESUMMARY = (int)FunctionKeyCode.TeamPoint,
            REPORTTIME = (int)FunctionKeyCode.RequestTimeOff,
            TIMESHEET = (int)FunctionKeyCode.TimeSheet,
            ACCRUALS = (int)FunctionKeyCode.ViewAccrual,
            VIEWSCHEDULE = (int)FunctionKeyCode.ViewSchedules,
            VIEWTIMEOFFREQ = (int)FunctionKeyCode.ViewTimeOffRequest,
            MANAGETIMESHEET = (int)FunctionKeyCode.ManageTimesheets,
            MANAGEDAILYTIMESHEET = (int)FunctionKeyCode.TimesheetDailyPunchApproval,
            MANAGETIMEOFFREQUEST = (int)FunctionKeyCode.ManageTimeOffRequest,
            EXPENSE = (int)FunctionKeyCode.Expense,
            TMPMANAGEFMLA = (int)FunctionKeyCode.Fmla,
            VIEWPOINT = (int)FunctionKeyCode.ViewPoint,
            HOME = (int)FunctionKeyCode.Dashboard,
            PUNCHWITHBEACONS = (int)FunctionKeyCode.BeaconPunch,
        }

        /// <summary>
        /// Clock app pages opened by name through ILoginManager.GetFenteRioPage.
        /// </summary>
        public enum TemplateName
        {
            DashboardView,
            PunchwithBeaconsView,
        }
    }

    /// <summary>
    /// Connection helpers of the menus.
    /// </summary>
    public static class Tools
    {
        /// <summary>
        /// True while the session holds a server token (see CommonUI.Tools.IsOnline).
        /// </summary>
        public static bool IsOnline()
        {
            return CommonUI.Tools.IsOnline();
        }
    }
}
