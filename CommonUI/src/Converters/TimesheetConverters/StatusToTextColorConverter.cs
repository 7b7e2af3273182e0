/*
 * Holds the timesheet converters that turn integer status codes, and one bool, into colors. Most
 * branches read per-profile color strings from App.Context.Access: CurrentProfileType decides
 * whether the Employee or the User record supplies the setting, and a null or empty string keeps a
 * built-in fallback. A setting that parses to white is replaced, by red for text and by
 * transparent for backgrounds. Status values are unboxed with (int), so a null or non-int binding
 * value throws, and every ConvertBack throws, so only one-way bindings work.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace CommonUI.Converters.TimesheetConverters
{
    /// <summary>
    /// Colors a status for text: any negative code is shown in the absence exception color, and
    /// zero or positive codes in the theme's "DefaultText" color.
    /// </summary>
    public class StatusToTextColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing a null value throws NullReferenceException, and a boxed value of another
            // type throws InvalidCastException.
            var status = (int)value;

            if (status < 0)
            {
                //Use the color specified in the settings. For absence exception the default is #660000.
                Color c = Color.FromHex("#660000");
                // Employee profiles read the Employee record, and every other profile type reads
                // the User record.
                if (App.Context.CurrentProfileType == FenteRio.Data.Enumerations.ProfileType.Employee)
                {
                    // The null and empty checks keep #660000 when no setting exists, so FromHex is
                    // only called on a non-empty string.
                    if (App.Context.Access.Employee != null && App.Context.Access.Employee.cAbsentExceptionColor != null && App.Context.Access.Employee.cAbsentExceptionColor != "")
                    {
                        c = Color.FromHex(App.Context.Access.Employee.cAbsentExceptionColor);
                    }
                }
                else
                {
                    if (App.Context.Access.User != null && App.Context.Access.User.cAbsentExceptionColor != null && App.Context.Access.User.cAbsentExceptionColor != "")
                    {
                        c = Color.FromHex(App.Context.Access.User.cAbsentExceptionColor);
                    }
                }


                // Example: a configured "#FFFFFF" parses to white and is replaced by red, while
                // #660000 or any other color passes through unchanged.
                if (c == Color.White)
                {
                    c = Color.Red;
                }

                return c;
            }

            return (Color)App.MergedDictionary["DefaultText"];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Applies the same mapping as StatusToTextColorConverter, step for step: negative codes get
    /// the configured absence color (default #660000, white turned to red) and others get
    /// "DefaultText". A change made in one class does not carry over to the other.
    /// </summary>
    public class StatusToTextColorConverter5 : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var status = (int)value;

            if (status < 0)
            {
                //Use the color specified in the settings. For absence exception the default is #660000.
                Color c = Color.FromHex("#660000");
                if (App.Context.CurrentProfileType == FenteRio.Data.Enumerations.ProfileType.Employee)
                {
                    if (App.Context.Access.Employee != null && App.Context.Access.Employee.cAbsentExceptionColor != null && App.Context.Access.Employee.cAbsentExceptionColor != "")
                    {
                        c = Color.FromHex(App.Context.Access.Employee.cAbsentExceptionColor);
                    }
                }
                else
                {
                    if (App.Context.Access.User != null && App.Context.Access.User.cAbsentExceptionColor != null && App.Context.Access.User.cAbsentExceptionColor != "")
                    {
                        c = Color.FromHex(App.Context.Access.User.cAbsentExceptionColor);
                    }
                }


                if (c == Color.White)
                {
                    c = Color.Red;
                }

                return c;
            }

            return (Color)App.MergedDictionary["DefaultText"];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Maps a status code to a row background color, with a separate setting for each handled code:
    /// 1 missing punch, 3 tardy, 4 early out, 5 overtime and 6 pending punch. Codes 0, 2 and any
    /// others stay transparent, as does a handled code whose setting is null or empty.
    /// </summary>
    public class StatusToBackgroundColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var status = (int)value;
            // Starts transparent, so every path without a configured color, including unlisted
            // codes, returns no background.
            var BackgroundColor = Color.Transparent;
            if (status == 1) //missing punch
            {
                // As in the text converters, the Employee record is used for Employee profiles and
                // the User record for all others.
                if (App.Context.CurrentProfileType == FenteRio.Data.Enumerations.ProfileType.Employee)
                {
                    if (App.Context.Access.Employee != null &&
                        App.Context.Access.Employee.cMissingPunchExceptionColor != null &&
                        App.Context.Access.Employee.cMissingPunchExceptionColor != "")
                    {
                        BackgroundColor = Color.FromHex(App.Context.Access.Employee.cMissingPunchExceptionColor);
                    }
                }
                else
                {
                    if (App.Context.Access.User != null &&
                        App.Context.Access.User.cMissingPunchExceptionColor != null &&
                        App.Context.Access.User.cMissingPunchExceptionColor != "")
                    {
                        BackgroundColor = Color.FromHex(App.Context.Access.User.cMissingPunchExceptionColor);
                    }
                }
            }
            else if (status == 3) //tardy
            {
                if (App.Context.CurrentProfileType == FenteRio.Data.Enumerations.ProfileType.Employee)
                {
                    if (App.Context.Access.Employee != null &&
                        App.Context.Access.Employee.cTardyExceptionColor != null &&
                        App.Context.Access.Employee.cTardyExceptionColor != "")
                    {
                        BackgroundColor = Color.FromHex(App.Context.Access.Employee.cTardyExceptionColor);
                    }
                }
                else
                {
                    if (App.Context.Access.User != null &&
                        App.Context.Access.User.cTardyExceptionColor != null &&
                        App.Context.Access.User.cTardyExceptionColor != "")
                    {
                        BackgroundColor = Color.FromHex(App.Context.Access.User.cTardyExceptionColor);
                    }
                }
            }
            else if (status == 4) //early out
            {
                if (App.Context.CurrentProfileType == FenteRio.Data.Enumerations.ProfileType.Employee)
                {
                    if (App.Context.Access.Employee != null &&
                        App.Context.Access.Employee.cEarlyOutExceptionColor != null &&
                        App.Context.Access.Employee.cEarlyOutExceptionColor != "")
                    {
                        BackgroundColor = Color.FromHex(App.Context.Access.Employee.cEarlyOutExceptionColor);
                    }
                }
                else
                {
                    if (App.Context.Access.User != null &&
                        App.Context.Access.User.cEarlyOutExceptionColor != null &&
                        App.Context.Access.User.cEarlyOutExceptionColor != "")
                    {
                        BackgroundColor = Color.FromHex(App.Context.Access.User.cEarlyOutExceptionColor);
                    }
                }
            }
            else if (status == 5) //overtime
            {
                if (App.Context.CurrentProfileType == FenteRio.Data.Enumerations.ProfileType.Employee)
                {
                    if (App.Context.Access.Employee != null &&
                        App.Context.Access.Employee.cOvertimeExceptionColor != null &&
                        App.Context.Access.Employee.cOvertimeExceptionColor != "")
                    {
                        BackgroundColor = Color.FromHex(App.Context.Access.Employee.cOvertimeExceptionColor);
                    }
                }
                else
                {
                    if (App.Context.Access.User != null && App.Context.Access.User.cOvertimeExceptionColor != null &&
                        App.Context.Access.User.cOvertimeExceptionColor != "")
                    {
                        BackgroundColor = Color.FromHex(App.Context.Access.User.cOvertimeExceptionColor);
                    }
                }
            }
            else if (status == 6) //pending punch
            {
                if (App.Context.CurrentProfileType == FenteRio.Data.Enumerations.ProfileType.Employee)
                {
                    if (App.Context.Access.Employee != null &&
                        App.Context.Access.Employee.cUnconfirmedPunchExceptionColor != null &&
                        App.Context.Access.Employee.cUnconfirmedPunchExceptionColor != "")
                    {
                        BackgroundColor = Color.FromHex(App.Context.Access.Employee.cUnconfirmedPunchExceptionColor);
                    }
                }
                else
                {
                    if (App.Context.Access.User != null &&
                        App.Context.Access.User.cUnconfirmedPunchExceptionColor != null &&
                        App.Context.Access.User.cUnconfirmedPunchExceptionColor != "")
                    {
                        BackgroundColor = Color.FromHex(App.Context.Access.User.cUnconfirmedPunchExceptionColor);
                    }
                }
            }

            // A white setting counts as no highlight. Example: code 3 with tardy color "#FFFFFF"
            // returns transparent, while "#FFFF00" returns yellow.
            if (BackgroundColor == Color.White)
            {
                BackgroundColor = Color.Transparent;
            }

            return BackgroundColor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Maps a different set of status codes to text colors: 1 and unlisted codes use "DefaultText",
    /// 3 is green #00CC00, 2 uses the absence exception setting and 4 is gray #808080. Each
    /// comparison unboxes value again, so a non-int throws at the first one.
    /// </summary>
    public class StatusToTextColorConverter2 : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((int)value == 1)
            {
                return (Color)App.MergedDictionary["DefaultText"];
            }
            else if ((int)value == 3)
            {
                return Color.FromHex("#00CC00");
            }
            else if ((int)value == 2)
            {
                // This branch starts at white instead of #660000, so an unset absence setting ends
                // up red through the white check below. Example: an Employee profile with an empty
                // cAbsentExceptionColor keeps white, then returns red.
                Color c = Color.White;
                if (App.Context.CurrentProfileType == FenteRio.Data.Enumerations.ProfileType.Employee)
                {
                    if (App.Context.Access.Employee != null && App.Context.Access.Employee.cAbsentExceptionColor != null && App.Context.Access.Employee.cAbsentExceptionColor != "")
                    {
                        c = Color.FromHex(App.Context.Access.Employee.cAbsentExceptionColor);
                    }
                }
                else
                {
                    if (App.Context.Access.User != null && App.Context.Access.User.cAbsentExceptionColor != null && App.Context.Access.User.cAbsentExceptionColor != "")
                    {
                        c = Color.FromHex(App.Context.Access.User.cAbsentExceptionColor);
                    }
                }


                if (c == Color.White)
                {
                    c = Color.Red;
                }

                return c;
            }
            else if ((int)value == 4)
            {
                return Color.FromHex("#808080");
            }
            else
            {
                return (Color)App.MergedDictionary["DefaultText"];
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Colors a button by its enabled flag: true or null gives the theme's "Button" color, and
    /// false gives gray #878787.
    /// </summary>
    public class BtnEnabledColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var btnEnabledColor = (Color)App.MergedDictionary["Button"];

            // A null binding counts as enabled, and returning here also keeps the (bool) unboxing
            // below from throwing on null.
            if (value == null) return btnEnabledColor;
            // A non-null value that is not a bool throws InvalidCastException here.
            if ((bool)value)
            {
                return btnEnabledColor;
            }
            if (!(bool)value)
            {
                return Color.FromHex("#878787");
            }
            return btnEnabledColor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
