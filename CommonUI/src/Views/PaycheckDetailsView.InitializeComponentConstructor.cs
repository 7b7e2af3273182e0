/*
 * Gives the XAML-compiled paycheck details page a parameterless constructor that builds its
 * controls from the page's markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DataAccess.TaskObject;
using Common.Extentions;
using CommonUI.ViewModels;
using Newtonsoft.Json;
using Plugin.Media;
using Common.Entities.ApplicationSetting;
using DataAccess;
using Common.RealmModel;
using Xamarin.Essentials;
using Common.JDE.Entities.Requests;
using PortableResources;

namespace CommonUI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaycheckDetailsView : ContentPage
    {
        public PaycheckDetailsView()
        {
            // Named elements declared in the XAML stay null until this generated call runs, so any
            // code that uses them must come after it.
            InitializeComponent();
        }
    }
}
