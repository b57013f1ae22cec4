/*
 * Converts objects to JSON text and back with Newtonsoft.Json, and reads an HTTP response body as
 * a string before deserializing it into the requested type.
 */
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
			return JsonConvert.DeserializeObject<T> (text);
		}

		public async Task<TResponse> DeserializeResponse<TResponse>(HttpResponseMessage result){

			// The status code is not inspected, so any response body, error bodies included, goes
			// to the deserializer.
			var json = await result.Content.ReadAsStringAsync ();
			return JsonConvert.DeserializeObject<TResponse> (json);
		}

		public string Serialize<T> (T entity)
		{
			return JsonConvert.SerializeObject (entity);
		}
    }
}
