/*
 * Shows the adventure entry screen in the lobby, with best distance, rank, lives, refill countdown
 * and checkmarks for the milestones the best distance has reached. Starting spends a life and
 * loads the adventure scene. Show requests the player's leaderboard entry and shows the lobby
 * loading bar, and either the success or the failure event hides the bar again. On success, a
 * higher server score also raises the local best.
 */
using UnityEngine;
using GameDefine;
using Prime31;

public class UIPanelAdventureStart : UIPanelBasic {
    /// <summary>
    /// This value is shared with the game-over panel. int.MaxValue means no rank is known, and only
    /// lower positive ranks ever replace it.
    /// </summary>
    public static AntiHackInt _Ranking = new AntiHackInt(int.MaxValue);

    [SerializeField]
    GameObject  m_btnClose;
    [SerializeField]
    GameObject  m_btnStart;
    [SerializeField]
    GameObject[] m_obRewardCheck;
    [SerializeField]
    UILabel     m_strRanking;
    [SerializeField]
    UILabel     m_strBestScore;
    [SerializeField]
    UILabel     m_strRemainLife;
    [SerializeField]
    UILabel     m_strRestoreTime;

    void Awake() {
        Define.Instance.AddClickEventListener(m_btnClose, onClickButton);
        Define.Instance.AddClickEventListener(m_btnStart, onClickButton);
    }
    void Start() {
    }
    void OnEnable() {
        InvokeRepeating("UpdateLabel", 0f, 1f);
        GPGManager.loadCurrentPlayerLeaderboardScoreSucceededEvent += onLoadScoreSucceededEvent;
        GPGManager.loadCurrentPlayerLeaderboardScoreFailedEvent += onLoadScoreFailedEvent;
    }
    void OnDisable() {
        CancelInvoke();
        GPGManager.loadCurrentPlayerLeaderboardScoreSucceededEvent -= onLoadScoreSucceededEvent;
        GPGManager.loadCurrentPlayerLeaderboardScoreFailedEvent -= onLoadScoreFailedEvent;
    }
    public void Show() {
        Define.Instance.SetButtonEnable(m_btnStart, Define._adventureLifeCount.Int > 0);

        // This placeholder stays until the leaderboard event delivers a rank.
        m_strRanking.text = "????";
        m_strBestScore.text = Define._adventureBestScore.Int.ToString() + "m";

        PlayGameServices.loadCurrentPlayerLeaderboardScore(
            "YOUR_LEADERBOARD_ID",
            GPGLeaderboardTimeScope.AllTime,
            false
        );

        GameLobby.Instance.ShowLoadingBar(true);


        // Each m_obRewardCheck entry lines up with a milestone by index, so the array must not
        // hold more than nine entries.
        int[] _rewardPoint = new int[] { 10, 20, 30, 50, 100, 200, 300, 500, 1000 };
        for( int i = 0; i < m_obRewardCheck.Length; i++)
        {
            m_obRewardCheck[i].SetActive(Define._adventureBestScore.Int >= _rewardPoint[i]);
        }
        

        OnIn();
    }

    void onLoadScoreSucceededEvent(GPGScore score) {
        if (score.rank > 0 && (int)score.rank < _Ranking.Int)
            _Ranking.Int = (int)score.rank;

        // Adopts a higher best distance from the server, such as one earned on another device. The
        // value is cast to int.
        if( score.value > Define._adventureBestScore.Int)
            Define._adventureBestScore.Int = (int)score.value;

        m_strRanking.text = _Ranking.Int.ToString();
        if( _Ranking.Int >= int.MaxValue)
            m_strRanking.text = "????";
        m_strBestScore.text = Define._adventureBestScore.Int.ToString() + "m";


        // The loading bar hides after success as well as after failure, so it never stays up once
        // the request ends.
        GameLobby.Instance.ShowLoadingBar(false);
    }

    void onLoadScoreFailedEvent(string strID, string strError) {
        GameLobby.Instance.ShowLoadingBar(false);
    }

    void UpdateLabel() {
        CommonDefine.UpdateAdventureLifeTime();
        m_strRemainLife.text = "x" + Define._adventureLifeCount.Int;
        // The refill countdown is built from the shared restore timestamp, using the same call as
        // the game-over screen.
        m_strRestoreTime.text = Define.Instance.GetRemainTimeStringToMinute(Define._adventureRestoreTime, 300);
    }

    void onClickButton(GameObject go) {
        if( go == m_btnClose) {
            GameLobby.Instance.play_wave("button03", 1f);
            OnOut();
        }else if( go == m_btnStart) {
            if( Define._adventureLifeCount.Int <= 0)
                return;

            GameLobby.Instance.play_wave("button00", 1);

            PlayerPrefs.SetInt("AdventureNew", 1);
            Define._adventureLifeCount.Int--;
            Define.Instance.save_information("Ck", false);
            // A zero restore time means no refill timer is running, so spending a life starts one
            // now.
            if(Define._adventureRestoreTime == 0L) {
                Define._adventureRestoreTime = System.DateTime.Now.ToBinary();
                Define.Instance.save_information("Cl", false);
            }

            // Unlike the game-over screen, this loads the adventure scene fresh.
            AutoFade.LoadLevel("GameAdventure", 0.1f, 0.1f, Color.black);
        }
    }
}
