/*
 * Button in the theme's colours. A primary button takes the PrimaryButton background and
 * PrimaryButtonText text colour; one with IsSecondary set (Cancel, Calculate, Create a new post...)
 * takes SecondaryButton and SecondaryButtonText. Both are dynamic resources, so a theme loaded later
 * still applies, and an explicit BackgroundColor or TextColor, or a binding to one, replaces them.
 */
using Xamarin.Forms;

namespace CommonUI.Controls
{
	public class NOVAButton : Button
	{
		public static readonly BindableProperty IsSecondaryProperty =
			BindableProperty.Create(nameof(IsSecondary), typeof(bool), typeof(NOVAButton), false,
				propertyChanged: (bindable, oldValue, newValue) => ((NOVAButton)bindable).ApplyColors());

		public NOVAButton()
		{
			ApplyColors();
		}

		/// <summary>
		/// Switches the button between the primary and the secondary theme colours.
		/// </summary>
		public bool IsSecondary
		{
			get { return (bool)GetValue(IsSecondaryProperty); }
			set { SetValue(IsSecondaryProperty, value); }
		}

		private void ApplyColors()
		{
			SetDynamicResource(BackgroundColorProperty, IsSecondary ? "SecondaryButton" : "PrimaryButton");
			SetDynamicResource(TextColorProperty, IsSecondary ? "SecondaryButtonText" : "PrimaryButtonText");
		}
	}
}
