/*
 * Contract for a notification service with an Initialize call and scheduling of titled messages
 * that returns an int.
 */
namespace CommonUI.Interface
{
    public interface INotificationManager
    {
        void Initialize();

        int ScheduleNotification(string title, string message);
    }
}
