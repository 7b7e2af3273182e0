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
		/// Rows of the pending-leave list: the same request card as the scheduled list.
		/// </summary>
		private sealed class PendingLeaveTemplate
		{
			internal TimeOffHRView root;
			internal object[] parentValues;

			internal object LoadDataTemplate() => new TimeOffItemTemplate().LoadDataTemplate();
		}
	}
}
