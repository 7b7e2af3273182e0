/*
 * Holds twenty string slots, one for each group number from 1 to 20, with each value read through
 * the property carrying that number.
 */
namespace FenteRio.Data.Models.GroupModel
{
	/// <summary>
	/// The values of groups 1..20 that a primary group value's linkages give (empty where none).
	/// </summary>
	public partial class GroupLinkageDetails
	{
		/// <summary>
		/// Each slot is a string, not a number, and reads null until something assigns it.
		/// </summary>
		public string iSecondaryGroupValue1 { get; set; }
		public string iSecondaryGroupValue2 { get; set; }
		public string iSecondaryGroupValue3 { get; set; }
		public string iSecondaryGroupValue4 { get; set; }
		public string iSecondaryGroupValue5 { get; set; }
		public string iSecondaryGroupValue6 { get; set; }
		public string iSecondaryGroupValue7 { get; set; }
		public string iSecondaryGroupValue8 { get; set; }
		public string iSecondaryGroupValue9 { get; set; }
		public string iSecondaryGroupValue10 { get; set; }
		public string iSecondaryGroupValue11 { get; set; }
		public string iSecondaryGroupValue12 { get; set; }
		public string iSecondaryGroupValue13 { get; set; }
		public string iSecondaryGroupValue14 { get; set; }
		public string iSecondaryGroupValue15 { get; set; }
		public string iSecondaryGroupValue16 { get; set; }
		public string iSecondaryGroupValue17 { get; set; }
		public string iSecondaryGroupValue18 { get; set; }
		public string iSecondaryGroupValue19 { get; set; }
		/// <summary>
		/// Group 20 is the last slot; there is no slot for group 0 or for any number above 20.
		/// </summary>
		public string iSecondaryGroupValue20 { get; set; }
	}
}
