/*
 * Turns a failed HTTP response into a user-facing message and stores one string setting through
 * the Plugin.Settings store. MessageHelper reads the response body as JSON into an Error and falls
 * back to a fixed Spanish message. Settings maps a single property to one key in
 * CrossSettings.Current.
 */
namespace SyraLix.Logic.Helpers
{
    using System.Net.Http;
    using System.Threading.Tasks;
    using SyraLix.Logic.Models;
    using Newtonsoft.Json;
    using Plugin.Settings;
    using Plugin.Settings.Abstractions;

    internal static class MessageHelper
    {
        #region Methods

        internal static async Task<string> GetMessage(HttpResponseMessage httpResponse)
        {
            var result = string.Empty;
            var body = await httpResponse.Content.ReadAsStringAsync();
            var error = JsonConvert.DeserializeObject<Error>(body);

            // Only a positive Code counts as a server-supplied error; a zero or negative Code, or
            // a null result, falls through to the generic message.
            if (error != null && error.Code > 0)
            {
                result = error.Description;
            }
            else
            {
                // The switch has only a default arm, so every status code gets the same fallback
                // text.
                switch (httpResponse.StatusCode)
                {
                    default:
                        result = "¡Lo sentimos! Ha ocurrido un error inesperado.";
                        break;
                }
            }

            return result;
        }

        #endregion
    }

    public static class Settings
    {
        #region Attributes

        private static readonly string SettingsDefault = string.Empty;
        private const string SettingsKey = "settings_key";

        #endregion Attributes

        #region Properties

        private static ISettings AppSettings
        {
            get
            {
                // The store is looked up on each access rather than cached in a field.
                return CrossSettings.Current;
            }
        }

        public static string GeneralSettings
        {
            get
            {
                // Returns the empty-string default until a value has been stored under the key.
                return AppSettings.GetValueOrDefault(SettingsKey, SettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(SettingsKey, value);
            }
        }

        #endregion Properties
    }
}
