namespace CommonUI.Models
{
    /// <summary>
    /// One schedule entry handed to the device's calendar export (IExportSchedule.ExportSchedules).
    /// Nothing in the shared code fills or reads it yet; the platform export gives it its fields.
    /// </summary>
    public class ScheduleExportItem
    {
    }
}
