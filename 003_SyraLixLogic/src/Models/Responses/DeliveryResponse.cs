/*
 * Holds a single Delivery and a Delivery list beside the raw HTTP response.
 */
using System.Collections.Generic;

namespace SyraLix.Logic.Models.Responses
{
    public class DeliveryResponse : ResponseBase
    {
        public Delivery Delivery { get; set; }
        public List<Delivery> Deliveries { get; set; }
    }
}
