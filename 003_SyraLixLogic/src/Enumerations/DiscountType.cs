namespace SyraLix.Logic.Enumerations
{
    /// <summary>
    /// Discount type
    /// </summary>
    public enum DiscountType
    {
        /// <summary>
        /// The percentage
        /// </summary>
        Percentage = 0,

        /// <summary>
        /// The fixed value
        /// </summary>
        FixedValue = 1
    }
}
