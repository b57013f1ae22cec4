namespace SyraLix.Logic.Enumerations
{
    /// <summary>
    /// Gender
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// The male
        /// </summary>
        Male,
        /// <summary>
        /// The female
        /// </summary>
        Female
    }
}
