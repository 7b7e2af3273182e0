using FenteRio.DataAccess;
using PortableResources.Resources;
using System;
using System.Linq;
using Xamarin.Forms;
using FenteRio.Data.Enumerations;
using FenteRio.Data;
using CommonUI.Interface;

namespace CommonUI
{
    public class App
    {
        public static int ScreenHeight;
        public static int ScreenWidth;

        public static int ScreenHeightwithInches;
        public static int ScreenWidthwithInches;
        public static double ScreenSize;
        public static AppType AppType;

        public static DataContext Context;
		public static ILoginManager loginManager;
        public static bool ShowTitle;
        public static ISaveAndLoad FileAccess;

        /// <summary>
        /// Style resource preparation
        /// </summary>
        public static ResourceDictionary MergedDictionary { get; set; }

		public App(DataContext context, bool ShowTitle)
		{
			Context = context;
			App.ShowTitle = ShowTitle;
            CheckAppType();
            if (!IsClock)
            {
                DataContext.Logger.Context = context;
            }
			ScreenHeight = DependencyService.Get<IDeviceScreenSize>().GetScreenHeight();
			ScreenHeightwithInches = DependencyService.Get<IDeviceScreenSize>().GetScreenHeightwithInches();
			ScreenWidth = DependencyService.Get<IDeviceScreenSize>().GetScreenWidth();
			ScreenWidthwithInches = DependencyService.Get<IDeviceScreenSize>().GetScreenWidthwithInches();
			ScreenSize = DependencyService.Get<IDeviceScreenSize>().GetScreenSize();
			AppType = DependencyService.Get<IAppType>().GetAppType();

			MergedDictionary = Application.Current.Resources.MergedDictionaries.Where(md => md.Source.OriginalString.Equals("/Styles/" + (AppType == AppType.Jalvotro ? "JalvotroStyles" : "NovaStyles") + ".xaml")).FirstOrDefault();
			loginManager = DependencyService.Get<ILoginManager>();
            FileAccess = DependencyService.Get<ISaveAndLoad>();
		}

        private void CheckAppType()
        {
            try
            {
                IsClock = false;
                if (Context.CurrentProfileType == ProfileType.TIME_WEB)
                {
                    IsClock = true;
                }
            }
            catch (Exception ex)
            {
                FenteRio.DataAccess.Tools.PostError(ex, "");
            }

        }
        // Boolean to identify the timesheet details page, to stop pulling data while user is on this page
        // Called when on the Timesheet Detail page, false when pop out to the main page
        public static bool PageActive_TimesheetDetail { get; set; }

        /// <summary>
        /// Set the title bar texts, Android only
        /// </summary>
        public static async void LoadTitle(string Title)
        {
            if (Device.OnPlatform(false, true, false))
            {
                try
                {
                    BackTitleText = AppResources.Back;
                    FunctionNameTitleText = Title.Trim();
                    DependencyService.Get<ITools>().ChangeActionBarTitle(false);
                }
                catch (Exception ex)
                {
                    FenteRio.DataAccess.Tools.PostError(ex, "");
                }
            }
        }

