/*
 * Shows the remaining time of one paid buff slot, m_index, and refreshes once a second while
 * enabled. A stamp of 0 in _paidBufLastTime hides the backing, icon and label; otherwise the time
 * left is the buff length from GetBuffTime minus the time since the stamp.
 */
using System;
using UnityEngine;


public class UIBuff : MonoBehaviour
{
    [SerializeField]
    private UISprite m_sprBack;
    [SerializeField]
    private UISprite m_sprBuf;
    [SerializeField]
    private UILabel m_strTime;
    [SerializeField]
    private int m_index;

    void Start()
    {

    }

    void OnEnable()
    {
        // The first refresh runs at once, so the widgets match the slot state on the frame they
        // appear.
        InvokeRepeating("UpdateTime", 0.0f, 1.0f);
    }

    void OnDisable()
    {
        CancelInvoke();
    }

    private void UpdateTime()
    {
        long ix = GameDefine.Define._paidBufLastTime.At(m_index);
        if (ix == 0)
        {
            // activeSelf checks avoid calling SetActive again on every tick.
            if (m_sprBack.gameObject.activeSelf)
                m_sprBack.gameObject.SetActive(false);
            if (m_sprBuf.gameObject.activeSelf)
                m_sprBuf.gameObject.SetActive(false);
            if (m_strTime.gameObject.activeSelf)
                m_strTime.gameObject.SetActive(false);
        }
        else
        {
            if (!m_sprBack.gameObject.activeSelf)
                m_sprBack.gameObject.SetActive(true);
            if (!m_sprBuf.gameObject.activeSelf)
                m_sprBuf.gameObject.SetActive(true);
            if (!m_strTime.gameObject.activeSelf)
                m_strTime.gameObject.SetActive(true);

            TimeSpan timeSpan = GameDefine.Define.Instance.DeltaTime(ix, DateTime.Now.ToBinary());
            int remainTimeSec = (int)(GameDefine.Define.Instance.GetBuffTime(m_index) - timeSpan.TotalSeconds);
            if (remainTimeSec > 0)
            {
                // At an hour or more the label shows hours and whole minutes; below that it shows
                // minutes and seconds, both as "00:00". For example, 5400 s gives "01:30"
                // (hours:minutes) and 125 s gives "02:05".
                int remainMin = remainTimeSec / 60 / 60;
                if (remainMin > 0)
                {
                    int remainSec = (remainTimeSec - remainMin * 60 * 60) / 60;
                    if (remainSec <= 0) remainSec = 0;
                    if (remainMin <= 0) remainMin = 0;
                    m_strTime.text = string.Format("{0:00}:{1:00}", remainMin, remainSec);
                }
                else
                {
                    remainMin = remainTimeSec / 60;
                    int remainSec = remainTimeSec - (remainMin * 60);
                    if (remainMin <= 0) remainMin = 0;
                    if (remainSec <= 0) remainSec = 0;
                    m_strTime.text = string.Format("{0:00}:{1:00}", remainMin, remainSec);
                }
            }
            else
            {
                remainTimeSec = 0;
            }
            // The icon fill is elapsed over total, so it grows from 0 toward 1 as the buff runs.
            m_sprBuf.fillAmount = (float)(timeSpan.TotalSeconds / (float)GameDefine.Define.Instance.GetBuffTime(m_index));
        }
    }
}
