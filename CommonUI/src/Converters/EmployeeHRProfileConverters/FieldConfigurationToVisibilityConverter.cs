/*
 * Decides whether an HR profile field is shown by finding its configuration, named by the
 * converter parameter, in the bound list and returning its Enabled flag.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace CommonUI.Converters.EmployeeHRProfileConverters
{
    public class FieldConfigurationToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var fieldConfigs = value as List<FenteRio.Data.Models.FieldConfigurationModel.FieldConfiguration>;
            var fieldName = parameter as string;

            if (fieldConfigs == null || fieldName == null)
                return false;

            // A missing list, missing parameter or unmatched name all give false. Duplicate names
            // make SingleOrDefault throw.
            return fieldConfigs.SingleOrDefault(x => x.Name == fieldName)?.Enabled ?? false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
