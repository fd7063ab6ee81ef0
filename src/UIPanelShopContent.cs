/*
 * Drives one row of the lobby shop. Initialize(index) reads that row from the shop table and shows
 * the free-video, gem or dollar button that matches its cost type. It then fills in the texts and
 * turns buttons on or off from shared GameDefine.Define state: video and buff timestamps, stored
 * buff counts, gem count and package flags. Update re-checks this state once a second. The click
 * handlers start an ad, confirm a gem purchase, spend a stored buff item or hand off to the
 * package panel or a purchase event. The success paths change the shared counters, save, and call
 * Initialize again to redraw the row.
 */
using UnityEngine;

public class UIPanelShopContent : MonoBehaviour 
{
    [SerializeField]
    private GameObject m_btnFreeVideo;
    [SerializeField]
    private GameObject m_btnBuyStone;
    [SerializeField]
    private GameObject m_btnBuyDollar;
    [SerializeField]
    private GameObject m_btnUseItem;

    [SerializeField]
    private UISprite   m_portrait;
    [SerializeField]
    private UILabel    m_strName;
    [SerializeField]
    private UILabel    m_strDesc;
    [SerializeField]
    private UILabel    m_strCostStone;
    [SerializeField]
    private UILabel    m_strCostDollar;
    [SerializeField]
    private UILabel    m_strRemainVideoTime;
    [SerializeField]
    private UILabel    m_strUseItemCount;
    /// <summary>
    /// Shop table row shown here, and the value every handler branches on: 0-1 are video rows, 2
    /// trades gems for gold, 3-5 are buffs, 6-7 are packages and 8-11 are dollar purchases.
    /// </summary>
    private int m_index;
    /// <summary>
    /// Collects Time.deltaTime between once-a-second refreshes.
    /// </summary>
    private float m_timerSecond;

    void Awake()
    {
        GameDefine.Define.Instance.AddClickEventListener(m_btnFreeVideo,   onClickFreeVideo);
        GameDefine.Define.Instance.AddClickEventListener(m_btnBuyStone,    onClickBuyStone);
        GameDefine.Define.Instance.AddClickEventListener(m_btnUseItem,     onClickUseItemBuff);
        GameDefine.Define.Instance.AddClickEventListener(m_btnBuyDollar,   onClickBuyDollar);
    }

    void Start()
    {

    }

    void OnEnable()
    {
        // Starting at 1 makes the first Update after the panel is enabled refresh at once instead
        // of a second later.
        m_timerSecond = 1f;
    }

    void OnDisable()
    {

    }

    void Update()
    {
        m_timerSecond += Time.deltaTime;
        if (m_timerSecond >= 1f)
        {
            // Any time past the second is dropped, so ticks land slightly later than whole
            // seconds.
            m_timerSecond = 0f;
            // Both video rows (0 and 1) show a cooldown countdown, and the buff rows 3-5 re-check
            // their buttons.
            if (m_index <= 1)
            {
                UpdateVideoRemainTime();
            }
            else if (m_index >= 3 && m_index <= 5)
            {
                UpdateBuffRemainTime();
            }
        }
    }

    /// <summary>
    /// Maps a buff row to its slot in _paidBufCount: row 3 to 2, row 5 to 1, anything else (row 4
    /// included) to 0. This matches the _paidBufLastTime slots that SetButtonEnable and the buy
    /// handler use for the same rows.
    /// </summary>
    private int GetUseIndex()
    {
        int idx = 0;
        if (m_index == 3)
            idx = 2;
        else if (m_index == 5)
            idx = 1;
        return idx;
    }

    /// <summary>
    /// Base gold value taken from the stage after the current one (_stageNo + 1). It is halved
    /// while the buff timer in slot 1 (row 5's buff) is non-zero, so a base of 10,000 becomes
    /// 5,000.
    /// </summary>
    private GameDefine.BigInteger GetEnemyCoin()
    {
        GameDefine.BigInteger coin = CommonDefine.GetEnemyCoin(GameDefine.Define._stageNo.Int + 1, 1, 0, 0, 0, 0);
        if (GameDefine.Define._paidBufLastTime.At(1) != 0)
            coin /= (GameDefine.BigInteger)2;
        return coin;
    }

