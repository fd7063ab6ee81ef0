/*
 * Drives one row of the lobby weapon list, showing either an "add slot" offer, production of a new
 * weapon into an empty slot, or an owned weapon with its upgrade buttons. One of three
 * initializers is called with a slot index; it stores the index, picks which buttons are visible,
 * fills the labels and, for production, evolution and transcendence, records up to three material
 * ids and counts in m_matIdnr and m_matNum. The evolution, production and transcendence clicks
 * recheck that recorded stock and open the making panel with this row. The public CompleteMaking
 * then spends the recorded materials, writes the new weapon id and saves. Reinforce, add-slot and
 * add-magic spend coins directly and refresh the weapon tab.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPanelWeaponContent : MonoBehaviour
{
	[SerializeField]
	private GameObject m_btnReinforce;

	[SerializeField]
	private GameObject m_btnEvolution;

	[SerializeField]
	private GameObject m_btnProduction;

	[SerializeField]
	private GameObject m_btnAddWeapon;

	[SerializeField]
	private GameObject m_btnAddMagic;

	[SerializeField]
	private GameObject m_btnCompose;

	[SerializeField]
	private GameObject m_btnTranscend;

	[SerializeField]
	private UISprite m_portrait;

	[SerializeField]
	private UISprite m_sprMagicStamina;

	[SerializeField]
	private UILabel m_strCoin;

	[SerializeField]
	private UILabel m_strReinforce;

	[SerializeField]
	private UILabel m_strName;

	[SerializeField]
	private UILabel m_strAttPoint;

	[SerializeField]
	private UILabel m_strDefPoint;

	[SerializeField]
	private UILabel m_strMagPoint1;

	[SerializeField]
	private UILabel m_strMagPoint2;

	[SerializeField]
	private UISprite[] m_sprCostType;

	[SerializeField]
	private UILabel[] m_strCostNum;

	[SerializeField]
	private UISprite[] m_sprTranscendCostType;

	[SerializeField]
	private UILabel[] m_strTranscendCostNum;

	[SerializeField]
	private UILabel m_strCostAddWeapon;

	[SerializeField]
	private UILabel m_strMagicCost;

	[SerializeField]
	private UISprite m_sprCompose;

	[SerializeField]
	private UILabel m_strCompose;

	[SerializeField]
	private UISprite[] m_sprProductionCostType;

	[SerializeField]
	private UILabel[] m_strProductionCostNum;

	[SerializeField]
	private UILabel m_strEvolution;

	/// <summary>
	/// Slot index set by whichever initializer ran last; every click handler and CompleteMaking act
	/// on this slot.
	/// </summary>
	private int m_index;

	/// <summary>
	/// Material ids (1-based, 0 means none) of the last listed recipe, by display position; read by
	/// the click handlers and CompleteMaking.
	/// </summary>
	private AntiHackIntArray m_matIdnr = new AntiHackIntArray(3);

	/// <summary>
	/// Material counts matching m_matIdnr position by position.
	/// </summary>
	private AntiHackIntArray m_matNum = new AntiHackIntArray(3);

	public GameObject btnProduction
	{
		get
		{
			return this.m_btnProduction;
		}
	}

	public int GetIndex
	{
		get
		{
			return this.m_index;
		}
	}

	/// <summary>
	/// Binds each button to its handler once, when the component wakes, so the initializers only
	/// toggle visibility and enabled state.
	/// </summary>
	private void Awake()
	{
		GameDefine.Define.Instance.AddClickEventListener(this.m_btnReinforce, new UIEventListener.VoidDelegate(this.onClickReinforce));
		GameDefine.Define.Instance.AddClickEventListener(this.m_btnEvolution, new UIEventListener.VoidDelegate(this.onClickEvolution));
		GameDefine.Define.Instance.AddClickEventListener(this.m_btnProduction, new UIEventListener.VoidDelegate(this.onClickProduction));
		GameDefine.Define.Instance.AddClickEventListener(this.m_btnAddWeapon, new UIEventListener.VoidDelegate(this.onClickAddWeapon));
		GameDefine.Define.Instance.AddClickEventListener(this.m_btnAddMagic, new UIEventListener.VoidDelegate(this.onClickAddMagic));
		GameDefine.Define.Instance.AddClickEventListener(this.m_btnCompose, new UIEventListener.VoidDelegate(this.onClickCompose));
		GameDefine.Define.Instance.AddClickEventListener(this.m_btnTranscend, new UIEventListener.VoidDelegate(this.onClickTranscend));
	}

	private void Start()
	{
	}

	/// <summary>
	/// Picks the weapon id that production yields: the highest id among owned slots, capped at 40,
	/// lowered by 10 minus relic point 14, then clamped to 1..40.
	/// </summary>
	private int GetFinalProductionWeapon()
	{
		int num = 1;
		for (int i = 0; i < GameDefine.Define._weaponCount.Int; i++)
		{
			int idnr = StaticData.iWeapon.GetIdnr(i);
			if (idnr > 40)
			{
				idnr = 40;
			}
			if (idnr > num)
			{
				num = idnr;
			}
		}
		// Example: best owned id 25 and relic point 3 gives 25 - (10 - 3) = 18; with relic point
		// 12 the result rises to 27.
		num -= 10 - StaticData.RelicTable.Instance.GetPoint(14);
		if (num < 1)
		{
			num = 1;
		}
		else if (num > 40)
		{
			num = 40;
		}
		return num;
	}

	/// <summary>
	/// Shows only the add-slot button; num, the current slot count minus one, indexes the slot cost
	/// table.
	/// </summary>
	public void InitializeAddWeapon(int index)
	{
		this.m_index = index;
		this.m_btnEvolution.SetActive(false);
		this.m_btnReinforce.SetActive(false);
		this.m_btnProduction.SetActive(false);
		this.m_btnAddWeapon.SetActive(true);
		this.m_btnAddMagic.SetActive(false);
		this.m_btnCompose.SetActive(false);
		this.m_btnTranscend.SetActive(false);
		int num = GameDefine.Define._weaponCount.Int - 1;
		this.m_portrait.spriteName = "weapon_add";
		this.m_portrait.MakePixelPerfect();
		this.m_portrait.color = Color.white;
		this.m_strName.color = Color.white;
		this.m_strName.text = Localization.Get("WeaponAdd");
		this.m_strAttPoint.text = Localization.Get("WeaponAddDesc");
		this.m_strDefPoint.text = string.Empty;
		this.m_strMagPoint1.text = string.Empty;
		this.m_strMagPoint2.text = string.Empty;
		bool flag = true;
		// Past the end of the cost table the label reads "Max" and the button is disabled;
		// otherwise it is enabled only when coins cover the cost.
		if (num >= StaticData.WeaponTable.Instance.m_costAddWeapon.Length)
		{
			this.m_strCostAddWeapon.text = "Max";
			flag = false;
		}
		else
		{
			GameDefine.BigInteger bigInteger = StaticData.WeaponTable.Instance.m_costAddWeapon[num];
			this.m_strCostAddWeapon.text = GameDefine.Define.Instance.NumberToSpecialUnit(bigInteger);
			if (GameDefine.Define._coin < bigInteger)
			{
				flag = false;
			}
		}
		GameDefine.Define.Instance.SetButtonEnable(this.m_btnAddWeapon, flag);
		// Example: with 3 slots num is 2, so the cost comes from entry 2 and the name gains "
		// Lv2"; with one slot no suffix is added.
		if (num > 0)
		{
			this.m_strName.text += " Lv" + num.ToString();
		}
		// The magic stamina gauge is hidden through its parent object.
		this.m_sprMagicStamina.transform.parent.gameObject.SetActive(false);
	}

	/// <summary>
	/// Returns the fixed material recipe for this slot's stored material type 0..5 as (1-based
	/// material id, count) pairs; any other type gives an empty list.
	/// </summary>
	private List<GameDefine.iPoint> GetRandomMaterial(bool isTranscend)
	{
		List<GameDefine.iPoint> list = new List<GameDefine.iPoint>();
		switch (GameDefine.Define._weaponMaterialType.At(this.m_index))
		{
		case 0:
			list.Add(new GameDefine.iPoint(7, 3));
			list.Add(new GameDefine.iPoint(9, 4));
			list.Add(new GameDefine.iPoint(10, 3));
			break;
		case 1:
			list.Add(new GameDefine.iPoint(1, 9));
			list.Add(new GameDefine.iPoint(8, 7));
			list.Add(new GameDefine.iPoint(10, 3));
			break;
		case 2:
			list.Add(new GameDefine.iPoint(2, 9));
			list.Add(new GameDefine.iPoint(9, 4));
			list.Add(new GameDefine.iPoint(10, 4));
			break;
		case 3:
			list.Add(new GameDefine.iPoint(3, 6));
			list.Add(new GameDefine.iPoint(7, 6));
			list.Add(new GameDefine.iPoint(9, 5));
			break;
		case 4:
			list.Add(new GameDefine.iPoint(4, 7));
			list.Add(new GameDefine.iPoint(7, 6));
			list.Add(new GameDefine.iPoint(9, 4));
			break;
		case 5:
			list.Add(new GameDefine.iPoint(5, 6));
			list.Add(new GameDefine.iPoint(6, 7));
			list.Add(new GameDefine.iPoint(8, 5));
			break;
		}
		// Transcend doubles every count, e.g. type 3 becomes (3,12), (7,12), (9,10).
		if (isTranscend)
		{
			for (int i = 0; i < list.Count; i++)
			{
				// Each entry is read, its count doubled, and written back into the list.
				GameDefine.iPoint value = list[i];
				value.y *= 2;
				list[i] = value;
			}
		}
		return list;
	}

	/// <summary>
	/// Sets up an empty slot for production: the production button plus a disabled add-magic button
	/// showing cost 0, with the target weapon from GetFinalProductionWeapon.
	/// </summary>
	public void InitializeProduction(int index)
	{
		this.m_index = index;
		this.m_btnEvolution.SetActive(false);
		this.m_btnReinforce.SetActive(false);
		this.m_btnProduction.SetActive(true);
		this.m_btnAddWeapon.SetActive(false);
		this.m_btnAddMagic.SetActive(true);
		this.m_btnCompose.SetActive(false);
		this.m_btnTranscend.SetActive(false);
		GameDefine.Define.Instance.SetButtonEnable(this.m_btnAddMagic, false);
		this.m_sprMagicStamina.transform.parent.gameObject.SetActive(false);
		this.m_strMagicCost.text = "0";
		bool flag = true;
		int num = this.GetFinalProductionWeapon();
		int num2 = 0;
		// GetInfo is indexed from zero, so weapon id num is entry num - 1; at id 40 the recipe
		// comes from the slot's material type instead.
		StaticData.iWeapon iWeapon = StaticData.WeaponTable.Instance.GetInfo[num - 1];
		List<GameDefine.iPoint> list = iWeapon.Material;
		if (num == 40)
		{
			list = this.GetRandomMaterial(false);
		}
		// Copies up to three recipe entries with a positive count into consecutive display
		// positions num2, skipping zero-count entries; clearing of unused positions uses i, not
		// num2.
		for (int i = 0; i < 3; i++)
		{
			if (i >= list.Count)
			{
				this.m_sprProductionCostType[i].spriteName = string.Empty;
				this.m_strProductionCostNum[i].text = string.Empty;
			}
			else if (list[i].y > 0)
			{
				// Sprite names and _materialCount both use the 0-based id, e.g. material id 6
				// shows "lobby_small_material05".
				int num3 = list[i].x - 1;
				int y = list[i].y;
				this.m_sprProductionCostType[num2].spriteName = "lobby_small_material" + num3.ToString("D2");
				this.m_sprProductionCostType[num2].MakePixelPerfect();
				this.m_strProductionCostNum[num2].text = y.ToString();
				this.m_matIdnr.SetAt(num2, list[i].x);
				this.m_matNum.SetAt(num2, y);
				// A shortfall of any material disables the production button but the full recipe
				// stays on display.
				if (GameDefine.Define._materialCount.At(num3) < y)
				{
					flag = false;
				}
				if (++num2 >= 3)
				{
					break;
				}
			}
		}
		GameDefine.Define.Instance.SetButtonEnable(this.m_btnProduction, flag);
		StaticData.iWeapon weapon = StaticData.WeaponTable.Instance.GetWeapon(num);
		this.m_portrait.spriteName = string.Format("weapon_{0:00}_00", weapon.GetPortrait());
		this.m_portrait.MakePixelPerfect();
		// The portrait is tinted black because the weapon is not yet owned.
		this.m_portrait.color = Color.black;
		int lv = StaticData.iWeapon.GetLv(this.m_index);
		int num4 = StaticData.iWeapon.GetMagicTypeA(this.m_index);
		StaticData.iWeapon.SetName(this.m_strName, weapon.ID, lv, num4);
		this.m_strAttPoint.text = Localization.Get("AttPoint", new object[]
		{
			GameDefine.Define.Instance.NumberToSpecialUnit(weapon.GetAttPoint(lv))
		});
		this.m_strDefPoint.text = Localization.Get("DefPoint", new object[]
		{
			GameDefine.Define.Instance.NumberToSpecialUnit(weapon.GetDefPoint(lv))
		});
		this.m_strMagPoint1.text = string.Empty;
		this.m_strMagPoint2.text = string.Empty;
	}

	/// <summary>
	/// Sets up an owned weapon; an id below 1 returns right after storing the index, leaving the
	/// row's widgets as they were.
	/// </summary>
	public void Initialize(int index)
	{
		this.m_index = index;
		int num = StaticData.iWeapon.GetIdnr(index);
		if (num < 1)
		{
			return;
		}
		// Weapons with id 50 or more whose material type is still 0 get a random type 1..5 (the
		// integer Range upper bound is exclusive), saved under "Cj".
		if (num >= 50 && GameDefine.Define._weaponMaterialType.At(this.m_index) == 0)
		{
			GameDefine.Define._weaponMaterialType.SetAt(this.m_index, UnityEngine.Random.Range(1, 6));
			GameDefine.Define.Instance.save_information("Cj", false);
		}
		int lv = StaticData.iWeapon.GetLv(index);
		int magicTypeA = StaticData.iWeapon.GetMagicTypeA(index);
		// ID of the last table entry; evolution and compose are hidden for weapons at or above it.
		int id = StaticData.WeaponTable.Instance.GetInfo[StaticData.WeaponTable.Instance.GetInfo.Count - 1].ID;
		this.m_sprMagicStamina.transform.parent.gameObject.SetActive(magicTypeA > 0);
		if (magicTypeA > 0)
		{
			this.m_sprMagicStamina.fillAmount = (float)StaticData.iWeapon.GetMagicStamina(index) / 100f;
		}
		// Example: id 30 at lv 9 shows evolution, id 45 at lv 9 compose, id 52 at lv 19 transcend
		// (level ending in 9); otherwise reinforce is shown.
		this.m_btnEvolution.SetActive(num < 40 && lv >= 9);
		this.m_btnCompose.SetActive(num < 50 && num >= 40 && lv >= 9);
		this.m_btnTranscend.SetActive(num >= 50 && num < 59 && lv % 10 == 9);
		this.m_btnReinforce.SetActive(!this.m_btnEvolution.activeSelf && !this.m_btnCompose.activeSelf && !this.m_btnTranscend.activeSelf);
		this.m_btnProduction.SetActive(false);
		this.m_btnAddWeapon.SetActive(false);
		this.m_btnAddMagic.SetActive(true);
		// Reinforce is also hidden for ids 50 and up while reinforce type 0 is selected, and for
		// id 59 and up once lv reaches 9.
		if (this.m_btnReinforce.activeSelf && ((num >= 50 && UIPanelWeapon._reinforceTypeSelect == 0) || (num >= 59 && lv >= 9)))
		{
			this.m_btnReinforce.SetActive(false);
		}
		if (this.m_btnCompose.activeSelf)
		{
			// Compose shows material id - 30, e.g. id 45 uses "lobby_small_material15", always
			// with count 2.
			this.m_sprCompose.spriteName = string.Format("lobby_small_material{0:00}", num - 30);
			this.m_strCompose.text = "2";
		}
		StaticData.iWeapon weapon = StaticData.WeaponTable.Instance.GetWeapon(num);
		GameDefine.BigInteger magicCost = weapon.GetMagicCost(lv);
		GameDefine.Define.Instance.SetButtonEnable(this.m_btnAddMagic, GameDefine.Define._coin >= magicCost);
		this.m_strMagicCost.text = GameDefine.Define.Instance.NumberToSpecialUnit(magicCost);
		if (this.m_btnEvolution.activeSelf && num >= id)
		{
			this.m_btnEvolution.SetActive(false);
		}
		if (this.m_btnCompose.activeSelf && num >= id)
		{
			this.m_btnCompose.SetActive(false);
		}
		this.m_strEvolution.text = Localization.Get("Evolution");
		// Computed before the button branch and used only if reinforce stays visible.
		GameDefine.BigInteger reinforceCost = weapon.GetReinforceCost(lv, UIPanelWeapon._reinforceTypeSelect == 0);
		// The portrait suffix is 01 when the weapon has a first magic type, else 00.
		this.m_portrait.spriteName = string.Format("weapon_{0:00}_{1:00}", weapon.GetPortrait(), (magicTypeA <= 0) ? 0 : 1);
		this.m_portrait.MakePixelPerfect();
		this.m_portrait.color = Color.white;
		StaticData.iWeapon.SetName(this.m_strName, num, lv, magicTypeA);
		this.m_strAttPoint.text = Localization.Get("AttPoint", new object[]
		{
			GameDefine.Define.Instance.NumberToSpecialUnit(weapon.GetAttPoint(lv))
		});
		this.m_strDefPoint.text = Localization.Get("DefPoint", new object[]
		{
			GameDefine.Define.Instance.NumberToSpecialUnit(weapon.GetDefPoint(lv))
		});
		this.m_strMagPoint1.text = StaticData.iWeapon.GetMagicDesc(index, 0);
		this.m_strMagPoint2.text = StaticData.iWeapon.GetMagicDesc(index, 1);
		// Below lv 9 the arrow shows the next level, or level 9 directly under reinforce type 0,
		// since that reinforce jumps straight to 9; at lv 9 or more it shows the next weapon's
		// level-0 stats if one exists.
		if (lv < 9)
		{
			GameDefine.BigInteger nextAttPoint = (UIPanelWeapon._reinforceTypeSelect != 0) ? weapon.GetAttPoint(lv + 1) : weapon.GetAttPoint(9);
			GameDefine.BigInteger nextDefPoint = (UIPanelWeapon._reinforceTypeSelect != 0) ? weapon.GetDefPoint(lv + 1) : weapon.GetDefPoint(9);
			this.m_strAttPoint.text += " -> " + GameDefine.Define.Instance.NumberToSpecialUnit(nextAttPoint);
			this.m_strDefPoint.text += " -> " + GameDefine.Define.Instance.NumberToSpecialUnit(nextDefPoint);
		}
		else if (num < StaticData.WeaponTable.Instance.GetInfo.Count)
		{
			StaticData.iWeapon weapon2 = StaticData.WeaponTable.Instance.GetWeapon(num + 1);
			this.m_strAttPoint.text += " -> " + GameDefine.Define.Instance.NumberToSpecialUnit(weapon2.GetAttPoint(0));
			this.m_strDefPoint.text += " -> " + GameDefine.Define.Instance.NumberToSpecialUnit(weapon2.GetDefPoint(0));
		}
		if (this.m_btnReinforce.activeSelf)
		{
			// The reinforce cost goes through its string form into the unit formatter, and the
			// label shows the success chance for this level and slot.
			this.m_strCoin.text = GameDefine.Define.Instance.NumberToSpecialUnit(reinforceCost.ToString());
			this.m_strReinforce.text = Localization.Get("ReinforcePersent", new object[]
			{
				weapon.GetReinforceProb(lv, index, UIPanelWeapon._reinforceTypeSelect == 0)
			});
			GameDefine.Define.Instance.UpdateButtonEnable(this.m_btnReinforce, GameDefine.Define._coin >= reinforceCost);
		}
		else if (this.m_btnEvolution.activeSelf)
		{
			// Evolution is visible only at lv 9 or more, so lv is never 0 here and the recipe is
			// always that of id num + 1.
			StaticData.iWeapon weapon3 = StaticData.WeaponTable.Instance.GetWeapon((lv != 0) ? (num + 1) : num);
			bool isEnable = true;
			int num2 = 0;
			for (int i = 0; i < 3; i++)
			{
				if (i >= weapon3.Material.Count)
				{
					this.m_sprCostType[i].spriteName = string.Empty;
					this.m_strCostNum[i].text = string.Empty;
				}
				else if (weapon3.Material[i].y > 0)
				{
					int y = weapon3.Material[i].y;
					int num3 = weapon3.Material[i].x - 1;
					// Each used display position turns on its parent only for a positive count,
					// which the enclosing test already ensures.
					this.m_sprCostType[num2].transform.parent.gameObject.SetActive(y > 0);
					if (this.m_sprCostType[num2].transform.parent.gameObject.activeSelf)
					{
						this.m_sprCostType[num2].spriteName = "lobby_small_material" + num3.ToString("D2");
						this.m_sprCostType[num2].MakePixelPerfect();
						this.m_strCostNum[num2].text = y.ToString();
						this.m_matIdnr.SetAt(num2, weapon3.Material[i].x);
						this.m_matNum.SetAt(num2, y);
						if (GameDefine.Define._materialCount.At(num3) < y)
						{
							isEnable = false;
						}
						if (++num2 >= 3)
						{
							break;
						}
					}
				}
			}
			GameDefine.Define.Instance.UpdateButtonEnable(this.m_btnEvolution, isEnable);
		}
		else if (this.m_btnTranscend.activeSelf)
		{
			// Transcend needs a level ending in 9, so lv is never 0 here and the recipe again
			// comes from id num + 1.
			StaticData.iWeapon weapon4 = StaticData.WeaponTable.Instance.GetWeapon((lv != 0) ? (num + 1) : num);
			List<GameDefine.iPoint> material = weapon4.Material;
			bool isEnable2 = true;
			int num4 = 0;
			for (int j = 0; j < 3; j++)
			{
				if (j >= material.Count)
				{
					this.m_sprTranscendCostType[j].spriteName = string.Empty;
					this.m_strTranscendCostNum[j].text = string.Empty;
				}
				else if (material[j].y > 0)
				{
					int y2 = material[j].y;
					int num5 = material[j].x - 1;
					this.m_sprTranscendCostType[num4].transform.parent.gameObject.SetActive(y2 > 0);
					if (this.m_sprTranscendCostType[num4].transform.parent.gameObject.activeSelf)
					{
						this.m_sprTranscendCostType[num4].spriteName = "lobby_small_material" + num5.ToString("D2");
						this.m_sprTranscendCostType[num4].MakePixelPerfect();
						this.m_strTranscendCostNum[num4].text = y2.ToString();
						this.m_matIdnr.SetAt(num4, material[j].x);
						this.m_matNum.SetAt(num4, y2);
						if (GameDefine.Define._materialCount.At(num5) < y2)
						{
							isEnable2 = false;
						}
						if (++num4 >= 3)
						{
							break;
						}
					}
				}
			}
			GameDefine.Define.Instance.UpdateButtonEnable(this.m_btnTranscend, isEnable2);
		}
	}

	/// <summary>
	/// Drops this slot's material type and inserts 0 at the front, so earlier slots shift up by one
	/// and the array length is kept; e.g. [0,3,5,2] at index 2 becomes [0,0,3,2].
	/// </summary>
	private void ResortWeaponMaterialType()
	{
		List<int> list = new List<int>(GameDefine.Define._weaponMaterialType.ToIntArray());
		list.RemoveAt(this.m_index);
		list.Insert(0, 0);
		for (int i = 0; i < list.Count; i++)
		{
			GameDefine.Define._weaponMaterialType.SetAt(i, list[i]);
		}
		GameDefine.Define.Instance.save_information("Cj", false);
	}

	/// <summary>
	/// Spends each recorded material only when the stock covers it, then writes the new id to the
	/// slot with level 0.
	/// </summary>
	public void CompleteMaking(ref int idnr)
	{
		GameLobby.Instance.play_wave("Fanfare", 1f);
		for (int i = 0; i < 3; i++)
		{
			int num = this.m_matNum.At(i);
			int num2 = this.m_matIdnr.At(i);
			if (num2 > 0 && GameDefine.Define._materialCount.At(num2 - 1) >= num)
			{
				GameDefine.Define._materialCount.AddValue(num2 - 1, -num);
			}
		}
		// A slot index at or past GetWeaponCount() is treated as production: the id comes from
		// GetFinalProductionWeapon and material types are re-sorted; otherwise the current id goes
		// up by one.
		if (this.m_index >= StaticData.WeaponTable.Instance.GetWeaponCount())
		{
			idnr = this.GetFinalProductionWeapon();
			this.ResortWeaponMaterialType();
		}
		else
		{
			idnr = StaticData.iWeapon.GetIdnr(this.m_index) + 1;
			MissionManager.Instance.IncreaseEventCount(1);
			// Magic is cleared only when the new id is 50 or less, so steps to 51 and beyond keep
			// it.
			if (idnr <= 50)
			{
				StaticData.iWeapon.SetMagicTypeA(this.m_index, 0L);
				StaticData.iWeapon.SetMagicPointA(this.m_index, 0L);
				StaticData.iWeapon.SetMagicTypeB(this.m_index, 0L);
				StaticData.iWeapon.SetMagicPointB(this.m_index, 0L);
				StaticData.iWeapon.SetMagicStamina(this.m_index, 0L);
			}
			// Raises the highest reached weapon level and saves it under "Ca".
			if (idnr > GameDefine.Define._weaponOpenLv.Int)
			{
				GameDefine.Define._weaponOpenLv.Int = idnr;
				GameDefine.Define.Instance.save_information("Ca", false);
			}
			StaticData.iWeapon weapon = StaticData.WeaponTable.Instance.GetWeapon(idnr);
			// A higher material level is stored, saved under "Br", and flagged so the done panel
			// can announce a new material.
			if (weapon.MaterialLv > GameDefine.Define._materialLv.Int)
			{
				GameDefine.Define._materialLv.Int = weapon.MaterialLv;
				GameDefine.Define.Instance.save_information("Br", false);
				UIPanelMakingDone._isNewMaterial = true;
			}
			GoogleAnalytics.SendEvent(new string[]
			{
				"Evolution",
				idnr.ToString()
			});
		}
		StaticData.iWeapon.SetIdnr(this.m_index, idnr);
		StaticData.iWeapon.SetLv(this.m_index, 0L);
		// Compaction runs before the saves so the stored weapon array has no gaps.
		this.SortWeapon();
		GameDefine.Define.Instance.save_information("Be", false);
		GameDefine.Define.Instance.save_information("Bg", false);
		GameLobby.Instance.panelLobby.EnablePanel(UIPanelLobby.eTab.Weapon);
		UIPanelLobby._UpdateLabel = true;
	}

	/// <summary>
	/// Moves every non-zero weapon entry forward in order and leaves zeros at the end, e.g. [5,0,7]
	/// becomes [5,7,0].
	/// </summary>
	private void SortWeapon()
	{
		int size = GameDefine.Define._weapon.GetSize();
		LongArray longArray = new LongArray(size);
		int num = 0;
		int num2 = 0;
		while (num < size)
		{
			long num3 = GameDefine.Define._weapon.At(num);
			if (num3 != 0L)
			{
				longArray.SetAt(num2++, num3);
			}
			num++;
		}
		GameDefine.Define._weapon.SetAt(longArray.ToLongArray());
	}

	/// <summary>
	/// Rolls a magic strength by type: most types 10..100 and Critical 1..10 (integer Range
	/// excludes its upper bound), the two on-attack effects a fixed 5, any other type 0.
	/// </summary>
	private int GetRandomMagicPoint(int type)
	{
		int result = 0;
		switch ((StaticData.iWeapon.eMagic)type)
		{
		case StaticData.iWeapon.eMagic.AttPoint:
			result = UnityEngine.Random.Range(10, 101);
			break;
		case StaticData.iWeapon.eMagic.Critical:
			result = UnityEngine.Random.Range(1, 11);
			break;
		case StaticData.iWeapon.eMagic.CriticalDmg:
			result = UnityEngine.Random.Range(10, 101);
			break;
		case StaticData.iWeapon.eMagic.Speed:
			result = UnityEngine.Random.Range(10, 101);
			break;
		case StaticData.iWeapon.eMagic.EnemyCoin:
			result = UnityEngine.Random.Range(10, 101);
			break;
		case StaticData.iWeapon.eMagic.MeteoWhenAttack:
			result = 5;
			break;
		case StaticData.iWeapon.eMagic.AuraBladeTime:
			result = UnityEngine.Random.Range(10, 101);
			break;
		case StaticData.iWeapon.eMagic.EagleEyeTime:
			result = UnityEngine.Random.Range(10, 101);
			break;
		case StaticData.iWeapon.eMagic.MotalBladeTime:
			result = UnityEngine.Random.Range(10, 101);
			break;
		case StaticData.iWeapon.eMagic.LightningStormWhenAttack:
			result = 5;
			break;
		}
		return result;
	}

	/// <summary>
	/// Rechecks the cost and returns if coins fall short; the coins are spent before the success
	/// roll, so a failed roll still costs them.
	/// </summary>
	private void onClickReinforce(GameObject go)
	{
		int idnr = StaticData.iWeapon.GetIdnr(this.m_index);
		int lv = StaticData.iWeapon.GetLv(this.m_index);
		bool isZeroReinforceGetDouble = UIPanelWeapon._reinforceTypeSelect == 0;
		StaticData.iWeapon weapon = StaticData.WeaponTable.Instance.GetWeapon(idnr);
		GameDefine.BigInteger reinforceCost = weapon.GetReinforceCost(lv, isZeroReinforceGetDouble);
		if (GameDefine.Define._coin < reinforceCost)
		{
			return;
		}
		GameDefine.Define.Instance.Coin -= reinforceCost;
		if (UnityEngine.Random.Range(0f, 100f) < weapon.GetReinforceProb(lv, this.m_index, isZeroReinforceGetDouble))
		{
			// A success may double the gain; reinforce type 0 forces the double and then sets
			// level 9 outright.
			bool flag = UnityEngine.Random.Range(0f, 100f) < CommonDefine.GetLastReinforceGetDoubleProb();
			if (isZeroReinforceGetDouble)
			{
				flag = true;
			}
			GameLobby.Instance.panelLobby.ActiveReinforceSuccess(flag);
			GameLobby.Instance.play_wave((!flag) ? "upgrade" : "success_super", 1f);
			// Example: lv 8 with a double gives 10, capped to 9; a success also resets the fail
			// count.
			int num = (!flag) ? (lv + 1) : (lv + 2);
			if (num >= 9)
			{
				num = 9;
			}
			if (isZeroReinforceGetDouble)
			{
				num = 9;
			}
			StaticData.iWeapon.SetLv(this.m_index, num);
			StaticData.iWeapon.SetReinforceFailCount(this.m_index, 0L);
			GameDefine.Define.Instance.save_information("Be", false);
			GameLobby.Instance.panelLobby.EnablePanel(UIPanelLobby.eTab.Weapon);
			MissionManager.Instance.IncreaseEventCount(2);
		}
		else
		{
			GameLobby.Instance.panelLobby.ActiveReinforceFailed();
			GameLobby.Instance.play_wave("click_none", 1f);
			// Failures are counted up to 100; at 100 nothing is saved and the tab is not
			// refreshed.
			int reinforceFailCount = StaticData.iWeapon.GetReinforceFailCount(this.m_index);
			if (reinforceFailCount < 100)
			{
				StaticData.iWeapon.SetReinforceFailCount(this.m_index, reinforceFailCount + 1);
				GameDefine.Define.Instance.save_information("Be", false);
				GameLobby.Instance.panelLobby.EnablePanel(UIPanelLobby.eTab.Weapon);
			}
		}
		UIPanelLobby._UpdateLabel = true;
	}

	/// <summary>
	/// Rechecks the materials recorded by Initialize and silently returns on any shortfall before
	/// opening the making panel; id 0 entries are ignored.
	/// </summary>
	private void onClickEvolution(GameObject go)
	{
		for (int i = 0; i < 3; i++)
		{
			int num = this.m_matIdnr.At(i);
			if (num > 0 && GameDefine.Define._materialCount.At(num - 1) < this.m_matNum.At(i))
			{
				return;
			}
		}
		UIPanelMaking panel = GameLobby.Instance.GetPanel<UIPanelMaking>("PanelMaking", true);
		panel.Show(this);
	}

	private void onClickProduction(GameObject go)
	{
		for (int i = 0; i < 3; i++)
		{
			int num = this.m_matIdnr.At(i);
			if (num > 0 && GameDefine.Define._materialCount.At(num - 1) < this.m_matNum.At(i))
			{
				return;
			}
		}
		// A visible production button on a slot index at or beyond the owned slot count shows a
		// warning instead of the making panel.
		if (this.m_btnProduction.activeSelf && this.m_index >= GameDefine.Define._weaponCount.Int)
		{
			GameLobby.Instance.ShowNoticMessagebox(Localization.Get("WarningMsg01"));
		}
		else
		{
			UIPanelMaking panel = GameLobby.Instance.GetPanel<UIPanelMaking>("PanelMaking", true);
			panel.Show(this);
		}
	}

	/// <summary>
	/// Charges the cost for the current slot count, then raises the count, so the cost index used
	/// is the one before the increment.
	/// </summary>
	private void onClickAddWeapon(GameObject go)
	{
		int num = GameDefine.Define._weaponCount.Int - 1;
		if (GameDefine.Define._coin >= StaticData.WeaponTable.Instance.m_costAddWeapon[num])
		{
			GameLobby.Instance.play_wave("upgrade", 1f);
			GameDefine.Define._weaponCount.Int++;
			GameDefine.Define.Instance.Coin -= StaticData.WeaponTable.Instance.m_costAddWeapon[num];
			// When production would yield id 40 and this slot has no material type yet, a random
			// type 1..5 is stored for the fixed recipes.
			if (this.GetFinalProductionWeapon() == 40 && GameDefine.Define._weaponMaterialType.At(this.m_index) == 0)
			{
				GameDefine.Define._weaponMaterialType.SetAt(this.m_index, UnityEngine.Random.Range(1, 6));
				GameDefine.Define.Instance.save_information("Cj", false);
			}
			GameDefine.Define.Instance.save_information("Cd", false);
			UIPanelLobby._UpdateLabel = true;
			GameLobby.Instance.panelLobby.EnablePanel(UIPanelLobby.eTab.Weapon);
		}
	}

	/// <summary>
	/// Builds candidate magic types 1..10, leaving out 7, 10, 8, 9 and 6 unless skills 1 to 5
	/// respectively have a level; with no such skills only 1..5 remain.
	/// </summary>
	private void onClickAddMagic(GameObject go)
	{
		int idnr = StaticData.iWeapon.GetIdnr(this.m_index);
		int lv = StaticData.iWeapon.GetLv(this.m_index);
		StaticData.iWeapon weapon = StaticData.WeaponTable.Instance.GetWeapon(idnr);
		GameDefine.BigInteger magicCost = weapon.GetMagicCost(lv);
		if (GameDefine.Define._coin >= magicCost)
		{
			List<int> list = new List<int>();
			for (int i = 1; i < 11; i++)
			{
				if (i != 7 || StaticData.SkillTable.Instance.GetLv(1) != 0L)
				{
					if (i != 10 || StaticData.SkillTable.Instance.GetLv(2) != 0L)
					{
						if (i != 8 || StaticData.SkillTable.Instance.GetLv(3) != 0L)
						{
							if (i != 9 || StaticData.SkillTable.Instance.GetLv(4) != 0L)
							{
								if (i != 6 || StaticData.SkillTable.Instance.GetLv(5) != 0L)
								{
									list.Add(i);
								}
							}
						}
					}
				}
			}
			// Two different types are drawn because the first pick is removed from the list before
			// the second draw.
			int index = UnityEngine.Random.Range(0, list.Count);
			int num = list[index];
			list.RemoveAt(index);
			int index2 = UnityEngine.Random.Range(0, list.Count);
			int num2 = list[index2];
			list.RemoveAt(index2);
			StaticData.iWeapon.SetMagicTypeA(this.m_index, num);
			StaticData.iWeapon.SetMagicPointA(this.m_index, this.GetRandomMagicPoint(num));
			StaticData.iWeapon.SetMagicTypeB(this.m_index, num2);
			StaticData.iWeapon.SetMagicPointB(this.m_index, this.GetRandomMagicPoint(num2));
			// Stamina starts at 100, which Initialize shows as a full gauge (stamina / 100).
			StaticData.iWeapon.SetMagicStamina(this.m_index, 100L);
			GameDefine.Define.Instance.Coin -= magicCost;
			GameDefine.Define.Instance.save_information("Be", false);
			UIPanelLobby._UpdateLabel = true;
			list = null;
			GameLobby.Instance.panelLobby.ActiveMagicSuccess();
			GameLobby.Instance.play_wave("upgrade", 1f);
			MissionManager.Instance.IncreaseEventCount(3);
			GoogleAnalytics.SendEvent(new string[]
			{
				"MagicInvest",
				idnr.ToString()
			});
			GameLobby.Instance.panelLobby.EnablePanel(UIPanelLobby.eTab.Weapon);
		}
	}

	/// <summary>
	/// Only ids 40 and up open the compose panel, which is given the slot index rather than this
	/// row.
	/// </summary>
	private void onClickCompose(GameObject go)
	{
		int num = StaticData.iWeapon.GetIdnr(this.m_index);
		if (num < 40)
		{
			return;
		}
		GameLobby.Instance.play_wave("button01", 1f);
		UIPanelCompose panel = GameLobby.Instance.GetPanel<UIPanelCompose>("PanelCompose", true);
		panel.Show(this.m_index);
	}

	/// <summary>
	/// Same material recheck as evolution, using the transcend recipe recorded by Initialize.
	/// </summary>
	private void onClickTranscend(GameObject go)
	{
		for (int i = 0; i < 3; i++)
		{
			int num = this.m_matIdnr.At(i);
			if (num > 0 && GameDefine.Define._materialCount.At(num - 1) < this.m_matNum.At(i))
			{
				return;
			}
		}
		UIPanelMaking panel = GameLobby.Instance.GetPanel<UIPanelMaking>("PanelMaking", true);
		panel.Show(this);
	}
}
