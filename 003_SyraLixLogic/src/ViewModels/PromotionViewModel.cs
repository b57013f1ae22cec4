/*
 * Plain data holder for a promotion: its discount type and value, a display string, a scope, a
 * reference, a coupon, a validity window and a version.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using SyraLix.Logic.Enumerations;
using SyraLix.Logic.Helpers;
using SyraLix.Logic.Models;
using CommonServiceLocator;
using System;

namespace SyraLix.Logic.ViewModels {
    public class PromotionViewModel : ViewModelBase
    {

        public PromotionViewModel()
        {
        }

        #region Properties
        public string Id { get; set; }
        public DiscountType Type { get; set; }

        /// <summary>
        /// ProductViewModel.Discount reads this as a percentage, divided by 100, for Percentage,
        /// and as a per-unit amount for FixedValue.
        /// </summary>
        public double Value { get; set; }

        public string DisplayValue { get; set; }

        public DiscountScope Scope { get; set; }

        public string Reference { get; set; }

        public string Coupon { get; set; }

        public DateTime StartValidityDate { get; set; }

        public DateTime EndtValidityDate { get; set; }

        public string Version { get; set; }

        #endregion
    }
}
