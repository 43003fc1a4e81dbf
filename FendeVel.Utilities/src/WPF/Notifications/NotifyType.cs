/*
 * Lists the kinds of notification, from plain notice to error.
 */
namespace FendeVel.Utilities.WPF.Notifications
{
    /// <summary>Тип уведомления</summary>
    public enum NotifyType
    {
        Notification,
        Information,
        Success,
        Warning,
        Error
    }
}
