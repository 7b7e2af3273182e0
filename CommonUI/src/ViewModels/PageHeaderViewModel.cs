/*
 * Header bar commands: the profile tap opens the profile page, and the notification tap opens
 * messages only when workforce management is active.
 */
using System.Windows.Input;
using CommonUI.Controls;
using CommonUI.Models;
using CommonUI.Views;
using FenteRio.Data.Enumerations;
using Xamarin.Forms;

namespace CommonUI.ViewModels
{
    public class PageHeaderViewModel : BaseViewModel
    {
        private bool _hasWFM;

        public bool HasWFM
        {
            get { return _hasWFM; }
            set
            {
                _hasWFM = value;
                OnPropertyChanged(nameof(HasWFM));
            }
        }

        public ICommand ProfileTapCommand { get; set; }

        public ICommand NotificationTapCommand { get; set; }

        public PageHeaderViewModel(INavigation navigation)
        {
            _navigation = navigation;

            // For FLEX apps this follows the DorneNia provisioning flag; for any other app type it
            // is true only when the app is DorneNia itself.
            HasWFM = (App.AppType == AppType.FLEX ? App.Context.Provisioning.dorneniaEnabled : App.AppType == AppType.DorneNia);

            #region Command Binding
            ProfileTapCommand = new Command(() =>
            {
                App.SelectedNavigationIndex = -2;
                App.loginManager.SetMasterDetailPage(new NavigationPage(new ProfileView()));
            });

            NotificationTapCommand = new Command(() =>
            {
                // When HasWFM is false the tap does nothing.
                if (HasWFM)
                {
                    App.SelectedNavigationIndex = -2;
                    App.loginManager.SetMasterDetailPage(new NavigationPage(new MessagesView(-1, false)));
                }
            });
            #endregion
        }
    }
}
