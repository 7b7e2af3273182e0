/*
 * Entry that can take another background colour while it has focus. FocusBackgroundColor is also the
 * owner of the FocusBackgroundColorProperty that RensaLio, NOVADatePicker and the DorneNia pickers
 * declare. Left at Color.Default it changes nothing, so screens that colour their own entries on
 * focus keep control. IsTablet (from the device idiom) and PlusFontSize are read by the Android
 * renderer, which adds PlusFontSize to the text size on tablets (5 when it is 0).
 */
using Xamarin.Forms;

namespace CommonUI.Controls
{
	public class NOVAEntry : Entry
	{
		public static readonly BindableProperty FocusBackgroundColorProperty =
			BindableProperty.Create(nameof(FocusBackgroundColor), typeof(Color), typeof(NOVAEntry), Color.Default);

		/// <summary>
		/// The background shown before focus, put back when focus leaves.
		/// </summary>
		private Color _unfocusedBackgroundColor;

		public NOVAEntry()
		{
			IsTablet = Device.Idiom == TargetIdiom.Tablet;
			Focused += NOVAEntry_Focused;
			Unfocused += NOVAEntry_Unfocused;
		}

		public Color FocusBackgroundColor
		{
			get { return (Color)GetValue(FocusBackgroundColorProperty); }
			set { SetValue(FocusBackgroundColorProperty, value); }
		}

		public float PlusFontSize { get; set; }
		public bool IsTablet { get; set; }

		private void NOVAEntry_Focused(object sender, FocusEventArgs e)
		{
			if (FocusBackgroundColor == Color.Default)
				return;
			_unfocusedBackgroundColor = BackgroundColor;
			BackgroundColor = FocusBackgroundColor;
		}

		/// <summary>
		/// Restores the earlier background only if it still shows the focus colour, so a colour set by
		/// the screen while the entry had focus stays.
		/// </summary>
		private void NOVAEntry_Unfocused(object sender, FocusEventArgs e)
		{
			if (FocusBackgroundColor == Color.Default || BackgroundColor != FocusBackgroundColor)
				return;
			BackgroundColor = _unfocusedBackgroundColor;
		}
	}
}
