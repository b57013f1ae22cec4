/*
 * Plain data holder for a discount: an identifier, a reference, a numeric value, and enumerations
 * for its type and scope.
 */
using SyraLix.Logic.Enumerations;
using System;

namespace SyraLix.Logic.ViewModels {
    public class DiscountViewModel 
    {
        public DiscountViewModel()
        {
        }

        #region Properties
        public string Id { get; set; }

        public string Reference { get; set; }

        public double Value { get; set; }

        public DiscountType Type { get; set; }

        public DiscountScope Scoped { get; set; }
        #endregion
    }
}
