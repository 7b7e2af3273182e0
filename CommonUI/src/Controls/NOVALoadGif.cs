/*
 * WebView subclass with no behaviour of its own beyond WebView's.
 */
using Xamarin.Forms;

namespace CommonUI.Controls
{
    public class NOVALoadGif : WebView
    {
        public NOVALoadGif()
        {
        }
    }
}
