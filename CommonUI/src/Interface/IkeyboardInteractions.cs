namespace CommonUI.Interface
{
    /// <summary>
    /// Keyboard interactions interface.
    /// </summary>
    public interface IKeyboardInteractions
    {
        /// <summary>
        /// Hide the keyboard.
        /// </summary>
        void HideKeyboard();
    }
}
