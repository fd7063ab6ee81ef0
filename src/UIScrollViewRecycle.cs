/*
 * Virtualizes an NGUI scroll list by giving every item a lightweight placeholder, laid out on a
 * grid under the UITable, while a small pool of heavier cell objects moves between placeholders as
 * they enter or leave the clip area. initialize or initializeAsync builds the placeholders and the
 * pool queue, then attaches cells to the first m_showCustomCell placeholders. After that,
 * OnScrollBarChange, wired to the scrollbar in Awake, swaps cells through get_cellqueue and
 * return_cellqueue. Callers fill a cell through cellForRowAtIndexPath each time it is attached,
 * and are told through requestPrevInformation or requestNextInformation when the scrollbar reaches
 * either end. A static url-to-texture dictionary is shared by every instance and by the
 * placeholders.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 스크롤에 사용한 셀의 내용을 재활용
/// </summary>

[RequireComponent(typeof(UIScrollView))]
public class UIScrollViewRecycle : MonoBehaviour
{
	/// <summary>
	/// Called once per item index while placeholders are built, and its string goes to the
	/// placeholder's initialize; when this delegate is null, initialize is skipped, so the
	/// placeholder's index is not assigned there.
	/// </summary>
	public delegate string getProfileImageURLDelegate (UIScrollViewRecycle scrollView, int indexPath);
	public getProfileImageURLDelegate getProfileImage;
	/// <summary>
	/// Invoked each time a pooled cell is attached to a placeholder, with that placeholder's index;
	/// a recycled cell still holds whatever the previous item left in it, so this is where its
	/// content must be rebound.
	/// </summary>
	public delegate void cellForRowAtIndexPathDelegate(UIScrollViewRecycle scrollView, UIScrollViewRecycleContent content , int indexPath);
	public cellForRowAtIndexPathDelegate cellForRowAtIndexPath;
	/// <summary>
	/// Raised by remove_contents with the removed item's own index, after the remaining
	/// placeholders have already been renumbered.
	/// </summary>
	public delegate void removeCellContentsDelegate(UIScrollViewRecycle scrollView, int indexPath);
	public removeCellContentsDelegate removeCellContents;

	/// <summary>
	/// Raised when the scrollbar value goes from below 1 to 1 or above.
	/// </summary>
	public delegate void requestNextInformationDelegate(UIScrollViewRecycle scrollView);
	public requestNextInformationDelegate requestNextInformation;
	/// <summary>
	/// Raised when the scrollbar value goes from above 0 to 0 or below.
	/// </summary>
	public delegate void requestPrevInformationDelegate(UIScrollViewRecycle scrollView);
	public requestPrevInformationDelegate requestPrevInformation;

	/// <summary>
	/// Raised only when a scrollbar drag ends with the value at 1 or above.
	/// </summary>
	public delegate void onDragFinishedDelegate();
	public onDragFinishedDelegate onDragFinished;

	/// <summary>
	/// Raised at the very end of initializeAsync, after its final frame wait.
	/// </summary>
	public delegate void onCompleteAsyncInitializeDelegate();
	public onCompleteAsyncInitializeDelegate onCompleteAsyncInitialize;

	// profile cache
	public static   bool _isCacheTexture = false;
	/// <summary>
	/// While true, RemoveAllObject destroys nothing; Awake sets it back to false.
	/// </summary>
	public static bool _isQuitScene = false;
	/// <summary>
	/// Shared across all instances; the placeholders read and fill it only while _isCacheTexture is
	/// true.
	/// </summary>
	public static Dictionary<string, Texture2D>	m_textures 		= new Dictionary<string, Texture2D>();
	
	/// <summary>
	/// TryGetValue leaves the out value null on a miss, so an uncached url returns null.
	/// </summary>
	public static Texture2D GetTexture( string url )
	{
		Texture2D texture = null;
		if(m_textures.TryGetValue( url , out texture) == true)
		{
		}
		
		return texture;
	}
	
	/// <summary>
	/// The first texture stored for a url wins; later calls with the same url are ignored rather
	/// than replacing it.
	/// </summary>
	public static void AddTexture( string url, Texture2D texture )
	{
		if(m_textures.ContainsKey(url) == false)
		{
			m_textures.Add( url , texture );
		}
	}		
	
	public UIScrollBar m_scrollbar;				/// 스크롤바
	
	public UIScrollViewRecycleCell m_customCell;		/// 커스텀셀
	/// <summary>
	/// Number of cell clones put into the pool at initialize, which caps how many placeholders can
	/// show a cell at once, since get_cellqueue does nothing when the queue is empty.
	/// </summary>
	public int m_maxCustomCellExtra;											// 커스텀셀 여분
	/// <summary>
	/// How many placeholders, counted from the start, get a cell right after initialize, before any
	/// scroll event; it is also limited by the pool size.
	/// </summary>
	public int m_showCustomCell;												//보여질 셀 갯수
	
	private UIScrollView			m_draggablepanel;			/// 스크롤뷰
	private List<UIScrollViewRecycleContent>	m_scrollcells;		/// 셀 리스트
	private Queue<UIScrollViewRecycleCell>			m_queuecells;		/// 셀 재사용 큐
	
	/// <summary>
	/// Step between placeholders in reset_contents_position, and extra tolerance in the visibility
	/// test of OnScrollBarChange.
	/// </summary>
	[SerializeField]
	private int m_cellWidth; // null cell면 0으로 설정.
	[SerializeField]
	private int m_cellHeight;  // null cell면 0으로 설정.

	
	private UITable			m_table;
	private int				m_totalContentsCount;
	private float			m_prev_scrollValue;
	/// <summary>
	/// Prefab loaded in Awake and cloned once per item; clones must carry
	/// UIScrollViewRecycleContent.
	/// </summary>
	GameObject				m_dragableBlankContent;
	/// <summary>
	/// Extra distance added on both sides of the clip region, so cells are attached before a
	/// placeholder actually scrolls into view.
	/// </summary>
	int						m_showmargin = 80;
	/// <summary>
	/// Set on application quit so RemoveAllObject skips destruction during shutdown; OnEnable
	/// clears it again.
	/// </summary>
	bool					m_isQuit = false;
	/// <summary>
	/// When false, disabling the component keeps the placeholders and the pool, so the list
	/// survives being hidden.
	/// </summary>
	bool					m_isRemoveAllWhenDisable = true;

	public UIScrollView GetUIScrollView
	{
		get{ return m_draggablepanel;}
	}
	
	public int totalCellCount		{	get { return m_scrollcells.Count; } }
	
	void OnApplicationQuit() 
	{
		m_isQuit = true;
	}
    void Awake()
    {
		m_draggablepanel	= this.GetComponent<UIScrollView>();
		m_table			= this.GetComponent<UITable>();
	    
		if(m_draggablepanel == null)
		{

		}

		// Scrollbar changes drive OnScrollBarChange, the only place cells are swapped after setup.
		if(m_scrollbar != null)
		{
			EventDelegate.Add( m_scrollbar.onChange , OnScrollBarChange );
			m_scrollbar.onDragFinished += OnDragFinished;
		}
		
		// Clearing this shared static here re-enables cleanup in RemoveAllObject for every
		// instance, not just this one.
		_isQuitScene = false;
		m_dragableBlankContent 	= Resources.Load( "Prefabs/DragableBlankContent" ) as GameObject;
	}
	void OnDestroy()
	{
		// Only the references are dropped; placeholders are parented under the table, which is on
		// this GameObject.
		m_scrollcells	= null;
		m_queuecells	= null;
	}
	
    // Use this for initialization
    void Start()
    {
		// Captured once; Update pins the non-scrolling axis to these values and
		// AsyncResetPosClipRange restores them.
		m_originClipRange = m_draggablepanel.panel.finalClipRegion;
		m_originLocalPosition = transform.localPosition;
    }
    
	void OnEnable()
	{
		m_isQuit = false;
		
		// Parks the template cell at the same far z offset that initialize uses.
		m_customCell.transform.localPosition		= new Vector3(0f, 0f ,10000f);
	}

	void OnDisable()
	{
		if(m_isRemoveAllWhenDisable)
			RemoveAllObject();
	}

	Vector4 m_originClipRange = Vector4.zero;
	Vector3 m_originLocalPosition = Vector3.zero;
	/// <summary>
	/// Each frame this hides the scrollbar by forcing its alpha to zero and locks the axis that
	/// does not scroll, using the values captured in Start. For example, in a vertical list whose
	/// original clip x is 0, a clip x that has moved to 12 is written back to 0 in baseClipRegion,
	/// and the panel's local x is reset in the same way.
	/// </summary>
	void Update()
	{
		if(m_scrollbar!=null && m_scrollbar.alpha > 0F)
			m_scrollbar.alpha = 0F;

		if(m_draggablepanel.movement == UIScrollView.Movement.Vertical)
		{
			if(m_originClipRange.x != m_draggablepanel.panel.finalClipRegion.x)
			{
				Vector4 newClipRange = m_draggablepanel.panel.finalClipRegion;
				newClipRange.x = m_originClipRange.x;
				m_draggablepanel.panel.baseClipRegion = newClipRange;
			}
		}
		else if(m_draggablepanel.movement == UIScrollView.Movement.Horizontal)
		{
			if(m_originClipRange.y != m_draggablepanel.panel.finalClipRegion.y)
			{
				Vector4 newClipRange = m_draggablepanel.panel.finalClipRegion;
				newClipRange.y = m_originClipRange.y;
				m_draggablepanel.panel.baseClipRegion = newClipRange;
			}
		}

		if(m_draggablepanel.movement == UIScrollView.Movement.Vertical)
		{
			if(m_originLocalPosition.x != m_draggablepanel.panel.transform.localPosition.x)
			{
				Vector3 newLocalPosition = m_draggablepanel.panel.transform.localPosition;
				newLocalPosition.x = m_originLocalPosition.x;
				m_draggablepanel.panel.transform.localPosition = newLocalPosition;
			}
		}
		else if(m_draggablepanel.movement == UIScrollView.Movement.Horizontal)
		{
			if(m_originLocalPosition.y != m_draggablepanel.panel.transform.localPosition.y)
			{
				Vector3 newLocalPosition = m_draggablepanel.panel.transform.localPosition;
				newLocalPosition.y = m_originLocalPosition.y;
				m_draggablepanel.panel.transform.localPosition = newLocalPosition;
			}
		}
	}

	public void set_isRemoveAllWhenDisable(bool isRemoveAll)
	{
		m_isRemoveAllWhenDisable = isRemoveAll;
	}

	public List<UIScrollViewRecycleContent> GetScrollCellList()
	{
		return m_scrollcells;
	}
	/// <summary>
	/// The list position equals the placeholder's index, because remove_contents renumbers after
	/// removal; an out-of-range index throws.
	/// </summary>
	public UIScrollViewRecycleContent GetCell(int index)
	{
		return m_scrollcells[index];
	}

	public void SetShowMargin(int margin)
	{
		m_showmargin = margin;
	}

	public void InitCellTransform()
	{
		if(m_queuecells==null)
		{
		}
		if(m_scrollcells==null)
		{
		}
	}
	/// <summary>
	/// Destroys pooled cells immediately and placeholders at the end of the frame, taking their
	/// attached cells with them. It then nulls both collections, which is what initialize checks to
	/// decide on a full rebuild. A second call does nothing, because the collections are already
	/// null.
	/// </summary>
	public void RemoveAllObject()
	{
		if(m_isQuit)
			return;

		if(!_isQuitScene)
		{
			if(m_scrollcells!=null && m_queuecells!=null) {
				while(m_queuecells.Count > 0) {
					// Each pooled cell is activated and moved far along x before DestroyImmediate.
					UIScrollViewRecycleCell data = m_queuecells.Dequeue();
					data.gameObject.transform.position = new Vector3(100000f,0,0);
					data.gameObject.SetActive(true);
					UnityEngine.Object.DestroyImmediate(data.gameObject);
				}
				foreach(var content in m_scrollcells)
					Destroy(content.gameObject);
			
				m_queuecells		= null;
				m_scrollcells		= null;
			}
		}
	}
	
	public void init()
	{
		RemoveAllObject();
	}
	
	/// <summary>
	/// Without isRecycling, or when no placeholders exist yet, everything is torn down and rebuilt:
	/// one placeholder per item is laid out, then m_maxCustomCellExtra cells are pooled. With
	/// isRecycling, every attached cell goes back to the pool, the placeholder list is trimmed or
	/// extended to contentsNum, every placeholder is re-initialized, re-parented and laid out
	/// again. In either case, the first m_showCustomCell placeholders then get cells.
	/// </summary>
	public void initialize( int contentsNum, bool isRecycling = false)
	{
		// The prefab and the template are active only while cloning, so clones start active, which
		// get_cellqueue needs because it skips inactive placeholders; with zero items both stay
		// inactive.
		m_dragableBlankContent.SetActive((contentsNum > 0));
		m_customCell.gameObject.SetActive((contentsNum > 0));
		
		m_scrollbar.value					= 0f;
		m_totalContentsCount				= contentsNum;

		if(isRecycling == false || m_scrollcells == null)
		{
			RemoveAllObject();
			m_queuecells	= new Queue<UIScrollViewRecycleCell>();
			m_scrollcells	= new List<UIScrollViewRecycleContent>();

			if( m_dragableBlankContent != null)
			{
				for(int i = 0; i < m_totalContentsCount; i++)
				{
					GameObject child_dragpanel			= UnityEngine.Object.Instantiate(m_dragableBlankContent);
					UIScrollViewRecycleContent  cp	= child_dragpanel.GetComponent<UIScrollViewRecycleContent>();

					m_scrollcells.Add(cp);
					
					if(getProfileImage != null)
					{
						cp.initialize(i, getProfileImage(this,i) );
					}
					
					child_dragpanel.transform.parent		= m_table.transform;
					child_dragpanel.transform.localScale	= new Vector3(1f, 1f, 1f);
					child_dragpanel.name					= m_dragableBlankContent.name + i.ToString("D4");
				}
			}
			
			reset_contents_position();
			
			if(m_customCell != null)
			{
				for(int i = 0; i < m_maxCustomCellExtra; i++)
				{
					GameObject cp				= UnityEngine.Object.Instantiate(m_customCell.gameObject);
					cp.SetActive(false);
					
					UIScrollViewRecycleCell m_cell	= cp.GetComponent<UIScrollViewRecycleCell>();

					m_queuecells.Enqueue( m_cell );
				}
			}
		}
		else
		{
			// Returning every attached cell first refills the pool before cells are handed out
			// again below.
			foreach(var content in m_scrollcells)
			{
				UIScrollViewRecycleCell cell = content.GetComponentInChildren<UIScrollViewRecycleCell>() ;
				if(cell != null)
				{
					return_cellqueue(content);
				}
			}
			if(m_scrollcells.Count > m_totalContentsCount)
			{
				// Trims from the front: after each RemoveAt, i is decremented, so position 0 is
				// removed again. For example, 10 placeholders and 7 items give a cutCount of 3, so
				// the first three are destroyed and the survivors are renumbered 0 to 6 below.
				int cutCount = m_scrollcells.Count - m_totalContentsCount;
				int count = 0;
				for(int i = 0; i < m_scrollcells.Count; i++)
				{
					UnityEngine.Object.DestroyImmediate(m_scrollcells[i].gameObject);
					
					m_scrollcells.RemoveAt(i--);
					if(++count >= cutCount)
						break;
				}
			}
			else if(m_scrollcells.Count < m_totalContentsCount)
			{
				// New placeholders are only appended here; the loop below parents, names and, when
				// getProfileImage is set, indexes all of them.
				int addCount = m_totalContentsCount - m_scrollcells.Count;

				for(int i = 0; i < addCount; i++)
				{
					GameObject child_dragpanel			= UnityEngine.Object.Instantiate(m_dragableBlankContent);
					UIScrollViewRecycleContent cp	= child_dragpanel.GetComponent<UIScrollViewRecycleContent>();

					m_scrollcells.Add(cp);
				}
			}
			for(int i = 0; i < m_totalContentsCount; i++)
			{
				if(getProfileImage != null)
				{
					m_scrollcells[i].initialize(i, getProfileImage(this,i) );
				}
				GameObject child_dragpanel			= m_scrollcells[i].gameObject;
				
				child_dragpanel.transform.parent		= m_table.transform;
				child_dragpanel.transform.localScale	= new Vector3(1f, 1f, 1f);
				child_dragpanel.name					= m_dragableBlankContent.name + i.ToString("D4");
			}
			reset_contents_position();
		}

		
		// Deactivated again so the prefab and the template stay inactive between calls.
		m_dragableBlankContent.SetActive(false);
		m_customCell.gameObject.SetActive(false);
		
		//보여질 갯수만큼 호출
		if(m_totalContentsCount > 0)
		{
			for(int i = 0; i < m_showCustomCell; i++)
			{
				// Guards against lists with fewer items than m_showCustomCell.
				if(i < m_scrollcells.Count)
				{
					get_cellqueue(m_scrollcells[i]);
				}
			}
		}
		
		m_customCell.transform.localPosition						= new Vector3(0f, 0f ,10000f);
		m_dragableBlankContent.transform.localPosition				= new Vector3(0f, 0f ,10000f);
		//        테이블 리포지셔닝
		m_table.repositionNow										= true;
		m_scrollbar.value											= 0;
	}
	
	/// <summary>
	/// Coroutine form of the full rebuild; it must be started with StartCoroutine. It creates one
	/// placeholder per frame, waiting for the end of the frame after each one, so a long list
	/// spreads its instantiation cost over many frames. It ends with the scrollbar at 0.001 rather
	/// than 0 and then raises onCompleteAsyncInitialize.
	/// </summary>
	public IEnumerator initializeAsync( int contentsNum)
	{
		m_dragableBlankContent.SetActive((contentsNum > 0));
		m_customCell.gameObject.SetActive((contentsNum > 0));
		
		m_scrollbar.value					= 0f;
		m_totalContentsCount				= contentsNum;
		
		RemoveAllObject();
		m_queuecells	= new Queue<UIScrollViewRecycleCell>();
		m_scrollcells	= new List<UIScrollViewRecycleContent>();
		
		if( m_dragableBlankContent != null)
		{
			for(int i = 0; i < m_totalContentsCount; i++)
			{
				GameObject child_dragpanel			= UnityEngine.Object.Instantiate(m_dragableBlankContent);
				UIScrollViewRecycleContent  cp	= child_dragpanel.GetComponent<UIScrollViewRecycleContent>();
				
				m_scrollcells.Add(cp);
				
				if(getProfileImage != null)
				{
					cp.initialize(i, getProfileImage(this,i) );
				}
				
				child_dragpanel.transform.parent		= m_table.transform;
				child_dragpanel.transform.localScale	= new Vector3(1f, 1f, 1f);
				// Each new placeholder waits at the table origin until reset_contents_position
				// lays out the whole set.
				child_dragpanel.transform.localPosition	= Vector3.zero;
				child_dragpanel.name					= m_dragableBlankContent.name + i.ToString("D4");

				yield return new WaitForEndOfFrame();
			}
		}
		
		reset_contents_position();
		
		if(m_customCell != null)
		{
			for(int i = 0; i < m_maxCustomCellExtra; i++)
			{
				GameObject cp				= UnityEngine.Object.Instantiate(m_customCell.gameObject);
				cp.SetActive(false);
				
				UIScrollViewRecycleCell m_cell	= cp.GetComponent<UIScrollViewRecycleCell>();
				
				m_queuecells.Enqueue( m_cell );
			}
		}
		
		m_dragableBlankContent.SetActive(false);
		m_customCell.gameObject.SetActive(false);
		
		//보여질 갯수만큼 호출
		for(int i = 0; i < m_showCustomCell; i++)
		{
			if(i < m_scrollcells.Count)
			{
				get_cellqueue(m_scrollcells[i]);
			}
		}
		
		m_customCell.transform.localPosition						= new Vector3(0f, 0f ,10000f);
		m_dragableBlankContent.transform.localPosition				= new Vector3(0f, 0f ,10000f);
		//        테이블 리포지셔닝
		m_table.repositionNow										= true;

		//    자연스런 실행을 위해 한프레임 대기
		yield return new WaitForEndOfFrame();
		
		m_scrollbar.value			= 0.001f;
		
		if(onCompleteAsyncInitialize != null)
		{
			onCompleteAsyncInitialize();
		}
	}
	
	/// <summary>
	/// Appends contentsNum placeholders after the existing ones, numbering them from the previous
	/// total, and then lays out the whole list again without yielding. It needs an earlier
	/// initialize, because it adds to m_scrollcells. Clones are activated explicitly because the
	/// prefab was left inactive. Among the first m_showCustomCell placeholders, only those without
	/// a cell receive one, so existing attachments are kept.
	/// </summary>
	public void addAsync(int contentsNum)
	{
		int startnum			= m_totalContentsCount;
		m_totalContentsCount	+=  contentsNum;
		
		if(m_dragableBlankContent != null)
		{
			for(int i = startnum; i < m_totalContentsCount; i++)
			{
				GameObject child_dragpanel			= UnityEngine.Object.Instantiate(m_dragableBlankContent);
				child_dragpanel.SetActive(true);
				UIScrollViewRecycleContent  cp	= child_dragpanel.GetComponent<UIScrollViewRecycleContent>();
				
				m_scrollcells.Add(cp);
				
				if(getProfileImage != null)
				{
					cp.initialize( i, getProfileImage(this,i) );
				}

				child_dragpanel.transform.parent		= m_table.transform;
				child_dragpanel.transform.localScale	= new Vector3(1f, 1f, 1f);
				child_dragpanel.name					= m_dragableBlankContent.name + i.ToString("D4");
			}
		}
		
		reset_contents_position();
		
		//보여질 갯수만큼 호출
		for(int i = 0; i < m_showCustomCell; i++)
		{
			if(i < m_scrollcells.Count && m_scrollcells[i].cell == null)
			{
				get_cellqueue(m_scrollcells[i]);
			}
		}

		//        테이블 리포지셔닝
		m_table.repositionNow										= true;
	}
	
	/// 스크롤바가 변경되면 인식 
	private void OnScrollBarChange()
	{
		// For each placeholder, this tests overlap with the clip region, widened by m_showmargin
		// and a one-cell tolerance. It attaches or returns a cell only when the result differs
		// from the stored inclusion flag, so unchanged placeholders cost nothing.
		if(m_scrollcells==null || m_scrollcells.Count < 1)
			return;

		Vector4 finalClipRegion = m_draggablepanel.panel.finalClipRegion;

		if(m_draggablepanel.movement == UIScrollView.Movement.Vertical)
		{
			// finalClipRegion holds center x, center y, width and height. For example, center y 0,
			// height 400 and margin 80 give maxY 280 and minY -280; with a cell height of 100, a
			// placeholder whose top is at 350 still counts because 350 is at most 280 plus 100.
			float maxY = finalClipRegion.y + finalClipRegion.w/2f + m_showmargin;
			float minY = finalClipRegion.y - finalClipRegion.w/2f - m_showmargin;
			
			foreach(UIScrollViewRecycleContent pp in m_scrollcells)
			{
				int inclusion = 0;
				
				//현재위치
				float offsetY = 0;
				float ppPosY = pp.transform.localPosition.y + offsetY;
				
				//플래그+셀의 높이를 포함하고 있는가?
				if(ppPosY <= maxY + m_cellHeight && ppPosY >= minY)
					inclusion = 1;
				else
				{
					// The second test uses the bottom edge and allows two cell heights below minY.
					float ppPosLastY = pp.transform.localPosition.y - m_cellHeight + offsetY;
					if(ppPosLastY <= maxY && ppPosLastY >= minY - m_cellHeight*2)
						inclusion = 1;
				}
				
				// The flag becomes 1 only when a cell was actually attached, so a placeholder
				// passed over while the pool was empty is retried on the next change.
				if(inclusion != pp.get_incluedClip())
				{
					if(inclusion>0)
						get_cellqueue(pp);
					else
						return_cellqueue(pp);
				}
					
			}
		}
		else if(m_draggablepanel.movement == UIScrollView.Movement.Horizontal)
		{
			// Same test on the x axis, using the clip width; the right edge (x plus cell width) is
			// checked when the left edge is outside.
			float minX = finalClipRegion.x - finalClipRegion.z/2f - m_showmargin;
			float maxX = finalClipRegion.x + finalClipRegion.z/2f + m_showmargin;
			
			foreach(UIScrollViewRecycleContent pp in m_scrollcells)
			{
				int inclusion = 0;
				
				//현재위치
				float offsetX= 0;
				float ppPosX = pp.transform.localPosition.x + offsetX;
				
				//플래그+셀의 높이를 포함하고 있는가?
				if(ppPosX >= minX && ppPosX <= maxX + m_cellWidth)
					inclusion = 1;
				else
				{
					//중간껏을 체크 (150 플래그에서 100길이짜리 셀이면 100~200안에)
					float ppPosLastX = pp.transform.localPosition.x + m_cellWidth + offsetX;
					if(ppPosLastX >= minX && ppPosLastX <= maxX + m_cellWidth)
						inclusion = 1;
				}
				
				if(inclusion != pp.get_incluedClip())
				{
					if(inclusion>0)
						get_cellqueue(pp);
					else
						return_cellqueue(pp);
				}
			}
		}

		
		
		// Keeping the previous value makes each end callback fire once, on the crossing. For
		// example, 0.95 to 1.0 fires requestNextInformation, while 1.0 to 1.0 does not.
		float currentScrollValue = m_prev_scrollValue;
		m_prev_scrollValue = m_scrollbar.value;
		if(currentScrollValue > 0.0f && m_scrollbar.value <= 0.0f)
		{
			if(requestPrevInformation != null)
				requestPrevInformation(this);
		}
		else if(currentScrollValue < 1.0f && m_scrollbar.value >= 1.0f)
		{
			if(requestNextInformation != null)
				requestNextInformation(this);
		}
		
	}

	void OnDragFinished()
	{
		if(onDragFinished != null && 1f <= m_scrollbar.value)
			onDragFinished();
	}

	/// 위치 재배치
	private void reset_contents_position()
	{
		float x = 0f;
		float y = 0f;
		int count = 0;
		
		for(int i = 0; i < m_scrollcells.Count; i++)
		{
			UIScrollViewRecycleContent t = m_scrollcells[i];
			
			t.transform.localPosition	= new Vector3(x, y, 0f);
			t.name						= m_dragableBlankContent.name + i.ToString("D4");
			
			if(m_draggablepanel.movement == UIScrollView.Movement.Vertical)
			{
				if(m_table.columns > 1)
				{
					x += m_cellWidth;
					if(++count >= m_table.columns)
					{
						count = 0;
						y -= m_cellHeight;
						x = 0;
					}
				}
				else
				{
					y	-= m_cellHeight;
				}
			}
			else if(m_draggablepanel.movement == UIScrollView.Movement.Horizontal)
			{
				if(m_table.columns > 1)
				{
					y	-= m_cellHeight;
					
					if(++count >= m_table.columns)
					{
						count = 0;
						x += m_cellWidth;
						y	= 0;
					}
				}
				else
				{
					x += m_cellWidth;
				}
			}
		}
	}
	
	/// 비어있는 프래그에 큐의 셀을 가져와서 재배치 
	private void get_cellqueue(UIScrollViewRecycleContent content)
	{
		if(content==null)
			return;

		if(m_queuecells.Count > 0 && content.gameObject.activeSelf == true)
		{
			content.cell		= m_queuecells.Dequeue();
			if(content.cell != null)
			{
				content.cell.transform.parent			= content.transform;
				content.cell.transform.localPosition	= Vector3.zero;
				content.cell.transform.localScale		= Vector3.one;
				if(content.cell.gameObject.activeSelf == false)
					content.cell.gameObject.SetActive(true);
					
				if(cellForRowAtIndexPath != null && content.cell != null && content.cell.gameObject.activeSelf == true)
				{
					cellForRowAtIndexPath(this, content, content.index);
				}
					
				content.set_incluedClip(1);
			}
		}
	}
	
	/// 재배치에서 나간 셀 제거
	private void return_cellqueue(UIScrollViewRecycleContent content)
	{
		if(content==null || content.cell == null)
			return;
		
		content.     cell.transform.parent	= null;
		
		if(content.     cell.gameObject.activeSelf)
			content.    cell.gameObject.SetActive(false);
		
			
		content.set_incluedClip(0);
		m_queuecells.Enqueue( content.cell );
		content.cell			= null;
	}
	
	/// <summary>
	/// Instance access to the same static cache as GetTexture; the result is null on a miss.
	/// </summary>
	public void get_texture(string url, out Texture2D texture )
	{
		texture = null;
		m_textures.TryGetValue(url, out texture );
	}
	
	/// <summary>
	/// Same first-wins rule as AddTexture.
	/// </summary>
	public void set_texture(string url, Texture2D texture )
	{
		if(m_textures.ContainsKey(url)==false)
		{
			m_textures.Add(url, texture );
		}
	}

	/// 제거
	public void remove_contents(UIScrollViewRecycleContent contents)
	{
		UIScrollViewRecycleCell cell = contents.GetComponentInChildren<UIScrollViewRecycleCell>() ;
		if(cell != null)
		{
			return_cellqueue(contents);
		}

		m_scrollcells.RemoveAt(contents.index);
		m_totalContentsCount--;

		for(int i=0;i<m_scrollcells.Count;++i)
		{
			UIScrollViewRecycleContent content = m_scrollcells[i];
			content.index = i;
			m_scrollcells[i] = content;
		}

		if(removeCellContents != null)
			removeCellContents(this, contents.index);

		Destroy(contents.gameObject);

		reset_contents_position();
	}


	/// <summary>
	/// After fWaitTime seconds, restores the clip region and this transform's local position
	/// captured in Start.
	/// </summary>
	public void resetPosClipRange(float fWaitTime)
	{
		StartCoroutine(AsyncResetPosClipRange(fWaitTime));
	}
	
	IEnumerator AsyncResetPosClipRange(float fWaitTime)
	{
		yield return new WaitForSeconds(fWaitTime);
		m_draggablepanel.panel.baseClipRegion = m_originClipRange;
		transform.localPosition = m_originLocalPosition;
    }
	
	public void resetScrollbarValue(float fDestValue)
	{
		StartCoroutine(SmoothScrollBar(fDestValue));
	}
	
	/// <summary>
	/// Works on the scroll view's verticalScrollBar, not m_scrollbar. It first jumps to 0.9 when
	/// the target is 1 or above, and to 1.0 otherwise. It then eases toward the target with
	/// SmoothDamp, using a 0.1 second smooth time once per frame, and snaps exactly onto the target
	/// once within 0.001.
	/// </summary>
	IEnumerator SmoothScrollBar(float fDestValue)
	{
		float fVelocity = 0.0f;
		m_draggablepanel.verticalScrollBar.value = fDestValue >= 1.0f ? 0.9f : 1.0f;
		while (true) {
			m_draggablepanel.verticalScrollBar.value = Mathf.SmoothDamp(m_draggablepanel.verticalScrollBar.value, fDestValue, ref fVelocity, 0.1f);
			yield return null;

			if (Mathf.Abs(m_draggablepanel.verticalScrollBar.value - fDestValue) <= 0.001f) {
				m_draggablepanel.verticalScrollBar.value = fDestValue;
				break;
			}
		}
	}

	/// <summary>
	/// Only active placeholders are restored, and each one forwards to its cell's RestoreUpdate
	/// only when an active cell is attached.
	/// </summary>
	public void RestoreItems(bool isScrollReset = true)
	{
		for(int i=0;i<m_scrollcells.Count;++i) // 사용중인 큐 리스토어
		{
			UIScrollViewRecycleContent contents = m_scrollcells[i];
			if(contents.gameObject.activeSelf == true)
			{
				contents.Restore();
			}
		}
		
		// scrollbar 초기화
		if(isScrollReset)
			m_scrollbar.value = 0;
	}
}
