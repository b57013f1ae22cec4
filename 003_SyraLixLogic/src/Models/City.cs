/*
 * Names a city and links it to its State by id and object.
 */
namespace SyraLix.Logic.Models
{
    public class City : ModelBase
    {
        public string Name { get; set; }

        public string StateId { get; set; }

        public State State { get; set; }
    }
}
