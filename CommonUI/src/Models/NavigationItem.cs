using System.ComponentModel;
using FenteRio.Data.Models.FunctionKeyModel;

namespace CommonUI.Models
{
    /// <summary>
    /// One entry of the navigation lists: the bottom tabs, the more menu, the profile and sub-navigation
    /// menus and the time dashboard's more list. Index is a MobileNavigationIndex, a menu number or a
    /// function key's nCode; FunctionKey is the key the entry opens, when it opens one.
    /// </summary>
    public class NavigationItem : INotifyPropertyChanged
    {
        private bool _isEnabled = true;
        private bool _isSelected;

        public event PropertyChangedEventHandler PropertyChanged;

        public int Index { get; set; }
        public string Text { get; set; }
        public string AutomationId { get; set; }

        /// <summary>
        /// The icon: a glyph of the font family.
        /// </summary>
        public string ImageCode { get; set; }
        public string FontFamily { get; set; }

        public FunctionKey FunctionKey { get; set; }

        /// <summary>
        /// False while the entry can't be used (most need the server).
        /// </summary>
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                OnPropertyChanged(nameof(IsEnabled));
            }
        }

        /// <summary>
        /// The tab the user is on.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        void OnPropertyChanged(string pName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(pName));
        }
    }
}
