/*
 * Fills one relic row from the relic table and saved levels and handles its upgrade button.
 * Initialize formats the current stat, plus the next-level stat when not maxed, by the relic's
 * point type, then enables the button only if the cost is affordable and the level is below max. A
 * click repeats those checks, charges gold or gems, raises the level, saves, and re-enables the
 * lobby relic tab so the rows show the new values.
 */
using UnityEngine;

//-------------------------------------------------------------------------------
public class UIPanelRelicContent : MonoBehaviour
{
	[SerializeField] private GameObject m_btnReinforce = null;
	[SerializeField] private UISprite m_portrait = null;
	[SerializeField] private UILabel m_strCoin = null;
	[SerializeField] private UISprite m_sprCoin = null;
	[SerializeField] private UILabel m_strReinforce = null;
	[SerializeField] private UILabel m_strName = null;
	[SerializeField] private UILabel m_strDesc = null;
	[SerializeField] private UILabel m_strStatPoint = null;

	/// <summary>
	/// Index into the relic table and level array, set by Initialize and reused by the click
	/// handler.
	/// </summary>
	private int m_index = 0;
	//-------------------------------------------------------------------------------
	private void Awake() 
	{ 
		GameDefine.Define.Instance.AddClickEventListener(m_btnReinforce, onClickReinforce);
	}	
	//-------------------------------------------------------------------------------
	private void Start()
	{
	}
	//-------------------------------------------------------------------------------
	public void Initialize(int index)
	{
		m_index = index;
		int lv = GameDefine.Define._relicLv.At(index);

		StaticData.iRelic info = StaticData.RelicTable.Instance.GetInfo[m_index];
		GameDefine.BigInteger reinforceCost = info.GetReinforceCost(lv);
		int point = info.GetPoint(lv);

		m_portrait.spriteName = "treasure_icon" + info.ID.ToString("D2");
		m_strName.text = Localization.Get("RelicName" + info.ID.ToString("D2"));
		if(lv > 0)
		{
			m_strName.text += " Lv" + lv;
		}
		if(m_index == 14)
		{
			m_strDesc.SetDimensions((int)m_strDesc.localSize.x, 42);
		}
		m_strDesc.text = Localization.Get("RelicDesc" + info.ID.ToString("D2"));
		// Percent values are stored in hundredths, so 250 shows 2.5%; row 10 instead shows a
		// multiplier in thousandths, 250 giving x1.25.
		if(info.PointType == GameDefine.ePointType.Percent)
		{
			if(lv >= (int)info.MaxLv)
			{
				if(m_index == 10)
				{
					m_strStatPoint.text = string.Format("x{0:0.00}", 1f + (point * 0.001f));
				}
				else
				{
					m_strStatPoint.text = string.Format("{0:0.0}%", point * 0.01f);
				}
			}
			else
			{
				int nextPoint = info.GetPoint(lv + 1);
				if(m_index == 10)
				{
					m_strStatPoint.text = string.Format("x{0:0.00} -> x{1:0.00}", 1f + (point * 0.001f), 1f + (nextPoint * 0.001f));
				}
				else
				{
					m_strStatPoint.text = string.Format("{0:0.0}% -> {1:0.0}%", point * 0.01f, nextPoint * 0.01f);
				}
			}
		}
		else if(info.PointType == GameDefine.ePointType.Fixed)
		{
			if(lv >= (int)info.MaxLv)
			{
				m_strStatPoint.text = string.Format("{0}", point);
			}
			else
			{
				int nextPoint = info.GetPoint(lv + 1);
				m_strStatPoint.text = string.Format("{0} -> {1}", point, nextPoint);
			}
		}
		else if(info.PointType == GameDefine.ePointType.Time)
		{
			// Time values are in milliseconds: 1500 shows 1.5sec.
			if(lv >= (int)info.MaxLv)
			{
				m_strStatPoint.text = string.Format("{0:0.0}sec", point * 0.001f);
			}
			else
			{
				int nextPoint = info.GetPoint(lv + 1);
				m_strStatPoint.text = string.Format("{0:0.0}sec -> {1:0.0}sec", point * 0.001f, (nextPoint * 0.001f));
			}
		}
		// Relic 14 shows no stat; its button appears only once the weapon open level reaches 20,
		// and before that a yellow condition line replaces the stat.
		if(info.ID == 14)
		{
			m_btnReinforce.SetActive(GameDefine.Define._weaponOpenLv.Int >= 20);
			if(GameDefine.Define._weaponOpenLv.Int >= 20) { m_strStatPoint.text = string.Empty; }
			else
			{
				m_strStatPoint.text = Localization.Get("Relic14Condition");
				m_strStatPoint.color = Color.yellow;
			}
		}

		m_strCoin.text = lv >= (int)info.MaxLv ? "Max" : GameDefine.Define.Instance.NumberToSpecialUnit(reinforceCost.ToString());
		m_sprCoin.spriteName = info.CostType == GameDefine.eCostType.Gem ? "lobby_small_gem" : "lobby_small_gold";

		// Disabled when the balance is below the cost or the level is at max; at max the cost
		// label reads Max.
		bool isEnable = true;
		if(info.CostType == GameDefine.eCostType.Gold && GameDefine.Define._coin < reinforceCost) { isEnable = false; }
		else if(info.CostType == GameDefine.eCostType.Gem && GameDefine.Define._gemCount.Int < reinforceCost) { isEnable = false; }
		if(lv >= (int)info.MaxLv)  { isEnable = false; }
		GameDefine.Define.Instance.SetButtonEnable(m_btnReinforce, isEnable);
	}
	//-------------------------------------------------------------------------------
	private void onClickReinforce(GameObject go)
	{
		StaticData.iRelic info = StaticData.RelicTable.Instance.GetInfo[m_index];
		// Only cost types up to Gem in enum order proceed.
		if(info.CostType > GameDefine.eCostType.Gem) { return; }

		int lv = GameDefine.Define._relicLv.At(m_index);
		GameDefine.BigInteger reinforceCost = info.GetReinforceCost(lv);
		// The checks are repeated here because the balance may have changed since Initialize drew
		// the button.
		if(info.CostType == GameDefine.eCostType.Gold && GameDefine.Define._coin < reinforceCost) { return; }
		if(info.CostType == GameDefine.eCostType.Gem && GameDefine.Define._gemCount.Int < reinforceCost) { return; }
		if(lv >= (int)info.MaxLv)  { return; }

	    GameLobby.Instance.play_wave("upgrade", 1f);
		if(info.CostType == GameDefine.eCostType.Gold)
		{
			GameDefine.Define.Instance.Coin -= reinforceCost;
		}
		else if(info.CostType == GameDefine.eCostType.Gem)
		{
			// The gem cost is converted to int before subtraction; gold goes through the Coin
			// property instead.
			GameDefine.Define._gemCount.Int -= GameDefine.BigInteger.ToInt32(reinforceCost);
			GameDefine.Define.Instance.save_information("Bd", false);
		}
		
		// Level rises by exactly one per click and is saved under its own key.
		GameDefine.Define._relicLv.AddValue(m_index, 1);
		GameDefine.Define.Instance.save_information("Bl", false);
		
		// Relic 7's first purchase stamps the current time as the material timer start, only while
		// that timer is still zero.
		if(info.ID == 7 && GameDefine.Define._materialTime == 0)
		{
			GameDefine.Define._materialTime = System.DateTime.Now.ToBinary();
			GameDefine.Define.Instance.save_information("Bh", false);
		}

		UIPanelLobby._UpdateLabel = true;
		// Re-enabling the tab runs Initialize again, updating cost, stat and button state.
		GameLobby.Instance.panelLobby.EnablePanel(UIPanelLobby.eTab.Relic);
	}
}
//------------------------------------------------------------------------------- end of file
