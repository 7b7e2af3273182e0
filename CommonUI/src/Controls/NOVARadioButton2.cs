/*
 * Single option view. A tap on gridOption reads the tapped view's binding context as an
 * ISelectable and marks it selected. It raises SelectionChanged only when the option was not
 * already selected. Read-only state decides whether a tap recognizer is attached and whether both
 * images are enabled, and changing IsReadOnly rebuilds the gestures.
 */
using Xamarin.Forms;
using System;
using FenteRio.DataAccess;

namespace CommonUI.Controls
{
    public partial class NOVARadioButton2 : ContentView
    {
        public event SelectedItemHandler SelectionChanged;
        private bool _isReadOnly = false;
        TapGestureRecognizer tapRecognizer;

        public NOVARadioButton2()
        {
            InitializeComponent();

            this.initTapGestures();
        }

        public NOVARadioButton2(bool readOnly)
        {
            InitializeComponent();
            _isReadOnly = readOnly;
            this.initTapGestures();
        }

        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
            set
            {
                _isReadOnly = value;
                this.initTapGestures();
            }
        }


        private void initTapGestures()
        {
            imgUnselected.IsEnabled = !_isReadOnly;
            imgSelected.IsEnabled = !_isReadOnly;

            tapRecognizer = new TapGestureRecognizer();

            // Clearing first keeps repeated calls, one per IsReadOnly change, from stacking
            // recognizers. In read-only mode the grid is left with none, so taps do nothing.
            gridOption.GestureRecognizers.Clear();
            if (_isReadOnly)
            {
                return;
            }

            this.tapRecognizer.NumberOfTapsRequired = 1;
            this.tapRecognizer.Tapped += TapRecognizer_Tapped;
            this.gridOption.GestureRecognizers.Add(tapRecognizer);
        }

        void TapRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                var bindableObj = sender as BindableObject;
                var selectedItem = bindableObj.BindingContext as CommonUI.Interface.ISelectable;

                if (selectedItem == null || _isReadOnly)
                {
                    return;
                }

                bool wasSelected = selectedItem.IsSelected;

                // Selection only turns on here. Tapping an option that is already selected leaves
                // it selected and raises nothing.
                selectedItem.IsSelected = true;

                if (wasSelected == false) // Only if selection changed
                {
                    if (SelectionChanged != null)
                    {
                        SelectionChanged(selectedItem);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception in the handler goes to PostError and does not reach the gesture
                // system.
                ex.PostError();
            }
        }
    }
}
