/*
 * Runs the options panel: it wires each button to a handler, keeps the "off" overlays in step with
 * the static flags on Define, and saves or restores game progress through a server. Toggle
 * handlers flip a flag, update its overlay and persist the options. Save and load need a network
 * connection and a signed-in game-center account. When the player is not signed in, the requested
 * action is recorded in m_selectMenu and a login starts, and the authentication-success event
 * replays it. Saving packs Define's state into short-keyed JSON, compresses it and uploads it once
 * the player confirms. Loading decompresses the stored data, writes every key back into Define,
 * stores it locally and reloads the lobby scene.
 */
using System.Collections.Generic;
using UnityEngine;
using Prime31;
using UnityEngine.Advertisements;
using GameDefine;

public class UIPanelOption : UIPanelBasic
{
	[SerializeField] GameObject m_btnExit;
	[SerializeField] GameObject m_btnBGM;
	[SerializeField] GameObject m_btnEffectSnd;
	[SerializeField] GameObject m_btnDataSave;
	[SerializeField] GameObject m_btnDataLoad;
	[SerializeField] GameObject m_btnLanguage;
	[SerializeField] GameObject m_btnAlarm;
	[SerializeField] GameObject m_btnMoreGame;
	[SerializeField] GameObject m_btnBattery;
	[SerializeField] GameObject m_btnBugReport;
	[SerializeField] GameObject m_btnBugAchievement;

	/// <summary>
	/// Each overlay is shown when its option is off, except m_offBattery, which is shown while
	/// Define._enablequality is true.
	/// </summary>
	[SerializeField] GameObject m_offBGM;
	[SerializeField] GameObject m_offEffectSnd;
	[SerializeField] GameObject m_offAlarm;
	[SerializeField] GameObject m_offBattery;

	/// <summary>
	/// Holds the last login-gated action the player asked for, so authenticationSucceededEvent can
	/// resume it. It is not cleared after use, so a later sign-in success repeats the same choice.
	/// </summary>
	private eSelectMenu m_selectMenu = eSelectMenu.None;
    /// <summary>
    /// Static, so it is shared by all instances; while true, save and load clicks return before any
    /// confirmation box appears.
    /// </summary>
    private static bool _isSaveRun = false;

	private enum eSelectMenu
	{
		None 			= 0,
		SaveData		= 1,
		LoadData 		= 2,
		ShowAchievement	= 3
	}

	/// <summary>
	/// Awake runs once per component, before the first OnEnable, so showing the panel again does
	/// not register the click handlers a second time.
	/// </summary>
	private void Awake()
	{
		Define.Instance.AddClickEventListener(m_btnExit, onClickExit);
		Define.Instance.AddClickEventListener(m_btnBGM, onClickBGM);
		Define.Instance.AddClickEventListener(m_btnEffectSnd, onClickEffSnd);
		Define.Instance.AddClickEventListener(m_btnDataSave, onClickDataSave);
		Define.Instance.AddClickEventListener(m_btnDataLoad, onClickDataLoad);
		Define.Instance.AddClickEventListener(m_btnLanguage, onClickLanguage);
		Define.Instance.AddClickEventListener(m_btnAlarm, onClickAlarm);
		Define.Instance.AddClickEventListener(m_btnMoreGame, onClickMoreGame);
		Define.Instance.AddClickEventListener(m_btnBattery, onClickBattery);
		Define.Instance.AddClickEventListener(m_btnBugReport, onClickBugReport);
		Define.Instance.AddClickEventListener(m_btnBugAchievement, onClickAchievement);
	}

	/// <summary>
	/// Runs each time the panel becomes active. It sets 40 fps in quality mode and 35 otherwise,
	/// and syncs the overlays with the current flags. It also subscribes to the authentication
	/// events, which OnDisable removes, so login results only reach this panel while it is active.
	/// </summary>
	void OnEnable ()
	{
		Show();

		Application.targetFrameRate = Define._enablequality ? 40 : 35;

		m_offBGM.SetActive(!Define._enablemusic);
		m_offEffectSnd.SetActive(!Define._enablesound);
		m_offAlarm.SetActive(!Define._enablealarm);
		m_offBattery.SetActive(Define._enablequality);

		GPGManager.authenticationSucceededEvent += authenticationSucceededEvent;
		GPGManager.authenticationFailedEvent += authenticationFailedEvent;
	}

