/*
 * Shows one candidate portrait in the merge list and holds its weapon slot index. Tapping it
 * selects that slot on PanelCompose and rebuilds the list, which refreshes column 1.
 */
using UnityEngine;
using GameDefine;

public class UIPanelComposeContent : MonoBehaviour {
	[SerializeField]
	UISprite		m_portrait;

	int				m_index;

	public	int GetIndex { get { return m_index; } }

	void Awake() {
		Define.Instance.AddClickEventListener(gameObject, onClickPortrait);
	}
	
	// Use this for initialization
	void Start() {
	}

	public	void Initialize(int index) {
		m_index = index;
		int idnr = StaticData.iWeapon.GetIdnr(index);
		int cat = StaticData.iWeapon.GetMagicTypeA(index);
		StaticData.iWeapon table = StaticData.WeaponTable.Instance.GetWeapon(idnr);

		// The format puts the portrait number first and the magic flag second, the reverse order
		// of the lobby_weapon names on PanelCompose.
		m_portrait.spriteName = string.Format("weapon_{0:00}_{1:00}", table.GetPortrait(), cat > 0 ? 1 : 0);
		m_portrait.MakePixelPerfect();
	}

	void onClickPortrait(GameObject go) {
		UIPanelCompose panel = GameLobby.Instance.GetPanel<UIPanelCompose>("PanelCompose", true);
		panel.SelectContent( m_index);
		// dest is set again after SelectContent, so SetComposeList keeps this choice and
		// SetDestMaterial shows it.
		panel.GetDest = m_index;
		panel.SetComposeList();
	}
}
