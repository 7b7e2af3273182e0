/*
 * Rule for values of type T: Check reports whether a value is valid, and ValidationMessage holds
 * the text to show when it is not.
 */
namespace CommonUI.Validations
{
    public interface IValidationRule<T>
    {
        string ValidationMessage { get; set; }

        bool Check(T value);
    }
}
