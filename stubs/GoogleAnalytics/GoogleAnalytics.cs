// Stand-in for the GoogleAnalytics prefab script: drops the events it is sent.
using UnityEngine;

public class GoogleAnalytics : MonoBehaviour
{
    public static GoogleAnalytics instance;

    void Awake() { instance = this; }

    public static void SendEvent(string category, string action) { }

    public static void SendEvent(params string[] args) { }
}
