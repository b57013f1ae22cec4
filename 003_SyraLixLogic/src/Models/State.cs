/*
 * Names a state and links it to its Country by id and object.
 */
namespace SyraLix.Logic.Models
{
    public class State : ModelBase
    {
        public string Name { get; set; }

        public string CountryId { get; set; }

        public Country Country { get; set; }
    }
}
