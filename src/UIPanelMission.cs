/*
 * Builds one row per mission table entry, under the template's parent, the first time it is shown.
 * Each Show then reinitializes every row from its index and asks the grid to reposition.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPanelMission : MonoBehaviour
{
    [SerializeField] private UIGrid m_grid;
    [SerializeField] private GameObject m_obContent;

    List<GameObject> m_arrContent = new List<GameObject>();
	// Use this for initialization
	void Awake()
	{
	}
	// Use this for initialization
	void Start()
	{
	}
	
	public void Show()
	{
		if (m_arrContent.Count <= 0)
		{
			for (int i = 0; i < StaticData.MissionTable.Instance.GetInfo.Count; ++i)
			{
				// Row 0 is the template itself and the rest are clones, named 00, 01 and so on.
				GameObject go = i == 0 ? m_obContent : Instantiate(m_obContent) as GameObject;
				go.name = i.ToString("D2");
				go.transform.parent = m_obContent.transform.parent;
				go.transform.localScale = Vector3.one;
				go.transform.localPosition = Vector3.zero;
				m_arrContent.Add(go);
			}
		}
		for (int i = 0; i < m_arrContent.Count; ++i)
		{
			m_arrContent[i].GetComponent<UIPanelMissionContent>().Initialize(i);
		}
		m_grid.repositionNow = true;
	}

	// Update is called once per frame
	void FixedUpdate()
	{
	}
}
