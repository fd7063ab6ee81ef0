/*
 * Fills one row of the rune tab from a rune record index and handles its reinforce, equip and
 * unequip buttons. Initialize reads the record's id, level and equip flag, then looks up the rune
 * table entry at id - 1. It shows the name, the current effect, the next-level effect and the
 * upgrade cost. Each button handler changes the record, saves, and asks the lobby's rune tab to
 * run Show, which re-initializes every row. The row is therefore redrawn through that path, not
 * directly by the handler.
 */
using GameDefine;
using UnityEngine;

public class UIPanelRuneContent : MonoBehaviour
{
    #region --------------- Unity UI Data
    [SerializeField] GameObject m_btnReinforce;
    [SerializeField] GameObject m_btnEquip;
    [SerializeField] GameObject m_btnOut;
    [SerializeField] UISprite m_portrait;
    [SerializeField] UILabel m_strCost;
    [SerializeField] UILabel m_strName;
    [SerializeField] UILabel m_strDesc;
    [SerializeField] UILabel m_strDescNext;
    #endregion

    #region --------------- Member Variable
    /// <summary>
    /// Rune record index this row shows; the click handlers read it to know which record to change.
    /// </summary>
    int m_index;
    #endregion

    #region --------------- UnityBasedFunction
    void Awake()
    {
        Define.Instance.AddClickEventListener(m_btnReinforce, onClickReinforce);
        Define.Instance.AddClickEventListener(m_btnEquip, onClickEquip);
        Define.Instance.AddClickEventListener(m_btnOut, onClickOut);        
    }
    void Start()
    {
        
    }
    #endregion

    #region --------------- Public Function
    public void Initialize(int index)
    {
        m_index = index;

        // Empty records and level 0 return before any label is touched, so the row keeps whatever
        // it showed last.
        if (Define._rune.At(index) <= 0)
        {
            return;
        }

        int idnr = StaticData.iRune.GetIdnr(index);
        int lv = StaticData.iRune.GetLv(index);
        int equip = StaticData.iRune.GetEquip(index);

        if (lv < 1) 
        {
            return;
        }

        // Table entries are 0-based while idnr starts at 1, hence the minus one.
        StaticData.iRune info = StaticData.RuneTable.Instance.GetInfo[idnr - 1];

        m_portrait.spriteName = string.Format("rune{0:00}", idnr - 1);
        m_strName.text = Localization.Get($"RuneName{idnr:00}") + " Lv" + lv;
        // Per-level arrays are indexed by lv - 1. At lv 1, RunePoint.At(0) is the current effect
        // and At(1) is the next one.
        m_strDesc.text = Localization.Get($"RuneDesc{idnr:00}", info.RunePoint.At(lv - 1));
        m_strCost.text = "x" + info.RuneCost.At(lv - 1);

        // At max level there is no next step, so only the current percentage is shown.
        if (lv >= info.MaxLv)
        {
            m_strDescNext.text = info.RunePoint.At(lv - 1) + "%";
        }
        else
        {
            m_strDescNext.text = $"{info.RunePoint.At(lv - 1)}% -> {info.RunePoint.At(lv)}%";
        }

        // Exactly one of equip and unequip is visible, chosen by the record's equip flag.
        m_btnEquip.SetActive(equip == 0);
        m_btnOut.SetActive(!m_btnEquip.activeSelf);

        int cost = info.RuneCost.At(lv - 1);
        m_strCost.text = "x" + cost;

        // Reinforce is disabled at max level or when pieces fall short of the cost, for example 40
        // pieces against a cost of 50.
        bool enable = true;
        if (lv >= info.MaxLv || Define._runePieceCount.Int < cost)
        {
            enable = false;
        }
        Define.Instance.SetButtonEnable(m_btnReinforce, enable);
    }    
    #endregion

    #region --------------- Private Function
    #endregion

    #region --------------- UIEvent
    /// <summary>
    /// Repeats the level and cost checks from Initialize, so a click is ignored if the state
    /// changed after the row was drawn. On success it spends pieces, raises the level by one, saves
    /// both values and redraws the whole tab.
    /// </summary>
    void onClickReinforce(GameObject go)
    {
        int idnr = StaticData.iRune.GetIdnr(m_index);
        int lv = StaticData.iRune.GetLv(m_index);
        StaticData.iRune info = StaticData.RuneTable.Instance.GetInfo[idnr - 1];
        int cost = info.RuneCost.At(lv - 1);
        
        if (lv < info.MaxLv && Define._runePieceCount.Int >= info.RuneCost.At(lv - 1))
        {
            GameLobby.Instance.play_wave("upgrade", 1);
            Define._runePieceCount.Int -= cost;
            StaticData.iRune.SetLv(m_index, lv + 1);
            Define.Instance.save_information("Cf", false);
            Define.Instance.save_information("Ce", false);
            GameObject ob = GameLobby.Instance.panelLobby.GetTabPanel((int)UIPanelLobby.eTab.Rune);
            ob.GetComponent<UIPanelRune>().Show();

            // 룬 강화 횟수 미션
            MissionManager.Instance.IncreaseEventCount(EventType.RuneUpgrade);
        }
    }

    /// <summary>
    /// Counts equipped runes across all records. It refuses with a notice once that count reaches
    /// the bought slot count, for example 3 equipped with 3 slots.
    /// </summary>
    void onClickEquip(GameObject go)
    {
        GameLobby.Instance.play_wave("button03", 1);
        int n = 0;
        for (int i = 0; i < Define._rune.GetSize(); i++)
        {
            if (StaticData.iRune.GetEquip(i) > 0)
            {
                n++;
            }
        }

        if (n >= Define._runeSlotCount.Int)
        {
            GameLobby.Instance.ShowNoticMessagebox(Localization.Get("eErrorCode_NotEmptyItemSlot"));
        }
        else
        {
            if (StaticData.iRune.GetEquip(m_index) == 0)
            {
                StaticData.iRune.SetEquip(m_index, 1);
                Define.Instance.save_information("Ce", false);
                GameObject ob = GameLobby.Instance.panelLobby.GetTabPanel((int)UIPanelLobby.eTab.Rune);
                ob.GetComponent<UIPanelRune>().Show();
            }
        }
    }

    /// <summary>
    /// Clears the equip flag only if it is set, then saves and redraws the tab so the freed slot
    /// icon empties.
    /// </summary>
    void onClickOut(GameObject go)
    {
        GameLobby.Instance.play_wave("button03", 1);
        if (StaticData.iRune.GetEquip(m_index) > 0)
        {
            StaticData.iRune.SetEquip(m_index, 0);
            Define.Instance.save_information("Ce", false);
            GameObject ob = GameLobby.Instance.panelLobby.GetTabPanel((int)UIPanelLobby.eTab.Rune);
            ob.GetComponent<UIPanelRune>().Show();
        }
    }
    #endregion
}
