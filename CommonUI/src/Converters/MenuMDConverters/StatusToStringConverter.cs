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
            if (value == null)
                return "";


            if ((int)value == 0)
                return PortableResources.Resources.AppResources.Pending;
            else if ((int)value == 1)
                return PortableResources.Resources.AppResources.Approved;
            else if ((int)value == -1)
                return PortableResources.Resources.AppResources.Declined;
            else if ((int)value == -100)
                return PortableResources.Resources.AppResources.Remove;
            else if ((int)value == -3)
                return PortableResources.Resources.AppResources.Canceled;
            else if ((int)value == -2)
                return PortableResources.Resources.AppResources.CancelPending;
            else if ((int)value == -4)
                return PortableResources.Resources.AppResources.ModifyPending;
            else if ((int)value == -999)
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

            if ((int)value == 0)
                return Color.FromHex("#EEB200");
            else if ((int)value == 1)
                return Color.Green;
            else if ((int)value == -1)
                return Color.Red;
            else if ((int)value == -3)
                return Color.FromHex("#0080FF");
            else if ((int)value == -2)
                return Color.FromHex("#EE7600");
            else if ((int)value == -4)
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
