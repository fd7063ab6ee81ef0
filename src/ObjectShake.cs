/*
 * Shakes one target object vertically with a decaying sine wave while easing it sideways toward an
 * offset. SetShakeObject must be called first to name the target and capture its origin.
 * PlayObjectShake then starts the DoShake coroutine, which drives the y coordinate, while
 * FixedUpdate damps the position toward m_vMove. A one-second safety timer armed by
 * PlayObjectShake calls Empty, which stops all coroutines and puts the object back at its origin.
 */
using UnityEngine;
using System.Collections;

public class ObjectShake : MonoBehaviour
{
    private static ObjectShake m_instance = null;

    bool m_isShake;

    GameObject m_ShakeObject;

    float m_timerSafe;

    [SerializeField]
    float m_fDistance = 2.5f;       // 최대 이동 치기

    [SerializeField]
    float m_fDecreasePercentage = 0.5f; // 이동 감소

    [SerializeField]
    float m_fSpeed = 50f;     // 이동 스피드

    [SerializeField]
    float m_fMoveValue = 5f;        // 이동 값

    [SerializeField]
    float MaxMove = 60f;        // 최대로 이동 가능 한 좌표;

    [SerializeField]
    float m_fSmoothTime = 0.05f;    // 스무스 타임

    [SerializeField]
    int m_fShakeNumber = 5;         // 이동 횟수;

    Vector3 m_origin = Vector3.zero;

    Vector3 m_Velocity = Vector3.zero;

    Vector3 m_vMove = Vector3.zero;

    public static ObjectShake Instance
    {
        get
        {
            return m_instance;
        }
    }

    void Awake()
    {
        m_instance = this;
    }

    // Use this for initialization
    public void SetShakeObject ( GameObject obj )
    {
        m_ShakeObject = obj;

        m_isShake = false;

        // The origin is captured only while m_origin is within 0.1 of zero. Once a non-zero origin
        // is stored, later targets keep it unless SetOriginPosition replaces it.
        if(m_origin.magnitude < 0.1f)
        {
            m_origin = m_ShakeObject.transform.localPosition;
        }
    }

    public void SetOriginPosition(Vector3 p)
    {
        m_origin = p;
        m_ShakeObject.transform.localPosition = m_origin;
    }

    public void Empty ()
    {
        m_fShakeNumber = 0;
        m_isShake = false;

        if ( m_ShakeObject != null)
        {
            m_ShakeObject.transform.localPosition = m_origin;
            m_vMove = m_ShakeObject.transform.localPosition; 
        }

        StopAllCoroutines();
    }

    public void PlayObjectShake(float distance, float speed, int shakenum)
    {
        // A shake that is already running is not restarted or extended.
        if (m_isShake) return;

        m_timerSafe = 1.0f;

        m_fDistance = distance;
        m_fSpeed = speed;
        m_fShakeNumber = shakenum;

        StartCoroutine(DoShake());

        m_vMove = m_ShakeObject.transform.localPosition;
        m_vMove.x += m_fMoveValue;
    }

    private IEnumerator DoShake()
    {
        float _fRealtimeSinceStartup = 0.0f;
        float _fHitTime = _fRealtimeSinceStartup;
        m_isShake = true;
        Vector3 _vOriginPosition = m_origin;
        Vector3 _vLocalPosition = _vOriginPosition;
        float _fDistance = m_fDistance;
        int _iShakeNumber = m_fShakeNumber;
        int safeTmp = 0;
        while (_iShakeNumber > 0)
        {
            // Time here is simulated at 0.02 per frame, not real time. With speed 50 the phase
            // grows by about one radian per frame, so a cycle takes about seven frames, and the
            // 40-frame cap ends the loop after roughly five cycles.
            float _fTimer = (_fRealtimeSinceStartup - _fHitTime) * m_fSpeed;
            float _fPosY = _vOriginPosition.y + Mathf.Sin(_fTimer) * _fDistance;
            _vLocalPosition.y = _fPosY;

            m_ShakeObject.transform.localPosition = _vLocalPosition;
            if (_fTimer > Mathf.PI * 2.0f)
            {
                _fHitTime = _fRealtimeSinceStartup;           
                // With the default 0.5, the amplitude halves each cycle, for example 2.5, 1.25,
                // 0.625.
                _fDistance *= m_fDecreasePercentage;
                --_iShakeNumber;
            }

            if (++safeTmp >= 40)
            {
                _iShakeNumber = 0;
            }
            _fRealtimeSinceStartup += 0.02f;
            yield return null;
        }

        m_ShakeObject.transform.localPosition = m_origin;
        m_isShake = false;
    }

    void FixedUpdate()
    {
        if( m_isShake )
        {

            m_ShakeObject.transform.localPosition = Vector3.SmoothDamp(m_ShakeObject.transform.localPosition, m_vMove, ref m_Velocity, m_fSmoothTime);

            if (m_vMove.x > MaxMove)
            {
                m_vMove.x = MaxMove;
            }
        }

        if( m_timerSafe > 0.0f)
        {
            // In FixedUpdate, deltaTime is the fixed step, so the shake is forced to end about one
            // second after PlayObjectShake.
            m_timerSafe -= Time.deltaTime;
            if (m_timerSafe <= 0.0f)
            {
                m_timerSafe = 0.0f;

                Empty();
            }
        }
    }
}
