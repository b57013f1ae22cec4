namespace SyraLix.Logic.Enumerations
{
    /// <summary>
    /// Search contexts
    /// </summary>
    public enum SearchContext
    {
        /// <summary>
        /// Category and SubCategory take implicit values 1 and 2.
        /// </summary>
        All = 0,
        Category,
        SubCategory
    }
}
