/*
 * Runs a registration verification page bound to a RegisterProcessViewModel built from the login
 * manager passed in. Message subscriptions live only while the page is visible, and the view model
 * fills two radio groups by sending "Picker" and "PickerNEWS". When the user picks an option, the
 * selection handlers index into the view model's parallel template arrays and set the masked
 * value, prompt text and Next-button state. The page hides the navigation bar while it is shown.
 * At construction it shows a notice and calls the app's exit routine when the device model is not
 * in an accepted list.
 */
using CommonUI.Controls;
using CommonUI.Interface;
using CommonUI.ViewModels;
using TalvaFen.ViewModels;
using PortableResources.Resources;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalvaFen.Views
{
    public partial class RegisterProcessView : ContentPage
    {
        /// <summary>
        /// Created in the constructor and dereferenced without null checks by every handler below.
        /// </summary>
        private RegisterProcessViewModel viewModel;

        public RegisterProcessView(TalvaFen.Interface.ILoginManager ILM)
        {
            try
            {
                InitializeComponent();
                viewModel = new RegisterProcessViewModel(ILM);
                BindingContext = viewModel;
            }
            catch (Exception ex)
            {
                // Null-conditional because the failure may have come from InitializeComponent
                // before the view model was created; the alert is deferred to Appearing so it
                // shows once the page is on screen.
                viewModel?.PostError(ex);
                Appearing += (sender, e) => {
                    DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
                };
            }
            // Registered outside the try, so it is attached whether or not construction succeeded.
            // Subscribing comes before the device check, so the "UntrustedDevice" message sent
            // next reaches this page's own handler.
            Appearing += (sender, e) =>
            {
                SubscribeMessages();
                if (viewModel.IsDeviceValid() == false)
                {
                    MessagingCenter.Send(viewModel, "UntrustedDevice");
                }
            };
            // Pairs with the subscribe in Appearing, so each visible period has one set of active
            // handlers.
            Disappearing += (sender, e) =>
            {
                UnsubscribeMessages();
            };
            // Accepted models are two exact names or any model containing the third name. Any
            // other device gets the authorization alert and the exit call. The alert is not
            // awaited, so the exit call starts right after the alert is shown.
            if (App.DeviceModel != "CipherLab RS30" && App.DeviceModel != "RS50" && !App.DeviceModel.Contains("RS51"))
            {
                DisplayAlert(AppResources.DeviceAuthorization, AppResources.UnauthorizedDeviceMessage, AppResources.OK);
                App.ClockApp.Exit(App.AppExitingTimeout);
            }

        }


        protected override void OnAppearing()
        {
            base.OnAppearing();
            NavigationPage.SetHasNavigationBar(this, false);
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            NavigationPage.SetHasNavigationBar(this, true);
        }
        /// <summary>
        /// Handles the contact-option group, whose items come from cTemplate1. The chosen label's
        /// index in cTemplate1 selects matching entries in nTemplate1 (type code) and cTemplate
        /// (full value), so the three arrays must stay aligned. Type 0 sets nEmailOrPhone to 1,
        /// types 1 and 2 set it to 2, and any other code leaves it unchanged.
        /// </summary>
        void OnRadioSelected(ISelectable selectedItem)
        {
            try
            {
                if (selectedItem == null)
                {
                    return;
                }
                // A label absent from cTemplate1 gives -1, and the indexing below then throws into
                // the catch.
                viewModel.nTemplateCode = Array.IndexOf(viewModel.cTemplate1, selectedItem.Label);

                if (viewModel.nTemplate1[viewModel.nTemplateCode] == 0) { viewModel.nEmailOrPhone = 1; }
                else if (viewModel.nTemplate1[viewModel.nTemplateCode] == 1 ||
                         viewModel.nTemplate1[viewModel.nTemplateCode] == 2) { viewModel.nEmailOrPhone = 2; }

                viewModel.cTemplateSelected = viewModel.cTemplate[viewModel.nTemplateCode];

                string cTempSelected = viewModel.cTemplateSelected;
                // Clears the previous entry and disables Next whenever the choice changes.
                viewModel.cEntered = "";
                viewModel.btnNext = false;

                // Last two characters of the full value; for example "5550123" gives "23", which
                // is quoted in the phone prompt.
                string cLastTwoDigits = cTempSelected.Substring(cTempSelected.Length - 2);

                if (viewModel.nEmailOrPhone == 1)
                {
                    viewModel.EmailOnly = true;

                    string cIDPortion = cTempSelected.Substring(0, cTempSelected.IndexOf("@"));
                    string cFirst2 = cIDPortion.Substring(0, 2);

                    viewModel.cMaskValue = cIDPortion.Substring(2);
                    viewModel.cMaskValue1 = cIDPortion;
                    viewModel.cEntered = cFirst2;
                    viewModel.txtSend = $"To verify that this is your email address, complete the hidden part including '{cFirst2}', and click 'Next' to receive your code:";
                }
                else
                {
                    viewModel.EmailOnly = false;
                    // The last four characters become both mask values, so "5550123" gives "0123";
                    // a value shorter than four characters throws.
                    viewModel.cMaskValue = cTempSelected.Substring(cTempSelected.Length - 4);
                    viewModel.cMaskValue1 = viewModel.cMaskValue;
                    viewModel.txtSend = $"To verify that this is your phone number, enter the last 4 digits including {cLastTwoDigits}, and click 'Next' to receive your code:";
                }
                // Runs for both branches and overwrites the cEntered set in the email branch, so
                // cEntered always ends equal to cMaskValue1.
                viewModel.cEntered = viewModel.cMaskValue1;
            }
            catch (Exception ex)
            {
                viewModel.PostError(ex);
                DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);

            }
        }
        /// <summary>
        /// Handles the second group, built from cTemplateNEWS. It records the chosen index and
        /// value, clears the entry and enables Next at once, with no masking step.
        /// </summary>
        void OnNEWSRadioSelected(ISelectable selectedItem)
        {
            try
            {
                if (selectedItem == null)
                {
                    return;
                }
                viewModel.nNEWSTemplateCode = Array.IndexOf(viewModel.cTemplateNEWS, selectedItem.Label);
                viewModel.cNEWSTemplateSelected = viewModel.cTemplateNEWS[viewModel.nNEWSTemplateCode];

                viewModel.cEntered = "";
                viewModel.btnNext = true;

            }
            catch (Exception ex)
            {
                viewModel.PostError(ex);
                DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);

            }
        }


        #region Messages 


        /// <summary>
        /// Every subscription uses this page as subscriber. Each key and its type arguments must
        /// match the removal in UnsubscribeMessages and the view model's send.
        /// </summary>
        private void SubscribeMessages()
        {
            //messages from framework     
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "ErrorMessage", (sender, arg) =>
            {
                DisplayAlert(AppResources.Error, arg, AppResources.OK);

            }
            , null);

            MessagingCenter.Subscribe<RegisterProcessViewModel>(this, "Picker", sender =>
            {
                // Fills the group from cTemplate1, the same array OnRadioSelected searches for the
                // clicked label.
                pRadioButton.ItemsSource = viewModel.GetOptionGroup(viewModel.cTemplate1);
                pRadioButton.IsEnabled = true;
                pRadioButton.MinimumHeightRequest = 35;
            }
    , null);

            MessagingCenter.Subscribe<RegisterProcessViewModel>(this, "PickerNEWS", sender =>
            {
                pRadioButtonNEWS.ItemsSource = viewModel.GetOptionGroup(viewModel.cTemplateNEWS);
                pRadioButtonNEWS.IsEnabled = true;
                pRadioButtonNEWS.MinimumHeightRequest = 35;
            }
    , null);

            MessagingCenter.Subscribe<RegisterProcessViewModel>(this, "Error", sender =>
            {
                // Takes the text from the view model's errorMessage rather than from a message
                // argument.
                DisplayAlert("Error", viewModel.errorMessage, "OK");
            }
    , null);

            MessagingCenter.Subscribe<RegisterProcessViewModel>(this, "UntrustedDevice", sender =>
            {
                // Also triggered by this page's own Appearing handler when IsDeviceValid returns
                // false.
                DisplayAlert(AppResources.UntrustedDevice, AppResources.UntrustedDeviceMsg, AppResources.OK);


            }
    , null);
        }

        /// <summary>
        /// Each removal must use the same key and generic arguments as its subscription, or that
        /// handler stays registered.
        /// </summary>
        private void UnsubscribeMessages()
        {
            //messages from framework
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "ErrorMessage");
            MessagingCenter.Unsubscribe<RegisterProcessViewModel>(this, "Picker");
            MessagingCenter.Unsubscribe<RegisterProcessViewModel>(this, "PickerNEWS");
            MessagingCenter.Unsubscribe<RegisterProcessViewModel>(this, "Error");
            MessagingCenter.Unsubscribe<RegisterProcessViewModel>(this, "UntrustedDevice");



        }
        #endregion
    }
}
