namespace FenteRio.Data.Enumerations
{
	/// <summary>
	/// Which pay period a call is about. The pay period lists give each period as PayPeriodEnum and
	/// the pickers keep it as an int ID: a negative ID is the previous period, the others the current
	/// one, so Previous is -1 and Current 0; the other spellings share those values. ThisWeek and the
	/// pay cycles are periods of their own.
	/// </summary>
	public enum PayPeriod
	{
		Previous = -1,
		Prev = Previous,
		NCLPreviousPayPeriod = Previous,

		Current = 0,
		Curr = Current,
		CurrentPayPeriod = Current,
		This = Current,

		/// <summary>The week that holds today.</summary>
		ThisWeek = 1,

		Weekly = 2,
		Bi_Monthly = 3,
		One = 4,
	}
}
