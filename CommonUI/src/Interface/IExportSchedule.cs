/*
 * Contract for platform code that exports schedule items asynchronously, with an alarm flag and a
 * reminder time.
 */
namespace CommonUI.Interface
{
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using CommonUI.Models;

    public interface IExportSchedule
    {
        Task ExportSchedules(List<ScheduleExportItem> scheduleList, bool HasAlarm, int ReminderTime);
    }
}
