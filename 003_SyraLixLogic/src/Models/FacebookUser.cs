/*
 * Maps the JSON fields email and id onto Email and Id.
 */
using Newtonsoft.Json;

namespace SyraLix.Logic.Models
{
    public class FacebookUser
    {
        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }
    }
}
