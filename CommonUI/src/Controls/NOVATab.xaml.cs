/*
 * A Xamarin.Forms tab strip that shows up to three tabs from a bindable collection of TabItem
 * objects. Setting TabList, in code or through a binding, runs LoadTabs. LoadTabs hides the three
 * fixed views Tab1 to Tab3, rebuilds one equal-width grid column per item and binds the first
 * three items to those views. TabClickedCommand, when run with a TabItem, deselects every selected
 * item, selects that one and passes it on to TabSelectedCommand. Each TabItem takes its colours
 * from the app's merged resource dictionary and changes them when its selection changes.
 */
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CommonUI.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NOVATab : ContentView
    {
        public NOVATab()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds one Star column per item but has only three views to place, so four items give
        /// four equal columns with the fourth left empty.
        /// </summary>
        private void LoadTabs()
        {
            // Hiding all three views first means a shorter or null list leaves no view from an
            // earlier list showing.
            Tab1.IsVisible = false;
            Tab2.IsVisible = false;
            Tab3.IsVisible = false;
            if (null == TabList)
                return;
            // Clearing first keeps repeated loads from piling up extra columns.
            TabGrid.ColumnDefinitions.Clear();
            for (int x = 0; x < TabList.Count; x++)
            {
                TabGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                // Maps the zero-based index to a tab number, so x = 1 shows Tab2 in column 1.
                switch (x + 1)
                {
                    case 1:
                        Tab1.IsVisible = true;
                        Tab1.BindingContext = TabList[x];
                        Grid.SetColumn(Tab1, x);
                        break;
                    case 2:
                        Tab2.IsVisible = true;
                        Tab2.BindingContext = TabList[x];
                        Grid.SetColumn(Tab2, x);
                        break;
                    case 3:
                        Tab3.IsVisible = true;
                        Tab3.BindingContext = TabList[x];
                        Grid.SetColumn(Tab3, x);
                        break;
                }
            }
        }

        /// <summary>
        /// Observable tab model whose BackgroundColor and TextColor follow IsSelected, so bound
        /// views restyle when the selection changes.
        /// </summary>
        public class TabItem : INotifyPropertyChanged
        {
            /// <summary>
            /// The starting colours are the same as the unselected colours set by IsSelected.
            /// </summary>
            private Color _backgroundColor = (Color)App.MergedDictionary["TabBackground"];
            private Color _textColor = (Color)App.MergedDictionary["DefaultText"];
            bool _isSelected;
            public string Name { get; set; }

            public string DisplayText { get; set; }

            public bool IsSelected
            {
                get => _isSelected;
                set
                {
                    // The colour setters raise their own change events before IsSelected does, and
                    // events are raised even when the value has not changed.
                    _isSelected = value;
                    if (value)
                    {
                        BackgroundColor = (Color)App.MergedDictionary["TabSelectedBackground"];
                        TextColor = (Color)App.MergedDictionary["Link"];
                    }
                    else
                    {
                        BackgroundColor = (Color)App.MergedDictionary["TabBackground"];
                        TextColor = (Color)App.MergedDictionary["DefaultText"];
                    }
                    OnPropertyChanged(nameof(IsSelected));
                }
            }

            public Color BackgroundColor
            {
                get => _backgroundColor;
                set
                {
                    _backgroundColor = value;
                    OnPropertyChanged(nameof(BackgroundColor));
                }
            }

            public Color TextColor
            {
                get => _textColor;
                set
                {
                    _textColor = value;
                    OnPropertyChanged(nameof(TextColor));
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;

            protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
            {
                // Copying the delegate to a local keeps an unsubscribe on another thread from
                // nulling it between the check and the call.
                var handler = PropertyChanged;
                handler?.Invoke
                    (this, new PropertyChangedEventArgs(propertyName));
            }
        }

        //Any bindable property you want to expose
        //must be backed by a static bindable property
        public static readonly BindableProperty TabListProperty =
            BindableProperty.Create(
                nameof(TabList), typeof(ObservableCollection<TabItem>), typeof(NOVATab), null, BindingMode.OneWay, null, OnEventNameChanged);

        /// <summary>
        /// A binding updates the stored value without going through the CLR setter, so this
        /// callback calls the setter to make LoadTabs run.
        /// </summary>
        private static void OnEventNameChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (NOVATab)bindable;
            control.TabList = (ObservableCollection<TabItem>)newValue;
        }

        public ObservableCollection<TabItem> TabList
        {
            get => (ObservableCollection<TabItem>)GetValue(TabListProperty);
            set
            {
                SetValue(TabListProperty, value);
                LoadTabs();
            }
        }

        public static readonly BindableProperty TabSelectedCommandProperty =
            BindableProperty.Create(nameof(TabSelectedCommand), typeof(ICommand), typeof(NOVATab), null);

        public ICommand TabSelectedCommand
        {
            get { return (ICommand)GetValue(TabSelectedCommandProperty); }
            set { SetValue(TabSelectedCommandProperty, value); }
        }
        public static readonly BindableProperty SelectedTabProperty =
            BindableProperty.Create(nameof(SelectedTab), typeof(string), typeof(NOVATab), null, BindingMode.OneWay);

        public string SelectedTab
        {
            get { return (string)GetValue(SelectedTabProperty); }
            set { SetValue(SelectedTabProperty, value); }
        }


        /// <summary>
        /// Each read builds a new Command instance.
        /// </summary>
        public Command TabClickedCommand
        {
            get
            {
                return new Command<TabItem>((tab) =>
                {
                    // ToList takes a snapshot of the selected items before any of them change.
                    foreach (var item in TabList.Where(x => x.IsSelected).ToList())
                    {
                        item.IsSelected = false;
                    }

                    tab.IsSelected = true;
                    // The tapped item is handed on only when a command is set and its CanExecute
                    // accepts that item.
                    if (TabSelectedCommand != null && TabSelectedCommand.CanExecute(tab))
                    {
                        TabSelectedCommand.Execute(tab);
                    }
                });
            }
        }
    }
}
