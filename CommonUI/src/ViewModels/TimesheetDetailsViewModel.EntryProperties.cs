/*
 * Holds the state of one timesheet entry for the details and edit pages, and every setter raises
 * PropertyChanged. Three rules link the properties. Setting In, Out or UnauthorizedPaycode
 * recomputes the In/Out status codes from the pay-code flag and the eight group flags, and may
 * force the pay-code flag on. Setting any OT field rescans all five OT strings to decide
 * AllowUnauthorizedOTEdit. IsCalcOverride and the selected pay code together decide which hour
 * fields can be edited. EditClicked loads the linkage data, pushes the edit page with this
 * instance, and then sets AllowPartialEdit from the pay-code flag.
 */
using FenteRio.Data.Enums;
using FenteRio.Data.Models.PayCodeModel;
using PortableResources.Resources;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace CommonUI.ViewModels
{
    public partial class TimesheetDetailsViewModel : BaseViewModel
    {
#if false // declared again in TimesheetDetailsViewModel.HeaderAndPickerProperties.cs and .GroupItemsAndCancelDelete.cs
        /// <summary>
        /// Pay code read by the AllowEditHours and AllowEditOTHours getters. Both getters
        /// dereference it with no null check, so it must be assigned before a bound view reads
        /// either property.
        /// </summary>
        private PayCode _selectedPaycode;
#endif
        /// <summary>
        /// Clock-in time. Null means no time has been entered, and it sets nInTextColorStatus to 3.
        /// </summary>
        private TimeSpan? _in;
        /// <summary>
        /// Clock-out time. Null sets nOutTextColorStatus to 3, as at In.
        /// </summary>
        private TimeSpan? _out;
        private string _amount;
        /// <summary>
        /// Backing field for IsCalcOverride. The edit-permission getters read it through the
        /// property, so its setter must store it before raising their notifications.
        /// </summary>
        private bool _isCalcOverride;
        private string _regHours;
        private string _ot1Hours;
        private string _ot2Hours;
        private string _ot3Hours;
        private string _ot4Hours;
        private string _ot5Hours;
        /// <summary>
        /// Focus flags for the six hour entries. When one turns true and its text parses to zero,
        /// the text is cleared.
        /// </summary>
        private bool _isregHoursFocused;
        private bool _isOT1HoursFocused;
        private bool _isOT2HoursFocused;
        private bool _isOT3HoursFocused;
        private bool _isOT4HoursFocused;
        private bool _isOT5HoursFocused;
        /// <summary>
        /// Backing field for IsUnauthorizedOT. It is the only input to the Yes/No text returned by
        /// UnauthorizedOTText.
        /// </summary>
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
        /// <summary>
        /// Each hour field has a plain display flag and an Edit display flag. This class stores
        /// them independently, and setting one never changes the other.
        /// </summary>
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
        /// <summary>
        /// Backing field for AllowUnauthorizedOTEdit. Every OT setter rewrites it from a scan of
        /// all five OT values.
        /// </summary>
        private bool _AllowUnauthorizedOTEdit;
        private bool _allowPartialEdit;
        /// <summary>
        /// Backing field for UnauthorizedPaycode. Its setter may write true here directly, even
        /// after false was assigned, when a group flag is set and a time exists.
        /// </summary>
        private bool _unauthorizedPaycode;

#if false // declared again in TimesheetDetailsViewModel.HeaderAndPickerProperties.cs and .GroupItemsAndCancelDelete.cs
        /// <summary>
        /// Group flags read by the In, Out and UnauthorizedPaycode setters. These auto-properties
        /// raise no notification and trigger no recompute. They must therefore be set before those
        /// three properties for the flag and the status codes to reflect them.
        /// </summary>
        public bool UnauthorizedGroupItem1 { get; set; }
        public bool UnauthorizedGroupItem2 { get; set; }
        public bool UnauthorizedGroupItem3 { get; set; }
        public bool UnauthorizedGroupItem4 { get; set; }
        public bool UnauthorizedGroupItem5 { get; set; }
        public bool UnauthorizedGroupItem6 { get; set; }
        public bool UnauthorizedGroupItem7 { get; set; }
        public bool UnauthorizedGroupItem8 { get; set; }
#endif

        public TimeSpan? In
        {
            get => _in;

            set
            {
                // The field is stored first, so the UnauthorizedPaycode setter, if called below,
                // sees the new time through In.
                _in = value;
                // Status codes: 1 when the pay code is flagged, 2 when a time is set and nothing
                // is flagged, 3 when the time is null. Example: In = 07:30 with
                // UnauthorizedPaycode false and UnauthorizedGroupItem5 true goes to the inner
                // branch. The pay code is flagged and the code ends at 1.
                if (value.HasValue && UnauthorizedPaycode)
                {
                    nInTextColorStatus = 1;
                }
                else if (value.HasValue && UnauthorizedPaycode == false)
                {
                    if (UnauthorizedGroupItem1 || UnauthorizedGroupItem2 || UnauthorizedGroupItem3 || UnauthorizedGroupItem4 ||
                    UnauthorizedGroupItem5 || UnauthorizedGroupItem6 || UnauthorizedGroupItem7 || UnauthorizedGroupItem8)
                    {
                        // This goes through the property, not the field. That setter recomputes
                        // both nInTextColorStatus and nOutTextColorStatus and raises its own
                        // notification. It has already chosen 1 here, so the next line writes the
                        // same value again.
                        UnauthorizedPaycode = true;
                        nInTextColorStatus = 1;
                    }
                    else
                    {
                        nInTextColorStatus = 2;
                    }
                }
                else if (value.HasValue == false)
                {
                    // A cleared time gives 3 whatever the pay-code and group flags are.
                    nInTextColorStatus = 3;
                }
                OnPropertyChanged("In");
            }
        }

        /// <summary>
        /// Private auto-property used as the backing store. Only the public nInTextColorStatus
        /// raises the notification.
        /// </summary>
        int _nInTextColorStatus { get; set; }

        /// <summary>
        /// Status code 1, 2 or 3, following the rule described at In. It is written by the In and
        /// UnauthorizedPaycode setters.
        /// </summary>
        public int nInTextColorStatus
        {
            get => _nInTextColorStatus;
            set
            {
                _nInTextColorStatus = value;
                OnPropertyChanged(nameof(nInTextColorStatus));
            }
        }

        public TimeSpan? Out
        {
            get => _out;

            set
            {
                _out = value;
                // Same rule as In. In the group-flag case, the code is set to 1 before the
                // pay-code flag. The flag's setter then recomputes both codes and sets this one to
                // 1 again.
                if (value.HasValue && UnauthorizedPaycode)
                {
                    nOutTextColorStatus = 1;
                }
                else if (value.HasValue && UnauthorizedPaycode == false)
                {
                    if (UnauthorizedGroupItem1 || UnauthorizedGroupItem2 || UnauthorizedGroupItem3 || UnauthorizedGroupItem4 ||
                    UnauthorizedGroupItem5 || UnauthorizedGroupItem6 || UnauthorizedGroupItem7 || UnauthorizedGroupItem8)
                    {
                        nOutTextColorStatus = 1;
                        // Assigning through the property also refreshes nInTextColorStatus. If In
                        // already has a time, it moves to 1 too.
                        UnauthorizedPaycode = true;
                    }
                    else
                    {
                        nOutTextColorStatus = 2;
                    }
                }
                else if (value.HasValue == false)
                {
                    // A cleared clock-out time gives 3 regardless of the flags.
                    nOutTextColorStatus = 3;
                }
                OnPropertyChanged("Out");
            }
        }

        /// <summary>
        /// Private backing store. Only nOutTextColorStatus raises the change notification.
        /// </summary>
        int _nOutTextColorStatus { get; set; }

        public int nOutTextColorStatus
        {
            get => _nOutTextColorStatus;
            set
            {
                _nOutTextColorStatus = value;
                OnPropertyChanged(nameof(nOutTextColorStatus));
            }
        }

        public string Amount
        {
            get => _amount;
            set
            {
                _amount = value;
                OnPropertyChanged("Amount");
            }
        }
        public bool IsCalcOverride
        {
            get => _isCalcOverride;
            set
            {
                // Stored first, because the two assignments below only raise PropertyChanged, and
                // the getters the views then re-read test IsCalcOverride.
                _isCalcOverride = value;
                // Both setters ignore the assigned value. Assigning is just how this setter raises
                // their notifications.
                AllowEditHours = value;
                AllowEditOTHours = value;
                OnPropertyChanged("IsCalcOverride");
            }
        }
        /// <summary>
        /// Computed on every read, never stored. It is true when the pay code's nCalculate equals
        /// DoNotCalculate or the calculation override is on. Example: a DoNotCalculate pay code
        /// gives true even with IsCalcOverride false.
        /// </summary>
        public bool AllowEditHours
        {
            get
            {
                if (_selectedPaycode.nCalculate == (int)CalculationType.DoNotCalculate || IsCalcOverride)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }

            // Discards value. It exists so that IsCalcOverride can raise this property's
            // notification by assigning to it.
            set
            {
                OnPropertyChanged(nameof(AllowEditHours));
            }
        }

        /// <summary>
        /// Same test as AllowEditHours, plus the pay code's CanEditOt. With the override on but
        /// CanEditOt not true, the result is false, so regular hours open for editing while OT
        /// stays read-only.
        /// </summary>
        public bool AllowEditOTHours
        {
            get
            {
                if (_selectedPaycode.nCalculate == (int)CalculationType.DoNotCalculate || IsCalcOverride)
                {
                    if (_selectedPaycode.CanEditOt == true)
                    {
                        return true;
                    }
                }

                return false;
            }

            set
            {
                OnPropertyChanged(nameof(AllowEditOTHours));
            }
        }
        /// <summary>
        /// Unlike the OT setters, this setter runs no scan, so regular hours never affect
        /// AllowUnauthorizedOTEdit.
        /// </summary>
        public string RegHours
        {
            get => _regHours;
            set
            {
                _regHours = value;

                OnPropertyChanged("RegHours");
            }

        }

        public string OT1Hours
        {
            get => _ot1Hours;
            set
            {
                // Stored before the scan so that the other OT setters, which read OT1Hours through
                // its getter, see the new text. This setter checks its own new text through value.
                _ot1Hours = value;
                // Records whether any of the five OT values is above zero. It is set as soon as
                // one value qualifies, and if none does the flag is cleared after the last check.
                bool bUnauth = false;
                if (!string.IsNullOrEmpty(value))
                {
                    try
                    {
                        if (Convert.ToDouble(value) > 0)
                        {
                            AllowUnauthorizedOTEdit = true;
                            bUnauth = true;
                        }

                    }
                    catch (Exception ex)
                    {
                        PostError(ex);
                    }
                }
                // The other four values are read through their getters, which return the stored
                // fields, so the result depends on all five fields. Example: setting OT1Hours to
                // "0" while OT3Hours holds "2.5" still leaves AllowUnauthorizedOTEdit true.
                if (!string.IsNullOrEmpty(OT2Hours))
                {
                    try
                    {
                        if (Convert.ToDouble(OT2Hours) > 0)
                        {
                            AllowUnauthorizedOTEdit = true;
                            bUnauth = true;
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
                            bUnauth = true;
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
                            bUnauth = true;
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
                            bUnauth = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        PostError(ex);
                    }
                }
                // Reached with bUnauth false only when no field parsed above zero, for example
                // when all five are null, empty, "0" or unparsable. The edit flag is then turned off.
                if (bUnauth == false)
                {
                    AllowUnauthorizedOTEdit = false;
                }
                OnPropertyChanged("OT1Hours");
            }

        }

        /// <summary>
        /// Same five-field scan as OT1Hours. The new text arrives in value, and OT1, OT3, OT4 and
        /// OT5 are read through their getters.
        /// </summary>
        public string OT2Hours
        {
            get => _ot2Hours;
            set
            {
                _ot2Hours = value;
                bool bUnauth = false;
                if (!string.IsNullOrEmpty(value))
                {
                    try
                    {
                        if (Convert.ToDouble(value) > 0)
                        {
                            AllowUnauthorizedOTEdit = true;
                            bUnauth = true;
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
                            bUnauth = true;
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
                            bUnauth = true;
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
                            bUnauth = true;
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
                            bUnauth = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        PostError(ex);
                    }
                }
                // Cleared only after all five checks, so a true found earlier in the same scan is
                // never overwritten.
                if (bUnauth == false)
                {
                    AllowUnauthorizedOTEdit = false;
                }
                OnPropertyChanged("OT2Hours");
            }

        }

        /// <summary>
        /// Same scan as OT1Hours. Here value is the new OT3 text, and the other four are read
        /// through their getters.
        /// </summary>
        public string OT3Hours
        {
            get => _ot3Hours;
            set
            {
                _ot3Hours = value;
                bool bUnauth = false;
                if (!string.IsNullOrEmpty(value))
                {
                    try
                    {
                        if (Convert.ToDouble(value) > 0)
                        {
                            AllowUnauthorizedOTEdit = true;
                            bUnauth = true;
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
                            bUnauth = true;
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
                            bUnauth = true;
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
                            bUnauth = true;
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
                            bUnauth = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        PostError(ex);
                    }
                }
                if (bUnauth == false)
                {
                    AllowUnauthorizedOTEdit = false;
                }
                OnPropertyChanged("OT3Hours");
            }

        }

        /// <summary>
        /// Same scan as OT1Hours. Here value is the new OT4 text, and the other four are read
        /// through their getters.
        /// </summary>
        public string OT4Hours
        {
            get => _ot4Hours;
            set
            {
                _ot4Hours = value;
                bool bUnauth = false;
                if (!string.IsNullOrEmpty(value))
                {
                    try
                    {
                        if (Convert.ToDouble(value) > 0)
                        {
                            AllowUnauthorizedOTEdit = true;
                            bUnauth = true;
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
                            bUnauth = true;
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
                            bUnauth = true;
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
                            bUnauth = true;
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
                            bUnauth = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        PostError(ex);
                    }
                }
                if (bUnauth == false)
                {
                    AllowUnauthorizedOTEdit = false;
                }


                OnPropertyChanged("OT4Hours");
            }

        }

        /// <summary>
        /// Same scan as OT1Hours. Here value is the new OT5 text, and the other four are read
        /// through their getters.
        /// </summary>
        public string OT5Hours
        {
            get => _ot5Hours;
            set
            {
                _ot5Hours = value;
                bool bUnauth = false;
                if (!string.IsNullOrEmpty(value))
                {
                    try
                    {
                        if (Convert.ToDouble(value) > 0)
                        {
                            AllowUnauthorizedOTEdit = true;
                            bUnauth = true;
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
                            bUnauth = true;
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
                            bUnauth = true;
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
                            bUnauth = true;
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
                            bUnauth = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        PostError(ex);
                    }
                }
                if (bUnauth == false)
                {
                    AllowUnauthorizedOTEdit = false;
                }
                OnPropertyChanged("OT5Hours");
            }

        }
        public bool IsRegHoursFocused
        {
            get => _isregHoursFocused;
            set
            {
                _isregHoursFocused = value;
                OnPropertyChanged("IsRegHoursFocused");

                //Clear 0.00 on First Focus to Edit Field.
                decimal decValue;
                // Only gaining focus while the text parses as decimal zero clears it, for instance
                // "0" or "0.00". Losing focus, blank text or non-numeric text leave the value
                // unchanged. The check runs on every focus gain, so a value edited back to zero is
                // cleared again next time.
                if ((_isregHoursFocused && decimal.TryParse(_regHours, out decValue) && decValue == decimal.Zero))
                {
                    // Written through RegHours so that its change notification reaches the bound
                    // entry.
                    RegHours = "";
                }
            }
        }


        public bool IsOT1HoursFocused
        {
            get => _isOT1HoursFocused;
            set
            {
                _isOT1HoursFocused = value;
                OnPropertyChanged("IsOT1HoursFocused");

                decimal decValue;
                // Clearing through OT1Hours runs that setter's scan with "". The empty string is
                // skipped, and AllowUnauthorizedOTEdit then depends only on the other four OT values.
                if ((_isOT1HoursFocused && decimal.TryParse(_ot1Hours, out decValue) && decValue == decimal.Zero))
                {
                    OT1Hours = "";
                }
            }
        }

        public bool IsOT2HoursFocused
        {
            get => _isOT2HoursFocused;
            set
            {
                _isOT2HoursFocused = value;
                OnPropertyChanged("IsOT2HoursFocused");
                decimal decValue;
                // Same zero-clearing rule as IsOT1HoursFocused, routed through OT2Hours and its
                // scan.
                if ((_isOT2HoursFocused && decimal.TryParse(_ot2Hours, out decValue) && decValue == decimal.Zero))
                {
                    OT2Hours = "";
                }
            }
        }

        public bool IsOT3HoursFocused
        {
            get => _isOT3HoursFocused;
            set
            {
                _isOT3HoursFocused = value;
                OnPropertyChanged("IsOT3HoursFocused");
                decimal decValue;
                // Same zero-clearing rule, routed through OT3Hours so that AllowUnauthorizedOTEdit
                // is recomputed.
                if ((_isOT3HoursFocused && decimal.TryParse(_ot3Hours, out decValue) && decValue == decimal.Zero))
                {
                    OT3Hours = "";
                }
            }
        }
        /// <summary>
        /// Same zero-clearing rule, routed through OT4Hours and its five-field scan.
        /// </summary>
        public bool IsOT4HoursFocused
        {
            get => _isOT4HoursFocused;
            set
            {
                _isOT4HoursFocused = value;
                OnPropertyChanged("IsOT4HoursFocused");
                decimal decValue;

                //Clear 0.00 on First Focus to Edit Field.
                if ((_isOT4HoursFocused && decimal.TryParse(_ot4Hours, out decValue) && decValue == decimal.Zero))
                {
                    OT4Hours = "";
                }
            }
        }
        /// <summary>
        /// Same zero-clearing rule, routed through OT5Hours and its five-field scan.
        /// </summary>
        public bool IsOT5HoursFocused
        {
            get => _isOT5HoursFocused;
            set
            {
                _isOT5HoursFocused = value;
                OnPropertyChanged("IsOT5HoursFocused");
                decimal decValue;

                //Clear 0.00 on First Focus to Edit Field.
                if ((_isOT5HoursFocused && decimal.TryParse(_ot5Hours, out decValue) && decValue == decimal.Zero))
                {
                    OT5Hours = "";
                }
            }
        }



        public bool IsUnauthorizedOT
        {
            get => _isUnauthorizedOT;
            set
            {
                _isUnauthorizedOT = value;
                // Raises only its own name. This setter does not tell a view bound to
                // UnauthorizedOTText to re-read the Yes/No text.
                OnPropertyChanged("IsUnauthorizedOT");
            }
        }

        /// <summary>
        /// The text is derived from IsUnauthorizedOT on every read: false gives AppResources.No,
        /// true gives AppResources.Yes. The getter never consults _UnauthorizedOTText, so assigning
        /// any value here only raises the notification that makes a bound view re-read the text.
        /// </summary>
        public string UnauthorizedOTText
        {
            get
            {

                if (IsUnauthorizedOT == false)
                {
                    return AppResources.No;

                }
                else
                {
                    return AppResources.Yes;

                }
            }
            set
            {
                _UnauthorizedOTText = value;
                OnPropertyChanged("UnauthorizedOTText");
            }
        }
        public string QuantityGood
        {
            get => _quantityGood;
            set
            {
                _quantityGood = value;
                OnPropertyChanged("QuantityGood");
            }
        }
        public string QuantityScrap
        {
            get => _quantityScrap;
            set
            {
                _quantityScrap = value;
                OnPropertyChanged("QuantityScrap");
            }
        }

        public string Notes
        {
            get => _notes;
            set
            {
                _notes = value;
                OnPropertyChanged("Notes");
            }
        }
        public string ApprovalStatus
        {
            get => _approvalStatus;
            set
            {
                _approvalStatus = value;
                OnPropertyChanged("ApprovalStatus");
            }
        }
        public string GPSIn
        {
            get => _gpsIn;
            set
            {
                _gpsIn = value;
                OnPropertyChanged("GPSIn");
            }
        }


        public string GPSOut
        {
            get => _gpsOut;
            set
            {
                _gpsOut = value;
                OnPropertyChanged("GPSOut");
            }
        }

        public bool PendingCalc
        {
            get => _pendingCalc;
            set
            {
                _pendingCalc = value;
                OnPropertyChanged("PendingCalc");
            }
        }

        public bool IsNew
        {
            get => _isNew;
            set
            {
                _isNew = value;
                OnPropertyChanged("IsNew");
            }
        }

        #region DisplayItems_Logic
        /// <summary>
        /// Visibility flags for the page's fields. Each is a plain stored value with a
        /// notification, and none of these setters reads the pay code, the edit permissions or
        /// another display flag.
        /// </summary>
        public bool DisplayCalculationOverride
        {
            get => _displayCalculationOverride;
            set
            {
                _displayCalculationOverride = value;
                OnPropertyChanged("DisplayCalculationOverride");
            }
        }

        public bool DisplayRegHours
        {
            get => _displayRegHours;
            set
            {
                _displayRegHours = value;
                OnPropertyChanged("DisplayRegHours");
            }
        }

        /// <summary>
        /// Independent of DisplayRegHours. Whatever decides visibility must set both flags.
        /// </summary>
        public bool DisplayRegHoursEdit
        {
            get => _DisplayRegHoursEdit;
            set
            {
                _DisplayRegHoursEdit = value;
                OnPropertyChanged("DisplayRegHoursEdit");
            }
        }
        public bool DisplayOT1Hours
        {
            get => _displayOT1Hours;
            set
            {
                _displayOT1Hours = value;
                OnPropertyChanged("DisplayOT1Hours");
            }
        }
        public bool DisplayOT1HoursEdit
        {
            get => _DisplayOT1HoursEdit;
            set
            {
                _DisplayOT1HoursEdit = value;
                OnPropertyChanged("DisplayOT1HoursEdit");
            }
        }
        public bool DisplayOT2Hours
        {
            get => _displayOT2Hours;
            set
            {
                _displayOT2Hours = value;
                OnPropertyChanged("DisplayOT2Hours");
            }
        }
        public bool DisplayOT2HoursEdit
        {
            get => _DisplayOT2HoursEdit;
            set
            {
                _DisplayOT2HoursEdit = value;
                OnPropertyChanged("DisplayOT2HoursEdit");
            }
        }
        public bool DisplayOT3Hours
        {
            get => _displayOT3Hours;
            set
            {
                _displayOT3Hours = value;
                OnPropertyChanged("DisplayOT3Hours");
            }
        }
        public bool DisplayOT3HoursEdit
        {
            get => _DisplayOT3HoursEdit;
            set
            {
                _DisplayOT3HoursEdit = value;
                OnPropertyChanged("DisplayOT3HoursEdit");
            }
        }
        public bool DisplayOT4Hours
        {
            get => _displayOT4Hours;
            set
            {
                _displayOT4Hours = value;
                OnPropertyChanged("DisplayOT4Hours");
            }
        }
        public bool DisplayOT4HoursEdit
        {
            get => _DisplayOT4HoursEdit;
            set
            {
                _DisplayOT4HoursEdit = value;
                OnPropertyChanged("DisplayOT4HoursEdit");
            }
        }
        public bool DisplayOT5Hours
        {
            get => _displayOT5Hours;
            set
            {
                _displayOT5Hours = value;
                OnPropertyChanged("DisplayOT5Hours");
            }
        }
        public bool DisplayOT5HoursEdit
        {
            get => _DisplayOT5HoursEdit;
            set
            {
                _DisplayOT5HoursEdit = value;
                OnPropertyChanged("DisplayOT5HoursEdit");
            }
        }

        public bool DisplayNotes
        {
            get => _displayNotes;
            set
            {
                _displayNotes = value;
                OnPropertyChanged("DisplayNotes");
            }
        }
        public bool DisplayReasonCode
        {
            get => _displayReasonCode;
            set
            {
                _displayReasonCode = value;
                OnPropertyChanged("DisplayReasonCode");
            }
        }
        /// <summary>
        /// Controls visibility only. Whether the value can be changed is governed by
        /// AllowUnauthorizedOTEdit, which the OT setters recompute.
        /// </summary>
        public bool DisplayUnauthorizedOT
        {
            get => _displayUnauthorizedOT;
            set
            {
                _displayUnauthorizedOT = value;
                OnPropertyChanged("DisplayUnauthorizedOT");
            }
        }

        public bool DisplayApprovalStatus
        {
            get => _displayApprovalStatus;
            set
            {
                _displayApprovalStatus = value;
                OnPropertyChanged("DisplayApprovalStatus");
            }
        }


        /// <summary>
        /// Visibility for group field 1. It is separate from UnauthorizedGroupItem1, which feeds
        /// the pay-code flag and the In/Out status codes.
        /// </summary>
        public bool DisplayGroupField1
        {
            get => _displayGroupField1;
            set
            {
                _displayGroupField1 = value;
                OnPropertyChanged("DisplayGroupField1");
            }
        }

        public bool DisplayGroupField2
        {
            get => _displayGroupField2;
            set
            {
                _displayGroupField2 = value;
                OnPropertyChanged("DisplayGroupField2");
            }
        }
        public bool DisplayGroupField3
        {
            get => _displayGroupField3;
            set
            {
                _displayGroupField3 = value;
                OnPropertyChanged("DisplayGroupField3");
            }
        }
        public bool DisplayGroupField4
        {
            get => _displayGroupField4;
            set
            {
                _displayGroupField4 = value;
                OnPropertyChanged("DisplayGroupField4");
            }
        }
        public bool DisplayGroupField5
        {
            get => _displayGroupField5;
            set
            {
                _displayGroupField5 = value;
                OnPropertyChanged("DisplayGroupField5");
            }
        }
        public bool DisplayGroupField6
        {
            get => _displayGroupField6;
            set
            {
                _displayGroupField6 = value;
                OnPropertyChanged("DisplayGroupField6");
            }
        }
        public bool DisplayGroupField7
        {
            get => _displayGroupField7;
            set
            {
                _displayGroupField7 = value;
                OnPropertyChanged("DisplayGroupField7");
            }
        }
        public bool DisplayGroupField8
        {
            get => _displayGroupField8;
            set
            {
                _displayGroupField8 = value;
                OnPropertyChanged("DisplayGroupField8");
            }
        }

        public bool DisplayQuantityGood
        {
            get => _displayQuantityGood;
            set
            {
                _displayQuantityGood = value;
                OnPropertyChanged("DisplayQuantityGood");
            }
        }

        public bool DisplayQuantityScrap
        {
            get => _displayQuantityScrap;
            set
            {
                _displayQuantityScrap = value;
                OnPropertyChanged("DisplayQuantityScrap");
            }
        }
        #endregion

        public bool AllowEdit
        {
            get => _allowEdit;
            set
            {
                _allowEdit = value;
                OnPropertyChanged("AllowEdit");
            }
        }
        public bool AllowDelete
        {
            get => _allowDelete;
            set
            {
                _allowDelete = value;
                OnPropertyChanged("AllowDelete");
            }
        }

        /// <summary>
        /// Every OT setter writes this property, so a direct assignment holds only until the next
        /// OT value changes.
        /// </summary>
        public bool AllowUnauthorizedOTEdit
        {
            get => _AllowUnauthorizedOTEdit;
            set
            {
                _AllowUnauthorizedOTEdit = value;
                OnPropertyChanged("AllowUnauthorizedOTEdit");
            }
        }

        /// <summary>
        /// EditClicked sets this from UnauthorizedPaycode once the edit page has been pushed.
        /// </summary>
        public bool AllowPartialEdit
        {
            get => _allowPartialEdit;
            set
            {
                _allowPartialEdit = value;
                OnPropertyChanged("AllowPartialEdit");
            }
        }

        public bool UnauthorizedPaycode
        {
            get => _unauthorizedPaycode;
            set
            {
                // Stored first. The branches below may overwrite the field directly, bypassing
                // this setter so that it does not call itself.
                _unauthorizedPaycode = value;
                // Same 1/2/3 rule as the In setter, applied to In here and to Out below.
                if (In.HasValue && _unauthorizedPaycode == true)
                {
                    nInTextColorStatus = 1;
                }
                else if (In.HasValue && _unauthorizedPaycode == false)
                {
                    // When In has a time, a false assignment becomes true if any group flag is
                    // set. Example: In = 08:00, UnauthorizedGroupItem2 true and false assigned
                    // give a stored field of true and nInTextColorStatus 1.
                    if (UnauthorizedGroupItem1 || UnauthorizedGroupItem2 || UnauthorizedGroupItem3 || UnauthorizedGroupItem4 ||
                    UnauthorizedGroupItem5 || UnauthorizedGroupItem6 || UnauthorizedGroupItem7 || UnauthorizedGroupItem8)
                    {
                        _unauthorizedPaycode = true;
                        nInTextColorStatus = 1;
                    }
                    else
                    {
                        nInTextColorStatus = 2;
                    }
                }
                else if (In.HasValue == false)
                {
                    nInTextColorStatus = 3;
                }

                // Tests the field as the In block may have just changed it. With both times set
                // and a group flag on, Out therefore takes the first branch and also gets 1.
                if (Out.HasValue && _unauthorizedPaycode == true)
                {
                    nOutTextColorStatus = 1;
                }
                else if (Out.HasValue && _unauthorizedPaycode == false)
                {
                    // With In null and Out set, this is the branch where a group flag forces the
                    // stored field to true.
                    if (UnauthorizedGroupItem1 || UnauthorizedGroupItem2 || UnauthorizedGroupItem3 || UnauthorizedGroupItem4 ||
                    UnauthorizedGroupItem5 || UnauthorizedGroupItem6 || UnauthorizedGroupItem7 || UnauthorizedGroupItem8)
                    {
                        _unauthorizedPaycode = true;
                        nOutTextColorStatus = 1;
                    }
                    else
                    {
                        nOutTextColorStatus = 2;
                    }
                }
                else if (Out.HasValue == false)
                {
                    nOutTextColorStatus = 3;
                }

                // Raised once, after both codes are set, and reports the possibly forced value. If
                // In and Out are both null, the assigned value is kept as given and both codes
                // become 3.
                OnPropertyChanged("UnauthorizedPaycode");
            }
        }

        /// <summary>
        /// Command properties for the pages to bind. The setters are protected, so only this class
        /// or a subclass can assign them.
        /// </summary>
        public ICommand EditAction { get; protected set; }
        public ICommand SaveAction { get; protected set; }
        public ICommand CancelAction { get; protected set; }
        public ICommand DeleteAction { get; protected set; }
        public ICommand RefreshAction { get; protected set; }
        public ICommand GroupFocus1Action { get; protected set; }
        public ICommand GroupFocus2Action { get; protected set; }
        public ICommand GroupFocus3Action { get; protected set; }
        public ICommand GroupFocus4Action { get; protected set; }
        public ICommand GroupFocus5Action { get; protected set; }
        public ICommand GroupFocus6Action { get; protected set; }
        public ICommand GroupFocus7Action { get; protected set; }
        public ICommand GroupFocus8Action { get; protected set; }

        public ICommand BackTap { get; protected set; }

        /// <summary>
        /// Declared async void, so callers cannot await it or see its failures. The try/catch
        /// handles every failure here by showing the generic message and posting the exception.
        /// </summary>
        private async void EditClicked()
        {
            try
            {
                var title = "";
                // The last entry of the navigation stack is the page on top. An empty stack makes
                // the index -1, and the resulting exception goes to the catch.
                var currentPage = _navigation.NavigationStack[_navigation.NavigationStack.Count - 1];
                // The title is copied only when a TimesheetDetailsView is on top. Any other page
                // leaves the edit page's title empty.
                if (currentPage.GetType() == typeof(Views.TimesheetDetailsView))
                {
                    title = currentPage.Title;
                }

                // Awaited before the push, so the edit page is constructed only after this call
                // finishes. If the call throws, no page is pushed.
                await GetPayCodeReasonCodeAndGroupLinkage();

                // The edit page is constructed with this same view model instance, and its title
                // comes from the step above.
                await _navigation.PushAsync(new Views.TimesheetDetailsEditView(this)
                {
                    Title = title,
                });

                // Runs only after PushAsync completes. An unauthorized pay code turns partial
                // editing on, otherwise it is turned off. If the push throws, this step is skipped
                // and AllowPartialEdit keeps its previous value.
                if (UnauthorizedPaycode)
                {
                    AllowPartialEdit = true;
                }
                else
                {
                    AllowPartialEdit = false;
                }

            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }

        }
    }
}
