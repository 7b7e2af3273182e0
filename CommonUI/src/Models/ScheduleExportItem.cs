using System;

namespace CommonUI.Models
{
    /// <summary>
    /// One shift handed to the device's calendar export (IExportSchedule.ExportSchedules), as
    /// ViewSchedulesViewModel.ExportSchedule fills it: the shift's sequence, a title (its pay code),
    /// its start and end, and its notes.
    /// </summary>
    public class ScheduleExportItem
    {
        public int iScheduleSeq { get; set; }
        public string cTitle { get; set; }
        public DateTime dStartTime { get; set; }
        public DateTime dEndTime { get; set; }
        public string cNotes { get; set; }
    }
}
