/*
 * Builds the weapon catalogue once, one entry per weapon-table row. Row 0 reuses the template and
 * later rows are clones. Every Show re-initialises all entries, so locked shading follows the
 * current unlock level.
 */
using UnityEngine;
using System.Collections.Generic;
using GameDefine;

public class UIPanelBook : UIPanelBasic {
	[SerializeField]
	UITable			m_grid;
	[SerializeField]
	GameObject		m_obContent;

	List<GameObject> m_arrContent = new List<GameObject>();

	// Use this for initialization
	void Awake() {
	}

	// Use this for initialization
	void Start() {
	}

	void Show() {
		if( m_arrContent.Count <= 0) {
			for( int i=0; i<StaticData.WeaponTable.Instance.GetInfo.Count; i++) {
				GameObject go = i == 0 ? m_obContent : Instantiate(m_obContent) as GameObject;
				go.name = i.ToString("D2");
				go.transform.parent = m_obContent.transform.parent;
				go.transform.localScale = Vector3.one;
				go.transform.localPosition = Vector3.zero;
				m_arrContent.Add(go);
			}
		}

		for( int i=0; i<m_arrContent.Count; i++) {
			m_arrContent[i].GetComponent<UIPanelBookContent>().Initialize(i);
		}

		// Asks the table to lay the entries out again after they were added or changed.
		m_grid.repositionNow = true;
	}
}
