/*
 * Bindable properties for the detail editor of one timesheet record. Each setter writes its
 * backing value and raises OnPropertyChanged with the property's own name so that bound controls
 * refresh. Setters for values the user edits (punch times, hours, amount, quantities, notes,
 * reason, unauthorized overtime) call DispalySaveButton before storing, and only when the new
 * value differs from the old one. The selected paycode and IsCalcOverride feed AllowEditHours and
 * AllowEditOTHours, which are worked out in their getters. The In and Out setters set colour codes
 * from the unauthorized flags, and each overtime setter recomputes AllowUnauthorizedOTEdit from
 * all five overtime fields.
 */
using static CommonUI.Controls.RensaLio;
using CommonUI.ViewModels;
using FenteRio.Data.Models.PayCodeModel;
using FenteRio.Data.Models.ReasonModel;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using PortableResources.Resources;

namespace CommonUI.ViewModels
{
    public partial class EmployeeTimesheetDetailViewModel : BaseViewModel
    {
        /// <summary>
        /// The paycode that decides whether the hour fields are editable. Its setter refreshes both
        /// edit flags, so a new selection enables or disables the hour inputs at once.
        /// </summary>
        public PayCode SelectedPaycode
        {
            // If nothing is selected, reading this property picks the first entry of _paycodeList
            // and stores it, so the getter has a side effect. With a null or empty list it returns
            // null. This default path raises no notification and does not refresh AllowEditHours
            // or AllowEditOTHours.
            get
            {
                if (_selectedPaycode == null && _paycodeList != null && _paycodeList.Count > 0)
                {
                    _selectedPaycode = _paycodeList.ElementAt(0);
                }
                return _selectedPaycode;
            }                
            set
            {
                // A null assignment is ignored. Once a paycode is chosen, a binding cannot clear
                // it, and the previous paycode and its edit flags stay in effect.
                if (value != null)
                {
                    _selectedPaycode = value;
                    // The AllowEditHours setter throws away the boolean assigned here. The
                    // assignment only raises its notification, and the getter recomputes
                    // nCalculate == 2 or IsCalcOverride. For example, nCalculate 1 with
                    // IsCalcOverride true still reads as editable.
                    AllowEditHours = _selectedPaycode.nCalculate == 2;
                    // This is also only a notification. The getter uses the same test as
                    // AllowEditHours and also requires CanEditOt on the paycode.
                    AllowEditOTHours = _selectedPaycode.nCalculate == 2 && _selectedPaycode.CanEditOt;
                    OnPropertyChanged("SelectedPaycode");
                }
            }
        }
        /// <summary>
        /// Plain text holder with a notification. Assigning it does not change SelectedPaycode, and
        /// selecting a paycode does not update it.
        /// </summary>
        public string SelectedPaycodeStr
        {
            get { return _selectedPaycodeStr; }
            set 
            {
                _selectedPaycodeStr = value; 
                OnPropertyChanged("SelectedPaycodeStr");
            }
        }
        /// <summary>
        /// Replacing the whole collection raises one notification for this property. Adding or
        /// removing items in the same ObservableCollection is reported by the collection's own
        /// CollectionChanged event instead.
        /// </summary>
        public ObservableCollection<PickerItem> PaycodePickerItemList
        {
            get { return _paycodePickerItemList; }
            set
            {
                _paycodePickerItemList = value;
                OnPropertyChanged("PaycodePickerItemList");
            }
        }
        /// <summary>
        /// Same pattern as PaycodePickerItemList. The setter has no change check, so assigning the
        /// same instance again still raises the notification.
        /// </summary>
        public ObservableCollection<PickerItem> TimeRecordPickerItemList
        {
            get { return _timeRecordPickerItemList; }
            set
            {
                _timeRecordPickerItemList = value;
                OnPropertyChanged("TimeRecordPickerItemList");
            }
        }
        /// <summary>
        /// The reason picked in the picker. Its setter also resolves the matching Reason object
        /// into SelectedReasonCode.
        /// </summary>
        public PickerItem SelectedReasonCodePickerItem
        {
            get { return _selectedReasonCodePickerItem; }
            set
            {
                try
                {
                    // This is a reference comparison. A different PickerItem object with the same
                    // ID still counts as a change and shows the save button. DispalySaveButton
                    // runs while the old item is still stored.
                    if (_selectedReasonCodePickerItem != value)
                    {
                        DispalySaveButton();
                    }

                    _selectedReasonCodePickerItem = value;
                    // When _reasonCodeList is null, SelectedReasonCode keeps its previous value
                    // even though the picker item has changed.
                    if (_reasonCodeList != null)
                    {
                        // Maps the picker item's ID to the Reason whose iReasonSeq matches. A null
                        // item, or an ID with no match, gives null. SingleOrDefault throws if two
                        // reasons share that iReasonSeq, and the throw lands in the catch below.
                        SelectedReasonCode = _selectedReasonCodePickerItem == null ? null : _reasonCodeList.SingleOrDefault(r => r.iReasonSeq == _selectedReasonCodePickerItem.ID);
                    }

                    OnPropertyChanged("SelectedReasonCodePickerItem");
                    
                }
                catch (Exception ex)
                {
                    // When an exception gets here, the new picker item is already stored,
                    // SelectedReasonCode keeps its old value and the notification for this
                    // property is skipped. The user sees the generic message and the exception is
                    // posted.
                    DisplayError(AppResources.UnexpectedErrorMsg);
                    PostError(ex);
                    return;
                }

            }
        }
        /// <summary>
        /// The resolved Reason. Assigning it directly does not update SelectedReasonCodePickerItem
        /// and does not call DispalySaveButton.
        /// </summary>
        public Reason SelectedReasonCode
        {
            get { return _selectedReasonCode; }
            set
            {
                _selectedReasonCode = value;
                
                OnPropertyChanged("SelectedReasonCode");
            }
        }
        /// <summary>
        /// Items offered by the reason picker. Each item's ID is matched against iReasonSeq when an
        /// item is selected.
        /// </summary>
        public ObservableCollection<PickerItem> ReasonCodePickerItemList
        {
            get { return _reasonCodePickerItemList; }
            set
            {
                _reasonCodePickerItemList = value;
                OnPropertyChanged("ReasonCodePickerItemList");
            }
        }
        /// <summary>
        /// Plain int with a notification. A change here does not call DispalySaveButton and does
        /// not affect the colour codes.
        /// </summary>
        public int nInPunchException
        {
            get { return _nInPunchException; }
            set
            {
                _nInPunchException = value;
                OnPropertyChanged("nInPunchException");
            }
        }
        /// <summary>
        /// Same as nInPunchException, for the out punch.
        /// </summary>
        public int nOutPunchException
        {
            get { return _nOutPunchException; }
            set
            {
                _nOutPunchException = value;
                OnPropertyChanged("nOutPunchException");
            }
        }
        /// <summary>
        /// The in-punch time. Setting it shows the save button on change and recomputes
        /// nInTextColorStatus.
        /// </summary>
        public TimeSpan? In
        {
            get
            {
                return _in;
            }
            set
            {
                // Nullable comparison: null to null is no change, while null to a time or a time
                // to null is a change.
                if (_in != value)
                {
                    DispalySaveButton();
                }
                _in = value;

                // The codes set below are 1 when a time is present and the record is flagged
                // unauthorized, 2 when a time is present and unflagged, and 3 when the time is
                // empty. The three branches cover every case, so each assignment sets exactly one
                // code.
                if(value.HasValue && UnauthorizedPaycode)
                {
                        nInTextColorStatus = 1;
                }
                else if(value.HasValue && !UnauthorizedPaycode)
                {
                    // Any one of the twenty UnauthorizedGroupItem flags marks the whole record.
                    // For example, In = 08:00 with only UnauthorizedGroupItem7 true sets
                    // UnauthorizedPaycode to true and the code to 1.
                    if (UnauthorizedGroupItem1 || UnauthorizedGroupItem2 || UnauthorizedGroupItem3 || UnauthorizedGroupItem4 || UnauthorizedGroupItem5 ||
                    UnauthorizedGroupItem6 || UnauthorizedGroupItem7 || UnauthorizedGroupItem8 || UnauthorizedGroupItem9 || UnauthorizedGroupItem10 ||
                    UnauthorizedGroupItem11 || UnauthorizedGroupItem12 || UnauthorizedGroupItem13 || UnauthorizedGroupItem14 || UnauthorizedGroupItem15 ||
                    UnauthorizedGroupItem16 || UnauthorizedGroupItem17 || UnauthorizedGroupItem18 || UnauthorizedGroupItem19 || UnauthorizedGroupItem20)
                    {
                        // UnauthorizedPaycode is set to true here and this setter never sets it
                        // back to false. Any later In or Out with a value then takes the first
                        // branch, even after the group flags clear.
                        UnauthorizedPaycode = true;
                        nInTextColorStatus = 1;
                    }
                    else
                    {
                        nInTextColorStatus = 2;
                    }
                }
                else if (!value.HasValue)
                {
                    // An empty time gets code 3 whatever the unauthorized flags are.
                    nInTextColorStatus = 3;
                }
                OnPropertyChanged("In");

            }
        }
        /// <summary>
        /// Private auto-property used as the backing store for nInTextColorStatus.
        /// </summary>
        private int _nInTextColorStatus{ get; set; }
        /// <summary>
        /// Colour code for the In time, set by the In setter with the meanings 1, 2 and 3 described
        /// there.
        /// </summary>
        public int nInTextColorStatus
        {
            get { return _nInTextColorStatus; }
            set
            {
                _nInTextColorStatus = value;
                OnPropertyChanged("nInTextColorStatus");
            }
        }
        /// <summary>
        /// Mirrors In, but writes nOutTextColorStatus.
        /// </summary>
        public TimeSpan? Out
        {
            get
            {
                return _out;
            }
            set
            {
                if (_out != value)
                {
                    DispalySaveButton();
                }
                _out = value;

                // Same codes as In: 1 when flagged, 2 when unflagged, 3 when empty.
                if (value.HasValue && UnauthorizedPaycode)
                {
                    nOutTextColorStatus = 1;
                }
                else if (value.HasValue && !UnauthorizedPaycode)
                {
                    if (UnauthorizedGroupItem1 || UnauthorizedGroupItem2 || UnauthorizedGroupItem3 || UnauthorizedGroupItem4 || UnauthorizedGroupItem5 ||
                    UnauthorizedGroupItem6 || UnauthorizedGroupItem7 || UnauthorizedGroupItem8 || UnauthorizedGroupItem9 || UnauthorizedGroupItem10 ||
                    UnauthorizedGroupItem11 || UnauthorizedGroupItem12 || UnauthorizedGroupItem13 || UnauthorizedGroupItem14 || UnauthorizedGroupItem15 ||
                    UnauthorizedGroupItem16 || UnauthorizedGroupItem17 || UnauthorizedGroupItem18 || UnauthorizedGroupItem19 || UnauthorizedGroupItem20)
                    {
                        // The code is set before UnauthorizedPaycode is set to true, the reverse
                        // of the order in In. Both end with the same values.
                        nOutTextColorStatus = 1;
                        UnauthorizedPaycode = true;
                    }
                    else
                    {
                        nOutTextColorStatus = 2;
                    }
                }
                else if (!value.HasValue)
                {
                    // Clearing Out resets only its own code. nInTextColorStatus and
                    // UnauthorizedPaycode keep their values.
                    nOutTextColorStatus = 3;
                }
                OnPropertyChanged("Out");
            }
        }
        /// <summary>
        /// Colour code for the Out time, with the same 1, 2, 3 meanings as nInTextColorStatus.
        /// </summary>
        public int nOutTextColorStatus
        {
            get { return _nOutTextColorStatus; }
            set
            {
                _nOutTextColorStatus = value;
                OnPropertyChanged("nOutTextColorStatus");
            }
        }
        /// <summary>
        /// Amount is kept as raw text with no parsing or range check. The comparison that triggers
        /// the save button is ordinal and case-sensitive, so "5" and "5.0" count as different.
        /// </summary>
        public string Amount
        {
            get { return _amount; }
            set
            {
                if (_amount != value)
                {
                    DispalySaveButton();
                }
                _amount = value;
                OnPropertyChanged("Amount");
            }
        }
        /// <summary>
        /// Manual override that makes the hour fields editable even when the paycode's nCalculate
        /// is not 2.
        /// </summary>
        public bool IsCalcOverride
        {
            get
            {
                return _isCalcOverride;
            }
            set
            {
                // Stored before the two assignments below, so that when those raise their
                // notifications the getters already see the new override.
                _isCalcOverride = value;


                // The values passed to these setters are thrown away, and the answers come from
                // the getters. With the override on and a paycode selected, hours become editable,
                // but overtime still needs CanEditOt. For example, nCalculate 1 and CanEditOt
                // false give AllowEditHours true and AllowEditOTHours false.
                AllowEditHours = value;
                AllowEditOTHours = value;
        
                // There is no change check and no DispalySaveButton call, so toggling the override
                // by itself does not show the save button.
                OnPropertyChanged("IsCalcOverride");
            }
        }
        /// <summary>
        /// True only when a paycode is selected and either its nCalculate is 2 or IsCalcOverride is
        /// set. It reads _selectedPaycode directly, so it never triggers the first-item default in
        /// SelectedPaycode and returns false before any selection.
        /// </summary>
        public bool AllowEditHours
        {
            get 
            {
                if(_selectedPaycode!= null)
                {
                    if(_selectedPaycode.nCalculate == 2 || IsCalcOverride)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
                
            }
            // The setter stores nothing. Assigning any value just tells bindings to read the
            // computed getter again.
            set
            {
                OnPropertyChanged("AllowEditHours");
            }
        }
        /// <summary>
        /// Same conditions as AllowEditHours, plus CanEditOt on the selected paycode. With no
        /// paycode selected it returns false.
        /// </summary>
        public bool AllowEditOTHours
        {
            get 
            {
                if (_selectedPaycode != null)
                {
                    if (_selectedPaycode.nCalculate == 2 || IsCalcOverride)
                    {

                        if (_selectedPaycode.CanEditOt)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
                
            }
            // As with AllowEditHours, the assigned value is ignored and only the notification is
            // raised.
            set
            {
               
                OnPropertyChanged("AllowEditOTHours");
            }
        }
        /// <summary>
        /// Regular hours as entered text. Unlike the overtime fields, a change here does not
        /// recompute AllowUnauthorizedOTEdit.
        /// </summary>
        public string RegHours
        {
            get { return _regHours; }
            set
            {

                if (_regHours != value)
                {
                    DispalySaveButton();
                }

                _regHours = value;                       
                OnPropertyChanged("RegHours");
            }
        }

        /// <summary>
        /// First overtime bucket as entered text. Setting it also re-checks all five buckets to
        /// decide whether unauthorized overtime can be edited.
        /// </summary>
        public string OT1Hours
        {
            get
            {
                return _ot1Hours;
            }
            set
            {

                // The save-button check runs before the store, so it compares against the old
                // text.
                if (_ot1Hours != value)
                {
                    DispalySaveButton();
                }

                // Stored before the scan. The scan reads the other four fields through their
                // getters, and together with this value it sees the complete set of overtime
                // entries.
                _ot1Hours = value;

                // Becomes true if any of the five overtime fields holds a number above zero.
                // AllowUnauthorizedOTEdit is set to true on each hit, so it may be set several
                // times, and to false once at the end only if there were no hits.
                var IsRecordVariant = false;
                
                if (!string.IsNullOrEmpty(value))
                {
                    try
                    {
                        if (Convert.ToDouble(value) > 0)
                        {
                            AllowUnauthorizedOTEdit = true;
                            IsRecordVariant = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A parse error stops neither the scan nor the final notification. The
                        // remaining fields are still checked.
                        PostError(ex);
                    }
                }

                // The other fields are parsed again on every edit. An unparsable value in one of
                // them is posted again each time any overtime field changes.
                if (!string.IsNullOrEmpty(OT2Hours))
                {
                    try
                    {
                        if (Convert.ToDouble(OT2Hours) > 0)
                        {
                            AllowUnauthorizedOTEdit = true;
                            IsRecordVariant = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        PostError(ex);
                    }
                }

                if (!string.IsNullOrEmpty(OT3Hours))
                {
                    try
                    {
                        if (Convert.ToDouble(OT3Hours) > 0)
                        {
                            AllowUnauthorizedOTEdit = true;
                            IsRecordVariant = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        PostError(ex);
                    }
                }

                if (!string.IsNullOrEmpty(OT4Hours))
                {
                    try
                    {
                        if (Convert.ToDouble(OT4Hours) > 0)
                        {
                            AllowUnauthorizedOTEdit = true;
                            IsRecordVariant = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        PostError(ex);
                    }
                }

                if (!string.IsNullOrEmpty(OT5Hours))
                {
                    try
                    {
                        if (Convert.ToDouble(OT5Hours) > 0)
                        {
                            AllowUnauthorizedOTEdit = true;
                            IsRecordVariant = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        PostError(ex);
                    }
                }
                // For example, all five fields empty or "0" turn AllowUnauthorizedOTEdit off,
                // while a single "0.25" in any field keeps it on.
                if (!IsRecordVariant)
                {
                    AllowUnauthorizedOTEdit = false;
                }

                // The field's own notification comes last, after AllowUnauthorizedOTEdit has its
                // final value for this edit.
                OnPropertyChanged("OT1Hours");
            }
        }

        /// <summary>
        /// Second overtime bucket. It uses the same rule as OT1Hours, only checking itself first.
        /// For the same five values, AllowUnauthorizedOTEdit ends the same whichever field was
        /// edited.
        /// </summary>
        public string OT2Hours
        {
            get
            {
                return _ot2Hours;
            }
            set
            {

                if (_ot2Hours != value)
                {
                    DispalySaveButton();
                }

                // Stored before the scan so that the other setters, when they later read OT2Hours,
                // see this value.
                _ot2Hours = value;
                var IsRecordVariant = false;

                if (!string.IsNullOrEmpty(value))
                {
                    try
                    {
                        if (Convert.ToDouble(value) > 0)
                        {
                            AllowUnauthorizedOTEdit = true;
                            IsRecordVariant = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        PostError(ex);
                    }
                }

                // OT1 is read through its getter. Its stored text may be one that a focus handler
                // has already cleared to "".
                if (!string.IsNullOrEmpty(OT1Hours))
                {
                    try
                    {
                        if (Convert.ToDouble(OT1Hours) > 0)
                        {
                            AllowUnauthorizedOTEdit = true;
                            IsRecordVariant = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        PostError(ex);
                    }
                }

                if (!string.IsNullOrEmpty(OT3Hours))
                {
                    try
                    {
                        if (Convert.ToDouble(OT3Hours) > 0)
                        {
                            AllowUnauthorizedOTEdit = true;
                            IsRecordVariant = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        PostError(ex);
                    }
                }

                if (!string.IsNullOrEmpty(OT4Hours))
                {
                    try
                    {
                        if (Convert.ToDouble(OT4Hours) > 0)
                        {
                            AllowUnauthorizedOTEdit = true;
                            IsRecordVariant = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        PostError(ex);
                    }
                }

                if (!string.IsNullOrEmpty(OT5Hours))
                {
                    try
                    {
                        if (Convert.ToDouble(OT5Hours) > 0)
                        {
                            AllowUnauthorizedOTEdit = true;
                            IsRecordVariant = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        PostError(ex);
                    }
                }

                // With no positive field found, the flag is switched off even if an earlier edit
                // had turned it on.
                if (!IsRecordVariant)
                {
                    AllowUnauthorizedOTEdit = false;
                }

                OnPropertyChanged("OT2Hours");
            }
        }

        /// <summary>
        /// Third overtime bucket, with the same store-then-scan-all-five rule as OT1Hours.
        /// </summary>
        public string OT3Hours
        {
            get
            {
                return _ot3Hours;
            }
            set
            {

                if (_ot3Hours != value)
                {
                    DispalySaveButton();
                }

                _ot3Hours = value;
                var IsRecordVariant = false;

                // The edited value is checked first. The order of checks changes only how many
                // times AllowUnauthorizedOTEdit is set to true, not its final value.
                if (!string.IsNullOrEmpty(value))
                {
                    try
                    {
                        if (Convert.ToDouble(value) > 0)
                        {
                            AllowUnauthorizedOTEdit = true;
                            IsRecordVariant = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        PostError(ex);
                    }
                }

                if (!string.IsNullOrEmpty(OT1Hours))
                {
                    try
                    {
                        if (Convert.ToDouble(OT1Hours) > 0)
                        {
                            AllowUnauthorizedOTEdit = true;
                            IsRecordVariant = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        PostError(ex);
                    }
                }

                if (!string.IsNullOrEmpty(OT2Hours))
                {
                    try
                    {
                        if (Convert.ToDouble(OT2Hours) > 0)
                        {
                            AllowUnauthorizedOTEdit = true;
                            IsRecordVariant = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        PostError(ex);
                    }
                }

                if (!string.IsNullOrEmpty(OT4Hours))
                {
                    try
                    {
                        if (Convert.ToDouble(OT4Hours) > 0)
                        {
                            AllowUnauthorizedOTEdit = true;
                            IsRecordVariant = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        PostError(ex);
                    }
                }

                if (!string.IsNullOrEmpty(OT5Hours))
                {
                    try
                    {
                        if (Convert.ToDouble(OT5Hours) > 0)
                        {
                            AllowUnauthorizedOTEdit = true;
                            IsRecordVariant = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        PostError(ex);
                    }
                }

                // Final off switch, as in the other overtime setters.
                if (!IsRecordVariant)
                {
                    AllowUnauthorizedOTEdit = false;
                }

                OnPropertyChanged("OT3Hours");
            }
        }

        /// <summary>
        /// Fourth overtime bucket, with the same rule as OT1Hours.
        /// </summary>
        public string OT4Hours
        {
            get
            {
                return _ot4Hours;
            }
            set
            {

                if (_ot4Hours != value)
                {
                    DispalySaveButton();
                }

                _ot4Hours = value;
                var IsRecordVariant = false;

                if (!string.IsNullOrEmpty(value))
                {
                    try
                    {
                        if (Convert.ToDouble(value) > 0)
                        {
                            AllowUnauthorizedOTEdit = true;
                            IsRecordVariant = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        PostError(ex);
                    }
                }

                if (!string.IsNullOrEmpty(OT1Hours))
                {
                    try
                    {
                        if (Convert.ToDouble(OT1Hours) > 0)
                        {
                            AllowUnauthorizedOTEdit = true;
                            IsRecordVariant = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        PostError(ex);
                    }
                }

                if (!string.IsNullOrEmpty(OT2Hours))
                {
                    try
                    {
                        if (Convert.ToDouble(OT2Hours) > 0)
                        {
                            AllowUnauthorizedOTEdit = true;
                            IsRecordVariant = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        PostError(ex);
                    }
                }

                if (!string.IsNullOrEmpty(OT3Hours))
                {
                    try
                    {
                        if (Convert.ToDouble(OT3Hours) > 0)
                        {
                            AllowUnauthorizedOTEdit = true;
                            IsRecordVariant = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        PostError(ex);
                    }
                }

                if (!string.IsNullOrEmpty(OT5Hours))
                {
                    try
                    {
                        if (Convert.ToDouble(OT5Hours) > 0)
                        {
                            AllowUnauthorizedOTEdit = true;
                            IsRecordVariant = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        PostError(ex);
                    }
                }

                // The flag ends false only when no field parsed above zero.
                if (!IsRecordVariant)
                {
                    AllowUnauthorizedOTEdit = false;
                }

                OnPropertyChanged("OT4Hours");
            }
        }

        /// <summary>
        /// Fifth overtime bucket, with the same rule as OT1Hours.
        /// </summary>
        public string OT5Hours
        {
            get
            {
                return _ot5Hours;
            }
            set
            {

                if (_ot5Hours != value)
                {
                    DispalySaveButton();
                }

                _ot5Hours = value;
                var IsRecordVariant = false;

                // Empty or null text is skipped without parsing, so clearing a field never posts
                // an error.
                if (!string.IsNullOrEmpty(value))
                {
                    try
                    {
                        if (Convert.ToDouble(value) > 0)
                        {
                            AllowUnauthorizedOTEdit = true;
                            IsRecordVariant = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        PostError(ex);
                    }
                }

                if (!string.IsNullOrEmpty(OT1Hours))
                {
                    try
                    {
                        if (Convert.ToDouble(OT1Hours) > 0)
                        {
                            AllowUnauthorizedOTEdit = true;
                            IsRecordVariant = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        PostError(ex);
                    }
                }

                if (!string.IsNullOrEmpty(OT2Hours))
                {
                    try
                    {
                        if (Convert.ToDouble(OT2Hours) > 0)
                        {
                            AllowUnauthorizedOTEdit = true;
                            IsRecordVariant = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        PostError(ex);
                    }
                }

                if (!string.IsNullOrEmpty(OT3Hours))
                {
                    try
                    {
                        if (Convert.ToDouble(OT3Hours) > 0)
                        {
                            AllowUnauthorizedOTEdit = true;
                            IsRecordVariant = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        PostError(ex);
                    }
                }

                if (!string.IsNullOrEmpty(OT4Hours))
                {
                    try
                    {
                        if (Convert.ToDouble(OT4Hours) > 0)
                        {
                            AllowUnauthorizedOTEdit = true;
                            IsRecordVariant = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        PostError(ex);
                    }
                }

                // As in the other four setters, this is the single place where the flag is turned
                // off.
                if (!IsRecordVariant)
                {
                    AllowUnauthorizedOTEdit = false;
                }

                OnPropertyChanged("OT5Hours");
            }
        }
        /// <summary>
        /// Focus state of the regular-hours input. Gaining focus on a zero value clears the text.
        /// </summary>
        public bool IsRegHoursFocused
        {
            get
            {
                return _isregHoursFocused;
            }
            set
            {
                _isregHoursFocused = value;
                // The focus notification is raised before the clearing below, so bindings see the
                // focus change first.
                OnPropertyChanged("IsRegHoursFocused");
                decimal result;
                // Gaining focus on text that parses as zero, such as "0" or "0.00", clears it so
                // the user can type without first deleting the zero. Losing focus, null text or
                // non-numeric text leaves the value alone. Decimal.TryParse uses the current
                // culture.
                if (_isregHoursFocused && Decimal.TryParse(_regHours,out result) && result == 0)
                {
                    // This goes through the RegHours setter, so changing "0" to "" also calls
                    // DispalySaveButton.
                    RegHours = "";
                }
            }
        }
        /// <summary>
        /// Same zero-clearing as IsRegHoursFocused. Clearing goes through OT1Hours and reruns the
        /// overtime scan, which gives the same result because zero was not counted as positive.
        /// </summary>
        public bool IsOT1HoursFocused
        {
            get
            {
                return _isOT1HoursFocused;
            }
            set
            {
                _isOT1HoursFocused = value;
                OnPropertyChanged("IsOT1HoursFocused");
                decimal result;
                if (_isOT1HoursFocused && Decimal.TryParse(_ot1Hours, out result) && result == 0)
                {
                    OT1Hours = "";
                }
            }
        }
        /// <summary>
        /// Same as IsOT1HoursFocused, for the second overtime field.
        /// </summary>
        public bool IsOT2HoursFocused
        {
            get
            {
                return _isOT2HoursFocused;
            }
            set
            {
                _isOT2HoursFocused = value;
                OnPropertyChanged("IsOT2HoursFocused");
                decimal result;
                if (_isOT2HoursFocused && Decimal.TryParse(_ot2Hours, out result) && result == 0)
                {
                    OT2Hours = "";
                }
            }
        }
        /// <summary>
        /// Same as IsOT1HoursFocused, for the third overtime field.
        /// </summary>
        public bool IsOT3HoursFocused
        {
            get
            {
                return _isOT3HoursFocused;
            }
            set
            {
                _isOT3HoursFocused = value;
                OnPropertyChanged("IsOT3HoursFocused");
                decimal result;
                if (_isOT3HoursFocused && Decimal.TryParse(_ot3Hours, out result) && result == 0)
                {
                    OT3Hours = "";
                }
            }
        }
        /// <summary>
        /// Same as IsOT1HoursFocused, for the fourth overtime field.
        /// </summary>
        public bool IsOT4HoursFocused
        {
            get
            {
                return _isOT4HoursFocused;
            }
            set
            {
                _isOT4HoursFocused = value;
                OnPropertyChanged("IsOT4HoursFocused");

                decimal result;
                if (_isOT4HoursFocused && Decimal.TryParse(_ot4Hours, out result) && result == 0)
                {
                    OT4Hours = "";
                }
            }
        }
        /// <summary>
        /// Same as IsOT1HoursFocused, for the fifth overtime field.
        /// </summary>
        public bool IsOT5HoursFocused
        {
            get
            {
                return _isOT5HoursFocused;
            }
            set
            {
                _isOT5HoursFocused = value;
                OnPropertyChanged("IsOT5HoursFocused");
                decimal result;
                if (_isOT5HoursFocused && Decimal.TryParse(_ot5Hours, out result) && result == 0)
                {
                    OT5Hours = "";
                }
            }
        }
        /// <summary>
        /// Whether the record's overtime is marked unauthorized. A change calls DispalySaveButton
        /// before the new value is stored.
        /// </summary>
        public bool IsUnauthorizedOT
        {
            get { 
                return _isUnauthorizedOT; 
            }
            set
            {
                if (_isUnauthorizedOT != value)
                {
                    DispalySaveButton();
                }

                _isUnauthorizedOT = value;                
                OnPropertyChanged("IsUnauthorizedOT");
            }
        }
        /// <summary>
        /// The getter derives Yes or No from IsUnauthorizedOT and never reads _UnauthorizedOTText.
        /// </summary>
        public string UnauthorizedOTText
        { 
            get
            {
                    if (!IsUnauthorizedOT)
                    {
                        return AppResources.No;
                    }
                    else
                    {
                        return AppResources.Yes;
                    }
            }
            // Assigning any value only raises the notification that makes bindings read the
            // derived text again. The IsUnauthorizedOT setter does not raise this notification
            // itself.
            set
            {
                _UnauthorizedOTText = value;
                OnPropertyChanged("UnauthorizedOTText");
            }
        }
        /// <summary>
        /// Good quantity as raw text, with no parsing. A change calls DispalySaveButton before
        /// storing.
        /// </summary>
        public string QuantityGood
        {
            get { return _quantityGood; }
            set
            {
                if (_quantityGood != value)
                {
                    DispalySaveButton();
                }

                _quantityGood = value;
                OnPropertyChanged("QuantityGood");
            }
        }

        /// <summary>
        /// Scrap quantity, handled the same way as QuantityGood.
        /// </summary>
        public string QuantityScrap
        {
            get { return _quantityScrap; }
            set
            {
                if (_quantityScrap != value)
                {
                    DispalySaveButton();
                }

                _quantityScrap = value;
                OnPropertyChanged("QuantityScrap");
            }
        }

        /// <summary>
        /// Free-text notes. Any ordinal difference, including whitespace, counts as a change for
        /// the save button.
        /// </summary>
        public string Notes
        {
            get
            {
                return _notes;
            }
            set
            {
                if (_notes != value)
                {
                    DispalySaveButton();
                }

                _notes = value;
                OnPropertyChanged("Notes");
            }
        }

        /// <summary>
        /// This and the following values (GPS strings, PendingCalc, IsNew) have setters without
        /// DispalySaveButton. Assigning them while a record loads does not show the save button.
        /// </summary>
        public string ApprovalStatus
        {
            get
            {
                return _approvalStatus;
            }
            set
            {
                _approvalStatus = value;
                OnPropertyChanged("ApprovalStatus");
            }
        }

        /// <summary>
        /// GPS text for the in punch, stored and notified as given.
        /// </summary>
        public string GPSIn
        {
            get
            {
                return _gpsIn;
            }
            set
            {
                _gpsIn = value;
                OnPropertyChanged("GPSIn");
            }
        }

        /// <summary>
        /// GPS text for the out punch, stored and notified as given.
        /// </summary>
        public string GPSOut
        {
            get
            {
                return _gpsOut;
            }
            set
            {
                _gpsOut = value;
                OnPropertyChanged("GPSOut");
            }
        }

        /// <summary>
        /// Plain flag with a notification. No other property here reads it.
        /// </summary>
        public bool PendingCalc
        {
            get
            {
                return _pendingCalc;
            }
            set
            {
                _pendingCalc = value;
                OnPropertyChanged("PendingCalc");
            }
        }


        /// <summary>
        /// Plain flag with a notification. No other property here reads it.
        /// </summary>
        public bool IsNew
        {
            get
            {
                return _isNew;
            }
            set
            {
                _isNew = value;
                OnPropertyChanged("IsNew");
            }
        }


        /// <summary>
        /// This and the following Display flags control visibility. Their setters have no change
        /// check, so every assignment raises a notification. None of them calls DispalySaveButton
        /// or affects the edit flags.
        /// </summary>
        public bool DisplayCalculationOverride
        {
            get
            {
                return _displayCalculationOverride;
            }
            set
            {
                _displayCalculationOverride = value;
                OnPropertyChanged("DisplayCalculationOverride");
            }
        }

        /// <summary>
        /// Read-only display of regular hours. It is paired with DisplayRegHoursEdit, and nothing
        /// here keeps the pair consistent with each other or with AllowEditHours.
        /// </summary>
        public bool DisplayRegHours
        {
            get
            {
                return _displayRegHours;
            }
            set
            {
                _displayRegHours = value;
                OnPropertyChanged("DisplayRegHours");
            }
        }

        /// <summary>
        /// Visibility of the editable regular-hours input, set independently of DisplayRegHours.
        /// </summary>
        public bool DisplayRegHoursEdit
        {
            get
            {
                return _DisplayRegHoursEdit;
            }
            set
            {
                _DisplayRegHoursEdit = value;
                OnPropertyChanged("DisplayRegHoursEdit");
            }
        }

        /// <summary>
        /// Each overtime bucket from here to OT5 has a display flag and an edit flag, set
        /// independently of each other.
        /// </summary>
        public bool DisplayOT1Hours
        {
            get
            {
                return _displayOT1Hours;
            }
            set
            {
                _displayOT1Hours = value;
                OnPropertyChanged("DisplayOT1Hours");
            }
        }

        /// <summary>
        /// Visibility of the editable first-overtime input. It does not check AllowEditOTHours.
        /// </summary>
        public bool DisplayOT1HoursEdit
        {
            get
            {
                return _DisplayOT1HoursEdit;
            }
            set
            {
                _DisplayOT1HoursEdit = value;
                OnPropertyChanged("DisplayOT1HoursEdit");
            }
        }

        public bool DisplayOT2Hours
        {
            get
            {
                return _displayOT2Hours;
            }
            set
            {
                _displayOT2Hours = value;
                OnPropertyChanged("DisplayOT2Hours");
            }
        }

        /// <summary>
        /// Visibility of the editable second-overtime input, independent of DisplayOT2Hours.
        /// </summary>
        public bool DisplayOT2HoursEdit
        {
            get
            {
                return _DisplayOT2HoursEdit;
            }
            set
            {
                _DisplayOT2HoursEdit = value;
                OnPropertyChanged("DisplayOT2HoursEdit");
            }
        }

        public bool DisplayOT3Hours
        {
            get
            {
                return _displayOT3Hours;
            }
            set
            {
                _displayOT3Hours = value;
                OnPropertyChanged("DisplayOT3Hours");
            }
        }

        /// <summary>
        /// Visibility of the editable third-overtime input, independent of DisplayOT3Hours.
        /// </summary>
        public bool DisplayOT3HoursEdit
        {
            get
            {
                return _DisplayOT3HoursEdit;
            }
            set
            {
                _DisplayOT3HoursEdit = value;
                OnPropertyChanged("DisplayOT3HoursEdit");
            }
        }

        public bool DisplayOT4Hours
        {
            get
            {
                return _displayOT4Hours;
            }
            set
            {
                _displayOT4Hours = value;
                OnPropertyChanged("DisplayOT4Hours");
            }
        }

        /// <summary>
        /// Visibility of the editable fourth-overtime input, independent of DisplayOT4Hours.
        /// </summary>
        public bool DisplayOT4HoursEdit
        {
            get
            {
                return _DisplayOT4HoursEdit;
            }
            set
            {
                _DisplayOT4HoursEdit = value;
                OnPropertyChanged("DisplayOT4HoursEdit");
            }
        }

        public bool DisplayOT5Hours
        {
            get
            {
                return _displayOT5Hours;
            }
            set
            {
                _displayOT5Hours = value;
                OnPropertyChanged("DisplayOT5Hours");
            }
        }

        /// <summary>
        /// Visibility of the editable fifth-overtime input, independent of DisplayOT5Hours.
        /// </summary>
        public bool DisplayOT5HoursEdit
        {
            get
            {
                return _DisplayOT5HoursEdit;
            }
            set
            {
                _DisplayOT5HoursEdit = value;
                OnPropertyChanged("DisplayOT5HoursEdit");
            }
        }

        /// <summary>
        /// Visibility flag for the CompAdj section. The COMP flags that follow are separate and are
        /// not derived from it.
        /// </summary>
        public bool DisplayCompAdj
        {
            get
            {
                return _displayCompAdj;
            }
            set
            {
                _displayCompAdj = value;
                OnPropertyChanged("DisplayCompAdj");
            }
        }

        /// <summary>
        /// COMP total and per-bucket visibility flags, each set on its own.
        /// </summary>
        public bool DisplayCOMPTotalHours
        {
            get
            {
                return _displayCOMPTotalHours;
            }
            set
            {
                _displayCOMPTotalHours = value;
                OnPropertyChanged("DisplayCOMPTotalHours");
            }
        }

        public bool DisplayCOMPOT1Hours
        {
            get
            {
                return _displayCOMPOT1Hours;
            }
            set
            {
                _displayCOMPOT1Hours = value;
                OnPropertyChanged("DisplayCOMPOT1Hours");
            }
        }

        public bool DisplayCOMPOT2Hours
        {
            get
            {
                return _displayCOMPOT2Hours;
            }
            set
            {
                _displayCOMPOT2Hours = value;
                OnPropertyChanged("DisplayCOMPOT2Hours");
            }
        }

        public bool DisplayCOMPOT3Hours
        {
            get
            {
                return _displayCOMPOT3Hours;
            }
            set
            {
                _displayCOMPOT3Hours = value;
                OnPropertyChanged("DisplayCOMPOT3Hours");
            }
        }

        public bool DisplayCOMPOT4Hours
        {
            get
            {
                return _displayCOMPOT4Hours;
            }
            set
            {
                _displayCOMPOT4Hours = value;
                OnPropertyChanged("DisplayCOMPOT4Hours");
            }
        }

        public bool DisplayCOMPOT5Hours
        {
            get
            {
                return _displayCOMPOT5Hours;
            }
            set
            {
                _displayCOMPOT5Hours = value;
                OnPropertyChanged("DisplayCOMPOT5Hours");
            }
        }

        /// <summary>
        /// Visibility of the notes input. Notes still call DispalySaveButton when edited, whether
        /// shown or not.
        /// </summary>
        public bool DisplayNotes
        {
            get
            {
                return _displayNotes;
            }
            set
            {
                _displayNotes = value;
                OnPropertyChanged("DisplayNotes");
            }
        }

        /// <summary>
        /// Visibility of the Amount input.
        /// </summary>
        public bool DisplayPayamount
        {
            get
            {
                return _displayPayamount;
            }
            set
            {
                _displayPayamount = value;
                OnPropertyChanged("DisplayPayamount");
            }
        }

        /// <summary>
        /// Visibility of the reason picker. Hiding it does not clear SelectedReasonCodePickerItem
        /// or SelectedReasonCode.
        /// </summary>
        public bool DisplayReasonCode
        {
            get
            {
                return _displayReasonCode;
            }
            set
            {
                _displayReasonCode = value;
                OnPropertyChanged("DisplayReasonCode");
            }
        }

        /// <summary>
        /// Visibility of the unauthorized-overtime control. It is not tied to
        /// AllowUnauthorizedOTEdit.
        /// </summary>
        public bool DisplayUnauthorizedOT
        {
            get
            {
                return _displayUnauthorizedOT;
            }
            set
            {
                _displayUnauthorizedOT = value;
                OnPropertyChanged("DisplayUnauthorizedOT");
            }
        }

        /// <summary>
        /// Visibility of ApprovalStatus.
        /// </summary>
        public bool DisplayApprovalStatus
        {
            get
            {
                return _displayApprovalStatus;
            }
            set
            {
                _displayApprovalStatus = value;
                OnPropertyChanged("DisplayApprovalStatus");
            }
        }

        /// <summary>
        /// There are twenty group-field flags, one per numbered field, each set independently and
        /// none read by other properties.
        /// </summary>
        public bool DisplayGroupField1
        {
            get
            {
                return _displayGroupField1;
            }
            set
            {
                _displayGroupField1 = value;
                OnPropertyChanged("DisplayGroupField1");
            }
        }

        public bool DisplayGroupField2
        {
            get
            {
                return _displayGroupField2;
            }
            set
            {
                _displayGroupField2 = value;
                OnPropertyChanged("DisplayGroupField2");
            }
        }

        public bool DisplayGroupField3
        {
            get
            {
                return _displayGroupField3;
            }
            set
            {
                _displayGroupField3 = value;
                OnPropertyChanged("DisplayGroupField3");
            }
        }

        public bool DisplayGroupField4
        {
            get
            {
                return _displayGroupField4;
            }
            set
            {
                _displayGroupField4 = value;
                OnPropertyChanged("DisplayGroupField4");
            }
        }

        public bool DisplayGroupField5
        {
            get
            {
                return _displayGroupField5;
            }
            set
            {
                _displayGroupField5 = value;
                OnPropertyChanged("DisplayGroupField5");
            }
        }

        public bool DisplayGroupField6
        {
            get
            {
                return _displayGroupField6;
            }
            set
            {
                _displayGroupField6 = value;
                OnPropertyChanged("DisplayGroupField6");
            }
        }

        public bool DisplayGroupField7
        {
            get
            {
                return _displayGroupField7;
            }
            set
            {
                _displayGroupField7 = value;
                OnPropertyChanged("DisplayGroupField7");
            }
        }

        public bool DisplayGroupField8
        {
            get
            {
                return _displayGroupField8;
            }
            set
            {
                _displayGroupField8 = value;
                OnPropertyChanged("DisplayGroupField8");
            }
        }

        public bool DisplayGroupField9
        {
            get
            {
                return _displayGroupField9;
            }
            set
            {
                _displayGroupField9 = value;
                OnPropertyChanged("DisplayGroupField9");
            }
        }

        public bool DisplayGroupField10
        {
            get
            {
                return _displayGroupField10;
            }
            set
            {
                _displayGroupField10 = value;
                OnPropertyChanged("DisplayGroupField10");
            }
        }

        public bool DisplayGroupField11
        {
            get
            {
                return _displayGroupField11;
            }
            set
            {
                _displayGroupField11 = value;
                OnPropertyChanged("DisplayGroupField11");
            }
        }

        public bool DisplayGroupField12
        {
            get
            {
                return _displayGroupField12;
            }
            set
            {
                _displayGroupField12 = value;
                OnPropertyChanged("DisplayGroupField12");
            }
        }

        public bool DisplayGroupField13
        {
            get
            {
                return _displayGroupField13;
            }
            set
            {
                _displayGroupField13 = value;
                OnPropertyChanged("DisplayGroupField13");
            }
        }

        public bool DisplayGroupField14
        {
            get
            {
                return _displayGroupField14;
            }
            set
            {
                _displayGroupField14 = value;
                OnPropertyChanged("DisplayGroupField14");
            }
        }

        public bool DisplayGroupField15
        {
            get
            {
                return _displayGroupField15;
            }
            set
            {
                _displayGroupField15 = value;
                OnPropertyChanged("DisplayGroupField15");
            }
        }

        public bool DisplayGroupField16
        {
            get
            {
                return _displayGroupField16;
            }
            set
            {
                _displayGroupField16 = value;
                OnPropertyChanged("DisplayGroupField16");
            }
        }

        public bool DisplayGroupField17
        {
            get
            {
                return _displayGroupField17;
            }
            set
            {
                _displayGroupField17 = value;
                OnPropertyChanged("DisplayGroupField17");
            }
        }

        public bool DisplayGroupField18
        {
            get
            {
                return _displayGroupField18;
            }
            set
            {
                _displayGroupField18 = value;
                OnPropertyChanged("DisplayGroupField18");
            }
        }

        public bool DisplayGroupField19
        {
            get
            {
                return _displayGroupField19;
            }
            set
            {
                _displayGroupField19 = value;
                OnPropertyChanged("DisplayGroupField19");
            }
        }

        public bool DisplayGroupField20
        {
            get
            {
                return _displayGroupField20;
            }
            set
            {
                _displayGroupField20 = value;
                OnPropertyChanged("DisplayGroupField20");
            }
        }

        /// <summary>
        /// Visibility of QuantityGood.
        /// </summary>
        public bool DisplayQuantityGood
        {
            get
            {
                return _displayQuantityGood;
            }
            set
            {
                _displayQuantityGood = value;
                OnPropertyChanged("DisplayQuantityGood");
            }
        }

        /// <summary>
        /// Visibility of QuantityScrap.
        /// </summary>
        public bool DisplayQuantityScrap
        {
            get
            {
                return _displayQuantityScrap;
            }
            set
            {
                _displayQuantityScrap = value;
                OnPropertyChanged("DisplayQuantityScrap");
            }
        }

        /// <summary>
        /// Plain flag with a notification for the time-record picker. It does not change
        /// TimeRecordPickerItemList.
        /// </summary>
        public bool TimeRecordSelectable
        {
            get
            {
                return _timeRecordSelectable;
            }
            set
            {
                _timeRecordSelectable = value;
                OnPropertyChanged("TimeRecordSelectable");
            }
        }

    }
}
