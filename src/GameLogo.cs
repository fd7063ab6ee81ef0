/*
 * Runs the startup splash screen: it loads saved options, starts platform login and purchases,
 * checks resources with a server, fills a progress bar and then fades to the lobby. Update drives
 * a two-state timer through m_state. State 0 waits for the server reply, up to four seconds. State
 * 1 fills the bar over m_maxTime and then loads the lobby. The server callback sets the banner and
 * video flags, fills the static list of other games, and switches the state.
 */
using UnityEngine; 
using System.Collections;
using System.Collections.Generic;
using Prime31;
using GameDefine;

public class GameLogo : GameBasic
{
    [SerializeField]
    UISprite m_progress;

    [SerializeField]
    UILabel m_strVersion;

    void Awake()
    {
        // These run first in Awake, before the option and information reads below.
        CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat.SetNewCryptoKey(35121574);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredInt.SetNewCryptoKey(35126966);

        m_progress.fillAmount = 0f;

        Define.Instance.read_option();
        Define.Instance.read_information();
    }

	void Start () 
    {
        Define.Instance.SubmitScreenRatio(m_camera);

        play_wave("drill", 1f);

        Screen.sleepTimeout = -1;

        InitializeDataWithDay();

        PlayGameServices.enableDebugLog(true);

        // Login runs only when the flag is 0 or 2. A value of 0 is set to 1 before the first try,
        // and only the success handler sets it to 2. After a first try that does not succeed,
        // later launches skip automatic login.
        int isLogin = PlayerPrefs.GetInt("LoginGameCenter", 0);
        if (isLogin == 0 || isLogin == 2)
        {
            if (isLogin == 0)
                PlayerPrefs.SetInt("LoginGameCenter", 1);

            Define.Instance.LoginGameCenter(false);
        }

        Define.Instance.init_purchase();

        // With no network the check returns false. The state jumps straight to 1, so the bar fills
        // without waiting for a reply.
        if (!CheckResourceSign()) m_state = 1;

        m_strVersion.text = "Ver 2.42";
    }

    void OnEnable()
    {
        GPGManager.authenticationSucceededEvent += authenticationSucceededEvent;
    }

    void OnDisable()
    {
        GPGManager.authenticationSucceededEvent -= authenticationSucceededEvent;
    }

    void InitializeDataWithDay()
    {
        // If at least one day has passed since the stored connection time, the minigame counts are
        // reset and saved. The current time is then stored either way.
        System.DateTime dtTmpConnected = System.DateTime.FromBinary(Define._lastConnectedTime);
        int dayCount = Define.Instance.GetDayCount(System.DateTime.Now, dtTmpConnected);
        if (dayCount > 0)
        {
            Define._minigameCount.Initialize(0);
            Define.Instance.save_information("Ci", false);
        }

        Define._lastConnectedTime = System.DateTime.Now.ToBinary();
        Define.Instance.save_information("Ay", false);
    }

    void authenticationSucceededEvent(string param)
    {
        PlayerPrefs.SetInt("LoginGameCenter", 2);
    }

    void authenticationFailedEvent(string error)
    {
        PlayerPrefs.SetInt("LoginGameCenter", 1);
    }

    void InvokeStart()
    {
        AutoFade.LoadLevel("GameLobby", 0.5f, 0.5f, Color.black);
    }

    public static List<iGameMoreInfo> _arrGameMoreInfos = new List<iGameMoreInfo>();

    /// <summary>
    /// 0 means waiting for the server and 1 means filling toward the lobby. m_timerNext only
    /// advances in state 1.
    /// </summary>
    int m_state = 0;
    float m_timerNone = 0f;
    float m_timerNext = 0f;
    float m_maxTime = 2.6f;

    void Update()
    {
        if (m_state == 0)
        {
            m_timerNone += Time.deltaTime;
            if (m_timerNone > 4f) m_state = 1;
        }
        else if (m_state == 1)
        {
            float tmpPrev = m_timerNext;
            m_timerNext += Time.deltaTime;

            // This fires on one frame only, when the timer crosses m_maxTime. For example, 2.58
            // plus 0.03 gives 2.61, so the lobby load is invoked. On the next frame prev is 2.61,
            // which is not below 2.6, so it does not fire again.
            if (tmpPrev < m_maxTime && m_timerNext >= m_maxTime) 
                Invoke("InvokeStart", 0.5f);
        }

        float fillAmount = Define.Instance.GetLinderFloat(0f, 1f, 0f, m_maxTime, m_timerNext);
        // While still waiting, the bar is held at 0.9 at most, so it never looks full before the
        // state changes.
        if (m_state < 1 && fillAmount >= 0.9f) fillAmount = 0.9f;
        m_progress.fillAmount = fillAmount;
    }

    bool CheckResourceSign()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable) 
            return false;

        WWWForm w3form = new WWWForm();
        w3form.AddField("deviceType", (int)Define._OSType);
        w3form.AddField("gameName", "BladeCrafter");
        w3form.AddField("buildNo", 100);
        WWW w3 = new WWW("http://game-server.example/resourceversioncheck", w3form);
        StartCoroutine(ResourceCheckCallback(w3));
        return true;
    }

    IEnumerator ResourceCheckCallback(WWW www)
    {
        yield return www;

        string strJson = Define.AES_Decrypt(www.text);
        if (www.error == null)
        {
            SimpleJSON.JSONNode json = SimpleJSON.JSON.Parse(strJson);

            bool bResult = System.Convert.ToBoolean((string)json["result"]);
            if (bResult)
            {
                Define._isEnableBanner = System.Convert.ToBoolean((string)json["banner"]);
                Define._isEnableVideo = System.Convert.ToBoolean((string)json["video"]);

                SimpleJSON.JSONArray jsonArr = json["GameLinker"].AsArray;
                for (int i = 0; i < jsonArr.Count; i++)
                {
                    bool bServiceFlag = System.Convert.ToBoolean((string)jsonArr[i]["isServiceEnable"]);
                    string strTitle = System.Convert.ToString((string)jsonArr[i]["Title"]);

                    // Disabled entries and the entry for this game itself are left out of the
                    // list.
                    if (bServiceFlag && !strTitle.Equals("BladeCrafter"))
                    {
                        iGameMoreInfo tmpItem = new iGameMoreInfo();
                        tmpItem.AppID = System.Convert.ToString((string)jsonArr[i]["AppID"]);
                        tmpItem.ImageURL = System.Convert.ToString((string)jsonArr[i]["ImageURL"]);
                        tmpItem.Title = strTitle;
                        _arrGameMoreInfos.Add(tmpItem);
                    }
                }
            }
        }

        // This is also reached when the request failed or the result was false, so the splash
        // always moves on.
        m_state = 1;
    }
}
