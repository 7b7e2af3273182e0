/*
 * Holds the bindable header and picker state for a timesheet detail screen: pay period and punch
 * dates, the paycode and reason code selections, and the in and out punch exception codes. Each
 * setter stores its value and raises a property change notification. The picker setters turn a
 * chosen PickerItem ID into a model from the cached _paycodeList or _reasonCodeList, so those
 * lists must be loaded before a selection can carry a model with it. InitControlVisibility reads
 * _fieldDefinition to switch on display flags and builds _selectedGroupValueList.
 * InitGroupValueList then copies up to eight of those entries into the SelectedGroupItem slots and
 * takes their captions from _groupList. Exceptions in these routines are reported with a generic
 * message and posted instead of being rethrown.
 */
using Syncfusion.SfChart.XForms;
using System.Linq;
using Xamarin.Forms;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using FenteRio.Data.Models.TimesheetModel;
using PortableResources.Resources;
using static CommonUI.Controls.RensaLio;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.PayCodeModel;
using FenteRio.Data.Models.ReasonModel;
using FenteRio.Data.Models.GroupModel;
using FenteRio.Data.Models.Base.TimesheetModel;
using Plugin.Media.Abstractions;
using TimesheetField = FenteRio.Data.Enumerations.TimesheetField;

namespace CommonUI.ViewModels
{
    public partial class TimesheetDetailsViewModel : BaseViewModel
    {
        private bool _IsShowTitle;
        /// <summary>
        /// Set by InitReadOnlyViewData to match IsClock. Like every notifying property in this
        /// class, the setter raises PropertyChanged on each assignment, even when the new value
        /// equals the old one.
        /// </summary>
        public bool IsShowTitle
        {
            get => _IsShowTitle;
            set
            {
                _IsShowTitle = value;
                OnPropertyChanged(nameof(IsShowTitle));
            }
        }
        private string _MenuTitle;
        /// <summary>
        /// Plain bindable text. No routine in this class assigns it, so it keeps whatever value the
        /// owning page or other partial code gives it.
        /// </summary>
        public string MenuTitle
        {
            get => _MenuTitle;
            set
            {
                _MenuTitle = value;
                OnPropertyChanged(nameof(MenuTitle));
            }
        }
        #region Properties

        private DateTime _payPeriodStartDate;
        /// <summary>
        /// The pay period bounds are independent bindable values, and nothing here requires the
        /// start to precede the end.
        /// </summary>
        public DateTime PayPeriodStartDate
        {
            get { return _payPeriodStartDate; }
            set
            {
                _payPeriodStartDate = value;
                OnPropertyChanged(nameof(PayPeriodStartDate));
            }
        }

        private DateTime _payPeriodEndDate;
        public DateTime PayPeriodEndDate
        {
            get { return _payPeriodEndDate; }
            set
            {
                _payPeriodEndDate = value;
                OnPropertyChanged(nameof(PayPeriodEndDate));
            }
        }

        /// <summary>
        /// Unlike its neighbours this is an auto-property with no change notification, so a binding
        /// sees only the value that was present when it read the property.
        /// </summary>
        public Color FocusBackgroundColor { get; set; }

