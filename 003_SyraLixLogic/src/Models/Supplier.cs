namespace SyraLix.Logic.Models
{
    /// <summary>
    /// The supplier that covers an area; its zone decides what an address there can buy.
    /// </summary>
    public class Supplier : ModelBase
    {
        public string Name { get; set; }

        public string ZoneId { get; set; }
    }
}
