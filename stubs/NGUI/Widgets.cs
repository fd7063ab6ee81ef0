// Stand-in for NGUI's widgets (UIWidget, UILabel, UISprite, UITexture, UIPanel, UIInput): they keep the values they are given and draw nothing.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public int width = 100, height = 100;
    public Color color { get; set; } = Color.white;
    public float alpha { get => color.a; set { var c = color; c.a = value; color = c; } }
    public virtual Texture mainTexture { get; set; }
    public Vector2 localSize => new Vector2(width, height);
    public void SetDimensions(int w, int h) { width = w; height = h; }
    /// <summary>
    /// Changes nothing in this stub. NGUI resizes the widget to the size of its sprite or texture.
    /// </summary>
    public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget { public string text { get; set; } = ""; }

public class UISprite : UIWidget
{
    public string spriteName { get; set; }
    public float fillAmount { get; set; } = 1f;
}

public class UITexture : UIWidget { }

public class UIPanel : MonoBehaviour
{
    public int depth { get; set; }
    public Vector2 clipOffset { get; set; }
    public Vector4 baseClipRegion { get; set; }
    public Vector4 finalClipRegion { get { var r = baseClipRegion; r.x += clipOffset.x; r.y += clipOffset.y; return r; } }
}

public class UIInput : MonoBehaviour
{
    public UILabel label;
    public bool isSelected { get; set; }
    public void Set(string v) { if (label != null) label.text = v; }
}
