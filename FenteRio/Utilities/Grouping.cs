namespace FenteRio.DataAccess.Helpers
{
	using System.Collections.Generic;
	using System.Collections.ObjectModel;

	/// <summary>
	/// A group of a grouped list view: its key (the header) and its items.
	/// </summary>
	public class Grouping<K, T> : ObservableCollection<T>
	{
		public K Key { get; private set; }

		public Grouping(K pKey, IEnumerable<T> pItems) : base(pItems ?? new T[0])
		{
			Key = pKey;
		}

		/// <summary>
		/// The items of the group (the group itself).
		/// </summary>
		public ObservableCollection<T> GroupItems
		{
			get { return this; }
		}
	}
}
