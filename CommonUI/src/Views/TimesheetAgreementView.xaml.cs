/*
 * Sets up the timesheet agreement page around a view model passed in by the caller, fills its five
 * overtime captions, and turns view-model messages into alerts. The captions start from the app's
 * resource strings. They are then overridden, in order, by the comma-separated overtime captions
 * on the employee profile. Message handlers are added on every Appearing and removed on every
 * Disappearing, so alerts and back navigation only happen while this page is on screen. If setup
 * throws, the error is posted through the view model and a generic error alert waits for
 * Appearing.
 */
using System;
using System.Linq;
using CommonUI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimesheetAgreementView : ContentPage
    {
        /// <summary>
        /// Kept in a field so the Appearing handler and the catch block reach the same view model
        /// that becomes the BindingContext.
        /// </summary>
        TimesheetAgreementViewModel _viewModel;
        public TimesheetAgreementView(TimesheetAgreementViewModel pViewModel)
        {
            try
            {
                InitializeComponent();

                _viewModel = pViewModel;
                BindingContext = _viewModel;

                // Resource defaults go in first so any slot the profile does not supply still has
                // a label. For example, a profile with two captions changes only OT1 and OT2, and
                // OT3 to OT5 keep these values.
                pViewModel.OT1Caption = PortableResources.Resources.AppResources.OT1;
                pViewModel.OT2Caption = PortableResources.Resources.AppResources.OT2;
                pViewModel.OT3Caption = PortableResources.Resources.AppResources.OT3;
                pViewModel.OT4Caption = PortableResources.Resources.AppResources.OT4;
                pViewModel.OT5Caption = PortableResources.Resources.AppResources.OT5;

                // Both the employee and its caption string are checked because either can be
                // missing; in that case all five resource captions stay.
                if (App.Context.Profile.Employee != null
                    && App.Context.Profile.Employee.cOvertimeCaptions != null)
                {
                    // Split does not trim, so "Regular, Double" gives OT1 "Regular" and OT2 "
                    // Double", with the leading space kept.
                    var caption = App.Context.Profile.Employee.cOvertimeCaptions.Split(',').ToList();

                    int i = 0;

                    foreach (var item in caption)
                    {
                        // i counts the position of item, so caption[i] is the current item.
                        // Positions 0 to 4 map onto OT1 to OT5, and pieces from the sixth on match
                        // no case and are ignored.
                        switch (i)
                        {
                            case 0:
                                pViewModel.OT1Caption = caption[i];
                                break;
                            case 1:
                                pViewModel.OT2Caption = caption[i];
                                break;
                            case 2:
                                pViewModel.OT3Caption = caption[i];
                                break;
                            case 3:
                                pViewModel.OT4Caption = caption[i];
                                break;
                            case 4:
                                pViewModel.OT5Caption = caption[i];
                                break;
                        }
                        i += 1;
                    }
                }

                if (_viewModel.isIOS)
                {
                    NavigationPage.SetHasNavigationBar(this, false);
                }
                NavigationPage.SetBackButtonTitle(this, PortableResources.Resources.AppResources.Back);

                // Runs on every showing of the page, not once, so the title is pushed again and
                // handlers are added again after coming back from another page.
                Appearing += (sender, e) =>
                {
                    _viewModel.MenuTitle = this.Title;

                    App.LoadTitle(this.Title);

                    SubscribeMessages();
                };

                // Pairs with the subscription on Appearing; without it, each return to the page
                // would add another set of handlers and show each alert more than once.
                Disappearing += (sender, e) =>
                {
                    UnsubscribeMessages();
                };
            }
            catch (Exception ex)
            {
                _viewModel?.PostError(ex);

                Appearing += (sender, e) =>
                {
                    // Displaying the alert page here rather than inside the viewmodel to ensure that 
                    // the view hierarchy is completely loaded. Was getting the following issue on 
                    // Crashlytics: Java.Lang.RuntimeException
                    // Can't create handler inside thread Thread[Thread-6,5,main] that has not called Looper.prepare()
                    DisplayAlert(
                        PortableResources.Resources.AppResources.Error,
                        PortableResources.Resources.AppResources.UnexpectedErrorMsg,
                        PortableResources.Resources.AppResources.OK);
                };
            }
        }

        private void SubscribeMessages()
        {
            // Typed on BaseViewModel, so it receives error text sent with that sender type, not
            // only from this page's own view model.
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "ErrorMessage", (sender, arg) =>
            {
                DisplayAlert(
                       PortableResources.Resources.AppResources.Error,
                        arg,
                        PortableResources.Resources.AppResources.OK);
            });

            // Approval success and approval error share one title; only the text sent as arg tells
            // them apart. Submission below works the same way.
            MessagingCenter.Subscribe<TimesheetAgreementViewModel, string>(this, "ApproveSuccess", (sender, arg) =>
            {
                DisplayAlert(
                       PortableResources.Resources.AppResources.ApprovalUpdated,
                        arg,
                        PortableResources.Resources.AppResources.OK);
            });

            MessagingCenter.Subscribe<TimesheetAgreementViewModel, string>(this, "ApproveError", (sender, arg) =>
            {
                DisplayAlert(
                       PortableResources.Resources.AppResources.ApprovalUpdated,
                        arg,
                        PortableResources.Resources.AppResources.OK);
            });

            MessagingCenter.Subscribe<TimesheetAgreementViewModel, string>(this, "SubmitSuccess", (sender, arg) =>
            {
                DisplayAlert(
                       PortableResources.Resources.AppResources.SubmittalUpdated,
                        arg,
                        PortableResources.Resources.AppResources.OK);

            });

            MessagingCenter.Subscribe<TimesheetAgreementViewModel, string>(this, "SubmitError", (sender, arg) =>
            {
                DisplayAlert(
                       PortableResources.Resources.AppResources.SubmittalUpdated,
                        arg,
                        PortableResources.Resources.AppResources.OK);
            });

            // Hamburger pops this page off the navigation stack.
            MessagingCenter.Subscribe<TimesheetAgreementViewModel>(this, "Hamburger", async (sender) =>
            {
                await Navigation.PopAsync();
            });

            // Reject messages carry no payload, so both title and text come from resources.
            MessagingCenter.Subscribe<TimesheetAgreementViewModel>(this, "RejectSuccess", (sender) =>
            {
                DisplayAlert(
                    PortableResources.Resources.AppResources.RejectUpdated,
                    PortableResources.Resources.AppResources.RejectSuccessfully,
                    PortableResources.Resources.AppResources.OK);
            });

            MessagingCenter.Subscribe<TimesheetAgreementViewModel>(this, "RejectError", (sender) =>
            {
                DisplayAlert(
                    PortableResources.Resources.AppResources.RejectUpdated,
                    PortableResources.Resources.AppResources.RejectFailed,
                    PortableResources.Resources.AppResources.OK);
            });
        }
        /// <summary>
        /// A handler is removed only by an Unsubscribe with the same sender type, argument type and
        /// message name as its Subscribe.
        /// </summary>
        private void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "ErrorMessage");

            MessagingCenter.Unsubscribe<TimesheetAgreementViewModel, string>(this, "ApproveSuccess");
            MessagingCenter.Unsubscribe<TimesheetAgreementViewModel, string>(this, "ApproveError");

            MessagingCenter.Unsubscribe<TimesheetAgreementViewModel, string>(this, "SubmitSuccess");
            MessagingCenter.Unsubscribe<TimesheetAgreementViewModel, string>(this, "SubmitError");

            MessagingCenter.Unsubscribe<TimesheetAgreementViewModel>(this, "Hamburger");

            MessagingCenter.Unsubscribe<TimesheetAgreementViewModel>(this, "RejectSuccess");
            MessagingCenter.Unsubscribe<TimesheetAgreementViewModel>(this, "RejectError");
        }
    }
}
