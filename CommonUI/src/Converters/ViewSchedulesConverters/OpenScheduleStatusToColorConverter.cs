/*
 * Maps an open shift status to a color. Filled, OverFilled, OverFilledAclEnabled and NotFilled
 * show red, and any other OpenShiftStatus value shows orange.
 */
using System;
using System.Globalization;
using FenteRio.DataAccess.ViewModels;
using Xamarin.Forms;

namespace CommonUI.Converters.ViewSchedulesConverters
{
    public class OpenScheduleStatusToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing needs a boxed OpenShiftStatus, and a null value throws, so the binding must
            // always supply a status.
            var status = (OpenShifts.OpenShiftStatus) value;
            switch (status)
            {
                case OpenShifts.OpenShiftStatus.Filled:
                case OpenShifts.OpenShiftStatus.OverFilled:
                case OpenShifts.OpenShiftStatus.OverFilledAclEnabled:
                case OpenShifts.OpenShiftStatus.NotFilled:
                    return Color.Red;
                // Orange is the fallback, so any status not listed above, including one added to
                // the enum later, shows orange.
                default:
                    return Color.Orange;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
