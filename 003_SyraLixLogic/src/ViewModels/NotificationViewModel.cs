/*
 * Plain data holder for a notification's text and the date it starts.
 */
using System;

namespace SyraLix.Logic.ViewModels {
    public class NotificationViewModel
    {
        public NotificationViewModel()
        {
        }

        public string Content { get; set; }
        public DateTime StartingDate { get; set; }

    }
}
