/*
 * Code-behind constructor for a master-detail page whose only setup is loading its XAML layout,
 * compiled at build time.
 */
using CommonUI.ViewModels;
using FenteRio.DataAccess;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DirectDepositListView : MasterDetailPage
    {
        public DirectDepositListView()
        {
            // Creates the elements declared in XAML; fields for named elements stay null until
            // this runs.
            InitializeComponent();
        }
            
    }
}
