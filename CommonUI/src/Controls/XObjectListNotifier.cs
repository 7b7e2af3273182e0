/*
 * A list of items that also raises PropertyChanged for properties of its own, given by lambda such
 * as () => Label, in the way XObjectNotifier does for single objects. Being an ObservableCollection,
 * it also announces added and removed items. The option sets (iExclusiveOptionSet, iOptionGroup)
 * derive from it.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq.Expressions;

namespace CommonUI.ControlBases
{
	public abstract class XObjectListNotifier<T> : ObservableCollection<T>
	{
		/// <summary>
		/// Raises PropertyChanged for the member the lambda reads; a lambda whose body is not a plain
		/// member access raises nothing.
		/// </summary>
		protected void NotifyPropertyChanged<TProperty>(Expression<Func<TProperty>> property)
		{
			string property_name = XObjectNotifier.GetPropertyName(property);
			if (string.IsNullOrEmpty(property_name)) return;
			OnPropertyChanged(new PropertyChangedEventArgs(property_name));
		}
	}
}
