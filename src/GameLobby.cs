using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using GameDefine;

public class GameLobby : GameBasic 
{
	private static GameLobby m_instance;
	
	public UIPanelLobby panelLobby;	
	
	[SerializeField] private Camera m_camera2d;	
	
	private float m_timerHacker = 1.5f;
	
	private List<Prime31.GooglePurchase> m_arrQueryInventory = new List<Prime31.GooglePurchase> ();
	private bool m_isQueryInventory = false;
	
	public static GameLobby Instance
	{
		get { return m_instance; }
	}

	public Camera Camera2d
	{
		get { return m_camera2d; }	
	}
	
	void Awake()
	{		
		m_instance = this;
		
		GameDefine.Define.Instance.read_option();
		GameDefine.Define.Instance.read_information();	
		
		PlayerPrefs.SetString("Az", "2.42");		
		
		Input.multiTouchEnabled = false;
	}
	
	void Start()
	{	
		GameDefine.Define.Instance.SubmitScreenRatio(m_camera);
		
		InvokeRepeating("UpdateTimeSecond", 0, 1);
		
		AudioManager.Instance.PlayBGAClip(m_bgm, true);
				
		if (PlayerPrefs.HasKey("NewWeaponGet"))
		{
			Invoke("InvokeNoticNewWeapon", 0.5f);
						
			PlayerPrefs.DeleteKey("NewWeaponGet");
		}
		
		if (GameDefine.Define.isAbnormalScreen())
		{
			m_camera2d.GetComponent<EasyMotion2D.Camera2D>().screenWidth = 640;
			m_camera2d.GetComponent<EasyMotion2D.Camera2D>().screenHeight = 1280;
		}
		
		CheckPurchase_QueryInventory();	
	
		if (UnityAdsManager.Instance == null)
		{
			CreateGameObject("Prefabs/Gen/"+"UnityAdsManager", null, Vector3.zero, Vector3.one);
		}
		
		StartCoroutine( CreateAsynchronousPrefabs() );
	}

	void OnEnable()
	{
		#if UNITY_ANDROID	
		GoogleIABEventListener.QueryInventorySucceeded += QueryInventorySucceeded;
        GoogleIABEventListener.QueryInventoryFailed += QueryInventoryFailed;

		GoogleIABEventListener.PurchaseFailed += PurchaseFailed;
	
		GoogleIABEventListener.ConsumePurchaseSucceeded += ConsumePurchaseSucceeded;
      	GoogleIABEventListener.ConsumePurchaseFailed += ConsumePurchaseFailed;
		#endif
	}
	
	void OnDisable()
	{
		#if UNITY_ANDROID
        GoogleIABEventListener.QueryInventorySucceeded -= QueryInventorySucceeded;
        GoogleIABEventListener.QueryInventoryFailed -= QueryInventoryFailed;

        GoogleIABEventListener.PurchaseFailed -= PurchaseFailed;
	
		GoogleIABEventListener.ConsumePurchaseSucceeded -= ConsumePurchaseSucceeded;
      	GoogleIABEventListener.ConsumePurchaseFailed -= ConsumePurchaseFailed;
        #endif
	}
		
	void OnDestroy()
	{
		m_instance = null;
		
		CancelInvoke();
		
		if (AudioManager.Instance != null)
		{
			AudioManager.Instance.StopBGA();
		}
	}
	
