/*
 * Shows the detail view for one selected expense sheet. It builds an ExpenseDetailsViewModel from
 * the signed-in manager's user record or from the employee record, depending on the current
 * profile type. The page calls LoadData on every appearance, so the data is reloaded each time the
 * page comes back into view. Error alerts and the Hamburger pop are subscribed while the page is
 * visible and removed when it disappears.
 */
using System;
using FenteRio.Data.Enumerations;
using CommonUI.Controls;
using CommonUI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    /// <summary>
    /// Class For ExpenseDetailsView.xaml
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpenseDetailsView : ContentPage
    {
        ExpenseDetailsViewModel _viewModel;

        public ExpenseDetailsView(FenteRio.Data.Models.ExpenseModel.ExpenseSheet pSelectedRecord)
        {
            try
            {
                InitializeComponent();
                // OnPlatform takes its iOS, Android and WinPhone values in that order, so the
                // navigation bar is hidden on iOS and Windows Phone but kept on Android.
                if (Device.OnPlatform(true, false, true))
                {
                    Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
                }

                // Managers are identified by App.Context.Profile.User and everyone else by
                // Profile.Employee. Both paths pass PayPeriod.One and the selected sheet.
                if (App.Context.CurrentProfileType == ProfileType.Manager)
                    _viewModel = new ExpenseDetailsViewModel(this.Navigation, App.Context.Profile.User.iSeq, App.Context.Profile.User.cLogin, PayPeriod.One, pSelectedRecord);
                else
                    _viewModel = new ExpenseDetailsViewModel(this.Navigation, App.Context.Profile.Employee.iSeq, App.Context.Profile.Employee.cLogin, PayPeriod.One, pSelectedRecord);

                this.BindingContext = _viewModel;

                Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, PortableResources.Resources.AppResources.Back);

                if (App.Context.Profile.Employee != null)
                {
                    // A setting of 0 puts the login first, so login E17 gives "[E17] " followed by
                    // the name. Any other value puts the name first, with the login in brackets
                    // after it.
                    if (App.Context.Settings.nEmployeeDisplayEnum == 0)
                        this.Title = "[" + App.Context.Profile.Employee.cLogin + "] " + App.Context.Profile.Employee.cName;
                    else
                        this.Title = App.Context.Profile.Employee.cName + " [" + App.Context.Profile.Employee.cLogin + "]";
                }

                this.Appearing += (sender, e) =>
                {

                    _viewModel.MenuTitle = this.Title;
                    App.LoadTitle(this.Title);
                    // The reload happens after MenuTitle and the shared title are set, and it runs
                    // on every appearance.
                    _viewModel.LoadData();

                    if (_viewModel.isIOS)
                        Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);

                    SubscribeMessages();
                };

                this.Disappearing += (sender, e) =>
                {
                    UnsubscribeMessages();
                };
            }
            catch (Exception ex)
            {
                _viewModel?.PostError(ex);
                this.Appearing += (sender, e) => DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.UnexpectedErrorMsg, PortableResources.Resources.AppResources.OK);
            }
        }
        private void SubscribeMessages()
        {
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "ErrorMessage", (sender, arg) => {
                DisplayAlert(PortableResources.Resources.AppResources.Error, arg, PortableResources.Resources.AppResources.OK);
            });
            MessagingCenter.Subscribe<ExpenseDetailsViewModel>(this, "Hamburger", async (sender) => {
                await Navigation.PopAsync();
            });

        }

        private void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "ErrorMessage");
            MessagingCenter.Unsubscribe<ExpenseDetailsViewModel>(this, "Hamburger");
        }
    }
}
