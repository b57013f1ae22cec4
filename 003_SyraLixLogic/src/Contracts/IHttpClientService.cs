using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace SyraLix.Logic.Contracts
{
    /// <summary>
    /// This class is responsible for making an http call through the system.
    /// </summary>
    public interface IHttpClientService
    {
        /// <summary>
        /// Posts the asynchronous.
        /// </summary>
        /// <typeparam name="TRequest">The type of the request.</typeparam>
        /// <param name="securityKey">The security key.</param>
        /// <param name="serviceUrl">The service URL.</param>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        Task<HttpResponseMessage> PostAsync<TRequest>(string securityKey, string serviceUrl, TRequest request);

        /// <summary>
        /// Posts the asynchronous.
        /// </summary>
        /// <typeparam name="TRequest">The type of the request.</typeparam>
        /// <param name="serviceUrl">The service URL.</param>
        /// <param name="request">The request.</param>
        /// <param name="headers">The headers.</param>
        /// <param name="isStringContent">if set to <c>true</c> [is string content].</param>
        /// <param name="mediaType">Type of the media.</param>
        /// <returns></returns>
        Task<HttpResponseMessage> PostAsync<TRequest>(
           string serviceUrl,
           TRequest request,
           Dictionary<string, string> headers = null,
           bool isStringContent = false,
            string mediaType = "application/json");

        /// <summary>
        /// Posts the asynchronous.
        /// </summary>
        /// <param name="serviceUrl">The service URL.</param>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        Task<HttpResponseMessage> PostAsync(string serviceUrl, FormUrlEncodedContent request);

        /// <summary>
        /// Puts the asynchronous.
        /// </summary>
        /// <typeparam name="TRequest">The type of the request.</typeparam>
        /// <param name="securityKey">The security key.</param>
        /// <param name="serviceUrl">The service URL.</param>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        Task<HttpResponseMessage> PutAsync<TRequest>(string securityKey, string serviceUrl, TRequest request);

        /// <summary>
        /// Puts the asynchronous.
        /// </summary>
        /// <typeparam name="TRequest">The type of the request.</typeparam>
        /// <param name="serviceUrl">The service URL.</param>
        /// <param name="request">The request.</param>
        /// <param name="headers">The headers.</param>
        /// <returns></returns>
        Task<HttpResponseMessage> PutAsync<TRequest>(string serviceUrl, TRequest request, Dictionary<string, string> headers = null);

        /// <summary>
        /// Gets the asynchronous.
        /// </summary>
        /// <param name="serviceUrl">The service URL.</param>
        /// <returns></returns>
        Task<HttpResponseMessage> GetAsync(string serviceUrl);

        /// <summary>
        /// Gets the asynchronous.
        /// </summary>
        /// <param name="securityKey">The security key.</param>
        /// <param name="serviceUrl">The service URL.</param>
        /// <returns></returns>
        Task<HttpResponseMessage> GetAsync(string securityKey, string serviceUrl);

        /// <summary>
        /// Gets the asynchronous.
        /// </summary>
        /// <param name="serviceUrl">The service URL.</param>
        /// <param name="headers">The headers.</param>
        /// <returns></returns>
        Task<HttpResponseMessage> GetAsync(string serviceUrl, Dictionary<string, string> headers = null);

        /// <summary>
        /// Deletes the asynchronous.
        /// </summary>
        /// <param name="securityKey">The security key.</param>
        /// <param name="serviceUrl">The service URL.</param>
        /// <returns></returns>
        Task<HttpResponseMessage> DeleteAsync(string securityKey, string serviceUrl);

        /// <summary>
        /// Deletes the asynchronous.
        /// </summary>
        /// <typeparam name="TRequest">The type of the request.</typeparam>
        /// <param name="serviceUrl">The service URL.</param>
        /// <param name="request">The request.</param>
        /// <param name="headers">The headers.</param>
        /// <returns></returns>
        Task<HttpResponseMessage> DeleteAsync<TRequest>(string serviceUrl, TRequest request, Dictionary<string, string> headers = null);


        /// <summary>
        /// Deletes the asynchronous.
        /// </summary>
        /// <param name="serviceUrl">The service URL.</param>
        /// <param name="headers">The headers.</param>
        /// <returns></returns>
        Task<HttpResponseMessage> DeleteAsync(string serviceUrl, Dictionary<string, string> headers);

        /// <summary>
        /// Gets the byte array asynchronous.
        /// </summary>
        /// <param name="serviceUrl">The service URL.</param>
        /// <returns>The byte array</returns>
        Task<byte[]> GetByteArrayAsync(string serviceUrl);
    }
}
