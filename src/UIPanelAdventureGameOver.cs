/*
 * Shows the result of an adventure run and lets the player go back to the lobby or start another
 * run in the same scene. Show reads the run distance from GAdventurePlayer and pays gems for newly
 * crossed distance milestones while the old best is still stored. It then records and saves a new
 * best and submits it to the leaderboard. The rank label uses UIPanelAdventureStart._Ranking,
 * which is shared with the start screen, and the leaderboard load event can improve it later while
 * this panel is enabled. A repeating timer refreshes lives and the refill countdown once a second.
 */
using UnityEngine;
using GameDefine;
using Prime31;

public class UIPanelAdventureGameOver : UIPanelBasic {
    [SerializeField]
    GameObject  m_btnClose;
    [SerializeField]
    GameObject  m_btnStart;
    [SerializeField]
    GameObject  m_obBestScore;
    [SerializeField]
    UILabel     m_strRanking;
    [SerializeField]
    UILabel     m_strBestScore;
    [SerializeField]
    UILabel     m_strRemainLife;
    [SerializeField]
    UILabel     m_strRestoreTime;
    [SerializeField]
    UILabel     m_strCurrentScore;
    [SerializeField]
    UILabel     m_strGetGemCount;
    [SerializeField]
    UILabel     m_strGetRuneCount;
    [SerializeField]
    UILabel     m_strRewardGemCount;
    void Awake() {
        Define.Instance.AddClickEventListener(m_btnClose, onClickButton);
        Define.Instance.AddClickEventListener(m_btnStart, onClickButton);
    }
    void Start() {
    }
    /// <summary>
    /// The leaderboard handler is attached only while the panel is enabled, and OnDisable detaches
    /// it, so a hidden panel never rewrites its rank label.
    /// </summary>
    void OnEnable() {
        InvokeRepeating("UpdateLabel", 0f, 1f);
        GPGManager.loadCurrentPlayerLeaderboardScoreSucceededEvent += onLoadScoreSucceededEvent;
    }
    void OnDisable() {
        GPGManager.loadCurrentPlayerLeaderboardScoreSucceededEvent -= onLoadScoreSucceededEvent;
        CancelInvoke();
    }
    /// <summary>
    /// Keeps the best rank seen so far, where lower is better, and ignores ranks of zero or below.
    /// A fetched rank of 120 replaces a stored 150 but not a stored 90.
    /// </summary>
    void onLoadScoreSucceededEvent(GPGScore score) {
        if (score.rank > 0 && (int)score.rank < UIPanelAdventureStart._Ranking.Int)
            UIPanelAdventureStart._Ranking.Int = (int)score.rank;

        m_strRanking.text = UIPanelAdventureStart._Ranking.Int.ToString();
        if( UIPanelAdventureStart._Ranking.Int >= int.MaxValue)
            m_strRanking.text = "????";
    }
    public void Show() {
        //Game Over 누를때 서버에 요청해서 업데이트 하도록 한다.
        Define.Instance.SetButtonEnable(m_btnStart, Define._adventureLifeCount.Int > 0);
        
        // The request is asynchronous, and its result arrives through onLoadScoreSucceededEvent
        // after Show has already filled the labels.
        PlayGameServices.loadCurrentPlayerLeaderboardScore( //UIPanelAdventureGameOver.cs에서 순위확인
            "YOUR_LEADERBOARD_ID",
            GPGLeaderboardTimeScope.AllTime,
            false 
        );

        //랭킹및 정보업데이트-----------------------------------------------
        m_strRewardGemCount.transform.parent.gameObject.SetActive(false);
        // The reward must be paid before the best score is overwritten below, because
        // PaymentRewardGem compares against the previous best.
        int score = GAdventurePlayer.Instance.runMeter;
        PaymentRewardGem(score);
        //-----------------------------------------------

        m_obBestScore.SetActive(score > Define._adventureBestScore.Int);

        // The active state of the best-score marker doubles as the new-record flag for the save
        // and submit steps.
        if( m_obBestScore.activeSelf) {
            Define._adventureBestScore.Int = score;
            Define.Instance.save_information("Cm", false);

            // The new best is saved locally every time, but it is submitted to the leaderboard
            // only when the player is signed in.
            if (Define.Instance.isSignedGameCenter())
            {
                PlayGameServices.submitScore(
                    "YOUR_LEADERBOARD_ID",
                    (long)Define._adventureBestScore.Int,
                    string.Empty
                );
            }
        }

        m_strCurrentScore.text = score.ToString() + "m";
        m_strGetGemCount.text = "" + GAdventurePlayer.Instance.takeGemCount;
        m_strGetRuneCount.text = "" + GAdventurePlayer.Instance.takeRuneCount;
        m_strRanking.text = UIPanelAdventureStart._Ranking.Int.ToString();
        m_strBestScore.text = Define._adventureBestScore.Int.ToString() + "m";

        // _Ranking starts at int.MaxValue to mean no known rank, so the placeholder replaces that
        // number.
        if( UIPanelAdventureStart._Ranking.Int >= int.MaxValue)
            m_strRanking.text = "????";

        OnIn();
    }

