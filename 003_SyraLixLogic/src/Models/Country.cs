/*
 * Adds a country name to the shared ModelBase id and timestamps.
 */
namespace SyraLix.Logic.Models
{
    public class Country : ModelBase
    {
        public string Name { get; set; }
    }
}
