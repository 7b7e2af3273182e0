namespace FenteRio.Data.Models.Base.FunctionKeyModel
{
	using SQLite;

	/// <summary>
	/// A function key: one button of the clock menu or of the self-service menu, as the server
	/// sets it up. Kept in the local database for the clock.
	/// </summary>
	[Table("FunctionKey")]
	public partial class FunctionKey
	{
		/// <summary>
		/// Local row number: the same key comes once per language.
		/// </summary>
		[PrimaryKey, AutoIncrement]
		public int iRowID { get; set; }
		public int iFunctionKeySeq { get; set; }
		public int iFunctionKeyTemplateID { get; set; }
		public int iAccessSeq { get; set; }
		public int nCode { get; set; }
		public int nEmployeeKeyType { get; set; }
		public int nPayCode { get; set; }
		public int nTemplateType { get; set; }
		public string cDescription { get; set; }
		/// <summary>
		/// Group rows the key asks for (group transfer), comma separated.
		/// </summary>
		public string cGroupNumbers { get; set; }
		public string cOrder { get; set; }
		public string FunckeyLanguage { get; set; }
		public bool IsBaseOnPayCodeSchedule { get; set; }
		public bool IsEnableNote { get; set; }
		public bool IsSubmitRule { get; set; }
		public bool lReasonCode { get; set; }
		/// <summary>
		/// Whose menu the key belongs to: "C" clock, "E" employee, "U" user.
		/// </summary>
		public string cProfile { get; set; }
	}
}

namespace FenteRio.Data.Models.FunctionKeyModel
{
	/// <summary>
	/// The function key a page is opened with.
	/// </summary>
	public partial class FunctionKey : FenteRio.Data.Models.Base.FunctionKeyModel.FunctionKey
	{
	}
}