    /// <summary>
    /// Returns the index of the highest milestone reached, or -1 below 10. For a score of 75, the
    /// last match is 50 at index 3.
    /// </summary>
    int FindRewardIndex(int score)
    {
        int index = -1;
        int[] _rewardPoint = new int[] { 10, 20, 30, 50, 100, 200, 300, 500, 1000 };
        for( int i = 0; i < _rewardPoint.Length; i++)
        {
            if( score >= _rewardPoint[i])
                index = i;
        }

        return index;
    }

    /// <summary>
    /// Pays only when the run beats the best and reaches a higher milestone than the best did. With
    /// a best of 60 and a run of 90, both reach index 3, so nothing is paid. With a best of 25 and
    /// a run of 120, milestones 30, 50 and 100 are above the best and reached, which pays 180 gems.
    /// </summary>
    void PaymentRewardGem(int curPoint)
    {
        if (curPoint <= Define._adventureBestScore.Int)
            return;

        if (FindRewardIndex(curPoint) <= FindRewardIndex(Define._adventureBestScore.Int))
            return;

        // The two arrays are parallel, and each gem amount equals its milestone. The milestone
        // list also appears in FindRewardIndex and on the start screen.
        int[] _rewardPoint = new int[] { 10, 20, 30, 50, 100, 200, 300, 500, 1000 };
        int[] _rewardGemCount = new int[] { 10, 20, 30, 50, 100, 200, 300, 500, 1000 };

        int gemCount = 0;
        for( int i = 0; i < _rewardPoint.Length; i++)
        {
            if( curPoint >= _rewardPoint[i] && _rewardPoint[i] > Define._adventureBestScore.Int)
                gemCount += _rewardGemCount[i];
        }

        m_strRewardGemCount.text = gemCount.ToString();
        // Show hides this reward row first, so it appears only when this call pays something.
        m_strRewardGemCount.transform.parent.gameObject.SetActive( gemCount > 0);

        if( gemCount > 0)
        {
            Define._gemCount.Int += gemCount;
            Define.Instance.save_information("Bd", false);
        }
    }

    void UpdateLabel() {
        CommonDefine.UpdateAdventureLifeTime();
        m_strRemainLife.text = "x" + Define._adventureLifeCount.Int;
        // The countdown is computed from the stored _adventureRestoreTime timestamp, and 300 is
        // passed through unchanged.
        m_strRestoreTime.text = Define.Instance.GetRemainTimeStringToMinute(Define._adventureRestoreTime, 300);
    }

    void onClickButton(GameObject go) {
        if( go == m_btnClose) {
            GameAdventure.Instance.play_wave("button03", 1f);
            AutoFade.LoadLevel("GameLobby", 0.1f, 0.1f, Color.black);
        }else if( go == m_btnStart) {
            // This repeats the button-enable check in case the click arrives while no lives are
            // left.
            if( Define._adventureLifeCount.Int <= 0)
                return;

            GameAdventure.Instance.play_wave("button00", 1);

            PlayerPrefs.SetInt("AdventureNew", 1);
            Define._adventureLifeCount.Int--;
            Define.Instance.save_information("Ck", false);
            // A zero timestamp counts as no running refill timer, so spending the first life
            // starts the timer at the current time.
            if(Define._adventureRestoreTime == 0L) {
                Define._adventureRestoreTime = System.DateTime.Now.ToBinary();
                Define.Instance.save_information("Cl", false);
            }
            // A new run starts in place by messaging panelAdventure, whereas the start screen
            // loads the scene instead.
            GameAdventure.Instance.panelAdventure.SendMessage("Initialize");

            OnOut();
        }
    }
}
