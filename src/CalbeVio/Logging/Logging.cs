/*
 * Holds a global debugging flag that callers check before calling Log or Info.
 */
using UnityEngine;

namespace CalbeVio.Logging
{
    public static class Logging
    {
        public static bool IsDebugging;

        public static void Log(object theClass, string message)
        {
        }

        public static void Info(object theClass, string message)
        {
        }
    }
}
