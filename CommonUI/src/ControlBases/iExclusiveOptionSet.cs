/*
 * Holds a list of selectable items whose selection is not stored but read back as the first item
 * with IsSelected set. Assigning SelectedItem or SelectedObject calls the subclass's SelectItem,
 * then raises notices for SelectedItem, SelectedObject and HasSelection and fires
 * SelectedItemChanged. UpdateSelection is the helper that keeps one item selected by marking only
 * the given item.
 */
using System.Linq;

namespace CommonUI.ControlBases
{
	using CommonUI.Interface;

	public abstract class iExclusiveOptionSet<T> : XObjectListNotifier<T>, ISelectableExclusiveSet where T : ISelectable
	{
		protected string _listLabel;

		#region ISelectableExclusiveSet Members
		protected abstract void SelectItem(ISelectable value);
		#endregion

		public iExclusiveOptionSet() { }

		public iExclusiveOptionSet(string label)
		{
			_listLabel = label;
		}

		public virtual string Label
		{
			get { return _listLabel; }
			set
			{
				if (value == _listLabel) return;

				_listLabel = value;
				NotifyPropertyChanged(() => Label);
			}
		}

		public T SelectedObject
		{
			get { return (T)(this.SelectedItem); }
			set { this.SelectedItem = (ISelectable)value; }
		}

		public virtual ISelectable SelectedItem
		{
			// Returns null when no item is selected, which is what HasSelection tests.
			get { return this.FirstOrDefault(i => i.IsSelected); }
			set
			{
				this.SelectItem(value);

				// These notices and the event fire on every assignment, even when the same item is
				// assigned again.
				NotifyPropertyChanged(() => this.SelectedItem);
				NotifyPropertyChanged(() => this.SelectedObject);
				NotifyPropertyChanged(() => this.HasSelection);

				if (this.SelectedItemChanged != null) this.SelectedItemChanged(this, value);
			}
		}

		public event SelectedItemChangedHandler SelectedItemChanged;

		protected virtual void UpdateSelection(ISelectable value)
		{
			foreach (ISelectable items in this)
			{
				// Compares references, so only that exact instance stays selected; passing null
				// clears every item.
				items.IsSelected = ((object)items == (object)value);
			}
		}

		public bool HasSelection { get { return this.SelectedItem != null; } }
	}
}
