using System.Runtime.CompilerServices;
using System.Xml.XPath;
using CommonUI.CustomControls;
[assembly:global::Xamarin.Forms.Xaml.XamlResourceIdAttribute("CommonUI.Views.TimeOffHRView.xaml", "Views/TimeOffHRView.xaml", typeof(global::CommonUI.Views.TimeOffHRView))]

namespace CommonUI.Views {
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Views\\TimeOffHRView.xaml")]
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class TimeOffHRView : global::Xamarin.Forms.ContentPage {
    }
}
