/*
 * Supplies the id, nullable creation and update timestamps, and deleted flag shared by derived
 * models, mapped to lower-case JSON names, so absent timestamps stay null.
 */
using Newtonsoft.Json;
using System;

namespace SyraLix.Logic.Models
{
   public class ModelBase
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("createdAt")]
        public DateTime? CreatedAt { get; set; }

        [JsonProperty("updatedAt")]
        public DateTime? UpdatedAt { get; set; }

        [JsonProperty("deleted")]
        public bool Deleted { get; set; }
    }
}
