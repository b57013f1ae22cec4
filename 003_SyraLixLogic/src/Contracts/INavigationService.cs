using System.Threading.Tasks;

namespace SyraLix.Logic.Contracts
{
    /// <summary>
    /// This class is responsible for managing the navigation between.
    /// </summary>
    public interface INavigationService
    {
        /// <summary>
        /// Gets the current page key.
        /// </summary>
        /// <value>
        /// The current page key.
        /// </value>
        string CurrentPageKey { get; }

        /// <summary>
        /// Goes the back.
        /// </summary>
        void GoBack();

        /// <summary>
        /// Navigates to.
        /// </summary>
        /// <param name="pageKey">The page key.</param>
        void NavigateTo(string pageKey);

        /// <summary>
        /// Sleeps for the specified time.
        /// </summary>
        /// <param name="milliseconds">The milliseconds to wait.</param>
        /// <returns></returns>
        Task Sleep(int milliseconds);

        /// <summary>
        /// Gets a value indicating whether [back is disabled].
        /// </summary>
        /// <value>
        /// <c>true</c> if [back is disabled]; otherwise, <c>false</c>.
        /// </value>
        bool DisableBack { get; }
    }
}
