/*
 * The finger as the scripts read it: held, pressed this frame, and its screen position (Unity
 * mirrors the first touch as mouse button 0).
 */
using UnityEngine;

public static class InputHelper
{
    public static bool IsPress { get { return Input.GetMouseButton(0); } }
    public static bool IsPressed { get { return Input.GetMouseButtonDown(0); } }
    public static Vector3 TouchPos { get { return Input.mousePosition; } }
}
