namespace SyraLix.Logic.Helpers
{
    using SyraLix.Logic.Enumerations;

    /// <summary>
    /// Fixed values shared by the view models.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// The gender id sent when the user chose none.
        /// </summary>
        public static readonly string Male = ((int)Gender.Male).ToString();
    }
}
