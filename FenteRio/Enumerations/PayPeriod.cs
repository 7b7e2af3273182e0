namespace FenteRio.Data.Enumerations
{
	/// <summary>
	/// Which pay period a call is about. The pay period lists give each period as PayPeriodEnum and
	/// the pickers keep it as an int ID, in that order, so an ID is also the period's place in the
	/// picker (App.nPeriodSession, Settings.nPayPeriodEnum; -1 there means none chosen): Previous is 0
	/// and Current 1 (daily approval turns a positive pay-cycle ID into 1); the other spellings share
	/// those values. ThisWeek and the pay cycles are periods of their own.
	/// </summary>
	public enum PayPeriod
	{
		Previous = 0,
		Prev = Previous,
		NCLPreviousPayPeriod = Previous,

		Current = 1,
		Curr = Current,
		CurrentPayPeriod = Current,
		This = Current,

		/// <summary>The week that holds today.</summary>
		ThisWeek = 2,

		Weekly = 3,
		Bi_Monthly = 4,
		One = 5,
	}
}
