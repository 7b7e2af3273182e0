/*
 * Backs a searchable picker of expense categories. InitData fetches every category from the app
 * context and shows them all. Search text then filters them by a case-insensitive substring of the
 * description. Choosing a category raises SelectedExpCatClicked with that category as the sender
 * and then calls CloseScreen, so the caller learns the choice through the event rather than a
 * return value.
 */
using System;
using System.Windows.Input;
using System.Linq;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using FenteRio.Data.Models;
using FenteRio.Data.Enumerations;
using FenteRio.DataAccess;
using CommonUI.Views;
using FenteRio.Data.Models.WebApiModel;
using PortableResources;
using System.Threading.Tasks;
using FenteRio.Data.Models.ExpenseModel;
using FenteRio.Data.Models.GroupModel;




namespace CommonUI.ViewModels
{
    using Resources = PortableResources.Resources;

    public class ExpenseSearchViewModel : BaseViewModel
    {
        private string _searchText;
        private ObservableCollection<ExpenseCategory> _allExpenseCatList;
        private ObservableCollection<ExpenseCategory> _expenseCatList;
        private ExpenseCategory _selectedExpCatValue;
        private bool _isIOS;
        private string _MenuTitle;

        /// <summary>
        /// Raised with the chosen ExpenseCategory as the sender and null event arguments; handlers
        /// must read the choice from the sender.
        /// </summary>
        public event EventHandler SelectedExpCatClicked;

        public ExpenseSearchViewModel(INavigation navigation)
        {
            try
            {
                _navigation = navigation;

                // An empty text shows every category, because Contains("") is true; a null text or
                // an unloaded list leaves the list as it was.
                SearchAction = new Command(() =>
                {
                    if (_allExpenseCatList == null || _searchText == null)
                        return;
                    ExpenseCatList = new ObservableCollection<ExpenseCategory>(_allExpenseCatList.Where(g => g.cDescription.ToUpper().Contains(_searchText.ToUpper())));
                });


                OnTapCommand = new Command(() =>
                {
                    MessagingCenter.Send(this, "Hamburger");
                });
            }
            catch (Exception ex)
            {
                DisplayError(Resources.AppResources.UnexpectedErrorMsg);

                PostError(ex);
            }
        }

        /// <summary>
        /// A failed fetch shows the error code and leaves an empty category list, so search and
        /// selection still work on no entries.
        /// </summary>
        public async Task InitData(int iGroupNum, int pPrimaryGroupNum, int pPrimaryGroupSeq)
        {
            try
            {
                IsBusy = true;

                isIOS = Xamarin.Forms.Device.OnPlatform<bool>(true, false, true);

                DataResponseList<ExpenseCategory> o = await App.Context.GetExpenseCategories<ExpenseCategory>();

                if (o._errorCode == ErrorCodes.SUCCESS)
                {
                    _allExpenseCatList = o.DataList;
                }
                else
                {
                    _allExpenseCatList = new ObservableCollection<ExpenseCategory>();
                    DisplayError(o._errorCode);
                }

                ExpenseCatList = new ObservableCollection<ExpenseCategory>(_allExpenseCatList);

                // IsBusy is also cleared in the catch, so a thrown exception does not leave the
                // page busy.
                IsBusy = false;
            }
            catch (Exception ex)
            {
                IsBusy = false;

                DisplayError(Resources.AppResources.UnexpectedErrorMsg);

                PostError(ex);
            }
        }

        public string SearchText
        {
            get { return _searchText; }
            set
            {
                _searchText = value;



                // Three cases. Empty or null text with a loaded list restores every category.
                // Other text with a loaded list filters by uppercase substring, so "tax" matches
                // "Taxi Fare". With no list loaded, the result is always empty.
                if ((_searchText == "" || _searchText == null) && _allExpenseCatList != null)
                {
                    ExpenseCatList = new ObservableCollection<ExpenseCategory>(_allExpenseCatList);
                }
                else if (_allExpenseCatList != null)
                {
                    ExpenseCatList = new ObservableCollection<ExpenseCategory>(_allExpenseCatList.Where(g => g.cDescription.ToUpper().Contains(_searchText.ToUpper())));
                }
                else
                {
                    ExpenseCatList = new ObservableCollection<ExpenseCategory>();
                }
#pragma warning disable CS0618 // Type or member is obsolete
                OnPropertyChanged("SearchText");
#pragma warning restore CS0618 // Type or member is obsolete
            }
        }

        public ObservableCollection<ExpenseCategory> ExpenseCatList
        {
            get { return _expenseCatList; }
            set
            {
                _expenseCatList = value;
                OnPropertyChanged("ExpenseCatList");
            }
        }



        public ExpenseCategory SelectedExpCatValue
        {
            get
            {
                return _selectedExpCatValue;
            }
            set
            {
                // Null and repeated values are ignored. A new category notifies the binding, fires
                // the event and then closes the screen, in that order, so handlers run before
                // CloseScreen.
                if (_selectedExpCatValue != value && value != null)
                {
                    _selectedExpCatValue = value;
                    OnPropertyChanged("SelectedExpCatValue");

                    SelectedExpCatClicked(_selectedExpCatValue, null);

                    CloseScreen();
                }
            }
        }

        public ICommand SearchAction { get; protected set; }

        public bool isIOS
        {
            get { return _isIOS; }
            set
            {
                _isIOS = value;
                OnPropertyChanged("isIOS");

            }
        }

        public string MenuTitle
        {
            get
            {
                return _MenuTitle;
            }
            set
            {
                _MenuTitle = value;
                OnPropertyChanged("MenuTitle");
            }
        }

        public ICommand OnTapCommand { get; protected set; }
    }
}
