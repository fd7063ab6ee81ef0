/*
 * Uses a sword sprite animation as a manual scrubber: Initialize sets render depth, then starts
 * and pauses the clip at time 0, and SetValue jumps to a normalized time, so 0.5 shows the
 * midpoint. Initialize must run first because it caches the clip name.
 */
using UnityEngine;

using EasyMotion2D;


public class UISwordInfo : MonoBehaviour
{

    [SerializeField] SpriteAnimation m_anim;
    [SerializeField] EasyMotion2D.SpriteRenderer m_render;
    string m_clipName;

    void Awake() { }
    void Start() { }

    // Use this for initialization
    public void Initialize(int depth)
    {
        m_render.depth = depth;
        m_clipName = m_anim.clip.name;

        m_anim.playAutomatically = false;
        m_anim.animateOnlyIfVisible = false;
        m_anim.Play();
        m_anim.Pause(m_clipName);
        m_anim[m_clipName].normalizedTime = 0.0f;

    }
    public void SetValue(float val)
    {
        m_anim[m_clipName].normalizedTime = val;
    }
}
