/*
 * Lists the four delivery stages, numbered explicitly from one.
 */
namespace SyraLix.Logic.Enumerations
{
    /// <summary>
    /// Delivery status
    /// </summary>
    public enum DeliveryStatus
    {
        /// <summary>
        /// Starting at one means a default value of zero names no stage.
        /// </summary>
        Pending = 1,
        InProgress = 2,
        Cancelled = 3,
        Delivered = 4

    }
}
