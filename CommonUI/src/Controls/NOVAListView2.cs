/*
 * ListView that clears its selection after every tap and exposes a LongClicked event that other
 * code raises through OnLongClicked. Both constructors, including the one taking a caching
 * strategy, go through InitializeProperties, so the tap handler and white background are set
 * either way.
 */
using System;
using System.Linq.Expressions;
using System.Windows.Input;
using Xamarin.Forms;

namespace CommonUI.Controls
{
    public class NOVAListView2 : ListView
    {
        public event EventHandler LongClicked;
        /// <summary>
        /// Nothing in this class calls this method. The item travels inside an ItemTappedEventArgs
        /// passed as plain EventArgs, so subscribers must cast to read it. With no subscribers, the
        /// call does nothing.
        /// </summary>
        public void OnLongClicked(object itemSelected)
        {
            if (LongClicked != null)
            {
                LongClicked(this, new ItemTappedEventArgs(this, itemSelected));
            }
        }
        public NOVAListView2()
        {
            InitializeProperties();
        }

        public NOVAListView2(ListViewCachingStrategy strategy) : base(strategy)
        {
            InitializeProperties();
        }

        void InitializeProperties()
        {
            this.ItemTapped += new EventHandler<ItemTappedEventArgs>(this.OnItemTapped);
            string hexColorCode = Device.OnPlatform("#FFFFFF", "#FFFFFF", "#FFFFFF");
            BackgroundColor = Color.FromHex(hexColorCode);
        }

        public static BindableProperty ItemClickCommandProperty = BindableProperty.Create<NOVAListView, ICommand>
            (x => x.ItemClickCommand, null, BindingMode.OneWay, null, null, null, null, null);
        public ICommand ItemClickCommand
        {
            get
            {
                return (ICommand)GetValue(ItemClickCommandProperty);
            }
            set
            {
                SetValue(ItemClickCommandProperty, value);
            }
        }


        /// <summary>
        /// Setting SelectedItem to null right after the tap keeps rows from staying highlighted.
        /// </summary>
        void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            SelectedItem = null;
        }

        public bool IsTablet { get; set; }
    }
}
