using CommonUI.Controls;
using Xamarin.Forms;

namespace CommonUI.Views
{
	public partial class BenefitsSummaryView
	{
		private sealed partial class PlanTypeTemplate
		{
			/// <summary>
			/// The page, whose resources and view model the plan type rows read.
			/// </summary>
			internal BenefitsSummaryView root;

			/// <summary>
			/// The template, stack, layouts and page that hold the rows, as InitializeComponent hands them over.
			/// </summary>
			internal object[] parentValues;
		}

		/// <summary>
		/// One enrolled plan inside an expanded plan type: its name, pay period and coverage message.
		/// </summary>
		private sealed class EnrollmentPlanTemplate
		{
			internal BenefitsSummaryView root;

			internal object LoadDataTemplate()
			{
				var nameLabel = new NOVALabel { FontSize = 14, FontAttributes = FontAttributes.Bold };
				nameLabel.SetBinding(Label.TextProperty, "PlanName");

				var periodLabel = new NOVALabel { FontSize = 14 };
				periodLabel.SetBinding(Label.TextProperty, "Enrollment.PayPeriodDescription");

				var messageLabel = new NOVALabel { FontSize = 14, LineBreakMode = LineBreakMode.WordWrap };
				messageLabel.SetBinding(Label.TextProperty, "Message");
				messageLabel.SetBinding(VisualElement.IsVisibleProperty, "HasMessage");

				return new NOVAStackLayout { Padding = new Thickness(10, 5), Children = { nameLabel, periodLabel, messageLabel } };
			}
		}
	}
}
