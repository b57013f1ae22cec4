namespace SyraLix.Logic.Resources
{
    /// <summary>
    /// Notifications constant.
    /// </summary>
    public static class NotificationConstants
    {
        /// <summary>
        /// The android project identifier
        /// </summary>
        public const string AndroidProjectId = "YOUR_PROJECT_ID";
        /// <summary>
        /// The project number
        /// </summary>
        public const string ProjectNumber = "YOUR_PROJECT_NUMBER";

        /// <summary>
        /// The application tag
        /// </summary>
        public const string ApplicationTag = "syralix";

        /// <summary>
        /// The notifications title
        /// </summary>
        public const string NotificationsTitle = "SyraLix";
    }
}
