namespace CommonUI.Interface
{
    /// <summary>Interface to encapsulate common selectable criteria</summary>
    public interface ISelectableExclusiveSet
    {
        /// <summary>Gets the text to bind to a label.</summary>
        string Label { get; set; }

        /// <summary>Gets the selected items.</summary>
        ISelectable SelectedItem { get; set; }
    }
}
