/*
 * Raises PropertyChanged for a property given by name or by a lambda such as () => Label, from
 * which the member name is read. Nothing is raised when there are no subscribers. The lambda form
 * also stays silent when its body is not a plain member access.
 */
using System;
using System.Linq.Expressions;
using System.ComponentModel;

namespace CommonUI.ControlBases
{
    public abstract class XObjectNotifier : INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        protected void NotifyPropertyChanged<TProperty>(Expression<Func<TProperty>> property)
        {
            if (property == null || PropertyChanged == null) return;
            string property_name = GetPropertyName(property);
            if (string.IsNullOrEmpty(property_name)) return;
            NotifyPropertyChanged(property_name);
        }

        protected void NotifyPropertyChanged(string property_name)
        {
            if (PropertyChanged == null) return;
            PropertyChanged(this, new PropertyChangedEventArgs(property_name));
        }

        public static string GetPropertyName<TProperty>(Expression<Func<TProperty>> property)
        {
            if (property == null) return null;

            // A body that is a conversion or method call is not a MemberExpression, so null is
            // returned.
            var member = property.Body as MemberExpression;

            if (member == null || member.Member == null) return null;

            return member.Member.Name;
        }
    }
}
