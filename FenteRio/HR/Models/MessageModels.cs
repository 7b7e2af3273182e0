namespace FenteRio.Data.Models.MessageModel
{
	using System;

	/// <summary>
	/// A message to an employee or a user (nUserType, iRecipientSeq). A time-off message (nMessageType 1)
	/// names its requests in iScheduleSeq and their states in nScheduleStatus, both comma separated.
	/// </summary>
	public partial class Message
	{
		public int iSeq { get; set; }
		public int iRecipientSeq { get; set; }
		public int nUserType { get; set; }
		public string cSenderName { get; set; }
		public string cTitle { get; set; }
		public string cMessage { get; set; }
		public DateTime? dCreatedDate { get; set; }
		public int nMessageType { get; set; }
		public string iScheduleSeq { get; set; }
		public string nScheduleStatus { get; set; }
		public bool lRead { get; set; }
	}
}

namespace FenteRio.Data.Models.FMLAModel
{
	using System;

	/// <summary>
	/// A family and medical leave case of an employee: request iReqID, case iCaseID.
	/// </summary>
	public partial class FMLACasesSummary
	{
		public int iReqID { get; set; }
		public int? iCaseID { get; set; }
		public int iEmployeeSeq { get; set; }
		public string cEmployeeID { get; set; }
		public string cFullName { get; set; }
		public string cLeaveType { get; set; }
		public string cStatus { get; set; }
		public DateTime? dStartDate { get; set; }
		public DateTime? dEndDate { get; set; }
		public decimal nHoursApproved { get; set; }
		public decimal nHoursUsed { get; set; }
		public string rowColor { get; set; }
	}

	/// <summary>
	/// A day of leave taken under a case.
	/// </summary>
	public partial class FMLACasesDetail
	{
		public int iReqID { get; set; }
		public int iCaseID { get; set; }
		public DateTime? dDate { get; set; }
		public string cPayCode { get; set; }
		public decimal nHours { get; set; }
		public string cStatus { get; set; }
		public string CheckBox1 { get; set; }
		public string rowColor { get; set; }
	}
}
