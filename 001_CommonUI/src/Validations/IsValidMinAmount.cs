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

            return Convert.ToDecimal((value as string))>= MinAmount;
        }
    }
}
