/*
 * Holds the state for a tax settings screen. The constructor creates one FederalTaxViewModel and
 * hands that same instance to every federal W-4 page it pushes, so the federal state lasts between
 * visits. It also wires a tap command that broadcasts "Hamburger" through MessagingCenter.
 * LoadData sets State to a fixed value unless the page is being terminated.
 */
using Xamarin.Forms;
using System.Windows.Input;
using static CommonUI.Utilities.Enumeration;
using FenteRio.Data.Enumerations;
using CommonUI.Views;
using PortableResources.Resources;
using static CommonUI.Utilities.Tools;
using CommonUI.Models;
using CommonUI.Utilities;
using FenteRio.Data.Models.Base.FunctionKeyModel;

namespace CommonUI.ViewModels
{
    public class TaxSettingsViewModel : BaseViewModel
    {
        public FederalTaxViewModel _federalViewModel;
        bool _isIOS;
        string _menuTitle;
        string _state;

        public TaxSettingsViewModel(INavigation navigation)
        {
            _navigation = navigation;
            _federalViewModel = new FederalTaxViewModel(_navigation);
            InitiateMenuCommands();
            IsMasterMode = false;

            // Sends the message with this view model as sender, so subscribers must listen for
            // TaxSettingsViewModel senders.
            OnTapCommand = new Command(() => { MessagingCenter.Send(this, "Hamburger"); });
            OnFederalViewCommand = new Command(() =>
            {
                // The returned task is not awaited, so the command returns before the push
                // completes.
                _navigation.PushAsync(
                    new FederalTaxView(_federalViewModel)
                    { Title = AppResources.FederalW4 });
            });

           OnStateViewCommand  = new Command(() =>
            {
            });


        }



        public void LoadData()
        {

            // When _terminatePage is set, IsBusy and State are left unchanged.
            if (_terminatePage)return;
            IsBusy = true;
            State = "California";
            IsBusy = false;
        }

        public bool isIOS
        {
            set
            {
                _isIOS = value;
                OnPropertyChanged("isIOS");
            }
            get
            {
                return _isIOS;
            }
        }



        public string MenuTitle
        {
            set
            {
                _menuTitle = value;
                OnPropertyChanged("MenuTitle");
            }
            get
            {
                return _menuTitle;
            }
        }

        public string State
        {
            set
            {
                _state = value;
                OnPropertyChanged("State");
            }
            get
            {
                return _state;
            }
        }

        public ICommand OnTapCommand { protected set; get; }
        public ICommand OnFederalViewCommand { protected set; get; }
        public ICommand OnStateViewCommand { protected set; get; }

    }
}
