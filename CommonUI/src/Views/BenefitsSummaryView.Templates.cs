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
		/// One enrolled plan inside an expanded plan type: its name, pay period, coverage, start date,
		/// the costs the company shows (the view model's Show* flags) and the coverage message.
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

				var coverageLabel = new NOVALabel { FontSize = 14 };
				coverageLabel.SetBinding(Label.TextProperty, new Binding("Enrollment.CoverageLevel", stringFormat: PortableResources.Resources.AppResources.Coverage + ": {0}"));

				var effectiveLabel = new NOVALabel { FontSize = 14 };
				effectiveLabel.SetBinding(Label.TextProperty, new Binding("Enrollment.EffectiveDate", stringFormat: PortableResources.Resources.AppResources.EffectiveSince + " {0:MM/dd/yyyy}"));

				var employeeCostLabel = new NOVALabel { FontSize = 14 };
				employeeCostLabel.SetBinding(Label.TextProperty, new Binding("Enrollment.EmployeeCost", stringFormat: PortableResources.Resources.AppResources.YouPayPerPaycheck + " {0:C}"));
				employeeCostLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.ShowEmployeeContributions", source: root));

				var companyCostLabel = new NOVALabel { FontSize = 14 };
				companyCostLabel.SetBinding(Label.TextProperty, new Binding("Enrollment.CompanyCost", stringFormat: PortableResources.Resources.AppResources.CompanyPaysPerPaycheck + " {0:C}"));
				companyCostLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.ShowCompanyContributions", source: root));

				var messageLabel = new NOVALabel { FontSize = 14, LineBreakMode = LineBreakMode.WordWrap };
				messageLabel.SetBinding(Label.TextProperty, "Message");
				messageLabel.SetBinding(VisualElement.IsVisibleProperty, "HasMessage");

				return new NOVAStackLayout { Padding = new Thickness(10, 5), Children = { nameLabel, periodLabel, coverageLabel, effectiveLabel, employeeCostLabel, companyCostLabel, messageLabel } };
			}
		}
	}
}
