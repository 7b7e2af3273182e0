/*
 * Tap-to-open time field that can show an empty time, built as a horizontal stack of a framed
 * label and a Clear button. The TimePicker it edits with is kept hidden and is not its own child.
 * On the first tap it is added to the nearest ancestor layout, then shown and focused after a
 * short delay. Time changes in the picker are copied into Time, which rewrites the label as "hh:mm
 * tt" or DefaultText when null. _ogTime holds the label text to restore when the picker closes. On
 * UWP the control and the picker swap visibility, steered by TimeAssignedCount and _PickerHidable.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Xamarin.Forms;

namespace CommonUI.Controls
{
    public class DorneNiaPickerNullable : StackLayout
    {
        private NOVAFrame _frame;
        private Button _clearButton;
        private Label _label;
        private TimePicker _Picker;
        /// <summary>
        /// The ancestor layout that received _Picker; it is looked up once and cached, so the
        /// picker is added only on the first tap.
        /// </summary>
        private IViewContainer<View> _ParentLayout;
        /// <summary>
        /// Counts Time notifications from the picker on UWP. While it is zero, a Time change does
        /// not hide the picker and a focus does not mark it hidable.
        /// </summary>
        private int TimeAssignedCount = 0;
        private bool _PickerHidable = false;
        /// <summary>
        /// Lets the first non-Time property change after a tap pass without forcing the time to
        /// zero.
        /// </summary>
        private bool FirstEntry = true;
        private string _ogTime = "";
        /// <summary>
        /// TwoWay by default and with no change callback; the label is refreshed by the Time setter
        /// and by the OnPropertyChanged override.
        /// </summary>
        public readonly static BindableProperty TimeProperty = BindableProperty.Create<DorneNiaPickerNullable, TimeSpan?>(p => p.Time, default(TimeSpan?), defaultBindingMode: BindingMode.TwoWay);
        public readonly static BindableProperty DefaultTextProperty = BindableProperty.Create<DorneNiaPickerNullable, string>(p => p.DefaultText, "", defaultBindingMode: BindingMode.OneWay);

        public static BindableProperty FocusBackgroundColorProperty = BindableProperty.Create<NOVAEntry, Color>(o => o.FocusBackgroundColor, Color.White, propertyChanged: null);

        #region Constructor
        public DorneNiaPickerNullable()
            : base()
        {
            Orientation = StackOrientation.Horizontal;
            Spacing = 10;
            _label = new Label() { VerticalOptions = LayoutOptions.Center };
            _label.FontSize = 17;
            _label.FontAttributes = Device.OnPlatform<FontAttributes>(FontAttributes.None, FontAttributes.Italic, FontAttributes.None);
            _label.TextColor = (Color)App.MergedDictionary["DefaultText"];
            _frame = new NOVAFrame()
            {
                HasShadow = false,
                BorderColor = Color.FromHex("#D5D5D5"),
                Padding = new Thickness(10, 5, 5, 5),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
                CornerRadius = 3,
            };
            _frame.HeightRequest = 25;
            _frame.Content = _label;
            var tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += tapGesture_Tapped;
            _frame.GestureRecognizers.Add(tapGesture);
            this.Children.Add(_frame);

            _clearButton = new Button()
            {
                Text = PortableResources.Resources.AppResources.Clear,
                BackgroundColor = Color.Transparent,
                TextColor = Color.FromHex("#017BFF"),
                HeightRequest = 25,
                Font = Font.SystemFontOfSize(14)
            };
            // Works only while enabled. The picker is set to zero first, which can raise its Time
            // notification and set Time to 00:00 for a moment. Example: with Time at 09:30, the
            // picker change sets Time to 00:00, then Time = null leaves the label on DefaultText.
            _clearButton.Command = new Command((obj) =>
            {
                if (IsEnabled == true)
                {
                    this._Picker.Time = new TimeSpan(0, 0, 0);

                    _label.Text = DefaultText;
                    _ogTime = DefaultText;
                    this.Time = null;
                }
            });
            this.Children.Add(_clearButton);

            // On iOS only, a blank label is added as a third child after the Clear button.
            if (Device.RuntimePlatform == "iOS")
            {
                var blankLabel = new Label();
                blankLabel.Text = " ";
                this.Children.Add(blankLabel);
            }

            // Created hidden and not added to this stack; tapGesture_Tapped puts it in the parent
            // layout, so the picker appears beside this control in that layout.
            _Picker = new TimePicker() { IsVisible = false };
            _Picker.Margin = new Thickness(0, 5, 0, 0);
            _Picker.Focused += _Picker_Focused;
            _Picker.Unfocused += _Picker_Unfocused;
            _Picker.PropertyChanged += _Picker_PropertyChanged;
        }

        /// <summary>
        /// Catches Time changes made through SetValue by bindings, which skip the property setter,
        /// so the label still updates.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == "Time")
                this._UpdateText();
        }
        #endregion

        #region Events
        private void _Picker_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (sender is TimePicker)
            {
                if (e.PropertyName == "Time")
                {
                    // Compares the nullable Time with the picker's value, so a null Time never
                    // equals even 00:00 and the first pick is always copied.
                    if (this.Time != _Picker.Time)
                    {
                        this.Time = _Picker.Time;
                        this._UpdateText();
                        if (Device.RuntimePlatform == Device.UWP && TimeAssignedCount > 0)
                        {
                            if (this._Picker != null)
                            {
                                if (this._Picker.IsVisible)
                                {
                                    this._Picker.IsVisible = false;
                                }
                            }
                        }
                    }
                    // Counts every Time notification on UWP, including ones that left Time
                    // unchanged.
                    if (Device.RuntimePlatform == Device.UWP)
                    {
                        TimeAssignedCount++;
                    }
                }
                else
                {
                    if (!FirstEntry)
                    {
                        // Any later non-Time change while _ogTime is empty forces 00:00 into the
                        // picker and Time. Example: with DefaultText "" and no time, the label
                        // then reads "12:00 AM" in an English culture.
                        if (_ogTime.Length == 0)
                        {
                            this._Picker.Time = new TimeSpan(0, 0, 0);
                            this.Time = _Picker.Time;
                            this._UpdateText();
                        }
                    }
                    else
                    {
                        FirstEntry = false;
                    }
                }
            }

            // Runs for every picker property change on UWP: this control is visible exactly when
            // the picker is hidden, and becoming visible clears _PickerHidable.
            if (Device.RuntimePlatform == Device.UWP)
            {
                this.IsVisible = !this._Picker.IsVisible;
                if (this.IsVisible)
                {
                    this._PickerHidable = false;
                }
            }
        }

        /// <summary>
        /// A tap on the frame when disabled does nothing. A first tap with no layout ancestor
        /// throws, because the picker needs a parent that accepts children.
        /// </summary>
        private void tapGesture_Tapped(object sender, EventArgs e)
        {
            if (IsEnabled)
            {
                FirstEntry = true;
                if (_ParentLayout == null)
                {
                    _ParentLayout = _GetParentLayout(this.ParentView);
                    if (_ParentLayout != null)
                        _ParentLayout.Children.Add(_Picker);
                    else
                        throw new InvalidOperationException("The DatePickerButton needs to be inside an Layout type control that can have other children");
                }

                if (Device.RuntimePlatform == Device.UWP)
                {
                    // On UWP the picker replaces this control on screen rather than showing beside
                    // it, and the label text is not swapped.
                    if (!this._Picker.IsVisible)
                    {
                        this._Picker.IsVisible = true;
                        this._Picker.Unfocus();
                        FirstEntry = true;
                        Picker_Focused_Delay();
                    }
                    else
                    {
                        this._Picker.IsVisible = false;
                    }

                    this.IsVisible = !this._Picker.IsVisible;
                }
                else
                {
                    // Off UWP, the current label text is saved in _ogTime and DefaultText is shown
                    // while the picker is open. A second tap while it is open just hides it.
                    if (!this._Picker.IsVisible)
                    {
                        this._Picker.IsVisible = true;
                        _ogTime = _label.Text;
                        _label.Text = DefaultText;
                        this._Picker.Unfocus();
                        FirstEntry = true;
                        Picker_Focused_Delay();
                    }
                    else
                    {
                        this._Picker.IsVisible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Waits 300 ms before focusing so the newly visible picker can open. Only on iOS is the
        /// frame tinted with FocusBackgroundColor; the other platforms get Transparent, which the
        /// check skips.
        /// </summary>
        private async void Picker_Focused_Delay()
        {
            await Task.Delay(300);
            this._Picker.Focus();
            Color _backgroudcolor = Device.OnPlatform<Color>(FocusBackgroundColor, Color.Transparent, Color.Transparent);
            if (_backgroudcolor != Color.Transparent)
            {
                _frame.BackgroundColor = _backgroudcolor;
            }
        }

        /// <summary>
        /// Seeds the picker with Time, or zero when Time is null, so it opens on the current value.
        /// </summary>
        private void _Picker_Focused(object sender, FocusEventArgs e)
        {
            if (IsEnabled == true)
            {
                if (Device.RuntimePlatform == Device.UWP)
                {
                    var xclock = this._Picker.Time;
                    // On UWP, a focus while the values match goes through two steps. After the
                    // first Time notification it marks the picker hidable, and a second such focus
                    // hides it and shows this control again.
                    if(this.Time != xclock)
                    {
                        this._Picker.Time = this.Time.HasValue ? this.Time.GetValueOrDefault() : TimeSpan.Zero;
                    }
                    else if (this._PickerHidable == true)
                    {
                        this._Picker.IsVisible = false;
                        this.IsVisible = !this._Picker.IsVisible;
                        this._PickerHidable = false;
                    }
                    else if (TimeAssignedCount > 0)
                    {
                        this._PickerHidable = true;
                    }

                    if (this.IsVisible == true)
                    {
                        this._PickerHidable = false;//Disable hide Picker
                    }
                }
                else
                {
                    this._Picker.Time = this.Time.HasValue ? this.Time.GetValueOrDefault() : TimeSpan.Zero;
                }
            }            
        }
        /// <summary>
        /// The label returns to _ogTime. After a pick, _UpdateText has already set _ogTime to the
        /// new time, so the new value stays shown. Without a pick, the text from before the tap
        /// comes back. On iOS the frame goes back to white.
        /// </summary>
        private void _Picker_Unfocused(object sender, FocusEventArgs e)
        {
            if (IsEnabled == true)
            {
                Color _backgroudcolor = Device.OnPlatform<Color>(Color.White, Color.Transparent, Color.Transparent);
                if (_backgroudcolor != Color.Transparent)
                {
                    _frame.BackgroundColor = _backgroudcolor;
                }
                this._Picker.IsVisible = false;
                this._label.Text = this._ogTime;
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Walks up ParentView from the parent, so this control itself is never returned. It yields
        /// the first ancestor that can hold child views, or null at the root.
        /// </summary>
        private IViewContainer<View> _GetParentLayout(VisualElement ParentView)
        {
            var Parent = ParentView as IViewContainer<View>;
            if (ParentView == null)
                return null;
            if (Parent != null)
                return Parent;
            return _GetParentLayout(ParentView.ParentView);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            this._UpdateText();
        }

        /// <summary>
        /// Adds Time to today's date to format it as a clock time. Example: 14:05 gives "02:05 PM"
        /// in an English culture. _ogTime is kept equal to the label so unfocus restores the latest
        /// value.
        /// </summary>
        private void _UpdateText()
        {
            if (Time.HasValue)
            {
                DateTime _xtime = DateTime.Today + Time.Value;
                _label.Text = _xtime.ToString("hh:mm tt");
                _ogTime = _xtime.ToString("hh:mm tt");
            }
            else
            {
                _label.Text = DefaultText;
                _ogTime = DefaultText;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Both this setter and OnPropertyChanged call _UpdateText, so the label follows Time
        /// whichever way it is set.
        /// </summary>
        public TimeSpan? Time {
            get { return (TimeSpan?)GetValue(TimeProperty); }
            set {
                SetValue(TimeProperty, value);
                this._UpdateText();
            }
        }

        /// <summary>
        /// Shown when Time is null, and off UWP also while the picker is open.
        /// </summary>
        public string DefaultText
        {
            get { return (string)GetValue(DefaultTextProperty); }
            set { SetValue(DefaultTextProperty, value); }
        }

        /// <summary>
        /// Read only by Picker_Focused_Delay, so in practice it affects iOS alone.
        /// </summary>
        public Color FocusBackgroundColor
        {
            get { return (Color)GetValue(FocusBackgroundColorProperty); }
            set { SetValue(FocusBackgroundColorProperty, value); }
        }
        #endregion
    }
}
