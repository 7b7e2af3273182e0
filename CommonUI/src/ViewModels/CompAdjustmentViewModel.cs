using CommonUI.Models;
using FenteRio.Data;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models;
using FenteRio.Data.Models.CompTimeModel;
using FenteRio.Data.Models.TimesheetModel;
using TimesheetDetail = FenteRio.Data.Models.TimesheetModel.TimesheetDetail;
using PortableResources.Resources;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace CommonUI.ViewModels
{
    public class CompAdjustmentViewModel : BaseViewModel
    {
        private int _empSeq;
        private TimesheetDetail _timeRecord;
        private string _menuTitle;
        private CompTimeDto CompTimeDto;
        private DateTime _workDate;
        private string _employeeName;
        private ObservableCollection<CompOTItem> _compOTItems;
        private bool _isButtonEnabled = true;

        /// <summary>
        /// Class constructor
        /// </summary>
        public CompAdjustmentViewModel(INavigation navigation, int EmpSeq, TimesheetDetail TimeRecord)
        {
            try
            {
                //Set Data Context
                DataContext = App.Context;

                //Check Network Status
                if (DataContext != null)
                {
                    CheckNetworkStatusWithTemplateTypeOffLine();
                }

                _navigation = navigation;
                _empSeq = EmpSeq;
                _timeRecord = TimeRecord;
                WorkDate = TimeRecord?.dWorkDate ?? DateTime.Today;
                EmployeeName = "[" + TimeRecord?.cEmployeeID + "] " + TimeRecord?.cEmployeeFirstName + " " + TimeRecord?.cEmployeeLastName;


                // Bind Full Comp Action
                AllCompAction = new Command(async () =>
                {
                    IsBusy = true;

                    await AdjustCompTime(CompAdjustmentType.CompAll);

                    IsBusy = false;

                });

                //Bind All Paid Action
                AllPaidAction = new Command(async () =>
                {
                    IsBusy = true;

                    await AdjustCompTime(CompAdjustmentType.PaidAll);

                    IsBusy = false;
                });

                // Bind Save Action.
                SaveAction = new Command(async () =>
                {
                    IsBusy = true;

                    await AdjustCompTime(CompAdjustmentType.Save);

                    IsBusy = false;
                });

                // Bind Cancel Action
                CancelAction = new Command(() =>
                {
                    CloseScreen();
                });
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        // Load the data from the web service.
        public async Task LoadData()
        {
            try
            {
                if (_terminatePage)
                    return;

                //We're starting the data loading
                IsBusy = true;

                List<CompOTItem> compOTList = new List<CompOTItem>();

                //Get two-nested list from Comp Time.
                var response = await DataContext.GetCompTime(_empSeq, _timeRecord?.iTimeSeq ?? 0);

                //Bind comp and paid data
                if (response._errorCode == ErrorCodes.Success && response.Data != null)
                {
                    //Get Comp Time data from service
                    CompTimeDto = response.Data;

                    var otHeader = CompTimeDto.OTHeader;
                    var availableHour = CompTimeDto.AvailableOTHours;
                    var compHour = CompTimeDto.CompOTHours;
                    var paidHour = CompTimeDto.OTHoursPaid;

                    //Unpack Comp Time data in the CompOTList.
                    for (int i = 0; i < otHeader.Count; i++)
                    {
                        compOTList.Add(new CompOTItem
                        {
                            Name = otHeader[i],
                            AvailableHours = availableHour[i].nValue,
                            CompHours = compHour[i].nValue,
                            PaidHours = paidHour[i].nValue
                        });
                    }

                    // When 'Comp Time Enabled' is 'false', or 'Allow Unauthorized OT' is 'false' and 'cUnauthorizedOT' is 'True', disables All Comp Action, All Paid Action, and Save Action buttons.
                    if ((!CompTimeDto.lCompTimeEnabled) ||
                        ((!CompTimeDto.lAllowUOT) && (_timeRecord?.cUnauthorizedOT?.CompareTo("TRUE")) == 0)
                    ) {
                        IsButtonEnabled = false;
                    }

                    //Bind CompOTItem in the view
                    CompOTItems = new ObservableCollection<CompOTItem>(compOTList);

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

        private async Task AdjustCompTime(CompAdjustmentType compAdjustmentType)
        {
            try
            {
                //If there is no data to work on exit
                if (CompOTItems == null)
                    return;

                // If the button is press more than one time exit of the method
                if (!IsButtonEnabled)
                    return;

                //Disable the button to wait for the response.
                IsButtonEnabled = false;

                //Convert comp OT item paid hours to Comp Time Dto.
                for (int i = 0; i < CompOTItems.Count; i++)
                {
                    CompTimeDto.OTHoursPaid[i].nValue = CompOTItems[i].PaidHours;
                }

                //Send the CompTimeDto,the employee seq and the time seq to the Datacontext 
                var response = await DataContext.AdjustCompTime(CompTimeDto, _empSeq, _timeRecord?.iTimeSeq ?? 0, 
                    compAdjustmentType,_timeRecord?.dPayPeriodStart ?? DateTime.Today,_timeRecord?.dPayPeriodEnd ?? DateTime.Today);

                // If the response is success the save the data was successfully.
                if (response._errorCode == ErrorCodes.Success)
                {
                    CloseScreen();
                    //RefreshData from the Time Record Screen.
                    MessagingCenter.Send(this, "RefreshData");

                    MessagingCenter.Send(this, "SaveSuccess");

                }
                else
                {
                    MessagingCenter.Send(this, "SaveError");
                }

                IsButtonEnabled = true;

            }
            catch (Exception ex)
            {
                IsButtonEnabled = true;
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        #region Public Properties

        // View Model Properties
        public string MenuTitle
        {
            get
            {
                return _menuTitle;
            }
            set
            {
                _menuTitle = value;
                OnPropertyChanged("MenuTitle");
            }
        }

        public DateTime WorkDate
        {
            get
            {
                return _workDate;
            }
            set
            {
                _workDate = value;
                OnPropertyChanged("WorkDate");
            }
        }

        public string EmployeeName
        {
            get
            {
                return _employeeName;
            }
            set
            {
                _employeeName = value;
                OnPropertyChanged("EmployeeName");
            }
        }

        public ObservableCollection<CompOTItem> CompOTItems
        {
            get
            {
                return _compOTItems;
            }
            set
            {
                _compOTItems = value;
                OnPropertyChanged("CompOTItems");
            }
        }

        public bool IsButtonEnabled
        {
            get
            {
                return _isButtonEnabled;
            }
            set
            {
                _isButtonEnabled = value;
                OnPropertyChanged("IsButtonEnabled");
            }
        }

        public ICommand AllCompAction { protected set; get; }
        public ICommand AllPaidAction { protected set; get; }
        public ICommand SaveAction { protected set; get; }
        public ICommand CancelAction { protected set; get; }
        #endregion
    }
}
