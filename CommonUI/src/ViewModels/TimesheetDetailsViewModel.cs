using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using static CommonUI.Controls.RensaLio;
using PortableResources;
using PortableResources.Resources;
using Xamarin.Forms;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.FunctionKeyModel;
using FenteRio.Data.Models.GroupModel;
using FenteRio.Data.Models.PayCodeModel;
using FenteRio.Data.Models.ReasonModel;
using FenteRio.Data.Models.TimesheetModel;
using FenteRio.Data.Models.WebApiModel;

namespace CommonUI.ViewModels
{
    public partial class TimesheetDetailsViewModel : BaseViewModel
    {
		#region fields

		private ObservableCollection<PayCode> _paycodeList;
        private ObservableCollection<Reason> _reasonCodeList;
        private ObservableCollection<GroupLinkage> _groupLinkageDefinition;
        private ObservableCollection<GroupLinkage> _cascadeGroupLinkageDefinition;
        private TimesheetDetail _timesheetDetailObj;
        private ObservableCollection<FenteRio.Data.Models.TimesheetModel.TimesheetField> _fieldDefinition;
        private List<GroupValue> _selectedGroupValueList;
        private ObservableCollection<Group> _groupList;
        private List<EmployeeGroup> EmpHomeGrp;

#if false // declared again beside their properties in TimesheetDetailsViewModel.HeaderAndPickerProperties.cs and .EntryProperties.cs
        private bool _IsShowTitle;
        private string _MenuTitle;
#endif

		#endregion fields

		#region attributes

		#region control attributes
#if false // declared again beside their properties in TimesheetDetailsViewModel.HeaderAndPickerProperties.cs and .EntryProperties.cs
		private DateTime _payPeriodStartDate;
        private DateTime _payPeriodEndDate;
#endif
		#endregion control attributes

		#region data attributes
#if false // declared again beside their properties in TimesheetDetailsViewModel.HeaderAndPickerProperties.cs and .EntryProperties.cs
		private DateTime _punchDate;
		private DateTime? _punchDateNullable;

		private PickerItem _selectedPaycodePickerItem;
        private PayCode _selectedPaycode;
        private string _selectedPaycodeStr;

        private ObservableCollection<PickerItem> _paycodePickerItemList;

        private PickerItem _selectedReasonCodePickerItem;
        private Reason _selectedReasonCode;
        private ObservableCollection<PickerItem> _reasonCodePickerItemList;

        private TimeSpan? _in;
        private TimeSpan? _out;
        private string _amount;

        private bool _isCalcOverride;

        private string _regHours;
        private string _ot1Hours;
        private string _ot2Hours;
        private string _ot3Hours;
        private string _ot4Hours;
        private string _ot5Hours;

        private bool _isregHoursFocused;
        private bool _isOT1HoursFocused;
        private bool _isOT2HoursFocused;
        private bool _isOT3HoursFocused;
        private bool _isOT4HoursFocused;
        private bool _isOT5HoursFocused;

        private bool _isUnauthorizedOT;
        public string _UnauthorizedOTText;

        private string _quantityGood;
        private string _quantityScrap;
        private string _notes;

        private string _approvalStatus;

        private string _gpsIn;
        private string _gpsOut;

        private bool _pendingCalc;

        private bool _isNew;

        private bool _displayCalculationOverride;
        private bool _displayRegHours;
        public bool _DisplayRegHoursEdit;
        private bool _displayOT1Hours;
        public bool _DisplayOT1HoursEdit;
        private bool _displayOT2Hours;
        public bool _DisplayOT2HoursEdit;
        private bool _displayOT3Hours;
        public bool _DisplayOT3HoursEdit;
        private bool _displayOT4Hours;
        public bool _DisplayOT4HoursEdit;
        private bool _displayOT5Hours;
        public bool _DisplayOT5HoursEdit;
        private bool _displayNotes;
        private bool _displayReasonCode;
        private bool _displayUnauthorizedOT;
        private bool _displayApprovalStatus;
        private bool _displayGroupField1;
        private bool _displayGroupField2;
        private bool _displayGroupField3;
        private bool _displayGroupField4;
        private bool _displayGroupField5;
        private bool _displayGroupField6;
        private bool _displayGroupField7;
        private bool _displayGroupField8;
        private bool _displayQuantityGood;
        private bool _displayQuantityScrap;

