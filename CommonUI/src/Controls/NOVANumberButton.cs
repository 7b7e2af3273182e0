/*
 * Round outlined button that shows an integer and sizes itself from FontSizeCustom and the screen
 * size. The constructor copies App.ScreenSize and sets a dark grey border and text on a
 * transparent background. Setting FontSizeCustom then picks the font size, diameter and corner
 * radius.
 */
using Xamarin.Forms;

namespace CommonUI.Controls
{
    public class NOVANumberButton : Xamarin.Forms.Button
    {
        public int _number; private int _FontSizeCustom;

        public NOVANumberButton()
        {
            this.ScreenSize = App.ScreenSize;

            BorderWidth = 1;
            BorderColor = Color.FromHex("#474646");
            TextColor = Color.FromHex("#474646");
            BackgroundColor = Color.Transparent;
        }

        /// <summary>
        /// The radius is half the side, so the button is drawn as a circle. Example: FontSizeCustom
        /// 15 on a 3.5 screen gives 34 by 34 with radius 17. Any value other than 30 or 15 keeps
        /// the 70 by 70 default but still becomes the font size.
        /// </summary>
        private void ButtonSizeChange(int FontSizeCustom)
        {
            FontSize = FontSizeCustom;

            int ButtonRadius = 35;
            int ButtonHeight = 70;
            int ButtonWidth = 70;

            if (FontSizeCustom == 30)
            {
                ButtonRadius = 35;
                ButtonHeight = 70;
                ButtonWidth = 70;
                if (ScreenSize < 4)
                {
                    ButtonRadius = 30;
                    ButtonHeight = 60;
                    ButtonWidth = 60;
                }
            }
            else if (FontSizeCustom == 15)
            {
                ButtonRadius = 20;
                ButtonHeight = 40;
                ButtonWidth = 40;
                if (ScreenSize < 4)
                {
                    ButtonRadius = 17;
                    ButtonHeight = 34;
                    ButtonWidth = 34;
                }
            }

            BorderRadius = ButtonRadius;
            HeightRequest = ButtonHeight;
            WidthRequest = ButtonWidth;

        }

        protected override void OnBindingContextChanged()
        {
        }

        /// <summary>
        /// Setting Number also replaces Text with its decimal string.
        /// </summary>
        public int Number
        {
            get
            {
                return _number;
            }
            set
            {
                _number = value;
                Text = value.ToString();
            }
        }

        public int FontSizeCustom
        {
            get
            {
                return _FontSizeCustom;
            }
            set
            {
                _FontSizeCustom = value;
                ButtonSizeChange(_FontSizeCustom);
                OnPropertyChanged("FontSizeCustom");
            }
        }
        /// <summary>
        /// Read only when FontSizeCustom is set, so changing it afterwards does not resize the
        /// button.
        /// </summary>
        public double ScreenSize { get; set; }
    }
}
