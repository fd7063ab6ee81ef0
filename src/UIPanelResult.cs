/*
 * Shows the end-of-battle summary and records a new best stage. Show compares the reached stage
 * with the saved best. A higher stage is saved and submitted to the stage leaderboard. When it
 * also enters a new block of 100, the ReviewLobby preference is set and compressed save data is
 * uploaded. Run totals for coin, kills and rune pieces then fill the labels. A separate routine
 * can show a promotion button on a cooldown, and its click opens the matching store page.
 */
using UnityEngine;
using System.Collections.Generic;

//-------------------------------------------------------------------------------
public class UIPanelResult : UIPanelBasic
{
	[SerializeField] private GameObject m_btnExit = null;
	[SerializeField] private UILabel m_strLastStage = null;
	[SerializeField] private UILabel m_strCoin = null;
	[SerializeField] private UILabel m_strKillMobCount = null;
	[SerializeField] private UILabel m_strRunePieceCount = null;

	[SerializeField] private GameObject m_btnAD = null;
	[SerializeField] private UILabel m_strAD = null;
	[SerializeField] private UISprite m_sprAD = null;

	private int m_linktype = 0;
	//-------------------------------------------------------------------------------
	private void Awake()
	{
		GameDefine.Define.Instance.AddClickEventListener(m_btnExit, onClickButton);
		GameDefine.Define.Instance.AddClickEventListener(m_btnAD, onClickAD);
	}
	//-------------------------------------------------------------------------------
	private void Start()
	{
	}
	//-------------------------------------------------------------------------------
	void SaveGameDataCallback(bool is_success, int error_code, string responcse_data)
	{
	}
	//-------------------------------------------------------------------------------
	public void Show()
	{
		// The promotion button starts hidden on every show.
		m_btnAD.SetActive(false);

		var stageNo = GamePlay.Instance.stageNo;
		if(stageNo > GameDefine.Define._stageNo.Int)
		{
			bool isSave = false;
			// Integer division by 100 compares hundreds blocks: a best of 199 and a new 205 give 1
			// and 2, so it triggers, while 150 to 199 does not.
			if(stageNo/100 > GameDefine.Define._stageNo.Int/100)
			{
				PlayerPrefs.SetInt("ReviewLobby", 1);
				isSave = true;
			}
			// Crossing stage 50 for the first time sets a one-time preference flag.
			if(GameDefine.Define._stageNo.Int < 50 && stageNo >= 50)
			{
				PlayerPrefs.SetInt("BonusAutoItem", 1);
			}

			GameDefine.Define._stageNo.Int = stageNo;
			GameDefine.Define.Instance.save_information("Bi", false);
			Prime31.PlayGameServices.submitScore("LEADERBOARD_ID_STAGE", (long)stageNo, string.Empty);
			
			if(isSave)
			{
				string strSendData = UIPanelOption.onDataSaveToServe();
				// The upload runs only if the serialized data is longer than one character and the
				// compressed string longer than ten; the callback ignores the result.
				if(strSendData.Length > 1)
				{
					string strCompressedData = GameDefine.Define.GetCompressed(strSendData);
					if(strCompressedData != null && strCompressedData.Length > 10)
					{
						Server.Instance.ReqSaveGameData("BladeCrafter", GameDefine.Define.Instance.GetGameCenterIdnr(), strCompressedData, SaveGameDataCallback);
					}
				}
			}
		}

		int killMob = GamePlay.Instance.GetKillMobCount;
		int runePiece = GamePlay.Instance.GetRunePieceCount;
		GameDefine.BigInteger amountCoin = GamePlay.Instance.GetCoin;
		
		m_strCoin.text = GameDefine.Define.Instance.NumberToSpecialUnit(amountCoin.ToString());
		m_strKillMobCount.text = killMob.ToString();
		m_strLastStage.text = stageNo.ToString();
		m_strRunePieceCount.text = runePiece.ToString();
	}
	//-------------------------------------------------------------------------------
	void ShowADOfSelraTro()
	{
		List<int> arrRecommendGame = new List<int>();
		if(!NativeBinding.AppInstalled("com.elmeren.devildom")) { arrRecommendGame.Add(1); }
		if(!NativeBinding.AppInstalled("com.elmeren.bloodygirl")) { arrRecommendGame.Add(2); }
		
		// Time since the last promotion comes from a stored DateTime binary; a missing key parses
		// as 0.
		var lastShowTime = System.DateTime.Now.Subtract(System.DateTime.FromBinary(long.Parse(PlayerPrefs.GetString("Zc", "0"))));
		// Shown only when at least 6 hours have passed, a candidate app is not installed, and a 50
		// percent roll succeeds; showing it restamps the time.
		m_btnAD.SetActive( lastShowTime.TotalHours >= 6 && arrRecommendGame.Count > 0 && Random.Range(0, 100) < 50 );
		if(m_btnAD.activeSelf)
		{
			PlayerPrefs.SetString("Zc", System.DateTime.Now.ToBinary().ToString());
			// A single candidate is used directly; otherwise one is picked at random.
			m_linktype = arrRecommendGame[arrRecommendGame.Count==1?0:Random.Range(0, arrRecommendGame.Count)];
			if(m_linktype == 1)
			{
				m_strAD.text = Localization.Get("ADHomeless");
				m_sprAD.spriteName = "moregame_homeress";
			}
			else
			{
				m_strAD.text = Localization.Get("ADAlice");
				m_sprAD.spriteName = "moregame_balice";
			}
		}
	}
	//-------------------------------------------------------------------------------
	void onClickButton(GameObject go)
	{
		GamePlay.Instance.play_wave("button03", 1f);

		if(go = m_btnExit)
		{
			AutoFade.LoadLevel("GameLobby", 0.5f, 0.5f, Color.black); 		
		}
	}
	//-------------------------------------------------------------------------------
	void onClickAD(GameObject go)
	{
		// Link type 0, the value before any promotion is shown, opens nothing.
		if(m_linktype == 1)
		{
			GameDefine.Define.Instance.ConnectReviewPage_Android("com.elmeren.devildom");
		}
		else if(m_linktype == 2)
		{
			GameDefine.Define.Instance.ConnectReviewPage_Android("com.elmeren.bloodygirl");
		}
	}
}
//------------------------------------------------------------------------------- end of file
