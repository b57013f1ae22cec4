using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SyraLix.Logic.Contracts;
using System.Net.Http;
using System.Text;
using System.Net.Http.Headers;
using Newtonsoft.Json;

namespace SyraLix.Logic.Services
{
    /// <summary>
    /// Each method builds its own HttpClient, so headers added to DefaultRequestHeaders apply only
    /// to that one call and never leak into another request.
    /// </summary>
    public class HttpClientService : IHttpClientService
    {
        public HttpClientService(){}
		
		/// <summary>
		/// Apis the post async.
		/// </summary>
		/// <returns>The post async.</returns>
		/// <param name="securityKey">Security key.</param>
		/// <param name="serviceUrl">Service URL.</param>
		/// <param name="request">Request.</param>
		/// <typeparam name="TRequest">The 1st type parameter.</typeparam>
        public async Task<HttpResponseMessage> PostAsync<TRequest>(string securityKey, string serviceUrl,
         TRequest request)
        {
            using var httpClient = new HttpClient();
            // The key travels as a "secret-key" header on every request sent by this client;
            // DefaultRequestHeaders.Add throws if the value fails header validation.
            httpClient.DefaultRequestHeaders.Add("secret-key", securityKey);

            // The body is always JSON-serialized with UTF-8 and an "application/json" content
            // type, whatever TRequest is.
            return await httpClient.PostAsync(serviceUrl, new StringContent(
                               JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json"));
        }
		
		/// <summary>
		/// Posts the async.
		/// </summary>
		/// <returns>The async.</returns>
		/// <param name="serviceUrl">Service URL.</param>
		/// <param name="request">Request.</param>
		/// <param name="headers">Headers.</param>
		/// <param name="isStringContent">If set to <c>true</c> is string content.</param>
		/// <param name="mediaType">Media type.</param>
		/// <typeparam name="TRequest">The 1st type parameter.</typeparam>
        public async Task<HttpResponseMessage> PostAsync<TRequest>(string serviceUrl, TRequest request, Dictionary<string, string> headers = null, bool isStringContent = false,
                                                          string mediaType = "application/json")
        {
            HttpResponseMessage result = null;
            // In string mode the request is sent as is, and any headers passed in are not added to
            // the client.
            if (isStringContent)
            {
                // The double cast requires TRequest to be a string at runtime; any other type
                // throws InvalidCastException here.
                var content = new StringContent((string)(object)request, Encoding.UTF8, mediaType);
                using var client = new HttpClient();
                result = await client.PostAsync(serviceUrl, content);
            }
            else
            {
                // A null request serializes to the text "null", so the service still receives a
                // body.
                var json = JsonConvert.SerializeObject(request);
                var content = new StringContent(json, Encoding.UTF8, mediaType);
                using var client = new HttpClient();

                // Headers are optional; Add throws on a duplicate name or on a name reserved for
                // content headers such as Content-Type.
                if (headers != null)
                    foreach (var h in headers)
                        client.DefaultRequestHeaders.Add(h.Key, h.Value);

                result = await client.PostAsync(serviceUrl, content);
            }

            return result;
        }

		/// <summary>
		/// Posts the async.
		/// </summary>
		/// <returns>The async.</returns>
		/// <param name="serviceUrl">Service URL.</param>
		/// <param name="request">Request.</param>
        public async Task<HttpResponseMessage> PostAsync(string serviceUrl, FormUrlEncodedContent request)
        {
            // The form content is sent unchanged, so its own content type applies, not JSON.
            using var client = new HttpClient();
            return await client.PostAsync(serviceUrl, request);
        }
		
		/// <summary>
		/// Apis the put async.
		/// </summary>
		/// <returns>The put async.</returns>
		/// <param name="securityKey">Security key.</param>
		/// <param name="serviceUrl">Service URL.</param>
		/// <param name="request">Request.</param>
		/// <typeparam name="TRequest">The 1st type parameter.</typeparam>
        public async Task<HttpResponseMessage> PutAsync<TRequest>(string securityKey, string serviceUrl, TRequest request)
        {
            using var httpClient = new HttpClient();
            httpClient.DefaultRequestHeaders.Add("secret-key", securityKey);

            // Same body rules as the keyed PostAsync: JSON with UTF-8 and an "application/json"
            // content type.
            return await httpClient.PutAsync(serviceUrl, new StringContent(
                               JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json"));

        }
		
		/// <summary>
		/// Puts the async.
		/// </summary>
		/// <returns>The async.</returns>
		/// <param name="serviceUrl">Service URL.</param>
		/// <param name="request">Request.</param>
		/// <param name="headers">Headers.</param>
		/// <typeparam name="TRequest">The 1st type parameter.</typeparam>
        public async Task<HttpResponseMessage> PutAsync<TRequest>(string serviceUrl, TRequest request, Dictionary<string,string> headers = null)
        {
            var json = JsonConvert.SerializeObject(request);
            var content = new StringContent(json, Encoding.UTF8, "application/json");

			using var client = new HttpClient();

			// A null dictionary sends the PUT with only the default headers.
			if (headers != null)
				foreach (var h in headers)
					client.DefaultRequestHeaders.Add(h.Key, h.Value);

			return await client.PutAsync(serviceUrl, content);
        }

		/// <summary>
		/// Apis the get async.
		/// </summary>
		/// <returns>The get async.</returns>
		/// <param name="serviceUrl">Service URL.</param>
        public async Task<HttpResponseMessage> GetAsync(string serviceUrl)
        {
            using var httpClient = new HttpClient();
            // The response is returned whatever its status code, so callers must check
            // IsSuccessStatusCode themselves.
            return await httpClient.GetAsync(serviceUrl);
        }
		
		/// <summary>
		/// Apis the get async.
		/// </summary>
		/// <returns>The get async.</returns>
		/// <param name="securityKey">Security key.</param>
		/// <param name="serviceUrl">Service URL.</param>
        public async Task<HttpResponseMessage> GetAsync(string securityKey, string serviceUrl)
        {
            using var httpClient = new HttpClient();
            httpClient.DefaultRequestHeaders.Add("secret-key", securityKey);

            return await httpClient.GetAsync(serviceUrl);
        }
		
		/// <summary>
		/// Apis the get async.
		/// </summary>
		/// <returns>The get async.</returns>
		/// <param name="serviceUrl">Service URL.</param>
		/// <param name="headers">Headers.</param>
        public async Task<HttpResponseMessage> GetAsync(string serviceUrl, Dictionary<string, string> headers = null)
        {
            // A call with only a URL binds to the one-argument GetAsync, not to this overload with
            // a null headers value.
            using var httpClient = new HttpClient();

            if (headers != null)
                foreach (var h in headers)
                    httpClient.DefaultRequestHeaders.Add(h.Key, h.Value);

            return await httpClient.GetAsync(serviceUrl);
        }
		
		/// <summary>
		/// Delete the specified serviceUrl.
		/// </summary>
		/// <param name="serviceUrl">Service URL.</param>
        public async Task<HttpResponseMessage> DeleteAsync(string securityKey, string serviceUrl)
        {
            using var httpClient = new HttpClient();
            httpClient.DefaultRequestHeaders.Add("secret-key", securityKey);

            return await httpClient.DeleteAsync(serviceUrl);
        }
		
		/// <summary>
		/// Deletes the async.
		/// </summary>
		/// <returns>The async.</returns>
		/// <param name="serviceUrl">Service URL.</param>
		/// <param name="request">Request.</param>
		/// <param name="headers">Headers.</param>
		/// <typeparam name="TRequest">The 1st type parameter.</typeparam>
        public async Task<HttpResponseMessage> DeleteAsync<TRequest>(string serviceUrl, TRequest request, Dictionary<string,string> headers = null)
        {
			// HttpClient.DeleteAsync takes no body, so an HttpRequestMessage is built by hand to
			// carry the JSON content.
			using var httpRequest = new HttpRequestMessage(HttpMethod.Delete, serviceUrl)
			{ 
				Content = new StringContent(
					JsonConvert.SerializeObject(request),
					Encoding.UTF8,
					"application/json")
			};

			using var client = new HttpClient();

			// Headers go on the client rather than on the request message, and SendAsync merges
			// them into the outgoing request.
			if (headers != null)
				foreach (var h in headers)
					client.DefaultRequestHeaders.Add (h.Key, h.Value);
			
			return await client.SendAsync (httpRequest);
        }
		
		/// <summary>
		/// Deletes the async.
		/// </summary>
		/// <returns>The async.</returns>
		/// <param name="serviceUrl">Service URL.</param>
		/// <param name="headers">Headers.</param>
        public async Task<HttpResponseMessage> DeleteAsync(string serviceUrl, Dictionary<string, string> headers)
        {
			// This request has no body, only the given headers.
			using var deleteRequest = new HttpRequestMessage(HttpMethod.Delete, serviceUrl);
			using var client = new HttpClient();

			// Unlike the other header overloads, headers has no default value here, yet null is
			// still accepted.
			if (headers != null)
				foreach (var h in headers)
					client.DefaultRequestHeaders.Add (h.Key, h.Value);
			return await client.SendAsync (deleteRequest);
        }
		
		/// <summary>
		/// Gets the byte array async.
		/// </summary>
		/// <returns>The byte array async.</returns>
		/// <param name="serviceUrl">Service URL.</param>
        public async Task<byte[]> GetByteArrayAsync(string serviceUrl)
        {
            using var httpClient = new HttpClient();
            // Unlike the other methods, this throws HttpRequestException on a non-success status
            // instead of returning a response.
            return await httpClient.GetByteArrayAsync(serviceUrl);
        }
    }
}
