/*
 * Lists the two mini-games and opens one when its slot allows it. A game is available only when
 * its stored start time is 0 and its play count is below 10. While enabled, UpdateLabel runs every
 * second to show each running cooldown. When a cooldown reports 00:00, it clears the stored time,
 * saves, and calls Show to re-enable the button.
 */
using UnityEngine;

public class UIPanelMiniGameSelect : UIPanelBasic
{
    [SerializeField] private GameObject m_btnClose;
    [SerializeField] private GameObject[] m_btnMiniGame;
    [SerializeField] private UILabel[] m_strRemainTime;
    [SerializeField] private UILabel[] m_strRemainCount;

    void Awake()
    {
        GameDefine.Define.Instance.AddClickEventListener(m_btnClose, onClickButton);
        GameDefine.Define.Instance.AddClickEventListener(m_btnMiniGame[0], onClickButton);
        GameDefine.Define.Instance.AddClickEventListener(m_btnMiniGame[1], onClickButton);
    }
    // Use this for initialization
    void Start()
    {
    }
    /// <summary>
    /// Starts the one-second label refresh; OnDisable cancels it.
    /// </summary>
    void OnEnable()
    {
        InvokeRepeating("UpdateLabel", 0.0f, 1.0f);
    }
    void OnDisable()
    {
        CancelInvoke();
    }
    public void Show()
    {
        int maxCount = 10;
        for (int i = 0; i < 2; ++i)
        {
            // The remaining-plays label counts down from the limit: with 3 plays recorded it reads
            // 7/10.
            bool en = GameDefine.Define._minigameTime.At(i) == 0L && GameDefine.Define._minigameCount.At(i) < maxCount;
            GameDefine.Define.Instance.SetButtonEnable(m_btnMiniGame[i], en);
            m_strRemainTime[i].text = string.Empty;
            m_strRemainCount[i].text = string.Format("{0}/{1}", maxCount - GameDefine.Define._minigameCount.At(i), maxCount);
        }

        OnIn();
    }

    void UpdateLabel()
    {
        bool refresh = false;
        for (int i = 0; i < 2; ++i)
        {
            long tm = GameDefine.Define._minigameTime.At(i);
            // A time of 0 means no cooldown is running for that game.
            if (tm == 0) { continue; }
            // Once the play limit is reached, the cooldown text is hidden and the stored time is
            // left as is.
            if (GameDefine.Define._minigameCount.At(i) >= 10) { m_strRemainTime[i].text = string.Empty; continue; }
            string str = GameDefine.Define.Instance.GetRemainTimeStringToMinute(tm, 1200);
            if (str == "00:00")
            {
                GameDefine.Define._minigameTime.SetAt(i, 0L);
                GameDefine.Define.Instance.save_information("Ch", false);
                refresh = true;
            }
            else
            {
                m_strRemainTime[i].text = str;
            }
        }
        if (refresh) Show();
    }

    void onClickButton(GameObject go)
    {
        if (go == m_btnClose)
        {
            OnOut();
            return;
        }
        // Availability is checked again on click, since the buttons are only refreshed by Show.
        if (go == m_btnMiniGame[0])
        {
            int maxCount = 10;
            bool en = GameDefine.Define._minigameTime.At(0) == 0L && GameDefine.Define._minigameCount.At(0) < maxCount;
            if (en)
            {
                var ob_game = GameLobby.Instance.GetPanel<UIPanelMiniGame00>("PanelMiniGame00");
                ob_game.Show();
                OnOut();
            }
        }
        if (go == m_btnMiniGame[1])
        {
            int maxCount = 10;
            bool en = GameDefine.Define._minigameTime.At(1) == 0L && GameDefine.Define._minigameCount.At(1) < maxCount;
            if (en)
            {
                var ob_game = GameLobby.Instance.GetPanel<UIPanelMiniGame01>("PanelMiniGame01");
                ob_game.Show();
                OnOut();
            }
        }
    }
}