	// 프리팹 적재 후 사용하면 load time이 길어지는 것들!!
	IEnumerator CreateAsynchronousPrefabs()
	{
		if (AdMobManager.Instance == null)
		{
			CreateGameObject("Prefabs/Gen/"+"AdMobManager", null, Vector3.zero, Vector3.one);
			
			// disable bannerview			
			if (Screen.width < AdMobManager.Instance.m_minScreenWidth ||
			    Screen.height < AdMobManager.Instance.m_minScreenHeight ||
				GameDefine.Define._isPurchase > 0)
			{
				GameDefine.Define._isEnableBanner = false;
			}
			
			// create bannerview and Interstitial object
			if (AdMobManager.Instance != null)
			{
				AdMobManager.Instance.initializeAdMob();
			}
		}
					
		if (GoogleAnalytics.instance == null)
		{
			CreateGameObject("Prefabs/Gen/"+"GoogleAnalytics", null, Vector3.zero, Vector3.one);
		}
		
		if (	LocalPushManager.Instance == null)
		{
			CreateGameObject("Prefabs/Gen/"+"LocalPushManager", null, Vector3.zero, Vector3.one);
		}	
		
		Facebook.Unity.FB.Init();
		
		if (GameDefine.Define._OSType == eTYPE_OS.ANDROID)
		{
			if (GoogleIABEventListener.Instance == null)
			{
				Instantiate( Resources.Load("Prefabs/Gen/"+"GoogleIABEventListener") );
			}
		}
		else if (GameDefine.Define._OSType == eTYPE_OS.IOS)
		{
			if (StoreKitEventListener.Instance == null)
			{
				Instantiate( Resources.Load("Prefabs/Gen/"+"StoreKitEventListener") );
			}
		}
		
		if (AntiCheatManager.Instance == null)
		{
			Instantiate( Resources.Load("Prefabs/Gen/"+"Anti-Cheat Toolkit Detectors") );
		}		
		
		yield return null;
	}
	
	public override void UpdateTimeSecond()
	{
		base.UpdateTimeSecond();
		
		if (panelLobby.gameObject.activeSelf)
		{
			panelLobby.UpdateLabel();
		}
        
        CommonDefine.UpdateEnergyTime();
        CommonDefine.UpdateAdventureLifeTime();
	}
	
	void InvokeNoticNewWeapon ()
	{
		ShowNoticMessagebox( Localization.Get("GetNewWeapon") );
	}
	
	void FixedUpdate()
	{
		UpdateAndroidBackKeyProcess();
		
		m_timerHacker += Time.deltaTime;
		
		if (m_timerHacker >= 1.0f)
		{
			m_timerHacker = 0;
			
			bool bHacker = false;
			
			if (GameDefine.Define._gemCount.Int >= 500000)
			{
				bHacker = true;
			}
			
			if (bHacker)
			{
				GameDefine.Define._gemCount.Int = 0;
				GameDefine.Define._coin = 0;
				
				GameDefine.Define.Instance.save_information("Bd", false);
				GameDefine.Define.Instance.save_information("Bb", false);
				
				ShowOneButtonMessagebox(Localization.Get("eErrorCode_DetectedHack"), onCallbackHackDetected);
			}
		}
	}
	void onCallbackHackDetected()
	{
		Application.Quit();
	}

	void UpdateAndroidBackKeyProcess()
	{
		bool bQuit = Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(KeyCode.Q);
		
		if (UIEventListener._HookObject != null)
		{
			bQuit = false;
		}
		
		if (bQuit)
		{
			if (Instance.GetEnablePanelCount() == 0)
			{
				panelLobby.OnOut();
			}
			else
			{
				if (isPanelEnable("PanelLoading") == true)
				{
					return;
				}
				
				int topDepth = 0;
				UIPanelBasic panel = null;

		        foreach ( var entry in m_dictPanel)
		        {
					UIPanelBasic panelBasic = entry.Value;
					
					// 비활성 패널이라면 스킾					
					if (panelBasic.gameObject.activeSelf == false)
					{
						continue;
					}
					
					// 뒤에 가려진 가짜 패널이라면 스킾					
					if (panelBasic.transform.localPosition.x >= 1000)
					{
						continue;
					}
					
					// 뒤에 가려진 가짜 패널이라면 스킾					
					if (panelBasic.transform.localPosition.y >= 1000)
					{
						continue;
					}
					
					int panelDepth = panelBasic.GetComponent<UIPanel>().depth;
					
					if (panelDepth >= topDepth)
					{
						topDepth = panelDepth;
						panel = panelBasic;
					}
		        }	

				if (panel != null && panel.m_isDisableBackKey == false)
				{
					panel.OnOut();
				}
			}
		}	
	}
	