        private bool _allowEdit;
        private bool _allowDelete;
        private bool _AllowUnauthorizedOTEdit;
        private bool _allowPartialEdit;
        private bool _unauthorizedPaycode;
#endif
        

        #region Group Attributes
        private GroupSearchViewModel _grpViewModel;

        private GroupValue _selectedGroupItem1;
        private string _groupItem1Caption;
        private bool _unauthorizedGroupItem1;

        private GroupValue _selectedGroupItem2;
        private string _groupItem2Caption;
        private bool _unauthorizedGroupItem2;

        private GroupValue _selectedGroupItem3;
        private string _groupItem3Caption;
        private bool _unauthorizedGroupItem3;

        private GroupValue _selectedGroupItem4;
        private string _groupItem4Caption;
        private bool _unauthorizedGroupItem4;

        private GroupValue _selectedGroupItem5;
        private string _groupItem5Caption;
        private bool _unauthorizedGroupItem5;

        private GroupValue _selectedGroupItem6;
        private string _groupItem6Caption;
        private bool _unauthorizedGroupItem6;

        private GroupValue _selectedGroupItem7;
        private string _groupItem7Caption;
        private bool _unauthorizedGroupItem7;

        private GroupValue _selectedGroupItem8;
        private string _groupItem8Caption;
        private bool _unauthorizedGroupItem8;
        #endregion Group Attributes



        #endregion data attributes

        #endregion attributes

        #region Boolean for Check PageDisplay
        private Timer_PageDisplay PageDisplayTimer;
        #endregion Boolean for Check PageDisplay

        private bool _isIOS;
        private bool _IsUWP;
        private string _OT1Caption;
        private string _OT2Caption;
        private string _OT3Caption;
        private string _OT4Caption;
        private string _OT5Caption;
        private string _quantityGoodCaption;
        private string _quantityScrapCaption;

