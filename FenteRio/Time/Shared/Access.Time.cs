/*
 * Time keeping settings on two separate partial classes, one for supervisors and one for
 * employees. Both start with the same thirteen fields (colours, approval level, message and
 * approval requirements), but they share no base type, so a setting used by both must be changed
 * in both. Beyond that, supervisors get progressive approval and reject messages, and employees
 * get agreement mails and missing punch acknowledgement.
 */
namespace FenteRio.Data.Models.AccessModel
{
	/// <summary>
	/// Time keeping of a supervisor's access: the approval level, what an approval needs, the exception colours and timesheet messages.
	/// </summary>
	public partial class UserAccess
	{
		/// <summary>
		/// Colours are kept as strings, and no format is checked here.
		/// </summary>
		public string cAbsentExceptionColor { get; set; }
		public string cTardyExceptionColor { get; set; }
		public string cEarlyOutExceptionColor { get; set; }
		public string cOvertimeExceptionColor { get; set; }
		public string cMissingPunchExceptionColor { get; set; }
		public string cUnconfirmedPunchExceptionColor { get; set; }
		/// <summary>
		/// A plain int with no range check.
		/// </summary>
		public int nApprovalLevel { get; set; }
		public bool lTimesheetMessage { get; set; }
		public string cTimesheetMessage { get; set; }
		public bool lAllowApproveWithMissingPunch { get; set; }
		public bool lAllowApproveWithAbsent { get; set; }
		public bool lRequireReasonOnTimesheet { get; set; }
		public bool lRequireNotesOnTimesheet { get; set; }
		public bool lProgressiveApproval { get; set; }
		public bool lTimesheetRejectMsg { get; set; }
		public string cTimesheetRejectMsg { get; set; }
		public bool lHideApproveButton { get; set; }
	}

	/// <summary>
	/// Time keeping of an employee's access: the submit level, the agreement messages and mails, the exception colours, the time-off approval level.
	/// </summary>
	public partial class EmployeeAccess
	{
		public string cAbsentExceptionColor { get; set; }
		public string cTardyExceptionColor { get; set; }
		public string cEarlyOutExceptionColor { get; set; }
		public string cOvertimeExceptionColor { get; set; }
		public string cMissingPunchExceptionColor { get; set; }
		public string cUnconfirmedPunchExceptionColor { get; set; }
		public int nApprovalLevel { get; set; }
		public bool lTimesheetMessage { get; set; }
		public string cTimesheetMessage { get; set; }
		public bool lAllowApproveWithMissingPunch { get; set; }
		public bool lAllowApproveWithAbsent { get; set; }
		public bool lRequireReasonOnTimesheet { get; set; }
		public bool lRequireNotesOnTimesheet { get; set; }
		public bool lSendTimesheetAgreeEmail { get; set; }
		public bool lSendTimesheetDisagreeEmail { get; set; }
		public bool lTimesheetDisagreeMessage { get; set; }
		/// <summary>
		/// Separate from nApprovalLevel above; one does not set the other.
		/// </summary>
		public int nPayCodeRequestApprovalLevel { get; set; }
		public bool lOverrideAccessTime { get; set; }
		public bool lHideApproveButton { get; set; }
		public bool lEnableMissingPunchAcknowledgement { get; set; }
		public string cMissingPunchAcknowledgeMessage { get; set; }
	}
}
