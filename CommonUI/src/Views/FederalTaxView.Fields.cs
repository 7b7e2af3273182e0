using CommonUI.Controls;

namespace CommonUI.Views
{
	public partial class FederalTaxView
	{
		/// <summary>
		/// The page itself, as InitializeComponent sets it.
		/// </summary>
		private FederalTaxView FederalTaxPage;

		/// <summary>
		/// The Edit, Save and Cancel buttons that InitializeComponent builds.
		/// </summary>
		private NOVAButton EditButton, SaveButton, CancelButton;
	}
}
