using Xamarin.Forms;

namespace CommonUI.Views
{
	public partial class DependentListView
	{
		/// <summary>
		/// The look of one family member row, as the page's cell template builds it.
		/// </summary>
		internal View CreateDependentCellView() => ((ViewCell)new DependentCellTemplate(this).LoadDataTemplate()).View;
	}
}
