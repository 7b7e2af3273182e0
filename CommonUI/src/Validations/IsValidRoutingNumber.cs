/*
 * Validation rule for a 9-character routing number. It applies a weighted checksum and updates
 * ValidationMessage to describe the most recent failure.
 */
using PortableResources;
using Xamarin.Forms;

namespace CommonUI.Validations
{
    public class IsValidRoutingNumber<T> : IValidationRule<T>
    {
        public string ValidationMessage { get; set; }

        public bool Check(T value)
        {
            // A null value fails without changing ValidationMessage, so the previous message
            // stays.
            if (value == null)
                return false;

            string result = value as string;

            if (result.Length != 9)
            {
                ValidationMessage = "The routing number must include 9 digits.";
                return false;
            }
            
            int checkSum = 0;
            // Walks the digits in groups of three, weighted 3, 7 and 1. For example, "011000015"
            // gives 8 + 0 + 12 = 20.
            for (int i = 0; i + 2 < result.Length; i+=3)
            {
                checkSum += ((int)char.GetNumericValue(result[i]) * 3)
                    + ((int)char.GetNumericValue(result[i+1]) * 7)
                    + (int)char.GetNumericValue(result[i+2]);
            }
            // The sum must be a multiple of 10. A zero sum is rejected, so "000000000" fails.
            if (checkSum != 0 && checkSum % 10 == 0)
            {
                return true;
            }

            ValidationMessage = "The routing number must be valid.";
            return false;
        }
    }
}
