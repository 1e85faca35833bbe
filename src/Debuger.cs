/*
 * Formats messages with string.Format and writes them to Unity's console, unless the shared
 * EnableLog switch is off.
 */
using UnityEngine;

public class Debuger
{
    public static bool EnableLog = true;
    public static void Log(string strFormat, params object[] args)
    {
        if (!EnableLog)
        {
            return;
        }
        Debug.Log(string.Format(strFormat, args));
    }

    /// <summary>
    /// Errors are also suppressed when EnableLog is false.
    /// </summary>
    public static void LogError(string strFormat, params object[] args)
    {
        if (!EnableLog)
        {
            return;
        }
        Debug.LogError(string.Format(strFormat, args));
    }
}
