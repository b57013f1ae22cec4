/*
 * Reads two separate stores: fixed localized text from the AppResources resource manager, and
 * values that the app writes and reads back through the CrossSettings key-value store.
 */
using SyraLix.Logic.Contracts;
using Newtonsoft.Json;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using System.Collections.Generic;
using System.Text;
using SyraLix.Logic.Resources;

namespace SyraLix.Logic.Services
{
    public class SettingsService : ISettingsService
    {
        public SettingsService()
        {

        }

        public string GetSetting(string key)
        {
            // ResourceManager looks the key up for the current UI culture and returns null for an
            // unknown key.
            return AppResources.ResourceManager.GetString(key);
        }

        public void AddOrUpdateStorageValue<T>(string key, T value)
        {
            CrossSettings.Current.AddOrUpdateValue(key, value);
        }

        public T GetStorageValue<T>(string key, T value = default(T))
        {
            // The value argument is what comes back when the key has never been stored.
            return CrossSettings.Current.GetValueOrDefault(key, value);
        }

        public void Delete(string key)
        {
            CrossSettings.Current.Remove(key);
        }
    }
}
