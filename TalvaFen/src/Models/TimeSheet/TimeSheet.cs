/*
 * Carries one employee's timesheet summary as flat settable fields: identity, worked, overtime and
 * scheduled hours, approval state, exception counts, pay policy, three group code and description
 * pairs, and image strings.
 */
namespace TalvaFen.Models.TimeSheet
{
    public class TimeSheet
    {
        /// <summary>
        /// The employee sequence is kept as a string here.
        /// </summary>
        public string iEmployeeSeq { get; set; }
        public string tscEmployeeID { get; set; }
        public string tscEmployeeFirstName { get; set; }
        public string tscEmployeeLastName { get; set; }
        public double tsnWorkHours { get; set; }
        public double tsnOTHours { get; set; }
        public double tsnScheduleHours { get; set; }
        public string tscApprovalStatus { get; set; }
        /// <summary>
        /// Approval status appears both as text and as an int code, and the two are set
        /// independently.
        /// </summary>
        public int tsnApprovalStatus { get; set; }
        public int tsnMissPunchException { get; set; }
        public int tsnAbsenceException { get; set; }
        public string tscPayPolicyDescription { get; set; }
        public string tscFirstGroupCode { get; set; }
        public string tscFirstGroupDescription { get; set; }
        public string tscSecondGroupCode { get; set; }
        public string tscSecondGroupDescription { get; set; }
        public string tscThirdGroupCode { get; set; }
        public string tscThirdGroupDescription { get; set; }
        public string tsImage1 { get; set; }
        public string tsImage2 { get; set; }
        public string tsImage3 { get; set; }
        public string tsException { get; set; }
    }
}
