// Stand-in for NGUI's scrolling and layout (UIScrollView, UIProgressBar, UIScrollBar, EventDelegate, UIGrid, UITable, UIDragScrollView, NGUITools).
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();
    public Callback callback;
    public EventDelegate(Callback call) { callback = call; }
    public static EventDelegate Add(List<EventDelegate> list, Callback callback) { var d = new EventDelegate(callback); list.Add(d); return d; }
    public static void Execute(List<EventDelegate> list) { foreach (var d in list.ToArray()) d.callback?.Invoke(); }
}

public class UIProgressBar : MonoBehaviour
{
    public delegate void OnDragFinished();
    public OnDragFinished onDragFinished;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    float mValue;
    public float alpha { get; set; } = 1f;
    public float value { get => mValue; set { float v = Math.Clamp(value, 0f, 1f); if (v == mValue) return; mValue = v; EventDelegate.Execute(onChange); } }
}

public class UIScrollBar : UIProgressBar { }

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical }
    public Movement movement;
    public UIProgressBar verticalScrollBar;
    public UIPanel panel => GetComponent<UIPanel>();
    /// <summary>
    /// Drag, Press and Scroll do nothing in this stub. NGUI's UIScrollView moves the panel's
    /// content in response to them.
    /// </summary>
    public void Drag() { }
    public void Press(bool pressed) { }
    public void Scroll(float delta) { }
}

public class UIDragScrollView : MonoBehaviour { }

// Both containers lay out their active children one frame after repositionNow, in name order, in 200 x 200 cells
// (the grid in one row, the table in rows of its columns).
public class UIGrid : MonoBehaviour
{
    bool mReposition;
    public bool repositionNow { set => mReposition = value; }
    void Update() { if (mReposition) Reposition(); }
    public void Reposition() { mReposition = false; Lay(transform, 0); }

    internal static void Lay(Transform root, int perLine)
    {
        const float w = 200f, h = 200f;
        var list = new List<Transform>();
        foreach (Transform t in root) if (t.gameObject.activeSelf) list.Add(t);
        list.Sort((a, b) => string.CompareOrdinal(a.gameObject.name, b.gameObject.name));
        for (int i = 0; i < list.Count; i++)
        {
            int a = perLine > 0 ? i % perLine : i, b = perLine > 0 ? i / perLine : 0;
            var p = list[i].localPosition;
            p.x = a * w; p.y = -b * h;
            list[i].localPosition = p;
        }
    }
}

public class UITable : MonoBehaviour
{
    public int columns;
    bool mReposition;
    public bool repositionNow { set => mReposition = value; }
    void Update() { if (mReposition) Reposition(); }
    /// <summary>
    /// This stub uses fixed 200 x 200 cells. NGUI's UITable sizes each row and column from the
    /// bounds of its children.
    /// </summary>
    public void Reposition() { mReposition = false; UIGrid.Lay(transform, columns); }
}

public static class NGUITools
{
    public static bool GetActive(GameObject go) => go != null && go.activeInHierarchy;
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        for (var t = go != null ? go.transform : null; t != null; t = t.parent) { var c = t.GetComponent<T>(); if (c != null) return c; }
        return null;
    }
}
