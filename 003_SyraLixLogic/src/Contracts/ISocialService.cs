namespace SyraLix.Logic.Contracts
{
    /// <summary>
    /// This contract is responsible for allowing social network integration
    /// </summary>
    public interface ISocialService
    {
        /// <summary>
        /// Shares the specified message.
        /// </summary>
        /// <param name="message">The message.</param>
        void Share(string message);           

        /// <summary>
        /// Sends the email.
        /// </summary>
        /// <param name="to">To.</param>
        /// <param name="subject">The subject.</param>
        /// <param name="message">The message.</param>
        void SendEmail(string[] to, string subject, string message);
    }
}
