/*
 * Host hooks for showing or hiding a progress dialog and for tracking push-notification
 * registration.
 */
namespace SyraLix.Logic.Contracts
{
    public interface IContext
    {
        bool NotificationRegistrationCompleted { get; set; }

        void HideProgressDialog();

        void ShowProgressDialog();

        void RegisterToNotifications();

        void UnregisterNotifications();
    }
}
