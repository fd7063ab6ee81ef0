/*
 * Forwards an animation event to m_sender with this object's name; without a sender nothing
 * happens.
 */
using UnityEngine;

public class AnimationEvent : MonoBehaviour
{
    [SerializeField] private GameObject m_sender;

    void onAnimationEvent()
    {
        if (m_sender != null)
        {
            m_sender.SendMessage("onAnimationEvent", gameObject.name);
        }
    }
}
