/*
 * Shows the details of one employee's leave balance for a given paycode, using a
 * ViewAccrualDetailsViewModel built from the employee and paycode as the binding context. The data
 * is loaded once at construction. While the page is visible it shows error messages and pops
 * itself on the view model's Hamburger message.
 */
using CommonUI.ViewModels;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.EmployeeModel;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    public partial class ViewAccrualDetailsView : ContentPage
    {
        private ViewAccrualDetailsViewModel _viewModel;

		public ViewAccrualDetailsView(Employee pEmployee, int nPaycode)
		{
            try
            {
                InitializeComponent();
                _viewModel = new ViewAccrualDetailsViewModel(this.Navigation, pEmployee, nPaycode);
                this.BindingContext = _viewModel;

                if(_viewModel.isIOS)
				{
					NavigationPage.SetHasNavigationBar(this, false);
				}

				NavigationPage.SetBackButtonTitle(this, PortableResources.Resources.AppResources.Back);

                // Unlike the timesheet page, data is loaded after the view model is bound.
                _viewModel.LoadData();

                // Pushes the title on every appearance; this page does not check
                // App.EntryFromMenu.
                this.Appearing += (sender, e) =>
                {
                    _viewModel.MenuTitle = this.Title;
                    App.LoadTitle(this.Title);
                    SubscribeMessages();
                };

                this.Disappearing += (sender, e) =>
                {
                    UnsubscribeMessages();
                };
            }
            catch (Exception ex)
            {
                // The error alert is deferred until the page appears.
                _viewModel?.PostError(ex);

                this.Appearing += (sender, e) =>
                {
                    this.DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.UnexpectedErrorMsg, PortableResources.Resources.AppResources.OK);
                };
            }
		}

        void SubscribeMessages()
        {
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "ErrorMessage", (sender, arg) =>
            {
                this.DisplayAlert(PortableResources.Resources.AppResources.Error, arg, PortableResources.Resources.AppResources.OK);
            });

            MessagingCenter.Subscribe<ViewAccrualDetailsViewModel>(this, "Hamburger", async (sender) =>
            {
                await this.Navigation.PopAsync();
            });
        }

        /// <summary>
        /// Must match the sender types and names used in SubscribeMessages.
        /// </summary>
        void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "ErrorMessage");
            MessagingCenter.Unsubscribe<ViewAccrualDetailsViewModel>(this, "Hamburger");
        }
	}
}
