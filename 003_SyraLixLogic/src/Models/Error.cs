/*
 * Pairs a numeric error code with a text description, outside ModelBase.
 */
namespace SyraLix.Logic.Models
{
   public class Error
    {
        public int Code { get; set; }

        public string Description { get; set; }
    }
}
