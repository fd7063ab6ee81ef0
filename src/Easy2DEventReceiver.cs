/*
 * Relays the StartAttack, EndAttack and EndDied animation events from an EasyMotion2D sprite to
 * its parent object, passing the same event; with no parent the event is dropped.
 */
using UnityEngine;

public class Easy2DEventReceiver : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void StartAttack(EasyMotion2D.SpriteAnimationEvent e)
    {
        if(transform.parent != null)
        {
            transform.parent.SendMessage("StartAttack", e);
        }
    }

    void EndAttack(EasyMotion2D.SpriteAnimationEvent e)
    {
        if(transform.parent != null)
        {
            transform.parent.SendMessage("EndAttack", e);
        }
    }

    void EndDied(EasyMotion2D.SpriteAnimationEvent e)
    {
        if(transform.parent != null)
        {
            transform.parent.SendMessage("EndDied", e);
        }
    }
}
