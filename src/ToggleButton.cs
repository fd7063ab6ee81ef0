/*
 * Shows the pressed sprite for 0.3 seconds each time the button is pressed, then restores the
 * normal sprite; releasing does nothing.
 */
using UnityEngine;

public class ToggleButton : MonoBehaviour
{
    public UISprite m_press;
    public UISprite m_normal;

    float m_timer;

    // Awake is called when the script instance is being loaded.
    void Awake()
    {

    }

    /// <summary>
    /// Resets to the normal sprite on every enable, since the pressed sprite may still be showing
    /// from before the object was disabled.
    /// </summary>
    void OnEnable()
    {
        Initialize();
    }

    // Use this for initialization
    void Start ()
    {
        Initialize();
	}

    void Initialize()
    {
        m_normal.gameObject.SetActive(true);
        m_press.gameObject.SetActive(false);
    }

    void Update ()
    {
	    if( m_timer > 0.0f)
        {
            m_timer -= Time.deltaTime;
            if ( m_timer <= 0.0f)
            {
                m_timer = 0.0f;
                m_normal.gameObject.SetActive(true);
                m_press.gameObject.SetActive(false);
            }
        }
	}

    void OnPress(bool isPressed)
    {
        if ( isPressed )
        {
            m_timer = 0.3f;
            m_normal.gameObject.SetActive(false);
            m_press.gameObject.SetActive(true);
        }
    }
}
