/*
 * Fetches the pay information record through App.Context and exposes it for binding. LoadData sets
 * IsBusy around the request, and only a response whose error code is Success replaces
 * PayInformation. That property's setter raises the change notification the view listens to.
 * IsBusy is cleared on both the normal path and the exception path.
 */
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models;
using WebApiModel = FenteRio.Data.Models.WebApiModel;
using FenteRio.DataAccess;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace CommonUI.ViewModels
{
    public class PayInformationViewModel : BaseViewModel
    {
        #region Fields

        private string _MenuTitle;
        private PayInformationModel.PayInformation _payInformation;

        #endregion Fields


        #region Constructors

        public PayInformationViewModel(INavigation navigation)
        {
            _navigation = navigation;
        }

        #endregion Constructors

        public async Task LoadData()
        {
            try
            {
                // A page marked as terminating skips the request entirely and leaves IsBusy
                // untouched.
                if (_terminatePage)
                {
                    return;
                }

                IsBusy = true;

                WebApiModel.DataResponse<PayInformationModel.PayInformation> payInfo = await App.Context.GetPayInformation();

                // Any other error code leaves the previously loaded PayInformation in place and
                // shows nothing to the user.
                if (payInfo._errorCode == ErrorCodes.Success)
                {
                    PayInformation = payInfo.Data;
                }

                IsBusy = false;
            }
            catch (Exception e)
            {
                // IsBusy is cleared before the error is shown so the busy indicator does not stay
                // on. The exception then goes to PostError after the generic message is displayed.
                IsBusy = false;
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(e);
            }
        }



        #region Properties

        public String MenuTitle
        {
            get { return _MenuTitle; }
            set
            {
                _MenuTitle = value;
                OnPropertyChanged("MenuTitle");
            }
        }






        public PayInformationModel.PayInformation PayInformation
        {
            get { return _payInformation; }
            set { _payInformation = value; OnPropertyChanged("PayInformation"); }
        }

        #endregion Properties
    }
}
