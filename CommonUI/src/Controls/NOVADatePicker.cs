/*
 * A DatePicker that can hold no date. NullableDate drives the shown Date, and while it is null the
 * Format is swapped for the resource text AppResources.Pick followed by " ...". The constructor
 * starts with a white background and a height of 35, then picks a taller height and a font size
 * bonus from the device idiom and App.ScreenSize. The focus events switch the background to
 * FocusBackgroundColor and back to white.
 */
using System;
using Xamarin.Forms;
using PortableResources;
using System.Linq.Expressions;

namespace CommonUI.Controls
{
    public class NOVADatePicker : DatePicker
    {
        /// <summary>
        /// Defaults to white, so focusing changes nothing until another colour is set.
        /// </summary>
        public static BindableProperty FocusBackgroundColorProperty = BindableProperty.Create<NOVAEntry, Color>(o => o.FocusBackgroundColor, Color.White);
        public Color FocusBackgroundColor
        {
            get { return (Color)GetValue(FocusBackgroundColorProperty); }
            set { SetValue(FocusBackgroundColorProperty, value); }
        }
        public static BindableProperty NullableDateProperty = BindableProperty.Create<NOVADatePicker, DateTime?>(o => o.NullableDate, null, propertyChanged: OnNullableDateChanged);
        /// <summary>
        /// Bindings write through SetValue, which skips the NullableDate setter; assigning the
        /// property again here makes the setter's UpdateDate run for bound values too.
        /// </summary>
        private static void OnNullableDateChanged(BindableObject bindable, DateTime? oldvalue, DateTime? newvalue)
        {
            (bindable as NOVADatePicker).NullableDate = newvalue;
        }
        public DateTime? NullableDate
        {
            get { return (DateTime?)GetValue(NullableDateProperty); }
            set
            {
                SetValue(NullableDateProperty, value);
                UpdateDate();
            }
        }

        /// <summary>
        /// A non-null value is copied into Date and the saved format is restored; null leaves Date
        /// untouched and shows the prompt in place of the date.
        /// </summary>
        private void UpdateDate()
        {
            if (NullableDate.HasValue)
            {
                //restore the original format
                if (_format != null)
                    this.Format = _format;
                this.Date = NullableDate.Value;
            }
            else
            {
                // The current Format is saved before the prompt replaces it, unless the prompt is
                // already shown, so the next non-null date can put it back.
                string prompt = PortableResources.Resources.AppResources.Pick + " ...";
                if (this.Format != prompt)
                    _format = this.Format;
                this.Format = prompt;
            }
        }
        public static readonly BindableProperty DefaultTextProperty =
            BindableProperty.Create<NOVADatePicker, string>(p => p.DefaultText, "");

        public string DefaultText
        {
            get { return (string)GetValue(DefaultTextProperty); }
            set { SetValue(DefaultTextProperty, value); }
        }
        private string _format;
        public int FontSize { set; get; }
        public float PlusFontSize { set; get; }

        public bool IsTablet { set; get; }
        public double ScreenSize { set; get; }

        public NOVADatePicker()
        {
            var backgroundColor = Device.OnPlatform(
                iOS: "#FFFFFF",
                Android: "#FFFFFF",
                WinPhone: "#FFFFFF");
            BackgroundColor = Color.FromHex(backgroundColor);
            TextColor = (Color)App.MergedDictionary["DefaultText"];

            // Starting height on every platform; the idiom and screen size checks below may raise
            // it before it is applied again at the end.
            int heightRequest = Device.OnPlatform(35, 35, 35);


            HeightRequest = heightRequest;

            var ScreenSize = App.ScreenSize;
            this.ScreenSize = ScreenSize;
            if (Device.Idiom == TargetIdiom.Phone)
            {
                if (PlusFontSize == 0)
                {
                    // For example, a phone with ScreenSize 7 gets height 45 and PlusFontSize 2,
                    // and one above 8 gets 47 and 4; exactly 6, exactly 8 or anything below 6
                    // keeps 35 and 0.
                    if ((ScreenSize < 8) && (ScreenSize > 6))
                    {
                        heightRequest = Device.OnPlatform(45, 45, 45);
                        PlusFontSize = 2;
                    }
                    else if (ScreenSize > 8)
                    {
                        heightRequest = Device.OnPlatform(47, 47, 47);
                        PlusFontSize = 4;
                    }
                }

            }
            else if (Device.Idiom == TargetIdiom.Tablet)
            {
                IsTablet = true;
                // Tablets always get height 49; only the font size bonus depends on ScreenSize.
                heightRequest = Device.OnPlatform(49, 49, 49);
                if (PlusFontSize == 0)
                {
                    if ((ScreenSize < 8) && (ScreenSize > 6))
                    {
                        PlusFontSize = 3;
                    }
                    else if (ScreenSize > 8)
                    {
                        PlusFontSize =4;
                    }
                }
            }
            HeightRequest = heightRequest; 
            Focused += NOVADatePicker_Focused;
            Unfocused += NOVADatePicker_Unfocused;
            // A date picked by the user becomes the NullableDate the pages bind to.
            DateSelected += (sender, e) => NullableDate = e.NewDate;

        }

        /// <summary>
        /// Losing focus always returns the background to white, whatever colour it had before
        /// focus.
        /// </summary>
        private void NOVADatePicker_Unfocused(object sender, FocusEventArgs e)
        {
            if (BackgroundColor != Color.White)
            {
                BackgroundColor =Color.White;
            }
        }


        private void NOVADatePicker_Focused(object sender, FocusEventArgs e)
        {
            if (FocusBackgroundColor != this.BackgroundColor)
            {
                BackgroundColor = FocusBackgroundColor;
            }
        }
    }
}
