/*
 * Singleton that reacts to a detected hack by finding the object tagged "GameState" and showing a
 * localized one-button message through its GameBasic component; the button callback quits the
 * application. If that object or component is absent, nothing is shown and the game keeps running.
 */
using UnityEngine;

public class AntiCheatManager : MonoBehaviour {
    static AntiCheatManager m_instance;


    public static AntiCheatManager Instance
    {
        get
        {
            return m_instance;
        }
    }

	void Awake () {
        m_instance = this;
	}
	void Start () {
	}

    public void OnHackDetected()
    {        
        GameObject ob = GameObject.FindWithTag("GameState");
        if (ob != null)
        {
            GameBasic gs = ob.GetComponent<GameBasic>();
            if (gs != null)
            {
                gs.ShowOneButtonMessagebox(Localization.Get("eErrorCode_DetectedHack"), onCallbackHackDetected);
            }
        }
        
    }
    void onCallbackHackDetected()
    {        
        Application.Quit();
    }
}
