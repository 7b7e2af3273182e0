namespace CommonUI.Views
{
	public partial class EmergencyContactListView
	{
		/// <summary>
		/// The page itself, under the name InitializeComponent registers.
		/// </summary>
		private EmergencyContactListView EmergencyContactListPage;

		/// <summary>
		/// The contact list's row template: each row is the page's contact cell.
		/// </summary>
		private sealed class ContactCellTemplate
		{
			internal EmergencyContactListView root;

			/// <summary>
			/// The template, list, grid and page that hold the rows, as InitializeComponent hands them over.
			/// </summary>
			internal object[] parentValues;

			internal object LoadDataTemplate() => root.LoadDataTemplate();
		}
	}
}
