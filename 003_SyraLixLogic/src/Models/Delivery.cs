/*
 * Carries one delivery order: status and scheduled time, money totals, effort points, an address
 * and an employee each held by id and by object, and lists of ratings, products and promotions.
 */
using Newtonsoft.Json;
using SyraLix.Logic.Enumerations;
using System;
using System.Collections.Generic;

namespace SyraLix.Logic.Models
{
    public class Delivery : ModelBase
    {
        public string DeliverySecondaryId { get; set; }

        public string ClientId { get; set; }

        public DeliveryStatus Status { get; set; }

        public DateTime DeliveryDateTime { get; set; }

        public double DeliveryCost { get; set; }
        public double TotalDiscounts { get; set; }

        public double Total { get; set; }

        public int SystemEffortPoints { get; set; }

        public int EmployeeEffortPoints { get; set; }

        public string AddressId { get; set; }

        public Address Address { get; set; }

        public string Coupon { get; set; }

        public List<Rating> Ratings { get; set; }

        public List<DeliveryProduct> Products { get; set; }

        public List<DeliveryPromotion> Promotions { get; set; }

        public string EmployeeId { get; set; }
        public Employee Employee { get; set; }
        /// <summary>
        /// The setter is internal, so only this assembly can assign SentAt in code; JsonProperty
        /// lets the JSON serializer still fill it when reading.
        /// </summary>
        [JsonProperty]
        public DateTime SentAt { get; internal set; }
    }
}
