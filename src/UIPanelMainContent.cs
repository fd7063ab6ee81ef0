/*
 * Renders one weapon tile in the main panel's grid and opens that weapon's info panel on click,
 * using the slot index stored by Initialize.
 */
using UnityEngine;

public class UIPanelMainContent : MonoBehaviour {

	[SerializeField]
	private UISprite m_portrait;
	[SerializeField]
	private UISprite m_portraitMagic;
	[SerializeField]
	private UISprite m_frame;

	private int m_index;

	
	void Awake() {
		GameDefine.Define.Instance.AddClickEventListener( this.gameObject, onClickInfo );
	}

	// Use this for initialization
	void Start () {
	}

	public void Initialize(int index) {
		m_index = index;
		
		int iIdnr = StaticData.iWeapon.GetIdnr(index);
		// Exactly one of the two sprites is active, and it is the magic one when MagicTypeA is
		// above zero. Both get the same name, so magic 1 with portrait 7 gives
		// "lobby_weapon01_07", and the plain sprite is then scaled to 1.1.
		int iMagic = StaticData.iWeapon.GetMagicTypeA(index) > 0 ? 1 : 0;
		StaticData.iWeapon data = StaticData.WeaponTable.Instance.GetWeapon(iIdnr);

		m_portraitMagic.gameObject.SetActive( iMagic > 0 );
		m_portrait.gameObject.SetActive( !m_portraitMagic.gameObject.activeSelf );

		m_portrait.spriteName = string.Format("lobby_weapon{0:00}_{1:00}", iMagic, data.GetPortrait() );
		m_portrait.MakePixelPerfect();
		m_portraitMagic.spriteName = string.Format("lobby_weapon{0:00}_{1:00}", iMagic, data.GetPortrait() );
		m_portraitMagic.MakePixelPerfect();

		m_portrait.transform.localScale = new Vector3(1.1f, 1.1f);
	}

	//! Event Function
	void onClickInfo(GameObject go) {
		UIPanelWeaponInfo panel = GameLobby.Instance.GetPanel<UIPanelWeaponInfo>("PanelWeaponInfo");
		panel.Show(m_index);
	}
}
