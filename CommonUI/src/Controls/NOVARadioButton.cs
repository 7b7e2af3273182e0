/*
 * One radio button of a NOVARadioGroup: a mark (○ / ◉) and a text in a row. A tap checks it; only
 * the group unchecks it again, when another button is checked. Every change of Checked raises
 * CheckedChanged with the new state. Id is the button's position in the group (it hides Element.Id,
 * a Guid).
 */
using System;
using Xamarin.Forms;

namespace CommonUI.Controls
{
	public class NOVARadioButton : ContentView
	{
		public static readonly BindableProperty CheckedProperty =
			BindableProperty.Create(nameof(Checked), typeof(bool), typeof(NOVARadioButton), false, BindingMode.TwoWay,
				propertyChanged: (bindable, oldValue, newValue) => ((NOVARadioButton)bindable).OnCheckedChanged((bool)newValue));

		private readonly Label _mark;
		private readonly Label _text;

		public NOVARadioButton()
		{
			_mark = new Label { Text = "○", VerticalOptions = LayoutOptions.Center };
			_text = new Label { VerticalOptions = LayoutOptions.Center, LineBreakMode = LineBreakMode.WordWrap };
			Content = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Spacing = 8,
				Children = { _mark, _text }
			};
			var tap = new TapGestureRecognizer();
			tap.Tapped += (sender, e) => Checked = true;
			GestureRecognizers.Add(tap);
		}

		public event EventHandler<EventArgs<bool>> CheckedChanged;

		public new int Id { get; set; }

		public bool Checked
		{
			get { return (bool)GetValue(CheckedProperty); }
			set { SetValue(CheckedProperty, value); }
		}

		public string Text
		{
			get { return _text.Text; }
			set { _text.Text = value; }
		}

		public double FontSize
		{
			get { return _text.FontSize; }
			set
			{
				_text.FontSize = value;
				_mark.FontSize = value;
			}
		}

		private void OnCheckedChanged(bool isChecked)
		{
			_mark.Text = isChecked ? "◉" : "○";
			CheckedChanged.Invoke(this, isChecked);
		}
	}
}
