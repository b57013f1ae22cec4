namespace SyraLix.Logic.Enumerations
{
    /// <summary>
    /// Rating type.
    /// </summary>
    public enum RatingType
    {
        /// <summary>
        /// The service
        /// </summary>
        Service,

        /// <summary>
        /// The time
        /// </summary>
        Time,

        /// <summary>
        /// The products
        /// </summary>
        Products
    }
}
