namespace FenteRio.Data.Enumerations
{
	using System;

	/// <summary>
	/// A field of an expense line, as the expense field list of the access profile names it
	/// (Access.cExpenseFields, comma-separated).
	/// </summary>
	public enum ExpenseField
	{
		EXPNDATE = 1,
		EXPNVALUE = 2,
		EXPNDESC = 3,
		EXPNNOTE = 4,
		EXPNCATID = 5,
		EXPNTYPID = 6,
		CHRDSRCID = 7,
		EXPATTACHMENTP = 8,
		GRPN1 = 101,
		GRPN2 = 102,
		GRPN3 = 103,
		GRPN4 = 104,
		GRPN5 = 105,
		GRPN6 = 106,
		GRPN7 = 107,
		GRPN8 = 108,
		GRPN9 = 109,
		GRPN10 = 110,
		GRPN11 = 111,
		GRPN12 = 112,
		GRPN13 = 113,
		GRPN14 = 114,
		GRPN15 = 115,
		GRPN16 = 116,
		GRPN17 = 117,
		GRPN18 = 118,
		GRPN19 = 119,
		GRPN20 = 120,
	}

	/// <summary>
	/// Turns names kept as text into enum values.
	/// </summary>
	public static class EnumParser
	{
		/// <summary>
		/// The member of T named by pValue (case and surrounding blanks ignored).
		/// A name T has no member for throws ArgumentException.
		/// </summary>
		public static T ParseEnum<T>(string pValue) where T : struct
		{
			return (T)Enum.Parse(typeof(T), (pValue ?? "").Trim(), true);
		}
	}
}
