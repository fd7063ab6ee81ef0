/*
 * Drives one of six skill buttons, picked by m_index 0 to 5, whose timers live in the shared
 * _skillCooltime and _skillKeeptime arrays as DateTime.ToBinary stamps, with 0 meaning inactive. A
 * repeating 0.1-second UpdateTime shows the remaining duration of a timed buff first and otherwise
 * the remaining cooldown. When the cooldown ends it re-enables the button through
 * ActivityAbilityButton. Skills 2 and 5 are area skills started by holding the button until an
 * area is shown and then releasing, while the others start on click. RunAbility checks and spends
 * mana, stamps the cooldown, applies the effect for the index, and for buffs 1, 3 and 4 also
 * stamps the buff time; each stamp is saved under its own key.
 */
using System;
using UnityEngine;
using EasyMotion2D;
using StaticData;

public class UIAbility : MonoBehaviour
{
    [SerializeField]
    private UISprite m_progress;
    [SerializeField]
    private UISprite m_foreground;
    [SerializeField]
    private UILabel m_strRemainTime;
    [SerializeField]
    private UILabel m_strManaPoint;
    /// <summary>
    /// Selects both the skill row and this button's slot in the shared timer arrays.
    /// </summary>
    [SerializeField]
    private int m_index;                // [0~5]

    #region private global
    private iSkill m_data;
    /// <summary>
    /// Captured once when the skill data is first cached; used 1-based to index ManaPoint and
    /// Point.
    /// </summary>
    private int m_Lv;
    /// <summary>
    /// Above zero only while an area-skill button is held; UpdateTime advances it by 0.1 per tick.
    /// </summary>
    private float m_timerPress;
    /// <summary>
    /// Base buff duration in seconds, set by RunAbility for skills 1, 3 and 4 and read by the
    /// buff-time display.
    /// </summary>
    private float m_maxKeepTime;
    #endregion

    void Awake()
    {
        // Listeners are registered once per object, before the first OnEnable.
        GameDefine.Define.Instance.AddClickEventListener(gameObject, onClickSkillRun);
        GameDefine.Define.Instance.AddPressEventListener(gameObject, onPressSkillRun);
    }

    void Start()
    {
        GetData();
    }

    /// <summary>
    /// Each enable wipes this slot's buff time and cooldown and saves both, so any running timer is
    /// dropped when the button is shown again.
    /// </summary>
    void OnEnable()
    {
        m_timerPress = 0.0f;
        m_strRemainTime.text = string.Empty;
        GameDefine.Define._skillKeeptime.SetAt(m_index, 0);
        GameDefine.Define.Instance.save_information("Cc");
        GameDefine.Define._skillCooltime.SetAt(m_index, 0);
        GameDefine.Define.Instance.save_information("Bw");
        // First tick after 0.1 s, then every 0.1 s until OnDisable.
        InvokeRepeating("UpdateTime", 0.1f, 0.1f);
    }

    void OnDisable()
    {
        // Cancels every Invoke on this behaviour, including a pending EndedAbility.
        CancelInvoke();
    }

    /// <summary>
    /// Returns null until the skill's level is above zero; after that the row is cached and the
    /// button is set up once, and later level changes do not update m_Lv.
    /// </summary>
    private iSkill GetData()
    {
        if(null == m_data)
        {
            int skillLv = SkillTable.Instance.GetLv(m_index);
            if (skillLv > 0)
            {
                m_Lv = skillLv;
                m_progress.fillAmount = 1.0f;
                m_foreground.color = Color.white;
                m_data = SkillTable.Instance.GetInfo[m_index];
                m_strManaPoint.text = m_data.ManaPoint.At(m_Lv - 1).ToString();
                UpdateTime();
                ActivityAbilityButton();
            }
        }
        return m_data;
    }

