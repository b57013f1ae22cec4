/*
 * Holds plain data about one product line: quantity, subtotal, discounts, price, name, image,
 * units and promotion. It raises no change notices. Code outside this assembly can read every
 * member but can set only Quantity, Subtotal and Discounts.
 */
using SyraLix.Logic.Helpers;

namespace SyraLix.Logic.ViewModels
{
    public class SimpleProductViewModel
    {
        public int Quantity
        {
            get; set;
        }

        public double Subtotal
        {
            get; set;
        }

        public double Discounts
        {
            get; set;
        }

        public PromotionViewModel Promotion
        {
            get;
            internal set;
        }

        public string Image
        {
            get;
            internal set;
        }

        public string Name
        {
            get;
            internal set;
        }

        public string Description
        {
            get;
            internal set;
        }

        /// <summary>
        /// Stored separately rather than derived from Promotion, so the two are set independently.
        /// </summary>
        public bool HasPromotion
        {
            get;
            internal set;
        }

        public string PriceId
        {
            get;
            internal set;
        }

        public double Price
        {
            get;
            internal set;
        }

        public string Units
        {
            get;
            internal set;
        }
    }
}
