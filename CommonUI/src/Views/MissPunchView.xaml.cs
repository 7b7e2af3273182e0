/*
 * Code-behind for a Xamarin.Forms page that shows missed-punch data in one of two modes, chosen by
 * which constructor is used: the signed-in employee's own timesheet, or a chosen employee's
 * punches for a selected pay period. Each constructor builds a MissPunchViewModel, loads its data,
 * makes it the binding context and attaches Appearing and Disappearing handlers. On each
 * appearance the page restores the view model's page flags and titles and subscribes to
 * MessagingCenter messages. On disappearance it unsubscribes them all, so the page reacts to view
 * model messages only while it is shown. The message handlers either rebind a list view to a view
 * model collection or show an alert.
 */
using System;

using CommonUI.ViewModels;

using PortableResources;
using CommonUI.Controls;
using Xamarin.Forms;
using FenteRio.Data.Enumerations;
using Uid = PortableResources.Resources.AppResources;

namespace CommonUI.Views
{
    public partial class MissPunchView : ContentPage
    {
        /// <summary>
        /// Created in either constructor and shared by every handler below; it is still null if
        /// InitializeComponent or the view model's constructor throws, which is why the catch
        /// blocks use ?. on it.
        /// </summary>
        MissPunchViewModel _viewModel;

        public bool PageShownUp;        
        private int Counter;
        private int TimesheetSeq;
        private DateTime? currentDate;
        /// <summary>
        /// Set to 55 on phones and 75 on tablets; on any other idiom neither branch runs and it
        /// keeps the int default of 0.
        /// </summary>
        private int ListViewCellHeight;

        /// <summary>
        /// Employee mode: the view model gets the profile employee's iSeq and cLogin, a Bi_Monthly
        /// pay period and the "EMPLOYEE" string, and the page starts with Page1 true and Page2
        /// false.
        /// </summary>
        public MissPunchView(string LastPageTitle)
        {
            try
            {
                InitializeComponent();

                if (Device.Idiom == TargetIdiom.Phone)
                {
                    ListViewCellHeight = 55;
                }
                else if (Device.Idiom == TargetIdiom.Tablet)
                {
                    ListViewCellHeight = 75;
                }

                _viewModel = new MissPunchViewModel(Navigation, App.Context.Profile.Employee.iSeq, App.Context.Profile.Employee.cLogin, PayPeriod.Bi_Monthly, "EMPLOYEE");
                _viewModel.Page1 = true;
                _viewModel.Page2 = false;
                _viewModel.LoadData();

                BindingContext = _viewModel;

                // The navigation bar is hidden only when the view model reports iOS; on other
                // platforms it stays visible.
                if (_viewModel.isIOS)
                {
                    NavigationPage.SetHasNavigationBar(this, false);
                }

                NavigationPage.SetBackButtonTitle(this, Uid.Back);

                // Runs on every appearance, including a return from a page pushed on top, so flags
                // and titles are applied again and the subscriptions removed by Disappearing are
                // added back.
                this.Appearing += (sender, e) =>
                {
                    _viewModel.Page1 = true;
                    _viewModel.Page2 = false;
                    _viewModel.MenuTitle = this.Title;
                    _viewModel.PrevPageTitle = LastPageTitle;

                    if (_viewModel.TimesheetList != null)
                    {
                        // Assigning the same collection object to a bindable property again does
                        // not count as a change, so clearing ItemsSource first makes the list read
                        // TimesheetList anew.
                        listView.ItemsSource = null;
                        listView.ItemsSource = _viewModel.TimesheetList;       
                    }

                    _viewModel.IsBusy = false;
                    // Paired with UnsubscribeMessages in Disappearing; together they keep one set
                    // of subscriptions per appearance instead of adding another set each time the
                    // page is shown.
                    SubscribeMessages();
                };

                this.Disappearing += (sender, e) =>
                {
                    UnsubscribeMessages();
                };
            }
            catch (Exception ex)
            {
                // The error is logged through the view model when it exists, and the generic alert
                // is attached to Appearing so that it shows once the page is on screen.
                _viewModel?.PostError(ex);
                this.Appearing += (sender, e) =>
                {
                    this.DisplayAlert(Uid.Error, Uid.UnexpectedErrorMsg, Uid.OK);
                };
            }
        }

