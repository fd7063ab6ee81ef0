/*
 * Runs the lobby's main screen: a row of tabs toggles one content panel at a time, and the coin,
 * gem, weapon, material and notice labels are shown. Start sets the frame rate, opens the Main
 * panel and may show a one-time bonus or review prompt driven by PlayerPrefs keys. A static flag
 * lets other code ask for a label refresh, which runs on the next FixedUpdate. Clicks may also
 * show a full-page ad once an external timer reaches 1200. Leaving from Main asks to quit the app,
 * and leaving from any other panel returns to Main.
 */
using UnityEngine;
using Prime31;

public class UIPanelLobby : UIPanelBasic {

    /// <summary>
    /// Enum order is relied on: values index m_panel and m_btnTab, and only values below Main
    /// (0..4) have tab buttons with selectable sprites.
    /// </summary>
    public enum eTab {
		Weapon, Rune, Skill, Relic, Shop, Main, Mission, Book, Count,
	}

	[SerializeField]
	GameObject m_btnCheat;
	[SerializeField]
	GameObject m_btnWordMission;
	[SerializeField]
	GameObject m_btnOption;
	[SerializeField]
	GameObject m_btnMission;
	[SerializeField]
	GameObject m_btnBook;
	[SerializeField]
	GameObject m_btnMinigame;
	[SerializeField]
	GameObject m_btnRanking;
	[SerializeField]
	GameObject m_btnExit;
	[SerializeField]
	GameObject[] m_btnTab;
	/// <summary>
	/// Needs at least Count (8) entries, since EnablePanel indexes every tab; null entries are
	/// skipped.
	/// </summary>
	[SerializeField]
	GameObject[] m_panel;
	[SerializeField]
	UIBuff[] m_buff;
	[SerializeField]
	UILabel m_strEmpty;
	[SerializeField]
	UILabel m_strCoin;
	[SerializeField]
	UILabel m_strGem;
	[SerializeField]
	UILabel m_strCombatPoint;
	[SerializeField]
	UILabel m_strWeaponNum;
    [SerializeField]
	UILabel[] m_strMaterial;
	[SerializeField]
	UISprite[] m_sprMaterial;

	[SerializeField]
	GameObject m_obReinforceDoubleSuccess;
	[SerializeField]
	GameObject m_obReinforceSuccess;
	[SerializeField]
	GameObject m_obReinforceFailed;
	[SerializeField]
	GameObject m_obMagicSuccess;
	[SerializeField]
	GameObject m_btnQueryInventory;
	[SerializeField]
	GameObject m_obNoticWordQuest;
	[SerializeField]
	GameObject m_obMissionNotic;
	[SerializeField]
	GameObject m_obRuneNotic;
	[SerializeField]
	GameObject m_obShopNotic;

    /// <summary>
    /// Static so other scripts can request a refresh; FixedUpdate clears it and redraws.
    /// </summary>
    public static bool _UpdateLabel;

    public GameObject btnExit { get{ return m_btnExit;} }
	public GameObject obShopNotic {get { return m_obShopNotic; }}

	void Awake()
	{
		// Only the five tab values below Main have tab buttons; Mission and Book open through
		// their own buttons.
		GameDefine.Define.Instance.AddClickEventListener (m_btnTab[0], onClickButton);
		GameDefine.Define.Instance.AddClickEventListener (m_btnTab[1], onClickButton);
		GameDefine.Define.Instance.AddClickEventListener (m_btnTab[2], onClickButton);
		GameDefine.Define.Instance.AddClickEventListener (m_btnTab[3], onClickButton);
		GameDefine.Define.Instance.AddClickEventListener (m_btnTab[4], onClickButton);
		GameDefine.Define.Instance.AddClickEventListener (m_btnExit, onClickButton);
		GameDefine.Define.Instance.AddClickEventListener (m_btnOption, onClickButton);
		GameDefine.Define.Instance.AddClickEventListener (m_btnMission, onClickButton);
		GameDefine.Define.Instance.AddClickEventListener (m_btnBook, onClickButton);
		GameDefine.Define.Instance.AddClickEventListener (m_btnMinigame, onClickButton);
		GameDefine.Define.Instance.AddClickEventListener (m_btnRanking, onClickButton);
		GameDefine.Define.Instance.AddClickEventListener (m_btnCheat, onClickButton);
		GameDefine.Define.Instance.AddClickEventListener (m_btnWordMission, onClickButton);
		GameDefine.Define.Instance.AddClickEventListener (m_btnQueryInventory, onClickButton);
	}

