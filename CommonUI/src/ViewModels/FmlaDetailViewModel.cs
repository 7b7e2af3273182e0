/*
 * Shows the detail lines of one family-medical-leave case chosen on an earlier screen. The
 * constructor stores the chosen summary and a default date window but loads nothing. InitData,
 * awaited by the caller or run through LoadData, fetches the lines for the summary's request and
 * case IDs and gives each one an image path and an alternating row colour. Setting StartDate or
 * EndDate to a different value runs the load again through LoadData.
 */
using FenteRio.Data;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.FMLAModel;
using FenteRio.Data.Models.WebApiModel;
using FenteRio.DataAccess.Helpers;
using PortableResources.Resources;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace CommonUI.ViewModels
{
    public class FmlaDetailViewModel : BaseViewModel
    {
        private int _IEMPSEQ;

        private string _CEMPID;

        private FMLACasesSummary _pSelectedRecord;

        public IEnumerable<Grouping<int, FMLACasesDetail>> sorted;

        private ObservableCollection<FMLACasesDetail> _fmlaDetail;

        private DateTime _startDate;

        private DateTime _endDate;

        private ObservableCollection<Grouping<int, FMLACasesDetail>> _EmployeesGrouped;

        /// <summary>
        /// Platform image folder from Device.OnPlatform: empty on iOS, "Drawable/" on Android,
        /// "Assets/" on Windows Phone.
        /// </summary>
        public string ImagePath = Device.OnPlatform<string>("", "Drawable/", "Assets/");

        public string CheckBox = Device.OnPlatform<string>("", "Drawable/", "Assets/") + "approval3.png";

        public ICommand FilterDate { get; protected set; }

        public ObservableCollection<FMLACasesDetail> FmlaDetail
        {
            get
            {
                return _fmlaDetail;
            }
            set
            {
                _fmlaDetail = value;
                base.OnPropertyChanged("FmlaDetail");
            }
        }

        public DateTime StartDate
        {
            get
            {
                return this._startDate;
            }
            set
            {
                // Only a real change reloads. LoadData is not awaited, so the notification fires
                // before the new lines arrive.
                if (this._startDate != value)
                {
                    this._startDate = value;
                    LoadData();
                    base.OnPropertyChanged("StartDate");
                }
            }
        }
        public DateTime EndDate
        {
            get
            {
                return this._endDate;
            }
            set
            {
                if (this._endDate != value)
                {
                    this._endDate = value;
                    LoadData();
                    base.OnPropertyChanged("EndDate");
                }
            }
        }

        public ObservableCollection<Grouping<int, FMLACasesDetail>> EmployeesGrouped
        {
            get
            {
                return this._EmployeesGrouped;
            }
            set
            {
                this._EmployeesGrouped = value;
                base.OnPropertyChanged("EmployeesGrouped");

            }
        }
        public bool isIOS
        {
            get
            {
                return _isIOS;
            }
            set
            {
                _isIOS = value;
                OnPropertyChanged("isIOS");
            }
        }
        private bool _isIOS;
        public string MenuTitle
        {
            get
            {
                return this._MenuTitle;
            }
            set
            {
                this._MenuTitle = value;
                base.OnPropertyChanged("MenuTitle");
            }
        }
        private string _MenuTitle;
        public ICommand OnTapCommand { get; protected set; }

        public FmlaDetailViewModel(INavigation navigation, int pIEMPSEQ, string pCEMPID, PayPeriod pSelectedPeriod, FMLACasesSummary pSelectedRecord)
        {
            try
            {
                CheckNetworkStatus();
                _pSelectedRecord = pSelectedRecord;
                _navigation = navigation;
                _IEMPSEQ = pIEMPSEQ;
                _CEMPID = pCEMPID;
                // The backing fields are set directly so the setters' LoadData does not run during
                // construction. The window ends today and starts the day after the same date one
                // month earlier.
                this._startDate = DateTime.Today.AddMonths(-1).AddDays(1);
                this._endDate = DateTime.Today;

                OnTapCommand = new Command(() =>
                {
                    MessagingCenter.Send(this, "Hamburger");
                });
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        public async Task InitData()
        {
            try
            {
                isIOS = Device.OnPlatform<bool>(true, false, true);

                var CurrBegDateTime = StartDate;
                var CurrEndDateTime = EndDate;

                var iReqID = _pSelectedRecord.iReqID;
                // iCaseID is nullable, and .Value throws when it has no value; the catch below
                // then shows the generic error.
                var iCaseId = _pSelectedRecord.iCaseID.Value;

                var fmlaDetail = await App.Context.GetFMLACasesDetail<FMLACasesDetail>(iReqID, iCaseId);
                if (fmlaDetail._errorCode == ErrorCodes.Succeed)
                {
                    FmlaDetail = fmlaDetail.DataList;
                }
                else
                {
                    // After a failure the list is empty, so the loop below does nothing and the
                    // screen shows no lines.
                    FmlaDetail = new ObservableCollection<FMLACasesDetail>();
                    DisplayError(fmlaDetail._errorCode);
                }
                int rowIndex = 0;
                foreach (FMLACasesDetail xAppRow in FmlaDetail)
                {
                    xAppRow.CheckBox1 = ImagePath + "approval3.png";
                    rowIndex++;
                    // rowIndex is counted from 1, so the first, third and fifth rows get
                    // AlternateRowColor and the even rows get RegularRowColor, stored as hex
                    // strings.
                    if (rowIndex % 2 == 1)
                    {
                        xAppRow.rowColor = ((Color)App.MergedDictionary["AlternateRowColor"]).ToHex();
                    }
                    else
                    {
                        xAppRow.rowColor = ((Color)App.MergedDictionary["RegularRowColor"]).ToHex();
                    }
                }
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Wraps InitData in the busy flag. InitData catches its own exceptions, so IsBusy is
        /// always cleared afterwards.
        /// </summary>
        public async void LoadData()
        {
            IsBusy = true;
            await InitData();
            IsBusy = false;
        }
    }
}
