/*
 * Stage picker shown before play. Show builds the list of selectable stage numbers for one world,
 * reuses or clones rows for them, and selects one row. The selection happens either after a short
 * scroll via InvokeScrollValue or immediately when arriving from the left arrow. Stage numbers
 * step by 10 for the first ten entries and by 20 after that, and each world is a block of 1000
 * stage numbers. The static _LastSelectIndex and _LastSelectStage carry the choice across panel
 * instances. The arrow handler resets them and calls Show again, then AfterClickArrow snaps the
 * scroll view to the start or end.
 */
using GameDefine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIPanelSelectStage : UIPanelBasic
{
    #region --------------- Unity UI Data
    [SerializeField] GameObject m_btnBattle;
    [SerializeField] GameObject m_btnExit;
    [SerializeField] GameObject m_btnLeftArrow;
    [SerializeField] GameObject m_btnRightArrow;
    [SerializeField] UIPanel m_scrollView;
    [SerializeField] UIGrid m_grid;
    [SerializeField] GameObject m_obContent;
    [SerializeField] UILabel m_strFieldName;
    [SerializeField] UIScrollBar m_scrollBar;
    [SerializeField] UILabel m_strLeftFieldName;
    [SerializeField] UILabel m_strRightFieldName;
    #endregion

    #region --------------- Member Variable
    /// <summary>
    /// Stage number picked by the last stage click; Battle passes it to GamePlay.Initialize.
    /// </summary>
    int m_selectStage = 0;
    /// <summary>
    /// Position and clip offset captured in Start; AfterClickArrow uses them to return the view to
    /// its start.
    /// </summary>
    Vector3 m_position;
    Vector2 m_offset;
    /// <summary>
    /// Set by the left arrow so the next Show selects the last stage of the earlier world; Show
    /// clears it afterwards.
    /// </summary>
    bool m_isLeft;
    /// <summary>
    /// 0 means no arrow, 1 the left arrow and 2 the right arrow. AfterClickArrow reads it once and
    /// resets it to 0.
    /// </summary>
    int m_arrowButton;
    List<UIPanelSelectStageContent> m_arrContent = new List<UIPanelSelectStageContent>();
    List<int> m_arrStage = new List<int>();
    #endregion

    #region --------------- Static Member Variable
    /// <summary>
    /// Shared across instances. A value of -1 means nothing has been chosen yet, which makes Show
    /// pick from the player's progress.
    /// </summary>
    public static int _LastSelectIndex = -1;    
    public static int _LastSelectStage = -1;    
    #endregion

    #region --------------- UnityBasedFunction
    void Awake()
    {
        Define.Instance.AddClickEventListener(m_btnBattle, onClickButton);
        Define.Instance.AddClickEventListener(m_btnExit, onClickButton);
        Define.Instance.AddClickEventListener(m_btnLeftArrow, onClickStageArrow);
        Define.Instance.AddClickEventListener(m_btnRightArrow, onClickStageArrow);        
    }

    void Start()
    {
        UpdateLabel();

        m_position = m_scrollView.transform.localPosition;
        m_offset = m_scrollView.clipOffset;
    }
    #endregion

    #region --------------- Public Function
    public GameObject btnBattle 
    { 
        get { 
            return m_btnBattle;
        } 
    }

    public int Show(int lastStage)
    {
        // Set back to 0 in AfterClickArrow, which runs 0.22 seconds after Show.
        UIEventListener._OnClickEnabledTime = 10f;

        // lastStage is only replaced the first time; the value returned is the stage the list was
        // built around.
        if (_LastSelectStage < 0)
        {
            lastStage = _LastSelectStage = Define._stageNo.Int;
        }
        
        m_arrStage.Clear();
        m_selectStage = 0;

        int nWaveLv = lastStage;
        // In the player's current world, the list reaches up to 40 stage numbers ahead: 20 more
        // while progress within the world is below 980, and another 20 below 960. For example,
        // _stageNo 1500 gives nWaveLv 1540.
        if (GamePlay.Instance.GetWrdNo(lastStage) == GamePlay.Instance.GetWrdNo(Define._stageNo.Int))
        {
            if ((Define._stageNo.Int % 1000) < 980)
            {
                nWaveLv += 20;
            }
            if ((Define._stageNo.Int % 1000) < 960)
            {
                nWaveLv += 20;
            }
        }

        // Caps the value inside the last world, world 4.
        if(nWaveLv >= 5000)
        {
            nWaveLv = 4999;
        }
            
        // n is how many stage numbers to generate starting from 0. Below 100 they step by 10, so
        // nWaveLv 45 gives 5 entries (0 to 40). From 100 on, the steps become 20 after ten
        // entries, and the +5 covers that: 1540 gives 78 + 5 = 83, ending exactly at 1540.
        int n = (nWaveLv / 20) + 1;

        if (nWaveLv >= 100)
        {
            n += 5;
        }
        else
        {            
            n = (nWaveLv / 10) + 1; 
        }

        // Only numbers inside nWaveLv's world are kept; for example, world 1 keeps 1000, 1020 and
        // so on up to 1540, out of the 83 generated.
        var worldNum = (nWaveLv / 1000);        
        int startWave = worldNum * 1000;
        for (int i = 0, sn = 0; i < n; i++)
        {
            if (sn >= startWave)
            {
                m_arrStage.Add(sn);
            }
            sn += i < 10 ? 10 : 20;
        }

        // Coming from the left arrow, the last entry of the earlier world is selected.
        if(m_isLeft)
        {
            _LastSelectIndex = m_arrStage.Count - 1;
        }

        // New rows get the stage click listener once, at creation. Surplus rows from a longer
        // earlier list are hidden by the loop below instead of being destroyed.
        if (m_arrContent.Count < m_arrStage.Count)
        {
            for (int i = m_arrContent.Count, sn = 0; i < m_arrStage.Count; i++)
            {
                GameObject ob = i == 0 ? m_obContent : Instantiate(m_obContent);
                ob.name = i.ToString("D4");
                ob.transform.parent = m_obContent.transform.parent;
                ob.transform.localScale = Vector3.one;
                ob.transform.localPosition = Vector3.zero;
                UIPanelSelectStageContent content = ob.GetComponent<UIPanelSelectStageContent>();                
                m_arrContent.Add(content);
                ob.GetComponentInChildren<UISprite>().color = Define._stageNo.Int >= sn ? Color.white : Color.gray;
                Define.Instance.AddClickEventListener(ob, onClickStageNo);                
                sn += i < 10 ? 10 : 20;
            }
        }

        for (int i = 0; i < m_arrContent.Count; i++)
        {
            m_arrContent[i].gameObject.SetActive(i < m_arrStage.Count);
            if (m_arrContent[i].gameObject.activeSelf)
            {
                m_arrContent[i].Initialize(m_arrStage[i], i == m_selectStage);
            }            
        }

        m_grid.repositionNow = true;

        // With no remembered index, the last stage not above lastStage is chosen; for example,
        // lastStage 1530 picks 1520.
        int find = 0; 
        if (_LastSelectIndex < 0)
        {
            for (int i = 0; i < m_arrStage.Count; i++)
            {
                if (lastStage >= m_arrStage[i]) 
                {
                    _LastSelectIndex = i;
                    find = m_arrStage[i];
                }
            }
        }
        else
        {
            // Otherwise the remembered index is turned back into a stage number.
            find = IndexToStage(_LastSelectIndex);
        }

        // The normal path scrolls first and selects after a delay. The left-arrow path selects at
        // once, because AfterClickArrow moves the view to the end.
        if (!m_isLeft)
        {
            StartCoroutine(InvokeScrollValue(find));
        }
        else
        {
            onClickStageNo(m_arrContent[_LastSelectIndex].gameObject);
        }

        m_isLeft = false;

        UpdateLabel();        
        // Fires just after InvokeScrollValue's 0.2 second wait.
        Invoke("AfterClickArrow", .22f);
        return lastStage;
    }

    void AfterClickArrow()
    {
        // Right arrow (2) returns the view to its saved start. Left arrow (1) shifts it by 109.01
        // per listed stage, so 28 stages give 3052.28.
        if (m_arrowButton == 2)
        {
            m_scrollBar.value = 0;
            m_scrollView.transform.localPosition = m_position;
            m_scrollView.clipOffset = m_offset;
        }
        else if (m_arrowButton == 1)
        {
            float dest = m_arrStage.Count * 109.01f;
            m_scrollBar.value = 1;
            m_scrollView.transform.localPosition = new Vector3(-dest, m_position.y);
            m_scrollView.clipOffset = new Vector2(dest, m_offset.y);
        }

        m_arrowButton = 0;

        UIEventListener._OnClickEnabledTime = 0f;
    }

    /// <summary>
    /// StageToIndex returns a 1-based position, so the scroll value is (position + 2) / (rows + 1).
    /// For example, the 11th of 28 rows gives 13/29, about 0.45. It is forced to 0 while the
    /// remembered index is below 4, and capped at 1 when there are more than four rows.
    /// </summary>
    IEnumerator InvokeScrollValue(int findStage)
    {
        float offset = (1f / ( m_arrStage.Count + 1));
        float find = (StageToIndex(findStage) * offset);
        find += (offset * 2f);

        if (_LastSelectIndex < 4) 
        {
            find = 0;
        }

        yield return new WaitForSeconds(.2f);

        if (m_arrStage.Count > 4)
        {
            if (find > 1) find = 1;
        }

        m_scrollBar.value = find; 
        // The row is selected only after the wait, once the scroll value has been set.
        onClickStageNo(m_arrContent[_LastSelectIndex].gameObject);
    }

    string GetWorldName(int wrd)
    {
        return Localization.Get($"FieldName{wrd:D2}");
    }

    void UpdateLabel()
    {
        m_strFieldName.text = GetWorldName(GamePlay._SelectWorld);
        int wrd = GamePlay._SelectWorld;
        m_btnLeftArrow.SetActive(wrd > 0);
        // The right arrow needs the player to have reached a later world and the current world to
        // be below 4.
        m_btnRightArrow.SetActive(wrd < (Define._stageNo.Int / 1000) && wrd < 4);

        if (m_btnLeftArrow.activeSelf)
        {
            m_strLeftFieldName.text = GetWorldName(wrd - 1);
        }

        if(m_btnRightArrow.activeSelf)
        {
            m_strRightFieldName.text = GetWorldName(wrd + 1);
        }
    }

    /// <summary>
    /// Treats findInx as a 1-based position, so 3 gives m_arrStage[2]. Both 0 and 1 give the first
    /// entry, anything past the end gives the last, and an empty list gives 0.
    /// </summary>
    int IndexToStage(int findInx)
    {
        int nFind = 0;
        int i = 0;
        int n = 0;
        for (; i < m_arrStage.Count; i++)
        {
            nFind = m_arrStage[i];
            n = i + 1;
            if (n >= findInx) break;
        }
        return nFind;
    }

    /// <summary>
    /// Returns the 1-based position of the first entry at or above findStg; for example, 1030 in
    /// 1000, 1020, 1040 gives 3. A findStg of 0 or less gives 0, and one above every entry gives
    /// the count.
    /// </summary>
    int StageToIndex(int findStg)
    {
        int i = 0;
        int n = 0;
        int inx = 0;
        for (; i < m_arrStage.Count; i++)
        {
            if (inx >= findStg) break;
            inx = m_arrStage[i];
            n = i + 1;
        }
        return n;
    }
    #endregion      

    #region --------------- UIEvent
    void onClickButton(GameObject go)
    {
        GamePlay.Instance.play_wave("button03", 1);
        if (go == m_btnBattle)
        {
            // The coroutine runs on the GamePlay instance, not on this panel, before OnOut is
            // called.
            GamePlay.Instance.StartCoroutine(GamePlay.Instance.Initialize(m_selectStage));
            OnOut();
        }
        else if (go == m_btnExit)
        {
            // Exit returns to the lobby scene through a fade instead of closing the panel.
            AutoFade.LoadLevel("GameLobby", 0.1f, 0.01f, Color.black);
        }
    }

    void onClickStageNo(GameObject go)
    {
        GamePlay.Instance.play_wave("button03", 1);
        // Clicks on inactive rows (hidden, or beyond progress) are ignored before any focus
        // changes.
        for (int i = 0; i < m_arrContent.Count; i++)
        {
            if (go == m_arrContent[i].gameObject && m_arrContent[i].isActivity() == false)
            {
                return;
            }
        }
        for (int i = 0; i < m_arrContent.Count; i++)
        {
            if (go == m_arrContent[i].gameObject)
            {
                _LastSelectIndex = i;
                m_selectStage = m_arrContent[i].GetStageNo;
                m_arrContent[i].focus.SetActive(true);
                
                // Choosing a stage in another world switches the landscape and refreshes the world
                // and arrow labels.
                if(GamePlay._SelectWorld != m_selectStage / 1000)
                {                    
                    GamePlay.Instance.ChangeLandscape(m_selectStage / 1000);
                    UpdateLabel();                   
                }
            }
            else
            {
                m_arrContent[i].focus.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Moves one world at a time. Left aims just below the first listed stage, so Show builds the
    /// earlier world. Right adds 1000 to the last listed stage, capped at the player's progress:
    /// with a list of 1000 to 1540, left gives 999 and right gives 2540, or _stageNo if that is
    /// lower.
    /// </summary>
    void onClickStageArrow(GameObject go)
    {
        int move = ((m_arrStage[_LastSelectIndex] / 1000) * 1000);        
        int n = move;
        int find = m_arrStage[m_arrStage.Count - 1];
        if (go == m_btnLeftArrow)
        {
            m_isLeft = true;
            n = move - 1000;
            if (n < 0) n = 0;            

            find = m_arrStage[0] - 1;
        }
        else if (go == m_btnRightArrow)
        {
            n = move + 1000;
            int maxWrd = 5000; 
            if (n > maxWrd) n = maxWrd;

            find += 1000;
            if (find >= Define._stageNo.Int) find = Define._stageNo.Int;
        }

        // Resetting the index before Show makes it pick the selection from the new world's list.
        _LastSelectIndex = 0;
        _LastSelectStage = find;

        Show(find);
        // Set after Show returns; AfterClickArrow reads it when its delayed call fires.
        m_arrowButton = go == m_btnLeftArrow ? 1 : 2;
    }
    #endregion
}
