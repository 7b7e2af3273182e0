/*
 * Replaces the Forms Picker's native view with an Android Spinner built from the item strings. The
 * spinner is rebuilt from the descriptions of RensaLio.PickerItem entries whenever ItemsSource
 * changes. SelectedIndex is kept in step in both directions through ControlIndex. The
 * isSpinnerInitial flag makes the first ItemSelected after a spinner is built restore ControlIndex
 * instead of writing into the element. Without it, the selection the spinner raises by itself
 * would overwrite the element's SelectedIndex.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.Views;
using Android.Widget;
using CommonUI.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AView = Android.Views.View;

namespace TalvaFen.Droid.Renderers
{
    public class RensaLioRenderer : ViewRenderer<Picker, Android.Widget.Spinner>
    {
        /// <summary>
        /// The attached element, cached so that spinner selections and SelectedIndex changes can
        /// reach it.
        /// </summary>
        Picker picker;
        /// <summary>
        /// The index to show in the spinner. It is restored on the first ItemSelected after a
        /// rebuild.
        /// </summary>
        int ControlIndex;

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);
            try
            {
                // Builds the spinner only on the first attach. Re-attachment with an old element,
                // or a detach, returns early.
                if (e.OldElement != null || Element == null)
                    return;
                picker = e.NewElement;
                // Only a positive index is copied. An index of 0 or −1 leaves ControlIndex
                // unchanged, which starts at 0.
                if((picker!=null) && (picker.SelectedIndex >0))
                {
                    ControlIndex = picker.SelectedIndex;
                }
                var items = e.NewElement.Items;
                var spinner = new Android.Widget.Spinner(Context);
                var adapter = new ArrayAdapter<String>(Context, Android.Resource.Layout.SimpleSpinnerItem, items);
                adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);

                spinner.Adapter = adapter;
                spinner.ItemSelected += spinner_ItemSelected;

                SetNativeControl(spinner);
            }
            catch (Exception ex)
            {

            }
        }
        
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            try
            {
                // A new ItemsSource builds a whole new spinner from the Description of each item.
                // A null source gives an empty spinner.
                if (e.PropertyName.Equals("ItemsSource"))
                {
                    // Lets the new spinner's first selection event restore ControlIndex, so the
                    // selection survives the rebuild.
                    isSpinnerInitial = true;
                    IList<string> items = new List<string>();
                    if (((RensaLio)sender).ItemsSource != null)
                    {
                        foreach (RensaLio.PickerItem item in ((RensaLio)sender).ItemsSource)
                        {
                            items.Add(item.Description);
                        }
                    }
                    var spinner = new Android.Widget.Spinner(Context);
                    var adapter = new ArrayAdapter<String>(Context, Android.Resource.Layout.SimpleSpinnerItem, items);
                    adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                    spinner.Adapter = adapter;
                    spinner.ItemSelected += spinner_ItemSelected;
                    SetNativeControl(spinner);
                }
                else if (e.PropertyName.Equals("SelectedIndex"))
                {
                    // Reads the cached picker, not sender, and moves the native spinner to match.
                    ControlIndex = picker.SelectedIndex;
                    Control?.SetSelection(ControlIndex);
                }
            }
            catch (Exception ex) { }
        }

        
        
        /// <summary>
        /// Starts true so that the spinner's own first selection event does not count as a user
        /// choice.
        /// </summary>
        private bool isSpinnerInitial = true;

        void spinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
           
            if (isSpinnerInitial)
            {
                isSpinnerInitial = false;
                ((Spinner)sender).SetSelection(ControlIndex);
            }
            else
            {
                // Later selections write the position back to the element. That raises a
                // SelectedIndex change, which calls SetSelection with the same index.
                picker.SelectedIndex = e.Position;
            }
        }
    }
}
