/*
 * Maps a catalog category to JSON with explicit lower-case names, except ThumbnailUrl, which has
 * no attribute and follows the serializer's default naming.
 */
using System.Collections.Generic;
using Newtonsoft.Json;


namespace SyraLix.Logic.Models
{
    public class Category : ModelBase
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("imageUrl")]
        public string ImageUrl { get; set; }

        /// <summary>
        /// Parent holds another Category, so categories can nest.
        /// </summary>
        [JsonProperty("parent")]
        public Category Parent { get; set; }

        [JsonProperty("products")]
        public List<Product> Products { get; set; }

        [JsonProperty("promotion")]
        public Promotion Promotion { get; set; }

        public string ThumbnailUrl { get; set; }
    }
}