	void OnDisable()
	{
		GPGManager.authenticationSucceededEvent -= authenticationSucceededEvent;
        GPGManager.authenticationFailedEvent -= authenticationFailedEvent;
	}

	void Start ()
	{
	}

	/// <summary>
	/// Calling the click handlers again reruns their checks; with sign-in now passing, they reach
	/// the confirmation box. The preference is written as 2 whichever action was pending, including
	/// None.
	/// </summary>
	void authenticationSucceededEvent( string param )
	{
		if( m_selectMenu == eSelectMenu.LoadData )
		{
			onClickDataLoad( m_btnDataLoad );
		}
		else if( m_selectMenu == eSelectMenu.SaveData )
		{
			onClickDataSave( m_btnDataSave );
		}
		else if( m_selectMenu == eSelectMenu.ShowAchievement )
		{
			Define.Instance.ShowAchievement();
		}
		PlayerPrefs.SetInt("LoginGameCenter", 2);
	}

	void authenticationFailedEvent( string param )
	{
	}


	public void Show()
	{
		OnIn();
	}

	void onClickExit( GameObject go )
	{
		OnOut();
	}

	/// <summary>
	/// Example: with music on, a click sets _enablemusic to false, silences background audio
	/// through BGAOnOff(false), shows m_offBGM and saves the options.
	/// </summary>
	void onClickBGM( GameObject go )
	{
		GameLobby.Instance.play_wave("button02", 1f);
		Define._enablemusic = !Define._enablemusic;
		AudioManager.Instance.BGAOnOff( Define._enablemusic );
		m_offBGM.SetActive( !Define._enablemusic );
        Define.Instance.save_option();		
	}

	void onClickEffSnd( GameObject go )
	{
		GameLobby.Instance.play_wave("button02", 1f);
		Define._enablesound = !Define._enablesound;
		AudioManager.Instance.EffectOnOff(Define._enablesound);
		m_offEffectSnd.SetActive( !Define._enablesound );
		Define.Instance.save_option();
	}

	void CallbackNeedLogin()
	{
		PlayGameServices.authenticate();
	}
	/// <summary>
	/// Returns an empty string when offline or not signed in, and callers treat that as nothing to
	/// send. Coin totals and array-like values are stored as strings, while some counters stay
	/// numeric. LoadGameDataCallback reads every key back through ToString and a parse, so a key
	/// renamed here must be renamed there too.
	/// </summary>
	public static string onDataSaveToServe()
	{
		if( Application.internetReachability == NetworkReachability.NotReachable || !Define.Instance.isSignedGameCenter() )
		{
			return string.Empty;
		}

		Dictionary<string, object> dic = new Dictionary<string, object>
		{
			{ "Ba",Define._isPurchase }
			,{ "Bb",Define._coin.ToString() }
			,{ "Cb",Define._coinTotal.ToString() }
			,{ "Bd",Define._gemCount.Int }
			,{ "Be",Define._weapon.ToJsonString() }
			,{ "Ca",Define._weaponOpenLv.Int.ToString() }
			,{ "Cd",Define._weaponCount.Int.ToString() }
			,{ "Bl",Define._relicLv.ToJsonString() }
			,{ "Bg",Define._materialCount.ToJsonString() }
			,{ "Bh",Define._materialTime }
			,{ "Bj",Define._energyPoint.Int }
			,{ "Bi",Define._stageNo.Int }
			,{ "Bp",Define._rewardState.ToJsonString() }
			,{ "Bq",Define._skillLv }
			,{ "Br",Define._materialLv.Int }
			,{ "Bs",Define._manaPoint.Int }
			,{ "Bt",Define._videoLastTime.ToJsonString() }
			,{ "Bu",Define._paidBufLastTime.ToJsonString() }
            ,{ "Bc",Define._paidBufCount.ToJsonString() }
			,{ "Bv",Define._buyPackageItem.ToJsonString() }
			,{ "Bw",Define._skillCooltime.ToJsonString() }
			,{ "Cc",Define._skillKeeptime.ToJsonString() }
			,{ "Bx",Define._mission.ToJsonString() }
			,{ "By",Define._missionTime.ToJsonString() }
			,{ "Bz",Define._wordMission.ToJsonString() }
			,{ "Za",Define._tutorialNo.ToString() }
			,{ "Ce",Define._rune.ToJsonString() }
			,{ "Cf",Define._runePieceCount.Int.ToString() }
			,{ "Cg",Define._runeSlotCount.Int.ToString() }
			,{ "Ch",Define._minigameTime.ToJsonString() }
			,{ "Ci",Define._minigameCount.ToJsonString() }
			,{ "Cj",Define._weaponMaterialType.ToJsonString() }
			,{ "Ay",Define._lastConnectedTime.ToString() }
            ,{ "Ck",Define._adventureLifeCount.Int.ToString() }
            ,{ "Cl",Define._adventureRestoreTime.ToString() }
            ,{ "Cm",Define._adventureBestScore.Int.ToString() }
        };

		return Json.encode(dic);
	}

