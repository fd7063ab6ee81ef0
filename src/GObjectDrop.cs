/*
 * Timed drop visual. Initialize hides the sprite by setting alpha 0 and resets the clock. At 0.5 s
 * the sprite shows and its animation restarts, and at 2.5 s the object deactivates. The clock does
 * not advance while the game is paused.
 */
using UnityEngine;
using EasyMotion2D;

public class GObjectDrop : MonoBehaviour {
    SpriteAnimation m_anim;
    SpriteRenderer m_renderer;

    float m_timer;

    void Awake () {
        m_anim = GetComponent<SpriteAnimation>();
        m_renderer = GetComponent<SpriteRenderer>();
    }

    void Start () {
	
	}
	
	void Update () {
        if( GameDefine.Define._isPause ) {
            return;
        }

        float prev = m_timer;
        m_timer += Time.deltaTime;

        // Comparing the previous time with the new time makes each threshold fire only once, on
        // the frame that crosses it.
        if( prev < 0.5f && m_timer >= 0.5f ) {
            m_renderer.color = Color.white;
            m_anim.StopAll();
            m_anim.Play();
        } else if( prev < 2.5f && m_timer >= 2.5f ) {
            gameObject.SetActive( false );
        }
	}

    public void Initialize () {
        m_renderer.color = new Color( 1.0f, 1.0f, 1.0f, 0.0f );

        m_timer = 0.0f;
    }
}
