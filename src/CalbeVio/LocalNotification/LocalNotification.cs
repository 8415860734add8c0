using System;
using UnityEngine;

namespace CalbeVio.LocalNotification
{
    /// <summary>
    /// Defines a title, a message and a time when it should show up.
    /// </summary>
    public class LocalNotification
    {
        /// <summary>
        /// FireTime is converted with ToUniversalTime when scheduled, so a value of Unspecified
        /// kind is treated as local time.
        /// </summary>
        public LocalNotification(string title, string message, DateTime fireTime)
        {
            this.Title = title;
            this.Message = message;
            this.FireTime = fireTime;
        }

        public string Title { get; protected set; }

        public string Message { get; protected set; }

        public DateTime FireTime { get; protected set; }
    }
}
