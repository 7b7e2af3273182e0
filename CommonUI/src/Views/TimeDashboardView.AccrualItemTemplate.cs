/*
 * Builds one accrual item's view: a vertical stack with a bold 16-point title and a 14-point body,
 * bound to the item's Title and Body.
 */
using CommonUI.Controls;
using Xamarin.Forms;

namespace CommonUI.Views
{
	public partial class TimeDashboardView : ContentPage
	{
		private View LoadAccrualItemTemplate()
		{
			var itemLayout = new NOVAStackLayout
			{
				Orientation = StackOrientation.Vertical
			};
			// Bound to the page rather than the item, so every item shares the column width from
			// the page's view model.
			itemLayout.SetBinding(VisualElement.WidthRequestProperty, new Binding("BindingContext.AccrualColumnWidth", source: this));

			var titleLabel = new NOVALabel
			{
				FontSize = 16
			};
			titleLabel.SetBinding(Label.TextProperty, "Title");
			titleLabel.SetDynamicResource(Label.TextColorProperty, "DefaultText");
			titleLabel.FontAttributes = FontAttributes.Bold;
			itemLayout.Children.Add(titleLabel);

			var bodyLabel = new NOVALabel();
			bodyLabel.SetBinding(Label.TextProperty, "Body");
			bodyLabel.FontSize = 14;
			bodyLabel.SetDynamicResource(Label.TextColorProperty, "DefaultText");
			itemLayout.Children.Add(bodyLabel);

			return itemLayout;
		}
	}
}
