/*
 * Drives the endless-run panel. Awake wires the start button, and Start resets the run, shows the
 * start and ready objects, then refreshes the labels every 0.1 seconds. Clicking start hides those
 * objects and sets the shared running flag, and AdventureFinish clears it. The result window is
 * fetched when it is needed.
 */
using UnityEngine;
using GameDefine;
using StaticData;

public class UIPanelAdventure : UIPanelBasic
{
	[SerializeField]GameObject m_btnGameStart;

	[SerializeField]UILabel m_strCoin;
	[SerializeField]UILabel m_strGem;

	[SerializeField]UILabel m_strCombatPoint;

	[SerializeField]GameObject m_obStart;
	[SerializeField]UILabel m_strMeter;

	GameObject m_obReady;

	void Awake(){
		Define.Instance.AddClickEventListener(m_btnGameStart,onClickGameStart);
	}

	// Use this for initialization
	void Start () {
		Initialize();
		// Labels poll shared state ten times a second rather than reacting to changes.
		InvokeRepeating("UpdateLabel",0.0f,0.1f);
	}

	public void UpdateLabel(){
		m_strMeter.text  = GAdventurePlayer.Instance.runMeter.ToString() + "m";
		m_strCoin.text	 = Define.Instance.NumberToSpecialUnit(Define._coin.ToString());
		m_strGem.text	 = Define._gemCount.Int.ToString();

		BigInteger tempCP = new BigInteger(0L);
		// Sums each weapon slot's level-based attack with both magic bonuses applied, skipping
		// slots whose id is zero or negative.
		for(int i=0;i<Define._weaponCount.Int;++i){
			int iIdnr = iWeapon.GetIdnr(i);
			if(iIdnr<=0)continue;
			iWeapon item;
			item = WeaponTable.Instance.GetWeapon(iIdnr);
			int mTypeA = iWeapon.GetMagicTypeA(i);
			int mPointA = iWeapon.GetMagicPointA(i);
			int mTypeB = iWeapon.GetMagicTypeB(i);
			int mPointB = iWeapon.GetMagicPointB(i);
			tempCP += CommonDefine.GetLastAttPoint(item.GetAttPoint(iWeapon.GetLv(i)),mTypeA,mPointA,mTypeB,mPointB);
		}
		m_strCombatPoint.text = "CP: " + Define.Instance.NumberToSpecialUnit(tempCP);
	}

	private void Initialize(){
		GameAdventure.Instance.GameInitialize();
		m_obStart.SetActive(true);
		m_btnGameStart.SetActive(true);
		// The ready object is taken from the pool only once and reused on later Initialize calls.
		if(m_obReady==null){
			m_obReady = GameAdventure.Instance.CreateObjectOfPool("Prefabs/Gen/obAdventureReady",null);
		}
		// Placed at the 2D camera's x so it stays in view, with y fixed at 240.
		Define.SetLocalPosition(m_obReady.transform,GameAdventure.Instance.camera2d.transform.localPosition.x,240.0f,0);
		m_obReady.SetActive(true);
	}

	public void ShowResultWindow(){
		UIPanelAdventureGameOver panel = GameAdventure.Instance.GetPanel<UIPanelAdventureGameOver>("PanelAdventureGameOver",true);
		panel.Show();
	}


	public void AdventureFinish(){
		// Only clears the flag and leaves the panels and the ready object as they are.
		GameAdventure.Instance.isGameRunning = false;
	}

	private void onClickGameStart(GameObject go){
		m_btnGameStart.SetActive(false);
		m_obStart.SetActive(false);
		m_obReady.SetActive(false);

		GameAdventure.Instance.isGameRunning = true;
		GameAdventure.Instance.GetPlayer.StartGame();
	}

}
