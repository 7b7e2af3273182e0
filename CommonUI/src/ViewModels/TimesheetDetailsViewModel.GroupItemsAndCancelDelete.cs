/*
 * Restores or deletes the timesheet detail being edited, and holds the eight group slots that the
 * detail screen binds to. Each slot has a selected value, a caption and an unauthorized flag.
 * CancelClicked copies the stored _timesheetDetailObj back into the editable properties before
 * closing. DeleteClicked sends the record's sequence to App.Context and reports the outcome
 * through MessagingCenter. GroupFocus uses _groupLinkageDefinition and _selectedGroupValueList to
 * find the primary group that a tapped secondary group depends on, reads that primary's chosen
 * value from the matching slot, and opens the group search screen. GroupListReturn picks one of
 * twenty secondary value strings by number.
 */
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.GroupModel;
using FenteRio.Data.Models.PayCodeModel;
using FenteRio.Data.Models.TimesheetModel;
using FenteRio.Data.Models.WebApiModel;
using System;
using System.Linq;
using Xamarin.Forms;

namespace CommonUI.ViewModels
{
    public partial class TimesheetDetailsViewModel : BaseViewModel
    {
        #region ----------------------------- Command functions -----------------------------

        /// <summary>
        /// Discards the user's edits by writing the values held in _timesheetDetailObj back over
        /// the bound properties, then closes the screen. Any exception is shown as the generic
        /// error and posted, and in that case the screen stays open because CloseScreen is skipped.
        /// </summary>
        private void CancelClicked()
        {
            try
            {
                // A new record has no stored values to go back to, so it skips the restore and
                // only closes.
                if (!IsNew)
                {
                    // When the stored dIn or dOut is null, In or Out is not assigned here and
                    // keeps whatever value it already had. Only the time-of-day part is copied, so
                    // the date of the stored punch does not reach these properties.
                    if (_timesheetDetailObj.dIn.HasValue)
                        In = _timesheetDetailObj.dIn.Value.TimeOfDay;

                    if (_timesheetDetailObj.dOut.HasValue)
                        Out = _timesheetDetailObj.dOut.Value.TimeOfDay;

                    nInPunchException = _timesheetDetailObj.nInPunchException;

                    nOutPunchException = _timesheetDetailObj.nOutPunchException;

                    // Numeric fields go back as formatted strings. "N2" gives two decimals with
                    // group separators in the current culture, so a stored 1234.5 becomes
                    // "1,234.50" under an en-US culture.
                    Amount = _timesheetDetailObj.nPayAmount.ToString("N2");

                    IsCalcOverride = _timesheetDetailObj.lCalcOverride;

                    // The quantities use the default ToString with no format, unlike the hour and
                    // amount fields, so the number of decimals shown follows the stored value's
                    // own type.
                    QuantityGood = _timesheetDetailObj.nQuantityGoodDL.ToString();

                    QuantityScrap = _timesheetDetailObj.nQuantityBadDL.ToString();

                    Notes = _timesheetDetailObj.cNotes;

                    // A new PayCode is built from the three code fields of the stored record
                    // rather than looked up. Any other PayCode members keep their defaults in the
                    // object that becomes SelectedPaycode.
                    var selectedPayObj = new PayCode()
                    {
                        nPayCode = _timesheetDetailObj.nPayCode,
                        cExpCode = _timesheetDetailObj.cExpCode,
                        nCodeType = _timesheetDetailObj.nCodeType
                    };

                    SelectedPaycode = selectedPayObj;
                    // The regular hours and the five overtime buckets are restored in the same
                    // "N2" form as Amount. For example, 7.5 stored hours becomes "7.50".
                    RegHours = _timesheetDetailObj.nWorkHours.ToString("N2");
                    OT1Hours = _timesheetDetailObj.nOT1Hours.ToString("N2");
                    OT2Hours = _timesheetDetailObj.nOT2Hours.ToString("N2");
                    OT3Hours = _timesheetDetailObj.nOT3Hours.ToString("N2");
                    OT4Hours = _timesheetDetailObj.nOT4Hours.ToString("N2");
                    OT5Hours = _timesheetDetailObj.nOT5Hours.ToString("N2");
                }
                // CloseScreen runs after the restore, so it runs whether or not the record is new.
                CloseScreen();
            }
            catch (Exception ex)
            {
                base.DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Deletes the current detail on the server side through App.Context and tells listeners
        /// how it went. The method is async void, so callers cannot await it. Every failure must
        /// therefore be handled inside, and the catch clears IsBusy so the busy indicator does not
        /// stay on after an exception.
        /// </summary>
        public async void DeleteClicked()
        {
            try
            {
                IsBusy = true;

                // Starts at zero so that any result other than ErrorCodes.Success is treated the
                // same as deleting nothing.
                var iRecoredsDeleted = 0;
                // The record is identified only by its iTimeSeq, which is sent as text. The second
                // argument passes the result of the base class's network check along with the
                // request.
                var result = await App.Context.DeleteTimesheetDetail(_timesheetDetailObj.iTimeSeq.ToString(), base.CheckNetworkConnection());
                if (result._errorCode == ErrorCodes.Success)
                    iRecoredsDeleted = result.Data;

                // IsBusy is cleared before either message is sent, so subscribers reacting to the
                // message see the view model as idle.
                IsBusy = false;
                // Success requires a positive count of deleted records. For example, a successful
                // call that reports 0 rows still ends in "DeleteError".
                if (iRecoredsDeleted > 0)
                {
                    // The modified flag is raised before the screen closes, so code on App.Context
                    // can tell that its time records changed. "DeleteSuccess" is sent only after
                    // CloseScreen.
                    App.Context.TimeRecordModified = true;
                    CloseScreen();
                    MessagingCenter.Send(this, "DeleteSuccess");
                }
                else
                {
                    // The screen stays open on failure, and only the "DeleteError" message is sent
                    // from here.
                    MessagingCenter.Send(this, "DeleteError");
                }
            }
            catch (Exception ex)
            {
                IsBusy = false;
                base.DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        #endregion ----------------------------- Command functions -----------------------------

        #region ----------------------------- Group Value functions -----------------------------

        /// <summary>
        /// The getter creates an empty GroupValue on first read, so bindings and GroupFocus can
        /// read iGroupValueSeq without a null check. Assigning null is accepted, but the next read
        /// replaces it with a new empty GroupValue. The same pattern repeats for slots 2 through 8.
        /// </summary>
        public GroupValue SelectedGroupItem1
        {
            get
            {
                if (_selectedGroupItem1 == null)
                    _selectedGroupItem1 = new GroupValue();

                return _selectedGroupItem1;
            }
            set
            {
                // Change notification can run bound handlers. An exception raised there is shown
                // as the generic error and posted instead of propagating to the binding engine.
                // The field has already been updated by then.
                try
                {
                    _selectedGroupItem1 = value;
                    OnPropertyChanged("SelectedGroupItem1");
                }
                catch (Exception ex)
                {
                    base.DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                    PostError(ex);
                }
            }
        }

        public string GroupItem1Caption
        {
            get { return _groupItem1Caption; }
            set
            {
                _groupItem1Caption = value;
                OnPropertyChanged("GroupItem1Caption");
            }
        }

        /// <summary>
        /// GroupFocus reads all eight of these flags, and any one being true blocks opening the
        /// search for every slot.
        /// </summary>
        public bool UnauthorizedGroupItem1
        {
            get { return _unauthorizedGroupItem1; }
            set
            {
                _unauthorizedGroupItem1 = value;
                OnPropertyChanged("UnauthorizedGroupItem1");
            }
        }

        /// <summary>
        /// Slot 2 is read by GroupFocus when the primary group sits at index 1 of
        /// _selectedGroupValueList.
        /// </summary>
        public GroupValue SelectedGroupItem2
        {
            get
            {
                if (_selectedGroupItem2 == null)
                    _selectedGroupItem2 = new GroupValue();

                return _selectedGroupItem2;
            }
            set
            {
                try
                {
                    _selectedGroupItem2 = value;
                    OnPropertyChanged("SelectedGroupItem2");
                }
                catch (Exception ex)
                {
                    base.DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                    PostError(ex);
                }
            }
        }

        public string GroupItem2Caption
        {
            get { return _groupItem2Caption; }
            set
            {
                _groupItem2Caption = value;
                OnPropertyChanged("GroupItem2Caption");
            }
        }

        public bool UnauthorizedGroupItem2
        {
            get { return _unauthorizedGroupItem2; }
            set
            {
                _unauthorizedGroupItem2 = value;
                OnPropertyChanged("UnauthorizedGroupItem2");
            }
        }

        /// <summary>
        /// Slot 3 corresponds to index 2 of _selectedGroupValueList in GroupFocus.
        /// </summary>
        public GroupValue SelectedGroupItem3
        {
            get
            {
                if (_selectedGroupItem3 == null)
                    _selectedGroupItem3 = new GroupValue();

                return _selectedGroupItem3;
            }
            set
            {
                try
                {
                    _selectedGroupItem3 = value;
                    OnPropertyChanged("SelectedGroupItem3");
                }
                catch (Exception ex)
                {
                    base.DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                    PostError(ex);
                }
            }
        }

        public string GroupItem3Caption
        {
            get { return _groupItem3Caption; }
            set
            {
                _groupItem3Caption = value;
                OnPropertyChanged("GroupItem3Caption");
            }
        }

        public bool UnauthorizedGroupItem3
        {
            get { return _unauthorizedGroupItem3; }
            set
            {
                _unauthorizedGroupItem3 = value;
                OnPropertyChanged("UnauthorizedGroupItem3");
            }
        }

        /// <summary>
        /// Slot 4 corresponds to index 3 of _selectedGroupValueList in GroupFocus.
        /// </summary>
        public GroupValue SelectedGroupItem4
        {
            get
            {
                if (_selectedGroupItem4 == null)
                    _selectedGroupItem4 = new GroupValue();

                return _selectedGroupItem4;
            }
            set
            {
                try
                {
                    _selectedGroupItem4 = value;
                    OnPropertyChanged("SelectedGroupItem4");
                }
                catch (Exception ex)
                {
                    base.DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                    PostError(ex);
                }
            }
        }

        public string GroupItem4Caption
        {
            get { return _groupItem4Caption; }
            set
            {
                _groupItem4Caption = value;
                OnPropertyChanged("GroupItem4Caption");
            }
        }

        public bool UnauthorizedGroupItem4
        {
            get { return _unauthorizedGroupItem4; }
            set
            {
                _unauthorizedGroupItem4 = value;
                OnPropertyChanged("UnauthorizedGroupItem4");
            }
        }

        /// <summary>
        /// Slot 5 corresponds to index 4 of _selectedGroupValueList in GroupFocus.
        /// </summary>
        public GroupValue SelectedGroupItem5
        {
            get
            {
                if (_selectedGroupItem5 == null)
                    _selectedGroupItem5 = new GroupValue();

                return _selectedGroupItem5;
            }
            set
            {
                try
                {
                    _selectedGroupItem5 = value;
                    OnPropertyChanged("SelectedGroupItem5");
                }
                catch (Exception ex)
                {
                    base.DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                    PostError(ex);
                }
            }
        }

        public string GroupItem5Caption
        {
            get { return _groupItem5Caption; }
            set
            {
                _groupItem5Caption = value;
                OnPropertyChanged("GroupItem5Caption");
            }
        }

        public bool UnauthorizedGroupItem5
        {
            get { return _unauthorizedGroupItem5; }
            set
            {
                _unauthorizedGroupItem5 = value;
                OnPropertyChanged("UnauthorizedGroupItem5");
            }
        }

        /// <summary>
        /// Slot 6 corresponds to index 5 of _selectedGroupValueList in GroupFocus.
        /// </summary>
        public GroupValue SelectedGroupItem6
        {
            get
            {
                if (_selectedGroupItem6 == null)
                    _selectedGroupItem6 = new GroupValue();

                return _selectedGroupItem6;
            }
            set
            {
                try
                {
                    _selectedGroupItem6 = value;
                    OnPropertyChanged("SelectedGroupItem6");
                }
                catch (Exception ex)
                {
                    base.DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                    PostError(ex);
                }
            }
        }

        public string GroupItem6Caption
        {
            get { return _groupItem6Caption; }
            set
            {
                _groupItem6Caption = value;
                OnPropertyChanged("GroupItem6Caption");
            }
        }

        public bool UnauthorizedGroupItem6
        {
            get { return _unauthorizedGroupItem6; }
            set
            {
                _unauthorizedGroupItem6 = value;
                OnPropertyChanged("UnauthorizedGroupItem6");
            }
        }

        /// <summary>
        /// Slot 7 corresponds to index 6 of _selectedGroupValueList in GroupFocus.
        /// </summary>
        public GroupValue SelectedGroupItem7
        {
            get
            {
                if (_selectedGroupItem7 == null)
                    _selectedGroupItem7 = new GroupValue();

                return _selectedGroupItem7;
            }
            set
            {
                try
                {
                    _selectedGroupItem7 = value;
                    OnPropertyChanged("SelectedGroupItem7");
                }
                catch (Exception ex)
                {
                    base.DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                    PostError(ex);
                }
            }
        }

        public string GroupItem7Caption
        {
            get { return _groupItem7Caption; }
            set
            {
                _groupItem7Caption = value;
                OnPropertyChanged("GroupItem7Caption");
            }
        }

        public bool UnauthorizedGroupItem7
        {
            get { return _unauthorizedGroupItem7; }
            set
            {
                _unauthorizedGroupItem7 = value;
                OnPropertyChanged("UnauthorizedGroupItem7");
            }
        }

        /// <summary>
        /// Slot 8 corresponds to index 7 of _selectedGroupValueList, the last position GroupFocus
        /// maps.
        /// </summary>
        public GroupValue SelectedGroupItem8
        {
            get
            {
                if (_selectedGroupItem8 == null)
                    _selectedGroupItem8 = new GroupValue();

                return _selectedGroupItem8;
            }
            set
            {
                try
                {
                    _selectedGroupItem8 = value;
                    OnPropertyChanged("SelectedGroupItem8");
                }
                catch (Exception ex)
                {
                    base.DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                    PostError(ex);
                }
            }
        }

        public string GroupItem8Caption
        {
            get { return _groupItem8Caption; }
            set
            {
                _groupItem8Caption = value;
                OnPropertyChanged("GroupItem8Caption");
            }
        }

        public bool UnauthorizedGroupItem8
        {
            get { return _unauthorizedGroupItem8; }
            set
            {
                _unauthorizedGroupItem8 = value;
                OnPropertyChanged("UnauthorizedGroupItem8");
            }
        }

        /// <summary>
        /// Opens GroupSearchView for group pGroupNum. It passes along the primary group number and
        /// the primary's currently selected value sequence when the group is a linked secondary.
        /// Both stay 0 when no linkage applies.
        /// </summary>
        public async void GroupFocus(int pGroupNum)
        {
            try
            {
                var iPrimaryGroupNum = 0;
                var iValueSequence = 0;

                // If any slot is flagged unauthorized, no search screen opens for any group,
                // including authorized ones.
                if (UnauthorizedGroupItem1 || UnauthorizedGroupItem2 || UnauthorizedGroupItem3 || UnauthorizedGroupItem4 ||
                    UnauthorizedGroupItem5 || UnauthorizedGroupItem6 || UnauthorizedGroupItem7 || UnauthorizedGroupItem8)
                    return;

                // SingleOrDefault throws if more than one linkage lists the same secondary number.
                // That exception ends in the catch below with the generic error and no navigation.
                var groupLink = _groupLinkageDefinition.SingleOrDefault(s => s.iSecondaryGroupNumber == pGroupNum);
                if (groupLink != null)
                {
                    iPrimaryGroupNum = groupLink.iPrimaryGroupNumber;

                    // Finds where the primary group sits among the selected group values. That
                    // position, not the group number, decides which slot to read.
                    var primGroupValue = _selectedGroupValueList.SingleOrDefault(s => s.iGroupNumber == iPrimaryGroupNum);
                    if (primGroupValue != null)
                    {
                        // Worked example: pGroupNum 3 is linked to primary group 1, and group 1 is
                        // the first entry of _selectedGroupValueList, so index 0 gives
                        // SelectedGroupItem1.iGroupValueSeq. An index above 7 matches no case and
                        // leaves iValueSequence at 0 while iPrimaryGroupNum keeps the primary
                        // number.
                        switch (_selectedGroupValueList.IndexOf(primGroupValue))
                        {
                            case 0:
                                iValueSequence = SelectedGroupItem1.iGroupValueSeq;
                                break;
                            case 1:
                                iValueSequence = SelectedGroupItem2.iGroupValueSeq;
                                break;
                            case 2:
                                iValueSequence = SelectedGroupItem3.iGroupValueSeq;
                                break;
                            case 3:
                                iValueSequence = SelectedGroupItem4.iGroupValueSeq;
                                break;
                            case 4:
                                iValueSequence = SelectedGroupItem5.iGroupValueSeq;
                                break;
                            case 5:
                                iValueSequence = SelectedGroupItem6.iGroupValueSeq;
                                break;
                            case 6:
                                iValueSequence = SelectedGroupItem7.iGroupValueSeq;
                                break;
                            case 7:
                                iValueSequence = SelectedGroupItem8.iGroupValueSeq;
                                break;
                        }
                    }
                }

                // Navigation is awaited inside the try, so a failure to push the page is reported
                // like any other error. With no _timesheetDetailObj, 0 is passed as the employee
                // sequence.
                await _navigation.PushAsync(new Views.GroupSearchView(_grpViewModel, pGroupNum, iPrimaryGroupNum,
                    iValueSequence, null, _timesheetDetailObj != null ? _timesheetDetailObj.iEmployeeSeq : 0, null));
            }
            catch (Exception ex)
            {
                base.DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Returns the secondary group value string stored under position GroupNum of a linkage
        /// record. The mapping is fixed: 1 maps to iSecondaryGroupValue1, up to 20 mapping to
        /// iSecondaryGroupValue20.
        /// </summary>
        private string GroupListReturn(GroupLinkageDetails groupLinkList, int GroupNum)
        {
            // Stays empty when the linkage is null, when GroupNum is outside 1 to 20, or when the
            // chosen value is null. For example, GroupNum 21 or 0 returns "".
            var groupCaption = "";
            if (groupLinkList != null)
            {
                // Each case turns a null value into "" so callers always receive a non-null
                // string.
                switch (GroupNum)
                {
                    case 1:
                        groupCaption = groupLinkList.iSecondaryGroupValue1 != null ? groupLinkList.iSecondaryGroupValue1 : "";
                        break;
                    case 2:
                        groupCaption = groupLinkList.iSecondaryGroupValue2 != null ? groupLinkList.iSecondaryGroupValue2 : "";
                        break;
                    case 3:
                        groupCaption = groupLinkList.iSecondaryGroupValue3 != null ? groupLinkList.iSecondaryGroupValue3 : "";
                        break;
                    case 4:
                        groupCaption = groupLinkList.iSecondaryGroupValue4 != null ? groupLinkList.iSecondaryGroupValue4 : "";
                        break;
                    case 5:
                        groupCaption = groupLinkList.iSecondaryGroupValue5 != null ? groupLinkList.iSecondaryGroupValue5 : "";
                        break;
                    case 6:
                        groupCaption = groupLinkList.iSecondaryGroupValue6 != null ? groupLinkList.iSecondaryGroupValue6 : "";
                        break;
                    case 7:
                        groupCaption = groupLinkList.iSecondaryGroupValue7 != null ? groupLinkList.iSecondaryGroupValue7 : "";
                        break;
                    case 8:
                        groupCaption = groupLinkList.iSecondaryGroupValue8 != null ? groupLinkList.iSecondaryGroupValue8 : "";
                        break;
                    case 9:
                        groupCaption = groupLinkList.iSecondaryGroupValue9 != null ? groupLinkList.iSecondaryGroupValue9 : "";
                        break;
                    case 10:
                        groupCaption = groupLinkList.iSecondaryGroupValue10 != null ? groupLinkList.iSecondaryGroupValue10 : "";
                        break;
                    case 11:
                        groupCaption = groupLinkList.iSecondaryGroupValue11 != null ? groupLinkList.iSecondaryGroupValue11 : "";
                        break;
                    case 12:
                        groupCaption = groupLinkList.iSecondaryGroupValue12 != null ? groupLinkList.iSecondaryGroupValue12 : "";
                        break;
                    case 13:
                        groupCaption = groupLinkList.iSecondaryGroupValue13 != null ? groupLinkList.iSecondaryGroupValue13 : "";
                        break;
                    case 14:
                        groupCaption = groupLinkList.iSecondaryGroupValue14 != null ? groupLinkList.iSecondaryGroupValue14 : "";
                        break;
                    case 15:
                        groupCaption = groupLinkList.iSecondaryGroupValue15 != null ? groupLinkList.iSecondaryGroupValue15 : "";
                        break;
                    case 16:
                        groupCaption = groupLinkList.iSecondaryGroupValue16 != null ? groupLinkList.iSecondaryGroupValue16 : "";
                        break;
                    case 17:
                        groupCaption = groupLinkList.iSecondaryGroupValue17 != null ? groupLinkList.iSecondaryGroupValue17 : "";
                        break;
                    case 18:
                        groupCaption = groupLinkList.iSecondaryGroupValue18 != null ? groupLinkList.iSecondaryGroupValue18 : "";
                        break;
                    case 19:
                        groupCaption = groupLinkList.iSecondaryGroupValue19 != null ? groupLinkList.iSecondaryGroupValue19 : "";
                        break;
                    case 20:
                        groupCaption = groupLinkList.iSecondaryGroupValue20 != null ? groupLinkList.iSecondaryGroupValue20 : "";
                        break;
                }
            }

            // The result is never null, because every path either keeps the initial "" or assigns
            // a value that was null-checked.
            return groupCaption;
        }

        #endregion ----------------------------- Group Value functions -----------------------------
    }
}
