/*
 * Declares the constructor for a master-detail page whose layout is defined in XAML and compiled
 * ahead of time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.SfChart.XForms;
using System.Runtime.CompilerServices;
using CommonUI.Controls;
using FenteRio.Data;
using Plugin.Media.Abstractions;

namespace CommonUI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DirectDepositListView : MasterDetailPage
    {
        public DirectDepositListView()
        {
            // Builds the elements defined in the XAML; it must run before any code uses those
            // elements.
            InitializeComponent();
        }
    }
}
