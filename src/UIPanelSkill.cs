/*
 * Builds the skill list once, reusing the template m_obContent as row 0 and cloning it for each
 * further skill in the table. Every Show then re-initializes each row with its index and asks the
 * grid to lay them out again.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPanelSkill : MonoBehaviour 
{
    [SerializeField]
    private UIGrid      m_grid;
    [SerializeField]
    private GameObject  m_obContent;

    private List<GameObject> m_arrContent = new List<GameObject>();

	void Awake () 
    {
        
	}
	
	void Start () 
    {
        
	}

    public void Show()
    {
        // Rows are made only on the first Show. Later calls reuse them, so the number of rows
        // stays fixed from then on.
        if (m_arrContent.Count <= 0)
        {
            for (int i = 0; i < StaticData.SkillTable.Instance.GetInfo.Count; ++i)
            {
                // Row 0 is the template itself, so no spare hidden template is left in the grid.
                GameObject go = i == 0 ? m_obContent : GameObject.Instantiate(m_obContent);
                go.name = i.ToString("D2");
                go.transform.parent = m_obContent.transform.parent;
                // Clones get the same parent, unit scale and zero position, and the grid places
                // them when it repositions.
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                m_arrContent.Add(go);
            }
        }
        for (int i = 0; i < m_arrContent.Count; ++i)
        {
            m_arrContent[i].GetComponent<UIPanelSkillContent>().Initialize(i);
        }
        m_grid.repositionNow = true;
    }
}
