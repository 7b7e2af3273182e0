/*
 * Validation rule that passes when a value, read as a decimal, is at least MinAmount. Strings that
 * don't parse fail. Non-null values that aren't strings are compared as 0.
 */
using System;
namespace CommonUI.Validations
{
    public class IsValidMinAmount<T> : IValidationRule<T>
    {
        public string ValidationMessage { get; set; }
        public Decimal MinAmount { get; set; }

        public bool Check(T value)
        {
            if(value == null)
            {
                return false;
            }

            decimal amount = 0;
            if ((value as string) != null && !Decimal.TryParse((value as string), out amount))
            {
                return false;
            }

            // For example, "12.50" with MinAmount 10 gives 12.50 >= 10, which passes.
            return amount >= MinAmount;
        }
    }
}
