namespace SyraLix.Logic.Contracts
{
    /// <summary>
    /// Interface definition for the platform specific implementation of settings.
    /// </summary>
    public interface ISettingsService
    {
        /// <summary>
        /// Gets the setting.
        /// </summary>
        /// <param name="key">The parameter key.</param>
        /// <returns>The value for this key.</returns>
        /// <example>
        /// GetSetting("address").
        /// </example>
        string GetSetting(string key);

        /// <summary>
        /// Adds or updates the storage value.
        /// </summary>
        /// <typeparam name="T">Type of the value to the store.</typeparam>
        /// <param name="key">The key to store.</param>
        /// <param name="value">The value to store.</param>
        void AddOrUpdateStorageValue<T>(string key, T value);

        /// <summary>
        /// Gets the storage value.
        /// </summary>
        /// <typeparam name="T">key type of value to get.</typeparam>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <returns>Expected value.</returns>
        /// <remarks>Use this method to get objects from the local store.</remarks>
        T GetStorageValue<T>(string key, T value = default(T));

        /// <summary>
        /// Deletes the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        void Delete(string key);
    }
}