	void Start () {
		Application.targetFrameRate = GameDefine.Define._enablequality ? 40 : 35;
		MissionManager.Instance.IncreaseEventCount (7);
		EnablePanel(eTab.Main);

        UpdateLabel();

        // The shop notice is tied to the same key that the next lines remove after showing the
        // bonus message.
        m_obShopNotic.SetActive(PlayerPrefs.HasKey("BonusAutoItem"));

		// Only one prompt per start: while the bonus key is present, the review key is left for a
		// later start.
		if (PlayerPrefs.HasKey("BonusAutoItem")) {
			PlayerPrefs.DeleteKey ("BonusAutoItem");
			string message = Localization.Get("BonusAutoAtt");
			GameLobby.Instance.ShowOneButtonMessagebox(message, BonusAutoAttackMessageOK);
		} else if (PlayerPrefs.HasKey ("ReviewLobby")) {
			PlayerPrefs.DeleteKey ("ReviewLobby");
			// The review prompt appears only while _isReview is 0, and ReviewOK sets it to 100, so
			// it is not offered again.
			if (GameDefine.Define._isReview == 0) {
				Invoke ("InvokeReviewMessage", 0.2f);
			}
		}
		m_panel [(int)eTab.Weapon].GetComponent<UIPanelWeapon> ().m_obReinforceType.SetActive (false);
    }

	void OnEnable ()
	{
		// Handlers are added here and removed in OnDisable, so enabling the panel again does not
		// register them twice.
		GPGManager.authenticationSucceededEvent += authenticationSucceededEvent;
		GPGManager.authenticationFailedEvent += authenticationFailedEvent;
	}

	void OnDisable ()
	{
		GPGManager.authenticationSucceededEvent -= authenticationSucceededEvent;
		GPGManager.authenticationFailedEvent -= authenticationFailedEvent;
	}

	void authenticationSucceededEvent (string param)
	{
		PlayerPrefs.SetInt ("LoginGameCenter", 2);
	}

	void authenticationFailedEvent (string param)
	{
	}

	void InvokeReviewMessage ()
	{
		GameLobby.Instance.ShowTwoButtonMessagebox (Localization.Get ("ReviewContent"), ReviewOK, null);
	}

	void BonusAutoAttackMessageOK ()
	{
		GameDefine.Define._paidBufCount.AddValue (2, 1);
		GameDefine.Define.Instance.save_information ("Bc", false);
	}

	void ReviewOK ()
	{
		GameDefine.Define.Instance.ConnectReviewPage ();
		// Grants 50 gems and saves them, then marks the review as done and flags the labels to
		// refresh so the new gem count shows.
		GameDefine.Define._gemCount.Int += 50;
		GameDefine.Define.Instance.save_information ("Bd", false);

		GameDefine.Define._isReview = 100;
		GameDefine.Define.Instance.save_information ("Zb", false);
		_UpdateLabel = true;
	}

	public GameObject GetTabMenu (int ix)
	{
		return m_btnTab [ix];
	}

	public GameObject GetTabPanel (int index)
	{
		return m_panel [index];
	}

	public void EnablePanel (eTab index)
	{
		// The exit button stays hidden on Main, where OnOut is used to quit the app instead.
		m_btnExit.SetActive (index != eTab.Main);
        for (int i = 0; i < (int)eTab.Count; i++) {
			if (m_panel[i] != null) {
				m_panel[i].SetActive ((int)index == i);
                if (m_panel[i].activeSelf) {
                    // SendMessage calls Show on the newly active panel; Unity reports an error if
                    // no component there has that method.
                    m_panel[i].SendMessage("Show");
                }
            }

			if (i < (int)eTab.Main) {
				// Selected tab uses sprite suffix 01 and the others use 00, e.g. the Rune tab
				// while active is "lobby_menu01_01".
				m_btnTab[i].GetComponentInChildren<UISprite>().spriteName = string.Format("lobby_menu{0:00}_{1:00}", i, (int)index == i ? 1 : 0);
			}
		}
	}