        /// <summary>
        /// Review mode: the view model gets the signed-in user's iSeq, the given employee sequence,
        /// the selected pay period, the "EMPLOYEE" string and the employee name, and the page
        /// starts with Page1 false and Page2 true. InitApproveData(true) is called instead of
        /// LoadData.
        /// </summary>
        public MissPunchView(int pIEMPSEQ, PayPeriod _selectedPayPeriodObj, string LastPageTitle, string EmpName)
        {
            try
            {
                InitializeComponent();

                if (Device.Idiom == TargetIdiom.Phone)
                {
                    ListViewCellHeight = 55;
                }
                else if (Device.Idiom == TargetIdiom.Tablet)
                {
                    ListViewCellHeight = 75;
                }

                _viewModel = new MissPunchViewModel(Navigation, App.Context.Profile.User.iSeq, pIEMPSEQ, _selectedPayPeriodObj, "EMPLOYEE", EmpName);
                _viewModel.Page1 = false;
                _viewModel.Page2 = true;
                _viewModel.InitApproveData(true);

                BindingContext = _viewModel;

                if (_viewModel.isIOS)
                {
                    NavigationPage.SetHasNavigationBar(this, false);
                }

                NavigationPage.SetBackButtonTitle(this, Uid.Back);

                // In this mode the menu title is always the ConfirmPunch resource and the previous
                // title is the fixed text "Timesheet". No list is rebound here; the lists change
                // only through the refresh messages.
                this.Appearing += (sender, e) =>
                {
                    _viewModel.Page1 = false;
                    _viewModel.Page2 = true;
                    _viewModel.MenuTitle = Uid.ConfirmPunch;
                    _viewModel.PrevPageTitle = "Timesheet";
                    _viewModel.IsBusy = false;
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
                this.Appearing += (sender, e) =>
                {
                    this.DisplayAlert(Uid.Error, Uid.UnexpectedErrorMsg, Uid.OK);
                };
            }
        }

        /// <summary>
        /// ErrorMessage is accepted from any BaseViewModel and carries the alert text as its string
        /// argument. Every other message is accepted from any MissPunchViewModel instance, not only
        /// this page's own, and carries no argument.
        /// </summary>
        private void SubscribeMessages()
        {
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "ErrorMessage", (sender, arg) =>
            {
                DisplayAlert(Uid.Error, arg, Uid.OK);
            });

            // Removes this page from the navigation stack.
            MessagingCenter.Subscribe<MissPunchViewModel>(this, "Hamburger", async (sender) =>
            {
                await Navigation.PopAsync();
            });
            
            // Each refresh message is tied to one list: RefreshMissPunchList to listView2 and
            // MissPunchDateTimeList, RefreshMissPunchMainList to listView and TimesheetList, and
            // RefreshConfirmPunchList to listView3 and ConfirmPunchList. Each uses the same
            // clear-then-assign rebind.
            MessagingCenter.Subscribe<MissPunchViewModel>(this, "RefreshMissPunchList", (sender) =>
            {
                try
                {
                    listView2.ItemsSource = null;
                    listView2.ItemsSource = _viewModel.MissPunchDateTimeList;
                }
                catch (Exception ex)
                {
                    // A failure inside any handler is logged through the view model and reported
                    // with the generic error alert, so an exception does not escape the message
                    // callback.
                    _viewModel.PostError(ex);
                    DisplayAlert(Uid.Error, Uid.UnexpectedErrorMsg, Uid.OK);
                }
            });

            MessagingCenter.Subscribe<MissPunchViewModel>(this, "RefreshMissPunchMainList", (sender) =>
            {
                try
                {
                    listView.ItemsSource = null;
                    listView.ItemsSource = _viewModel.TimesheetList;
                }
                catch (Exception ex)
                {
                    _viewModel.PostError(ex);
                    DisplayAlert(Uid.Error, Uid.UnexpectedErrorMsg, Uid.OK);
                }
            });

            MessagingCenter.Subscribe<MissPunchViewModel>(this, "RefreshConfirmPunchList", (sender) =>
            {
                try
                {
                    listView3.ItemsSource = null;
                    listView3.ItemsSource = _viewModel.ConfirmPunchList;
                }
                catch (Exception ex)
                {
                    _viewModel.PostError(ex);
                    DisplayAlert(Uid.Error, Uid.UnexpectedErrorMsg, Uid.OK);
                }
            });

            // The handlers from here on only show a fixed resource text for the result of
            // submitting, confirming or unconfirming a punch, or for having no missed punch
            // selected.
            MessagingCenter.Subscribe<MissPunchViewModel>(this, "SubmitSuccess", (sender) =>
            {
                try
                {
                    DisplayAlert(Uid.Message, Uid.MissedPunchSuccess, Uid.OK);
                }
                catch (Exception ex)
                {
                    _viewModel.PostError(ex);
                    DisplayAlert(Uid.Error, Uid.UnexpectedErrorMsg, Uid.OK);
                }
            });
            MessagingCenter.Subscribe<MissPunchViewModel>(this, "SubmitFail", (sender) =>
            {
                try
                {
                    DisplayAlert(Uid.Message, Uid.MissedPunchFail, Uid.OK);
                }
                catch (Exception ex)
                {
                    _viewModel.PostError(ex);
                    DisplayAlert(Uid.Error, Uid.UnexpectedErrorMsg, Uid.OK);
                }
            });

            MessagingCenter.Subscribe<MissPunchViewModel>(this, "ConfirmPunchSuccess", (sender) =>
            {
                try
                {
                    DisplayAlert(Uid.Message, Uid.ConfirmPunchSuccess, Uid.OK);
                }
                catch (Exception ex)
                {
                    _viewModel.PostError(ex);
                    DisplayAlert(Uid.Error, Uid.UnexpectedErrorMsg, Uid.OK);
                }
            });
            MessagingCenter.Subscribe<MissPunchViewModel>(this, "ConfirmPunchFail", (sender) =>
            {
                try
                {
                    DisplayAlert(Uid.Message, Uid.ConfirmPunchFail, Uid.OK);
                }
                catch (Exception ex)
                {
                    _viewModel.PostError(ex);
                    DisplayAlert(Uid.Error, Uid.UnexpectedErrorMsg, Uid.OK);
                }
            });

            MessagingCenter.Subscribe<MissPunchViewModel>(this, "UnconfirmPunchSuccess", (sender) =>
            {
                try
                {
                    DisplayAlert(Uid.Message, Uid.UnconfirmPunchSuccess, Uid.OK);
                }
                catch (Exception ex)
                {
                    _viewModel.PostError(ex);
                    DisplayAlert(Uid.Error, Uid.UnexpectedErrorMsg, Uid.OK);
                }
            });
            MessagingCenter.Subscribe<MissPunchViewModel>(this, "UnconfirmPunchFail", (sender) =>
            {
                try
                {
                    DisplayAlert(Uid.Message, Uid.UnconfirmPunchFail, Uid.OK);
                }
                catch (Exception ex)
                {
                    _viewModel.PostError(ex);
                    DisplayAlert(Uid.Error, Uid.UnexpectedErrorMsg, Uid.OK);
                }
            });
            MessagingCenter.Subscribe<MissPunchViewModel>(this, "NoMissedPunchSelected", (sender) =>
            {
                try
                {
                    DisplayAlert(Uid.Message, Uid.NoMissedPunchSelected, Uid.OK);
                }
                catch (Exception ex)
                {
                    _viewModel.PostError(ex);
                    DisplayAlert(Uid.Error, Uid.UnexpectedErrorMsg, Uid.OK);
                }
            });
        }

