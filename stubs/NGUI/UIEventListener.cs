// Stand-in for NGUI's UIEventListener, with the project's own statics: clicks wait out _OnClickEnabledTime (seconds from when it is set),
// and while _HookObject is set only that object takes clicks, each then also passed to _HookDelegate.
// The driver raises a click with SendMessage("OnClick") on the object, a press with SendMessage("OnPress", bool), as NGUI's camera would.
using System;
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public VoidDelegate onClick;
    public BoolDelegate onPress;
    public static GameObject _HookObject;
    public static VoidDelegate _HookDelegate;
    static float sEnableAt;
    public static float _OnClickEnabledTime { get => Math.Max(0f, sEnableAt - Time.realtimeSinceStartup); set => sEnableAt = Time.realtimeSinceStartup + value; }
    static UIEventListener() { Engine.OnReset += () => { _HookObject = null; _HookDelegate = null; sEnableAt = 0f; }; }

    public static UIEventListener Get(GameObject go)
    {
        var l = go.GetComponent<UIEventListener>();
        return l != null ? l : go.AddComponent<UIEventListener>();
    }

    void OnClick()
    {
        bool hooked = _HookObject != null;
        if (_OnClickEnabledTime > 0f || hooked && _HookObject != gameObject) return;
        onClick?.Invoke(gameObject);
        if (hooked) _HookDelegate?.Invoke(gameObject);
    }

    void OnPress(bool pressed) => onPress?.Invoke(gameObject, pressed);
}
