/*
 * Typed GetValue extension that reads a bindable property and casts the value to T.
 */
using Xamarin.Forms;

namespace CommonUI
{
    public static class BindableObjectExtensions
    {
        public static T GetValue<T>(this BindableObject bindableObject, BindableProperty property)
        {
            return (T)bindableObject.GetValue(property);
        }
    }
}
