/*
 * Shows the daily word mission and pays its reward. Show reads the current word letter by letter,
 * marks each letter collected or not from the _wordMission counters, picks a Going, RewardGet or
 * RewardComplete state, and shows the reward chosen by mission 8's count: gold, then 20 gems, then
 * rune pieces. onClickReward pays that reward, saves it, advances the mission, and calls Show
 * again so the panel and m_isEnableReward match the new state.
 */
using UnityEngine;

public class UIPanelWordMission : UIPanelBasic
{
    [SerializeField] private GameObject m_btnReward;
    [SerializeField] private GameObject m_btnExit;
    [SerializeField] private UILabel[] m_strTodayWordEnable;
    [SerializeField] private UILabel[] m_strTodayWordDisable;
    [SerializeField] private UILabel m_strGoingPoint;
    [SerializeField] private UILabel m_strRewardState;
    [SerializeField] private UILabel m_strRewardPoint;
    [SerializeField] private UISprite m_sprReward;

    /// <summary>
    /// Set only by Show; onClickReward pays nothing unless the last Show reached RewardGet.
    /// </summary>
    bool m_isEnableReward;

    private void Awake()
    {
        GameDefine.Define.Instance.AddClickEventListener(m_btnReward, onClickReward);
        GameDefine.Define.Instance.AddClickEventListener(m_btnExit, onClickExit);
    }

    void Start() { }

    int GetRunePieceRewardCount()
    {
        // Integer division, so stage 37 gives 37 / 10 + 10 = 13 pieces.
        return GameDefine.Define._stageNo.Int / 10 + 10;
    }

    public void Show()
    {
        int nCurrentCount = 0;
        char[] currentWordArray = StaticData.WordMission.Instance.GetCurrentWord().ToCharArray();
        for (int i = 0; i < currentWordArray.Length; i++)
        {
            // Letter i is read from slot i + 1 of _wordMission; m_strTodayWordEnable and
            // m_strTodayWordDisable need at least as many labels as the word has letters.
            bool isUnlock = GameDefine.Define._wordMission.At(i + 1) > 0;
            m_strTodayWordEnable[i].gameObject.SetActive(isUnlock);
            m_strTodayWordDisable[i].gameObject.SetActive(!isUnlock);

            m_strTodayWordEnable[i].text = currentWordArray[i].ToString();
            m_strTodayWordDisable[i].text = currentWordArray[i].ToString();

            if (isUnlock)
            {
                nCurrentCount++;
            }
        }

        string strState = "Going";
        // info
        StaticData.iMission iMInfo = StaticData.MissionTable.Instance.GetInfo[8];
        // A state at GetReward or above wins over the letter count, so a finished mission shows
        // RewardComplete even with all letters collected.
        if (iMInfo.GetState() >= StaticData.iMission.eState.GetReward)
        {
            strState = "RewardComplete";
        }
        else if (nCurrentCount >= 5)
        {
            strState = "RewardGet";
        }

        m_isEnableReward = strState == "RewardGet";
        GameDefine.Define.Instance.SetButtonEnable(m_btnReward, m_isEnableReward);


        int count = iMInfo.GetCount();
        // The count picks the reward kind; any count above 1 shows rune pieces.
        if (count == 0)
        {
            m_strRewardPoint.text = GameDefine.Define.Instance.NumberToSpecialUnit((CommonDefine.GetEnemyCoin(GameDefine.Define._stageNo.Int + 1, 1, 0, 0, 0, 0) * 100).ToString());
            m_sprReward.spriteName = "lobby_small_gold";
        }
        else if (count == 1)
        {
            m_strRewardPoint.text = "20";
            m_sprReward.spriteName = "lobby_small_gem";
        }
        else
        {
            m_strRewardPoint.text = GetRunePieceRewardCount().ToString();
            m_sprReward.spriteName = "rune_piece_small";
        }

        m_sprReward.MakePixelPerfect();

        m_strRewardState.text = Localization.Get(strState);
        m_strGoingPoint.text = Localization.Get("WordQuestRun", nCurrentCount, 5);
    }

    private void onClickReward(GameObject go)
    {
        if(!m_isEnableReward)
        {
            return;
        }
        GameLobby.Instance.play_wave("upgrade", 1f);


        // info
        StaticData.iMission iMInfo = StaticData.MissionTable.Instance.GetInfo[8];
        int count = iMInfo.GetCount();
        if (count == 0)
        {
            // Computed the same way Show computed the shown amount, so the payout matches the
            // label while the stage is unchanged.
            GameDefine.BigInteger pay_gold = CommonDefine.GetEnemyCoin(GameDefine.Define._stageNo.Int + 1, 1, 0, 0, 0, 0) * 100;
            GameDefine.Define._coin += pay_gold;
            GameDefine.Define._coinTotal += pay_gold;

            GameDefine.Define.Instance.save_information("Bb", false);
            GameDefine.Define.Instance.save_information("Cb", false);
        }
        else if (count == 1)
        {
            GameDefine.Define._gemCount.Int += 20;
            GameDefine.Define.Instance.save_information("Bd", false);
        }
        else if (count == 2)
        {
            GameDefine.Define._runePieceCount.Int += GetRunePieceRewardCount();
            GameDefine.Define.Instance.save_information("Cf", false);
        }

        MissionManager.Instance.IncreaseEventCount(8);

        // Read after IncreaseEventCount, so a new word is chosen only if the mission is still in
        // Going after this payout.
        if (iMInfo.GetState() == StaticData.iMission.eState.Going)
        {
            StaticData.WordMission.Instance.SelectNewWord();
            GameDefine.Define.Instance.save_information("Bz", false);
        }

        UIPanelLobby._UpdateLabel = true;
        Show();
    }

    private void onClickExit(GameObject go)
    {
        OnOut();
    }
}
