/*
 * Lists the player's weapon entries in a grid, one reused or cloned content object per weapon slot
 * plus one extra entry for adding a weapon. Show builds a list of weapon idnrs and grows the
 * content list to match. Each entry is set up as an owned weapon, as a slot in production, or as
 * the add entry. It also places a focus marker on the chosen reinforce-type button; that choice is
 * kept in PlayerPrefs under "ReinforceSelect" and in the static _reinforceTypeSelect.
 * RemoveContent and the type buttons both end by calling Show again.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPanelWeapon : MonoBehaviour
{
    /// <summary>
    /// 0 means the Perfect button is selected and 1 the Normal button; it is reloaded from
    /// PlayerPrefs in each Show.
    /// </summary>
    public static int _reinforceTypeSelect;

    public GameObject m_obReinforceType;

    [SerializeField]
    private GameObject m_btnPerfect;
    [SerializeField]
    private GameObject m_btnNormal;

    [SerializeField]
    private UIGrid m_grid;
    [SerializeField]
    private GameObject m_obContent;

    [SerializeField]
    private Transform m_obReinforceTypeFocus;

    private List<GameObject> m_arrContent = new List<GameObject>();

    void Awake()
    {
        // Defaults the choice to 1 (Normal) the first time.
        if (!PlayerPrefs.HasKey("ReinforceSelect"))
            PlayerPrefs.SetInt("ReinforceSelect", 1);
        GameDefine.Define.Instance.AddClickEventListener(m_btnPerfect, onClickButton);
        GameDefine.Define.Instance.AddClickEventListener(m_btnNormal, onClickButton);
    }
    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// The reinforce-type object is shown and hidden together with this panel.
    /// </summary>
    void OnEnable()
    {
        m_obReinforceType.SetActive(true);
    }

    void OnDisable()
    {
        m_obReinforceType.SetActive(false);
    }

    public void Show()
    {
        _reinforceTypeSelect = PlayerPrefs.GetInt("ReinforceSelect");
        m_obReinforceTypeFocus.parent = (_reinforceTypeSelect == 0) ? m_btnPerfect.transform : m_btnNormal.transform;
        m_obReinforceTypeFocus.localScale = Vector3.one; m_obReinforceTypeFocus.localPosition = Vector3.one;

        int count = GameDefine.Define._weaponCount.Int;
        List<int> data = new List<int>();

        for (int ix = 0; ix < count; ix++)
        {
            data.Add(StaticData.iWeapon.GetIdnr(ix));
        }
        // The -1 sentinel adds the add-weapon entry, so data always has at least one item and the
        // content object is always activated.
        data.Add(-1);
        m_obContent.SetActive(data.Count > 0);

        // Create Content
        if (m_arrContent.Count < data.Count)
        {
            for (int ix = m_arrContent.Count; ix < data.Count; ix++)
            {
                CreateContent(ix);
            }
        }

        for (int ix = 0; ix < m_arrContent.Count; ix++)
        {
            UIPanelWeaponContent content = m_arrContent[ix].GetComponent<UIPanelWeaponContent>();
            // Entries are chosen by idnr: above 0 is a weapon, 0 is a slot in production, and -1
            // is the add entry. Other negative values are left as they are.
            if (data[ix] > 0)
            {
                content.Initialize(ix);
            }
            else if (data[ix] == 0)
            {
                content.InitializeProduction(ix);
            }
            else if (data[ix] == -1)
            {
                content.InitializeAddWeapon(ix);
            }
        }
        m_grid.repositionNow = true;
    }

    void CreateContent(int i)
    {
        // Entry 0 reuses the template object; later entries are copies of it under the same
        // parent.
        GameObject newObj = (i == 0) ? m_obContent : Instantiate(m_obContent);
        newObj.name = i.ToString("D2");
        newObj.transform.parent = m_obContent.transform.parent;
        newObj.transform.localScale = Vector3.one;
        newObj.transform.localPosition = Vector3.zero;
        m_arrContent.Add(newObj);
    }

    /// <summary>
    /// Destroys the last entry and then rebuilds with Show. When one entry or none is left, it
    /// deactivates entry 0 (the template, which is kept) and clears the list, so Show recreates
    /// entry 0 from the template.
    /// </summary>
    public void RemoveContent(int index)
    {
        UIPanelLobby._UpdateLabel = true;
        if (m_arrContent.Count <= 1)
        {
            m_arrContent[0].SetActive(false);
            m_arrContent.Clear();
        }
        else
        {
            int idx = m_arrContent.Count - 1;
            Destroy(m_arrContent[idx]);
            m_arrContent.RemoveAt(idx);
        }

        Show();
    }

    public UIPanelWeaponContent GetContent(int ix)
    {
        return m_arrContent[ix].GetComponent<UIPanelWeaponContent>();
    }

    /// <summary>
    /// Clicking the already selected button does nothing. Otherwise the new choice is saved, the
    /// focus marker moves, and the list is rebuilt.
    /// </summary>
    void onClickButton(GameObject go)
    {
        if (go == m_btnPerfect)
        {
            if (_reinforceTypeSelect == 0)
            {
                return;
            }
            _reinforceTypeSelect = 0;
        }
        else if (go == m_btnNormal)
        {
            if (_reinforceTypeSelect == 1)
            {
                return;
            }
            _reinforceTypeSelect = 1;
        }

        PlayerPrefs.SetInt("ReinforceSelect", _reinforceTypeSelect);
        m_obReinforceTypeFocus.parent = (_reinforceTypeSelect == 0) ? m_btnPerfect.transform : m_btnNormal.transform;
        m_obReinforceTypeFocus.localScale = Vector3.one; m_obReinforceTypeFocus.localPosition = Vector3.one;
        Show();
    }
}
