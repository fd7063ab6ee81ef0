/*
 * Shows one skill row from SkillTable: its level, its current and next point value, its mana cost
 * and its upgrade price. The reinforce button appears once the skill is unlocked (level above 0).
 * Clicking it spends coin, raises the level, saves and refreshes the Skill tab. It may also unlock
 * the next skill when this one reaches that skill's required level.
 */
using UnityEngine;

public class UIPanelSkillContent : MonoBehaviour 
{
    [SerializeField]
    private GameObject m_btnReinforce;

    [SerializeField]
    private UISprite   m_portrait;
    [SerializeField]
    private UILabel    m_strCost;
    [SerializeField]
    private UILabel    m_strName;
    [SerializeField]
    private UILabel    m_strDesc;
    [SerializeField]
    private UILabel    m_strPoint;
    [SerializeField]
    private UILabel    m_strCooltime;
    [SerializeField]
    private UILabel    m_strImportant;

    private int m_index;

    void Awake ()
    {
        GameDefine.Define.Instance.AddClickEventListener(m_btnReinforce, onClickReinforce);
	}
	
	void Start ()
    {
	}

    public void Initialize(int index)
    {
        m_index = index;
        // Level 0 means the skill is locked. Point and ManaPoint are indexed by level - 1.
        int lv = StaticData.SkillTable.Instance.GetLv(m_index);
        StaticData.iSkill data = StaticData.SkillTable.Instance.GetInfo[m_index];
        int sPoint = 0;
        int ePoint = 0;
        if (lv > 0 && sPoint <= (int)data.MaxLv)
            sPoint = data.Point.At(lv - 1);
        // With level 3 and MaxLv 10, sPoint is Point[2] and ePoint is Point[3]. At MaxLv ePoint
        // stays 0, so only the current value is shown.
        if (lv < (int)data.MaxLv)
            ePoint = data.Point.At(lv);
        m_strName.text = Localization.Get("SkillName" + m_index.ToString("D2"));
        m_portrait.spriteName = string.Format("skill_icon{0:00}", m_index);
        m_strDesc.text = Localization.Get("SkillDesc" + m_index.ToString("D2"));
        m_strCooltime.text = Localization.Get("CooltimeSec", new object[] { data.Cooltime });
        // Row 0 shows plain numbers and the other rows show percentages.
        if (m_index == 0)
            m_strPoint.text = (ePoint > 0 ? string.Format("{0} -> {1}", sPoint, ePoint) : string.Format("{0}", sPoint));
        else m_strPoint.text = (ePoint > 0 ? string.Format("{0}% -> {1}%", sPoint, ePoint) : string.Format("{0}%", sPoint));
        m_portrait.color = (lv > 0 ? Color.white : Color.gray);
        if (lv > 0) m_strName.text += " Lv" + lv;
        m_btnReinforce.SetActive(lv > 0);
        if (m_btnReinforce.activeSelf)
        {
            // The cost of the next level comes from GetCost(lv - 1), the same index
            // onClickReinforce charges. At MaxLv the label shows "MAX" instead.
            GameDefine.BigInteger cost = data.GetCost(lv - 1);
            bool isCanLevelUp = (GameDefine.Define._coin >= cost && lv > 0 && lv < (int)data.MaxLv);
            GameDefine.Define.Instance.SetButtonEnable(m_btnReinforce, isCanLevelUp);
            m_strCost.text = (lv >= (int)data.MaxLv ? "MAX" : GameDefine.Define.Instance.NumberToSpecialUnit(cost.ToString()));
        }
        // Row 0 always shows its mana line. Other rows show it once unlocked, and a locked row
        // shows instead which level of the previous skill (m_index - 1) unlocks it.
        if (m_index == 0)
        {
            m_strImportant.text = Localization.Get("CostMP", new object[] { data.ManaPoint.At(lv - 1) });
            m_strImportant.color = Color.black;
            if (lv < (int)data.MaxLv)
                m_strImportant.text += " -> " + data.ManaPoint.At(lv);
        }
        else if (lv > 0)
        {
            m_strImportant.text = Localization.Get("CostMP", new object[] { data.ManaPoint.At(lv - 1) });
            m_strImportant.color = Color.black;
            if (lv < (int)data.MaxLv)
                m_strImportant.text += " -> " + data.ManaPoint.At(lv);
        }
        else
        {
            string name = Localization.Get("SkillName" + (m_index - 1).ToString("D2"));
            m_strImportant.text = Localization.Get("SkillGetLv", new object[] { name, data.GetLv });
            m_strImportant.color = Color.yellow;
        }
    }

    /// <summary>
    /// Unlocks the next skill at level 1 when it is still at 0, has a required level above 0, and
    /// this skill has reached that level. With a requirement of 5, raising this skill from 4 to 5
    /// unlocks it. The Skill panel is then shown again to redraw the new row.
    /// </summary>
    void InspectionOpenNextSkill()
    {
        int level = StaticData.SkillTable.Instance.GetLv(m_index + 1);
        if (level == 0)
        {
            StaticData.iSkill data = StaticData.SkillTable.Instance.GetInfo[m_index + 1];
            if (((int)data.GetLv > 0) && StaticData.SkillTable.Instance.GetLv(m_index) >= (int)data.GetLv)
            {
                StaticData.SkillTable.Instance.SetLv(m_index + 1, 1);
                GameDefine.Define.Instance.save_information("Bq");
                GameObject goSkill = GameLobby.Instance.panelLobby.GetTabPanel((int)UIPanelLobby.eTab.Skill);
                goSkill.GetComponent<UIPanelSkill>().Show();
            }
        }
    }

    // Callbacks ==================================================================================
    private void onClickReinforce(GameObject go)
    {
        StaticData.iSkill data = StaticData.SkillTable.Instance.GetInfo[m_index];
        int currentLv = StaticData.SkillTable.Instance.GetLv(m_index);
        // Locked or maxed skills cannot be raised, which matches the button state Initialize set.
        if (currentLv <= 0 || currentLv >= (int)data.MaxLv)
        {
            return;
        }
        if (GameDefine.Define._coin >= data.GetCost(currentLv - 1))
        {
            GameLobby.Instance.play_wave("upgrade");
            GameDefine.Define.Instance.Coin -= data.GetCost(currentLv - 1);
            StaticData.SkillTable.Instance.SetLv(m_index, (currentLv + 1));
            GameDefine.Define.Instance.save_information("Bq");
            UIPanelLobby._UpdateLabel = true;
            // Redraws the tab before the unlock check. If a skill is unlocked,
            // InspectionOpenNextSkill redraws again.
            GameLobby.Instance.panelLobby.EnablePanel(UIPanelLobby.eTab.Skill);
            // 다음 스킬단계 오픈
            if (m_index < (StaticData.SkillTable.Instance.GetInfo.Count - 1))
                InspectionOpenNextSkill();
        }
        else
        {
            GameLobby.Instance.play_wave("click_none");
        }
    }
}
