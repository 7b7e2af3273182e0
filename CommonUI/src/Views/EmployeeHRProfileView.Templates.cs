namespace CommonUI.Views
{
	public partial class EmployeeHRProfileView
	{
		private sealed partial class SectionTemplate
		{
			/// <summary>
			/// The page, whose row template the section's caption/value rows use.
			/// </summary>
			internal EmployeeHRProfileView root;

			internal sealed partial class ItemTemplate
			{
				/// <summary>
				/// One caption/value row, as the page's row template builds it.
				/// </summary>
				internal object LoadDataTemplate() => ((Xamarin.Forms.DataTemplate)root.LoadDataTemplate()).CreateContent();
			}
		}
	}
}
