namespace FenteRio.Data.Enumerations
{
	/// <summary>
	/// Values the timesheet approval screens compare with the ints they get.
	/// </summary>
	public static class AppConstants
	{
		/// <summary>
		/// Template types of a timesheet function key (FunctionKey.nTemplateType).
		/// </summary>
		public enum TemplateType
		{
			/// <summary>The clock's timesheet view: timesheets opened with it can't be edited.</summary>
			TCTimesheetView = 6,
		}

		/// <summary>
		/// A timesheet's nApprovalStatus: open, submitted, then one step per approval level, and sent to payroll past them all.
		/// </summary>
		public enum TimesheetStatus
		{
			Open = 0,
			Submit = 1,
			Payroll = 99,
		}
	}
}
