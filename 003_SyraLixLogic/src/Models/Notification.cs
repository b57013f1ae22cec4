/*
 * Holds a notification's text content and its starting date.
 */
using System;

namespace SyraLix.Logic.Models
{
    public class Notification : ModelBase
    {
        public string Content { get; set; }

        public DateTime StartingDate { get; set; }
    }
}