    public void Initialize(int index)
    {
        m_index = index;
        // An index past the end of the table still sets m_index but leaves the row's UI as it was.
        if (index >= StaticData.ShopTable.Instance.GetInfo.Count)
            return;
        StaticData.iShop data = StaticData.ShopTable.Instance.GetInfo[index];
        m_btnFreeVideo.SetActive(data.CostType == (int)StaticData.ePrice.Free);
        m_btnBuyStone.SetActive(data.CostType == (int)StaticData.ePrice.Stone);
        m_btnBuyDollar.SetActive(data.CostType == (int)StaticData.ePrice.Dollor);

        // For gem-priced buff rows, a stored item replaces the buy button with a use button that
        // shows the count.
        if (m_btnBuyStone.activeSelf && m_index >= 3 && m_index <= 5)
        {
            if (GameDefine.Define._paidBufCount.At(GetUseIndex()) > 0)
            {
                m_btnUseItem.SetActive(true);
                m_btnBuyStone.SetActive(false);
                m_strUseItemCount.text = "x" + GameDefine.Define._paidBufCount.At(GetUseIndex());
            }
            else
            {
                // The buy button is still active in this branch, so this hides the use button.
                m_btnUseItem.SetActive(!m_btnBuyStone.activeSelf);
            }
        }

        // Sprite and text keys use the two-digit index, so row 4 gives "shop_icon04" and
        // "ShopName04".
        m_portrait.spriteName = string.Format("shop_icon{0:00}", index);
        m_strName.text = Localization.Get("ShopName" + index.ToString("D2"));
        // Cost is kept in hundredths: Cost 5000 shows "50" gems or "$50.00". The integer division
        // drops any remainder.
        m_strCostStone.text = ((int)data.Cost/100).ToString();
        m_strCostDollar.text = "$" + ((int)data.Cost * 0.01f).ToString("F2");

        // Hard coding
        if (index == 6 || index == 7)
            m_strCostDollar.text = Localization.Get("ShowContent");
        // Computed for every row but used only in the descriptions of rows 1 and 2. With an enemy
        // coin of 2,000, row 1 shows 2,000 × 150 = 300,000 and row 2 shows 2,000 × 1000 =
        // 2,000,000.
        GameDefine.BigInteger value = GetEnemyCoin() * (GameDefine.BigInteger)(index == 2 ? GetGemGoldProb() : GetVideoGoldProb());
        // Must run after the visibility changes above, because the buff cases branch on whether
        // the buy button is active.
        SetButtonEnable();
        if (index == 1 || index == 2)
        {
            m_strDesc.text = Localization.Get("ShopDesc" + index.ToString("D2"),
                        new object[] { GameDefine.Define.Instance.NumberToSpecialUnit(value.ToString()) });
        }
        else m_strDesc.text = Localization.Get("ShopDesc" + index.ToString("D2"));

        // Rows 8-11 add the remove-ads note until _isPurchase is above zero.
        if (GameDefine.Define._isPurchase <= 0 && (index >= 8 && index <= 11))
            m_strDesc.text += "\n\n" + Localization.Get("RemoveAD");


        // A video row is clickable only while its timestamp is 0. Otherwise the label shows the
        // countdown.
        if (m_btnFreeVideo.activeSelf)
        {
            GameDefine.Define.Instance.SetButtonEnable(m_btnFreeVideo, GameDefine.Define._videoLastTime.At(m_index) == 0);
            if (GameDefine.Define._videoLastTime.At(m_index) == 0)
                m_strRemainVideoTime.text = Localization.Get("Free");
            else UpdateVideoRemainTime();
        }
    }