        private DateTime _punchDate;
        /// <summary>
        /// LoadFormData sets this from the timesheet's dPunchDate, at the same time as
        /// PunchDateNullable.
        /// </summary>
        public DateTime PunchDate
        {
            get { return _punchDate; }
            set
            {
                _punchDate = value;
                OnPropertyChanged(nameof(PunchDate));
            }
        }
        private DateTime? _punchDateNullable;
        /// <summary>
        /// Carries the same date as PunchDate, exposed as nullable for controls that bind to
        /// DateTime?. The two setters do not update each other, so any write outside LoadFormData
        /// must assign both for them to agree.
        /// </summary>
        public DateTime? PunchDateNullable
        {
            get { return _punchDateNullable; }
            set
            {
                _punchDateNullable = value;
                OnPropertyChanged(nameof(PunchDateNullable));
            }
        }
        private PickerItem _selectedPaycodePickerItem;
        /// <summary>
        /// Selecting a picker item also updates SelectedPaycode and SelectedPaycodeStr, which in
        /// turn recompute the hour-edit flags. GetPayCodeReasonCodeAndGroupLinkage assigns it after
        /// building the picker list.
        /// </summary>
        public PickerItem SelectedPaycodePickerItem
        {
            get { return _selectedPaycodePickerItem; }
            set
            {
                _selectedPaycodePickerItem = value;
                // Until the paycode list has been loaded, only the selection is stored and neither
                // the model nor its text is touched.
                if (_paycodeList != null)
                {
                    string paycodeStr = "";
                    // A null selection keeps the current SelectedPaycode and shows its display
                    // text. When no paycode has been set yet, the text becomes empty.
                    if (_selectedPaycodePickerItem == null)
                    {
                        if (SelectedPaycode != null)
                        {
                            paycodeStr = SelectedPaycode.cPaycodeDisplayText;
                        }
                        SelectedPaycodeStr = paycodeStr;
                    }
                    else
                    {
                        // The picker item's ID is matched against nPayCode. For example, an item
                        // with ID 12 selects the paycode whose nPayCode is 12, and
                        // SelectedPaycodeStr takes that paycode's cPaycodeDisplayText.
                        // SingleOrDefault throws if two paycodes share the number.
                        SelectedPaycode = _paycodeList.SingleOrDefault(s => s.nPayCode == _selectedPaycodePickerItem.ID);
                        SelectedPaycodeStr = SelectedPaycode.cPaycodeDisplayText;
                    }
                }

                // Raised last, so handlers of this notification already see SelectedPaycode and
                // SelectedPaycodeStr updated.
                OnPropertyChanged(nameof(SelectedPaycodePickerItem));
            }
        }

        private PayCode _selectedPaycode;
        /// <summary>
        /// Assigned both by the picker setter and by LoadFormData. LoadFormData passes a PayCode
        /// that fills only nPayCode, cExpCode and nCodeType, so until the picker replaces it the
        /// edit flags follow that object's default nCalculate and CanEditOt.
        /// </summary>
        public PayCode SelectedPaycode
        {
            get { return _selectedPaycode; }
            set
            {
                _selectedPaycode = value;

                // Hours can be edited only when the paycode's nCalculate equals 2. Any other value
                // turns AllowEditHours off.
                AllowEditHours = _selectedPaycode.nCalculate == 2;
                // Overtime editing needs both conditions: nCalculate equal to 2 and CanEditOt
                // true. So a paycode that allows hour edits can still lock the overtime fields.
                AllowEditOTHours = _selectedPaycode.nCalculate == 2 && _selectedPaycode.CanEditOt;
                OnPropertyChanged(nameof(SelectedPaycode));
            }
        }

        private string _selectedPaycodeStr;
        /// <summary>
        /// Display text shown for the selected paycode. Only the picker setter writes it here,
        /// either from the matched paycode or as an empty string when there is nothing to show.
        /// </summary>
        public string SelectedPaycodeStr
        {
            get { return _selectedPaycodeStr; }
            set
            {
                _selectedPaycodeStr = value;
                OnPropertyChanged(nameof(SelectedPaycodeStr));
            }
        }

        private ObservableCollection<PickerItem> _paycodePickerItemList;
        /// <summary>
        /// GetPayCodeReasonCodeAndGroupLinkage builds this once from _paycodeList, in ascending
        /// nPayCode order, with each item's ID set to nPayCode.
        /// </summary>
        public ObservableCollection<PickerItem> PaycodePickerItemList
        {
            get { return _paycodePickerItemList; }
            set
            {
                _paycodePickerItemList = value;
                OnPropertyChanged(nameof(PaycodePickerItemList));
            }
        }

