/*
 * Stands in for one list item: it forwards press, drag and scroll input to its parent UIScrollView
 * and sends clicks to whichever pooled cell is attached. It also keeps its index, the inclusion
 * flag and a profile path. While a cell with a profile texture is attached, Update loads that
 * texture from Resources or the shared cache and keeps assigning it to the cell.
 */
using UnityEngine;

public class UIScrollViewRecycleContent : MonoBehaviour {
	
    private UIScrollView m_draggablePanel;
	bool							m_isLoadProfile = false;
	string							m_profileURL;
	int								m_incluedClip = 0;
	
	Texture2D						m_texProfile;
	
	private					int m_flag = 0;
	
	UIScrollViewRecycleCell			m_cell = null;
	private int						m_index;
	
	public int index		{		get{return m_index;}		set{ m_index = value;}		}
	public UIScrollViewRecycleCell cell		{		get{return m_cell;}		set{ m_cell = value;}		}

	void Awake()
	{
	}
	void OnDestroy() {
	}
	
	public int GetContentsFlag()
	{
		return m_flag;
	}
	
	public void SetContentsFlag(int flag)
	{
		m_flag	= flag;
	}
	
	void Start()
	{
		if(m_draggablePanel == null)
		{
			m_draggablePanel = NGUITools.FindInParents<UIScrollView>(gameObject);
		}
	}
	
	void OnDisable()
	{
		if(m_index > -1)
		{
		}
	}

	public void initialize(int index, string profileUrl)
	{
		m_index = index;
		m_profileURL = profileUrl;
	}
	
	void OnClick()
	{
		if(m_cell == null)
			return;

		m_cell.Pressed();
	}
	void OnPress(bool pressed)
	{
		if (enabled && NGUITools.GetActive(gameObject) && m_draggablePanel != null)
			m_draggablePanel.Press(pressed);
	}

	void OnDrag (Vector2 delta)
	{
		if (enabled && NGUITools.GetActive(gameObject) && m_draggablePanel != null)
			m_draggablePanel.Drag();
	}

	void OnScroll (float delta)
	{
		if (enabled && NGUITools.GetActive(gameObject) && m_draggablePanel != null)
			m_draggablePanel.Scroll(delta);
	}

	public int get_incluedClip()
	{
		return m_incluedClip;
	}

	public void set_incluedClip(int inclusion)
	{
		m_incluedClip = inclusion;
	}
	
	void Update()
	{
		UpdateProfile();
		// Reassigns whenever the attached cell shows a different texture, so a recycled cell that
		// still has another item's image gets this item's image on the next frame.
		if(m_cell != null && m_texProfile != null && m_cell.m_profile != null && m_cell.m_profile.mainTexture != m_texProfile && m_cell.gameObject.activeSelf)
		{
			m_cell.m_profile.mainTexture = m_texProfile;
		}
	}
	
	/// <summary>
	/// Loads only once: after a pass with a path longer than one character, m_isLoadProfile stays
	/// true even when no texture was found, so it is not retried; shorter paths are never loaded.
	/// </summary>
	void UpdateProfile()
	{
		if(m_isLoadProfile || m_cell == null || m_cell.m_profile == null || m_profileURL == null)
			return;
		
		if(m_profileURL.Length > 1)
		{
			if(UIScrollViewRecycle._isCacheTexture)
			{
				m_texProfile = UIScrollViewRecycle.GetTexture(m_profileURL);
			}

			if(m_texProfile == null)
			{
				Texture2D texProfile = Resources.Load(m_profileURL) as Texture2D;
				if(texProfile != null)
				{
					m_texProfile = texProfile;
					
					if(UIScrollViewRecycle._isCacheTexture)
					{
						UIScrollViewRecycle.AddTexture(m_profileURL, texProfile);
					}
				}
			}

			m_cell.m_profile.alpha	= 1.0f;
			m_isLoadProfile			= true;
		}
	}

	public void SetTexture(Texture2D tex)
	{
		m_texProfile	= tex;
	}

	public void Restore()
	{
		if(m_cell != null && m_cell.gameObject.activeSelf)
		{
			m_cell.RestoreUpdate();
		}
	}
}