    /// <summary>
    /// Per-row enable rules. Gem purchases need _gemCount of at least Cost/100. Buff purchases also
    /// need their timer slot to be 0. Packages need their _buyPackageItem flag to be 0. Rows 8 and
    /// up are left as they are.
    /// </summary>
    private void SetButtonEnable()
    {
        StaticData.iShop data = StaticData.ShopTable.Instance.GetInfo[m_index];
        switch (m_index)
        {
            case 0:
                GameDefine.Define.Instance.SetButtonEnable(m_btnFreeVideo, GameDefine.Define._videoLastTime.At(0) == 0);
                break;
            case 1:
                GameDefine.Define.Instance.SetButtonEnable(m_btnFreeVideo, GameDefine.Define._videoLastTime.At(1) == 0);
                break;
            case 2:
                GameDefine.Define.Instance.SetButtonEnable(m_btnBuyStone, (GameDefine.Define._gemCount.Int >= (int)data.Cost / 100));
                break;
            case 3:
                // When the use button has replaced the buy button, only the buff timer decides
                // whether it is enabled, since the item is already paid for.
                if (m_btnBuyStone.activeSelf)
                {
                    GameDefine.Define.Instance.SetButtonEnable(m_btnBuyStone, ((GameDefine.Define._paidBufLastTime.At(2) == 0)
                                            && !(GameDefine.Define._gemCount.Int < (int)data.Cost / 100)));
                }
                else
                {
                    GameDefine.Define.Instance.SetButtonEnable(m_btnUseItem, (GameDefine.Define._paidBufLastTime.At(2) == 0));
                }
                break;
            case 4:
                if (m_btnBuyStone.activeSelf)
                {
                    GameDefine.Define.Instance.SetButtonEnable(m_btnBuyStone, ((GameDefine.Define._paidBufLastTime.At(0) == 0)
                                            && !(GameDefine.Define._gemCount.Int < (int)data.Cost / 100)));
                }
                else
                {
                    GameDefine.Define.Instance.SetButtonEnable(m_btnUseItem, (GameDefine.Define._paidBufLastTime.At(0) == 0));
                }
                break;
            case 5:
                if (m_btnBuyStone.activeSelf)
                {
                    GameDefine.Define.Instance.SetButtonEnable(m_btnBuyStone, ((GameDefine.Define._paidBufLastTime.At(1) == 0)
                                            && !(GameDefine.Define._gemCount.Int < (int)data.Cost / 100)));
                }
                else
                {
                    GameDefine.Define.Instance.SetButtonEnable(m_btnUseItem, (GameDefine.Define._paidBufLastTime.At(1) == 0));
                }
                break;
            case 6:
                GameDefine.Define.Instance.SetButtonEnable(m_btnBuyDollar, GameDefine.Define._buyPackageItem.At(0) == 0);
                break;
            case 7:
                GameDefine.Define.Instance.SetButtonEnable(m_btnBuyDollar, GameDefine.Define._buyPackageItem.At(1) == 0);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Timestamps are DateTime.ToBinary values, and 0 means the video is ready. The cooldown is 600
    /// seconds: with 125.4 seconds elapsed, remainTime is (int)474.6 = 474, shown as "07:54".
    /// </summary>
    private void UpdateVideoRemainTime()
    {
        long binaryTime = GameDefine.Define._videoLastTime.At(m_index);
        if (binaryTime == 0)
            return;
        System.TimeSpan span = GameDefine.Define.Instance.DeltaTime(binaryTime, System.DateTime.Now.ToBinary());
        int remainTime = (int)(10*60*1.0 - span.TotalSeconds);
        if (remainTime > 0)
        {
            int minute = remainTime / 60;
            int seconds = remainTime - (minute * 60);
            if (minute <= 0) minute = 0;
            if (seconds <= 0) seconds = 0;
            m_strRemainVideoTime.text = string.Format("{0:00}:{1:00}", minute, seconds);
        }
        else
        {
            // The slot is cleared before Initialize runs, so Initialize shows "Free" and does not
            // call this method again.
            GameDefine.Define._videoLastTime.SetAt(m_index, 0);
            GameDefine.Define.Instance.save_information("Bt");
            Initialize(m_index);
        }
    }

    /// <summary>
    /// Shows no time itself. It re-checks the buff row's buttons so they become usable once a buff
    /// timer is cleared or gems are gained. The direct calls below only ever turn the buy button
    /// on.
    /// </summary>
    private void UpdateBuffRemainTime()
    {
        StaticData.iShop data = StaticData.ShopTable.Instance.GetInfo[m_index];
        if (m_btnUseItem.activeSelf)
            SetButtonEnable();
        // The row-to-slot pairs here (3→2, 4→0, 5→1) must stay the same as those in
        // SetButtonEnable and onBuyStoneProductOK.
        if (GameDefine.Define._gemCount.Int >= (int)data.Cost / 100)
        {
            if (m_index == 3 && GameDefine.Define._paidBufLastTime.At(2) == 0)
                GameDefine.Define.Instance.SetButtonEnable(m_btnBuyStone, true);
            else if (m_index == 4 && GameDefine.Define._paidBufLastTime.At(0) == 0)
                GameDefine.Define.Instance.SetButtonEnable(m_btnBuyStone, true);
            else if (m_index == 5 && GameDefine.Define._paidBufLastTime.At(1) == 0)
                GameDefine.Define.Instance.SetButtonEnable(m_btnBuyStone, true);
        }
    }

    /// <summary>
    /// Gold multiplier applied to GetEnemyCoin for the video reward and for the row-1 description.
    /// </summary>
    private int GetVideoGoldProb()
    {
        return 150;
    }

    /// <summary>
    /// Gold multiplier applied to GetEnemyCoin for the gem purchase in row 2.
    /// </summary>
    private int GetGemGoldProb()
    {
        return 1000;
    }

    /// <summary>
    /// Success callback for the row-0 ad. It undoes the paused music and the loading bar from
    /// onClickFreeVideo, grants gems, starts the video cooldown and saves before Initialize redraws
    /// the row.
    /// </summary>
    private void onVideoGemAdsSuccess()
    {
        GameLobby.Instance.play_wave("drop_stone");
        GoogleAnalytics.SendEvent("FreeVideo", "Stone");
        GameLobby.Instance.ShowLoadingBar(false);
        AudioManager.Instance.ResumeBGA();
        GameDefine.Define.Instance.SetButtonEnable(m_btnFreeVideo, false);
        m_strRemainVideoTime.text = "10:00";

        // Random.Range with int bounds excludes the upper bound, so the reward is 10 to 15 gems.
        int rewardCount = Random.Range(10, 16);
        GameDefine.Define._gemCount.Int += rewardCount;
        GameDefine.Define._videoLastTime.SetAt(0, System.DateTime.Now.ToBinary());
        GameDefine.Define.Instance.save_information("Bt");
        GameDefine.Define.Instance.save_information("Bd");
        Initialize(m_index);
        GameLobby.Instance.ShowOneButtonMessagebox(Localization.Get("ReceiveVideo"), null);
    }

    /// <summary>
    /// Success callback for the row-1 ad. It adds GetEnemyCoin × 150 gold, starts slot 1's cooldown
    /// and sets _UpdateLabel so the lobby refreshes its labels.
    /// </summary>
    private void onVideoGoldAdsSuccess()
    {
        GameLobby.Instance.play_wave("movecoin");
        GoogleAnalytics.SendEvent("FreeVideo", "Gold");
        GameLobby.Instance.ShowLoadingBar(false);
        AudioManager.Instance.ResumeBGA();
        GameDefine.Define.Instance.SetButtonEnable(m_btnFreeVideo, false);
        m_strRemainVideoTime.text = "10:00";

        GameDefine.Define._coin += GetEnemyCoin() * (GameDefine.BigInteger)GetVideoGoldProb();
        GameDefine.Define._videoLastTime.SetAt(1, System.DateTime.Now.ToBinary());
        GameDefine.Define.Instance.save_information("Bt");
        GameDefine.Define.Instance.save_information("Bb");
        UIPanelLobby._UpdateLabel = true;
        Initialize(m_index);
        GameLobby.Instance.ShowOneButtonMessagebox(Localization.Get("ReceiveVideo"), null);
    }

    /// <summary>
    /// Undoes the loading bar and the paused music from onClickFreeVideo, then tells the player no
    /// ad was available.
    /// </summary>
    private void onVideoAdsFailed()
    {
        GameLobby.Instance.ShowLoadingBar(false);
        AudioManager.Instance.ResumeBGA();
        GameLobby.Instance.ShowOneButtonMessagebox(Localization.Get("VideoNotAds"), null);
    }

    /// <summary>
    /// Runs after the player confirms the dialog opened by onClickBuyStone. Row 2 spends gems for
    /// GetEnemyCoin × 1000 gold. Rows 3-5 spend gems, start their buff timer and disable the buy
    /// button.
    /// </summary>
    private void onBuyStoneProductOK()
    {
        int cost = (int)StaticData.ShopTable.Instance.GetInfo[m_index].Cost / 100;
        if (m_index == 2)
        {
            GoogleAnalytics.SendEvent("BuyProduct", "Gold");
            GameDefine.Define._gemCount.Int -= cost;
            GameDefine.Define._coin += GetEnemyCoin() * (GameDefine.BigInteger)GetGemGoldProb();
            GameDefine.Define.Instance.save_information("Bb");
            GameDefine.Define.Instance.save_information("Bd");
            UIPanelLobby._UpdateLabel = true;
            GameLobby.Instance.ShowOneButtonMessagebox(Localization.Get("VideoCoinGet"), null);
        }
        else if (m_index == 3)
        {
            GoogleAnalytics.SendEvent("BuyProduct", "Auto");
            GameDefine.Define.Instance.SetButtonEnable(m_btnBuyStone, false);
            GameDefine.Define._gemCount.Int -= cost;
            GameDefine.Define._paidBufLastTime.SetAt(2, System.DateTime.Now.ToBinary());
            GameDefine.Define.Instance.save_information("Bu");
            GameDefine.Define.Instance.save_information("Bd");
        }
        else if (m_index == 4)
        {
            GoogleAnalytics.SendEvent("BuyProduct", "BuffAtt2x");
            GameDefine.Define.Instance.SetButtonEnable(m_btnBuyStone, false);
            GameDefine.Define._gemCount.Int -= cost;
            GameDefine.Define._paidBufLastTime.SetAt(0, System.DateTime.Now.ToBinary());
            GameDefine.Define.Instance.save_information("Bu");
            GameDefine.Define.Instance.save_information("Bd");
        }
        else if (m_index == 5)
        {
            GoogleAnalytics.SendEvent("BuyProduct", "BuffGold2x");
            GameDefine.Define.Instance.SetButtonEnable(m_btnBuyStone, false);
            GameDefine.Define._gemCount.Int -= cost;
            GameDefine.Define._paidBufLastTime.SetAt(1, System.DateTime.Now.ToBinary());
            GameDefine.Define.Instance.save_information("Bu");
            GameDefine.Define.Instance.save_information("Bd");
        }

        GameLobby.Instance.play_wave("upgrade");
        // Re-enabling the shop tab redraws every row with the new gem, coin and timer values.
        GameLobby.Instance.panelLobby.EnablePanel(UIPanelLobby.eTab.Shop);
    }

    /// <summary>
    /// Rows 0 and 1 play an ad. Music is paused and the loading bar shown here, and both are
    /// restored by the success or failure callback.
    /// </summary>
    void onClickFreeVideo(GameObject go)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            GameLobby.Instance.ShowOneButtonMessagebox(Localization.Get("WarningMsg02"), null);
            return;
        }
        AudioManager.Instance.PauseBGA();
        GameLobby.Instance.ShowLoadingBar(true);
        if (m_index == 0)
        {
            UnityAdsManager.Instance.ShowAdsVedio(m_index, onVideoGemAdsSuccess, onVideoAdsFailed);
        }
        else if (m_index == 1)
        {
            UnityAdsManager.Instance.ShowAdsVedio(m_index, onVideoGoldAdsSuccess, onVideoAdsFailed);
        }
    }

