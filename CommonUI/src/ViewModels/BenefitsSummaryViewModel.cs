using System;
using System.Threading.Tasks;
using System.Windows.Input;
using FenteRio.Data;
using FenteRio.Data.Models;
using Xamarin.Forms;
using PortableResources.Resources;
using FenteRio.Data.Models.BenefitSummaryModel;
using FenteRio.Data.Enumerations;
using ShowCostsOptionsTypes = FenteRio.Data.Models.Base.BenefitSummaryModel.ShowCostsOptionsTypes;

namespace CommonUI.ViewModels
{
    /// <summary>
    /// BenefitsSummaryViewModel represents the view model for the Benefits Summary Screen to see
    /// the enrollment plans and contributions of the employee.
    /// </summary>
    public class BenefitsSummaryViewModel : BaseViewModel
    {
        #region Private Properties

        // BenefitSummary object containing all the information we want to show in the Benefits Summary Screen
        private BenefitSummary _benefitSummary;

        #endregion
        #region Public Properties

        // View Model Properties
        private string _MenuTitle;
        public string MenuTitle
        {
            get
            {
                return _MenuTitle;
            }
            set
            {
                _MenuTitle = value;
                OnPropertyChanged("MenuTitle");
            }
        }

        /// <summary>
        /// BenefitSummary property.
        /// </summary>
        public BenefitSummary BenefitSummary
        {
            get
            {
                return _benefitSummary;
            }
            set
            {
                _benefitSummary = value;
                OnPropertyChanged("BenefitSummary");
            }
        }

        //Property for show Employee Contributions
        private bool _showEmployeeContributions;
        public bool ShowEmployeeContributions
        {
            get
            {
                return _showEmployeeContributions;
            }
            set
            {
                _showEmployeeContributions = value;
                OnPropertyChanged("ShowEmployeeContributions");
            }
        }

        //Property for show Company Contributions
        private bool _showCompanyContributions;
        public bool ShowCompanyContributions
        {
            get
            {
                return _showCompanyContributions;
            }
            set
            {
                _showCompanyContributions = value;
                OnPropertyChanged("ShowCompanyContributions");
            }
        }

        //Property for show Total Premium
        private bool _showTotalPremium;
        public bool ShowTotalPremium
        {
            get
            {
                return _showTotalPremium;
            }
            set
            {
                _showTotalPremium = value;
                OnPropertyChanged("ShowTotalPremium");
            }
        }

        //Property for show Summary Section
        private bool _showSummarySection;
        public bool ShowSummarySection
        {
            get
            {
                return _showSummarySection;
            }
            set
            {
                _showSummarySection = value;
                OnPropertyChanged("ShowSummarySection");
            }
        }
        #endregion

        #region Public Properties for Gestures

        /// <summary>
        /// Expand or Collapse Detail Command
        /// </summary>
        public ICommand ExpandCollapseDetailCommand { protected set; get; }

        #endregion

        /// <summary>
        /// Class constructor
        /// </summary>
        public BenefitsSummaryViewModel(INavigation navigation)
        {
            _navigation = navigation;
            DataContext = App.Context;
            ExpandCollapseDetailCommand = new Command<BenefitsSummaryEnrollmentPlansDto>((param) =>
            {
                param.isExpanded = !param.isExpanded;
            });
        }
        #region Private/Public Methods



        /// <summary>
        /// Load the data from the web service.
        /// </summary>
        /// <returns></returns>
        public async Task LoadData()
        {
            try
            {
                if (_terminatePage) return;

                //We're starting the data loading
                IsBusy = true;

                //AutoPost offline punches to server with offline zone device settings
                AutoPostOfflinePunches();

                // We call GetBenefitSummary to get all the information (list and chart) of the benefit summary
                var response = await DataContext.GetBenefitSummary();

                // If we have a successful response
                if (response._errorCode == ErrorCodes.Success)
                {
                    // We get the benefit summary object from the data we returned from the server
                    var benefitSummary = response.Data;

                    switch (benefitSummary.ShowCostsOptions)
                    {
                        case ShowCostsOptionsTypes.All:
                            ShowCompanyContributions = true;
                            ShowEmployeeContributions = true;
                            ShowTotalPremium = false;
                            ShowSummarySection = true;
                            break;
                        case ShowCostsOptionsTypes.CompContributions:
                            ShowCompanyContributions = true;
                            ShowEmployeeContributions = false;
                            ShowTotalPremium = false;
                            ShowSummarySection = true;
                            break;
                        case ShowCostsOptionsTypes.EmpContributions:
                            ShowCompanyContributions = false;
                            ShowEmployeeContributions = true;
                            ShowTotalPremium = false;
                            ShowSummarySection = true;
                            break;
                        case ShowCostsOptionsTypes.TotalPremium:
                            ShowCompanyContributions = false;
                            ShowEmployeeContributions = false;
                            ShowTotalPremium = true;
                            ShowSummarySection = true;
                            break;
                        case ShowCostsOptionsTypes.None:
                            ShowCompanyContributions = false;
                            ShowEmployeeContributions = false;
                            ShowTotalPremium = false;
                            ShowSummarySection = false;
                            break;
                        default:
                            break;
                    }

                    foreach (var benefitSummaryEnrollmentPlan in benefitSummary.GroupedEnrollmentPlans)
                    {
                        foreach (var item in benefitSummaryEnrollmentPlan.EnrollmentPlans)
                        {
                            // Logic for show a message of volume reducing.
                            if (item.HasMessage)
                            {
                                if (item.Enrollment.IsCoverageReducedDueToNoEOI == true) //Adding the string when the IsCoverageReducedDueToNoEOI is true
                                    item.Message = string.Format(AppResources.CoverageReducedMsg, item.Enrollment.Volume?.ToString("C"));

                                else if (item.Enrollment.IsCoverageReducedDueToNoEOI == false && item.Enrollment.ProofOfGoodHealth != null) //Adding the proof of good health and Amount aprroved value when the IsCoverageReducedDueToNoEOI is false
                                    item.Message = string.Format(AppResources.GoodHealthReceivedMsg, item.Enrollment.ProofOfGoodHealth?.ToString("MM/dd/yyyy"), item.Enrollment.AmountApproved?.ToString("C"));
                            }

                            // Pay Period Description
                            switch (item?.Enrollment?.PayPeriod)
                            {
                                case "D":
                                    item.Enrollment.PayPeriodDescription = AppResources.DailyBenefit;
                                    break;
                                case "W":
                                    item.Enrollment.PayPeriodDescription = AppResources.WeeklyBenefit;
                                    break;
                                case "M":
                                    item.Enrollment.PayPeriodDescription = AppResources.MonthlyBenefit;
                                    break;
                                case "Y":
                                    item.Enrollment.PayPeriodDescription = AppResources.YearlyBenefit;
                                    break;
                                default:
                                    break;
                            }
                        }
                    }

                    // We assign the group.
                    BenefitSummary = benefitSummary;
                }

                //And we're done getting information from the server
                IsBusy = false;
            }
            catch (Exception ex)
            {
                IsBusy = false;
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }
        #endregion
    }
}
