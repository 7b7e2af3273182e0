/*
 * Backs the employee directory filter screen with two pickers: one for what to search by
 * (location, division, department, job title or supervisor) and one for a value. Choosing a
 * search-by item rebuilds the value list and resets the chosen value to a blank first entry.
 * Filter raises FilterClicked and closes the screen, while Cancel only closes it. The tap command
 * sends "Hamburger" through MessagingCenter.
 */
using static CommonUI.Controls.RensaLio;
using PortableResources.Resources;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;

namespace CommonUI.ViewModels
{
    public class EmployeeDirectoryFilterViewModel : BaseViewModel
    {
        /// <summary>
        /// FilterAction raises this with null event args, so the event itself carries no selection;
        /// handlers can read SelectedSearchBy and SelectedSearchValue from the sender.
        /// </summary>
        public event EventHandler FilterClicked;

        public ObservableCollection<PickerItem> _searchByList;
        private PickerItem _selectedSearchBy;

        public ObservableCollection<PickerItem> _searchValueList;
        private PickerItem _selectedSearchValue;

        private string _MenuTitle;

        public EmployeeDirectoryFilterViewModel(INavigation navigation)
        {
            try
            {
                _navigation = navigation;

                // IDs 1 to 5 identify the criteria; the setter of SelectedSearchBy builds the
                // value list from the chosen item.
                List<PickerItem> createSearchByList = new List<PickerItem>();
                createSearchByList.Add(new PickerItem() { ID = 1, Description = AppResources.Location});
                createSearchByList.Add(new PickerItem() { ID = 2, Description = AppResources.Division });
                createSearchByList.Add(new PickerItem() { ID = 3, Description = AppResources.Department });
                createSearchByList.Add(new PickerItem() { ID = 4, Description = AppResources.JobTitle });
                createSearchByList.Add(new PickerItem() { ID = 5, Description = AppResources.Supervisor });

                SearchByList = new ObservableCollection<PickerItem>(createSearchByList);
                // Assigning through the property instead of the field runs the setter, so the
                // value list and its blank selection exist as soon as the constructor ends.
                SelectedSearchBy = createSearchByList[0];
                
                OnTapCommand = new Command(() =>
                {
                    MessagingCenter.Send(this, "Hamburger");
                });

                FilterAction = new Command(() =>
                {
                    // Handlers run before the screen closes.
                    FilterClicked.Invoke(this, null);
                    CloseScreen();
                });

                CancelAction = new Command(() =>
                {
                    CloseScreen();
                });
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        public ObservableCollection<PickerItem> SearchByList
        {
            get
            {
                return _searchByList;
            }
            set
            {
                _searchByList = value;
                OnPropertyChanged("SearchByList");
            }
        }

        public PickerItem SelectedSearchBy
        {
            get
            {
                return _selectedSearchBy;
            }
            set
            {
                IsBusy = true;

                try
                {
                    // Reselecting an item with the same ID does nothing, which keeps the value
                    // already chosen. The first assignment always passes because the field starts
                    // null.
                    if (_selectedSearchBy == null || SelectedSearchBy.ID != value.ID)
                    {
                        _selectedSearchBy = value;
                        OnPropertyChanged("SelectedSearchBy");

                        List<PickerItem> createSearchValueList;
                        switch (_selectedSearchBy.ID)
                        {
                            case 1:
                                break;

                            case 2:
                                break;

                            case 3:
                                break;

                            case 4:
                                break;

                            case 5:
                                break;

                            default: break;
                        }

                        // The value list always starts with a blank entry of ID 0, which is
                        // selected before the list itself is replaced.
                        createSearchValueList = new List<PickerItem>();
                        createSearchValueList.Add(new PickerItem() { ID = 0, Description = "" });
                        SelectedSearchValue = createSearchValueList[0];

                        // Five numbered entries follow, named from the chosen description. With
                        // Description "Location" they read "Location 1" to "Location 5", with IDs
                        // 1 to 5.
                        for (int i = 1; i <= 5; i++)
                            createSearchValueList.Add(new PickerItem() { ID = i, Description = _selectedSearchBy.Description + " " + i });

                        SearchValueList = new ObservableCollection<PickerItem>(createSearchValueList);
                    }
                }
                catch (Exception ex)
                {
                    DisplayError(AppResources.UnexpectedErrorMsg);
                    PostError(ex);
                }

                // This sits after the try, and the catch doesn't rethrow, so an exception while
                // building the list still clears the busy flag.
                IsBusy = false;
            }
        }


        public ObservableCollection<PickerItem> SearchValueList
        {
            get
            {
                return _searchValueList;
            }
            set
            {
                _searchValueList = value;
                OnPropertyChanged("SearchValueList");
            }
        }

        public PickerItem SelectedSearchValue
        {
            get
            {
                return _selectedSearchValue;
            }
            set
            {
                _selectedSearchValue = value;
                OnPropertyChanged("SelectedSearchValue");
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
        public ICommand CancelAction { get; protected set; }
        public ICommand FilterAction { get; protected set; }
    }
}