    /// <summary>
    /// A gem shortage returns without a message. Otherwise the OK button of the confirmation runs
    /// onBuyStoneProductOK.
    /// </summary>
    void onClickBuyStone(GameObject go)
    {
        int cost = (int)StaticData.ShopTable.Instance.GetInfo[m_index].Cost / 100;
        if (GameDefine.Define._gemCount.Int < cost)
            return;
        GameLobby.Instance.ShowTwoButtonMessagebox(Localization.Get("BuyConfirm"), onBuyStoneProductOK, null);
    }

    /// <summary>
    /// Spends one stored buff item. The count and the timer both use the GetUseIndex slot, and
    /// nothing happens while that buff is still running.
    /// </summary>
    void onClickUseItemBuff(GameObject go)
    {
        int idx = GetUseIndex();
        if (GameDefine.Define._paidBufCount.At(idx) <= 0 || GameDefine.Define._paidBufLastTime.At(idx) != 0) return;
        GameDefine.Define._paidBufCount.AddValue(GetUseIndex(), -1);
        GameDefine.Define.Instance.save_information("Bc");
        if (m_index == 3)
        {
            GameDefine.Define._paidBufLastTime.SetAt(2, System.DateTime.Now.ToBinary());
            GameDefine.Define.Instance.save_information("Bu");
        }
        else if (m_index == 4)
        {
            GameDefine.Define._paidBufLastTime.SetAt(0, System.DateTime.Now.ToBinary());
            GameDefine.Define.Instance.save_information("Bu");
        }
        else if (m_index == 5)
        {
            GameDefine.Define._paidBufLastTime.SetAt(1, System.DateTime.Now.ToBinary());
            GameDefine.Define.Instance.save_information("Bu");
        }
        GameLobby.Instance.play_wave("upgrade");
        // The redraw shows the lower count. When the count reaches 0, Initialize puts the buy
        // button back.
        Initialize(m_index);
    }

    /// <summary>
    /// Rows 6-7 open the package detail panel with their table entry. Rows 8-11 go straight to the
    /// lobby purchase event.
    /// </summary>
    void onClickBuyDollar(GameObject go)
    {
        if (GameDefine.Define.Instance.isExistInAppHackingTool())
        {
            GameLobby.Instance.ShowOneButtonMessagebox("Hacking tools are found!", null);
            return;
        }
        if (m_index == 6 || m_index == 7)   // 패키지 클릭
        {
            UIPanelShopPackage panel = GameLobby.Instance.GetPanel<UIPanelShopPackage>("PanelShopPackage");
            panel.Show(StaticData.ShopTable.Instance.GetInfo[m_index], this);
        }
        else if ((m_index >= 8 && m_index <= 11))
        {            
            GameLobby.Instance.SendPurchaseEvent(m_index);            
        }
    }
}
