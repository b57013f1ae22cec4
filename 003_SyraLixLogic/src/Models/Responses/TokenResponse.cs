/*
 * ResponseBase result carrying the Token that a successful Login produces.
 */
using Newtonsoft.Json;

namespace SyraLix.Logic.Models.Responses
{
    public class TokenResponse : ResponseBase
    {
        public TokenResponse()
        {
        }

        public Token Token { get; set; }
    }
}
