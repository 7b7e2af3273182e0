/*
 * Keeps an attached Xamarin.Forms Entry to non-negative decimal text with at most two decimal
 * places and an optional upper bound. When focus leaves, it pads the value to two places.
 * OnAttachedTo and OnDetachingFrom add and remove both handlers as a pair. OnEntryTextChanged
 * checks each edit and drops the last character when the new text fails.
 */
namespace CommonUI.Behaviors.NOVAEntry
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;

	using Xamarin.Forms;

	public class DecimalValidationBehavior : Behavior<Entry>
	{
		/// <summary>
		/// Upper bound on the parsed value; zero or less turns the bound check off.
		/// </summary>
		public decimal MaxValue { get; set; }

		protected override void OnAttachedTo(Entry entry)
		{
			entry.TextChanged += this.OnEntryTextChanged;
			entry.Unfocused += this.Entry_Unfocused;
			base.OnAttachedTo(entry);
		}

		protected override void OnDetachingFrom(Entry entry)
		{
			entry.TextChanged -= this.OnEntryTextChanged;
			entry.Unfocused -= this.Entry_Unfocused;
			base.OnDetachingFrom(entry);
		}

		private void OnEntryTextChanged(object sender, TextChangedEventArgs args)
		{
			if (!string.IsNullOrWhiteSpace(args.NewTextValue))
			{
				bool isValid = args.NewTextValue.ToCharArray().All(x => char.IsNumber(x) || ((x.ToString().Last() == '.') && (x.ToString().IndexOf('.') == x.ToString().LastIndexOf('.'))));
				List<string> splitedValues = args.NewTextValue.Split(".".ToCharArray()).ToList();

				if (splitedValues.Count > 2)
				{
					isValid = false;
				}

				// A second part longer than two means too many decimals, so "12.345" is cut back
				// to "12.34".
				if (splitedValues.Count == 2 && splitedValues[1].Length > 2)
				{
					isValid = false;
				}

				decimal enteredValue;

				// Text that fails to parse, such as a lone ".", counts as zero and so passes the
				// bound check.
				if (!decimal.TryParse(args.NewTextValue, NumberStyles.Number, CultureInfo.InvariantCulture, out enteredValue))
				{
					enteredValue = 0;
				}

				if (MaxValue > 0 && enteredValue > MaxValue)
				{
					isValid = false;
				}

				((Entry)sender).Text = isValid ? args.NewTextValue : args.NewTextValue.Remove(args.NewTextValue.Length - 1);
			}
		}

		#region Event Handlers
		private void Entry_Unfocused(object sender, FocusEventArgs e)
		{
			Entry entry = sender as Entry;

			decimal enteredValue;

			if (entry != null && decimal.TryParse(entry.Text, NumberStyles.Number, CultureInfo.InvariantCulture, out enteredValue))
			{
				// On focus loss "5" becomes "5.00" and "3.4" becomes "3.40"; text that does not
				// parse is left as it is.
				entry.Text = enteredValue.ToString("F2", CultureInfo.InvariantCulture);
			}
		}
		#endregion
	}
}
