namespace SyraLix.Logic.Models.Responses
{
    public class RatingResponse : ResponseBase
    {
        /// <summary>
        /// Lower-case property name; JSON.NET matches it against rating keys.
        /// </summary>
        public Rating rating { get; set; }
    }
}
