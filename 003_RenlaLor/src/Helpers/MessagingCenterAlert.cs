/*
 * Holds the title, message, cancel text and completion callback of an alert. Init does nothing.
 */
using System;

namespace RenlaLor.Helpers
{
    public class MessagingCenterAlert
    {
        public static void Init()
        {
        }

        public string Title { get; set; }

        public string Message { get; set; }

        public string Cancel { get; set; }

        public Action OnCompleted { get; set; }
    }
}
