/*
 * A concrete option set of iOption items: selecting marks only the chosen option and clears the
 * rest.
 */
namespace CommonUI.ControlBases
{
    using CommonUI.Interface;

    public class iOptionGroup : iExclusiveOptionSet<iOption>
    {
        public iOptionGroup() { }

        public iOptionGroup(string listLabel) : base(listLabel) { }

        protected override void SelectItem(ISelectable value)
        {
            UpdateSelection(value);
            NotifyPropertyChanged(() => HasSelection);
        }

    }
}
