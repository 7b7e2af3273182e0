/*
 * Lets the user unregister the device: a password bound through Password is sent when
 * UnregisterDeviceAction runs, and UnregisterDevice calls UnRegisterDevice on the shared
 * App.Context. On success, the app-wide state is rebuilt around a new SQLite-backed data context
 * and the register page is shown. On failure, the returned error code is displayed. IsBusy is
 * cleared on every path, including exceptions.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using CommonUI.ViewModels;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.WebApiModel;
using FenteRio.Data.Models.Base.WebApiModel;
using PortableResources.Resources;
using FenteRio.Data.Models.Base.ClockModel;

namespace TalvaFen.ViewModels
{
    public class UnregisterDeviceViewModel : BaseViewModel
    {
        #region Private variables

        /// <summary>
        /// Stays null until set through Password, and is passed to UnRegisterDevice as it stands.
        /// </summary>
        private string _password = null;

        #endregion

        #region Constructeur

        public UnregisterDeviceViewModel(INavigation navigation)
        {
            try
            {
                this._navigation = navigation;
                // The command wraps an async void method, so Execute returns before the request
                // finishes, and all errors must be handled inside UnregisterDevice.
                UnregisterDeviceAction = new Command(() =>
                {
                    UnregisterDevice();
                });
                
            }
            catch (Exception e)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(e);
            }
        }
#endregion

#region Private methods

        private async void UnregisterDevice()
        {
            try
            {
                IsBusy = true;
                DataResponse<string> lResponse = await App.Context.UnRegisterDevice(_password);
                if (lResponse._errorCode == ErrorCodes.NoError)
                {

                    // The context is replaced before the reset steps below, because the new
                    // Session is assigned to this fresh instance rather than the old one.
                    App.Context = new FenteRio.DataAccess.DataContext(DependencyService.Get<FenteRio.DataAccess.ISQLite>().GetConnection());

                    //New Event - Clear UI To Register And Date The Context
                    {
                        new CommonUI.App(App.Context, false);

                        App.Language = "";
                        App.nPeriodSession = -1;
                        // The new context starts with an empty Session object, so code after
                        // re-registration never sees a null Session.
                        App.Context.Session = new FenteRio.Data.Models.SessionModel.Session();

                        //Reset the settings
                        AppResources.Culture = DependencyService.Get<CommonUI.Interface.ILocalize>().GetCurrentCultureInfo();

                        App.DataSyncProcessStarted = false;

                        //Show the register screen
                        App.loginManager.ShowRegisterPage();
                    }
                }
                else
                {
                    DisplayError(lResponse._errorCode);
                }
                IsBusy = false;
            }
            catch (Exception e)
            {
                IsBusy = false;
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(e);
            }
        }
        #endregion

        #region Public methods

        public ICommand UnregisterDeviceAction { get; protected set; }

        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
                // Raises change notification so bound controls pick up the new value.
                OnPropertyChanged("Password");
            }
        }
        #endregion
              
    }
}