    // 0.1초 타이머틱 잡음
    private void UpdateTime()
    {
        // With the press starting at 0.02 the value goes 0.12 and then 0.22, so the area is shown
        // on the second tick of holding, and the before-and-after check makes it fire only once
        // per hold.
        if(m_timerPress > 0.0f)
        {
            if (InputHelper.IsPress)
            {
                float value = m_timerPress;
                m_timerPress += 0.1f;
                // 0.2초 이상 스킬이 눌려지면 드로잉 스킬 바운더리 표시하기
                if (value < 0.2f && m_timerPress >= 0.2f)
                {
                    GamePlay.Instance.EnableAbilityArea(true, m_index);
                }
            }
        }
        // 지속형 시간
        long ixkeep = GameDefine.Define._skillKeeptime.At(m_index);
        // An active buff time takes priority and returns early, so the cooldown display waits
        // until the buff runs out.
        if(ixkeep != 0)
        {
            // The red channel acts as a flag so the color is only assigned when it changes from
            // the gray cooldown look.
            if (m_foreground.color.r < 1.0f)
            {
                m_foreground.color = Color.white;
            }
            TimeSpan timeSpan = GameDefine.Define.Instance.DeltaTime(ixkeep, DateTime.Now.ToBinary());
            // For example, a 30-second buff 12.4 s in gives (int)17.6 = 17, shown as "00:17" with
            // fill 1 - 12.4/30, about 0.59, so the bar drains during the buff.
            int remainTimeSec = (int)(m_maxKeepTime - timeSpan.TotalSeconds);
            if (remainTimeSec > 0)
            {
                int remainMin = remainTimeSec / 60;
                int remainSec = remainTimeSec - (remainMin * 60);
                if (remainMin <= 0) remainMin = 0;
                if (remainSec <= 0) remainSec = 0;
                m_strRemainTime.text = string.Format("{0:00}:{1:00}", remainMin, remainSec);
                m_progress.fillAmount = (float)(1.0f - (timeSpan.TotalSeconds / m_maxKeepTime));
            }
            else
            {
                m_strRemainTime.text = "00:00";
                m_progress.fillAmount = 0.0f;
                // Truncation gives 0 for up to a second past the end, so the slot is only cleared
                // once at least a second past; the recursive call then drops to the cooldown
                // branch because the buff time is now 0.
                if (remainTimeSec != 0)
                {
                    GameDefine.Define._skillKeeptime.SetAt(m_index, 0);
                    GameDefine.Define.Instance.save_information("Cc");
                    UpdateTime();
                }
            }
            return;
        }
        // 쿨타임 처리
        long ix = GameDefine.Define._skillCooltime.At(m_index);
        if (ix != 0)
        {
            if (m_foreground.color.r >= 1.0f)
            {
                m_foreground.color = Color.gray;
            }
            TimeSpan timeSpan = GameDefine.Define.Instance.DeltaTime(ix, DateTime.Now.ToBinary());
            // Elapsed seconds are truncated before subtracting; a 60-second cooldown 45.7 s in
            // leaves 15, shown as "00:15", while the fill rises to 45.7/60, about 0.76.
            int remainTimeSec = (int)(GetData().Cooltime - (int)timeSpan.TotalSeconds);
            if(remainTimeSec > 0)
            {
                int remainMin = remainTimeSec / 60;
                int remainSec = remainTimeSec - (remainMin * 60);
                if (remainMin <= 0) remainMin = 0;
                if (remainSec <= 0) remainSec = 0;
                m_strRemainTime.text = string.Format("{0:00}:{1:00}", remainMin, remainSec);
                m_progress.fillAmount = (float)(timeSpan.TotalSeconds / (float)GetData().Cooltime);
            }
            else
            {
                m_strRemainTime.text = "00:00";
                m_progress.fillAmount = 1.0f;
                // When the cooldown is cleared, the label is emptied and ActivityAbilityButton
                // decides whether the button is usable on current mana.
                if (remainTimeSec != 0)
                {
                    m_strRemainTime.text = string.Empty;
                    GameDefine.Define._skillCooltime.SetAt(m_index, 0);
                    GameDefine.Define.Instance.save_information("Bw");
                    UpdateTime();
                    ActivityAbilityButton();
                }
            }
            return;
        }
    }

