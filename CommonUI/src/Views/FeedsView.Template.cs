namespace CommonUI.Views
{
	public partial class FeedsView
	{
		/// <summary>
		/// One post of the feed list: the card that LoadDataTemplate builds.
		/// </summary>
		private object CreateFeedItemView() => LoadDataTemplate();
	}
}