        private PickerItem _selectedReasonCodePickerItem;
        /// <summary>
        /// Selecting a reason picker item sets SelectedReasonCode to the reason whose iReasonSeq
        /// equals the item's ID. The loaders choose either the blank first entry or the entry that
        /// matches the timesheet's reason code.
        /// </summary>
        public PickerItem SelectedReasonCodePickerItem
        {
            get { return _selectedReasonCodePickerItem; }
            set
            {
                // An exception here, such as SingleOrDefault finding two reasons with the same
                // sequence, is caught and reported. By then the backing field has already been
                // assigned, but the change notification is skipped.
                try
                {

                    _selectedReasonCodePickerItem = value;

                    if (_reasonCodeList != null)
                    {
                        // When no reason has an iReasonSeq equal to the ID, SelectedReasonCode
                        // becomes null. That is also the result for the blank entry with ID 0,
                        // unless some reason has sequence 0.
                        SelectedReasonCode = _reasonCodeList.SingleOrDefault(r => r.iReasonSeq == _selectedReasonCodePickerItem?.ID);
                    }

                    OnPropertyChanged(nameof(SelectedReasonCodePickerItem));
                }
                catch (Exception e)
                {
                    DisplayError(AppResources.UnexpectedErrorMsg);
                    PostError(e);
                }
            }
        }

        private Reason _selectedReasonCode;
        /// <summary>
        /// Set only through the reason picker setter in the shown code. It holds the full Reason
        /// model behind the chosen picker item.
        /// </summary>
        public Reason SelectedReasonCode
        {
            get { return _selectedReasonCode; }
            set
            {
                _selectedReasonCode = value;
                OnPropertyChanged(nameof(SelectedReasonCode));
            }
        }

        private ObservableCollection<PickerItem> _reasonCodePickerItemList;
        /// <summary>
        /// The loaders always insert a blank entry with ID 0 at index 0, so the list is never empty
        /// once built, and index 0 serves as the "no reason" choice.
        /// </summary>
        public ObservableCollection<PickerItem> ReasonCodePickerItemList
        {
            get { return _reasonCodePickerItemList; }
            set
            {
                _reasonCodePickerItemList = value;
                OnPropertyChanged(nameof(ReasonCodePickerItemList));
            }
        }

        /// <summary>
        /// Copies entries from _selectedGroupValueList into the eight SelectedGroupItem slots by
        /// position and takes each caption from the group definition with the same iGroupNumber.
        /// Both lists must already be set: a null list throws, and the catch below turns that into
        /// a generic error message.
        /// </summary>
        private void InitGroupValueList()
        {
            try
            {
                // Each block runs only when the list is long enough to have that index. For
                // example, a list whose entries have group numbers 4, 7 and 2 fills slots 1 to 3
                // with those entries and their captions, while slots 4 to 8 keep their earlier
                // values.
                if (_selectedGroupValueList.Count > 0)
                {
                    SelectedGroupItem1 = _selectedGroupValueList[0];
                    // If no group definition has this number, the slot is still filled but its
                    // caption keeps its previous value.
                    var selectedGroup = _groupList.SingleOrDefault(s => s.iGroupNumber == SelectedGroupItem1.iGroupNumber);
                    if (selectedGroup != null)
                    {
                        GroupItem1Caption = selectedGroup.cGroupCaption;
                    }
                }

                if (_selectedGroupValueList.Count > 1)
                {
                    SelectedGroupItem2 = _selectedGroupValueList[1];
                    var selectedGroup = _groupList.SingleOrDefault(s => s.iGroupNumber == SelectedGroupItem2.iGroupNumber);
                    if (selectedGroup != null)
                    {
                        GroupItem2Caption = selectedGroup.cGroupCaption;
                    }
                }

                if (_selectedGroupValueList.Count > 2)
                {
                    SelectedGroupItem3 = _selectedGroupValueList[2];
                    var selectedGroup = _groupList.SingleOrDefault(s => s.iGroupNumber == SelectedGroupItem3.iGroupNumber);
                    if (selectedGroup != null)
                    {
                        GroupItem3Caption = selectedGroup.cGroupCaption;
                    }
                }

                if (_selectedGroupValueList.Count > 3)
                {
                    SelectedGroupItem4 = _selectedGroupValueList[3];
                    var selectedGroup = _groupList.SingleOrDefault(s => s.iGroupNumber == SelectedGroupItem4.iGroupNumber);
                    if (selectedGroup != null)
                    {
                        GroupItem4Caption = selectedGroup.cGroupCaption;
                    }
                }

                if (_selectedGroupValueList.Count > 4)
                {
                    SelectedGroupItem5 = _selectedGroupValueList[4];
                    var selectedGroup = _groupList.SingleOrDefault(s => s.iGroupNumber == SelectedGroupItem5.iGroupNumber);
                    if (selectedGroup != null)
                    {
                        GroupItem5Caption = selectedGroup.cGroupCaption;
                    }
                }

                if (_selectedGroupValueList.Count > 5)
                {
                    SelectedGroupItem6 = _selectedGroupValueList[5];
                    var selectedGroup = _groupList.SingleOrDefault(s => s.iGroupNumber == SelectedGroupItem6.iGroupNumber);
                    if (selectedGroup != null)
                    {
                        GroupItem6Caption = selectedGroup.cGroupCaption;
                    }
                }

                if (_selectedGroupValueList.Count > 6)
                {
                    SelectedGroupItem7 = _selectedGroupValueList[6];
                    var selectedGroup = _groupList.SingleOrDefault(s => s.iGroupNumber == SelectedGroupItem7.iGroupNumber);
                    if (selectedGroup != null)
                    {
                        GroupItem7Caption = selectedGroup.cGroupCaption;
                    }
                }

                // Slot 8 is the last one, so any entries after the eighth get no slot and no
                // caption.
                if (_selectedGroupValueList.Count > 7)
                {
                    SelectedGroupItem8 = _selectedGroupValueList[7];
                    var selectedGroup = _groupList.SingleOrDefault(s => s.iGroupNumber == SelectedGroupItem8.iGroupNumber);
                    if (selectedGroup != null)
                    {
                        GroupItem8Caption = selectedGroup.cGroupCaption;
                    }
                }
            }
            catch (Exception e)
            {
                // Failures such as duplicate group numbers in _groupList end the routine part way
                // through. Slots filled before the failure keep their new values.
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(e);
            }
        }

