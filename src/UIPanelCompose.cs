/*
 * Runs the weapon merge screen. Show takes a source weapon slot, fills column 0 with it, and lists
 * the other slots that hold the same idnr at level 9 or higher as candidates. The chosen candidate
 * fills column 1, and a pooled focus frame is moved under its entry. Compose passes both slots to
 * PanelComposeRun. m_dest equal to m_source means no candidate is selected.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameDefine;

public class UIPanelCompose : UIPanelBasic {
	[SerializeField]
	GameObject		m_btnExit;
	[SerializeField]
	GameObject		m_btnCompose;
	[SerializeField]
	UISprite[]		m_portrait;
	[SerializeField]
	UILabel[]		m_strName;
	[SerializeField]
	UILabel[]		m_strAttPoint;
	[SerializeField]
	UILabel[]		m_strDefPoint;
	[SerializeField]
	UILabel[]		m_strMagPoint1;
	[SerializeField]
	UILabel[]		m_strMagPoint2;
	[SerializeField]
	UIGrid			m_grid;
	[SerializeField]
	GameObject		m_obContent;
	[SerializeField]
	GameObject		m_obEmpty;
	[SerializeField]
	UIScrollBar		m_scrollBar;

	/// <summary>
	/// m_source and m_dest are slot indices into the saved weapon arrays, not table IDs.
	/// </summary>
	int				m_source;
	int				m_dest;
	GameObject		m_obFocus;
	List<UIPanelComposeContent> m_arrContent = new List<UIPanelComposeContent>();

	public	int GetSource { get { return m_source; } }
	public	int GetDest { get { return m_dest; } set { m_dest = value; } }
	public	GameObject obFocus { get { return m_obFocus; } }

	void Awake() {
		Define.Instance.AddClickEventListener(m_btnExit, onClickExit);
		Define.Instance.AddClickEventListener(m_btnCompose, onClickCompose);

		// The focus frame is taken from the pool once and reused for the panel's lifetime.
		m_obFocus = GameLobby.Instance.CreateObjectOfPool("FocusPortrait", null);
	}

	// Use this for initialization
	void Start() {
	}

	void OnDisable() {
	}

	public	void Show(int source) {
		// Pulls the focus frame back under the panel before the list is rebuilt, and SelectContent
		// moves it under an entry again.
		m_obFocus.transform.parent = transform;

		m_source = source;
		// Resetting m_dest to the source clears any earlier choice, so SetComposeList picks the
		// first candidate.
		m_dest = source;

		int idnr = StaticData.iWeapon.GetIdnr(source);

		// An idnr below 1 is treated as an empty slot, and the panel is not opened.
		if( idnr < 1)
			return;

		int lv = StaticData.iWeapon.GetLv(source);
		// cat is 1 when the weapon has magic type A, and it picks the other portrait set.
		int cat = StaticData.iWeapon.GetMagicTypeA(source) > 0 ? 1 : 0;
		StaticData.iWeapon table = StaticData.WeaponTable.Instance.GetWeapon(idnr);

		m_portrait[0].spriteName = string.Format("lobby_weapon{0:00}_{1:00}", cat, table.GetPortrait());
		m_portrait[0].MakePixelPerfect();
		
		StaticData.iWeapon.SetName(m_strName[0], idnr, lv, cat);
		m_strAttPoint[0].text = Localization.Get("AttPoint", Define.Instance.NumberToSpecialUnit(table.GetAttPoint(lv)));
		m_strDefPoint[0].text = Localization.Get("DefPoint", Define.Instance.NumberToSpecialUnit(table.GetDefPoint(lv)));
		m_strMagPoint1[0].text = StaticData.iWeapon.GetMagicDesc(source, 0);
		m_strMagPoint2[0].text = StaticData.iWeapon.GetMagicDesc(source, 1);

		SetComposeList();
		StartCoroutine( InitScrollBar());
		OnIn();
	}

	void SetDestMaterial() {
		// With no candidate selected, column 1 is blanked.
		if( m_dest == m_source) {
			m_strName[1].text = string.Empty;
			m_portrait[1].spriteName = string.Empty;
			m_strAttPoint[1].text = string.Empty;
			m_strDefPoint[1].text = string.Empty;
			m_strMagPoint1[1].text = string.Empty;
			m_strMagPoint2[1].text = string.Empty;
		}else {
			int idnr = StaticData.iWeapon.GetIdnr(m_dest);

			// An empty dest slot returns early and leaves column 1 as it was.
			if( idnr < 1)
				return;

			int lv = StaticData.iWeapon.GetLv(m_dest);
			int cat = StaticData.iWeapon.GetMagicTypeA(m_dest) > 0 ? 1 : 0;
			StaticData.iWeapon table = StaticData.WeaponTable.Instance.GetWeapon(idnr);
			m_portrait[1].spriteName = string.Format("lobby_weapon{0:00}_{1:00}", cat, table.GetPortrait());
			m_portrait[1].MakePixelPerfect();
			
			StaticData.iWeapon.SetName(m_strName[1], idnr, lv, cat);
			m_strAttPoint[1].text = Localization.Get("AttPoint", Define.Instance.NumberToSpecialUnit(table.GetAttPoint(lv)));
			m_strDefPoint[1].text = Localization.Get("DefPoint", Define.Instance.NumberToSpecialUnit(table.GetDefPoint(lv)));
			m_strMagPoint1[1].text = StaticData.iWeapon.GetMagicDesc(m_dest, 0);
			m_strMagPoint2[1].text = StaticData.iWeapon.GetMagicDesc(m_dest, 1);
		}
	}

	/// <summary>
	/// Scrolls back to the top by 0.1 per frame, clamped at zero. From 0.35 it steps through 0.25,
	/// 0.15, 0.05 and 0 over four frames.
	/// </summary>
	IEnumerator InitScrollBar() {
		while( m_scrollBar.value > 0f) {
			m_scrollBar.value -= 0.1f;
			if( m_scrollBar.value <= 0f)
				m_scrollBar.value = 0f;
			yield return new WaitForEndOfFrame();
		}
	}

	public	void SetComposeList() {
		List<int> collist = new List<int>();
		// Candidates share the source's idnr and have level 9 or higher, and the source itself is
		// skipped.
		long idnr = StaticData.iWeapon.GetIdnr(m_source);

		for( int i=0; i<Define._weaponCount.Int; i++) {
			if( i == m_source)
				continue;

			long slotIdnr = StaticData.iWeapon.GetIdnr(i);

			if( slotIdnr == idnr && StaticData.iWeapon.GetLv(i) >= 9)
				collist.Add(i);
		}

		// With no candidates, the template and focus are hidden, the empty marker shows and the
		// compose button is disabled.
		m_obContent.SetActive(collist.Count > 0);
		m_obFocus.SetActive(collist.Count > 0);
		m_obEmpty.SetActive(!m_obContent.activeSelf);
		Define.Instance.SetButtonEnable(m_btnCompose, m_obContent.activeSelf);

		// The pool only grows, and index 0 reuses the template only when the pool is empty. If 3
		// candidates shrink to 1, entries 1 and 2 are deactivated rather than destroyed.
		for( int i=m_arrContent.Count; i<collist.Count; i++) {
			GameObject go = i == 0 ? m_obContent : Instantiate(m_obContent) as GameObject;
			go.name = i.ToString("D2");
			go.transform.parent = m_obContent.transform.parent;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			m_arrContent.Add( go.GetComponent<UIPanelComposeContent>());
		}

		for( int i=0; i<m_arrContent.Count; i++) {
			m_arrContent[i].gameObject.SetActive( i < collist.Count);

			if( m_arrContent[i].gameObject.activeSelf) {
				UIPanelComposeContent comp = m_arrContent[i].GetComponent<UIPanelComposeContent>();
				comp.Initialize( collist[i]);
			}
		}

		// With no prior choice, the first candidate becomes dest. The focus moves only if an
		// active entry holds m_dest.
		if( collist.Count > 0) {
			if( m_dest == m_source)
				m_dest = collist[0];

			for( int i=0; i<m_arrContent.Count; i++) {
				if( m_arrContent[i].GetIndex == m_dest) {
					SelectContent(m_dest);
					break;
				}
			}
		}

		if( m_obContent.activeSelf)
			m_grid.repositionNow = true;

		// Runs last so that column 1 reflects the final m_dest.
		SetDestMaterial();
	}

	/// <summary>
	/// Sets m_dest only when an entry holds the index, and moves the focus under that entry.
	/// </summary>
	public	void SelectContent(int index) {
		for( int i=0; i<m_arrContent.Count; i++) {
			if( index == m_arrContent[i].GetIndex) {
				m_dest = index;
				m_obFocus.transform.parent = m_arrContent[i].transform;
				m_obFocus.transform.localPosition = Vector3.zero;
				m_obFocus.transform.localScale = Vector3.one;
				StartCoroutine(FocusActivity());
				break;
			}
		}
	}

	/// <summary>
	/// Hides the focus for one frame and shows it again, so its components are enabled afresh under
	/// the new parent.
	/// </summary>
	IEnumerator FocusActivity() {
		m_obFocus.SetActive(false);
		yield return new WaitForEndOfFrame();
		m_obFocus.SetActive(true);
	}

	void onClickExit(GameObject go) {
		OnOut();
	}

	/// <summary>
	/// Hands both slot indices to the run panel, which applies the merge, and then closes this
	/// panel.
	/// </summary>
	void onClickCompose(GameObject go) {
		UIPanelComposeRun panel = GameLobby.Instance.GetPanel<UIPanelComposeRun>("PanelComposeRun", true);
		panel.Show(m_source, m_dest);
		OnOut();
	}
}