	/// <summary>
	/// Runs when the player confirms the save box. An empty payload is never uploaded, and neither
	/// is a compressed result that is null or 10 characters or shorter. SaveGameDataCallback hides
	/// the loading bar shown here.
	/// </summary>
	void onMessageboxDataSave()
	{
        string strGameData = onDataSaveToServe();
        if (strGameData.Length > 1)
        {
            string strCompressed = Define.GetCompressed(strGameData);
            if (strCompressed != null && strCompressed.Length > 10)
            {
                GameLobby.Instance.ShowLoadingBar(true);
                Server.Instance.ReqSaveGameData("BladeCrafter", Define.Instance.GetGameCenterIdnr(), strCompressed, SaveGameDataCallback);
            }
        }
	}

	/// <summary>
	/// When offline, a warning appears and nothing else happens, not even the click sound.
	/// </summary>
	void onClickDataSave( GameObject go )
	{
		if( Application.internetReachability == NetworkReachability.NotReachable )
		{
			GameLobby.Instance.ShowNoticMessagebox( Localization.Get("WarningMsg02") );
			return;
		}

		GameLobby.Instance.play_wave("button02", 1f);

		// 로그인이 되여있는 상태가아니라면
		m_selectMenu = eSelectMenu.SaveData;
		// m_selectMenu is set before this check so that a login started here can resume the save
		// when it succeeds.
		if( !Define.Instance.isSignedGameCenter() )
		{
			Define.Instance.LoginGameCenter(true);
			return;
		}

		string strGameCenterIdnr = Define.Instance.GetGameCenterIdnr();

		// An identifier of five characters or fewer, a null or empty one, or a save already marked
		// as running ends the click silently.
		if( _isSaveRun || string.IsNullOrEmpty(strGameCenterIdnr) || strGameCenterIdnr.Length <= 5 )
		{
			return;
		}
		// The colour tags highlight the identifier on its own line above the localized question.
		string strLabelIdnr = "[FFFF00]" + strGameCenterIdnr + "[FFFFFF]\n\n\n";
        GameLobby.Instance.ShowTwoButtonMessagebox( strLabelIdnr + Localization.Get("DataSaveAsk"), onMessageboxDataSave, null );
    }

    /// <summary>
    /// The loading bar is hidden whatever the outcome; only is_success picks the message, and
    /// error_code and the response body are ignored.
    /// </summary>
    void SaveGameDataCallback(bool is_success, int error_code, string responcse_data)
    {
        GameLobby.Instance.ShowLoadingBar(false);

        if (is_success)
        {
            GameLobby.Instance.ShowOneButtonMessagebox( Localization.Get("SaveComplete"), null );
        }
        else
        {
            GameLobby.Instance.ShowOneButtonMessagebox( Localization.Get("WarningMsg04"), null );
        }
    }

	/// <summary>
	/// The loading bar stays visible until LoadGameDataCallback hides it.
	/// </summary>
	void onMessageboxDataLoad()
	{
        GameLobby.Instance.ShowLoadingBar(true);
        Server.Instance.ReqLoadGameData("BladeCrafter", Define.Instance.GetGameCenterIdnr(), LoadGameDataCallback);
	}

