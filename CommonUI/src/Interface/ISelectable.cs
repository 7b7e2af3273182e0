namespace CommonUI.Interface
{
    /// <summary>Interface for setting a bindable label and selected status</summary>
    public interface ISelectable
    {
        /// <summary>Gets the text to bind to a label.</summary>
        string Label { get; set; }

        /// <summary>Gets a value indicating whether this instance is selected.</summary>
        bool IsSelected { get; set; }
    }
}
