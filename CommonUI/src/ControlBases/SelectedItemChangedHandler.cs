/*
 * Delegate for events that report a newly selected ISelectable together with its sender.
 */
namespace CommonUI.ControlBases
{
    using CommonUI.Interface;

    public delegate void SelectedItemChangedHandler(object seneder, ISelectable selectedItem);
}
