/*
 * Card view for the matching game. Initialize shows the back and stores the slot index, OpenCard
 * shows the face for a weapon id, and Successed adds the matched mark. A click forwards the stored
 * slot index to the game panel's SelectedCard.
 */
using UnityEngine;

public class UIPanelMiniGame00Content : MonoBehaviour
{
	[SerializeField] private UISprite m_background;
	[SerializeField] private UISprite m_weapon;
    [SerializeField] private UISprite m_ox;

	int m_index;

	void Awake()
	{
		GameDefine.Define.Instance.AddClickEventListener(gameObject, onClickContent);
	}
	// Use this for initialization
	void Start()
	{
	}
	
	public void Initialize(int index)
	{
		m_index = index;
		m_background.spriteName = "lobby_minigame_card00";
		m_weapon.gameObject.SetActive(false);
        m_ox.gameObject.SetActive(false);
    }
	public void OpenCard(int idx)
	{
        var weapon = StaticData.WeaponTable.Instance.GetWeapon(idx);
		m_background.spriteName = "lobby_minigame_card01";
		// The portrait number is zero-padded to two digits, e.g. portrait 7 gives weapon_07_00.
		m_weapon.spriteName = string.Format("weapon_{0:00}_00", weapon.GetPortrait());
		m_weapon.MakePixelPerfect();
        m_ox.gameObject.SetActive(false);
        m_weapon.gameObject.SetActive(true);
    }
    public void Successed()
    {
        m_ox.gameObject.SetActive(true);
    }

	void onClickContent(GameObject go)
	{
        var ob = GameLobby.Instance.GetPanel<UIPanelMiniGame00>("PanelMiniGame00");
        ob.SelectedCard(m_index);
	}
}
