/*
 * Links one promotion to one delivery by their two string ids.
 */
namespace SyraLix.Logic.Models
{
    public class DeliveryPromotion : ModelBase
    {
        public string PromotionId { get; set; }

        public string DeliveryId { get; set; }
    }
}
