/*
 * Shows one catalogue entry for a weapon-table row. The portrait is blacked out while the row's ID
 * is above _weaponOpenLv, and tapping an unlocked entry opens PanelMakingDone for that weapon.
 */
using UnityEngine;
using GameDefine;

public class UIPanelBookContent : MonoBehaviour {
	[SerializeField]
	UISprite		m_portrait;
	[SerializeField]
	UILabel			m_strName;

	StaticData.iWeapon	m_data;

	void Awake() {
		Define.Instance.AddClickEventListener(gameObject, onClickObject);
	}

	// Use this for initialization
	void Start() {
	}

	public	void Initialize(int index) {
		m_data = StaticData.WeaponTable.Instance.GetInfo[index];

		m_portrait.spriteName = string.Format("weapon_{0:00}_00", m_data.GetPortrait());
		m_strName.text = string.Format("No.{0:00}", m_data.ID);

		// An ID equal to the open level still counts as unlocked. At open level 5, ID 5 is white
		// and ID 6 is black.
		m_portrait.color = m_data.ID <= Define._weaponOpenLv.Int ? Color.white : Color.black;
		m_portrait.MakePixelPerfect();
	}

	void onClickObject(GameObject go) {
		if( m_data.ID > Define._weaponOpenLv.Int)
			return;

		UIPanelMakingDone panel = GameLobby.Instance.GetPanel<UIPanelMakingDone>("PanelMakingDone", true);
		panel.ShowBasic( m_data.ID, false);
	}
}
