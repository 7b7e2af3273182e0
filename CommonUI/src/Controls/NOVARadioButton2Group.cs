/*
 * Option group that builds one NOVARadioButton2 per option of an iOptionGroup inside panelItems.
 * It turns a child's selection into the group's SelectedItem, SelectedIndex and SelectionChanged
 * event. OnBindingContextChanged is the single rebuild routine. It runs on binding-context changes
 * and again whenever ItemsSource or SelectedIndex change, and each time it discards and recreates
 * every child. Read-only state is passed to each child when it is created, and pushed to existing
 * children when IsReadOnly changes.
 */
using Xamarin.Forms;
using System;
using FenteRio.DataAccess;

namespace CommonUI.Controls
{
    public partial class NOVARadioButton2Group : ContentView
    {
        public event SelectedItemHandler SelectionChanged;
        private bool _isReadOnly = false;

        public NOVARadioButton2Group()
        {
            try
            {
                InitializeComponent();

                init_instance();
            }
            catch (Exception ex)
            {
                ex.PostError();
            }
        }

        public NOVARadioButton2Group(bool Readonly)
        {
            InitializeComponent();
            _isReadOnly = Readonly;
            init_instance();
        }

        public static readonly BindableProperty ItemSourceProperty =
                BindableProperty.Create<NOVARadioButton2Group, ControlBases.iOptionGroup>(p => p.ItemsSource,
                                                                                                    default(ControlBases.iOptionGroup),
                                                                                                    BindingMode.TwoWay,
                                                                                                    null,
                                                                                                    OnItemSourceChanged);


        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create<NOVARadioButton2Group, int>(p => p.SelectedIndex, -1, BindingMode.TwoWay, null, OnSelectedItimeChanged);

        /// <summary>
        /// Setting the same value again raises no further change. The real effect is a full rebuild
        /// of the children whenever SelectedIndex changes, including the change made in
        /// OnSelectionChanged.
        /// </summary>
        private static void OnSelectedItimeChanged(BindableObject bindable, int oldValue, int newValue)
        {
            NOVARadioButton2Group optionGroup = bindable as NOVARadioButton2Group;
            if (optionGroup == null)
            {
                return;
            }

            optionGroup.SelectedIndex = newValue;
            optionGroup.OnBindingContextChanged();
        }

        /// <summary>
        /// Only a non-null, non-empty group triggers a rebuild, so setting null or an empty group
        /// keeps the previous children on screen. Writing the same value back does not re-enter
        /// this callback.
        /// </summary>
        private static void OnItemSourceChanged(BindableObject bindable, ControlBases.iOptionGroup oldValue, ControlBases.iOptionGroup newValue)
        {
            NOVARadioButton2Group optionGroup = bindable as NOVARadioButton2Group;
            if (optionGroup == null)
            {
                return;
            }

            if (newValue != null && newValue.Count > 0)
            {
                optionGroup.ItemsSource = newValue;
                optionGroup.OnBindingContextChanged();
            }
        }

        private void init_instance()
        {


        }

        public ControlBases.iOptionGroup ItemsSource
        {
            get { return (ControlBases.iOptionGroup)GetValue(ItemSourceProperty); }
            set { SetValue(ItemSourceProperty, value); }
        }

        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        public Color TextColor { get; set; }

        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
            set
            {
                _isReadOnly = value;
                this.InitOptionControls();
            }

        }

        private void InitOptionControls()
        {
            // Each child's IsReadOnly setter re-creates its tap gesture, so switching the group
            // takes effect at once without a rebuild.
            foreach (Xamarin.Forms.View view in panelItems.Children)
            {
                var _Nova_RadioButton = view as CommonUI.Controls.NOVARadioButton2;
                if (_Nova_RadioButton != null)
                {
                    _Nova_RadioButton.IsReadOnly = _isReadOnly;
                }
            }

        }
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Nothing is built while panelItems is not yet assigned.
            if (panelItems == null)
            {
                return;
            }

            panelItems.Children.Clear();

            var optionsSource = this.ItemsSource;
            if (optionsSource == null)
            {
                return;
            }

            foreach (var option in optionsSource)
            {
                // The option becomes the child's binding context, which the child's tap handler
                // reads back as the ISelectable.
                var optionControl = new NOVARadioButton2(_isReadOnly)
                {
                    BindingContext = option,
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.FillAndExpand,

                };

                optionControl.SelectionChanged += OnSelectionChanged;
                panelItems.Children.Add(optionControl);
            }
        }

        /// <summary>
        /// A child calls this after marking its option selected. It records that option as the
        /// group's SelectedItem and finds its position by reference. It then stores SelectedIndex,
        /// which rebuilds the children, and finally forwards the event.
        /// </summary>
        private void OnSelectionChanged(CommonUI.Interface.ISelectable selectedItem)
        {
            if (ItemsSource == null)
            {
                return;
            }

            this.ItemsSource.SelectedItem = selectedItem;

            var index = -1;
            // The index starts at -1 and goes up before each comparison, so with options A, B, C a
            // tap on B stops at 1.
            foreach (ControlBases.iOption option in this.ItemsSource)
            {
                index = index + 1;
                if (option == selectedItem)
                {


                    break;
                }
            }


            this.SelectedIndex = index;
            if (SelectionChanged != null)
            {
                SelectionChanged(selectedItem);
            }
        }
    }
}
