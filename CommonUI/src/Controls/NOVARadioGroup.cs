/*
 * Builds a stack of NOVARadioButton children from a bound list and unchecks the others whenever
 * one is checked. Setting ItemsSource rebuilds both rads and Children, giving each button an Id
 * equal to its position and, on Android only, a font size chosen from the device idiom and screen
 * size. OnCheckedChanged then raises the group's CheckedChanged with the checked button's Id, and
 * SelectedIndex checks the button whose Id matches. The rads list is the shared state that
 * FontSize and both change handlers walk.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Xamarin.Forms;
namespace CommonUI.Controls
{
	public class NOVARadioGroup : StackLayout
    {
        /// <summary>
        /// Holds the buttons in creation order, so list index, Id and item position in ItemsSource
        /// all match.
        /// </summary>
        public List<NOVARadioButton> rads;
        /// <summary>
        /// Constructor
        /// </summary>
        public NOVARadioGroup()
        {
            rads = new List<NOVARadioButton>();
        }

        /// <summary>
        /// Set the data source
        /// </summary>
        public static BindableProperty ItemsSourceProperty = BindableProperty.Create<NOVARadioGroup, IEnumerable>(o => o.ItemsSource, default(IEnumerable), BindingMode.OneWay, null, OnItemsSourceChanged);
        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }   

        /// <summary>
        /// Get the index of radio buttoin selected
        /// </summary>
        /// <returns>The index of radio button selected.</returns>
        public static BindableProperty SelectedIndexProperty = BindableProperty.Create<NOVARadioGroup, int>(o => o.SelectedIndex, 0, BindingMode.TwoWay, null, OnSelectedIndexChanged);
        /// <summary>
        /// Defaults to 0, so the first item is checked when a source is loaded; -1 is ignored by
        /// OnSelectedIndexChanged rather than clearing the checks.
        /// </summary>
        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        // get the font size for every radio button

        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create<NOVARadioGroup, float>(o => o.FontSize, default(float), BindingMode.OneWay);

        public float FontSize
        {
            get { return BindableObjectExtensions.GetValue<float>(this, FontSizeProperty); }
            set { 
                SetValue(FontSizeProperty, value);
                // Pushes the new size onto buttons that already exist; buttons created later get
                // their size from OnItemsSourceChanged instead.
                foreach (NOVARadioButton rb in rads)
                {
                    rb.FontSize = value;
                  }
            }
        }

        public event EventHandler<int> CheckedChanged;

        /// <summary>
        /// Static method of OnItemsSourceChanged to feed the entry values including their ids from the viewmodel
        /// </summary>
        private static void OnItemsSourceChanged(BindableObject bindable, IEnumerable oldvalue, IEnumerable newvalue)
        {
            try
            {
                NOVARadioGroup control = bindable as NOVARadioGroup;
                // Both collections are emptied before rebuilding so earlier buttons do not stay in
                // the group; a null source leaves the group empty.
                control.rads.Clear();
                control.Children.Clear();
                if (newvalue != null)
                {
                    int id = 0;
					bool flag = false;
					// Default size kept when no idiom or range below matches, for example a tablet
					// whose screen size is 6 or less or exactly 8.
					float textScaleSizeFactor = 14;
                    // Scaling is applied only for a positive TextSizeScale, which keeps the later
                    // division away from zero and negative divisors.
                    if (App.Context.TextSizeScale > 0)
                    {
                        flag = true;
                    }

					double screensize = App.ScreenSize;

                    foreach (object e in newvalue)
                    {
                        NOVARadioButton r = new NOVARadioButton();
                        r.Text = e.ToString();
                        r.Id = id;
						// One-based automation id, so the first item gets aid_option1_radio.
						r.AutomationId = "aid_option" + (id+1).ToString() + "_radio";

						// Phone ranges: below 4.5 gives 11, 4.5 up to 6 gives 13, 6 to 8 inclusive
						// gives 15, above 8 gives 19, so a 5.5 screen gets 13.
						if (Device.Idiom == TargetIdiom.Phone)
						{
							if (screensize < 4.5)
							{
								textScaleSizeFactor = 11;
							}
							else if (screensize < 6 && screensize >= 4.5)
							{
								textScaleSizeFactor = 13;
							}
							else if (screensize <= 8 && screensize >= 6)
							{
								textScaleSizeFactor = 15;
							}
							else if (screensize > 8)
							{
								textScaleSizeFactor = 19;
							}
						}
						else if (Device.Idiom == TargetIdiom.Tablet)
						{
							if (screensize < 8 && screensize > 6)
							{
								textScaleSizeFactor = 17;
							}
							else if (screensize > 8)
							{
								textScaleSizeFactor = 20;
							}
						}

                        // OnPlatform takes the iOS, Android and Windows Phone values in that
                        // order, so the font is set only on Android. With a factor of 15 and a
                        // TextSizeScale of 1.5 the size becomes 10.
                        if(Device.OnPlatform(false, true, false))
                        {     if (flag){
                                r.FontSize = textScaleSizeFactor / App.Context.TextSizeScale;
                            }
                            else {
                                r.FontSize = textScaleSizeFactor;
                                }
                        }
                        r.CheckedChanged += control.OnCheckedChanged;
                        // Ids start at 0, so this checks the button at position SelectedIndex
                        // during the rebuild.
                        if (id == control.SelectedIndex)
                        {
                            r.Checked = true;
                        }
                        control.rads.Add(r);
                        control.Children.Add(r);
                        id++;
                    }
                }
            }catch(Exception)
            {         
            }
        }

        /// <summary>
        /// Set the status of the radio button checked
        /// </summary>
        private void OnCheckedChanged(object sender, EventArgs<bool> e)
        {
            try
            {
                // Events for a button becoming unchecked return at once, so only a newly checked
                // button drives the group.
                if (!e.Value)
                {
                    return;
                }
                NOVARadioButton r = sender as NOVARadioButton;
                foreach (NOVARadioButton rb in rads)
                {
                    // Ids are compared rather than references; every other button is unchecked,
                    // and the group event fires once, for the matching button, with that button as
                    // sender.
                    if (!r.Id.Equals(rb.Id))
                    {
                        rb.Checked = false;
                    }
                    else
                    {
                        if (CheckedChanged != null)
                        {
                            CheckedChanged(sender, rb.Id);
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        private static void OnSelectedIndexChanged(BindableObject bindable, int oldvalue, int newvalue)
        {
            try
            {
                // -1 leaves the current checks as they are.
                if (newvalue == -1)
                {
                    return;
                }
                NOVARadioGroup control = bindable as NOVARadioGroup;
                foreach (NOVARadioButton rb in control.rads)
                {
                    // Only the matching button is set here; SelectedIndex already holds newvalue
                    // at this point.
                    if (rb.Id == control.SelectedIndex)
                    {
                        rb.Checked = true;
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
