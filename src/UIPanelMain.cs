/*
 * Drives the lobby's main panel by laying out one tile per owned weapon, filling nine stat labels
 * from CommonDefine values, and flagging unclaimed battle rewards and whether adventure mode is
 * unlocked. Show builds the view when called, while OnEnable starts a once-per-second UpdateLabel
 * refresh that OnDisable cancels. The click handlers registered in Awake open the field panel,
 * load the GamePlay scene, or open adventure start after a sign-in check.
 */
using UnityEngine;
using System.Collections.Generic;
using GameDefine;

public class UIPanelMain : MonoBehaviour {
	[SerializeField]
	private GameObject m_btnField;
	[SerializeField]
	private GameObject m_btnBattle;

	[SerializeField]
	private GameObject m_obNoticReward;
	[SerializeField]
	private UILabel[] m_strPoint;
	[SerializeField]
	private UIGrid m_grid;
	[SerializeField]
	private GameObject m_obContent;

	[Header("Adventure")]
	[SerializeField]
	private GameObject m_btnAdventureStart;
	[SerializeField]
	private GameObject m_obAdventureNew;
	[SerializeField]
	private GameObject m_obLock;
	[SerializeField]
	private UILabel m_strRemainLifeCount;
	[SerializeField]
	private UILabel m_strRestoreTime;

	/// <summary>
	/// Holds the tiles created so far; it only grows, so a later Show with fewer weapons still
	/// initializes every tile made earlier.
	/// </summary>
	private List<GameObject> m_arrContent = new List<GameObject>();

	public GameObject btnField {
		get { return m_btnField; }
	}
	public GameObject btnBattle {
		get { return m_btnBattle; }
	}

	void Awake() {
		Define.Instance.AddClickEventListener( m_btnField, onClickField );
		Define.Instance.AddClickEventListener( m_btnBattle, onClickBattle );
		Define.Instance.AddClickEventListener( m_btnAdventureStart, onClickAdventureStart );
	}
	// Use this for initialization
	void Start () {}

	void OnEnable() {
		InvokeRepeating("UpdateLabel", 0, 1);
	}
	void OnDisable() {
		CancelInvoke();
	}

	public void Show() {
		List<int> arrWeaponList = new List<int>();
		// Collects the nonzero weapon ids across every weapon slot; only their count is used
		// below.
		for( int i = 0; i < Define._weapon.GetSize(); ++i ) {
			int iIdnr = StaticData.iWeapon.GetIdnr(i);
			if( iIdnr > 0 )
				arrWeaponList.Add(iIdnr);
		}

		m_obContent.SetActive(arrWeaponList.Count > 0 );

		if( m_arrContent.Count < arrWeaponList.Count ) { //! (Example) 2 < 10
			for(int i = m_arrContent.Count; i < arrWeaponList.Count; ++i ) {
				// Slot 0 reuses the scene template itself; later slots are clones put under the
				// same parent, reset to unit scale and zero position, and named by two-digit
				// index, so 3 becomes "03".
				GameObject ob = (i == 0)? m_obContent : GameObject.Instantiate( m_obContent );
				ob.name = i.ToString("D2");
				ob.transform.parent = m_obContent.transform.parent;
				ob.transform.localScale = Vector3.one;
				ob.transform.localPosition = Vector3.zero;

				m_arrContent.Add( ob );
			}
		}
		
		// Each tile gets its slot position, not a weapon id, and reads that slot's weapon data
		// itself.
		for( int i = 0 ; i < m_arrContent.Count; ++i )
			m_arrContent[i].GetComponent<UIPanelMainContent>().Initialize(i);
		
		m_grid.repositionNow = true;

		int maxAttProb = CommonDefine.GetLastAttProb(0, 0, 0, 0) + 100;
		int maxCriProb = CommonDefine.GetLastCriticalProb(null, 0, 0, 0, 0);
		int maxCriDamage = CommonDefine.GetLastCriticalDamagePoint(null, 0, 0, 0, 0);
		int enemyCoinPersent = (int)CommonDefine.GetEnemyCoinPersent(0, 0, 0, 0);
		int maxEnergy = CommonDefine.GetLastMaxEnergyPoint();
		int maxMoveSpeed	= CommonDefine.GetLastSwordMoveSpeed(0, 0, 0, 0);
		int discountReinforce = CommonDefine.GetLastDiscountReinforceCost();
		int maxMana = CommonDefine.GetLastMaxManaPoint();
		float materialDoubleHitProb = CommonDefine.GetLastMaterialDoubleHitProb();

		// Attack shows its value plus 100, and labels 0 to 6 except 5 get a percent sign appended
		// after localizing. Label 5 shows energy as "current/max", and label 8 rounds the
		// probability to one decimal place.
		m_strPoint[0].text = Localization.Get ("AttPoint", maxAttProb) + "%";
		m_strPoint[1].text = Localization.Get ("CriPoint", maxCriProb)+"%";
		m_strPoint[2].text = Localization.Get ("CriDmgPoint", maxCriDamage)+"%";
		m_strPoint[3].text = Localization.Get ("MoveSpeed", maxMoveSpeed) + "%";
		m_strPoint[4].text = Localization.Get ("GoldPoint", enemyCoinPersent)+"%";
		m_strPoint[5].text = Localization.Get ("EnergyPoint", Define._energyPoint.Int + "/" +maxEnergy);
		m_strPoint[6].text = Localization.Get ("ReinforceCost", discountReinforce)+"%";
		m_strPoint[7].text = Localization.Get ("ManaPoint", maxMana);
		m_strPoint[8].text = Localization.Get ("MaterialDoubleProb", materialDoubleHitProb.ToString("F1"));

		CheckBattleReward();

		// Adventure unlocks at stage 100, the same threshold onClickAdventureStart checks. When it
		// is unlocked, the life count group shows, the new marker stays until the AdventureNew
		// preference key exists, and the labels are filled at once.
		m_obLock.SetActive(Define._stageNo.Int < 100);
		if( m_obLock.activeSelf == false )
		{
			m_strRemainLifeCount.transform.parent.gameObject.SetActive(true);
			m_obAdventureNew.SetActive(PlayerPrefs.HasKey( "AdventureNew" ) == false );
			UpdateLabel();
		}
		else
		{
			m_strRemainLifeCount.transform.parent.gameObject.SetActive(false);
			m_obAdventureNew.SetActive(false);
		}
	}

