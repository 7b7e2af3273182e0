using CommonUI.Controls;
using CommonUI.Views;
using Xamarin.Forms;

namespace CommonUI.ContentViews
{
	/// <summary>
	/// A row of the family members list. Once the list it sits in belongs to a DependentListView, the row takes
	/// the look that page's cell template builds (name header, relationship, birth date, student, links).
	/// </summary>
	public class DependentListTemplateCell : NOVAViewCell
	{
		protected override void OnParentSet()
		{
			base.OnParentSet();
			if (View != null)
				return;
			Element element = Parent;
			while (element != null && !(element is DependentListView))
				element = element.Parent;
			if (element is DependentListView page)
				View = page.CreateDependentCellView();
		}
	}
}
