/*
 * Delegate for callbacks that receive a selected ISelectable item, with no sender.
 */
namespace CommonUI.Controls
{
    using CommonUI.Interface;

    public delegate void SelectedItemHandler(ISelectable selectedItem);
}
