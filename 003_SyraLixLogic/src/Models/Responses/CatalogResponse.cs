/*
 * Wraps the list of catalog categories with the raw HTTP response.
 */
using System.Collections.Generic;

namespace SyraLix.Logic.Models.Responses
{
    public class CatalogResponse : ResponseBase
    {
        public List<Category> Categories { get; set; }
    }
}
