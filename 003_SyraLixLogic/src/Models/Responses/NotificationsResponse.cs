/*
 * Wraps a list of notifications together with the raw HTTP response.
 */
using System.Collections.Generic;

namespace SyraLix.Logic.Models.Responses
{
    public class NotificationsResponse : ResponseBase
    {
        public List<Notification> Notifications { get; set; }
    }
}
