/*
 * An enemy info widget that uses a paused sprite animation as a gauge: Initialize must be called
 * first to record the clip and freeze it at time 0, and SetValue then moves through the clip by
 * normalized time. SetDepth keeps the body, defense text and shield on one depth.
 */
using UnityEngine;
using EasyMotion2D;
using SpriteRenderer = EasyMotion2D.SpriteRenderer;

public class UIEnemyInfo : MonoBehaviour
{
    [SerializeField]
    private SpriteAnimation m_anim;
    [SerializeField]
    private SpriteRenderer m_render;
    [SerializeField]
    private SpriteRenderer m_shield;
    [SerializeField]
    private BitmapFontTextRenderer m_strDefPoint;
    private string m_clipName;

    void Awake()
    {

    }

    void Start()
    {

    }

    public void Initialize(int depth)
    {
        SetDepth(depth);
        // SetValue indexes the animation by this name, so it needs Initialize to have run.
        m_clipName = m_anim.clip.name;
        m_anim.playAutomatically = false;
        m_anim.animateOnlyIfVisible = false;
        // The clip is played and paused at once so that its state can be moved by hand.
        m_anim.Play();
        m_anim.Pause(m_clipName);
        m_anim[m_clipName].normalizedTime = 0.0f;
    }

    public void SetValue(float val)
    {
        // Expects 0 to 1, the start and end of the clip.
        m_anim[m_clipName].normalizedTime = val;
    }

    public void SetDefPoint(long defPoint)
    {
        m_strDefPoint.text = defPoint.ToString();
    }

    public void SetDepth(int depth)
    {
        m_render.depth = depth;
        ((SpriteRenderer)m_strDefPoint).depth = depth;
        m_shield.depth = depth;
    }

}
