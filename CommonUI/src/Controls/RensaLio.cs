/*
 * Picker that shows the Description of each PickerItem in ItemsSource and keeps SelectedItem,
 * SelectedIndex and the shown rows in step. The constructor sets a white background, the theme
 * text colour and a height chosen by device idiom and App.ScreenSize, then hooks selection and
 * focus events. A new ItemsSource rebuilds the rows and reselects by ID. A user choice flows from
 * SelectedIndexChanged to SelectedItem, and setting SelectedItem flows back to SelectedIndex by
 * description, so each path can trigger the other until the values stop changing.
 */
using System;
using Xamarin.Forms;
using System.Collections;
using FenteRio.DataAccess;
using System.Collections.Generic;
using System.Linq;

namespace CommonUI.Controls
{
    public class RensaLio : Picker
    {
        public RensaLio()
        {
            string scheme = Device.OnPlatform("#FFFFFF", "#FFFFFF", "#FFFFFF");
            base.BackgroundColor = Color.FromHex(scheme);

            base.TextColor = (Color)App.MergedDictionary["DefaultText"];
            // Default height is 35 on iOS, 45 on Android and 35 on Windows Phone; it is kept when
            // no size branch below matches.
            var pickerheight = Device.OnPlatform<int>(35, 45, 35);

            var screensize = App.ScreenSize;
            this.ScreenSize = screensize;
            if (Device.Idiom == TargetIdiom.Phone)
            {
                if (this.PlusFontSize == 0)
                {
                    // A screen size strictly between 6 and 8, e.g. 7, gives height 45 and
                    // PlusFontSize 3, and above 8 gives 47 and 4; exactly 6, exactly 8 or anything
                    // smaller keeps the default height and PlusFontSize 0.
                    if (screensize < 8 && screensize > 6)
                    {
                        pickerheight = Device.OnPlatform<int>(45, 45, 45);
                        PlusFontSize = 3;
                    }
                    else if (screensize > 8)
                    {
                        pickerheight = Device.OnPlatform<int>(47, 47, 47);
                        PlusFontSize = 4;
                    }
                }
            }
            else if (Device.Idiom == TargetIdiom.Tablet)
            {
                this.IsTablet = true;
                // Tablets start at 49. Only a screen size above 8 raises it to 50, while the 6 to
                // 8 band changes PlusFontSize alone.
                pickerheight = Device.OnPlatform<int>(49, 49, 49);

                if (this.PlusFontSize == 0)
                {
                    if (screensize < 8 && screensize > 6)
                    {
                        PlusFontSize = 3;
                    }
                    else if (screensize > 8)
                    {
                        pickerheight = Device.OnPlatform<int>(50, 50, 50);
                        PlusFontSize = 4;
                    }
                }
            }

            base.HeightRequest = pickerheight;

            base.SelectedIndexChanged += OnSelectedIndexChanged;
            base.Focused += RensaLio_Focused;
            base.Unfocused += RensaLio_Unfocused;
        }

        /// <summary>
        /// Losing focus returns the background to white, undoing the colour applied on focus.
        /// </summary>
        void RensaLio_Unfocused(object sender, FocusEventArgs e)
        {
            if (this.BackgroundColor != Color.White)
            {
                this.BackgroundColor = Color.White;
            }

        }

        /// <summary>
        /// FocusBackgroundColor defaults to white, so unless it is set, focusing shows no change.
        /// </summary>
        void RensaLio_Focused(object sender, FocusEventArgs e)
        {
            if (this.FocusBackgroundColor != this.BackgroundColor)
            {
                this.BackgroundColor = FocusBackgroundColor;
            }
        }

        #region - properties -
        /// <summary>
        /// ID decides whether two items count as the same selection. Description is the shown text
        /// and is also used to find an item's row. Code is not read in this class.
        /// </summary>
        public class PickerItem
        {
            public int ID { get; set; }
            public string Description { get; set; }
            public string Code { get; set; }
        }

        public static BindableProperty ItemsSourceProperty = BindableProperty.Create<RensaLio, IEnumerable<PickerItem>>(
                                        o => o.ItemsSource,
                                        default(IEnumerable<PickerItem>),
                                         BindingMode.OneWay,
                                         null,
                                         OnItemsSourceChanged);

