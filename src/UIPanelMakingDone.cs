using UnityEngine;
using System.Runtime.InteropServices;
using TwitterKit.Unity;
using GameDefine;

public class UIPanelMakingDone : UIPanelBasic {
	[SerializeField]
	private GameObject m_btnExit;

	[SerializeField]
	private UILabel m_strTitle;
	[SerializeField]
	private UILabel m_strName;
	[SerializeField]
	private UILabel m_strAttPoint;
	[SerializeField]
	private UILabel m_strDefPoint;
	[SerializeField]
	private UISprite m_portrait;

	//! Share Button
	[SerializeField]
	private GameObject m_shareBoard;
	[SerializeField]
	private GameObject m_btnFacebook;
	[SerializeField]
	private GameObject m_btnTwitter;

	[SerializeField]
	private GameObject m_obReinforceBonusTxt;

	[DllImport("__Internal")]
	private static extern void _CallFacebookShareDialogWithImage(string strLink, string strImagePath);
	[DllImport("__Internal")]
	private static extern void _CallTwitterShareDialogWithImage(string strLink, string strImagePath);

	public GameObject btnExit {
		get { return m_btnExit; }
	}

	#region UNITY

	void Awake() {
		Define.Instance.AddClickEventListener( m_btnExit, onClickExit );

        //! Share
        Define.Instance.AddClickEventListener(m_btnFacebook, onClickFacebook);
		Define.Instance.AddClickEventListener( m_btnTwitter, onClickTwitter );
	}
	
	// Use this for initialization
	void Start () {}

	void OnEnable() {
	}
	#endregion

	#region CUREENT_CLASS

	public void Show(int index, bool isShowBonusMent = true){
		m_shareBoard.SetActive(false);

		m_strTitle.gameObject.SetActive(false);

		int iIdnr = StaticData.iWeapon.GetIdnr(index);
		int iLv = StaticData.iWeapon.GetLv(index);
		int iMType = StaticData.iWeapon.GetMagicTypeA(index);
		
		ShowInfo(iIdnr, iLv, iMType, isShowBonusMent);
		OnIn();
	}

	public void ShowBasic(int idnr, bool isShowBonusMent = true) {
		m_shareBoard.SetActive(false);
		
		m_strTitle.gameObject.SetActive(false);

		int iLv = 0;
		int iMType = 0;
		ShowInfo(idnr, iLv, iMType, isShowBonusMent);
		OnIn();
	}

	private void ShowInfo(int idnr, int lv, int mType, bool isShowBonusMent)
	{
		StaticData.iWeapon data = StaticData.WeaponTable.Instance.GetWeapon(idnr);

		StaticData.iWeapon.SetName(m_strName, idnr, lv, mType);
		m_strAttPoint.text = Localization.Get("AttPoint", Define.Instance.NumberToSpecialUnit( data.AttPoint[0].ToString() ) );
		m_strDefPoint.text = Localization.Get("DefPoint", Define.Instance.NumberToSpecialUnit( data.DefPoint.At(0).ToString() ) );
		
		m_portrait.spriteName = string.Format("weapon_{0:00}_00", data.GetPortrait() );
		m_portrait.MakePixelPerfect();

		m_obReinforceBonusTxt.SetActive(idnr < 50 && isShowBonusMent);
	}

	void OnDisable() {
		if(_isNewMaterial) {
			_isNewMaterial = false;
			int matNo = Define._materialLv.Int - 1;
			string materialName = Localization.Get ("Material" + matNo.ToString ("D2"));
			GameLobby.Instance.ShowNoticMessagebox(Localization.Get("NewFieldMaterial", materialName));
		}
	}

