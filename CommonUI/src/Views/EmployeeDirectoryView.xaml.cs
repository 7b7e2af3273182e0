/*
 * The page's constructor wires navigation, title, binding and the tap handler. If construction
 * throws, the error is posted when a view model exists, and an alert is shown when the page
 * appears instead. Appearing subscribes to the "ErrorMessage" message from any BaseViewModel, then
 * starts LoadData without awaiting it, then sets PageShownUp. Disappearing reverses the
 * subscription and clears the flag. Any "ErrorMessage" sent while loading after the subscription
 * is shown as an alert.
 */
using System;
using CommonUI.ViewModels;
using FenteRio.Data.Models.EmployeeModel;
using PortableResources.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    /// <summary>
    /// The company directory (and, from My Team, the direct reports): search, filter and a paged list of
    /// employees; a tap opens the employee's HR profile.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeDirectoryView : ContentPage
    {
        EmployeeDirectoryViewModel _viewModel;
        /// <summary>
        /// This is true from the end of the Appearing handler until Disappearing, and false before
        /// the first appearance.
        /// </summary>
        public bool PageShownUp;

        public EmployeeDirectoryView()
        {
            try
            {
                InitializeComponent();
                _viewModel = new EmployeeDirectoryViewModel(Navigation);
                if (Device.RuntimePlatform == Device.iOS)
                {
                    NavigationPage.SetHasNavigationBar(this, false);
                }
                NavigationPage.SetBackButtonTitle(this, AppResources.Back);
                Title = AppResources.CompanyDirectory;
                BindingContext = _viewModel;
                EmployeeListView.ItemTapped += EmployeeListView_ItemTapped;

                // The subscription comes before LoadData, so error messages raised during the load
                // are already being listened for.
                Appearing += (sender, e) =>
                {
                    _viewModel.MenuTitle = Title;
                    if (!App.EntryFromMenu)
                    {
                        App.LoadTitle(Title);
                    }
                    else
                    {
                        App.EntryFromMenu = false;
                    }
                    SubscribeMessages();
                    _viewModel.LoadData();
                    PageShownUp = true;
                };

                Disappearing += (sender, e) =>
                {
                    UnsubscribeMessages();
                    PageShownUp = false;
                };
            }
            catch (Exception ex)
            {
                // The null check matters because the exception can occur before _viewModel is
                // assigned, for example inside InitializeComponent. In that case nothing is posted
                // and only the alert appears.
                _viewModel?.PostError(ex);
                Appearing += (sender, e) =>
                {
                    DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
                };
            }
        }

        /// <summary>
        /// Opens the HR profile of the tapped employee.
        /// </summary>
        async void EmployeeListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Items that are not EmployeeHRProfile are ignored, so such a tap does nothing.
            if (e.Item is EmployeeHRProfile employee)
            {
                await Navigation.PushAsync(new EmployeeHRProfileView(employee) { Title = AppResources.HRProfile });
            }
        }

        void SubscribeMessages()
        {
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "ErrorMessage", (sender, arg) =>
            {
                DisplayAlert(AppResources.Error, arg, AppResources.OK);
            });
        }

        void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "ErrorMessage");
        }
    }
}
