/*
 * Time picker that can hold an empty value through NullableTime, and sets its height and a font
 * increment from the device idiom and screen size. The constructor picks those values, then hooks
 * focus events that swap the background between FocusBackgroundColor and white. NullableTime and
 * the inherited Time are kept in step both ways. Setting NullableTime writes Time, or when it is
 * null swaps Format for a placeholder. Any change to Time is copied back into NullableTime.
 */
using System;
using Xamarin.Forms;

namespace CommonUI.Controls
{
    public class DorneNiaPicker : TimePicker
    {
        /// <summary>
        /// Holds the real Format while the placeholder text is shown for a null time, so UpdateTime
        /// can put it back once a value arrives.
        /// </summary>
        private string _format = null;
        public DorneNiaPicker()
            : base()
        {
            // Device.OnPlatform takes the iOS, Android and Windows Phone values in that order; all
            // three are the same here, so every platform gets a white background.
            var _backgroundColor = Device.OnPlatform<string>("#FFFFFF", "#FFFFFF", "#FFFFFF");
            this.BackgroundColor = Color.FromHex(_backgroundColor);
            
            TextColor = (Color)App.MergedDictionary["DefaultText"];
            var size = App.ScreenSize;
            // The 35 default stays for phones whose screen size is 6 or less or exactly 8, and for
            // any idiom other than phone or tablet.
            int _heigthdevice = Device.OnPlatform<int>(35, 35, 35);
            IsTablet = false;
            if (Device.Idiom == TargetIdiom.Phone)
            {
                if (PlusFontSize == 0)
                {
                    // Example: a phone with size 7 gets height 45 and PlusFontSize 3, and a phone
                    // with size 9 gets 47 and 5.
                    if(size < 8 && size > 6)
                    {
                        _heigthdevice = Device.OnPlatform<int>(45, 45, 45);
                        PlusFontSize = 3;
                    }
                    else if (size > 8)
                    {
                        _heigthdevice = Device.OnPlatform<int>(47, 47, 47);
                        PlusFontSize = 5;
                    }
                }
            }
            else if (Device.Idiom == TargetIdiom.Tablet)
            {
                IsTablet = true;
                // Every tablet starts at height 49; size 7 keeps 49 with PlusFontSize 5, and size
                // 9 raises it to 50 with 7.
                _heigthdevice = Device.OnPlatform<int>(49, 49, 49);
                if(size < 8 && size > 6)
                {
                    PlusFontSize = 5;
                }
                else if (size > 8)
                {
                    _heigthdevice = Device.OnPlatform<int>(50, 50, 50);
                    PlusFontSize = 7;
                }
            }

            this.HeightRequest = _heigthdevice;
            this.Focused += DorneNiaPicker_Focused;
            this.Unfocused += DorneNiaPicker_Unfocused;
        }

        /// <summary>
        /// Leaving the picker always returns it to white, whatever background it had before focus.
        /// </summary>
        private void DorneNiaPicker_Unfocused(object sender, FocusEventArgs e)
        {
            if (this.BackgroundColor != Color.White)
            {
                this.BackgroundColor = Color.White;
            }
        }
        /// <summary>
        /// FocusBackgroundColor defaults to white, so without a set value focusing changes nothing
        /// visible.
        /// </summary>
        private void DorneNiaPicker_Focused(object sender, FocusEventArgs e)
        {
            if(this.FocusBackgroundColor != this.BackgroundColor)
            {
                this.BackgroundColor = this.FocusBackgroundColor;
            }
        }

        public static BindableProperty FocusBackgroundColorProperty = BindableProperty.Create<NOVAEntry, Color>(o => o.FocusBackgroundColor, Color.White, propertyChanged: null);
        public Color FocusBackgroundColor
        {
            get { return (Color)GetValue(FocusBackgroundColorProperty); }
            set { SetValue(FocusBackgroundColorProperty, value); }
        }

        public static BindableProperty NullableTimeProperty =
            BindableProperty.Create<DorneNiaPicker, TimeSpan?>(
                o => o.NullableTime,
                default(TimeSpan?),
                propertyChanged: OnNullableTimeChanged
            );

        /// <summary>
        /// The setter runs UpdateTime after SetValue, so Time and Format follow both direct
        /// assignment and binding.
        /// </summary>
        public TimeSpan? NullableTime
        {
            get { return (TimeSpan?)GetValue(NullableTimeProperty); }
            set
            {
                SetValue(NullableTimeProperty, value);
                UpdateTime();
            }
        }

        /// <summary>
        /// Re-assigning the same value through the property does not fire this callback again,
        /// because the stored value is unchanged, but it does run UpdateTime. This way a
        /// binding-driven change also reaches Time and Format.
        /// </summary>
        private static void OnNullableTimeChanged(BindableObject bindable, TimeSpan? oldvalue, TimeSpan? newvalue)
        {
            ((DorneNiaPicker)bindable).NullableTime = newvalue;
        }


        /// <summary>
        /// With a value, the saved Format is restored before Time is set. Without one, the current
        /// Format is saved, unless one is already held, and replaced by the localized Pick resource
        /// followed by " ...", which is what the picker then shows.
        /// </summary>
        private void UpdateTime()
        {
            if (this.NullableTime.HasValue)
            {
                if(this._format != null)
                {
                    Format = this._format;
                    this._format = null;
                }
                this.Time = this.NullableTime.Value;
            }
            else
            {
                if (this._format == null)
                {
                    this._format = this.Format;
                }
                Format = string.Concat(PortableResources.Resources.AppResources.Pick, " ...");
            }
        }

        /// <summary>
        /// When the user picks a time, the inherited Time changes, and this copies it into
        /// NullableTime so the nullable value is filled in.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == "Time")
                this.NullableTime = this.Time;
        }

        #region "properties"
        public int FontSize { get; set; }

        /// <summary>
        /// Set by the constructor: true only when the idiom is tablet.
        /// </summary>
        public bool IsTablet { get; set; }

        public int PlusFontSize { get; set; }
        #endregion
    }
}