	public void Show(UIPanelWeaponContent db) {
		m_strTitle.gameObject.SetActive(true);

		int reinforceBonusWeaponNo = Define._weaponOpenLv.Int;
		int weaponNoWillbeCreated = 0;

		db.CompleteMaking(ref weaponNoWillbeCreated);

		m_obReinforceBonusTxt.SetActive(weaponNoWillbeCreated < 50 && weaponNoWillbeCreated > reinforceBonusWeaponNo);

		m_shareBoard.SetActive(weaponNoWillbeCreated > 1);

		StaticData.iWeapon newWeapon = StaticData.WeaponTable.Instance.GetWeapon(weaponNoWillbeCreated);
		int lv = StaticData.iWeapon.GetLv(db.GetIndex);
		StaticData.iWeapon.SetName(m_strName, weaponNoWillbeCreated, lv, StaticData.iWeapon.GetMagicTypeA(db.GetIndex));
		m_strAttPoint.text = Localization.Get ("AttPoint", Define.Instance.NumberToSpecialUnit(newWeapon.AttPoint[0].ToString()));
		m_strDefPoint.text = Localization.Get ("DefPoint", Define.Instance.NumberToSpecialUnit(newWeapon.DefPoint.At(0).ToString()));
		
		m_portrait.spriteName = string.Format ("weapon_{0:00}_00", newWeapon.GetPortrait());
		m_portrait.MakePixelPerfect();
		OnIn();
	}

	public void ShowWithCompose(int idnr){
		m_strTitle.gameObject.SetActive(true);

		int reinforceBonusWeaponNo = Define._weaponOpenLv.Int;

		m_obReinforceBonusTxt.SetActive(idnr < 50 && idnr > reinforceBonusWeaponNo);

		m_shareBoard.SetActive(idnr > 1);

		StaticData.iWeapon newWeapon = StaticData.WeaponTable.Instance.GetWeapon(idnr);
		int lv = 0;
		StaticData.iWeapon.SetName(m_strName, idnr, lv, 0);
		m_strAttPoint.text = Localization.Get ("AttPoint", Define.Instance.NumberToSpecialUnit(newWeapon.AttPoint[0].ToString()));
		m_strDefPoint.text = Localization.Get ("DefPoint", Define.Instance.NumberToSpecialUnit(newWeapon.DefPoint.At(0).ToString()));
		
		m_portrait.spriteName = string.Format ("weapon_{0:00}_00", newWeapon.GetPortrait());
		m_portrait.MakePixelPerfect();
		OnIn();
	}
	#endregion 

	#region EVENT_FUNCTION
	void onClickExit(GameObject go) {
		OnOut();
	}

	void SuccessShareTwitter(bool isSuccess) {
		GameLobby.Instance.ShowLoadingBar(false);

		if(isSuccess) {
			MissionManager.Instance.IncreaseEventCount( (int) eMissionKind.ShareAll );

			GameLobby.Instance.ShowNoticMessagebox( Localization.Get("SuccessShareSNS") );
		}
		else {
			TwitterKit.Unity.Twitter.LogOut();
			GameLobby.Instance.ShowNoticMessagebox( Localization.Get("FailedShareSNS") );
		}
	}

    void FacebookLoginSuccess(Facebook.Unity.ILoginResult rst)
    {
        if (Facebook.Unity.FB.IsLoggedIn)
        {
            onClickFacebook(m_btnFacebook);
        }
        else
        {
            GameLobby.Instance.ShowLoadingBar(false);
            GameLobby.Instance.ShowNoticMessagebox(Localization.Get("FailedShareSNS"));
        }
    }

    void CallbackShareFacebook(string result)
    {
        GameLobby.Instance.ShowLoadingBar(false);

        if (result == "true")
        {
            MissionManager.Instance.IncreaseEventCount((int)eMissionKind.ShareAll);

            GameLobby.Instance.ShowNoticMessagebox(Localization.Get("SuccessShareSNS"));
        }
        else
        {
            GameLobby.Instance.ShowNoticMessagebox(Localization.Get("FailedShareSNS"));
        }
    }

    void onClickFacebook(GameObject go)
    {
        bool isInstalledFacebookApp = NativeBinding.AppInstalled("com.facebook.katana");
        if (isInstalledFacebookApp == false)
        {
            GameLobby.Instance.ShowOneButtonMessagebox(Localization.Get("WarningMsg03"));
            return;
        }

        m_shareBoard.SetActive(false);

        StartCoroutine(Define.Instance.ScreenshotEncode(SCREENSHOT_FILENAME, ScreenshotDoneFacebook));
    }

