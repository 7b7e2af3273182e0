namespace CommonUI.Views
{
	public partial class ExpenseDetailsListView
	{
		/// <summary>
		/// The AddSheetorRecord modes of ExpenseDetailsListViewModel: 1 adds a sheet, 2 adds a line to a sheet,
		/// 3 shows an existing line (its period, purpose and description filled, Edit reusing the same view model).
		/// </summary>
		static class ViewEditEnum
		{
			public const int ViewOnly = 3;
		}
	}
}
