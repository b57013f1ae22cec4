/*
 * Wraps the list of key and value settings with the raw HTTP response.
 */
using System.Collections.Generic;

namespace SyraLix.Logic.Models.Responses
{
    public class SettingsResponse : ResponseBase
    {
        public List<Setting> Settings { get; set; }
    }
}
