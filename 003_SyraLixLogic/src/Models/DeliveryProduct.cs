/*
 * Records one product line of a delivery, with quantity, subtotal and discounts, and the product,
 * price and promotion each held by id and object.
 */
namespace SyraLix.Logic.Models
{
    public class DeliveryProduct : ModelBase
    {
        public double Subtotal { get; set; }

        public double Discounts { get; set; }

        public int Quantity { get; set; }

        /// <summary>
        /// DeliveryId ties this line to its Delivery.
        /// </summary>
        public string DeliveryId { get; set; }

        public Product Product { get; set; }

        public string ProductId { get; set; }

        public Price Price { get; set; }

        public string PriceId { get; set; }

        public Promotion Promotion { get; set; }

        public string PromotionId { get; set; }
    }
}
