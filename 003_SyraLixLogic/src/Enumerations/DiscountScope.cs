namespace SyraLix.Logic.Enumerations
{
    /// <summary>
    /// Discount Scope.
    /// </summary>
    public enum DiscountScope
    {
        /// <summary>
        /// The delivery
        /// </summary>
        Delivery = 0,

        /// <summary>
        /// The product
        /// </summary>
        Product = 1,

        /// <summary>
        /// The order value
        /// </summary>
        OrderValue = 2
    }
}
