/*
 * Shows a benefits summary page whose constructor loads the XAML layout. It also builds the view
 * for one entry: a bold key label stacked above a plain value label, bound to the item's Key and
 * Value.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CommonUI.ViewModels;
using Syncfusion.SfChart.XForms;
using CommonUI.Converters.BenefitsSummaryConverters;
using CommonUI.Converters.Shared;
using CommonUI.Resources;
using CommonUI.Controls;
using CommonUI.ContentViews;

namespace CommonUI.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BenefitsSummaryView : ContentPage
	{
		public BenefitsSummaryView()
		{
			InitializeComponent();
		}

        /// <summary>
        /// Builds a new layout on every call, which suits a DataTemplate factory; its bindings
        /// resolve against whichever item becomes the stack's binding context.
        /// </summary>
        private object LoadDataTemplate()
        {
            var keyLabel = new NOVALabel
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start,
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
            };
            // nameof yields the plain path "Key", so any bound item with a Key property fits, not
            // only KeyValuePair.
            keyLabel.SetBinding(Label.TextProperty, nameof(KeyValuePair<string,string>.Key));

            var valueLabel = new NOVALabel
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start,
                FontSize = 14,
            };
            valueLabel.SetBinding(Label.TextProperty, nameof(KeyValuePair<string,string>.Value));

            var stackLayout = new NOVAStackLayout
            {
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    keyLabel,
                    valueLabel
                }
            };
            return stackLayout;
        }
    }
}
