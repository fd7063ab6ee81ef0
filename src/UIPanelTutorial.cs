/*
 * Runs a step-by-step tutorial overlay that shows localized messages and a pointing finger over
 * buttons in the lobby and play scenes. Progress is packed into the int
 * GameDefine.Define._tutorialNo: the top byte holds the tutorial step, and four 4-bit fields mark
 * side tutorials as shown. ProgressTutorial reads the stored step and opens the matching screen.
 * From there the in-memory m_step advances through onClickOK (the message box's OK button) and
 * onClickDelegate (clicks on the button the finger points at). Only some steps are written back
 * with SetTutorialStep, so a restart resumes from the last step that was stored.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPanelTutorial : UIPanelBasic
{
    /// <summary>
    /// Set in Awake, so Instance is null until a panel has woken; a later panel overwrites it.
    /// </summary>
    private static UIPanelTutorial m_instance;

    [SerializeField]
    private GameObject m_obContent;

    //Panels
    [SerializeField]
    private GameObject m_obMsgBox;

    [SerializeField]
    private GameObject m_btnOK;

    [SerializeField]
    private GameObject m_obFinger;
    [SerializeField]
    private GameObject m_obFingerDrag;

    [SerializeField]
    private UILabel m_strContent;

    [SerializeField]
    private GameObject[] m_object;

    [SerializeField]
    private GameObject m_safeBlock;

    /// <summary>
    /// In-memory tutorial step; it runs ahead of the stored step, which is only updated at certain
    /// points.
    /// </summary>
    private int m_step;

    public static UIPanelTutorial Instance
    {
        get { return m_instance; }
    }

    // Use this for initialization
    void Awake()
    {
        m_instance = this;

        // OK on the message box goes to onClickOK, which advances steps that wait on reading a
        // message.
        GameDefine.Define.Instance.AddClickEventListener(m_btnOK, onClickOK);

        // Hides every finger anchor so only the one EnableFinger picks is visible; null entries
        // are allowed and skipped.
        for (int ix = 0; ix < m_object.Length; ix++)
        {
            if (m_object[ix] != null)
                m_object[ix].SetActive(false);
        }
        // Index 0 hides both fingers and clears the click hook.
        EnableFinger(0, null);
    }

    // Use this for initialization
    void Start()
    {
        // For stored steps 18 and 20, Start leaves the panel hidden as Awake set it.
        int step = GetTutorialStep();
        if (step != 18 && step != 20)
            ProgressTutorial();
    }

    void OnEnable()
    {
        // Starts unblocked; the block is only raised during an InvokeNext wait.
        m_safeBlock.SetActive(false);
        // If weapon slot 0 already holds a weapon (idnr above 0), the earlier steps are skipped by
        // storing step 15.
        if (StaticData.iWeapon.GetIdnr(0) > 0 && GetTutorialStep() < 15)
            SetTutorialStep(15);
    }

    void OnDisable()
    {
    }

    /// <summary>
    /// Reads the top byte of _tutorialNo. The uint mask widens the AND to long, so the shifted
    /// result is 0 to 255. For example, 0x0F000000 gives 15. A stored 0 is reported as step 1.
    /// </summary>
    public int GetTutorialStep()
    {
        // 4278190080 = 11111111'00000000'00000000'00000000
        int step = (int)((GameDefine.Define._tutorialNo & 4278190080) >> 24);
        if (step < 1)
            step = 1;
        return step;
    }
    /// <summary>
    /// Replaces only the top byte and keeps the low 24 bits, then saves. For example, step 16 with
    /// low bits 0x00100000 stores 0x10100000. The save_information call persists every change
    /// immediately.
    /// </summary>
    public void SetTutorialStep(int step)
    {
        // 16777215 = 00000000'11111111'11111111'11111111
        int retain = GameDefine.Define._tutorialNo & 16777215;
        GameDefine.Define._tutorialNo = (retain | (step << 24));
        GameDefine.Define.Instance.save_information("Za", false);
    }

    //Returns whether to be displayed the tutorial.
    public int GetTutorialEnableOfIndex(int index)
    {
        int ret = 0;
        // Each index selects one 4-bit field: index 0 is bits 20 to 23, 1 is bits 16 to 19, 2 is
        // bits 12 to 15, 3 is bits 8 to 11. Any other index returns 0, so that tutorial counts as
        // not yet shown.
        if (index == 0)
        {
            // 15728640 = 00000000'11110000'00000000'00000000
            ret = (GameDefine.Define._tutorialNo & 15728640) >> 20;
        }
        else if (index == 1)
        {
            // 983040 = 00000000'00001111'00000000'00000000
            ret = (GameDefine.Define._tutorialNo & 983040) >> 16;
        }
        else if (index == 2)
        {
            // 61440 = 00000000'00000000'11110000'00000000
            ret = (GameDefine.Define._tutorialNo & 61440) >> 12;
        }
        else if (index == 3)
        {
            // 3840 = 00000000'00000000'00001111'00000000
            ret = (GameDefine.Define._tutorialNo & 3840) >> 8;
        }
        return ret;
    }
    /// <summary>
    /// Clears the selected 4-bit field with the long mask, ORs in val shifted to that field, and
    /// saves. For example, index 2 with val 1 ORs in 4096. Only bits 12 to 15 are cleared before
    /// the OR. Other index values store nothing new but still save.
    /// </summary>
    public void SetTutorialEnableOfIndex(int index, int val)
    {
        if (index == 0)
        {
            // 4279238655 = 11111111'00001111'11111111'11111111
            int retain = (int)(GameDefine.Define._tutorialNo & 4279238655L);
            GameDefine.Define._tutorialNo = (retain | (val << 20));
        }
        else if (index == 1)
        {
            // 4293984255 = 11111111'11110000'11111111'11111111
            int retain = (int)(GameDefine.Define._tutorialNo & 4293984255L);
            GameDefine.Define._tutorialNo = (retain | (val << 16));
        }
        else if (index == 2)
        {
            // 4294905855 = 11111111'11111111'00001111'11111111
            int retain = (int)(GameDefine.Define._tutorialNo & 4294905855L);
            GameDefine.Define._tutorialNo = (retain | (val << 12));
        }
        else if (index == 3)
        {
            // 4294963455 = 11111111'11111111'11110000'11111111
            int retain = (int)(GameDefine.Define._tutorialNo & 4294963455L);
            GameDefine.Define._tutorialNo = (retain | (val << 8));
        }
        GameDefine.Define.Instance.save_information("Za", false);
    }

    /// <summary>
    /// Step 24 has no button hook; it ends once the field panel is open and shows page 1.
    /// </summary>
    void FixedUpdate()
    {
        if (m_step == 24 && GameLobby.Instance.isPanelEnable("PanelField"))
        {
            UIPanelField panelf = GameLobby.Instance.GetPanel<UIPanelField>("PanelField", true);
            if (panelf.GetPageNo() == 1)
            {
                m_step = 100;
                // Undoes the 100000 set when step 23 was acknowledged.
                UIEventListener._OnClickEnabledTime = 0;
                SetTutorialEnableOfIndex(3, 1);
                SetTutorialStep(100);
                m_obMsgBox.SetActive(false);
                m_obContent.SetActive(false);
                m_obFingerDrag.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Opens the tutorial screen for the stored step. tp shows the overlay (m_obContent) and rt
    /// shows the message box. A step without a case, or with a missing lobby or play instance, or
    /// with its side tutorial already marked, hides both.
    /// </summary>
    public void ProgressTutorial()
    {
        bool tp = false;
        bool rt = false;

        m_step = GetTutorialStep();
        switch (m_step)
        {
            case 1:
                if (GameLobby.Instance != null)
                {
                    //Start Game
                    m_strContent.text = Localization.Get("Tutorial01");
                    tp = true;
                    rt = true;
                }
                break;
            case 15:
                if (GameLobby.Instance != null)
                {
                    // Sets the in-memory step to 14 and runs onClickDelegate's step 14 case
                    // directly. That case points at the main battle button and moves m_step to 15,
                    // without showing a message.
                    m_step = 14;
                    onClickDelegate(m_btnOK);
                    tp = true;
                }
                break;
            case 16:
                if (GamePlay.Instance != null)
                {
                    UIPanelSelectStage panel = GamePlay.Instance.GetPanel<UIPanelSelectStage>("PanelSelectStage", true);
                    m_obMsgBox.SetActive(false);
                    EnableFinger(16, panel.btnBattle);
                    tp = true;
                }
                break;
            case 18:
                // Runs only while side-tutorial flag 0 is clear; step 19 sets it, so this message
                // appears once.
                if (GamePlay.Instance != null && GetTutorialEnableOfIndex(0) == 0)
                {
                    GameDefine.Define._isPause = true;
                    tp = true;
                    rt = true;
                    m_strContent.text = Localization.Get("Tutorial18");
                    // Fills mana to its maximum and saves it, then prepares ability button 0 so
                    // the next step can point at it.
                    GameDefine.Define._manaPoint.Int = CommonDefine.GetLastMaxManaPoint();
                    GameDefine.Define.Instance.save_information("Bs", false);
                    GamePlay.Instance.panelPlay.GetAbilityButton(0).InitializeAbility();
                    GamePlay.Instance.panelPlay.ActivityAbilityButton();
                    GamePlay.Instance.panelPlay.UpdateLabel();
                }
                break;
            case 20:
                if (GamePlay.Instance != null && GetTutorialEnableOfIndex(1) == 0)
                {
                    GameDefine.Define._isPause = true;
                    tp = true;
                    rt = true;
                    m_strContent.text = Localization.Get("Tutorial20");
                }
                break;
            case 21:
                if (GameLobby.Instance != null && GetTutorialEnableOfIndex(2) == 0)
                {
                    tp = true;
                    rt = true;
                    m_strContent.text = Localization.Get("Tutorial21");
                }
                break;
            case 23:
                if (GameLobby.Instance != null && GetTutorialEnableOfIndex(3) == 0)
                {
                    tp = true;
                    rt = true;
                    m_strContent.text = Localization.Get("Tutorial23");
                }
                break;
        }
        // Both objects are set on every call, so a step with no matching case hides the tutorial.
        m_obContent.SetActive(tp);
        m_obMsgBox.SetActive(rt);
    }

    /// <summary>
    /// True while the overlay object itself is active, whatever the message box state.
    /// </summary>
    public bool isActivityTutorial()
    {
        return m_obContent.activeSelf;
    }

    /// <summary>
    /// ix is both the step number and the index into m_object, so m_object must have an entry for
    /// every step passed here.
    /// </summary>
    private void EnableFinger(int ix, GameObject hookBtn)
    {
        if (ix == 0)
        {
            m_obFingerDrag.SetActive(false);
            m_obFinger.SetActive(false);
            UIEventListener._HookObject = null;
        }
        else
        {
            if (m_object[ix] != null)
            {
                // Registers hookBtn and onClickDelegate in UIEventListener's static hook fields;
                // index 0 sets the hook object back to null.
                UIEventListener._HookObject = hookBtn;
                UIEventListener._HookDelegate = onClickDelegate;
                m_object[ix].SetActive(true);
                // Reparents the finger under the step's anchor and resets its local position and
                // scale, so it sits on that anchor.
                m_obFinger.transform.parent = m_object[ix].transform;
                m_obFinger.transform.localPosition = Vector3.zero;
                m_obFinger.transform.localScale = Vector3.one;
                m_obFinger.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Handles OK on the message box for steps that show a message. It hides the box and points the
    /// finger at the next target, or ends the tutorial. Steps without a case ignore the click.
    /// </summary>
    private void onClickOK(GameObject go)
    {
        switch (m_step)
        {
            case 1: //Start Game >>> Shop
                m_step = 2;
                m_obMsgBox.SetActive(false);
                EnableFinger(2, GameLobby.Instance.panelLobby.GetTabMenu((int)UIPanelLobby.eTab.Weapon));
                break;
            case 3: //Shop >>> Exit
                m_step = 4;
                m_obMsgBox.SetActive(false);
                EnableFinger(4, GameLobby.Instance.panelLobby.btnExit);
                break;
            // Same as onClickDelegate's step 5 case: it shows Tutorial06 and moves to step 6.
            case 5:
                EnableFinger(0, null);
                m_strContent.text = Localization.Get("Tutorial06");
                m_step = 6;
                m_obMsgBox.SetActive(true);
                break;
            case 6: //Description >>> Field
                {
                    UIPanelField panelF = GameLobby.Instance.GetPanel<UIPanelField>("PanelField", true);
                    m_step = 7;
                    m_obMsgBox.SetActive(false);
                    EnableFinger(7, panelF.GetMaterialButton(0));
                }
                break;
            case 12:
                {
                    UIPanelMakingDone panelW = GameLobby.Instance.GetPanel<UIPanelMakingDone>("PanelMakingDone", true);
                    m_step = 13;
                    m_obMsgBox.SetActive(false);
                    EnableFinger(13, panelW.btnExit);
                }
                break;
            // Step 16 in onClickDelegate already stored step 100, so this case only unpauses and
            // hides everything.
            case 17:
                GameDefine.Define._isPause = false;
                m_obMsgBox.SetActive(false);
                m_obContent.SetActive(false);
                EnableFinger(0, null);
                break;
            case 18:
                m_step = 19;
                m_obMsgBox.SetActive(false);
                EnableFinger(19, GamePlay.Instance.panelPlay.GetAbilityButton(0).gameObject);
                break;
            // Marks side tutorial 1 as shown and stores 100, so the step 20 message is not shown
            // again.
            case 20:
                SetTutorialEnableOfIndex(1, 1);
                SetTutorialStep(100);
                GameDefine.Define._isPause = false;
                m_obMsgBox.SetActive(false);
                m_obContent.SetActive(false);
                EnableFinger(0, null);
                break;
            case 21:
                m_step = 22;
                m_obMsgBox.SetActive(false);
                EnableFinger(22, GameLobby.Instance.panelLobby.GetTabMenu((int)UIPanelLobby.eTab.Relic));
                GameLobby.Instance.ClosePanelAll();
                break;
            // Step 24 ends in FixedUpdate and not on a click.
            case 23:
                m_step = 24;
                m_obMsgBox.SetActive(false);
                m_obFingerDrag.SetActive(true);
                // UIEventListener._OnClickEnabledTime is set to 100000 here; FixedUpdate sets it
                // back to 0 when step 24 ends.
                UIEventListener._OnClickEnabledTime = 100000;
                break;
        }
    }
    /// <summary>
    /// Runs when the hooked button is clicked. Most cases clear or move the finger and either show
    /// the next message or point at the next button. Steps without a case ignore the click.
    /// </summary>
    private void onClickDelegate(GameObject go)
    {
        switch (m_step)
        {
            case 2: //Shop
                EnableFinger(0, null);
                m_strContent.text = Localization.Get("Tutorial03");
                m_step = 3;
                m_obMsgBox.SetActive(true);
                break;
            case 4:
                {
                    UIPanelMain panel = GameLobby.Instance.panelLobby.GetTabPanel((int)UIPanelLobby.eTab.Main).GetComponent<UIPanelMain>();
                    m_step = 5;
                    EnableFinger(5, panel.btnField);
                    break;
                }
            case 5: //Field
                EnableFinger(0, null);
                m_strContent.text = Localization.Get("Tutorial06");
                m_step = 6;
                m_obMsgBox.SetActive(true);
                break;
            case 7: //Description
                {
                    UIPanelField panelF = GameLobby.Instance.GetPanel<UIPanelField>("PanelField", true);
                    m_step = 8;
                    m_obMsgBox.SetActive(false);
                    EnableFinger(8, panelF.GetMaterialButton(1));
                }
                break;
            // The finger hides at once; InvokeNext moves to step 9 after 2 seconds.
            case 8: //Materail
                m_obFinger.SetActive(false);
                StartCoroutine(InvokeNext(9, 2.0f));
                break;
            case 9: //>>> Shop
                m_step = 10;
                m_obMsgBox.SetActive(false);
                EnableFinger(10, GameLobby.Instance.panelLobby.GetTabMenu((int)UIPanelLobby.eTab.Weapon));
                break;
            case 10:
                {
                    UIPanelWeapon panel = GameLobby.Instance.panelLobby.GetTabPanel((int)UIPanelLobby.eTab.Weapon).GetComponent<UIPanelWeapon>();
                    m_step = 11;
                    m_obMsgBox.SetActive(false);
                    EnableFinger(11, panel.GetContent(0).btnProduction);
                }
                break;
            case 11:
                {
                    EnableFinger(0, null);
                    // Step 15 is stored before the 3.5-second wait ends, so a restart during the
                    // wait resumes at step 15.
                    StartCoroutine(InvokeNext(12, 3.5f));
                    SetTutorialStep(15);
                }
                break;
            case 13:
                m_step = 14;
                m_obMsgBox.SetActive(false);
                EnableFinger(14, GameLobby.Instance.panelLobby.btnExit);
                break;
            case 14: //Exit >>> Main
                {
                    UIPanelMain panel = GameLobby.Instance.panelLobby.GetTabPanel((int)UIPanelLobby.eTab.Main).GetComponent<UIPanelMain>();
                    m_step = 15;
                    EnableFinger(15, panel.btnBattle);
                    break;
                }
            case 15:
                EnableFinger(0, null);
                SetTutorialStep(16);
                break;
            // Pauses play for the Tutorial17 message and stores 100; OK at step 17 unpauses.
            case 16:
                GameDefine.Define._isPause = true;
                EnableFinger(0, null);
                m_strContent.text = Localization.Get("Tutorial17");
                m_step = 17;
                m_obMsgBox.SetActive(true);
                SetTutorialStep(100);
                break;
            // Marks side tutorial 0 as shown, so the step 18 message is not shown again, then
            // closes the tutorial.
            case 19:
                SetTutorialEnableOfIndex(0, 1);
                SetTutorialStep(100);
                GameDefine.Define._isPause = false;
                m_obMsgBox.SetActive(false);
                m_obContent.SetActive(false);
                EnableFinger(0, null);
                break;
            // Marks side tutorial 2 as shown and stores 100, closing the tutorial.
            case 22:
                SetTutorialEnableOfIndex(2, 1);
                SetTutorialStep(100);
                m_obMsgBox.SetActive(false);
                m_obContent.SetActive(false);
                EnableFinger(0, null);
                break;
        }
    }
    /// <summary>
    /// Runs as a coroutine: m_safeBlock is shown during the wait, then the step for next is
    /// applied. Only 9 and 12 have cases; any other value just waits and lowers the block.
    /// </summary>
    IEnumerator<YieldInstruction> InvokeNext(int next, float waitTime)
    {
        m_safeBlock.SetActive(true);
        yield return new WaitForSeconds(waitTime);
        if (next == 9)
        {
            UIPanelField panelF = GameLobby.Instance.GetPanel<UIPanelField>("PanelField", true);
            m_step = 9;
            m_obMsgBox.SetActive(false);
            EnableFinger(9, panelF.btnExit);
            SetTutorialStep(15);
        }
        else if (next == 12)
        {
            m_strContent.text = Localization.Get("Tutorial12");
            m_step = 12;
            m_obMsgBox.SetActive(true);
        }
        m_safeBlock.SetActive(false);
    }
}