        public TimesheetDetailsViewModel(INavigation navigation, TimesheetDetail pTimesheetDetailObj, FunctionKey pFunctionKeyObj, DateTime pPayPeriodStart, DateTime pPayPeriodEnd, bool pForceReload) 
		{
            try {

                // Check Network
                CheckNetworkStatus();
                isIOS = Device.OnPlatform(iOS: true, Android: false, WinPhone: true);
                _IsUWP = Device.OnPlatform(iOS:false, Android:false, WinPhone:true);
                _navigation = navigation;
                _timesheetDetailObj = pTimesheetDetailObj;
                FocusBackgroundColor = Color.FromHex("#FFE87C");
                _fieldDefinition = App.Context.TimesheetFields;
                _functionKeyObj = pFunctionKeyObj;
                PayPeriodStartDate = pPayPeriodStart;
                PayPeriodEndDate = pPayPeriodEnd;

					InitControlVisibility();

                AllowPartialEdit = false;

                ///Load Current Timesheet detail values and other general attributes
                if (pTimesheetDetailObj.iTimeSeq > 0)
                {
                    IsNew = false;
                    if (_timesheetDetailObj.lApprovalStatus)
                    {
                        AllowEdit = false;
                        AllowDelete = false;
                    }
                    else if (_functionKeyObj.nTemplateType == (int)TemplateType.Timekeeper)
                    {
                        AllowEdit = false;
                        AllowDelete = false;
                    }
                    else
                    {
                        AllowEdit = true; //allowed to edit
                        AllowDelete = true;
                    }
                    CheckGroupAccess(_timesheetDetailObj.GroupValueList);
                    
                    
                }
                else // New Timesheet Row for manager
                {
                    IsNew = true;
                    AllowEdit = true;
                    AllowDelete = true;

                    PunchDate = _timesheetDetailObj.dPunchDate;
                    PunchDateNullable = _timesheetDetailObj.dPunchDate;

                    if (_timesheetDetailObj.dIn.HasValue)
                    {
                        In = _timesheetDetailObj.dIn.Value.TimeOfDay;
                    }
                    else
                    {
                        In = null;
                    }

                    if (_timesheetDetailObj.dOut.HasValue)
                    {
                        Out = _timesheetDetailObj.dOut.Value.TimeOfDay;
                    }
                    else
                    {
                        Out = null;
                    }

                    nInPunchException = _timesheetDetailObj.nInPunchException;
                    nOutPunchException = _timesheetDetailObj.nOutPunchException;
                }

                //Check this users permission of paycode
                if (!IsClock)
                {
                    CheckPayCodeAccess(pTimesheetDetailObj.nPayCode);
                }
                
                /// Commands
                OnTapCommand = new Command(() =>
                {
                    MessagingCenter.Send(this, "Hamburger");
                });

                EditAction = new Command(() =>
                {
                    EditClicked();
                });

                
                SaveAction = new Command(() =>
                {
                    
                    //Check if empty date
                    if (
                        _in == null &&
                        _out == null &&
                        _selectedPaycode.nCalculate == (int)PayCodeCalcType.Timesheet
                        )
                    {
                        MessagingCenter.Send(this, "DateSaveError");
                    }
                    else
                    {
                        SaveClicked();
                    }
                });

                CancelAction = new Command(() =>
                {
                    CancelClicked();
                });

                RefreshAction = new Command(() =>
                {
                    RefreshData();
                });
                GroupFocus1Action = new Command(()=>{
                   
                    if(_selectedGroupValueList.Count > 0)
                    {
                        GroupFocus(_selectedGroupValueList[0].iGroupNumber);
                    }
                });
                GroupFocus2Action = new Command(() => {
                    if(_selectedGroupValueList.Count > 1)
                    {
                        GroupFocus(_selectedGroupValueList[1].iGroupNumber);
                    }
                });
                GroupFocus3Action = new Command(() => {
                    if(_selectedGroupValueList.Count > 2)
                    {
                        GroupFocus(_selectedGroupValueList[2].iGroupNumber);
                    }
                });
                GroupFocus4Action = new Command(() => {
                    if(_selectedGroupValueList.Count > 3)
                    {
                        GroupFocus(_selectedGroupValueList[3].iGroupNumber);
                    }
                });
                GroupFocus5Action = new Command(() => {
                    if(_selectedGroupValueList.Count > 4)
                    {
                        GroupFocus(_selectedGroupValueList[4].iGroupNumber);
                    }
                });
                 GroupFocus6Action = new Command(() => {
                    if(_selectedGroupValueList.Count > 5)
                    {
                        GroupFocus(_selectedGroupValueList[5].iGroupNumber);
                    }
                });
                GroupFocus7Action = new Command(() => {
                    if(_selectedGroupValueList.Count > 6)
                    {
                        GroupFocus(_selectedGroupValueList[6].iGroupNumber);
                    }
                });
                GroupFocus8Action = new Command(() => {
                    if(_selectedGroupValueList.Count > 7)
                    {
                        GroupFocus(_selectedGroupValueList[7].iGroupNumber);
                    }
                });
                
            }
            catch (Exception ex) {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        //used by clocks
        public TimesheetDetailsViewModel(INavigation navigation, TimesheetDetail pTimesheetDetailObj, FunctionKey pFunctionKeyObj, DateTime pPayPeriodStart, DateTime pPayPeriodEnd, bool pForceReload, TimesheetViewModel pTimesheetViewModel) {
            try {

                // Check Network
                CheckNetworkStatus();
                isIOS = Device.OnPlatform(iOS: true, Android: false, WinPhone: true);
                _navigation = navigation;
                _IsUWP = Device.OnPlatform(iOS: false, Android: false, WinPhone: true);
                _timesheetDetailObj = pTimesheetDetailObj;
                FocusBackgroundColor = Color.FromHex("#FFE87C");
                _fieldDefinition = App.Context.TimesheetFields;
                _functionKeyObj = pFunctionKeyObj;
                PayPeriodStartDate = pPayPeriodStart;
                PayPeriodEndDate = pPayPeriodEnd;

                InitControlVisibility();

                AllowPartialEdit = false;

                ///Load Current Timesheet detail values and other general attributes
                if (pTimesheetDetailObj.iTimeSeq > 0) {
                    IsNew = false;
                    if (_timesheetDetailObj.lApprovalStatus) {
                        AllowEdit = false;
                        AllowDelete = false;
                    } else if (_functionKeyObj.nTemplateType == (int)TemplateType.Timekeeper) {
                        AllowEdit = false;
                        AllowDelete = false;
                    } else {
                        AllowEdit = true; //allowed to edit
                        AllowDelete = true;
                    }
                    CheckGroupAccess(_timesheetDetailObj.GroupValueList);


                } else // New Timesheet Row for manager
                {
                    IsNew = true;
                    AllowEdit = true;
                    AllowDelete = true;

                    PunchDate = _timesheetDetailObj.dPunchDate;

                    if (_timesheetDetailObj.dIn.HasValue) {
                        In = _timesheetDetailObj.dIn.Value.TimeOfDay;
                    } else {
                        In = null;
                    }

                    if (_timesheetDetailObj.dOut.HasValue) {
                        Out = _timesheetDetailObj.dOut.Value.TimeOfDay;
                    } else {
                        Out = null;
                    }

                    nInPunchException = _timesheetDetailObj.nInPunchException;
                    nOutPunchException = _timesheetDetailObj.nOutPunchException;
                }

                //Check if Manager allow emp to edit
                if (App.Context.CurrentProfileType == ProfileType.Employee && _timesheetDetailObj.nDailyTSApprovalStatus > 0) {
                    AllowEdit = false;
                    AllowDelete = false;
                }

                //Check this users permission of paycode
                if (!IsClock) {
                    CheckPayCodeAccess(pTimesheetDetailObj.nPayCode);
                }


                QuantityGoodCaption = App.Context.SystemSettings.cQuantityGoodCaption;
                QuantityScrapCaption = App.Context.SystemSettings.cQuantityScrapCaption;

                /// Commands
                OnTapCommand = new Command(() => {
                    MessagingCenter.Send(this, "Hamburger");
                });

                EditAction = new Command(() => {
                    EditClicked();
                });


                SaveAction = new Command(() => {

                    //Check if empty date
                    if (
                        (!PunchDateNullable.HasValue && IsNew) ||
                        (_in == null &&
                        _out == null &&
                        _selectedPaycode.nCalculate == (int)PayCodeCalcType.Timesheet)
                        ) {
                        MessagingCenter.Send(this, "DateSaveError");
                    } else {
                        //new one will use the date picker
                        if (!IsNew) {
                            //if not a calculated paycode, remove the in and out value

                            if (_selectedPaycode.nCalculate == (int)PayCodeCalcType.Hours && _selectedPaycode.lInOutReferenceTimes == false) {
                                In = null;
                                Out = null;
                            }

                            SaveClicked(pTimesheetViewModel);
                        } else {
                            if (PunchDateNullable.HasValue) {
                                PunchDate = PunchDateNullable.Value;
                                SaveClicked(pTimesheetViewModel);
                            } else {
                                MessagingCenter.Send(this, "DateSaveError");
                            }
                        }

                    }
                });

                CancelAction = new Command(() => {
                    CancelClicked();
                });

                RefreshAction = new Command(() => {
                    RefreshData();
                });
                GroupFocus1Action = new Command(() => {

                    if (_selectedGroupValueList.Count > 0) {
                        GroupFocus(_selectedGroupValueList[0].iGroupNumber);
                    }
                });
                GroupFocus2Action = new Command(() => {
                    if (_selectedGroupValueList.Count > 1) {
                        GroupFocus(_selectedGroupValueList[1].iGroupNumber);
                    }
                });
                GroupFocus3Action = new Command(() => {
                    if (_selectedGroupValueList.Count > 2) {
                        GroupFocus(_selectedGroupValueList[2].iGroupNumber);
                    }
                });
                GroupFocus4Action = new Command(() => {
                    if (_selectedGroupValueList.Count > 3) {
                        GroupFocus(_selectedGroupValueList[3].iGroupNumber);
                    }
                });
                GroupFocus5Action = new Command(() => {
                    if (_selectedGroupValueList.Count > 4) {
                        GroupFocus(_selectedGroupValueList[4].iGroupNumber);
                    }
                });
                GroupFocus6Action = new Command(() => {
                    if (_selectedGroupValueList.Count > 5) {
                        GroupFocus(_selectedGroupValueList[5].iGroupNumber);
                    }
                });
                GroupFocus7Action = new Command(() => {
                    if (_selectedGroupValueList.Count > 6) {
                        GroupFocus(_selectedGroupValueList[6].iGroupNumber);
                    }
                });
                GroupFocus8Action = new Command(() => {
                    if (_selectedGroupValueList.Count > 7) {
                        GroupFocus(_selectedGroupValueList[7].iGroupNumber);
                    }
                });
                BackTap = new Command(() => {
                    CloseScreen();
                });


               
            } catch (Exception ex) {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

    private async void CheckPayCodeAccess(int nPayCode)
        {
            int nEmpNum = 0;

            if(App.Context.CurrentProfileType == ProfileType.Employee)
            {
                nEmpNum = App.Context.Profile.Employee.iSeq;
            }
            else if(App.Context.CurrentProfileType == ProfileType.User)
            {
                nEmpNum = App.Context.Profile.User.iSeq;
            }
            
            DataResponseList<PayCode> response = await App.Context.GetPayCodes<PayCode>(nEmpNum);

            if (response._errorCode == ErrorCodes.OK)
            {
                List<PayCode> list = response.DataList.ToList();
                if (list.Count > 0)
                {
                    //Sets Paycode to the first available one if new
                    if(IsNew)
                    {
                        if(_timesheetDetailObj != null)
                        {
                            _timesheetDetailObj.nPayCode = list[0].nPayCode;
                            nPayCode = _timesheetDetailObj.nPayCode;
                        }
                    }

                    //See if the current list has the paycode
                    List<PayCode> found_items = list.Where(x => x.nPayCode == nPayCode).ToList();
                    if (found_items != null)
                    {
                        if(found_items.Count < 1)
                        {
                            AllowPartialEdit = true;
                            AllowDelete = false;
                            UnauthorizedPaycode = true;
                        } else
                        {
                            if(UnauthorizedGroupItem1||UnauthorizedGroupItem2||UnauthorizedGroupItem3||UnauthorizedGroupItem4||
                            UnauthorizedGroupItem5||UnauthorizedGroupItem6||UnauthorizedGroupItem7||UnauthorizedGroupItem8)
                            {
                                UnauthorizedPaycode = true;
                            } else
                            {
                                UnauthorizedPaycode = false;
                            }
                        }
                    } else {
                        //paycode not found, limit the edit to notes only
                        AllowPartialEdit = true;
                        AllowDelete = false;
                         UnauthorizedPaycode = true;
                    }
                } else {
                    AllowPartialEdit = true;
                    AllowDelete = false;
                     UnauthorizedPaycode = true;
                }
            }
            else
            {
                AllowPartialEdit = true;
                AllowDelete = false;
                UnauthorizedPaycode = true;
            }
        }

        public void LoadTitle(string Title){
                 MenuTitle = Title;
            }
    }
}
