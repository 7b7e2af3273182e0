/*
 * A Xamarin.Forms content view that exposes in and out punch times as nullable bindable properties
 * and copies each new value into a PunchPanelViewModel it creates itself. The constructor builds
 * that view model from the view's Navigation, then subscribes to the view's own PropertyChanged,
 * so a binding that changes InPunchTime or OutPunchTime is forwarded to the matching view model
 * property.
 */
using System;
using System.Runtime.CompilerServices;
using CommonUI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PunchPanelContentView : ContentView
    {
        PunchPanelViewModel _viewModel;
        public PunchPanelViewModel viewModel
        {
            get
            {
                return _viewModel;
            }
            set
            {
                _viewModel = value;
                // Raising the change lets bindings that target viewModel pick up a replaced
                // instance.
                OnPropertyChanged(nameof(viewModel));
            }
        }

        /// <summary>
        /// The default is null, so the view model receives nothing until a bound value actually
        /// changes.
        /// </summary>
        public static readonly BindableProperty InPunchTimeProperty = BindableProperty.Create(nameof(InPunchTime), typeof(DateTime?), typeof(PunchPanelContentView), null, BindingMode.OneWay);

        public static readonly BindableProperty OutPunchTimeProperty = BindableProperty.Create(nameof(OutPunchTime), typeof(DateTime?), typeof(PunchPanelContentView), null, BindingMode.OneWay);

        public DateTime? InPunchTime
        {
            get { return (DateTime?)GetValue(InPunchTimeProperty); }
            set { SetValue(InPunchTimeProperty, value); }
        }

        public DateTime? OutPunchTime
        {
            get { return (DateTime?)GetValue(OutPunchTimeProperty); }
            set { SetValue(OutPunchTimeProperty, value); }
        }

        public PunchPanelContentView()
        {
            InitializeComponent();
            viewModel = new PunchPanelViewModel(Navigation);
            PropertyChanged += PunchPanelContentView_PropertyChanged;
        }
        /// <summary>
        /// The handler is attached only to this view, so sender is this instance.
        /// </summary>
        private void PunchPanelContentView_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(InPunchTime))
            {
                _viewModel.InPunchTime = (sender as PunchPanelContentView).InPunchTime;
            }
            if (e.PropertyName == nameof(OutPunchTime))
            {
                _viewModel.OutPunchTime = (sender as PunchPanelContentView).OutPunchTime;
            }
        }

    }
}
