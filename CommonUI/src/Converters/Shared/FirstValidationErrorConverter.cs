/*
 * Reduces a collection of validation messages to the single message to display, or to null when
 * there is nothing to show.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace CommonUI.Converters.Shared
{
    public class FirstValidationErrorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or anything that is not an ICollection<string> becomes null here, so the
            // converter returns null instead of throwing.
            var errors = value as ICollection<string>;
            
            if (errors != null && errors.Count > 0)
            {
                // Returns the first message in the collection's own order, and later messages are
                // not shown.
                return errors.ElementAt(0);
            }
            
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
