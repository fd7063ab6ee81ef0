/*
 * One row in the stage picker. It shows a stage number counted from 1, grays out stages past the
 * player's progress, and shows that stage's reward when the reward table has one. The claim button
 * pays the reward into gold, gems or rune pieces depending on reward type, then marks it received.
 * The row then re-initializes itself, so the button gives way to the completed label.
 */
using GameDefine;
using UnityEngine;

public class UIPanelSelectStageContent : MonoBehaviour
{
    #region --------------- Unity UI Data
    [SerializeField] GameObject m_btnGet;
    [SerializeField] UILabel m_strNo;
    [SerializeField] UILabel m_strRewardComplete;
    [SerializeField] UILabel m_strCoin;
    [SerializeField] UISprite m_sprCoin;
    [SerializeField] GameObject m_focus;
    [SerializeField] UISprite m_sprBack;
    #endregion

    #region --------------- Member Variable
    int m_stageNo;
    StaticData.iReward m_data;
    #endregion

    #region --------------- UnityBasedFunction
    void Awake()
    {
        Define.Instance.AddClickEventListener(m_btnGet, onClickGetReward);        
    }
    void Start()
    {

    }
    #endregion

    #region --------------- Public Function
    public GameObject focus { get { return m_focus; } }
    public int GetStageNo { get { return m_stageNo; } }   

    /// <summary>
    /// A row is active only while it is shown and its stage is not past the player's stage; the
    /// picker uses this to ignore clicks.
    /// </summary>
    public bool isActivity()
    {
        return gameObject.activeSelf && m_stageNo <= Define._stageNo.Int;
    }

    public void Initialize(int stage, bool isFocus)
    {
        m_stageNo = stage;
        // Stage 0 is displayed as 1.
        m_strNo.text = (stage + 1).ToString();
        m_focus.SetActive(isFocus);

        m_sprBack.color = isActivity() ? Color.white : Color.gray;

        m_data = null;
        // Reward IDs are 1-based, so received flags are indexed by ID - 1.
        if (StaticData.RewardTable.Instance.GetReward(stage, ref m_data))
        {
            m_btnGet.SetActive(!StaticData.RewardTable.Instance.isReceived(m_data.ID - 1));
            m_strRewardComplete.gameObject.SetActive(!m_btnGet.activeSelf);

            // The index is the reward type, matching the payout branches in onClickGetReward: 0
            // gold, 1 gem, 2 rune piece.
            string[] strRewardSprite = new string[] { "lobby_small_gold", "lobby_small_gem", "rune_piece_small" };

            int rewardType = m_data.GetRewardType();
            BigInteger coin = m_data.GetRewardCoin();

            m_sprCoin.spriteName = strRewardSprite[rewardType];
            m_strCoin.text = Define.Instance.NumberToSpecialUnit(coin.ToString());

            if (m_btnGet.activeSelf)
            {
                // Unclaimed rewards for stages not yet reached stay visible but disabled.
                var enable = Define._stageNo.Int >= m_stageNo;
                Define.Instance.SetButtonEnable(m_btnGet, enable);
            }
        }
        else
        {
            m_btnGet.SetActive(false);
            m_strRewardComplete.gameObject.SetActive(false);
        }
    }
    #endregion

    #region --------------- Private Function
    #endregion

    #region --------------- UIEvent
    void onClickGetReward(GameObject go)
    {
        // Repeats the progress check here, because the handler can be reached independently of the
        // button's enabled state.
        if(Define._stageNo.Int < m_stageNo)
        {
            return;
        }

        if (m_data != null)
        {
            GamePlay.Instance.play_wave("upgrade", 1);
            int rewardType = m_data.GetRewardType();
            BigInteger coin = m_data.GetRewardCoin();

            if (rewardType == 0)
            {
                Define._coin += coin;
                Define.Instance.save_information("Bb", false);
            }
            else if (rewardType == 1)
            {
                // Gem and rune-piece rewards are parsed from the BigInteger's text into the int
                // counters.
                Define._gemCount.Int += int.Parse(coin.ToString());
                Define.Instance.save_information("Bd", false);
            }
            else if (rewardType == 2)
            {
                Define._runePieceCount.Int += int.Parse(coin.ToString());
                Define.Instance.save_information("Cf", false);
            }

            StaticData.RewardTable.Instance.EnableReceived(m_data.ID - 1);
            // Refreshes the play panel's labels so the new balance shows.
            GamePlay.Instance.panelPlay.UpdateLabel();

            // Redraws this row, keeping its current focus state.
            Initialize(m_stageNo, m_focus.activeSelf);
        }
    }
    #endregion
}
