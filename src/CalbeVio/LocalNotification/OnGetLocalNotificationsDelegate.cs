/*
 * Callback that returns an array of LocalNotification.
 */
using UnityEngine;

namespace CalbeVio.LocalNotification
{
    public delegate LocalNotification[] OnGetLocalNotificationsDelegate();
}
