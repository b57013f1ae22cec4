/*
 * Carries the raw HTTP response, which JsonIgnore keeps out of serialization.
 */
using Newtonsoft.Json;
using System.Net.Http;

namespace SyraLix.Logic.Models
{
    public class ResponseBase
    {
        [JsonIgnore]
        public HttpResponseMessage HttpResponse { get; set; }
    }
}
