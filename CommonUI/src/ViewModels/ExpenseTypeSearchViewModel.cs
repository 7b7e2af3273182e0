/*
 * Shows the list of expense types, narrows it by description as the user searches, reports the
 * selected type to the caller and then closes the screen. InitData loads the types once into a
 * master list sorted by code. ExpenseTypeList is always rebuilt as a new collection, either a full
 * copy or a filtered subset, so the master list is never altered by filtering. Setting SearchText
 * filters at once, and SearchAction applies the same filter again on demand.
 */
using FenteRio.Data;
using FenteRio.Data.Enumerations;
using PortableResources.Resources;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CommonUI.Views;
using Xamarin.Forms;
using System.Windows.Input;
using FenteRio.Data.Models.ExpenseModel;
using FenteRio.Data.Models.GroupModel;

namespace CommonUI.ViewModels
{
    public class ExpenseTypeSearchViewModel : BaseViewModel
    {
        private string _searchText;
        ObservableCollection<ExpenseType> _allExpenseTypeList;
        ObservableCollection<ExpenseType> _expenseTypeList;
        ExpenseType _selectedExpTypeValue;
        private bool _isIOS;
        private string _MenuTitle;

        public ExpenseTypeSearchViewModel(INavigation navigation)
        {
            try
            {
                _navigation = navigation;

                SearchAction = new Command(() =>
                {
                    // An empty search, or a list not yet loaded by InitData, leaves the displayed
                    // list unchanged.
                    if (string.IsNullOrEmpty(_searchText) || _allExpenseTypeList == null)
                        return;
                    // Matching is case-insensitive because both sides are upper-cased; for
                    // example, "tax" matches "Taxi fare".
                    ExpenseTypeList = new ObservableCollection<ExpenseType>(_allExpenseTypeList.Where(g => g.cDescription.ToUpper().Contains(_searchText.ToUpper())));
                });

                OnTapCommand = new Command(() =>
                {
                    MessagingCenter.Send<ExpenseTypeSearchViewModel>(this, "Hamburger");
                });
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        public async Task InitData(int iGroupNum, int pPrimaryGroupNum, int pPrimaryGroupSeq)
        {
            try
            {
                IsBusy = true;

                isIOS = Device.OnPlatform<bool>(true, false, true); 

                // On failure an empty master list is used and the error code is shown, so the
                // search setters still have a non-null list to work from.
                var response = await App.Context.GetExpenseTypes<ExpenseType>();
                if (response._errorCode == ErrorCodes.NoError)
                {
                    // Sorted by cCode; the filters keep this order because Where preserves the
                    // source order.
                    _allExpenseTypeList = new ObservableCollection<ExpenseType>(response.DataList.OrderBy(x => x.cCode));
                }
                else
                {
                    _allExpenseTypeList = new ObservableCollection<ExpenseType>();
                    DisplayError(response._errorCode);
                }

                // A copy is used so later replacements of ExpenseTypeList never touch the master
                // list.
                ExpenseTypeList = new ObservableCollection<ExpenseType>(_allExpenseTypeList);
                IsBusy = false;
            }
            catch (Exception ex)
            {
                // Clears the busy flag on failure too, so the indicator does not stay on.
                IsBusy = false;
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        public string SearchText
        {
            get
            {
                return _searchText;
            }
            set
            {
                _searchText = value;
                // Clearing the search restores the full list; before InitData has loaded, any text
                // yields an empty list.
                if ((_searchText == "" || _searchText == null) && _allExpenseTypeList != null)
                {
                    ExpenseTypeList = new ObservableCollection<ExpenseType>(_allExpenseTypeList);
                }
                else if (_allExpenseTypeList != null)
                {
                    ExpenseTypeList = new ObservableCollection<ExpenseType>(_allExpenseTypeList.Where(g => g.cDescription.ToUpper().Contains(_searchText.ToUpper())));
                }
                else
                {
                    ExpenseTypeList = new ObservableCollection<ExpenseType>();
                }
                OnPropertyChanged("SearchText");
            }
        }

        /// Expense Type list shown in the search view
        /// 
        public ObservableCollection<ExpenseType> ExpenseTypeList
        {
            get { return _expenseTypeList; }
            set
            {
                _expenseTypeList = value;
                OnPropertyChanged(nameof(ExpenseTypeList));
            }
        }

        /// Raised when an Expense Type is selected
        /// 
        public event EventHandler SelectedExpTypeClicked;

        public ExpenseType SelectedExpTypeValue
        {
            get { return _selectedExpTypeValue; }
            set
            {
                // Ignores null and a repeat of the current item, so a list control clearing its
                // selection does not fire the event again. A new pick raises
                // SelectedExpTypeClicked with the type as sender and null arguments, then closes
                // the screen. A subscriber must be attached before any selection is made.
                if (_selectedExpTypeValue != value && value != null)
                {
                    _selectedExpTypeValue = value;
                    OnPropertyChanged(nameof(SelectedExpTypeValue));

                    SelectedExpTypeClicked(_selectedExpTypeValue, null);

                    CloseScreen();
                }
            }
        }
        public bool isIOS
        {
            get { return _isIOS; }
            set
            {
                _isIOS = value;
                OnPropertyChanged(nameof(isIOS));
            }
        }

        #region Event Handlers

        public ICommand OnTapCommand { protected set; get; }

        #region HamburgerMenu
        public string MenuTitle
        {
            get { return _MenuTitle; }
            set
            {
                _MenuTitle = value;
                OnPropertyChanged(nameof(MenuTitle));
            }
        }
        #endregion
        public ICommand SearchAction { protected set; get; }
        #endregion
    }
}
