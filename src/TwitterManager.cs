/*
 * Posts a status message to Twitter's status-update endpoint from a coroutine, reached through a
 * lazily created singleton. Instance looks for an existing component first and otherwise creates a
 * persistent GameObject to hold one.
 */
using UnityEngine;
using System.Collections;

public class TwitterManager : MonoBehaviour
{
    private static TwitterManager m_instance;

    public static TwitterManager Instance
    {
        get
        {
            if(m_instance == null)
            {
                // A component found this way is not marked DontDestroyOnLoad; only one created
                // below is.
                m_instance = FindObjectOfType(typeof(TwitterManager)) as TwitterManager;

                if( m_instance == null )
                {
                    GameObject obj = new GameObject("TwitterManager");
                    DontDestroyOnLoad(obj);

                    m_instance = obj.AddComponent<TwitterManager>();
                }
            }

            return m_instance;
        }
    }

	// Use this for initialization
	void Start ()
    {
	    
	}
	
	// Update is called once per frame
	void Update ()
    {
	    
	}

    public void TwitterSend(string username, string password, string message)
    {
        StartCoroutine(onTwitterSendUpdate(username, password, message));
    }

    IEnumerator onTwitterSendUpdate(string username, string password, string message)
    {
        // Credentials go into the URL's user-info part. EscapeDataString encodes characters such
        // as ':' and '@' so they cannot split it.
        string twitterURL = "https://" + System.Uri.EscapeDataString(username) + ":" + System.Uri.EscapeDataString(password) + "@twitter.com/statuses/update.json";
        WWWForm twitterForm = new WWWForm();

        twitterForm.AddField("status", message);
        WWW WWWpost = new WWW(twitterURL, twitterForm);

        yield return WWWpost;

        // Only failure is reported, through the GameBasic component on the object tagged GameState
        // if one exists; success is silent.
        if (WWWpost.error != null)
        {
            GameObject ob = GameObject.FindWithTag("GameState");
            GameBasic gs = ob != null ? ob.GetComponent<GameBasic>() : null;
            if (gs != null)
            {
                gs.ShowNoticMessagebox(Localization.Get("FailedShareSNS"));
            }
        }
    }
}
