/*
 * Wraps one Rating result together with the raw HTTP response.
 */
namespace SyraLix.Logic.Models.Responses
{
    public class RatingResponse : ResponseBase
    {
        public Rating Rating { get; set; }
    }
}
