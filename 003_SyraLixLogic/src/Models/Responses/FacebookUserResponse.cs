/*
 * Wraps a FacebookUser result together with the raw HTTP response.
 */
namespace SyraLix.Logic.Models.Responses
{
    public class FacebookUserResponse : ResponseBase
    {
        public FacebookUser FacebookUser { get; set; }
    }
}
