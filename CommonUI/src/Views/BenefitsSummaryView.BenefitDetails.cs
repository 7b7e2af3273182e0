using CommonUI.Providers;
using CommonUI.ViewModels;
using Syncfusion.SfChart.XForms;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views {
    /// <summary>  
    /// <para>
    ///  MyHealthCare Mobile App: To show Benefit Summary Detail 
    ///  Class is written to handled events which executes when data when elements displayed with Benefit Summary data.
    ///  This class handles page actions and its relevant data displayed in Detail View 
    ///  To add any additional functionality buttons and events can be added under this class.
    /// </para>
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BenefitsSummaryView : ContentPage {

        #region This region contains private properties
        int optCount = 0;
        int expCount = 0;
        int colchartdrawpoint = 1;
        int progressstartpoint = 1;
        bool iseffectplaying = false;
        string sound = "<audio controls=" +"\"controls\""+ "> " +
            "<source src=\"BenefitsSummary_Documents/PointSoundEffect.wav\" type=\"audio/wav\">"+
            "</audio>";
        bool animateBenefits = false;
        #endregion

        #region This region contains page constructors
        /// <summary>  
        /// <para>
        ///  Initialized the Internal component on the Xamarin screen.
        ///  Calls GetBenefitDetails for loading Deductible and Out of Pocket amount
        /// </para>
        /// <code>
        /// This default page has an single constructor  that overrides the default ContentPage Constructor
        /// with the base method.
        ///  InitializeComponent method added in the base constructor to initialize the components in Xamarin UI screen.
        ///  GetBenefitDetails method added in the base constructor to fill up the data in all the labels and execute
        ///  View model class.
        /// </code>
        /// </summary>
        /// <param name="benefitSummaryDetailList">List of  Benefit Summary Details which contains the list of Deductible and Out of
        /// Pocket data.</param>
        /// <param name="viewModel">Pass this view model from previous page</param>
        /// <seealso cref="BenefitSummaryDetailList"/>
        /// <seealso cref="GetBenefitDetails"/>
        public BenefitsSummaryView(List<BenefitSummaryDetailList> benefitSummaryDetailList, BenefitsSummaryViewModel viewModel) {
            InitializeComponent();
            GetBenefitDetails(benefitSummaryDetailList, viewModel);
            CustomNavBarButton.IsVisible = false;
        }
        #endregion

        #region Orientation handling
        protected override void OnSizeAllocated(double width, double height) {
            base.OnSizeAllocated(width, height);

            if (Device.Idiom == TargetIdiom.Phone)
                MainGrid.FlowDirection = FlowDirection.LeftToRight;
        }

        #endregion


        #region Back Icon click
        /// <summary>  
        /// <para>
        /// Handles the click action to navigate back to coverage summary page                    
        /// </para>
        /// </summary>
        private async void onBackClicked(object obj, EventArgs args) {
            try {
                await Navigation.PopAsync();
                NavigationPage.SetHasNavigationBar(this, false);
                
            }
            catch (Exception ex) {
                await App.Current.MainPage.DisplayAlert("MyHealthCare", "Something went wrong. Please try again later.", AppResources.OkButton);
            }
        }
        #endregion

        #region Click on Learn More under row details on up arrow
        /// <summary>  
        /// <para>
        /// Handles the click action to see the  more detail about deductible
        /// or out of pocket row details.
        /// </para>
        /// </summary>
        private async void learnMoreHandler(object sender, EventArgs e) {
            await Browser.OpenAsync(new Uri("https://benefits-stage.example"), new BrowserLaunchOptions {
                LaunchMode = BrowserLaunchMode.SystemPreferred,
                TitleMode = BrowserTitleMode.Show,
                PreferredToolbarColor = CommonUI.App.chromeBrowserToolBarColor(),
                PreferredControlColor = CommonUI.App.chromeBrowserControlColor()
            });
        }
        #endregion

        #region This region binds the Deductible and Out of pocket data
        /// <summary>  
        /// <para>
        ///GetBenefitDetails: Reads the Deductible and Out of pocket data from the 
        ///benefit summary list and sizes the progress indicator from it.
        /// Then, it assigns the view model's benefit values as items source 
        /// of the Xamarin UI Screen. 
        /// </para>
        /// </summary>
        ///  <param name="benefitSummaryDetailList">
        ///   list of  Benefit Summary Details which contains the list of Deductible and Out of
        ///  Pocket data.
        ///</param>
        ///  <param name="viewModel">
        ///  Pass this view model from previous page
        ///</param>
        public void GetBenefitDetails(List<BenefitSummaryDetailList> benefitSummaryDetailList, BenefitsSummaryViewModel viewModel) {
            //Bind Labels
            Title = AppResources.BenefitsSummaryTitle;
            investmentCaptionSummary.Text = AppResources.InvestmentCaptionSummary;
            investmentbenefittext.Text = AppResources.InvestmentImagetag;
            closenote.Text = AppResources.CloseactionText;
            learnmore.Text = AppResources.Learnmore;

            //Read deductible and out of pocket data and bind it to respective List
            List<BenefitSummaryDetailList> benefitsCount = benefitSummaryDetailList.Where(m => m.Section.Equals(AppResources.BenefitTypeDeducible) || m.Section.Equals(AppResources.BenefitTypeOutOfPocket)).ToList();

            int[] totalln = new int[benefitsCount.Count];
            int i = 0;
            foreach (BenefitSummaryDetailList item in benefitsCount) {
                totalln[i] = Convert.ToInt32(item.BalanceCount);
                i++;
            }
            int finallength = totalln.Length > 0 ? totalln.Max() : 0;
            progressIndicator.HeightRequest = finallength * 79;

            int invcount =  viewModel.BenefitsTypeVaulelist.Where(m => m.Description.Contains(AppResources.InvestmentImagetag)).Count();
            investmentBenefitsCount.Text = invcount.ToString();
            BenefitStack.ItemsSource = viewModel.Benefitvalue;
            AcessilbilityLabels();
            
        }
        private void AcessilbilityLabels() {
            SetAccessilbiltyPropertiesToAll(AppResources.BenefitsSummaryTitle, null, null);
        }
        #endregion
    }
}