	void UpdateLabel()
	{
		m_strRemainLifeCount.text = string.Format( "x{0}", Define._adventureLifeCount.Int );
		m_strRestoreTime.text = Define.Instance.GetRemainTimeStringToMinute( Define._adventureRestoreTime, 300);
	}

	void CheckBattleReward() {
		// Walks the reward table in order and stops at the first entry at or past the next stage.
		// With stage 5, entries for stages up to 5 are checked and a stage 6 entry ends the loop.
		// Any unclaimed entry before that point, looked up by ID minus one, lights the notice.
		int maxStage = Define._stageNo.Int + 1;
		bool active = false;
		for(int i = 0; i < StaticData.RewardTable.Instance.GetInfo.Count; ++i) {
			StaticData.iReward data = StaticData.RewardTable.Instance.GetInfo[i];
			if( maxStage <= data.StageNo ) break;

			if( !StaticData.RewardTable.Instance.isReceived(data.ID - 1) ) {
				active = true;
				break;
			}
		}
		
		m_obNoticReward.SetActive( active );
	}

	//! Callback Message
	void onLoginNeedOK() {
		Define.Instance.LoginGameCenter(true);
	}

	//! Event Function
	void onClickField(GameObject go) {
		GameLobby.Instance.play_wave("button03");
		UIPanelField panel = GameLobby.Instance.GetPanel<UIPanelField>("PanelField");
		panel.Show();

		GameLobby.Instance.panelLobby.gameObject.SetActive(false);
	}

	void onClickBattle(GameObject go) {
		if( StaticData.WeaponTable.Instance.GetWeaponCount() > 0 ) {
			GameLobby.Instance.play_wave("button01");
			AutoFade.LoadLevel("GamePlay", 0.1f, 0.1f, Color.black);
		}
	}

	void onClickAdventureStart(GameObject go) {
		// Sign-in comes first: the prompt text depends on the OS, and confirming it calls
		// onLoginNeedOK to start the login.
		if( Define.Instance.isSignedGameCenter() == false ) {
			string strLocalKey = Define._OSType == eTYPE_OS.ANDROID ? "LoginGooglePlay" : "LoginGameCenter";
			GameLobby.Instance.ShowTwoButtonMessagebox( Localization.Get( strLocalKey ), onLoginNeedOK );
			return;
		}

		if( Define._stageNo.Int >= 100 ) {
			GameLobby.Instance.play_wave("button02");

			UIPanelAdventureStart panel = GameLobby.Instance.GetPanel<UIPanelAdventureStart>("PanelAdventureStart");
			panel.Show();
		}
	}
}