	/// <summary>
	/// Unlike saving, being offline returns without a message, and the click sound plays only after
	/// every check passes.
	/// </summary>
	void onClickDataLoad( GameObject go )
	{
		if( Application.internetReachability == NetworkReachability.NotReachable )
		{
			return;
		}

		// 로그인이 되여있는 상태가아니라면
		m_selectMenu = eSelectMenu.LoadData;
		if( !Define.Instance.isSignedGameCenter() )
		{
			Define.Instance.LoginGameCenter(true);
			return;
		}

		string strGameCenterIdnr = Define.Instance.GetGameCenterIdnr();

		if( _isSaveRun || string.IsNullOrEmpty(strGameCenterIdnr) || strGameCenterIdnr.Length <= 5 )
		{
			return;
		}

		GameLobby.Instance.play_wave("button02", 1f);

		string strLabelIdnr = "[FFFF00]" + strGameCenterIdnr + "[FFFFFF]\n\n\n";
		GameLobby.Instance.ShowTwoButtonMessagebox( strLabelIdnr + Localization.Get("DataLoadAsk"), onMessageboxDataLoad, null );
	}

    /// <summary>
    /// Static, and uses only Define and GameLobby. The response is JSON whose GameData entry holds
    /// the compressed payload that onMessageboxDataSave uploaded.
    /// </summary>
    public static void LoadGameDataCallback(bool is_success, int error_code, string responcse_data)
	{
        GameLobby.Instance.ShowLoadingBar(false);

		if( is_success )
		{
			Dictionary<string, object> dic = Json.decode( responcse_data ) as Dictionary<string, object>;
			string strUnComGameData = Define.GetUnCompressed( dic["GameData"].ToString() );

			Dictionary<string, object> dicGameData = Json.decode( strUnComGameData ) as Dictionary<string, object>;

			// These keys are read without a presence check. If one is missing,
			// KeyNotFoundException stops the load partway, leaving the earlier assignments in
			// Define and skipping the local save and scene reload.
			Define._isPurchase = int.Parse( dicGameData["Ba"].ToString() );
			Define._coin = new BigInteger( dicGameData["Bb"].ToString() );
			Define._coinTotal = new BigInteger( dicGameData["Cb"].ToString() );
			Define._gemCount.Int = int.Parse(dicGameData["Bd"].ToString());
			Define._materialTime = long.Parse( dicGameData["Bh"].ToString() );
			Define._energyPoint.Int = int.Parse( dicGameData["Bj"].ToString() );
			Define._stageNo.Int = int.Parse( dicGameData["Bi"].ToString() );
			Define._skillLv = long.Parse( dicGameData["Bq"].ToString() );
			Define._materialLv.Int = int.Parse( dicGameData["Br"].ToString() );
			Define._manaPoint.Int = int.Parse( dicGameData["Bs"].ToString() );
			Define._weaponOpenLv.Int = int.Parse( dicGameData["Ca"].ToString() );
			Define._weaponCount.Int = int.Parse( dicGameData["Cd"].ToString() );
			Define._tutorialNo = int.Parse( dicGameData["Za"].ToString() );
			
			Define._weapon.SetArray( dicGameData["Be"].ToString() );
			Define._relicLv.SetArray( dicGameData["Bl"].ToString() );
			Define._materialCount.SetArray( dicGameData["Bg"].ToString() );
			Define._rewardState.SetArray( dicGameData["Bp"].ToString() );
			Define._videoLastTime.SetArray( dicGameData["Bt"].ToString() );
			Define._paidBufLastTime.SetArray( dicGameData["Bu"].ToString() );
			Define._paidBufCount.SetArray( dicGameData["Bc"].ToString() );
			Define._buyPackageItem.SetArray( dicGameData["Bv"].ToString() );
			Define._skillCooltime.SetArray( dicGameData["Bw"].ToString() );
			Define._skillKeeptime.SetArray( dicGameData["Cc"].ToString() );

			Define._mission.SetArray( dicGameData["Bx"].ToString() );
			Define._missionTime.SetArray( dicGameData["By"].ToString() );
			Define._wordMission.SetArray( dicGameData["Bz"].ToString() );

			// Each key below is optional, and when it is absent the current in-memory value is
			// kept. The rune check tests only Ce, yet it also reads Cf and Cg.
			if( dicGameData.ContainsKey("Ce") == true )
			{
				Define._rune.SetArray( dicGameData["Ce"].ToString() );
				Define._runePieceCount.Int = int.Parse( dicGameData["Cf"].ToString() );
				Define._runeSlotCount.Int = int.Parse( dicGameData["Cg"].ToString() );
			}
			if( dicGameData.ContainsKey("Ch") == true )
			{
				Define._minigameTime.SetArray( dicGameData["Ch"].ToString() );
			}
			if( dicGameData.ContainsKey("Ci") == true )
			{
				Define._minigameCount.SetArray( dicGameData["Ci"].ToString() );
			}
			if( dicGameData.ContainsKey("Cj") == true )
			{
				Define._weaponMaterialType.SetArray( dicGameData["Cj"].ToString() );
			}
			if( dicGameData.ContainsKey("Ay") == true )
			{
				Define._lastConnectedTime = long.Parse( dicGameData["Ay"].ToString() );
			}
            if (dicGameData.ContainsKey("Ck") == true)
            {
                Define._adventureLifeCount.Int = int.Parse(dicGameData["Ck"].ToString());
            }
            if (dicGameData.ContainsKey("Cl") == true)
            {
                Define._adventureRestoreTime = long.Parse(dicGameData["Cl"].ToString());
            }
            if (dicGameData.ContainsKey("Cm") == true)
            {
                Define._adventureBestScore.Int = int.Parse(dicGameData["Cm"].ToString());
            }
			
			// 로컬에 데이타 저장
			Define.Instance.save_information();

			// 로비화면으로
			AutoFade.LoadLevel("GameLobby", 0.2F, 0.2F, Color.black);
		}
		else
		{
			// 데이타 로드 실패
			GameLobby.Instance.ShowOneButtonMessagebox( Localization.Get("WarningMsg05"), null );
		}
	}


