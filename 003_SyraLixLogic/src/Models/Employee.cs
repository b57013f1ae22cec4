namespace SyraLix.Logic.Models
{
    /// <summary>
    /// The shop employee who delivers an order.
    /// </summary>
    public class Employee : ModelBase
    {
        public string Name { get; set; }

        public string Picture { get; set; }
    }
}
