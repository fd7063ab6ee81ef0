/*
 * Replaces UnityEngine.Debug for code in the global namespace. Each method forwards to the
 * same-named UnityEngine.Debug call. Every one carries [Conditional("UNITY_EDITOR")], so the
 * compiler drops the whole call, arguments included, wherever that symbol is not defined at the
 * call site. Log, warning, error, pause and line-drawing output therefore appear only in editor
 * builds.
 */
using System;
using System.Diagnostics;
using UnityEngine;


public static class Debug
{
    const string STR_CHECK = "UNITY_EDITOR";

    /// <summary>
    /// The call is removed at each call site, so an expensive message expression such as a string
    /// concatenation is never evaluated in a player build.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    public static void Log(object message)
    {
        UnityEngine.Debug.Log(message);
    }

    [Conditional("UNITY_EDITOR")]
    public static void Log(object message, UnityEngine.Object context)
    {
        UnityEngine.Debug.Log(message, context);
    }

    [Conditional("UNITY_EDITOR")]
    public static void LogWarning(object message)
    {
        UnityEngine.Debug.LogWarning(message);
    }
    [Conditional("UNITY_EDITOR")]
    public static void LogWarning(object message, UnityEngine.Object context)
    {
        UnityEngine.Debug.LogWarning(message, context);
    }

    [Conditional("UNITY_EDITOR")]
    public static void LogError(object message)
    {
        UnityEngine.Debug.LogError(message); 
    }

    [Conditional("UNITY_EDITOR")]
    public static void LogError(object message, UnityEngine.Object context)
    {
        UnityEngine.Debug.LogError(message, context);
    }
    /// <summary>
    /// Pauses the editor through UnityEngine.Debug.Break; in builds without the symbol the call
    /// disappears.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    public static void Break()
    {
        UnityEngine.Debug.Break(); 
    }
    [Conditional("UNITY_EDITOR")]
    public static void DrawLine(Vector3 start, Vector3 end)
    {
        UnityEngine.Debug.DrawLine(start, end);
    }
    [Conditional("UNITY_EDITOR")]
    public static void DrawLine(Vector3 start, Vector3 end, Color color)
    {
        UnityEngine.Debug.DrawLine(start, end, color);
    }
    [Conditional("UNITY_EDITOR")]
    public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
    {
        UnityEngine.Debug.DrawLine(start, end, color, duration);
    }
    [Conditional("UNITY_EDITOR")]
    public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest)
    {
        UnityEngine.Debug.DrawLine(start, end, color, duration, depthTest);
    }
}