	void GameExitMessageCallback ()
	{
		// A material-full local notification is queued before quitting.
		LocalPushManager.Instance.AddPush (LocalPushManager.Type.MaterialFull);
		Application.Quit ();
	}

	void FixedUpdate () {
        if (_UpdateLabel) {
            _UpdateLabel = false;
            UpdateLabel();
        }
	}

    public void UpdateLabel ()
    {
        m_strWeaponNum.text = string.Format ("{0}/{1}", StaticData.WeaponTable.Instance.GetWeaponCount(), GameDefine.Define._weaponCount.Int);
        m_strCoin.text = GameDefine.Define.Instance.NumberToSpecialUnit(GameDefine.Define._coin.ToString());
        m_strGem.text = GameDefine.Define._gemCount.Int.ToString();
        // The empty-state label shows when the first weapon entry has an idnr of 0.
        m_strEmpty.gameObject.SetActive(StaticData.iWeapon.GetIdnr(0) == 0);
        int level = GameDefine.Define._materialLv.Int;
        for (int i = 0; i < 10; i++) {
            m_strMaterial[i].text = i < level ? GameDefine.Define._materialCount.At(i).ToString() : string.Empty;
            m_sprMaterial[i].spriteName = string.Format("lobby_material{0:00}_{1:00}", i, i < level ? 0 : 1);
        }
        m_strCombatPoint.text = string.Concat("CP: ", GameDefine.Define.Instance.NumberToSpecialUnit(StaticData.WeaponTable.Instance.GetCombatPoint()));
        bool isEnable = false;
        for (int i = 0; i < StaticData.MissionTable.Instance.GetInfo.Count; i++) {
            StaticData.iMission info = StaticData.MissionTable.Instance.GetInfo[i];
            // Stops at the first mission with a reward to collect, since one is enough to show the
            // notice.
            if (info.GetState() == StaticData.iMission.eState.GetReward) {
                isEnable = true;
                break;
            }
        }
        m_obMissionNotic.SetActive(isEnable);
		// The word quest notice needs at least five enabled words and mission index 8 with a state
		// below 1 as an int.
		m_obNoticWordQuest.SetActive ((StaticData.WordMission.Instance.GetCurrentWordEnableCount () >= 5) && ((int)StaticData.MissionTable.Instance.GetInfo [8].GetState () < 1));
		m_obRuneNotic.SetActive (PlayerPrefs.HasKey ("NewRuneGet"));
    }

	public void EnableQueryInventory (bool isEnable)
	{
		m_btnQueryInventory.SetActive (isEnable);
	}

	public void ActiveMagicSuccess ()
	{
		m_obMagicSuccess.SetActive (true);
		m_obMagicSuccess.GetComponent<OnceAnimation> ().initialize (false);
	}

	public void ActiveReinforceSuccess (bool isDouble)
	{
		if (isDouble) {
			m_obReinforceDoubleSuccess.SetActive (true);
			m_obReinforceDoubleSuccess.GetComponent<OnceAnimation> ().initialize (false);
		} else {
			m_obReinforceSuccess.SetActive (true);
			m_obReinforceSuccess.GetComponent<OnceAnimation> ().initialize (false);
		}
	}

	public void ActiveReinforceFailed ()
	{
		m_obReinforceFailed.SetActive (true);
		m_obReinforceFailed.GetComponent<OnceAnimation> ().initialize (false);
	}

