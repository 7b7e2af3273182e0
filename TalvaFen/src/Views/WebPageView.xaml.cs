/*
 * Shows one web page, using the given URL string as the WebView's source once the page is built.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalvaFen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebPageView : ContentPage
    {
        public WebPageView(string pURL)
        {
            InitializeComponent();

            this.WebViewControl.Source = (pURL);
        }
    }
}
