/*
 * Builds the rune tab of the lobby. Show refills the equipped-rune slot icons from the rune
 * records, clones content rows under the template's parent, and hands each row an index so it can
 * fill itself in. The number of visible slots and buy buttons follows Define._runeSlotCount, which
 * moves from 3 to 4 to 5 as slots are bought. Buying goes through onClickBuySlot, which checks the
 * gem balance and opens a confirm box. Its OK callback deducts the gems, raises the slot count,
 * saves, and calls Show again to redraw.
 */
using GameDefine;
using System.Collections.Generic;
using UnityEngine;

public class UIPanelRune : MonoBehaviour
{
    #region --------------- Unity UI Data
    [SerializeField] UIGrid m_grid;
    [SerializeField] GameObject m_obContent;
    [SerializeField] UILabel m_strRunePieceCount;
    [SerializeField] UILabel m_strEmpty;
    [SerializeField] UISprite[] m_runeEquip;
    [SerializeField] GameObject m_btnBuySlot4;
    [SerializeField] GameObject m_btnBuySlot5;    
    #endregion

    #region --------------- Member Variable
    /// <summary>
    /// Row objects created so far, where entry 0 is the template m_obContent itself. The list only
    /// grows, so rows survive between calls to Show.
    /// </summary>
    List<GameObject> m_arrContent = new List<GameObject>();
    #endregion

    #region --------------- UnityBasedFunction
    /// <summary>
    /// Both buy buttons share one handler, which tells them apart by the GameObject it is passed.
    /// </summary>
    void Awake()
    {
        Define.Instance.AddClickEventListener(m_btnBuySlot4, onClickBuySlot);
        Define.Instance.AddClickEventListener(m_btnBuySlot5, onClickBuySlot);        
    }
    void Start()
    {
        
    }
    #endregion

    #region --------------- Public Function

    public void Show()
    {
        // All five slot icons are blanked first, so a rune that was unequipped leaves its slot
        // empty after the refill below.
        for (int i = 0; i < 5; i++)
        {
            m_runeEquip[i].spriteName = string.Empty;
        }

        List<int> rune = new List<int>();

        // j counts the equipped runes found so far, so equipped icons fill the slots from the left
        // in record order. Records with idnr 0 or less are empty and are skipped entirely.
        for (int i = 0, j = 0; i < Define._rune.GetSize(); i++)
        {
            int idnr = StaticData.iRune.GetIdnr(i);
            if (idnr > 0)
            {
                rune.Add(idnr);                

                if (StaticData.iRune.GetEquip(i) > 0)
                {
                    // Sprite names are zero-padded from idnr - 1; for example, idnr 3 gives
                    // rune02.
                    m_runeEquip[j++].spriteName = "rune" + (idnr - 1).ToString("D2");
                }
            }
        }

        m_obContent.SetActive(rune.Count > 0);
        m_strEmpty.gameObject.SetActive(!m_obContent.activeSelf);
        UpdateLabel();

        // Only the next slot for sale gets a button: at 3 slots the 4th-slot button shows, at 4
        // slots the 5th, and at 5 slots neither.
        m_btnBuySlot4.SetActive(Define._runeSlotCount.Int == 3);
        m_btnBuySlot5.SetActive(Define._runeSlotCount.Int == 4);
        m_runeEquip[3].transform.parent.gameObject.SetActive(Define._runeSlotCount.Int > 3);
        m_runeEquip[4].transform.parent.gameObject.SetActive(Define._runeSlotCount.Int > 4);

        if (m_btnBuySlot4.activeSelf) 
        {
            m_btnBuySlot4.GetComponentInChildren<UILabel>().text = "x100";
        }
        if(m_btnBuySlot5.activeSelf)
        {
            m_runeEquip[4].transform.parent.gameObject.SetActive(false);
            m_btnBuySlot5.GetComponentInChildren<UILabel>().text = "x300";
        }

        if (rune.Count == 0)
        {
            return;
        }
        // Rows are only ever added, never removed. Each row is then handed its list position as
        // the rune record index to read.
        if (m_arrContent.Count < rune.Count)
        {
            for (int i = m_arrContent.Count; i < rune.Count; i++)
            {
                GameObject ob = i == 0 ? m_obContent : Instantiate(m_obContent);
                ob.name = i.ToString("D2");
                ob.transform.parent = m_obContent.transform.parent;
                ob.transform.localScale = Vector3.one;
                ob.transform.localPosition = Vector3.zero;
                m_arrContent.Add(ob);
            }
        }
        for (int i = 0; i < m_arrContent.Count; i++)
        {
            m_arrContent[i].GetComponent<UIPanelRuneContent>().Initialize(i);
        }

        // Asks the grid to lay out the rows again now that some may have been added.
        m_grid.repositionNow = true;
    }

    public void UpdateLabel()
    {        
        // Refreshes only the piece counter text; Show calls this on every redraw.
        m_strRunePieceCount.text = "x" + Define._runePieceCount.Int;
    }
    #endregion

    #region --------------- Private Function   
    /// <summary>
    /// OK callback for the 4th slot, priced at 100 gems to match the check in onClickBuySlot. It
    /// saves the gem count and the slot count under separate keys, then Show redraws so the
    /// 5th-slot button appears.
    /// </summary>
    void onBuySlotProductOK1()
    {
        GameLobby.Instance.play_wave("drop_stone", 1);
        Define._gemCount.Int -= 100;
        Define.Instance.save_information("Bd", false);
        Define._runeSlotCount.Int = 4;
        Define.Instance.save_information("Cg", false);
        Show();
    }

    /// <summary>
    /// Follows the same flow as onBuySlotProductOK1, but for the 5th slot at 300 gems.
    /// </summary>
    void onBuySlotProductOK2()
    {
        GameLobby.Instance.play_wave("drop_stone", 1);
        Define._gemCount.Int -= 300;
        Define.Instance.save_information("Bd", false);
        Define._runeSlotCount.Int = 5;
        Define.Instance.save_information("Cg", false);

        Show();
    }
    #endregion

    #region --------------- UIEvent
    void onClickBuySlot(GameObject go)
    {
        // The balance is checked here, before the confirm box opens. Cancel passes a null
        // callback, so declining changes nothing.
        if (go == m_btnBuySlot4)
        {
            if (Define._gemCount.Int < 100)
            {
                GameLobby.Instance.ShowNoticMessagebox(Localization.Get("NotEnoughGem"));
                return;
            }

            GameLobby.Instance.ShowTwoButtonMessagebox(Localization.Get("BuyConfirm"), onBuySlotProductOK1, null);
        }
        else if (go == m_btnBuySlot5)
        {
            if (Define._gemCount.Int < 300)
            {
                GameLobby.Instance.ShowNoticMessagebox(Localization.Get("NotEnoughGem"));
                return;
            }

            GameLobby.Instance.ShowTwoButtonMessagebox(Localization.Get("BuyConfirm"), onBuySlotProductOK2, null);
        }
    }
    #endregion
}
