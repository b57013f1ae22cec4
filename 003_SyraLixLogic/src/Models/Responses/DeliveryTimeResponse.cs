/*
 * Wraps DeliveryCost entries, exposed as DeliveryTimes, with the raw HTTP response.
 */
using System.Collections.Generic;

namespace SyraLix.Logic.Models.Responses
{
    public class DeliveryTimeResponse : ResponseBase
    {
        public List<DeliveryCost> DeliveryTimes { get; set; }
    }
}
