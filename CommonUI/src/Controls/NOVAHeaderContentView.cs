/*
 * Container view that carries a gradient start and end colour as bindable properties and fills
 * both from the app's merged resource dictionary. Nothing here draws the gradient; other code must
 * read the two colours.
 */
using Xamarin.Forms;

namespace CommonUI.Controls
{
    public class NOVAHeaderContentView : ContentView
    {
        public Color GradientStartColor
        {
            get { return (Color)GetValue(GradientStartColorProperty); }
            set { SetValue(GradientStartColorProperty, value); }
        }

        public Color GradientEndColor
        {
            get { return (Color)GetValue(GradientEndColorProperty); }
            set { SetValue(GradientEndColorProperty, value); }
        }
        static public readonly BindableProperty GradientStartColorProperty =
           BindableProperty.Create("GradientStartColor", typeof(Color), typeof(NOVAHeaderContentView), default(Color), BindingMode.OneWay);

        static public readonly BindableProperty GradientEndColorProperty =
            BindableProperty.Create("GradientEndColor", typeof(Color), typeof(NOVAHeaderContentView), default(Color), BindingMode.OneWay);

        /// <summary>
        /// Runs before XAML or binding values are applied, so colours set on the element later
        /// override these resource values. Each cast throws if the entry is not a Color.
        /// </summary>
        public NOVAHeaderContentView()
        {
            GradientStartColor = (Color)App.MergedDictionary["GradientStartColor"];
            GradientEndColor = (Color)App.MergedDictionary["GradientEndColor"];
        }
    }
}
