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
        public static readonly BindableProperty SelectedPinProperty = BindableProperty.Create<NOVAMap, NOVAMap.NOVAPin>(x => x.SelectedPin, null, BindingMode.OneWay, null, null, null, null, null);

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
                this.SetValue(NOVAMap.SelectedPinProperty, value);
                this.OnPropertyChanged("SelectedPin");
            }
        }

        public static readonly BindableProperty NOVAPinsProperty = BindableProperty.Create<NOVAMap, List<NOVAMap.NOVAPin>>(x => x.NOVAPins, null, BindingMode.OneWay, null, null, null, null, null);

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
                this.SetValue(NOVAMap.NOVAPinsProperty, value);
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
