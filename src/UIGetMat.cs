/*
 * Holds the object in place for 0.7 s, then moves it from origin to destination and deactivates it
 * on arrival. Initialize must be called before each reuse, because reaching the destination leaves
 * the step and timer at their end values.
 */
using UnityEngine;

public class UIGetMat : MonoBehaviour
{
    private Vector3 m_origin;
    private Vector3 m_destination;
    private float m_timerStep;
    private int m_step;

    void Awake()
    {

    }

    void Start()
    {

    }

    public void Initialize(Vector3 ori, Vector3 dst)
    {
        m_origin = ori;
        m_destination = dst;
        m_timerStep = 0.0f;
        m_step = 0;
    }

    void Update()
    {
        // In step 0 the timer only counts the 0.7-second wait before the move.
        if(m_step == 0)
        {
            m_timerStep += Time.deltaTime;
            if(m_timerStep >= 0.7f)
            {
                m_timerStep = 0.0f;
                m_step = 1;
            }
        }
        else
        {
            // The rate of 3 makes the move take about a third of a second.
            m_timerStep += Time.deltaTime * 3.0f;
            if (m_timerStep >= 1.0f)
                m_timerStep = 1.0f;
            transform.position = Vector3.Lerp(m_origin, m_destination, m_timerStep);
            if(m_timerStep >= 1.0f)
            {
                // The object switches itself off on arrival, and only Initialize resets it for
                // another run.
                gameObject.SetActive(false);
            }
        }
    }
}
