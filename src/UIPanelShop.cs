/*
 * Shop tab. Show hides the lobby's new-item icon and creates one row per shop table entry on the
 * first call only, with row 0 being the template. It then initializes every row by index and asks
 * the grid to lay them out again.
 */
using GameDefine;
using System.Collections.Generic;
using UnityEngine;

public class UIPanelShop : MonoBehaviour
{
    #region --------------- Unity UI Data
    [SerializeField] UIGrid m_grid;
    [SerializeField] GameObject m_obContent;
    #endregion

    #region --------------- Member Variable
    List<GameObject> m_arrContent = new List<GameObject>();
    #endregion

    #region --------------- UnityBasedFunction
    void Awake()
    {
        
    }
    void Start()
    {
        
    }

    void OnEnable()
    {
        
    }
    #endregion

    #region --------------- Public Function
    public void Show()
    {
        // 신상품 아이콘 감추기
        GameLobby.Instance.panelLobby.obShopNotic.SetActive(false);

        // Rows are built once and reused on later calls, so the row count is fixed by the table
        // size at the first Show.
        if (m_arrContent.Count <= 0)
        {
            for (int i = 0; i < StaticData.ShopTable.Instance.GetInfo.Count; i++)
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
            // Each row is handed its index, which is also its position in the shop table.
            m_arrContent[i].GetComponent<UIPanelShopContent>().Initialize(i);
        }

        m_grid.repositionNow = true;
    }
    #endregion
}
