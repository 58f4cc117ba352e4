/*
 * Thin wrappers over UnityEngine.Debug: D logs a message, E logs an error, and DrawLine draws a
 * line in the Scene view.
 */
using UnityEngine;

namespace Dev
{
    public static class Log
    {
        public static void D(object message)
        {
            Debug.Log(message);
        }

        public static void E(object message)
        {
            Debug.LogError(message);
        }

        public static void DrawLine(Vector3 start, Vector3 end)
        {
            Debug.DrawLine(start, end);
        }
    }
}
