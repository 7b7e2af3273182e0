/*
 * Decides whether a pay code field is visible, with the converter parameter naming the field
 * ("Amount" or "Time") and a bool returned for visibility. For Count pay codes every field except
 * Amount is shown, but Time is hidden for Timed codes without lInOutReferenceTimes. For other code
 * types only Amount is shown.
 */
using System;
using System.Globalization;
using FenteRio.Data.Models.PayCodeModel;
using Xamarin.Forms;

namespace CommonUI.Converters.TimesheetDetailsConverters
{
    public class PaycodeToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-PayCode value hides the field.
            var paycode = value as PayCode;
            
            if (paycode == null)
            {
                return false;
            }
            
            if (paycode.nCodeType == (int) PayCode.CodeType.Count)
            {
                // The (string) cast throws if the parameter is a non-string object. A null
                // parameter passes both checks, so a Count code returns true for it.
                if ((string)parameter == "Amount") return false;
                if (paycode.nCalculate == (int) PayCode.Calculate.Timed && (string)parameter == "Time" && !paycode.lInOutReferenceTimes) return false;
                return true;
            }
            
            else
            {
                // For non-Count codes, "Amount" is shown, and any other parameter, including
                // "Time" or null, hides the field.
                if ((string)parameter == "Amount")
                {
                    if (paycode.nCalculate == (int) PayCode.Calculate.Timed && (string)parameter == "Time" && !paycode.lInOutReferenceTimes) return false;
                    return true;
                }
                return false;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
