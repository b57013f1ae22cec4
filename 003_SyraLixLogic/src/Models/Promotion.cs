/*
 * Describes a discount: a value read by its DiscountType and DiscountScope, a reference and coupon
 * code, a validity window between two dates, and integer coupon counts in total, available and per
 * delivery.
 */
using SyraLix.Logic.Enumerations;
using System;

namespace SyraLix.Logic.Models
{
    public class Promotion : ModelBase
    {
        public double Value { get; set; }

        public DiscountType Type { get; set; }

        public DiscountScope Scope { get; set; }

        public string Reference { get; set; }

        public string Coupon { get; set; }

        public DateTime StartValidityDate { get; set; }

        public DateTime EndtValidityDate { get; set; }

        public int CouponLimit { get; set; }

        public int AvailableCoupons { get; set; }

        public int CouponsByDelivery { get; set; }
    }
}
