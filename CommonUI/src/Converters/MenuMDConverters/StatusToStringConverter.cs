/*
 * Status-to-label, status-to-color and checkbox-image converters for the menu screens, parallel to
 * the time-off management set. Here the label converter maps PendingMe to the plain Pending text,
 * and the color converter colors only Pending among the pending codes. Each status mapping casts
 * the value to int and tests TimeOffRequestStatus members in order, returning a default for null
 * or unlisted codes.
 */
using System;
using System.Globalization;
using System.Resources;
using Xamarin.Forms;

namespace CommonUI.Converters.MenuMDConverters
{
    public class StatusToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null returns early because the int casts below throw on it; values that do not unbox
            // to int still throw.
            if (value == null)
                return "";


            // Removed shows the Remove resource text. Unlisted codes reach the empty-string return
            // below.
            if ((int)value == (int)FenteRio.Data.Enums.TimeOffRequestStatus.Pending)
                return PortableResources.Resources.AppResources.Pending;
            else if ((int)value == (int)FenteRio.Data.Enums.TimeOffRequestStatus.Approved)
                return PortableResources.Resources.AppResources.Approved;
            else if ((int)value == (int)FenteRio.Data.Enums.TimeOffRequestStatus.Declined)
                return PortableResources.Resources.AppResources.Declined;
            else if ((int)value == (int)FenteRio.Data.Enums.TimeOffRequestStatus.Removed)
                return PortableResources.Resources.AppResources.Remove;
            else if ((int)value == (int)FenteRio.Data.Enums.TimeOffRequestStatus.Canceled)
                return PortableResources.Resources.AppResources.Canceled;
            else if ((int)value == (int)FenteRio.Data.Enums.TimeOffRequestStatus.CancelPending)
                return PortableResources.Resources.AppResources.CancelPending;
            else if ((int)value == (int)FenteRio.Data.Enums.TimeOffRequestStatus.ModifyPending)
                return PortableResources.Resources.AppResources.ModifyPending;
            else if ((int)value == (int)FenteRio.Data.Enums.TimeOffRequestStatus.PendingMe)
                return PortableResources.Resources.AppResources.Pending;
            return "";
        }



        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class StatusToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return Color.Default;

            // Only Pending gets this color. PendingMe and Removed fall through to Color.Default.
            if ((int)value == (int)FenteRio.Data.Enums.TimeOffRequestStatus.Pending)
                return Color.FromHex("#EEB200");
            else if ((int)value == (int)FenteRio.Data.Enums.TimeOffRequestStatus.Approved)
                return Color.Green;
            else if ((int)value == (int)FenteRio.Data.Enums.TimeOffRequestStatus.Declined)
                return Color.Red;
            else if ((int)value == (int)FenteRio.Data.Enums.TimeOffRequestStatus.Canceled)
                return Color.FromHex("#0080FF");
            else if ((int)value == (int)FenteRio.Data.Enums.TimeOffRequestStatus.CancelPending)
                return Color.FromHex("#EE7600");
            else if ((int)value == (int)FenteRio.Data.Enums.TimeOffRequestStatus.ModifyPending)
                return Color.FromHex("#885EAD");

            return Color.Default;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class CheckBoxToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The platform folder prefix is empty on iOS, "Drawable/" on Android and "Assets/" on
            // Windows. The checked or unchecked image name follows, chosen by the flag; a null
            // value throws on the bool cast.
            string path = Device.OnPlatform("", "Drawable/", "Assets/");

            if ((bool)value)
                return path + "checkbox_checked.png";
            else
                return path + "checkbox_unchecked.png";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
