/*
 * ListView that clears the selection after each tap and runs LoadMoreCommand when the final row
 * scrolls into view. For flat lists the final row is the last item of an IList ItemsSource. For
 * grouped lists only an ObservableCollection of string-keyed TimesheetSummary groupings is
 * recognised, and the trigger is the last item of its last group. Both handlers are attached in
 * the constructor.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Windows.Input;
using FenteRio.Data.Models;
using TimesheetModel = FenteRio.Data.Models.TimesheetModel;
using FenteRio.DataAccess.Helpers;
using Xamarin.Forms;

namespace CommonUI.Controls
{
    public class NOVAListView : ListView
    {
        /// <summary>
        /// Stored and bindable, but nothing in this class invokes it.
        /// </summary>
        public static BindableProperty ItemClickCommandProperty = BindableProperty.Create<NOVAListView, ICommand>
            (x => x.ItemClickCommand, null, BindingMode.OneWay, null, null, null, null, null);
        /// <summary>
        /// Executed with a null parameter, and only when CanExecute(null) returns true. CanExecute
        /// is the only guard against repeat calls, because the event fires again whenever the last
        /// row reappears.
        /// </summary>
        public static readonly BindableProperty LoadMoreCommandProperty = BindableProperty.Create<NOVAListView, ICommand>(bp => bp.LoadMoreCommand, null, BindingMode.OneWay, null, null, null, null, null);

        public NOVAListView()
        {
            this.ItemTapped += new EventHandler<ItemTappedEventArgs>(this.OnItemTapped);
            this.ItemAppearing += new EventHandler<ItemVisibilityEventArgs>(this.NOVAListView_ItemAppearing);
            string hexColorCode = Device.OnPlatform("#FFFFFF", "#FFFFFF", "#FFFFFF");
            BackgroundColor = Color.FromHex(hexColorCode);
        }

        void NOVAListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            IList items = this.ItemsSource as IList;
            // Example: with 20 items, the event for item 20 (compared by reference) runs the
            // command, while items 1 to 19 do nothing. An ItemsSource that is not an IList never
            // triggers loading.
            if (!this.IsGroupingEnabled)
            {
                if (items != null && e.Item == items[items.Count - 1])
                {
                    if (this.LoadMoreCommand != null && this.LoadMoreCommand.CanExecute(null))
                    {
                        this.LoadMoreCommand.Execute(null);
                    }
                }
            }
            else
            {
                if (this.LoadMoreCommand != null && this.LoadMoreCommand.CanExecute(null))
                {
                    // This is an exact runtime-type match, so a subclass of this collection, or
                    // any other grouped source, never triggers loading.
                    if (this.ItemsSource.GetType() == typeof(ObservableCollection<Grouping<string, TimesheetModel.TimesheetSummary>>))
                    {
                        ObservableCollection<Grouping<string, TimesheetModel.TimesheetSummary>> groupItems = this.ItemsSource as ObservableCollection<Grouping<string, TimesheetModel.TimesheetSummary>>;
                        if (groupItems != null)
                        {
                            // items and groupItems are the same collection, so items.Count - 1
                            // indexes the last group. The last entry in that group's GroupItems is
                            // the row that triggers loading.
                            TimesheetModel.TimesheetSummary lastGroupitems = groupItems[items.Count - 1].GroupItems[groupItems[items.Count - 1].GroupItems.Count - 1];
                            if (e.Item == lastGroupitems)
                            {
                                this.LoadMoreCommand.Execute(null);
                            }
                        }

                    }

                }
            }
        }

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

        public ICommand LoadMoreCommand
        {
            get
            {
                return (ICommand)GetValue(LoadMoreCommandProperty);
            }
            set
            {
                SetValue(LoadMoreCommandProperty, value);
            }
        }

        /// <summary>
        /// Clearing SelectedItem removes the highlight and lets the same row raise ItemTapped again
        /// on a later tap.
        /// </summary>
        void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            SelectedItem = null;
        }

        /// <summary>
        /// Plain CLR property, not bindable; nothing here reads it.
        /// </summary>
        public bool IsTablet { get; set; }
    }
}
