/*
 * Lays out the timesheet detail form from the configured field definition and holds several
 * bindable properties of the view model. InitControlVisibility copies the record's group values
 * with a bracketed display text and collects one group value per configured group field. It then
 * turns on the matching group display flags and numbers the grid rows of the configured fields in
 * definition order, ending with the map row. LoadDefaultGroup builds a group list with no values
 * chosen. Most properties raise a change notification on every set. The pay code picker setter
 * resolves the chosen pay code, and the time record picker setter loads the chosen record unless
 * IsBackEndSelected marks the change as coming from code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static CommonUI.Controls.RensaLio;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models;
using FenteRio.Data.Models.Base;
using FenteRio.Data.Models.Base.TimesheetModel;
using FenteRio.Data.Models.GroupModel;
using FenteRio.Data.Models.PayCodeModel;
using PortableResources.Resources;
using Xamarin.Forms;

namespace CommonUI.ViewModels
{
    public partial class EmployeeTimesheetDetailViewModel : BaseViewModel
    {
        /// <summary>
        /// initialize controld visibility
        /// </summary>
        private void InitControlVisibility()
        {
            // Row 1 is never handed out here, because each shown field increments the counter
            // before taking it, so the first configured field gets row 2.
            var row = 1;

            try
            {
                //group list
                if (_timesheetDetailObj.GroupValueList != null)
                {
                    // Each copy gets a display text of the form "[value] description". For
                    // example, value A10 with description Assembly gives "[A10] Assembly". When
                    // the record has no group list, the previous copy stays in place.
                    _currentTimesheetGroupValueList = _timesheetDetailObj.GroupValueList.Select(a =>
                    {
                        var item = new GroupValue
                        {
                            iGroupNumber = a.iGroupNumber,
                            iGroupValueSeq = a.iGroupValueSeq,
                            cGroupValue = a.cGroupValue,
                            cGroupValueDescription = a.cGroupValueDescription,
                            cGroupDisplayText = "[" + a.cGroupValue + "] " + a.cGroupValueDescription
                        };
                        return item;
                    }).ToList();
                }

                //load group list
                _selectedGroupValueList = new List<GroupValue>();

                // Adds one entry from GetGroupValue for each group field in the definition, in
                // definition order. A group listed twice adds two entries.
                foreach (var fieldItem in _fieldDefinition)
                {
                    switch (fieldItem.FieldEnum)
                    {
                        case TimesheetField.Group1:
                            _selectedGroupValueList.Add(GetGroupValue(1));
                            break;
                        case TimesheetField.Group2:
                            _selectedGroupValueList.Add(GetGroupValue(2));
                            break;
                        case TimesheetField.Group3:
                            _selectedGroupValueList.Add(GetGroupValue(3));
                            break;
                        case TimesheetField.Group4:
                            _selectedGroupValueList.Add(GetGroupValue(4));
                            break;
                        case TimesheetField.Group5:
                            _selectedGroupValueList.Add(GetGroupValue(5));
                            break;
                        case TimesheetField.Group6:
                            _selectedGroupValueList.Add(GetGroupValue(6));
                            break;
                        case TimesheetField.Group7:
                            _selectedGroupValueList.Add(GetGroupValue(7));
                            break;
                        case TimesheetField.Group8:
                            _selectedGroupValueList.Add(GetGroupValue(8));
                            break;
                        case TimesheetField.Group9:
                            _selectedGroupValueList.Add(GetGroupValue(9));
                            break;
                        case TimesheetField.Group10:
                            _selectedGroupValueList.Add(GetGroupValue(10));
                            break;
                        case TimesheetField.Group11:
                            _selectedGroupValueList.Add(GetGroupValue(11));
                            break;
                        case TimesheetField.Group12:
                            _selectedGroupValueList.Add(GetGroupValue(12));
                            break;
                        case TimesheetField.Group13:
                            _selectedGroupValueList.Add(GetGroupValue(13));
                            break;
                        case TimesheetField.Group14:
                            _selectedGroupValueList.Add(GetGroupValue(14));
                            break;
                        case TimesheetField.Group15:
                            _selectedGroupValueList.Add(GetGroupValue(15));
                            break;
                        case TimesheetField.Group16:
                            _selectedGroupValueList.Add(GetGroupValue(16));
                            break;
                        case TimesheetField.Group17:
                            _selectedGroupValueList.Add(GetGroupValue(17));
                            break;
                        case TimesheetField.Group18:
                            _selectedGroupValueList.Add(GetGroupValue(18));
                            break;
                        case TimesheetField.Group19:
                            _selectedGroupValueList.Add(GetGroupValue(19));
                            break;
                        case TimesheetField.Group20:
                            _selectedGroupValueList.Add(GetGroupValue(20));
                            break;
                        default:
                            break;
                    }
                }

                //display group fields based on selected
                for (var i = 0; i < _selectedGroupValueList.Count; i++)
                {
                    // The display flags are keyed by each entry's own group number, not by its
                    // position in the list. This loop only turns flags on and never turns any off.
                    switch (_selectedGroupValueList[i].iGroupNumber)
                    {
                        case 1:
                            DisplayGroupField1 = true;
                            break;
                        case 2:
                            DisplayGroupField2 = true;
                            break;
                        case 3:
                            DisplayGroupField3 = true;
                            break;
                        case 4:
                            DisplayGroupField4 = true;
                            break;
                        case 5:
                            DisplayGroupField5 = true;
                            break;
                        case 6:
                            DisplayGroupField6 = true;
                            break;
                        case 7:
                            DisplayGroupField7 = true;
                            break;
                        case 8:
                            DisplayGroupField8 = true;
                            break;
                        case 9:
                            DisplayGroupField9 = true;
                            break;
                        case 10:
                            DisplayGroupField10 = true;
                            break;
                        case 11:
                            DisplayGroupField11 = true;
                            break;
                        case 12:
                            DisplayGroupField12 = true;
                            break;
                        case 13:
                            DisplayGroupField13 = true;
                            break;
                        case 14:
                            DisplayGroupField14 = true;
                            break;
                        case 15:
                            DisplayGroupField15 = true;
                            break;
                        case 16:
                            DisplayGroupField16 = true;
                            break;
                        case 17:
                            DisplayGroupField17 = true;
                            break;
                        case 18:
                            DisplayGroupField18 = true;
                            break;
                        case 19:
                            DisplayGroupField19 = true;
                            break;
                        case 20:
                            DisplayGroupField20 = true;
                            break;
                        default:
                            break;
                    }
                }

                // Rows are numbered in the order the field definition lists them, not in the order
                // of the cases. For example, a definition of WORKDATE, PAYCODE and NOTE gives rows
                // 2, 3 and 4, and the map row becomes 5.
                foreach (var fieldItem in _fieldDefinition)
                {
                    switch (fieldItem.FieldEnum)
                    {
                        // Work date, pay code and the in and out times get a row here but no
                        // display flag.
                        case TimesheetField.WORKDATE:
                            row += 1;
                            RowDWorkDate = row;
                            break;
                        case TimesheetField.PAYCODE:
                            row += 1;
                            RowPaycode = row;
                            break;
                        case TimesheetField.PayAmount:
                            DisplayPayamount = true;
                            row += 1;
                            RowAmount = row;
                            break;
                        case TimesheetField.StartTime:
                            row += 1;
                            RowTimeIn = row;
                            break;
                        case TimesheetField.EndTime:
                            row += 1;
                            RowTimeOut = row;
                            break;
                        // The regular hours and each overtime field turn on both a read flag and
                        // an edit flag, then take the next row.
                        case TimesheetField.HOUR:
                            DisplayRegHoursEdit = true;
                            DisplayRegHours = true;
                            row += 1;
                            RowRegHour = row;
                            break;
                        case TimesheetField.OVERTIME1:
                            DisplayOT1HoursEdit = true;
                            DisplayOT1Hours = true;
                            row += 1;
                            RowOT1 = row;
                            break;
                        case TimesheetField.OVERTIME2:
                            DisplayOT2HoursEdit = true;
                            DisplayOT2Hours = true;
                            row += 1;
                            RowOT2 = row;
                            break;
                        case TimesheetField.OVERTIME3:
                            DisplayOT3HoursEdit = true;
                            DisplayOT3Hours = true;
                            row += 1;
                            RowOT3 = row;
                            break;
                        case TimesheetField.OVERTIME4:
                            DisplayOT4HoursEdit = true;
                            DisplayOT4Hours = true;
                            row += 1;
                            RowOT4 = row;
                            break;
                        case TimesheetField.OVERTIME5:
                            DisplayOT5HoursEdit = true;
                            DisplayOT5Hours = true;
                            row += 1;
                            RowOT5 = row;
                            break;
                        // The compensation hour fields turn on only their display flag, without a
                        // separate edit flag.
                        case TimesheetField.HourComp:
                            DisplayCOMPTotalHours = true;
                            row += 1;
                            RowCOMPTotalHour = row;
                            break;
                        case TimesheetField.HourCompOT1:
                            DisplayCOMPOT1Hours = true;
                            row += 1;
                            RowCOMPOT1 = row;
                            break;
                        case TimesheetField.HourCompOT2:
                            DisplayCOMPOT2Hours = true;
                            row += 1;
                            RowCOMPOT2 = row;
                            break;
                        case TimesheetField.HourCompOT3:
                            DisplayCOMPOT3Hours = true;
                            row += 1;
                            RowCOMPOT3 = row;
                            break;
                        case TimesheetField.HourCompOT4:
                            DisplayCOMPOT4Hours = true;
                            row += 1;
                            RowCOMPOT4 = row;
                            break;
                        case TimesheetField.HourCompOT5:
                            DisplayCOMPOT5Hours = true;
                            row += 1;
                            RowCOMPOT5 = row;
                            break;
                        case TimesheetField.HourCompAdj:
                            DisplayCompAdj = true;
                            row += 1;
                            RowCompAdj = row;
                            break;
                        case TimesheetField.ForceCalc:
                            DisplayCalculationOverride = true;
                            row += 1;
                            RowCalculateOverride = row;
                            break;
                        case TimesheetField.NOTE:
                            DisplayNotes = true;
                            row += 1;
                            RowNotes = row;
                            break;
                        case TimesheetField.ReasonCode:
                            DisplayReasonCode = true;
                            row += 1;
                            RowReasonCode = row;
                            break;
                        case TimesheetField.Status:
                            DisplayApprovalStatus = true;
                            row += 1;
                            RowStatus = row;
                            break;
                        case TimesheetField.QuantityGood:
                            DisplayQuantityGood = true;
                            row += 1;
                            RowQuantityGood = row;
                            break;
                        case TimesheetField.QuantityScrap:
                            DisplayQuantityScrap = true;
                            row += 1;
                            RowQuantityScrap = row;
                            break;
                        case TimesheetField.HourUnauthOT:
                            DisplayUnauthorizedOT = true;
                            row += 1;
                            RowUNAUOT = row;
                            break;
                        // A group field takes a row only when the loop above turned on its display
                        // flag, so unflagged groups leave no gap in the numbering.
                        case TimesheetField.Group1:
                            if (DisplayGroupField1)
                            {
                                row += 1;
                                RowGroup1 = row;
                            }
                            break;
                        case TimesheetField.Group2:
                            if (DisplayGroupField2)
                            {
                                row += 1;
                                RowGroup2 = row;
                            }
                            break;
                        case TimesheetField.Group3:
                            if (DisplayGroupField3)
                            {
                                row += 1;
                                RowGroup3 = row;
                            }
                            break;
                        case TimesheetField.Group4:
                            if (DisplayGroupField4)
                            {
                                row += 1;
                                RowGroup4 = row;
                            }
                            break;
                        case TimesheetField.Group5:
                            if (DisplayGroupField5)
                            {
                                row += 1;
                                RowGroup5 = row;
                            }
                            break;
                        case TimesheetField.Group6:
                            if (DisplayGroupField6)
                            {
                                row += 1;
                                RowGroup6 = row;
                            }
                            break;
                        case TimesheetField.Group7:
                            if (DisplayGroupField7)
                            {
                                row += 1;
                                RowGroup7 = row;
                            }
                            break;
                        case TimesheetField.Group8:
                            if (DisplayGroupField8)
                            {
                                row += 1;
                                RowGroup8 = row;
                            }
                            break;
                        case TimesheetField.Group9:
                            if (DisplayGroupField9)
                            {
                                row += 1;
                                RowGroup9 = row;
                            }
                            break;
                        case TimesheetField.Group10:
                            if (DisplayGroupField10)
                            {
                                row += 1;
                                RowGroup10 = row;
                            }
                            break;
                        case TimesheetField.Group11:
                            if (DisplayGroupField11)
                            {
                                row += 1;
                                RowGroup11 = row;
                            }
                            break;
                        case TimesheetField.Group12:
                            if (DisplayGroupField12)
                            {
                                row += 1;
                                RowGroup12 = row;
                            }
                            break;
                        case TimesheetField.Group13:
                            if (DisplayGroupField13)
                            {
                                row += 1;
                                RowGroup13 = row;
                            }
                            break;
                        case TimesheetField.Group14:
                            if (DisplayGroupField14)
                            {
                                row += 1;
                                RowGroup14 = row;
                            }
                            break;
                        case TimesheetField.Group15:
                            if (DisplayGroupField15)
                            {
                                row += 1;
                                RowGroup15 = row;
                            }
                            break;
                        case TimesheetField.Group16:
                            if (DisplayGroupField16)
                            {
                                row += 1;
                                RowGroup16 = row;
                            }
                            break;
                        case TimesheetField.Group17:
                            if (DisplayGroupField17)
                            {
                                row += 1;
                                RowGroup17 = row;
                            }
                            break;
                        case TimesheetField.Group18:
                            if (DisplayGroupField18)
                            {
                                row += 1;
                                RowGroup18 = row;
                            }
                            break;
                        case TimesheetField.Group19:
                            if (DisplayGroupField19)
                            {
                                row += 1;
                                RowGroup19 = row;
                            }
                            break;
                        case TimesheetField.Group20:
                            if (DisplayGroupField20)
                            {
                                row += 1;
                                RowGroup20 = row;
                            }
                            break;
                        default:
                            break;
                    }

                }
                // The map row always comes right after the last numbered field.
                RowMap = row + 1;
            }
            catch (Exception ex)
            {
                // Any failure, including a missing _timesheetDetailObj or _fieldDefinition, ends
                // the layout early. The rows assigned up to that point are kept, and the generic
                // error is shown.
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Load default group list values for save request
        /// </summary>
        private void LoadDefaultGroup()
        {
            try
            {
                // Replaces any group values gathered earlier, so calling this discards selections
                // made through InitControlVisibility.
                _selectedGroupValueList = new List<GroupValue>();

                // Each configured group field gets an entry with its group number and a value
                // sequence of zero, in definition order. Fields that are not groups add nothing.
                foreach (var fieldItem in _fieldDefinition)
                {
                    switch (fieldItem.FieldEnum)
                    {
                        case TimesheetField.Group1:
                            _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 1, iGroupValueSeq = 0 });
                            break;
                        case TimesheetField.Group2:
                            _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 2, iGroupValueSeq = 0 });
                            break;
                        case TimesheetField.Group3:
                            _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 3, iGroupValueSeq = 0 });
                            break;
                        case TimesheetField.Group4:
                            _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 4, iGroupValueSeq = 0 });
                            break;
                        case TimesheetField.Group5:
                            _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 5, iGroupValueSeq = 0 });
                            break;
                        case TimesheetField.Group6:
                            _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 6, iGroupValueSeq = 0 });
                            break;
                        case TimesheetField.Group7:
                            _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 7, iGroupValueSeq = 0 });
                            break;
                        case TimesheetField.Group8:
                            _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 8, iGroupValueSeq = 0 });
                            break;
                        case TimesheetField.Group9:
                            _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 9, iGroupValueSeq = 0 });
                            break;
                        case TimesheetField.Group10:
                            _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 10, iGroupValueSeq = 0 });
                            break;
                        case TimesheetField.Group11:
                            _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 11, iGroupValueSeq = 0 });
                            break;
                        case TimesheetField.Group12:
                            _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 12, iGroupValueSeq = 0 });
                            break;
                        case TimesheetField.Group13:
                            _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 13, iGroupValueSeq = 0 });
                            break;
                        case TimesheetField.Group14:
                            _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 14, iGroupValueSeq = 0 });
                            break;
                        case TimesheetField.Group15:
                            _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 15, iGroupValueSeq = 0 });
                            break;
                        case TimesheetField.Group16:
                            _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 16, iGroupValueSeq = 0 });
                            break;
                        case TimesheetField.Group17:
                            _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 17, iGroupValueSeq = 0 });
                            break;
                        case TimesheetField.Group18:
                            _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 18, iGroupValueSeq = 0 });
                            break;
                        case TimesheetField.Group19:
                            _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 19, iGroupValueSeq = 0 });
                            break;
                        case TimesheetField.Group20:
                            _selectedGroupValueList.Add(new GroupValue { iGroupNumber = 20, iGroupValueSeq = 0 });
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only posted here. Unlike InitControlVisibility, no message is shown
                // to the user.
                PostError(ex);
            }
        }

        #region properties
        /// <summary>
        /// These setters raise the notification on every assignment, even when the value has not
        /// changed.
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
        public string MenuTitle
        {
            get => _MenuTitle;
            set
            {
                _MenuTitle = value;
                OnPropertyChanged(nameof(MenuTitle));
            }
        }

        public DateTime PayPeriodStartDate
        {
            get => _payPeriodStartDate;
            set
            {
                _payPeriodStartDate = value;
                OnPropertyChanged(nameof(PayPeriodStartDate));
            }
        }

        public DateTime PayPeriodEndDate
        {
            get => _payPeriodEndDate;
            set
            {
                _payPeriodEndDate = value;
                OnPropertyChanged(nameof(PayPeriodEndDate));
            }
        }

        /// <summary>
        /// Has no change notification, so a value set after the view has bound to it does not reach
        /// the view.
        /// </summary>
        public Color FocusBackgroundColor { get; set; }

        public DateTime PunchDate
        {
            get => _punchDate;
            set
            {
                _punchDate = value;
                OnPropertyChanged(nameof(PunchDate));
            }
        }

        public DateTime? PunchDateNullable
        {
            get => _punchDateNullable;
            set
            {
                _punchDateNullable = value;
                OnPropertyChanged(nameof(PunchDateNullable));
            }
        }

        public PickerItem SelectedPaycodePickerItem
        {
            get => _selectedPaycodePickerItem;
            set
            {
                // The save button is shown before the new value is stored, and only when the
                // picked item differs from the current one.
                if (_selectedPaycodePickerItem != value)
                {
                    //display save button
                    DispalySaveButton();
                }
                _selectedPaycodePickerItem = value;

                // While the pay codes are still loading, _paycodeList is null and the displayed
                // text is left unchanged.
                if (_paycodeList != null)
                {
                    var pickerValue = "";

                    // A null item means nothing is picked. The text then falls back to the current
                    // SelectedPaycode, or to empty when there is none.
                    if (_selectedPaycodePickerItem == null)
                    {
                        if (SelectedPaycode != null)
                        {
                            pickerValue = SelectedPaycode.cPaycodeDisplayText;
                        }

                        //If SelectedPaycodePickerItem is null, meaning no user selection for paycode, then display existing value.
                        SelectedPaycodeStr = pickerValue;
                    }
                    else
                    {
                        // The item's ID must match exactly one pay code. SingleOrDefault throws
                        // when there are duplicates, and with no match SelectedPaycode is null
                        // when its display text is read.
                        SelectedPaycode = _paycodeList.SingleOrDefault(s => s.nPayCode == _selectedPaycodePickerItem.ID);
                        SelectedPaycodeStr = SelectedPaycode.cPaycodeDisplayText;
                    }
                }

                OnPropertyChanged(nameof(SelectedPaycodePickerItem));
            }
        }

        public PickerItem SelectedTimeRecordPickerItem
        {
            get => _selectedTimeRecordPickerItem;
            set
            {
                // Assigning the same item again does nothing here, but the ID check and the flag
                // reset below still run.
                if (_selectedTimeRecordPickerItem != value)
                {
                    // When both the old and new items exist, the change is only taken if the IDs
                    // differ. A different item with the same ID is ignored.
                    if (_selectedTimeRecordPickerItem != null && value != null)
                    {
                        if (_selectedTimeRecordPickerItem.ID != value.ID)
                        {
                            _selectedTimeRecordPickerItem = value;

                            // A pick by the user loads the chosen record. A pick set by code, with
                            // IsBackEndSelected true, only stores the item, so loading does not
                            // call back into itself.
                            if (!IsBackEndSelected)
                            {
                                DisplayTimesheetByTimeIID(_selectedTimeRecordPickerItem.ID);
                            }

                            OnPropertyChanged(nameof(SelectedTimeRecordPickerItem));
                        }
                    }
                    else
                    {
                        // When either side is null, the item is stored without loading any record.
                        _selectedTimeRecordPickerItem = value;
                        OnPropertyChanged(nameof(SelectedTimeRecordPickerItem));
                    }
                }

                // ID 0 is the new-record entry, and a record that does not exist yet cannot be
                // deleted.
                if (value != null && value.ID == 0)
                    AllowDelete = false;

                // The flag covers a single assignment, so the next user pick loads normally.
                IsBackEndSelected = false;
            }
        }
        #endregion
    }
}
