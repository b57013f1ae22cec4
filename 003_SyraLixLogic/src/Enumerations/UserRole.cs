namespace SyraLix.Logic.Enumerations
{
    /// <summary>
    /// User roles.
    /// </summary>
    public enum UserRole
    {
        /// <summary>
        /// The administrator
        /// </summary>
        Administrator = 0,
        /// <summary>
        /// The logistics
        /// </summary>
        Logistics = 1,
        /// <summary>
        /// The deliverer
        /// </summary>
        Deliverer = 2
    }
}
