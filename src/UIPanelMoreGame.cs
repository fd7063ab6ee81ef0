/*
 * Lists other games from GameLogo's info list. Show only raises a flag, and the next FixedUpdate
 * clears it. If info exists and the list has not yet been built, it then builds the list once: the
 * template becomes entry 0, clones fill the rest under the grid, and each gets its app id, image
 * URL and title.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPanelMoreGame : UIPanelBasic 
{
	public UIGrid m_grid;
    public UIPanelMoreGameContents m_contents;
	public GameObject m_BtnExit;

	bool m_isLoaded;

	List<GameObject> m_arrList = new List<GameObject>();
	// Use this for initialization
	void Awake ()
	{
		m_isLoaded = false;
		GameDefine.Define.Instance.AddClickEventListener(m_BtnExit, onClickExit);
	}
	
	// Use this for initialization
	void Start () 
	{
	}
	
	public void Show ()
	{
        m_isLoaded = true;
    }
	
	// Update is called once per frame
	void FixedUpdate () 
	{
		if (m_isLoaded)
		{
			m_isLoaded = false;
			// If no info has arrived yet, nothing is built, and a later Show tries again.
			if(GameLogo._arrGameMoreInfos.Count > 0 && m_arrList.Count == 0) { SetChildContents(); }
		}
	}
	
	void SetChildContents()
	{
        m_contents.gameObject.SetActive(true);
        m_arrList.Add(m_contents.gameObject);
                
        // Clones start at 1 because the template serves as the first entry.
        for (int i = 1; i < GameLogo._arrGameMoreInfos.Count; ++i)
        {
            GameObject go = Instantiate(m_contents.gameObject);
            go.name = i.ToString("D2");
            go.transform.parent = m_grid.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            m_arrList.Add(go);
        }
		
		for (int i = 0; i< m_arrList.Count; ++i)
		{
            GameDefine.iGameMoreInfo gameInfo = GameLogo._arrGameMoreInfos[i];

            UIPanelMoreGameContents comp = m_arrList[i].GetComponent<UIPanelMoreGameContents>();
			if (comp != null)
			{
				comp.initialize(gameInfo.AppID, gameInfo.ImageURL, gameInfo.Title);
			}		
		}

		m_grid.repositionNow = true;
	}
	void onClickExit(GameObject go)
	{
		OnOut();
	}
}
