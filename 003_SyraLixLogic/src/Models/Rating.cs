/*
 * Scores one aspect of a delivery, chosen by RatingType, with an integer Value.
 */
using SyraLix.Logic.Enumerations;

namespace SyraLix.Logic.Models
{
    public class Rating : ModelBase
    {
        public RatingType Type { get; set; }

        public int Value { get; set; }

        public string DeliveryId { get; set; }
    }
}
