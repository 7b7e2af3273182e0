/*
 * View model for the setting that chooses online-only W2 delivery. LoadData reads the payroll
 * account options and copies onlineOnlyW2 into the bindable OnlineOnlyW2. SaveCommand writes that
 * flag back and sends a MessagingCenter message reporting success or error. Whatever the outcome,
 * it then closes the page.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using FenteRio.Data.Models.PayrollUserOptionsModel;
using Xamarin.Forms;

namespace CommonUI.ViewModels
{
    public class W2PaperlessViewModel : BaseViewModel
    {
        /// <summary>
        /// LoadData does not assign this field. It copies only onlineOnlyW2 from the loaded
        /// options.
        /// </summary>
        public PayrollAccountOptions _accountOptions;
        private bool _OnlineOnlyW2;
        private string _MenuTitle;


        public ICommand OnTapCommand { get; protected set; }

        public ICommand SaveCommand { get; protected set; }

        public ICommand CancelCommand { get; protected set; }

        public W2PaperlessViewModel(INavigation navigation)
        {
            _navigation = navigation;

            OnTapCommand = new Command(async () =>
            {
                await _navigation.PopAsync();
            });

            SaveCommand = new Command(async () =>
            {
                // Set before the try block, then cleared after it, whether or not the save threw.
                IsBusy = true;

                // Without stored options, a new PayrollAccountOptions is sent that carries just
                // the onlineOnlyW2 flag.
                if (_accountOptions == null)
                {
                    _accountOptions = new PayrollAccountOptions();
                }

                _accountOptions.onlineOnlyW2 = OnlineOnlyW2;

                try
                {
                    var dataResult = await DataContext.SavePayrollAccountOptions(_accountOptions);

                    if (dataResult._errorCode == FenteRio.Data.Enumerations.ErrorCodes.Success)
                    {
                        // Subscribers must listen for this view model type as sender and the exact
                        // message names "SaveSuccess" or "SaveError".
                        MessagingCenter.Send(this, "SaveSuccess");
                    }
                    else
                    {
                        MessagingCenter.Send(this, "SaveError");
                    }
                }
                catch (Exception ex)
                {
                    DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                    PostError(ex);
                }

                IsBusy = false;

                // The page is popped after a success, a reported error or an exception alike.
                await _navigation.PopAsync();
            });

            CancelCommand = new Command(async () =>
            {
                await _navigation.PopAsync();
            });

            // Assigned at the end of the constructor. The commands read DataContext only when they
            // run, so it is set before they can use it.
            DataContext = App.Context;
        }

        public async Task LoadData()
        {
            try
            {
                if (_terminatePage)
                    return;

                // IsBusy is cleared on both paths. A non-success result leaves OnlineOnlyW2 at its
                // current value.
                IsBusy = true;
                var dataResult = await DataContext.GetPayrollAccountOptions();

                if (dataResult._errorCode == FenteRio.Data.Enumerations.ErrorCodes.Success)
                {
                    PayrollAccountOptions payrollAccountOptions = dataResult.Data;

                    OnlineOnlyW2 = payrollAccountOptions.onlineOnlyW2;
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

        public bool OnlineOnlyW2
        {
            get { return _OnlineOnlyW2; }
            set { _OnlineOnlyW2 = value; OnPropertyChanged("OnlineOnlyW2"); }
        }

        public string MenuTitle
        {
            get { return _MenuTitle; }
            set { _MenuTitle = value; OnPropertyChanged("MenuTitle"); }
        }
    }
}
