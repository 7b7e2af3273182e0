/*
 * View model for the page listing W2 years. LoadData fills W2YearList from the shared data
 * context. Setting SelectedW2Year to a non-zero year opens the details page for that year.
 * Commands open the paperless settings page or go back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using CommonUI.Views;
using Xamarin.Forms;

namespace CommonUI.ViewModels
{
    public class W2ListViewModel : BaseViewModel
    {
        private string _MenuTitle;
        private ObservableCollection<int> _w2YearList;
        private int _selectedW2Year;

        public ICommand PaperlessActionCommand { get; protected set; }

        public ICommand CancelCommand { get; protected set; }

        public W2ListViewModel(INavigation navigation)
        {
            _navigation = navigation;

            // Pushes the paperless settings page on top of this list.
            PaperlessActionCommand = new Command(async () =>
            {
                await _navigation.PushAsync(new W2PaperlessView());
            });

            CancelCommand = new Command(async () =>
            {
                await _navigation.PopAsync();
            });

            DataContext = App.Context;
        }

        public async Task LoadData()
        {
            try
            {
                if (_terminatePage)
                    return;

                // IsBusy is cleared on both the success and failure paths, including when the
                // result is not a success.
                IsBusy = true;
                var dataResult = await DataContext.GetW2Years();

                if (dataResult._errorCode == FenteRio.Data.Enumerations.ErrorCodes.Success)
                {
                    // A null DataList yields an empty list, so the bound view shows no years
                    // instead of failing.
                    List<int> years = dataResult.DataList?.Select(x => x.year).ToList() ?? new List<int>();
                    // A new collection replaces the old one, and the setter's notification updates
                    // the binding.
                    W2YearList = new ObservableCollection<int>(years);
                }

                IsBusy = false;
            }
            catch (Exception ex)
            {
                IsBusy = false;
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        public string MenuTitle
        {
            get { return _MenuTitle; }
            set { _MenuTitle = value; OnPropertyChanged("MenuTitle"); }
        }
        
        public ObservableCollection<int> W2YearList
        {
            get { return _w2YearList; }
            set { _w2YearList = value; OnPropertyChanged("W2YearList"); }
        }
        
        public int SelectedW2Year
        {
            get { return _selectedW2Year; }
            set
            {
                _selectedW2Year = value;
            
                // Zero is treated as "no selection". Any other value pushes a new details page,
                // even if the same year is chosen again. The push is not awaited, so the change
                // notification is raised right away.
                if (_selectedW2Year != 0)
                {
                    _navigation.PushAsync(new W2DetailsView(_selectedW2Year));
                }
                
                OnPropertyChanged("SelectedW2Year");
            }
        }
    }
}
