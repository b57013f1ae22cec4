using System;

namespace SyraLix.Logic.Contracts
{
    /// <summary>
    /// This contract is responsible to interact with platform specific code to check for connectivity status.
    /// </summary>
    public interface INetworkService
    {
        /// <summary>
        /// Occurs when network availability changes.
        /// </summary>
        event EventHandler NetworkAvailabilityChanged;

        /// <summary>
        /// Gets a value indicating whether this network is connected.
        /// </summary>
        /// <value>
        /// <c>true</c> if this is network is available; otherwise, <c>false</c>.
        /// </value>
        bool IsNetworkAvailable { get; }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        void Initialize();
    }
}