	void PurchaseProduct (int index)
	{
		Instance.play_wave("holystone");
		Define._isPause = false;
		
		switch (index)
		{
		case 6:
			{
				Define._buyPackageItem.SetAt(0, 100);
				Define._gemCount.Int += 600;
				Define._coin += 50000;
				
				Define._paidBufCount.AddValue((int)ePaidBufType.ePaidBufType_MagicPower, 1);
				Define._paidBufCount.AddValue((int)ePaidBufType.ePaidBufType_MagicShield, 1);

				Instance.panelLobby.EnablePanel(UIPanelLobby.eTab.Shop);
			}
			break;
	
		case 7:
			{
				Define._buyPackageItem.SetAt(1, 100);
				Define._gemCount.Int += 2800;
				Define._coin += 500000;
				
				Define._paidBufCount.AddValue((int)ePaidBufType.ePaidBufType_MagicPower, 1);
				Define._paidBufCount.AddValue((int)ePaidBufType.ePaidBufType_MagicShield, 1);
				Define._paidBufCount.AddValue((int)ePaidBufType.ePaidBufType_MagicTime, 1);
				
				Instance.panelLobby.EnablePanel(UIPanelLobby.eTab.Shop);
			}
			break;
						
		case 8:
			{
				Define._gemCount.Int += 220;
			}
			break;

		case 9:
			{
				Define._gemCount.Int += 600;
			}
			break;
			
		case 10:
			{
				Define._gemCount.Int += 1300;
			}
			break;
		
		case 11:
			{
				Define._gemCount.Int += 2800;
			}
			break;
			
		case 12:
			{
				Define._gemCount.Int += 7500;
			}
			break;
		}

		Define._isPurchase = 1;
		GameDefine.Define.Instance.save_information();
		
		ShowLoadingBar(false);
		
		UIPanelLobby._UpdateLabel = true;
		
		string szData = UIPanelOption.onDataSaveToServe();
		if (szData.Length > 1)
		{
			string szEnzipData = GameDefine.Define.GetCompressed(szData);
			
			if (szEnzipData != null && szEnzipData.Length > 10)
			{
				Server.Instance.ReqSaveGameData("BladeCrafter", GameDefine.Define.Instance.GetGameCenterIdnr(), szEnzipData, SaveGameDataCallback );
			}
		}
		
		Instance.panelLobby.EnablePanel(UIPanelLobby.eTab.Shop);
		
		SendRecordPurchase();
	}
	void SaveGameDataCallback(bool is_success, int error_code, string responcse_data)
	{
	}
	
	public void SendPurchaseEvent(int index)
	{
		Instance.play_wave("holystone");
		Define._isPause = false;
		
		switch (index)
		{
		case 6:
			{
				Define._buyPackageItem.SetAt(0, 100);
				Define._gemCount.Int += 600;
				Define._coin += 50000;
				
				Define._paidBufCount.AddValue((int)ePaidBufType.ePaidBufType_MagicPower, 1);
				Define._paidBufCount.AddValue((int)ePaidBufType.ePaidBufType_MagicShield, 1);
				
				Instance.panelLobby.EnablePanel(UIPanelLobby.eTab.Shop);
			}
			break;
	
		case 7:
			{
				Define._buyPackageItem.SetAt(1, 100);
				Define._gemCount.Int += 2800;
				Define._coin += 500000;
				
				Define._paidBufCount.AddValue((int)ePaidBufType.ePaidBufType_MagicPower, 1);
				Define._paidBufCount.AddValue((int)ePaidBufType.ePaidBufType_MagicShield, 1);
				Define._paidBufCount.AddValue((int)ePaidBufType.ePaidBufType_MagicTime, 1);
				
				
				Instance.panelLobby.EnablePanel(UIPanelLobby.eTab.Shop);
			}
			break;
		}

		switch (index)
		{
		case 8:
			{
				Define._gemCount.Int += 220;
			}
			break;

		case 9:
			{
				Define._gemCount.Int += 600;
			}
			break;
			
		case 10:
			{
				Define._gemCount.Int += 1300;
			}
			break;
		
		case 11:
			{
				Define._gemCount.Int += 2800;
			}
			break;
			
		case 12:
			{
				Define._gemCount.Int += 7500;
			}
			break;
		}

		Define._isPurchase = 1;
		GameDefine.Define.Instance.save_information();
		
		ShowLoadingBar(false);
		
		UIPanelLobby._UpdateLabel = true;
		
		string szData = UIPanelOption.onDataSaveToServe();
		if (szData.Length > 1)
		{
			string szEnzipData = GameDefine.Define.GetCompressed(szData);
			
			if (szEnzipData != null && szEnzipData.Length > 10)
			{
				Server.Instance.ReqSaveGameData("BladeCrafter", GameDefine.Define.Instance.GetGameCenterIdnr(), szEnzipData, SaveGameDataCallback );
			}
		}
	}	

