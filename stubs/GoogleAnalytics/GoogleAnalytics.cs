// Stand-in for the GoogleAnalytics prefab script: records the events it is sent.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalytics : MonoBehaviour
{
    public static GoogleAnalytics instance;
    public static readonly List<string[]> Sent = new List<string[]>();

    static GoogleAnalytics() { Engine.OnReset += Sent.Clear; }

    void Awake() { instance = this; }

    public static void SendEvent(string category, string action) { Sent.Add(new[] { category, action }); }

    public static void SendEvent(params string[] args) { Sent.Add(args); }
}