    /// <summary>
    /// Clears both timers for this slot only when the skill is learned; m_maxKeepTime and the
    /// foreground color are left as they are.
    /// </summary>
    public void InitializeAbility()
    {
        if(null != GetData())
        {
            GameDefine.Define._skillCooltime.SetAt(m_index, 0);
            GameDefine.Define._skillKeeptime.SetAt(m_index, 0);
            GameDefine.Define.Instance.save_information("Bw");
            GameDefine.Define.Instance.save_information("Cc");
            m_strRemainTime.text = string.Empty;
            m_progress.fillAmount = 1.0f;
        }
    }

    /// <summary>
    /// Only acts when no cooldown is running; then the button is enabled exactly when mana covers
    /// the cost at the current level, and stays unchanged during a cooldown.
    /// </summary>
    public void ActivityAbilityButton()
    {
        if(GetData() != null)
        {
            int manaPoint = GetData().ManaPoint.At(m_Lv - 1);
            // 지속형이 아닌경우 쿨타임 체크
            if (GameDefine.Define._skillCooltime.At(m_index) == 0)
            {
                GameDefine.Define.Instance.SetButtonEnable(gameObject, GameDefine.Define._manaPoint.Int >= manaPoint);
                UpdateTime();
            }
        }
    }

    /// <summary>
    /// Runs from Invoke once the effect animation delay has passed; it lifts the pause for skills
    /// 0, 2 and 5, and skills 2 and 5 deal their effect here at the area position.
    /// </summary>
    private void EndedAbility()
    {
        switch (m_index)
        {
            case 0: GamePlay.Instance.EnableGamePause(false); break;
            case 1: break;
            case 2:
                GamePlay.Instance.EnableGamePause(false);
                GamePlay.Instance.AbilityLightningStormApply(GamePlay.Instance.m_obAbilityArea.transform.localPosition, null);
                break;
            case 3: break;
            case 4: break;
            case 5:
                GamePlay.Instance.EnableGamePause(false);
                GamePlay.Instance.AbilityMeteoApply(GamePlay.Instance.m_obAbilityArea.transform.localPosition, null);
                break;
        }
    }

