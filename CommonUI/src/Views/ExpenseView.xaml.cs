/*
 * Runs the expense screen, either for the signed-in profile or for an employee passed in by the
 * caller, and binds the page to a new ExpenseViewModel. Each time the page appears it reloads
 * data, refreshes the menu title and registers message handlers. Each time it disappears it
 * removes those handlers and clears the view model's busy and add-expense flags. A change to the
 * start or end date reloads data through the view model, except for the first date event after
 * construction. Setup errors are posted through the view model and reported with an alert once the
 * page appears.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CommonUI.Controls;
using CommonUI.ViewModels;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.TimesheetModel;
using PortableResources;

namespace CommonUI.Views
{
    public partial class ExpenseView : ContentPage
    {
        ExpenseViewModel _viewModel;
        /// <summary>
        /// Both date pickers share this flag. The first DateSelected raised by either picker only
        /// clears it, and every later selection reloads data. Disappearing also clears it, so after
        /// the user leaves and comes back, every date change reloads.
        /// </summary>
        bool FirstEntry = true;
        public ExpenseView()
        {
            try
            {
                InitializeComponent();

                // A manager profile builds the view model from the signed-in user's sequence and
                // login. Any other profile uses the employee record. Both start with a weekly pay
                // period.
                if (App.Context.CurrentProfileType == ProfileType.Manager)
                {
                    _viewModel = new ExpenseViewModel(Navigation, App.Context.Profile.User.iSeq, App.Context.Profile.User.cLogin, PayPeriod.Weekly);
                }
                else
                {
                    _viewModel = new ExpenseViewModel(Navigation, App.Context.Profile.Employee.iSeq, App.Context.Profile.Employee.cLogin, PayPeriod.Weekly);
                }

                if (_viewModel.isIOS)
                {
                    NavigationPage.SetHasNavigationBar(this, false);
                }

                BindingContext = _viewModel;

                StartDatePicker.DateSelected += (sender, e) =>
                {
                    if (!FirstEntry)
                    {
                        _viewModel.LoadDataFromDataChange();
                    }
                    else
                    {
                        FirstEntry = false;
                    }
                };

                EndDatePicker.DateSelected += (sender, e) =>
                {
                    if (!FirstEntry)
                    {
                        _viewModel.LoadDataFromDataChange();
                    }
                    else
                    {
                        FirstEntry = false;
                    }
                };

                NavigationPage.SetBackButtonTitle(this, PortableResources.Resources.AppResources.Back);

                // The title is set only when an employee record exists. An nEmployeeDisplayEnum of
                // 0 gives "[login] name", and any other value gives "name [login]".
                if ((App.Context.Profile.Employee) != null)
                {
                    if (App.Context.Settings.nEmployeeDisplayEnum == 0)
                    {
                        Title = "[" + App.Context.Profile.Employee.cLogin + "] " + App.Context.Profile.Employee.cName;
                    }
                    else
                    {
                        Title = App.Context.Profile.Employee.cName + " [" + App.Context.Profile.Employee.cLogin + "]";
                    }
                }

                this.Appearing += (sender, e) =>
                {
                    // EntryFromMenu acts as a one-shot flag. When it is set, this appearance skips
                    // App.LoadTitle and clears the flag, so the following appearance loads the
                    // title again.
                    if (!App.EntryFromMenu)
                    {
                        App.LoadTitle(this.Title);
                    }
                    else
                    {
                        App.EntryFromMenu = false;
                    }

                    // LoadData runs on every appearance, not only the first, so the data is
                    // refreshed whenever the user returns to this page.
                    _viewModel.LoadData();
                    _viewModel.MenuTitle = this.Title;

                    if (_viewModel.isIOS)
                    {
                        NavigationPage.SetHasNavigationBar(this, false);
                    }

                    // These handlers are removed in Disappearing, so they are active only while
                    // the page is on screen.
                    SubscribeMessages();

                    _viewModel.SetHamburgerOrBackVisibility(this);
                };
                this.Disappearing += (sender, e) =>
                {
                    // Clearing these flags means that the next time the page appears, the view
                    // model does not start out marked busy or in the middle of adding an expense.
                    FirstEntry = false;
                    UnsubscribeMessages();
                    _viewModel.IsBusy = false;
                    _viewModel.bProcessingAddExpense = false;
                };

            }
            catch (Exception e)
            {
                // _viewModel is still null if InitializeComponent or the view model constructor
                // threw, so the call is null-conditional. The alert handler is attached to
                // Appearing and runs on each appearance.
                _viewModel?.PostError(e);
                this.Appearing += (sender, eventArgs) => DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.UnexpectedErrorMsg, PortableResources.Resources.AppResources.OK);
            }
        }

        /// <summary>
        /// Opens the screen for an employee and pay period chosen by the caller, optionally with a
        /// timesheet detail handed to the view model. The title is always "[id] first last", and
        /// this overload attaches no date-picker handlers.
        /// </summary>
        public ExpenseView(int iEmpSeq, string cEmpId, string cEmpFirstName, string cEmpLastName, PayPeriod pSelectedPeriod, TimesheetDetail objTimesheetDetail = null)
        {
            try
            {
                InitializeComponent();

                _viewModel = new ExpenseViewModel(Navigation, iEmpSeq, cEmpId, pSelectedPeriod, objTimesheetDetail);
                BindingContext = _viewModel;

                NavigationPage.SetBackButtonTitle(this, PortableResources.Resources.AppResources.Back);

                Title = "[" + cEmpId + "] " + cEmpFirstName + " " + cEmpLastName;

                this.Appearing += (sender, e) =>
                {
                    if (!App.EntryFromMenu)
                    {
                        App.LoadTitle(this.Title);
                    }
                    else
                    {
                        App.EntryFromMenu = false;
                    }

                    _viewModel.LoadData();
                    _viewModel.MenuTitle = this.Title;

                    if (_viewModel.isIOS)
                    {
                        NavigationPage.SetHasNavigationBar(this, false);
                    }

                    SubscribeMessages();

                    _viewModel.SetHamburgerOrBackVisibility(this);
                };
                this.Disappearing += (sender, e) =>
                {
                    FirstEntry = false;
                    UnsubscribeMessages();
                    _viewModel.IsBusy = false;
                    _viewModel.bProcessingAddExpense = false;
                };
            }
            catch (Exception e)
            {
                _viewModel?.PostError(e);
                this.Appearing += (sender, eventArgs) => DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.UnexpectedErrorMsg, PortableResources.Resources.AppResources.OK);
            }
        }

        // Events
        private void SubscribeMessages()
        {
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "ErrorMessage", (sender, arg) =>
            {
                DisplayAlert(PortableResources.Resources.AppResources.Error, arg, PortableResources.Resources.AppResources.OK);
            });
            MessagingCenter.Subscribe<ExpenseViewModel>(this, "Hamburger", async (sender) =>
            {
                await Navigation.PopAsync();
            });

            // Offline punch upload results: success shows the text sent with the message, and
            // failure shows a fixed resource message.
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "PostOfflinePunchSuccess", (sender, arg) =>
            {
                DisplayAlert(PortableResources.Resources.AppResources.Success, arg, PortableResources.Resources.AppResources.OK);
            });
            MessagingCenter.Subscribe<BaseViewModel>(this, "PostOfflinePunchError", (sender) =>
            {
                DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.PunchesUploadedErrorAlert, PortableResources.Resources.AppResources.OK);
            });
        }
        private void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "ErrorMessage");
            MessagingCenter.Unsubscribe<ExpenseViewModel>(this, "Hamburger");
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "PostOfflinePunchSuccess");
            MessagingCenter.Unsubscribe<BaseViewModel>(this, "PostOfflinePunchError");
        }
    }
}
