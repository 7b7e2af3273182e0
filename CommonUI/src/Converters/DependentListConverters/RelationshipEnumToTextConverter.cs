/*
 * Turns a dependent's relationship code into a localized caption by comparing the bound value, as
 * an int, against each DependentRelationship member and returning the matching resource string.
 */
using System;
using System.Globalization;
using PortableResources.Resources;
using Xamarin.Forms;

namespace CommonUI.Converters.DependentListConverters
{
    public class RelationshipEnumToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string caption = "";
            // The bound value must unbox to int, so a null value throws here. A code that matches
            // no case leaves the caption empty instead of throwing.
            switch ((int)value)
            {
                case (int)FenteRio.Data.Enums.DependentRelationship.Spouse:
                    caption = AppResources.Spouse;
                    break;

                case (int)FenteRio.Data.Enums.DependentRelationship.Child:
                    caption = AppResources.Child;
                    break;

                case (int)FenteRio.Data.Enums.DependentRelationship.DomesticPartner:
                    caption = AppResources.DomesticPartner;
                    break;

                case (int)FenteRio.Data.Enums.DependentRelationship.ExSpouse:
                    caption = AppResources.ExSpouse;
                    break;

                case (int)FenteRio.Data.Enums.DependentRelationship.Other:
                    caption = AppResources.Other;
                    break;
            }

            return caption;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only: a caption cannot be turned back into a relationship code.
            throw new NotSupportedException();
        }
    }
}
