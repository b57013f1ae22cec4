/*
 * Stores a favorite product as a local SQLite row, with its own integer key instead of ModelBase.
 */
using SQLite.Net.Attributes;

namespace SyraLix.Logic.Models
{
    public class FavoriteProduct
    {
        /// <summary>
        /// SQLite fills in Id on insert, so new rows leave it 0.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string Name { get; set; }

        public string ProductId { get; set; }

        public string Image { get; set; }

        public string Units { get; set; }

        public string Description { get; set; }

        public string ZoneId { get; set; }
    }
}
