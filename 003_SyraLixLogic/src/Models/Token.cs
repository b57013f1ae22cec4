/*
 * Token mapped from the JSON fields access_token, token_type and expires_in. CustomLogin forwards
 * AccessToken into the Facebook user lookup.
 */
using Newtonsoft.Json;

namespace SyraLix.Logic.Models
{
    public class Token : ModelBase
    {
        public Token()
        {
        }

        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("token_type")]
        public string TokenType { get; set; }

        [JsonProperty("expires_in")]
        public int ExpiresIn { get; set; }
    }
}
