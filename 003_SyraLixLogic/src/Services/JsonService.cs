using System;
using Newtonsoft.Json;
using System.Net.Http;
using System.Threading.Tasks;
using SyraLix.Logic.Contracts;

namespace SyraLix.Logic.Services
{
    public class JsonService : IJsonService
    {
        public JsonService()
        {
        }

		public T Deserialize<T>(string text)
		{
			// Empty or null text yields default(T) instead of throwing, and malformed JSON throws
			// JsonReaderException.
			var result = JsonConvert.DeserializeObject<T> (text);

			return result;
		}

		public async Task<TResponse> GetSerializedResponse<TResponse>(HttpResponseMessage result){

			// The body is read whatever the status code, so an error payload is deserialized into
			// TResponse too.
			var json = await result.Content.ReadAsStringAsync ();
			var serialized = JsonConvert.DeserializeObject<TResponse> (json);

			return serialized;
		}

		public string Serialized<T> (T entity)
		{
			return JsonConvert.SerializeObject (entity);
		}
    }
}
