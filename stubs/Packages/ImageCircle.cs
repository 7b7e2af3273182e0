// Stand-in for the ImageCircle (Xam.Plugins.Forms.ImageCircle) package, whose Android renderer clips
// an image to a circle with a border. It is not served here. CircleImage is a plain Image that keeps
// its border settings (bindable, as XAML sets them); it draws nothing itself.
using Xamarin.Forms;

namespace ImageCircle.Forms.Plugin.Abstractions
{
	public class CircleImage : Image
	{
		public static readonly BindableProperty BorderColorProperty =
			BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(CircleImage), Color.White);

		public static readonly BindableProperty BorderThicknessProperty =
			BindableProperty.Create(nameof(BorderThickness), typeof(float), typeof(CircleImage), 0f);

		public Color BorderColor
		{
			get { return (Color)GetValue(BorderColorProperty); }
			set { SetValue(BorderColorProperty, value); }
		}

		public float BorderThickness
		{
			get { return (float)GetValue(BorderThicknessProperty); }
			set { SetValue(BorderThicknessProperty, value); }
		}
	}
}
