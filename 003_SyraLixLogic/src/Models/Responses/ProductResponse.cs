/*
 * ResponseBase result carrying one Product, returned by GetCheckFavoriteProduct.
 */
namespace SyraLix.Logic.Models.Responses
{
    public class ProductResponse : ResponseBase
    {
        public ProductResponse() {}

        public Product Product { get; set; }
    }
}
