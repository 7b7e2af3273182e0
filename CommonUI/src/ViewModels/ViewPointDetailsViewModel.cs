/*
 * Loads and shows the point entries of one employee under one point rule, both given to the
 * constructor. The constructor stores them, records the platform and wires the tap command.
 * Nothing is fetched until LoadData runs. LoadData marks the model busy around InitData. InitData
 * asks App.Context.GetPointDetails for the employee's iSeq and the rule, gives each row a
 * background colour and an expiry flag, and then publishes the rows through PointList so bound
 * views refresh. A service error is displayed and leaves PointList as it was.
 */
using FenteRio.Data;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.Base;
using FenteRio.Data.Models.EmployeeModel;
using FenteRio.Data.Models.PayCodeModel;
using FenteRio.Data.Models.PointModel;
using FenteRio.Data.Models.WebApiModel;
using PortableResources.Resources;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Point = FenteRio.Data.Models.PointModel.Point;

namespace CommonUI.ViewModels
{
    public class ViewPointDetailsViewModel : BaseViewModel
    {
        /// <summary>
        /// The rule code sent with the employee's iSeq to GetPointDetails; it is set only in the
        /// constructor.
        /// </summary>
        private String _cPointRule;
        private ObservableCollection<Point> _PointList;

        #region Command Handler

        public ICommand OnTapCommand { get; protected set; }

        #endregion

        #region Constructor

        public ViewPointDetailsViewModel(INavigation navigation, Employee pEmployee, String cPointRule)
        {
            try
            {
                this.CheckNetworkStatus();
                _navigation = navigation;

                _selectedEmployeeItem = pEmployee;
                _cPointRule = cPointRule;

                // Device.OnPlatform returns its first argument on iOS, its second on Android and
                // its third on Windows Phone, so isIOS is false only on Android.
                this.isIOS = Device.OnPlatform<bool>(true, false, true);

                OnTapCommand = new Command(() =>
                {
                    // The sender type is part of the message key, so a subscriber must register
                    // for ViewPointDetailsViewModel to receive this "Hamburger".
                    MessagingCenter.Send<ViewPointDetailsViewModel>(this, "Hamburger");
                });
            }
            catch (Exception ex)
            {
                this.DisplayError(AppResources.UnexpectedErrorMsg);
                this.PostError(ex);
            }
        }

        #endregion

        #region InitData

        private async Task InitData()
        {
            try
            {
                // Returns before any request, leaving PointList unchanged.
                if (_terminatePage)
                    return;

                ObservableCollection<Point> tmpPointList = new ObservableCollection<Point>();

                // A null _selectedEmployeeItem makes this line throw, and the catch below reports
                // it as an unexpected error.
                DataResponseList<Point> response = await App.Context.GetPointDetails<Point>(_selectedEmployeeItem.iSeq, _cPointRule);

                if (response._errorCode == ErrorCodes.None)
                    tmpPointList = response.DataList;
                else
                {
                    // Returns without assigning PointList, so rows from an earlier load stay on
                    // screen.
                    this.DisplayError(response._errorCode);
                    return;
                }

                // Indexes 0, 2 and 4 get RegularRowColor and indexes 1 and 3 get
                // AlternateRowColor, which gives striped rows. The colour is stored as a hex
                // string on the row.
                for (int i = 0; i < tmpPointList.Count; i++)
                {
                    if ((i % 2) == 1)
                    {
                        // A missing dictionary key or a value that is not a Color throws here and
                        // is caught below.
                        tmpPointList[i].cRowColor = ((Color)App.MergedDictionary["AlternateRowColor"]).ToHex();
                    }
                    else
                    {
                        tmpPointList[i].cRowColor = ((Color)App.MergedDictionary["RegularRowColor"]).ToHex();
                    }

                    // DateTime.MinValue counts as having no expiry date, so any later date turns
                    // the expiry display on.
                    if (tmpPointList[i].dExpireDate > DateTime.MinValue)
                        tmpPointList[i].isShowExpireDate = true;
                    else
                        tmpPointList[i].isShowExpireDate = false;
                }

                // The list is assigned once, after every row is prepared, so bound views get a
                // single change notification with complete data.
                PointList = tmpPointList;

            }
            catch (Exception ex)
            {
                this.DisplayError(AppResources.UnexpectedErrorMsg);
                this.PostError(ex);
            }
        }

        #endregion

        #region LoadData

        /// <summary>
        /// This method is async void, so callers cannot await it. InitData catches its own
        /// exceptions, which means IsBusy is cleared once it returns.
        /// </summary>
        public async void LoadData()
        {
            this.IsBusy = true;
            await InitData();
            this.IsBusy = false;
        }

        #endregion

        #region Properties

        public ObservableCollection<Point> PointList
        {
            get { return _PointList; }
            set
            {
                _PointList = value;
                OnPropertyChanged("PointList");
            }
        }

        private Employee _selectedEmployeeItem;

        /// <summary>
        /// Changing this value does not reload anything. The new employee is used only by the next
        /// LoadData.
        /// </summary>
        public Employee SelectedEmployeeItem
        {
            set
            {
                _selectedEmployeeItem = value;
                OnPropertyChanged("SelectedEmployeeItem");
            }
            get { return _selectedEmployeeItem; }
        }

        PayCode _selectedPaycode;

        public PayCode SelectedPaycode
        {
            set
            {
                _selectedPaycode = value;
                OnPropertyChanged("SelectedPaycode");
            }
            get { return _selectedPaycode; }
        }

        #endregion

        #region IOS Property
        private bool _isIOS;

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
        #endregion

        #region MenuTitle
        private String _MenuTitle;

        public String MenuTitle
        {
            get { return _MenuTitle; }
            set
            {
                _MenuTitle = value;
                OnPropertyChanged("MenuTitle");
            }
        }
        #endregion

    }
}
