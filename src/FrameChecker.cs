/*
 * Tracks a smoothed frame time and periodically resets a worst-frame-rate value. Awake sizes the
 * text style to 4 percent of screen height and starts the reset loop.
 */
using UnityEngine;
using System.Collections;

public class FrameChecker : MonoBehaviour
{
    float deltaTime = 0.0f;
    GUIStyle style;
    Rect rect;

    float msec;
    float fps;
    string text;
    private float worstFps = 100.0f;


    void Awake()
    {
        int w = Screen.width, h = Screen.height;
        
        // Integer math: on a 1080-pixel-high screen this gives 43.
        rect = new Rect(0, 0, w, h * 4 / 100);
        
        // Create style for text
        style = new GUIStyle();
        
        // Set text alignment
        style.alignment = TextAnchor.UpperLeft;
        
        // Set font size
        style.fontSize = h * 4 / 100;
        
        // Set default text color
        style.normal.textColor = Color.cyan;

        StartCoroutine("worstReset");
    }

    IEnumerator worstReset()
    {
        while (true)
        {
            // worstFps returns to 100 every 15 seconds while the coroutine runs.
            yield return new WaitForSeconds(15f);
            worstFps = 100f;
        }
    }

    /// <summary>
    /// Moves deltaTime a tenth of the way toward each frame's time: from 0, a 0.016 s frame gives
    /// 0.0016.
    /// </summary>
    void Update()
    {
        // 프레임 계산
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }
}
