/*
 * A tabbed page type that only chains to the base TabbedPage constructor.
 */
using Xamarin.Forms;

namespace CommonUI.Controls
{
    public class NOVATabbedPage : TabbedPage
    {
        public NOVATabbedPage()
            : base()
        {

        }
    }
}