	void onClickLanguage( GameObject go )
	{
		GameLobby.Instance.play_wave("button02", 1f);

		// The true argument is passed to GetPanel when fetching the language panel, which is then
		// shown over this one.
		UIPanelLanguage panel = GameLobby.Instance.GetPanel<UIPanelLanguage>("PanelLanguage", true);
		panel.Show();
	}

	void onClickAlarm( GameObject go )
	{
		GameLobby.Instance.play_wave("button02", 1f);
		Define._enablealarm = !Define._enablealarm;
		m_offAlarm.SetActive( !Define._enablealarm );
		Define.Instance.save_option();
	}

	void onClickMoreGame( GameObject go )
	{	
		GameLobby.Instance.play_wave("button02", 1f);

		UIPanelMoreGame panel = GameLobby.Instance.GetPanel<UIPanelMoreGame>("PanelMoreGame", true);
		panel.Show();
	}

	/// <summary>
	/// The battery toggle reverses the usual overlay rule, so m_offBattery is visible while quality
	/// is on. The matching frame rate is applied only on the next OnEnable, which reads
	/// _enablequality.
	/// </summary>
	void onClickBattery( GameObject go )
	{		
		GameLobby.Instance.play_wave("button02", 1f);
		Define._enablequality = !Define._enablequality;
		m_offBattery.SetActive(Define._enablequality);
		Define.Instance.save_option();
	}
	void onClickBugReport( GameObject go )
	{		
		GameLobby.Instance.play_wave("button02", 1f);

		// The platform tag is fixed and sent in the mail subject.
		string strOS;
		strOS = "aos-v ";

		string strId = Define.Instance.GetGameCenterIdnr();
		
		string strMail 	= "bugreport@mail.example";
		string strTitle = Define.Instance.EscapeURL("BladeCrafter: " + strOS + "2.42");
		// The body carries the device model, the device name and the account identifier. The
		// subject and body are URL-escaped before being joined into the mailto link, so spaces and
		// line breaks survive.
		string strText 	= Define.Instance.EscapeURL( SystemInfo.deviceModel + "_" + SystemInfo.deviceName + "_" + strId + "\n\n\n" );
		
		string url = "mailto:"+strMail+"?subject=" + strTitle + "&body=" + strText;
		Application.OpenURL(url);
	}

	/// <summary>
	/// Uses the same login-then-resume pattern as save and load. Here it has no network check and
	/// no click sound, and it opens achievements directly when already signed in.
	/// </summary>
	void onClickAchievement( GameObject go )
	{		
		m_selectMenu = eSelectMenu.ShowAchievement;
		if( Define.Instance.isSignedGameCenter() )
		{
			Define.Instance.ShowAchievement();
		}
		else
		{
			Define.Instance.LoginGameCenter( true );
		}
	}
}
