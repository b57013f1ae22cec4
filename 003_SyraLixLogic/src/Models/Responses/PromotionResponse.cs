/*
 * Wraps a Promotion, exposed as Coupon, with the raw HTTP response.
 */
namespace SyraLix.Logic.Models.Responses
{
    public class PromotionResponse : ResponseBase
    {
        public Promotion Coupon { get; set; }
    }
}
