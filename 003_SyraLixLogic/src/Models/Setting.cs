/*
 * Stores one setting as a string key with a string value.
 */
namespace SyraLix.Logic.Models
{
    public class Setting : ModelBase
    {
        public string Value { get; set; }

        public string Key { get; set; }
    }
}
