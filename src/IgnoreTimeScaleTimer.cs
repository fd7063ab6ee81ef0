/*
 * Measures elapsed real time with Time.realtimeSinceStartup, so it keeps counting when timeScale
 * is 0. Play starts it, and Resume moves the start forward by the length of the pause.
 */
using UnityEngine;

/// <summary>
/// 타임스케일 0과 무관하게 작동되는 타이머 스크립트 
/// </summary>
public class IgnoreTimeScaleTimer : MonoBehaviour
{
    private float m_fStartTime = 0;
    private float m_fLastPauseTime = 0;

    // 타이머 플레이
    public void Play()
    {
        m_fStartTime = Time.realtimeSinceStartup;
        m_fLastPauseTime = 0;
    }

    // 타이머 스탑
    public void Stop()
    {
        m_fStartTime = 0;
        m_fLastPauseTime = 0;
    }

    // 타이머 일시 정지
    public void Pause()
    {
        m_fLastPauseTime = Time.realtimeSinceStartup;
    }

    // 타이머 재시작
    public void Resume()
    {
        if (m_fLastPauseTime > 0)
        {
            // A pause from 10 s to 13 s with a start at 4 s moves the start to 7 s, so time at 13
            // s reads 6.
            m_fStartTime += Time.realtimeSinceStartup - m_fLastPauseTime;
        }
    }

    // 재생중 확인.
    public bool IsPlaying { get { return m_fStartTime > 0; } }

    // 시간 확인
    public float time
    {
        get
        {
            // A start of 0 means stopped. During a pause the value keeps rising until Resume
            // corrects it.
            if (m_fStartTime > 0)
            {
                return Time.realtimeSinceStartup - m_fStartTime;
            }
            return 0;
        }
    }
}