    void ScreenshotDoneFacebook(GameObject go)
    {
        if (Facebook.Unity.FB.IsLoggedIn)
        {
            m_shareBoard.SetActive(false);

            GameLobby.Instance.ShowLoadingBar(true);

#if UNITY_ANDROID
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");

            AndroidJavaClass jcFacebookAndroid = new AndroidJavaClass("com.elmeren.devildom.facebookext.FacebookExtActivity");

            string share_hashtag = Localization.Get("SNSShareName", m_strName.text);
            string picture_url = string.Format(@"{0}/{1}", Define.dataPath, SCREENSHOT_FILENAME);
            string share_link = @"https://download.example/app" + "\r\n";
            string message = share_hashtag;

            string sendTargetObjName = "PanelMakingDone(Clone)";
            string callbackName = "CallbackShareFacebook";

            jcFacebookAndroid.CallStatic("CallFacebookShareDialogWithImage", 
                                           activity, 
                                           picture_url,
                                           message,
                                           sendTargetObjName,
                                           callbackName);
#else
			_CallFacebookShareDialogWithImage( GameDefine.FacebookKit.FACEBOOK_APP_DOWNLOAD_URL, GameDefine.Define.dataPath + "/Screenshot.png" );
#endif
        }
        else
        {
            Facebook.Unity.FB.LogInWithPublishPermissions(null, FacebookLoginSuccess);
        }
    }

    void onClickTwitter(GameObject go) {
#if UNITY_ANDROID
        TwitterKit.Unity.Twitter.Init();
        if (Twitter.Session != null && Twitter.Session.id != 0 &&
           Twitter.Session.authToken != null &&
           !string.IsNullOrEmpty(Twitter.Session.authToken.secret) &&
           !string.IsNullOrEmpty(Twitter.Session.authToken.token))
        {
            ShareTwitter(Twitter.Session);
        }
        else
        {
            TwitterKit.Unity.Twitter.LogIn(LoginCompleteWithCompose, (TwitterKit.Unity.ApiError error) => {
                Debug.Log("Twitter Login Error: " + error.message);
                GameLobby.Instance.ShowNoticMessagebox(Localization.Get("FailedShareSNS"));
            });
        }
#else

		_CallTwitterShareDialogWithImage( GameDefine.TwitterKit.TWITTER_APP_DOWNLOAD_URL, GameDefine.Define.dataPath + "/Screenshot.png" );
		m_shareBoard.SetActive(false);
#endif
    }

    void ShareTwitter(TwitterKit.Unity.TwitterSession session)
    {
        m_session = session;
        StartCoroutine(Define.Instance.ScreenshotEncode(SCREENSHOT_FILENAME, ScreenshotDoneTwitter));
    }

    void ScreenshotDoneTwitter(GameObject go)
    {
        m_shareBoard.SetActive(false);

        GameLobby.Instance.ShowLoadingBar(true);

        string share_hashtag = Localization.Get("SNSShareName", m_strName.text);
        string pictureUrl = string.Format(@"file://{0}/{1}", Define.dataPath, SCREENSHOT_FILENAME);
        string share_link = @"https://download.example/app" + "\r\n";
        string message = "\r\n#bladecrafter\r\n" + share_link + "\r\n";
        TwitterKit.Unity.Twitter.Compose(m_session, pictureUrl, share_hashtag, new string[] { message }, (string tweetId) => {
            Debug.Log("Tweet Success, tweetId=" + tweetId);

            SuccessShareTwitter(true);
        }, (TwitterKit.Unity.ApiError error) => {
            {
                Debug.Log("Tweet Failed " + error.message);
                SuccessShareTwitter(false);
            }
        }, () => {
        });
    }

    public void LoginCompleteWithCompose(TwitterKit.Unity.TwitterSession session)
    {
        ShareTwitter(session);
    }

    void CallbackShareTwitter(string result)
    {
        SuccessShareTwitter(result == "true" ? true : false);
    }
    #endregion

    //! Members
    const string SCREENSHOT_FILENAME = "Screenshot.png";
    TwitterSession m_session;
	public static bool _isNewMaterial = false;
}
