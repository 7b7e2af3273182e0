/*
 * Supplies page code-behind and a value converter for the employee screens. DecimalConverter shows
 * decimals as text and parses edited text back, passing anything it can't handle through
 * unchanged. SampleCheckView only dismisses itself as a modal page. SubmitRequestTimeOffView
 * builds its view model from the request fields, eligibility info and rule id, and binds to it
 * after loading data. It listens for the view model's submit messages only while on screen: it
 * subscribes on each Appearing and unsubscribes on each Disappearing.
 */
using System;

using System.Globalization;
using System.Runtime.CompilerServices;
using CommonUI.Controls;
using CommonUI.Resources;
using CommonUI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    public class DecimalConverter : IValueConverter
    {
        /// <summary>
        /// Decimals become text via ToString(), which formats with the thread's current culture;
        /// any other value, including null, is returned as is.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is decimal)
            {
                return value.ToString();
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The as cast turns a non-string into null, so TryParse fails and the original object
            // is returned. For example, "12.5" yields 12.5m, while "abc" comes back as "abc".
            if(decimal.TryParse(value as string, out var result))
            {
                return result;
            }
            return value;
        }
    }

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SampleCheckView : ContentPage
    {
        public SampleCheckView()
        {
            InitializeComponent();
        }

        private void NOVAButton_Clicked(object sender, EventArgs e)
        {
            // Pops the modal stack, so this page must have been shown with PushModalAsync.
            Navigation.PopModalAsync();
        }
    }

    public partial class SubmitRequestTimeOffView : ContentPage
    {
        SubmitRequestTimeOffViewModel viewModel;
        public SubmitRequestTimeOffView(FenteRio.Data.Models.FMLAModel.FMLARequestFields FMLARequestFields, FenteRio.Data.Models.FMLAModel.FMLARequestEligibilityInfo FMLARequestEligibilityInfo, int ActiveFmlaRuleId)
        {
            try
            {
                viewModel = new SubmitRequestTimeOffViewModel(FMLARequestFields, FMLARequestEligibilityInfo, ActiveFmlaRuleId, Navigation);
                InitializeComponent();
                NavigationPage.SetBackButtonTitle(this, PortableResources.Resources.AppResources.Back);

                LoadData();
                if (viewModel.isIOS) NavigationPage.SetHasNavigationBar(this, false);
            }
            catch (Exception ex)
            {
                // The alert is attached to Appearing so that it shows once the page is displayed.
                viewModel?.PostError(ex);
                Appearing += (sender, e) => {
                    DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.UnexpectedErrorMsg, PortableResources.Resources.AppResources.OK);
                };
            }

            Appearing += (sender, e) =>
            {
                if (viewModel != null) viewModel.MenuTitle = Title;
                // EntryFromMenu is a one-shot flag: when it is set, the title load is skipped and
                // the flag is cleared, so later appearances do load the title.
                if (!App.EntryFromMenu)
                {
                    App.LoadTitle(Title);
                }
                else
                {
                    App.EntryFromMenu = false;
                }

                // Subscribing on every appearance is balanced by unsubscribing on Disappearing,
                // which keeps handlers from stacking up across repeated visits.
                SubscribeMessages();
            };
            Disappearing += (sender, e) =>
            {
                UnsubscribeMessages();
            };
        }
        private void LoadData()
        {
            try
            {
                // Data is initialised before the page binds, so bindings read the loaded values;
                // if InitData throws, BindingContext stays unset.
                viewModel.InitData();
                this.BindingContext = viewModel;
            }
            catch (Exception ex)
            {
                viewModel.PostError(ex);
            }
        }

        private void SubscribeMessages()
        {
            // Both outcomes show an alert and then return to the main page; these message names
            // must match the ones in UnsubscribeMessages.
            MessagingCenter.Subscribe<SubmitRequestTimeOffViewModel>(this, "FMLARequestSubmitSuccess", async sender =>
            {
                await this.DisplayAlert(PortableResources.Resources.AppResources.Success, PortableResources.Resources.AppResources.SubmitTimeOffRequestSuccess, PortableResources.Resources.AppResources.OK);
                await viewModel.CloseScreenToMainPage();
            });
            MessagingCenter.Subscribe<SubmitRequestTimeOffViewModel>(this, "FMLARequestSubmitFailure", async sender =>
            {
                await this.DisplayAlert(PortableResources.Resources.AppResources.Fail, PortableResources.Resources.AppResources.SubmitTimeOffRequestFail, PortableResources.Resources.AppResources.OK);
                await viewModel.CloseScreenToMainPage();
            });
            MessagingCenter.Subscribe<SubmitRequestTimeOffViewModel>(this, "Hamburger", async sender =>
            {
                await Navigation.PopAsync();
            });
        }
        private void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<SubmitRequestTimeOffViewModel>(this, "FMLARequestSubmitSuccess");
            MessagingCenter.Unsubscribe<SubmitRequestTimeOffViewModel>(this, "FMLARequestSubmitFailure");
            MessagingCenter.Unsubscribe<SubmitRequestTimeOffViewModel>(this, "Hamburger");
        }
    }
}