        public IEnumerable<PickerItem> ItemsSource
        {
            get { return (IEnumerable<PickerItem>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public static BindableProperty SelectedItemProperty = BindableProperty.Create<RensaLio, PickerItem>(o => o.SelectedItem,
            default(PickerItem), BindingMode.OneWay, null, OnSelectedItemChanged, null, null, null);

        /// <summary>
        /// A different instance with the same ID is ignored, so the stored value stays the earlier
        /// object. Any change to or from null is stored.
        /// </summary>
        public PickerItem SelectedItem
        {
            get { return (PickerItem)GetValue(SelectedItemProperty); }
            set
            {
                if (SelectedItem != value)
                {
                    if (SelectedItem == null || value == null)
                    {
                        SetValue(SelectedItemProperty, value);
                    }
                    else if (SelectedItem.ID != value.ID)
                        SetValue(SelectedItemProperty, value);
                }
            }
        }

        /// <summary>
        /// Shows the row of the first entry whose ID matches SelectedItem, e.g. IDs 4, 9, 12 with
        /// selected ID 9 gives 1. With no source, no selection or no match it gives -1. If
        /// SelectedIndex actually changes, OnSelectedIndexChanged turns -1 into row 0 when items
        /// exist.
        /// </summary>
        private void InternalUpdateSelectedIndex()
        {
            int selindex = -1;
            if (ItemsSource != null)
            {
                var index = 0;
                foreach (PickerItem item in ItemsSource)
                {
                    if (item != null && this.SelectedItem != null && item.ID == SelectedItem.ID)
                    {
                        selindex = index;
                        break;
                    }
                    index = index + 1;
                }
            }

            SelectedIndex = selindex;

        }

        public static Xamarin.Forms.BindableProperty FocusBackgroundColorProperty = Xamarin.Forms.BindableProperty.Create<NOVAEntry, Xamarin.Forms.Color>(p => p.FocusBackgroundColor, defaultValue: Xamarin.Forms.Color.White);
        public Xamarin.Forms.Color FocusBackgroundColor { get { return (Xamarin.Forms.Color)GetValue(FocusBackgroundColorProperty); } set { SetValue(FocusBackgroundColorProperty, value); } }

        #endregion

        public bool UseSmall { get; set; }

        /// <summary>
        /// Rows are added in ItemsSource order, which lets OnSelectedIndexChanged map a row back
        /// with ElementAt. A change from a list to null returns early and leaves the old rows and
        /// selection shown.
        /// </summary>
        private static void OnItemsSourceChanged(BindableObject bindable, IEnumerable<PickerItem> oldvalue, IEnumerable<PickerItem> newvalue)
        {
            var mypicker = bindable as RensaLio;
            if (Object.Equals(newvalue, null) && !Object.Equals(oldvalue, null))
            {
                return;
            }

            mypicker.Items.Clear();
            if (newvalue != null)
            {
                foreach (PickerItem item in newvalue)
                {
                    mypicker.Items.Add(item.Description);
                }
            }

            mypicker.InternalUpdateSelectedIndex();
        }

        /// <summary>
        /// An index out of range, such as -1 after the rows are cleared, snaps to row 0 when items
        /// exist. That assignment raises this handler again, which then sets SelectedItem to the
        /// first item. With no source or an empty source the selection is cleared.
        /// </summary>
        private void OnSelectedIndexChanged(object sender, EventArgs eventArgs)
        {
            if (SelectedIndex < 0 || SelectedIndex > base.Items.Count - 1)
            {
                if (ItemsSource != null)
                {
                    if (ItemsSource.Count() > 0)
                    {
                        SelectedIndex = 0;
                    }
                    else
                    {
                        SelectedItem = null;
                    }
                }
                else
                {
                    SelectedItem = null;
                }
            }
            else
            {
                SelectedItem = ItemsSource != null ? ItemsSource.ElementAt(base.SelectedIndex) : null;
            }
        }

        /// <summary>
        /// The row is found by Description, so with duplicate descriptions the first row wins. A
        /// description not in Items gives -1, which becomes row 0 when items exist. A null value
        /// leaves SelectedIndex as it is.
        /// </summary>
        private static void OnSelectedItemChanged(BindableObject bindable, PickerItem oldvalue, PickerItem newvalue)
        {
            var mypicker = bindable as RensaLio;
            if (newvalue != null)
            {
                mypicker.SelectedIndex = mypicker.Items.IndexOf(newvalue.Description);
            }
        }

        public int FontSize { get; set; }
        public float PlusFontSize { get; set; }
        public bool IsTablet { get; set; }
        public double ScreenSize { get; set; }
    }
}
