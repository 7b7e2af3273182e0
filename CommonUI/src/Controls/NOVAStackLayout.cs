/*
 * StackLayout subclass with no added members; its constructor is empty.
 */
using Xamarin.Forms;

namespace CommonUI.Controls
{
    public class NOVAStackLayout : StackLayout
    {
        public NOVAStackLayout()
        {
        }
    }
}
