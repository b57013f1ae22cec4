namespace SyraLix.Logic.Models
{
    /// <summary>
    /// A catalogue product with its current price (Value, PriceId) and any promotion.
    /// </summary>
    public class Product : ModelBase
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public string ImageUrl { get; set; }

        public string ThumbnailUrl { get; set; }

        public double Quantity { get; set; }

        public string UnitMeasure { get; set; }

        public string PriceId { get; set; }

        public double? Value { get; set; }

        public Promotion Promotion { get; set; }
    }
}
