/*
 * Describes one delivery option: a name, a span in hours, a cost, effort points, and minimum and
 * maximum cost bounds.
 */
namespace SyraLix.Logic.Models
{
    public class DeliveryCost : ModelBase
    {
        public string Name { get; set; }
        public int Hours { get; set; }
        public double Cost { get; set; }
        public int EffortPoints { get; set; }

        public double MinimumDeliveryCost { get; set; }
        public double MaximumDeliveryCost { get; set; }
    }
}
