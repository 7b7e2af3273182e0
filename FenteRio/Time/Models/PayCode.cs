namespace FenteRio.Data.Models.Base.PayCodeModel
{
	using System;

	/// <summary>
	/// A pay code (REG, OT, VAC, SICK...) as the web API stores it.
	/// </summary>
	public partial class PayCode
	{
		/// <summary>
		/// How the hours of a record with this code are found (nCalculate).
		/// </summary>
		public enum Calculate
		{
			Timed = 1,
			Hours = 2
		}

		/// <summary>
		/// What a record with this code holds (nCodeType).
		/// </summary>
		public enum CodeType
		{
			Time = 1,
			Count = 2,
			Amount = 3
		}

		public int iPayCodeSeq { get; set; }
		public int nPayCode { get; set; }
		public string cExpCode { get; set; }
		public string cDescription { get; set; }
		public int nCodeType { get; set; }
		public int nCalculate { get; set; }
		public bool lInOutReferenceTimes { get; set; }
		public bool CanEditOt { get; set; }

		/// <summary>
		/// The code and its description, as pickers show it.
		/// </summary>
		public string cPaycodeDisplayText
		{
			get { return nPayCode + " [" + cExpCode + "] " + cDescription; }
		}

		/// <summary>
		/// Takes the values of another pay code.
		/// </summary>
		public void CopyPayCode(PayCode other)
		{
			if (other == null)
			{
				return;
			}
			iPayCodeSeq = other.iPayCodeSeq;
			nPayCode = other.nPayCode;
			cExpCode = other.cExpCode;
			cDescription = other.cDescription;
			nCodeType = other.nCodeType;
			nCalculate = other.nCalculate;
			lInOutReferenceTimes = other.lInOutReferenceTimes;
			CanEditOt = other.CanEditOt;
		}
	}
}

namespace FenteRio.Data.Models.PayCodeModel
{
	/// <summary>
	/// A pay code that an employee may use on a timesheet or a time-off request.
	/// </summary>
	public partial class PayCode : FenteRio.Data.Models.Base.PayCodeModel.PayCode
	{
	}
}
