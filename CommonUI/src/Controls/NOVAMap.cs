/*
 * Map control that adds two bindable properties: the currently selected pin and a list of pins,
 * each wrapping a map Pin with an Id and a Url. The map does not read or place these pins itself;
 * they are values for bindings and other code to read.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace CommonUI.Controls
{
    public class NOVAMap : Map
    {
        public static readonly BindableProperty SelectedPinProperty = BindableProperty.Create<NOVAMap, NOVAMap.NOVAPin>((Expression<Func<NOVAMap, NOVAMap.NOVAPin>>)(x => x.SelectedPin), (NOVAMap.NOVAPin)null, BindingMode.OneWay, (BindableProperty.ValidateValueDelegate<NOVAMap.NOVAPin>)null, (BindableProperty.BindingPropertyChangedDelegate<NOVAMap.NOVAPin>)null, (BindableProperty.BindingPropertyChangingDelegate<NOVAMap.NOVAPin>)null, (BindableProperty.CoerceValueDelegate<NOVAMap.NOVAPin>)null, (BindableProperty.CreateDefaultValueDelegate<NOVAMap, NOVAMap.NOVAPin>)null);

        public NOVAMap.NOVAPin SelectedPin
        {
            get
            {
                return (NOVAMap.NOVAPin)this.GetValue(NOVAMap.SelectedPinProperty);
            }
            // Assigning through this setter raises PropertyChanged a second time, even when the
            // value is unchanged. A binding that writes SelectedPinProperty directly skips that
            // extra notice.
            set
            {
                this.SetValue(NOVAMap.SelectedPinProperty, (object)value);
                this.OnPropertyChanged("SelectedPin");
            }
        }

        public static readonly BindableProperty NOVAPinsProperty = BindableProperty.Create<NOVAMap, List<NOVAMap.NOVAPin>>((Expression<Func<NOVAMap, List<NOVAMap.NOVAPin>>>)(x => x.NOVAPins), (List<NOVAMap.NOVAPin>)null, BindingMode.OneWay, (BindableProperty.ValidateValueDelegate<List<NOVAMap.NOVAPin>>)null, (BindableProperty.BindingPropertyChangedDelegate<List<NOVAMap.NOVAPin>>)null, (BindableProperty.BindingPropertyChangingDelegate<List<NOVAMap.NOVAPin>>)null, (BindableProperty.CoerceValueDelegate<List<NOVAMap.NOVAPin>>)null, (BindableProperty.CreateDefaultValueDelegate<NOVAMap, List<NOVAMap.NOVAPin>>)null);

        /// <summary>
        /// Changes are announced only when the list itself is replaced. Adding or removing pins in
        /// the existing List raises nothing.
        /// </summary>
        public List<NOVAMap.NOVAPin> NOVAPins
        {
            get
            {
                return (List<NOVAMap.NOVAPin>)this.GetValue(NOVAMap.NOVAPinsProperty);
            }
            set
            {
                this.SetValue(NOVAMap.NOVAPinsProperty, (object)value);
                this.OnPropertyChanged("NOVAPins");
            }
        }

        public NOVAMap()
        {
        }

        /// <summary>
        /// Links a Pin to an Id and a Url; nothing here checks that Ids are unique.
        /// </summary>
        public class NOVAPin
        {
            public Pin Pin { get; set; }

            public string Id { get; set; }

            public string Url { get; set; }
        }
    }
}
