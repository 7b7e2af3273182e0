/*
 * Parameterless constructor of a XAML-compiled Xamarin.Forms page; it only builds the page from
 * its markup.
 */
using CommonUI.ContentViews;
using CommonUI.Controls;
using CommonUI.Interfaces;
using CommonUI.Resources;
using CommonUI.ViewModels;
using CommonUI.Views.Base;
using FenteRio.Data;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DependentListView : ContentPage
    {
        public DependentListView()
        {
            // Named XAML elements stay unset until this call, so code using them must follow it.
            this.InitializeComponent();
        }
    }
}
