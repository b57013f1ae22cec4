/*
 * Wraps one Supplier result together with the raw HTTP response.
 */
namespace SyraLix.Logic.Models.Responses
{
    public class SupplierResponse : ResponseBase
    {
        public Supplier Supplier { get; set; }
    }
}
