/*
 * Wraps one Client result together with the raw HTTP response.
 */
namespace SyraLix.Logic.Models.Responses
{
    public class ClientResponse : ResponseBase
    {
        public Client Client { get; set; }
    }
}
