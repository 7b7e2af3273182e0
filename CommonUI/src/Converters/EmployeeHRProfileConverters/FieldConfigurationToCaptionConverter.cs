/*
 * Produces the caption for one HR profile field from a list of field configurations, with the
 * field's configuration name passed as the converter parameter. The matching configuration's
 * AltName wins when it is set. Otherwise a fixed table maps known configuration names to localized
 * resource strings. A missing list, missing parameter, unmatched name or unlisted name all yield
 * an empty string, so the label shows blank instead of failing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace CommonUI.Converters.EmployeeHRProfileConverters
{
    public class FieldConfigurationToCaptionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Because of the as-casts, a value that is not a List of FieldConfiguration, or a
            // parameter that is not a string, is treated like null.
            var fieldConfigs = value as List<FenteRio.Data.Models.FieldConfigurationModel.FieldConfiguration>;
            var fieldName = parameter as string;

            if (fieldConfigs == null || fieldName == null)
                return "";

            string caption = "";
            // SingleOrDefault throws if two configurations share the same Name, so names must be
            // unique within the list. The string comparison is ordinal and case-sensitive.
            var config = fieldConfigs.SingleOrDefault(x => x.Name == fieldName);
            if (config != null)
            {
                // An empty AltName is not null, so it is used as is and yields an empty caption
                // instead of the resource default.
                if(config.AltName != null)
                {
                    caption = config.AltName;
                }
                else
                {
                    // Cases are raw configuration names, not display text. For example, a config
                    // named "StopDate" with no AltName gets the EndDate resource. Names not listed
                    // fall through and keep the empty caption.
                    switch(config?.Name)
                    {
                        case "StartDate":
                            caption = PortableResources.Resources.AppResources.StartDate;
                            break;
                        case "StopDate":
                            caption = PortableResources.Resources.AppResources.EndDate;
                            break;
                        case "EmpStatus":
                            caption = PortableResources.Resources.AppResources.EmploymentStatus;
                            break;
                        case "HireDate":
                            caption = PortableResources.Resources.AppResources.HireDate;
                            break;
                        case "AdjSenDate":
                            caption = PortableResources.Resources.AppResources.AdjustedSeniorityDate;
                            break;
                        case "SalaryAmt":
                            caption = PortableResources.Resources.AppResources.Amount;
                            break;
                        case "SalChgCode":
                            caption = PortableResources.Resources.AppResources.CompensationChangeReason;
                            break;
                        case "PayPeriod":
                            caption = PortableResources.Resources.AppResources.Pay_Period;
                            break;
                        case "HoursPerWk":
                            caption = PortableResources.Resources.AppResources.HoursPerWeek;
                            break;
                        case "ShiftCode":
                            caption = PortableResources.Resources.AppResources.Shift;
                            break;
                        case "SalaryType":
                            caption = PortableResources.Resources.AppResources.SalaryType;
                            break;
                        case "PayrollCode":
                            caption = PortableResources.Resources.AppResources.PayrollDirectory;
                            break;
                        case "Period":
                            caption = PortableResources.Resources.AppResources.DeductionFrequency;
                            break;
                    }
                }
            }
            return caption;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
