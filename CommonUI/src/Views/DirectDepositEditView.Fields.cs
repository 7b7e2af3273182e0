using CommonUI.Controls;

namespace CommonUI.Views
{
	public partial class DirectDepositEditView
	{
		/// <summary>
		/// The remainder, flat amount and percent choices that InitializeComponent builds; on Appearing each takes
		/// its entry of DistributionTypeList and reports its selection.
		/// </summary>
		private NOVARadioButton2 RemainderRadioButton, AmountRadioButton, PercentRadioButton;
	}
}