	void onAnimationEnd (string strName)
	{
		// Names are matched by substring, and a name containing "ReinforceSuccess" hides both the
		// single and the double success effect.
		if (strName.Contains ("ReinforceSuccess")) {
			m_obReinforceSuccess.SetActive (false);
			m_obReinforceDoubleSuccess.SetActive (false);
		} else if (strName.Contains ("ReinforceFailed")) {
			m_obReinforceFailed.SetActive (false);
		} else if (strName.Contains ("MagicSuccess")) {
			m_obMagicSuccess.SetActive (false);
		}
	}

    void onClickButton(GameObject go) {
        // The click sound plays for every button before it is told apart.
        GameLobby.Instance.play_wave("button03", 1f);
        if (go == m_btnTab[(int)eTab.Weapon]) {
            EnablePanel (eTab.Weapon);
        } else if (go == m_btnTab[(int)eTab.Rune]) {
			// Opening the rune tab clears the new-rune key, so the notice stays off on later
			// refreshes.
			PlayerPrefs.DeleteKey ("NewRuneGet");
			m_obRuneNotic.SetActive (false);
            EnablePanel (eTab.Rune);
        } else if (go == m_btnTab[(int)eTab.Skill]) {
            EnablePanel (eTab.Skill);
        } else if (go == m_btnTab[(int)eTab.Relic]) {
            EnablePanel (eTab.Relic);
        } else if (go == m_btnTab[(int)eTab.Shop]) {
            EnablePanel(eTab.Shop);
        } else if (go == m_btnMission) {
            EnablePanel(eTab.Mission);
        } else if (go == m_btnBook) {
            EnablePanel(eTab.Book);
        } else if (go == m_btnMinigame) {
            UIPanelMiniGameSelect ui = GameLobby.Instance.GetPanel<UIPanelMiniGameSelect> ("PanelMiniGameSelect", true);
            ui.Show ();
        } else if (go == m_btnExit) {
            EnablePanel(eTab.Main);
        } else if (go == m_btnWordMission) {
            UIPanelWordMission ui = GameLobby.Instance.GetPanel<UIPanelWordMission> ("PanelWordMission", true);
            ui.Show ();
        } else if (go == m_btnOption) {
            UIPanelOption ui = GameLobby.Instance.GetPanel<UIPanelOption> ("PanelOption", true);
            ui.Show ();
        } else if (go == m_btnRanking) {
			if (GameDefine.Define.Instance.isSignedGameCenter ()) {
				GameDefine.Define.Instance.ShowLeaderboard ();
			} else {
				GameDefine.Define.Instance.LoginGameCenter (true);
			}
		} else if (go == m_btnCheat) {

		} else if (go == m_btnQueryInventory) {
			GameLobby.Instance.play_wave ("button02", 1f);
			// The loading bar is shown and the button is hidden until the inventory consume
			// finishes, so it cannot be pressed twice.
			GameLobby.Instance.ShowLoadingBar (true);
			m_btnQueryInventory.SetActive (false);
			GameLobby.Instance.ConsumeQueryInventoryProduct ();
		}

		// Once 1200 is reached the timer resets on any click, but the ad is shown only for the six
		// listed buttons, with no purchase and no active tutorial; any other click spends the wait
		// without showing an ad.
		if ((int)GameDefine.Define.m_timerAdMobShow >= 1200) {
			GameDefine.Define.m_timerAdMobShow = 0f;
			if (GameDefine.Define._isPurchase == 0 && !UIPanelTutorial.Instance.isActivityTutorial ()) { // 1 : 광고 제거
				if (go == m_btnTab [(int)eTab.Weapon] || go == m_btnTab [(int)eTab.Rune] || go == m_btnTab [(int)eTab.Skill] || go == m_btnTab [(int)eTab.Relic] || go == m_btnMission || go == m_btnBook) {
					AdMobManager.Instance.ShowFullPageAd ();
				}
			}
		}
    }

    public override void OnOut () {
        // Back on Main means quitting the app after a confirm; from any other panel it returns to
        // Main.
        if (m_panel [(int)eTab.Main].activeSelf) {
            GameLobby.Instance.ShowTwoButtonMessagebox(Localization.Get("GameExit"), GameExitMessageCallback, null);
        } else {
            EnablePanel(eTab.Main);
        }
    }
}