        /// <summary>
        /// Is HR feature enabled
        /// </summary>
        public static bool isHREnabled = true;
        /// <summary>
        /// Show or hide HR profile directory feature
        /// </summary>
        public static bool showDirectory = true;
        /// <summary>
        /// Show profile picture
        /// </summary>
        public static bool showPicture = true;
        /// <summary>
        /// Show profile job title
        /// </summary>
        public static bool showJobTitle = true;
        /// <summary>
        /// Show profile location
        /// </summary>
        public static bool showLocation = true;
        /// <summary>
        /// Show profile phone tile
        /// </summary>
        public static bool showProfilePhone = true;
        /// <summary>
        /// Show profile email tile
        /// </summary>
        public static bool showProfileEmail = true;
        /// <summary>
        /// Show profile title tile
        /// </summary>
        public static bool showProfileTitle = true;
        /// <summary>
        /// Show profile Division tile
        /// </summary>
        public static bool showProfileDivision = true;
        /// <summary>
        /// Show profile Department tile
        /// </summary>
        public static bool showProfileDepartment = true;
        /// <summary>
        /// Show profile Location tile
        /// </summary>
        public static bool showProfileLocation = true;
        /// <summary>
        /// Show profile Supervisor tile
        /// </summary>
        public static bool showProfileSupervisor = true;
        /// <summary>
        /// Order of the profile tile
        /// </summary>
        public static string hrProfileOrder = "PHONE,EMAIL,TITLE,DIVISION,DEPARTMENT,LOCATION,SUPERVISOR";
        /// <summary>
        /// Show paycheck feature
        /// </summary>
        public static bool showPaycheck = true;
        /// <summary>
        /// Show pay information feature
        /// </summary>
        public static bool showPayInformation = true;
        /// <summary>
        /// Show direct deposit feature
        /// </summary>
        public static bool showDirectDeposit = true;
        /// <summary>
        /// Is direct deposit record empty
        /// </summary>
        public static bool isDirectDepositEmpty = false;
        /// <summary>
        /// Is direct deposit pending
        /// </summary>
        public static bool isDirectDepositPending = false;
        /// <summary>
        /// Is direct deposit record editable
        /// </summary>
        public static bool isDirectDepositEditable = true;
        /// <summary>
        /// How many blank direct deposit record is allowed to show
        /// </summary>
        public static int maxDirectDepositAccounts = 4;
        /// <summary>
        /// How account number is masked
        /// </summary>
        public static int accountNumberMask = 0;
        /// <summary>
        /// Can employee change how pay this pay period
        /// </summary>
        public static int allowPartialCheck = 0;
        /// <summary>
        /// Latest selected filing status
        /// </summary>
        public static string filingStatus = "Single";
        /// <summary>
        /// Latest selected allowance number
        /// </summary>
        public static string allowances = "0";
        /// <summary>
        /// Latest selected amount withheld
        /// </summary>
        public static string amountWithheld = "0.00";
        /// <summary>
        /// Latest selected Claim Exemption option
        /// </summary>
        public static bool claimExemption = false;
        /// <summary>
        /// Min direct deposit amount allowed
        /// </summary>
        public static decimal minDDAmount = 75;


        /// <summary>
        /// Show or hide profile announcement, currently only related to PIP, PSA, PIT, PPT
        /// </summary>
        public static bool ShowAnnouncement  = true;

        /// <summary>
        /// The index of the user selected navigation, under phone mode, home page default to 0
        /// </summary>
        public static int SelectedNavigationIndex = 0;

        /// <summary>
        ///  Reuse Last Paycheck Selected
        /// </summary>
        public static int? LastPaycheckSeq = null;

        /// <summary>
        /// Used to track how many times user refreshs their period data
        /// </summary>
        public static int nPeriodSession = -1;

        /// <summary>
        /// Back Text to be displayed on the title bar
        /// </summary>
        public static string BackTitleText = "";
        /// <summary>
        /// Page Text to be displayed on the title bar
        /// </summary>
        public static string FunctionNameTitleText = "";
        /// <summary>
        /// check whether the entry is from menu or not,if from menu then only change the title text
        /// </summary>
        public static bool EntryFromMenu = false;
        /// <summary>
        /// Check whether the user login is for Ac_Times or not.
        /// </summary>
        public static bool IsClock = false;//Can't use App.Context.CurrentProfileType =  DataAccess.Enumerations.ProfileType.Ac_Times as it may change the WS_Version too
        /// <summary>
        /// Status of the Touch Id
        /// </summary>
        public static int TouchIDStatus = 0;
        /// <summary>
        /// used to handle the Offline count value specific to W2W and Phone
        /// </summary>
        public static int? OfflinePunchCount = 0;
    }

    public class CommonUITools
    {
        /// <summary>
        /// Display status of timesheet
        /// </summary>
        /// <param name="nStatus">
        ///     0: Open 
        ///     1: Submitted
        ///     2: Approved
        /// </param>
        /// <returns></returns>
        public static string GetStatusText(int nStatus)
        {
            string sCaption = AppResources.Open;
            try
            {
                if (nStatus == 1)
                {
                    sCaption = AppResources.Submitted;
                }
                else if (nStatus > 1)
                {
                    sCaption = AppResources.Approved;
                }
            }
            catch (Exception ex)
            {
                FenteRio.DataAccess.Tools.PostError(ex, "");
            }

            return sCaption;
        }
    }
}