        /// <summary>
        /// Each call must use the same type arguments and message name as its Subscribe call,
        /// because MessagingCenter looks up a subscription by all of these. A message added to
        /// SubscribeMessages needs a matching line here, or its handler stays registered after the
        /// page disappears.
        /// </summary>
        private void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "ErrorMessage");
            MessagingCenter.Unsubscribe<MissPunchViewModel>(this, "Hamburger");            
            MessagingCenter.Unsubscribe<MissPunchViewModel>(this, "RefreshMissPunchList");
            MessagingCenter.Unsubscribe<MissPunchViewModel>(this, "RefreshMissPunchMainList");
            MessagingCenter.Unsubscribe<MissPunchViewModel>(this, "RefreshConfirmPunchList");
            MessagingCenter.Unsubscribe<MissPunchViewModel>(this, "SubmitSuccess");
            MessagingCenter.Unsubscribe<MissPunchViewModel>(this, "SubmitFail");
            MessagingCenter.Unsubscribe<MissPunchViewModel>(this, "ConfirmPunchSuccess");
            MessagingCenter.Unsubscribe<MissPunchViewModel>(this, "ConfirmPunchFail");
            MessagingCenter.Unsubscribe<MissPunchViewModel>(this, "UnconfirmPunchSuccess");
            MessagingCenter.Unsubscribe<MissPunchViewModel>(this, "UnconfirmPunchFail");
            MessagingCenter.Unsubscribe<MissPunchViewModel>(this, "NoMissedPunchSelected");
        }
    }
}
