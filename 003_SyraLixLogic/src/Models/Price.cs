namespace SyraLix.Logic.Models
{
    /// <summary>
    /// A price a product was sold at.
    /// </summary>
    public class Price : ModelBase
    {
        public double Value { get; set; }

        public string ProductId { get; set; }
    }
}