	void SendRecordPurchase()
	{
		string os     = string.Empty;
		string productid = string.Empty;
		string receipt  = string.Empty;	
			
		// Validation	
		if (GoogleIABEventListener._ProductID == null || GoogleIABEventListener._ProductID.Length < 5)
		{
			// Invalid
			return;
		}
		
#if UNITY_ANDROID
		os     = "android";
		productid = GoogleIABEventListener._ProductID;
		receipt  = GoogleIABEventListener._OrderID;
#elif UNITY_IPHONE		
		os     = "ios";		
		productid = StoreKitEventListener._ProductID;
		receipt  = StoreKitEventListener._OrderID;
		
		if (string.IsNullOrEmpty(receipt))
		{
			return;
		}
#else
		return;
#endif

		Dictionary<string, string> postparams = new Dictionary<string, string> ();
		postparams.Add ("os", os);
		postparams.Add ("appname", "BladeCrafter");
		postparams.Add ("language", Application.systemLanguage.ToString());
		postparams.Add ("productid", productid);
		postparams.Add ("receipt", receipt);

		WWWRecordPurchase ("http://records.example/recordpurchase", postparams);		
	}
	
	public WWW WWWRecordPurchase (string url, Dictionary<string,string> post)
	{
		WWWForm form = new WWWForm ();
		foreach (KeyValuePair<string,string> post_arg in post) {
			form.AddField (post_arg.Key, post_arg.Value);
		}
		
		WWW www = new WWW (url, form);
		
		StartCoroutine (WWWRecordPurchaseCallback (www));;
		
		return www;
	}

	IEnumerator WWWRecordPurchaseCallback (WWW www)
	{
		// Wait for download to complete
		yield return www;
	 	
		if (www.error == null) {
			string s = GameDefine.Define.AES_Decrypt(www.text);				
		} 
	}
	
	void CheckPurchase_QueryInventory()
	{
		if (m_isQueryInventory)
			return;
		
		if (Application.internetReachability != NetworkReachability.NotReachable) 
		{
			List<string> skus = new List<string> ();
			
			foreach (GameDefine.iProduct p in Define._arrInAppProducts)
			{
				skus.Add (p.idnr);
			}
				
			Prime31.GoogleIAB.queryInventory (skus.ToArray ());
			
			m_isQueryInventory = true;
		}
	}

	public void ConsumeQueryInventoryProduct()
	{
		Prime31.GoogleIAB.consumeProduct (m_arrQueryInventory[0].productId);
		
		m_arrQueryInventory.RemoveAt (0);		
	}
	
	#region Android In app
	
	void QueryInventorySucceeded( List<Prime31.GooglePurchase> purchase, List<Prime31.GoogleSkuInfo> skus )
	{
		m_arrQueryInventory.Clear ();		
		
		foreach (Prime31.GooglePurchase p in purchase)
		{
			m_arrQueryInventory.Add (p);
		}
		
		panelLobby.EnableQueryInventory (m_arrQueryInventory.Count > 0);
	}

	void QueryInventoryFailed(string error)
	{
	}	
	
	void PurchaseFailed(string error, int response)
	{
		Define._isPause = false;
		
		ShowLoadingBar(false);

		ShowOneButtonMessagebox(Localization.Get("ConsumeFailed"), null);	
	}
	
	void ConsumePurchaseSucceeded(Prime31.GooglePurchase purchase)
	{
		for (int i = 0, cnt = Define._arrInAppProducts.Count; i < cnt; ++i)
		{
			if (Define._arrInAppProducts[i].idnr == purchase.productId)
			{
				GoogleIABEventListener._ProductID = purchase.productId;
				PurchaseProduct(i+6);
				break;
			}
		}
		
		if (m_arrQueryInventory.Count == 0)
		{
			ShowLoadingBar(false);
		}
		else
		{
			ConsumeQueryInventoryProduct();
		}
	}

	void ConsumePurchaseFailed(string error)
	{
		ShowLoadingBar(false);

		ShowOneButtonMessagebox(Localization.Get("ConsumeFailed"), null);		
	}
	
	#endregion	
}
