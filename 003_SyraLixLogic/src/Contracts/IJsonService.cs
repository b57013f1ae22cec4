using System.Net.Http;
using System.Threading.Tasks;

namespace SyraLix.Logic.Contracts
{
    /// <summary>
    /// This class is responsible for serialized and deserialized responses and request.
    /// </summary>
    public interface IJsonService
    {
        /// <summary>
        /// Deserializes the response body.
        /// </summary>
        /// <typeparam name="T">Response type.</typeparam>
        /// <param name="result">The response.</param>
        /// <returns><typeparamref name="T"/></returns>
        Task<T> DeserializeResponse<T>(HttpResponseMessage result);
        
        /// <summary>
        /// Deserializes the specified text.
        /// </summary>
        /// <typeparam name="T">Type to deserialize to.</typeparam>
        /// <param name="text">The text.</param>
        /// <returns></returns>
        T Deserialize<T>(string text);

        /// <summary>
        /// Serializes the entity.
        /// </summary>
        /// <returns></returns>
        string Serialize<T>(T entity);
    }
}
