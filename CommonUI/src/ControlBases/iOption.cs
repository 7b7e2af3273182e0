/*
 * A selectable option with an Id and a Label. Each setter returns early when the value is
 * unchanged, so PropertyChanged fires only on real changes.
 */
namespace CommonUI.ControlBases
{
	using CommonUI.Interface;

	public class iOption : XObjectNotifier, ISelectable
	{
		protected string _label;
		protected int _id;
		protected bool _isSeleted;

		public virtual bool IsSelected
		{
			get { return _isSeleted; }
			set
			{
				if (value == _isSeleted) return;
				_isSeleted = value;
				NotifyPropertyChanged(() => IsSelected);
			}
		}

		public int Id
		{
			get { return _id; }
			set
			{
				if (value == _id) return;
				_id = value;
				NotifyPropertyChanged(() => Id);
			}
		}

		public virtual string Label
		{
			get { return _label; }
			set
			{
				if (value == _label) return;
				_label = value;
				NotifyPropertyChanged(() => Label);
			}
		}
	}
}
