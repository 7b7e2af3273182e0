namespace CommonUI.Views
{
	public partial class TimeOffHRView
	{
		private sealed partial class TimeOffBalanceTemplate
		{
			internal TimeOffHRView root;
			internal object[] parentValues;
		}

		/// <summary>
		/// Rows of the available-leave list: the balance card of TimeOffBalanceTemplate, which looks
		/// its references and resources up in the views InitializeComponent hands over.
		/// </summary>
		private sealed class AvailableLeaveTemplate
		{
			internal TimeOffHRView root;
			internal object[] parentValues;

			internal object LoadDataTemplate() => new TimeOffBalanceTemplate { root = root, parentValues = parentValues }.LoadDataTemplate();
		}

		/// <summary>
		/// Rows of the scheduled-leave list: the request card of TimeOffItemTemplate.
		/// </summary>
		private sealed class ScheduledLeaveTemplate
		{
			internal TimeOffHRView root;
			internal object[] parentValues;

			internal object LoadDataTemplate() => new TimeOffItemTemplate().LoadDataTemplate();
		}

		/// <summary>
		/// Rows of the pending-leave list: the request card with its Cancel link (TimeOffHRView.7) when that piece is
		/// built, else the request card of the scheduled list. The Cancel tap finds the page by the name "TimeOffHRPage"
		/// (the page builds itself in code, so the name is registered here).
		/// </summary>
		private sealed class PendingLeaveTemplate
		{
			internal TimeOffHRView root;
			internal object[] parentValues;

			internal object LoadDataTemplate()
			{
				if (Xamarin.Forms.Internals.NameScope.GetNameScope(root) == null)
				{
					var scope = new Xamarin.Forms.Internals.NameScope();
					Xamarin.Forms.Internals.NameScope.SetNameScope(root, scope);
					((Xamarin.Forms.Internals.INameScope)scope).RegisterName("TimeOffHRPage", root);
				}
				object template = null;
				root.LoadPendingLeaveTemplate(ref template);
				return template ?? new TimeOffItemTemplate().LoadDataTemplate();
			}
		}

		/// <summary>
		/// The pending-leave card of TimeOffHRView.7 (left out when that piece isn't built).
		/// </summary>
		partial void LoadPendingLeaveTemplate(ref object template);
	}
}