    /// <summary>
    /// Requires GetData() to be non-null, since it dereferences it without checking.
    /// </summary>
    private void RunAbility()
    {
        // 스킬 2, 스킬5의 경우는 드로잉 범위안에서 스킬 사용이 가능함
        if (m_index == 2 || m_index == 5)
        {
            if (false == GamePlay.Instance.isAreaAbilityRange())
                return;
        }
        // 마나포인트 소모
        int manaPoint = GetData().ManaPoint.At(m_Lv - 1);
        // Not enough mana returns before anything is spent or stamped.
        if (GameDefine.Define._manaPoint.Int < manaPoint)
            return;
        GameDefine.Define._manaPoint.Int -= manaPoint;
        GameDefine.Define.Instance.save_information("Bs");
        // 실행
        GameDefine.Define._skillCooltime.SetAt(m_index, DateTime.Now.ToBinary());
        GameDefine.Define.Instance.save_information("Bw");
        // Called after the mana deduction so it sees the new total.
        GamePlay.Instance.panelPlay.ActivityAbilityButton();

        switch (m_index)
        {
            // HP 회복
            case 0:
                {
                    // Play is paused while the heal animates and resumed by EndedAbility 1.5 s
                    // later.
                    GamePlay.Instance.EnableGamePause(true);
                    int hpRegene = GetData().Point.At(m_Lv - 1);
                    var arr = GamePlay.Instance.arrClient;
                    for (int i = 0; i < arr.Count; i++)
                    {
                        if (arr[i].GetCltType == GClient.eType.Sword)
                        {
                            GClient clt = arr[i];
                            if (clt.isAlive(GClient.eType.Sword))
                            {
                                GameObject obj = GamePlay.Instance.CreateObjectOfPool("EffAbility00", null);
                                obj.GetComponent<OnceAnimation>().initialize(false);
                                obj.transform.localPosition = clt.transform.localPosition;
                                // The heal is clamped to the maximum; with 80 of 100 and a heal of
                                // 30 the result is 100.
                                clt.defPoint += hpRegene;
                                if (clt.defPoint > clt.defPointMax)
                                    clt.defPoint = clt.defPointMax;
                                (clt as GSword).UpdateHPGauge();
                            }
                        }
                    }
                    GamePlay.Instance.play_wave("skill00");
                    Invoke("EndedAbility", 1.5f);
                }
                break;
            // 공격력 증가
            case 1:
                {
                    // 버프가 걸리는 시간을 구한다
                    m_maxKeepTime = CommonDefine.GetLastAbilityKeeptime(iWeapon.eMagic.AuraBladeTime, 0, 0, 0, 0);
                    // The button's timer uses the base duration with no magic, while each living
                    // sword's own timer below also passes its two magic slots.
                    var arr = GamePlay.Instance.arrClient;
                    for (int i = 0; i < arr.Count; i++)
                    {
                        if (arr[i].GetCltType == GClient.eType.Sword)
                        {
                            GSword clt = arr[i] as GSword;
                            if (clt.isAlive(GClient.eType.Sword))
                            {
                                clt.CreateAbilityEff(1);
                                int magicType1 = clt.GetMagicType(0);
                                int magicPoint1 = clt.GetMagicPoint(0);
                                int magicType2 = clt.GetMagicType(1);
                                int magicPoint2 = clt.GetMagicPoint(1);
                                clt.timerAuraBlade = CommonDefine.GetLastAbilityKeeptime(iWeapon.eMagic.AuraBladeTime, magicType1, magicPoint1, magicType2, magicPoint2);
                            }
                        }
                    }
                    GamePlay.Instance.play_wave("skill01");
                    // This stamp makes UpdateTime show the buff countdown using m_maxKeepTime.
                    GameDefine.Define._skillKeeptime.SetAt(m_index, DateTime.Now.ToBinary());
                    GameDefine.Define.Instance.save_information("Cc");
                }
                break;
            // 폭풍우
            case 2:
                {
                    // Only the animation starts here; the storm's effect is applied by
                    // EndedAbility after 1.5 s at the area's position.
                    GamePlay.Instance.EnableGamePause(true);
                    GameObject obj = GamePlay.Instance.CreateObjectOfPool("EffAbility02", null);
                    obj.GetComponent<OnceAnimation>().initialize(false);
                    obj.transform.localPosition = GamePlay.Instance.m_obAbilityArea.transform.localPosition;
                    GamePlay.Instance.play_wave("skill02");
                    Invoke("EndedAbility", 1.5f);
                }
                break;
            // 명중률 증가
            case 3:
                {
                    // Same pattern as skill 1 with the EagleEye duration and each sword's
                    // eagle-eye timer.
                    m_maxKeepTime = CommonDefine.GetLastAbilityKeeptime(iWeapon.eMagic.EagleEyeTime, 0, 0, 0, 0);
                    var arr = GamePlay.Instance.arrClient;
                    for (int i = 0; i < arr.Count; i++)
                    {
                        if (arr[i].GetCltType == GClient.eType.Sword)
                        {
                            GSword clt = arr[i] as GSword;
                            if (clt.isAlive(GClient.eType.Sword))
                            {
                                clt.CreateAbilityEff(3);
                                int magicType1 = clt.GetMagicType(0);
                                int magicPoint1 = clt.GetMagicPoint(0);
                                int magicType2 = clt.GetMagicType(1);
                                int magicPoint2 = clt.GetMagicPoint(1);
                                clt.timerEagleEyes = CommonDefine.GetLastAbilityKeeptime(iWeapon.eMagic.EagleEyeTime, magicType1, magicPoint1, magicType2, magicPoint2);
                            }
                        }
                    }
                    GamePlay.Instance.play_wave("skill01");
                    GameDefine.Define._skillKeeptime.SetAt(m_index, DateTime.Now.ToBinary());
                    GameDefine.Define.Instance.save_information("Cc");
                }
                break;
            // 공속 증가
            case 4:
                {
                    // Same pattern as skill 1 with the MotalBlade duration and each sword's timer.
                    m_maxKeepTime = CommonDefine.GetLastAbilityKeeptime(iWeapon.eMagic.MotalBladeTime, 0, 0, 0, 0);
                    var arr = GamePlay.Instance.arrClient;
                    for (int i = 0; i < arr.Count; i++)
                    {
                        if (arr[i].GetCltType == GClient.eType.Sword)
                        {
                            GSword clt = arr[i] as GSword;
                            if (clt.isAlive(GClient.eType.Sword))
                            {
                                clt.CreateAbilityEff(4);
                                int magicType1 = clt.GetMagicType(0);
                                int magicPoint1 = clt.GetMagicPoint(0);
                                int magicType2 = clt.GetMagicType(1);
                                int magicPoint2 = clt.GetMagicPoint(1);
                                clt.timerMotalBlade = CommonDefine.GetLastAbilityKeeptime(iWeapon.eMagic.MotalBladeTime, magicType1, magicPoint1, magicType2, magicPoint2);
                            }
                        }
                    }
                    GamePlay.Instance.play_wave("skill01");
                    GameDefine.Define._skillKeeptime.SetAt(m_index, DateTime.Now.ToBinary());
                    GameDefine.Define.Instance.save_information("Cc");
                }
                break;
            // 메테오
            case 5:
                {
                    GamePlay.Instance.EnableGamePause(true);
                    GameObject obj = GamePlay.Instance.CreateObjectOfPool("EffAbility05", null);
                    obj.GetComponent<OnceAnimation>().initialize(false);
                    obj.transform.localPosition = GamePlay.Instance.m_obAbilityArea.transform.localPosition;
                    GamePlay.Instance.play_wave("skill05");
                    // The meteor's effect lands after 0.8 s, sooner than the storm's 1.5 s.
                    Invoke("EndedAbility", 0.8f);
                }
                break;
        }

        ActivityAbilityButton();
    }

