/*
 * Loads the accrual detail rows for one employee and one pay code and prepares them for display.
 * The constructor only stores the employee and pay code and wires the hamburger command; nothing
 * is fetched until LoadData, which keeps IsBusy set around InitData. InitData requests the
 * details, gives rows alternating colors, decides per row which hour columns are shown, and takes
 * SelectedPaycode from the first row. A failing error code shows the error and leaves AccrualList
 * as it was.
 */
using CommonUI.Controls;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.AccrualModel;
using FenteRio.Data.Models.EmployeeModel;
using FenteRio.Data.Models.PayCodeModel;
using PortableResources.Resources;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace CommonUI.ViewModels
{
    public class ViewAccrualDetailsViewModel : BaseViewModel
    {
        private int _nPayCode;

        private ObservableCollection<Accrual> _accrualList;

        private Employee _selectedEmployeeItem;
        private PayCode _selectedPaycode;

        private bool _isIOS;
        private string _MenuTitle;

        #region Initialization

        public ViewAccrualDetailsViewModel(INavigation navigation, Employee pEmployee, int nPaycode)
        {
            try
            {
				CheckNetworkStatus();

				_navigation = navigation;

                _selectedEmployeeItem = pEmployee;
                _nPayCode = nPaycode;

                // Device.OnPlatform returns its first argument on iOS, the second on Android and
                // the third on Windows Phone, so the flag is true on iOS and Windows Phone.
                isIOS = Device.OnPlatform<bool>(true, false, true);


                OnTapCommand = new Command(() =>
                {
                    // The message carries this view model as sender; whatever subscribes to
                    // "Hamburger" reacts to it.
                    MessagingCenter.Send(this, "Hamburger");
                });
            }
            catch (Exception exc)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(exc);
            }
        }

        private async Task InitData()
        {
            try
            {
                // When the page has been marked for termination the request is not made at all.
                if (_terminatePage)
                    return;

                ObservableCollection<Accrual> accList = new ObservableCollection<Accrual>();

                // Uses the iSeq of the employee given to the constructor; a null employee throws
                // here and ends in the catch below.
                var response = await App.Context.GetAccrualDetails<Accrual>(_selectedEmployeeItem.iSeq, _nPayCode);
                if (response._errorCode == ErrorCodes.Sucess)
                    accList = response.DataList;
                else
                {
                    // Returning here skips the assignment of AccrualList, so rows from an earlier
                    // load stay on screen.
                    DisplayError(response._errorCode);
                    return;
                }

                    //Set RowColor
                    for (int ctr = 0; ctr < accList.Count; ctr++)
                {
                    // Odd indices take the alternate color: rows 0, 2, 4 are regular and rows 1, 3
                    // alternate.
                    if (ctr % 2 == 1)
                        accList[ctr].cRowColor = ((Color)App.MergedDictionary["AlternateRowColor"]).ToHex();
                    else
                        accList[ctr].cRowColor = ((Color)App.MergedDictionary["RegularRowColor"]).ToHex();

                    //This is used to show hours per record.
                    accList[ctr].ShowAccHours = accList[ctr].nAccHours;
                    // The Show fields start as copies of the stored hours and are then adjusted so
                    // each row displays one layout.
                    accList[ctr].ShowAdjustHours = accList[ctr].nAdjustHours;

                    // Trace: hours 8 and adjustment 2 both nonzero give 0, 0 and combined flag 1;
                    // 0 and 0 give combined flag 1 with both fields left at 0; 8 and 0 keep 8
                    // shown and set the flag to 0.
                    if (accList[ctr].ShowAccHours != 0 && accList[ctr].ShowAdjustHours != 0)
                    {
                        accList[ctr].ShowAccHours = 0;
                        accList[ctr].ShowAdjustHours = 0;
                        accList[ctr].ShowAccHoursandAdjustHours = 1;
                    }
                    else if (accList[ctr].ShowAccHours == 0 && accList[ctr].ShowAdjustHours == 0)
                    {
                        accList[ctr].ShowAccHoursandAdjustHours = 1;
                    }
                    else
                        accList[ctr].ShowAccHoursandAdjustHours = 0;
                }



                //Set Acc Paycode info
                if (accList.Count > 0)
                {
                    // Pay code and expense code come from the first row; an empty result leaves
                    // SelectedPaycode unchanged.
                    SelectedPaycode = new PayCode()
                    {
                        nPayCode = accList[0].nPayCode,
                        cExpCode = accList[0].cExpCode
                    };
                }

                // Assigned once after every row is prepared, so the view gets a single change
                // notification for the finished list.
                AccrualList = accList;

            }
            catch (Exception exc)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(exc);
            }

        }
        #endregion

        #region Properties/Functions
        public async void LoadData()
        {
            // InitData catches its own exceptions, so IsBusy is always reset; as an async void
            // method, callers cannot await completion.
            IsBusy = true;
            await InitData();
            IsBusy = false;
        }

        public ObservableCollection<Accrual> AccrualList
        {
            get { return this._accrualList; }
            set { this._accrualList = value; OnPropertyChanged("AccrualList"); }
        }
        public Employee SelectedEmployeeItem
        {
            get { return this._selectedEmployeeItem; }
            set { this._selectedEmployeeItem = value; OnPropertyChanged("SelectedEmployeeItem"); }
        }
        public PayCode SelectedPaycode
        {
            get { return this._selectedPaycode; }
            set { this._selectedPaycode = value; OnPropertyChanged("SelectedPaycode"); }
        }

        public bool isIOS
        {
            get { return this._isIOS; }
            set { this._isIOS = value; OnPropertyChanged("isIOS"); }
        }

        public string MenuTitle
        {
            get { return this._MenuTitle; }
            set { this._MenuTitle = value; OnPropertyChanged("MenuTitle"); }
        }

        public ICommand OnTapCommand { get; protected set; }
        #endregion
    }
}
