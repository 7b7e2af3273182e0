namespace CommonUI.Interface
{
    using System.Collections.Generic;

    /// <summary>Interface to encapsulate common selectable criteria</summary>
    public interface ISelectableSet
    {
        /// <summary>Gets the text to bind to a label.</summary>
        string Label { get; set; }

        /// <summary>Gets the selected items.</summary>
        List<ISelectable> SelectedItems { get; set; }
    }
}