    private void onClickSkillRun(GameObject go)
    {
        // 스킬 2, 스킬5는 드로잉 범위 실행에서만 사용
        if (m_index == 2 || m_index == 5)
        {
            GamePlay.Instance.panelPlay.ShowDrawSkillMessage();
            return;
        }

        if (GameDefine.Define._skillCooltime.At(m_index) != 0)
            return;

        // Mana is checked inside RunAbility, so a click with too little mana does nothing.
        RunAbility();
    }

    private void onPressSkillRun(GameObject go, bool isPress)
    {
        // 스킬2, 스킬5 스킬은 0.2초이상 연속 실행만 가능함
        if (m_index != 2 && m_index != 5)
            return;

        if (GameDefine.Define._skillCooltime.At(m_index) != 0)
            return;
        int manaPoint = GetData().ManaPoint.At(m_Lv - 1);
        // With too little mana both press and release are ignored, so no area is shown and nothing
        // runs.
        if (GameDefine.Define._manaPoint.Int >= manaPoint)
        {
            if (isPress)
            {
                // Starting just above zero turns on the hold counting in UpdateTime.
                m_timerPress = 0.02f;
            }
            else
            {
                m_timerPress = 0.0f;
                // The skill only runs if the hold lasted long enough to show the area; RunAbility
                // still checks that the target is in range before hiding the area.
                if (GamePlay.Instance.m_obAbilityArea.activeSelf)
                {
                    RunAbility();
                    GamePlay.Instance.EnableAbilityArea(false, m_index);
                }
            }
        }
    }
}
