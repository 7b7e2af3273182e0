/*
 * A list cell with a separator flag that starts as true and a bindable background colour.
 */
using System;
using Xamarin.Forms;
namespace CommonUI.Controls
{
    public class NOVAViewCell : ViewCell
    {
        /// <summary>
        /// Set to true by the constructor.
        /// </summary>
        public bool HasSeparator { get; set; }
        public NOVAViewCell() : base()
        {
            this.BindingContextChanged += NOVAViewCell_BindingContextChanged;
            HasSeparator = true;
        }

        private void NOVAViewCell_BindingContextChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Gives the cell a bindable BackgroundColor whose default is the Color struct's default
        /// value.
        /// </summary>
        public static BindableProperty BackgroundColorProperty = BindableProperty.Create<NOVAViewCell, Color>(o => o.BackgroundColor, default(Color), propertyChanged: null);
        public Color BackgroundColor
        {
            get { return (Color)GetValue(BackgroundColorProperty); }
            set { SetValue(BackgroundColorProperty, value); }
        }
    }
}
