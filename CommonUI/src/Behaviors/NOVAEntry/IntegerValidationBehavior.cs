/*
 * Keeps an attached Entry to numeric characters with an optional upper bound. On each text change,
 * text that fails loses its last character.
 */
namespace CommonUI.Behaviors.NOVAEntry
{
	using System.Collections.Generic;
	using System.Linq;

	using Xamarin.Forms;

	public class IntegerValidationBehavior : Behavior<Entry>
	{
		/// <summary>
		/// Upper bound on the parsed value; zero or less turns the bound check off.
		/// </summary>
		public int MaxValue { get; set; }

		protected override void OnAttachedTo(Entry entry)
		{
			entry.TextChanged += this.OnEntryTextChanged;
			base.OnAttachedTo(entry);
		}

		protected override void OnDetachingFrom(Entry entry)
		{
			entry.TextChanged -= this.OnEntryTextChanged;
			base.OnDetachingFrom(entry);
		}

		private void OnEntryTextChanged(object sender, TextChangedEventArgs args)
		{
			if (!string.IsNullOrWhiteSpace(args.NewTextValue))
			{
				bool isValid = args.NewTextValue.ToCharArray().All(x => char.IsNumber(x));
				int enteredValue = 0;

				// When MaxValue is set, text that does not fit in an int is rejected; when it is
				// not set, such text counts as zero.
				if (!int.TryParse(args.NewTextValue, out enteredValue))
				{
					enteredValue = 0;

					if (MaxValue > 0)
					{
						isValid = false;
					}
				}

				if (MaxValue > 0 && enteredValue > MaxValue)
				{
					isValid = false;
				}

				((Entry)sender).Text = isValid ? args.NewTextValue : args.NewTextValue.Remove(args.NewTextValue.Length - 1);
			}
		}
	}
}
