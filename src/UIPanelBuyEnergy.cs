/*
 * Offers a full energy refill for gems, priced from the last maximum energy, and always closes
 * after an attempt.
 */
using UnityEngine;
using GameDefine;

public class UIPanelBuyEnergy : UIPanelBasic {
	[SerializeField]
	GameObject		m_btnClose;
	[SerializeField]
	GameObject		m_btnBuy;
	[SerializeField]
	UILabel			m_strCost;
	
	void Awake() {
		Define.Instance.AddClickEventListener(m_btnClose, onClickClose);
		Define.Instance.AddClickEventListener(m_btnBuy, onClickBuyEnergy);
	}
	
	// Use this for initialization
	void Start() {
	}
	
	public void Show() {
		m_strCost.text = GetEnergyRestoreGemCount().ToString();

		OnIn();
	}

	/// <summary>
	/// The first 600 points cost one gem per two points and the rest one gem per ten, using integer
	/// division. For example, 700 points costs 300 + 10 = 310 gems, and 5 points costs 2.
	/// </summary>
	int GetEnergyRestoreGemCount() {
		int point = CommonDefine.GetLastMaxEnergyPoint();
		int extra = 0;

		if( point > 600) {
			extra = point - 600;
			point = 600;
		}

		return (point / 2) + (extra / 10);
	}

	void onClickClose(GameObject go) {
		OnOut();
	}

	void onClickBuyEnergy(GameObject go) {
		int cost = GetEnergyRestoreGemCount();

		if( Define._gemCount.Int >= cost) {
			Define._gemCount.Int -= cost;
			// Adds the full maximum on top of the current energy and also resets _materialTime.
			Define._energyPoint.Int += CommonDefine.GetLastMaxEnergyPoint();
			Define._materialTime = 0;

			Define.Instance.save_information("Bj", false);
			Define.Instance.save_information("Bd", false);
			Define.Instance.save_information("Bh", false);

			// Tells the lobby to refresh its labels.
			UIPanelLobby._UpdateLabel = true;

			GoogleAnalytics.SendEvent( new string[] { "BuyProduct", "Energy"});
		}else 
			GameLobby.Instance.ShowNoticMessagebox(Localization.Get("NotEnoughGem"));

		// The panel closes whether or not the purchase went through.
		OnOut();
	}
}
