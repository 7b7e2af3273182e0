/*
 * A bindable checkbox drawn from three stacked images whose sources come from string properties on
 * the control itself. Changing Checked, by binding or in code, fires checkedPropertyChanged, which
 * calls ApplyCheckedState. That method fades the background and fades and scales the checkmark in
 * or out over 600 ms, then runs the CheckedChanged command.
 */
using Xamarin.Forms;


namespace CommonUI.Controls
{
	public partial class NOVACheckBox : ContentView

	{
		public NOVACheckBox()
		{
			InitializeComponent ();
			// The images bind to the control's own image source properties, so their context must
			// be this control and not the one inherited from the page; otherwise the image paths
			// would be looked up on the page's data.
			checkedBackground.BindingContext = this;
			checkedImage.BindingContext = this;
			borderImage.BindingContext = this;
		}
		public static readonly BindableProperty BorderImageSourceProperty =
			BindableProperty.Create ("BorderImageSource", typeof(string), typeof(NOVACheckBox), "", BindingMode.OneWay, propertyChanged: null);
		public string BorderImageSource{
			get{ return (string) GetValue(BorderImageSourceProperty); }
			set{ SetValue(BorderImageSourceProperty, value); }
		}

		public static readonly BindableProperty CheckedBackgroundImageSourceProperty =
			BindableProperty.Create ("CheckedBackgroundImageSource", typeof(string), typeof(NOVACheckBox), "", BindingMode.OneWay, propertyChanged: null);

		public string CheckedBackgroundImageSource{
			get{ return (string) GetValue(CheckedBackgroundImageSourceProperty); }
			set{ SetValue(CheckedBackgroundImageSourceProperty, value); }

		}

		public static readonly BindableProperty CheckmarkImageSourceProperty =
			BindableProperty.Create ("CheckmarkImageSource", typeof(string), typeof(NOVACheckBox), "", BindingMode.OneWay, propertyChanged: null);

		public string CheckmarkImageSource{
			get{ return (string) GetValue(CheckmarkImageSourceProperty); }
			set{ SetValue(CheckmarkImageSourceProperty, value); }
		}
		public static readonly BindableProperty IDProperty =
			BindableProperty.Create ("ID", typeof(string), typeof(NOVACheckBox), "", BindingMode.OneWay, propertyChanged: null);

		public string ID{
			get{ return (string) GetValue(IDProperty); }
			set{ SetValue(IDProperty, value); }
		}

		/// <summary>
		/// Two-way by default, so a change made here flows back to a bound view model; the callback
		/// fires only when the value actually changes.
		/// </summary>
		public static readonly BindableProperty CheckedProperty =
			BindableProperty.Create ("Checked", typeof(bool), typeof(NOVACheckBox), false, BindingMode.TwoWay, propertyChanged: checkedPropertyChanged);
		public bool Checked{
			get{ return (bool) GetValue(CheckedProperty); }
			set{ SetValue(CheckedProperty, value); }
		}

		public static readonly BindableProperty CheckedTextProperty =
			BindableProperty.Create ("CheckedText", typeof(string), typeof(NOVACheckBox), "", BindingMode.OneWay, propertyChanged: null);

		public string CheckedText{
			get{ return (string) GetValue(CheckedTextProperty); }
			set{ SetValue(CheckedTextProperty, value); }

		}

		public static readonly BindableProperty CheckedChangedProperty =
			BindableProperty.Create ("CheckedChanged", typeof(Command), typeof(NOVACheckBox), null, BindingMode.OneWay, propertyChanged: null);
		public Command CheckedChanged{
			get{ return (Command) GetValue(CheckedChangedProperty); }
			set{ SetValue(CheckedChangedProperty, value);}
		}
		public static readonly BindableProperty LabelStyleProperty =
			BindableProperty.Create ("LabelStyle", typeof(Style), typeof(NOVACheckBox), null, BindingMode.OneWay, propertyChanged: null);
		public Style LabelStyle{
			
			get{
				return (Style) GetValue (LabelStyleProperty);
			}
			set{ 
				SetValue (LabelStyleProperty, value);
			}
		}



		private static void checkedPropertyChanged(BindableObject bindable, object oldValue, object newValue){
			((NOVACheckBox)bindable).ApplyCheckedState ();

		}
		private void tapped(){
			Checked = !Checked;
		}
		/// <summary>
		/// Builds one animation from three child animations whose direction depends on Checked:
		/// going to checked, opacity and scale run from 0 to 1 with CubicIn, and going to unchecked
		/// they run from 1 to 0 with CubicOut, while the background fade always uses CubicOut.
		/// </summary>
		private void ApplyCheckedState(){
			var animation = new Animation();

			Animation backgroundAnimation = null;
			Animation checkAnimation = null;
			Animation checkAnimationOpacity = null;


			double backgroundStart = 0;
			double backgroundEnd = 1;
			double checkStart = 0;
			double checkEnd = 1;
			var checkEasing = Easing.CubicIn;
			if (Checked) {
				//setting width and height to 0
				checkedImage.Scale = 0;
				backgroundStart = 0;
				backgroundEnd = 1;
				checkStart = 0;
				checkEnd = 1;
				checkEasing = Easing.CubicIn;
			} else {
				backgroundStart = 1;
				backgroundEnd = 0;
				checkStart = 1;
				checkEnd = 0;
				checkEasing = Easing.CubicOut;
			}
			backgroundAnimation = new Animation (d => checkedBackground.Opacity = d, backgroundStart, backgroundEnd, Easing.CubicOut);
			checkAnimationOpacity = new Animation(d => checkedImage.Opacity = d, checkStart, checkEnd, checkEasing);
			checkAnimation = new Animation (d => checkedImage.Scale = d, checkStart, checkEnd, checkEasing);


		
			// Child times are fractions of the whole 600 ms: both fades run from 0 to 360 ms and
			// the scale from 240 to 600 ms, so they overlap for 120 ms.
			animation.Add (0, 0.6, backgroundAnimation);
			animation.Add (0, 0.6, checkAnimationOpacity);
			animation.Add (0.4, 1, checkAnimation);
			animation.Commit (this, "checkAnimation",rate:16,length:600);
			// The command runs as soon as the animation starts, not when it ends, and gets this
			// control as its parameter; it is skipped when CanExecute returns false.
			if (CheckedChanged != null) {
				if (CheckedChanged.CanExecute (this)) {
					CheckedChanged.Execute (this);
				}
			}
		}
	}
}
