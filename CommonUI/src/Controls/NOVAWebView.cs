/*
 * A web view type that only chains to the base WebView constructor.
 */
using Xamarin.Forms;

namespace CommonUI.Controls
{
    public class NOVAWebView : WebView
    {
        public NOVAWebView() : base() { }
    }
}
