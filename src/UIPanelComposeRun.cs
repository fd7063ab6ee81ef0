/*
 * Plays the merge and applies it when the animation event fires. The source slot becomes the next
 * idnr at level 0 with its magic cleared. The dest slot is zeroed and compacted out of both weapon
 * arrays, the count drops, and the lobby weapon tab removes its entry. It then shows the result,
 * raises the unlock level if needed, saves and closes.
 */
using UnityEngine;
using GameDefine;

public class UIPanelComposeRun : UIPanelBasic {
	[SerializeField]
	UISprite	m_sprSource;
	[SerializeField]
	UISprite	m_sprDest;

	int			m_source;
	int			m_dest;

	void Awake() {
	}

	void Start() {
	}

	public void Show(int source, int dest) {
		m_source = source;
		m_dest = dest;

		int idnr = StaticData.iWeapon.GetIdnr(source);
		StaticData.iWeapon table = StaticData.WeaponTable.Instance.GetWeapon(idnr);
		m_sprSource.spriteName = string.Format("lobby_weapon00_{0:00}", table.GetPortrait());
		// Both sprites show the same weapon, because candidates always share the source's idnr.
		m_sprDest.spriteName = m_sprSource.spriteName;
						
		GameLobby.Instance.play_wave("magic", 1f);
	}

	void onAnimationEvent(string strName) {
		// The merged weapon is one idnr higher, so merging two idnr 4 weapons yields idnr 5.
		int idnr = StaticData.iWeapon.GetIdnr(m_source) + 1;

		// 미션 달성
		MissionManager.Instance.IncreaseEventCount( 1);

		// 소스 무기 정보 초기화
		StaticData.iWeapon.SetMagicTypeA(m_source, 0);
		StaticData.iWeapon.SetMagicPointA(m_source, 0);
		StaticData.iWeapon.SetMagicTypeB(m_source, 0);
		StaticData.iWeapon.SetMagicPointB(m_source, 0);
		StaticData.iWeapon.SetMagicStamina(m_source, 0);
		StaticData.iWeapon.SetIdnr(m_source, idnr);
		StaticData.iWeapon.SetLv(m_source, 0);

		// 배열에서 제거
		Define._weapon.SetAt(m_dest, 0);
		// SortEmpty runs at m_dest on both parallel arrays so their entries stay aligned.
		Define._weapon.SortEmpty(m_dest);
		Define._weaponMaterialType.SortEmpty(m_dest);
		Define._weaponCount.Int--;
		UIPanelWeapon weapon = GameLobby.Instance.panelLobby.GetTabPanel(0).GetComponent<UIPanelWeapon>();
		weapon.RemoveContent(m_dest);

		GoogleAnalytics.SendEvent( new string[] { "Compose", idnr.ToString()});

		// 출력
		GameLobby.Instance.play_wave("Fanfare", 1f);
		UIPanelMakingDone panel = GameLobby.Instance.GetPanel<UIPanelMakingDone>("PanelMakingDone", true);
		panel.ShowWithCompose( idnr);

		// The unlock level only rises, never falls, when a merge produces a new highest idnr.
		if( idnr > Define._weaponOpenLv.Int)
			Define._weaponOpenLv.Int = idnr;

		// One full save covers all the slot, count and unlock changes above.
		Define.Instance.save_information();
		OnOut();
	}
}
