/*
 * Builds the page from its XAML at runtime and stores two named elements from that markup in
 * fields.
 */
namespace CommonUI.Views
{
    public partial class BenefitsSummaryView : global::Xamarin.Forms.ContentPage
    {
        private void __InitComponentRuntime()
        {
            // This must run first, because the named elements exist only after the XAML tree has
            // been loaded.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(BenefitsSummaryView));
            BenefitsSummaryPage = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ContentPage>(this, "BenefitsSummaryPage");
            EnrollmentPlans = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::CommonUI.Controls.NOVAStackLayout>(this, "EnrollmentPlans");
        }
    }
}
