/*
 * Fades an EasyMotion2D sprite from opaque to transparent over the last part of its current
 * animation clip, starting at the normalized time m_beginFactor.
 */
using UnityEngine;

public class SpriteAnimFadeAlpha : MonoBehaviour 
{
    EasyMotion2D.SpriteAnimation    m_anim;
    EasyMotion2D.SpriteRenderer     m_rendered;

    [SerializeField]
    float   m_beginFactor = 0.7f;

    // Use this for initialization
    void Start () 
    {
	
	}

    void OnEnable()
    {
        m_anim      = GetComponent<EasyMotion2D.SpriteAnimation>();
        m_rendered  = GetComponent<EasyMotion2D.SpriteRenderer>();

    }
	
	// Update is called once per frame
	void Update () 
    {
        if(m_anim != null && m_rendered != null)
        { 
            float normalizedTime = m_anim[m_anim.clip.name].normalizedTime;

            if ( m_anim.isPlaying != false && normalizedTime >= m_beginFactor)
            {
                // With the default 0.7, normalized time 0.7 gives 1, 0.85 gives 0.5 and 1.0 gives
                // 0. Lerp clamps its factor, so times past 1 stay at 0.
                float fFactor = 1.0f - (normalizedTime - m_beginFactor) / (1.0f - m_beginFactor);

                if (fFactor > 1.0f)
                    fFactor = 1.0f;

                m_rendered.color.a  = Mathf.Lerp(0f, 1.0f, fFactor);
            }
        }
	}
}
