/*
 * Wraps a timesheet detail record from the data layer in a CommonUI type of the same name. It does
 * this by copying the record's properties one at a time into a new instance. The derived class
 * adds no members of its own, so it differs from the base only as a separate type. Only the
 * properties listed in the constructor carry over; any other member of the base type keeps its
 * default value.
 */
using FenteRio.Data.Models.Base;
using FenteRio.Data.Models.TimesheetModel;

namespace CommonUI.Models
{
    /// <summary>
    /// Inside CommonUI.Models the bare name TimesheetDetail means this class, because types in the
    /// enclosing namespace take precedence over using directives, so the base type and the
    /// constructor parameter are written out in full.
    /// </summary>
    public class TimesheetDetail : FenteRio.Data.Models.TimesheetModel.TimesheetDetail
    {
        #region constructor and setters
        /// <summary>
        /// Copy constructor from the data-layer record. A property added to the base type needs a
        /// matching line here, or converted records will drop that value without any error.
        /// </summary>
        public TimesheetDetail(FenteRio.Data.Models.TimesheetModel.TimesheetDetail tsModelTsDetail)
        {
            // A null source gives an instance with every property at its default, instead of
            // throwing.
            if (tsModelTsDetail != null)
            {
                // Each line is a plain property assignment, so reference-typed members end up
                // shared between the source and the copy, while value-typed members are
                // duplicated.
                AccessibleGroupList = tsModelTsDetail.AccessibleGroupList;
                bUseXamarinForm = tsModelTsDetail.bUseXamarinForm;
                cAmount = tsModelTsDetail.cAmount;
                cAmountShow = tsModelTsDetail.cAmountShow;
                cEmployeeFirstName = tsModelTsDetail.cEmployeeFirstName;
                cEmployeeID = tsModelTsDetail.cEmployeeID;
                cEmployeeLastName = tsModelTsDetail.cEmployeeLastName;
                cExpCode = tsModelTsDetail.cExpCode;
                CheckBox1 = tsModelTsDetail.CheckBox1;
                cInGPS = tsModelTsDetail.cInGPS;
                cMoreInfo = tsModelTsDetail.cMoreInfo;
                cNotes = tsModelTsDetail.cNotes;
                cOutGPS = tsModelTsDetail.cOutGPS;
                cPaycode = tsModelTsDetail.cPaycode;
                cReasonCode = tsModelTsDetail.cReasonCode;
                DailyApproval = tsModelTsDetail.DailyApproval;
                DailyApprovalWithCheck = tsModelTsDetail.DailyApprovalWithCheck;
                dIn = tsModelTsDetail.dIn;
                dOut = tsModelTsDetail.dOut;
                dPayPeriodEnd = tsModelTsDetail.dPayPeriodEnd;
                dPayPeriodStart = tsModelTsDetail.dPayPeriodStart;
                dPunchDate = tsModelTsDetail.dPunchDate;
                dWorkDate = tsModelTsDetail.dWorkDate;
                GroupValueList = tsModelTsDetail.GroupValueList;
                GroupByName = tsModelTsDetail.GroupByName;
                iEmployeeSeq = tsModelTsDetail.iEmployeeSeq;
                iNoteSeq = tsModelTsDetail.iNoteSeq;
                IsChecked = tsModelTsDetail.IsChecked;
                isEdit = tsModelTsDetail.isEdit;
                IsShowCheckBox = tsModelTsDetail.IsShowCheckBox;
                InTimeSpan = tsModelTsDetail.InTimeSpan;
                iTimeSeq = tsModelTsDetail.iTimeSeq;
                iTimesheetSeq = tsModelTsDetail.iTimesheetSeq;
                lApprovalStatus = tsModelTsDetail.lApprovalStatus;
                lCalcOverride = tsModelTsDetail.lCalcOverride;
                lEarlyOutException = tsModelTsDetail.lEarlyOutException;
                lHasGPS = tsModelTsDetail.lHasGPS;
                lMissingInPunch = tsModelTsDetail.lMissingInPunch;
                lMissingOutPunch = tsModelTsDetail.lMissingOutPunch;
                lOvertimeException = tsModelTsDetail.lOvertimeException;
                lUnconfirmedInException = tsModelTsDetail.lUnconfirmedInException;
                lUnconfirmedOutException = tsModelTsDetail.lUnconfirmedOutException;
                lPendingCalc = tsModelTsDetail.lPendingCalc;
                lTardyException = tsModelTsDetail.lTardyException;
                lDailyTotalHrs = tsModelTsDetail.lDailyTotalHrs;
                nApprovalStatus = tsModelTsDetail.nApprovalStatus;
                nCodeType = tsModelTsDetail.nCodeType;
                nHoursException = tsModelTsDetail.nHoursException;
                nInPunchException = tsModelTsDetail.nInPunchException;
                nOT1Hours = tsModelTsDetail.nOT1Hours;
                nOT2Hours = tsModelTsDetail.nOT2Hours;
                nOT3Hours = tsModelTsDetail.nOT3Hours;
                nOT4Hours = tsModelTsDetail.nOT4Hours;
                nOT5Hours = tsModelTsDetail.nOT5Hours;
                nDailyTotalHrsCol = tsModelTsDetail.nDailyTotalHrsCol;
                // DailyTotalHours is copied as its own value alongside nDailyTotalHrsCol and
                // lDailyTotalHrs; none of them is recomputed from the others here.
                DailyTotalHours = tsModelTsDetail.DailyTotalHours;
                nOutPunchException = tsModelTsDetail.nOutPunchException;
                nPayAmount = tsModelTsDetail.nPayAmount;
                nPayCode = tsModelTsDetail.nPayCode;
                nPayRate = tsModelTsDetail.nPayRate;
                nQuantityBad = tsModelTsDetail.nQuantityBad;
                nQuantityGood = tsModelTsDetail.nQuantityGood;
                nScheduleHours = tsModelTsDetail.nScheduleHours;
                nWorkDateType = tsModelTsDetail.nWorkDateType;
                nWorkHours = tsModelTsDetail.nWorkHours;
                OnTapApprove = tsModelTsDetail.OnTapApprove;
                OTTotalHoursOnePunch = tsModelTsDetail.OTTotalHoursOnePunch;
                OutTimeSpan = tsModelTsDetail.OutTimeSpan;
                PendingCalc = tsModelTsDetail.PendingCalc;
                rowColor = tsModelTsDetail.rowColor;
                showDate = tsModelTsDetail.showDate;
            }

        }




        #endregion


    }
}
