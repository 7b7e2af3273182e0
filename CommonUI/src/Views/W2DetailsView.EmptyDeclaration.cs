using CommonUI.Models;
using CommonUI.Services;
using CommonUI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

#pragma warning disable CS1591

namespace CommonUI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class W2DetailsView : ContentPage
    {
    }
}
#pragma warning restore CS1591
