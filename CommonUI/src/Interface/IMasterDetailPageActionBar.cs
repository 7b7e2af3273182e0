/*
 * Contract for platform code that shows or hides the action bar of a master-detail page.
 */
namespace CommonUI.Interface
{
    public interface IMasterDetailPageActionBar
    {
        void SetActionBarVisible(bool visible);
    }
}