        /// <summary>
        /// Turns on display flags for every field listed in _fieldDefinition, then builds the
        /// working list of group values and enables one group display flag per position. Flags are
        /// only ever set to true here, so calling this again never hides a field that was already
        /// shown.
        /// </summary>
        private void InitControlVisibility()
        {
            try
            {
                // Field kinds without a case, including the group fields, change no flag in this
                // first pass.
                foreach (var fieldInfo in _fieldDefinition)
                {
                    switch (fieldInfo.FieldEnum)
                    {
                        // The hour fields set two flags: the bindable edit flag and the private
                        // display flag.
                        case TimesheetField.RegularHrs:
                            {
                                DisplayRegHoursEdit = true;
                                _displayRegHours = true;
                                break;
                            }


                        case TimesheetField.OT1:
                            {
                                DisplayOT1HoursEdit = true;
                                _displayOT1Hours = true;
                                break;
                            }


                        case TimesheetField.OT2:
                            {
                                DisplayOT2HoursEdit = true;
                                _displayOT2Hours = true;
                                break;
                            }


                        case TimesheetField.OT3:
                            {
                                DisplayOT3HoursEdit = true;
                                _displayOT3Hours = true;
                                break;
                            }


                        case TimesheetField.OT4:
                            {
                                DisplayOT4HoursEdit = true;
                                _displayOT4Hours = true;
                                break;
                            }


                        case TimesheetField.OT5:
                            {
                                DisplayOT5HoursEdit = true;
                                _displayOT5Hours = true;
                                break;
                            }


                        // A Combostamp entry in the definition is what turns on the calculation
                        // override display.
                        case TimesheetField.Combostamp:
                            {
                                _displayCalculationOverride = true;
                                break;
                            }


                        case TimesheetField.Notes:
                            {
                                _displayNotes = true;
                                break;
                            }


                        case TimesheetField.ReasonCode:
                            {
                                _displayReasonCode = true;
                                break;
                            }


                        case TimesheetField.ApprovalStatus:
                            {
                                _displayApprovalStatus = true;
                                break;
                            }
                        // PayCode and TotalHours are recognised but change no flag, so their
                        // visibility does not depend on the field definition.
                        case TimesheetField.PayCode:
                            {
                                break;
                            }

                        case TimesheetField.TotalHours:
                            {
                                break;
                            }
                        case TimesheetField.QuantityGood:
                            {
                                _displayQuantityGood = true;
                                break;
                            }
                        case TimesheetField.QuantityScrap:
                            {
                                _displayQuantityScrap = true;
                                break;
                            }
                        case TimesheetField.UnauthorizedOT:
                            {
                                _displayUnauthorizedOT = true;
                                break;
                            }
                    }
                }

                // When the timesheet already has group values, they are copied into new GroupValue
                // objects. Selections made on screen therefore do not alter the timesheet's own
                // list.
                if (_timesheetDetailObj.GroupValueList != null)
                {
                    // The display text puts the value in brackets before its description. For
                    // example, cGroupValue "A12" with description "Night" gives "[A12] Night".
                    _selectedGroupValueList = _timesheetDetailObj.GroupValueList.Select(a => new GroupValue() {
                        iGroupNumber = a.iGroupNumber, iGroupValueSeq = a.iGroupValueSeq,
                        cGroupValue = a.cGroupValue, cGroupValueDescription = a.cGroupValueDescription,
                        cGroupDisplayText = "[" + a.cGroupValue + "] " + a.cGroupValueDescription
                    }).ToList();
                }
                else
                {
                    // A timesheet without group values gets one blank placeholder, with
                    // iGroupValueSeq 0, for each group field in the definition. The placeholders
                    // keep the definition's order, not group number order.
                    _selectedGroupValueList = new List<GroupValue>();
                    foreach (var fieldInfo in _fieldDefinition)
                    {
                        switch (fieldInfo.FieldEnum)
                        {
                            // Up to twenty group fields can produce placeholders, but only the
                            // first eight positions get a slot or a display flag.
                            case TimesheetField.Group1:
                                {
                                    _selectedGroupValueList.Add(new GroupValue()
                                    {
                                        iGroupNumber = 1,
                                        iGroupValueSeq = 0
                                    });
                                    break;
                                }

                            case TimesheetField.Group2:
                                {
                                    _selectedGroupValueList.Add(new GroupValue()
                                    {
                                        iGroupNumber = 2,
                                        iGroupValueSeq = 0
                                    });
                                    break;
                                }

                            case TimesheetField.Group3:
                                {
                                    _selectedGroupValueList.Add(new GroupValue()
                                    {
                                        iGroupNumber = 3,
                                        iGroupValueSeq = 0
                                    });
                                    break;
                                }

                            case TimesheetField.Group4:
                                {
                                    _selectedGroupValueList.Add(new GroupValue()
                                    {
                                        iGroupNumber = 4,
                                        iGroupValueSeq = 0
                                    });
                                    break;
                                }

                            case TimesheetField.Group5:
                                {
                                    _selectedGroupValueList.Add(new GroupValue()
                                    {
                                        iGroupNumber = 5,
                                        iGroupValueSeq = 0
                                    });
                                    break;
                                }

                            case TimesheetField.Group6:
                                {
                                    _selectedGroupValueList.Add(new GroupValue()
                                    {
                                        iGroupNumber = 6,
                                        iGroupValueSeq = 0
                                    });
                                    break;
                                }

                            case TimesheetField.Group7:
                                {
                                    _selectedGroupValueList.Add(new GroupValue()
                                    {
                                        iGroupNumber = 7,
                                        iGroupValueSeq = 0
                                    });
                                    break;
                                }

                            case TimesheetField.Group8:
                                {
                                    _selectedGroupValueList.Add(new GroupValue()
                                    {
                                        iGroupNumber = 8,
                                        iGroupValueSeq = 0
                                    });
                                    break;
                                }
                            case TimesheetField.Group9:
                                {
                                    _selectedGroupValueList.Add(new GroupValue()
                                    {
                                        iGroupNumber = 9,
                                        iGroupValueSeq = 0
                                    });
                                    break;
                                }

                            case TimesheetField.Group10:
                                {
                                    _selectedGroupValueList.Add(new GroupValue()
                                    {
                                        iGroupNumber = 10,
                                        iGroupValueSeq = 0
                                    });
                                    break;
                                }

                            case TimesheetField.Group11:
                                {
                                    _selectedGroupValueList.Add(new GroupValue()
                                    {
                                        iGroupNumber = 11,
                                        iGroupValueSeq = 0
                                    });
                                    break;
                                }

                            case TimesheetField.Group12:
                                {
                                    _selectedGroupValueList.Add(new GroupValue()
                                    {
                                        iGroupNumber = 12,
                                        iGroupValueSeq = 0
                                    });
                                    break;
                                }

                            case TimesheetField.Group13:
                                {
                                    _selectedGroupValueList.Add(new GroupValue()
                                    {
                                        iGroupNumber = 13,
                                        iGroupValueSeq = 0
                                    });
                                    break;
                                }
                            case TimesheetField.Group14:
                                {
                                    _selectedGroupValueList.Add(new GroupValue()
                                    {
                                        iGroupNumber = 14,
                                        iGroupValueSeq = 0
                                    });
                                    break;
                                }

                            case TimesheetField.Group15:
                                {
                                    _selectedGroupValueList.Add(new GroupValue()
                                    {
                                        iGroupNumber = 15,
                                        iGroupValueSeq = 0
                                    });
                                    break;
                                }
                            case TimesheetField.Group16:
                                {
                                    _selectedGroupValueList.Add(new GroupValue()
                                    {
                                        iGroupNumber = 16,
                                        iGroupValueSeq = 0
                                    });
                                    break;
                                }

                            case TimesheetField.Group17:
                                {
                                    _selectedGroupValueList.Add(new GroupValue()
                                    {
                                        iGroupNumber = 17,
                                        iGroupValueSeq = 0
                                    });
                                    break;
                                }

                            case TimesheetField.Group18:
                                {
                                    _selectedGroupValueList.Add(new GroupValue()
                                    {
                                        iGroupNumber = 18,
                                        iGroupValueSeq = 0
                                    });
                                    break;
                                }

                            case TimesheetField.Group19:
                                {
                                    _selectedGroupValueList.Add(new GroupValue()
                                    {
                                        iGroupNumber = 19,
                                        iGroupValueSeq = 0
                                    });
                                    break;
                                }

                            case TimesheetField.Group20:
                                {
                                    _selectedGroupValueList.Add(new GroupValue()
                                    {
                                        iGroupNumber = 20,
                                        iGroupValueSeq = 0
                                    });
                                    break;
                                }
                        }
                    }
                }
                // Flags are set by position, not by group number. A definition that lists only
                // Group5 turns on _displayGroupField1. A list of ten entries turns on flags 1 to 8
                // and leaves the rest out.
                for (int t = 1; t <= _selectedGroupValueList.Count; t++)
                {
                    switch (t)
                    {
                        case 1:
                            _displayGroupField1 = true;
                            break;
                        case 2:
                            _displayGroupField2 = true;
                            break;
                        case 3:
                            _displayGroupField3 = true;
                            break;
                        case 4:
                            _displayGroupField4 = true;
                            break;
                        case 5:
                            _displayGroupField5 = true;
                            break;
                        case 6:
                            _displayGroupField6 = true;
                            break;
                        case 7:
                            _displayGroupField7 = true;
                            break;
                        case 8:
                            _displayGroupField8 = true;
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(e);
            }
        }
        #endregion

        /// <summary>
        /// A private auto-property serves as the backing store for the notifying property below.
        /// </summary>
        private int _nInPunchException { get; set; }
        /// <summary>
        /// Copied from the timesheet's nInPunchException in LoadFormData. The code is stored as
        /// given, with no range check.
        /// </summary>
        public int nInPunchException
        {
            get { return _nInPunchException; }
            set
            {
                _nInPunchException = value;
                OnPropertyChanged(nameof(nInPunchException));
            }
        }
        private int _nOutPunchException { get; set; }
        /// <summary>
        /// Copied from the timesheet's nOutPunchException in LoadFormData, the counterpart of the
        /// in-punch code.
        /// </summary>
        public int nOutPunchException
        {
            get { return _nOutPunchException; }
            set
            {
                _nOutPunchException = value;
                OnPropertyChanged(nameof(nOutPunchException));
            }
        }
    }
}
