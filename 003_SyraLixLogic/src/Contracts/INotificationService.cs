namespace SyraLix.Logic.Contracts
{
    /// <summary>
    /// This interface is responsible for managing gcm notifications
    /// </summary>
    public interface INotificationService
    {
        /// <summary>
        /// Registers for notifications.
        /// </summary>
        void RegisterNotifications();

        /// <summary>
        /// Unregisters for notifications.
        /// </summary>
        void UnregisterNotifications();
    }
}
