/*
 * Picks one rewarded-video network per request from a weighted pool and reports the result through
 * two callbacks supplied by the caller. ShowAdsVedio drops locked entries from m_arrAds and
 * rebuilds the pool through CreateVideoAdsList when it is empty. It then draws one entry at
 * random, removes it, and hands off to the matching Show method. Each network's event handlers end
 * in either SuccessResult or onFailedVideo, which fire the stored callback and clear both. A
 * network that is not ready or fails gets a lock timestamp in PlayerPrefs, which keeps it out of
 * the pool for six hours. AdsUpdate runs on real time and handles two things: it fails a show that
 * never starts, and it drives the retry after a late initialisation.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using ChartboostSDK;
using AdColony;

public class UnityAdsManager : MonoBehaviour
{
    public enum eType
    {
        UnityAds,
        Chartboost,
        Vungle,
        AdColony,
    }

    const string Key_ListVideoAds = "Dgga";

    public delegate void VoidDelegate();
    /// <summary>
    /// Callbacks of the latest request. Every Show call overwrites them, and both are cleared after
    /// either one fires, so each request reports at most once.
    /// </summary>
    VoidDelegate UnityAdsVideoFailed;
    VoidDelegate UnityAdsVideoSuccess;
    /// <summary>
    /// Draw pool with one entry per ticket, so a type's share of the entries is its chance of being
    /// picked. Entries are removed as they are drawn, so the pool empties without replacement until
    /// it is rebuilt.
    /// </summary>
    List<eType> m_arrAds = new List<eType>();

    /// <summary>
    /// When one of these PlayerPrefs keys is present, that network is locked. The value is the lock
    /// time as DateTime.ToBinary written as a decimal string, and CreateVideoAdsList reads it back
    /// to expire the lock.
    /// </summary>
    const string Key_LockUnityAds = "DggA";
    const string Key_LockChartboost = "DggB";
    const string Key_LockVungle = "DggC";
    const string Key_LockAdColony = "DggD";

    static UnityAdsManager m_instance;
    public static UnityAdsManager Instance { get { return m_instance; } }

    bool m_isEnable;
    string m_strUnityAdsIdnr;
    string m_strVungleIdnr;
    string m_strAdcolonyIdnr;
    string m_strAdcolonyZone;
    bool m_isSuccessChartboost;
    string m_strChartboostAppID;
    string m_strChartboostSignature;
    /// <summary>
    /// Holds the request time as DateTime.ToBinary while a network has been asked to show but has
    /// not started. It is nonzero only during that wait and is reset to 0 when playback starts or
    /// the timeout fires.
    /// </summary>
    long m_startTime;
    /// <summary>
    /// Collects real seconds so that the timeout check runs about once per second instead of every
    /// 0.1 s tick.
    /// </summary>
    float m_timerStart;
    /// <summary>
    /// Countdown in real seconds, armed only when ShowAdsVedio had to initialise the SDKs first.
    /// </summary>
    float m_timerRetryConnect;
    int m_videoIndex;

    float m_lastTime;
    bool m_isBeginVungle;
    List<string> m_arrVungleplacements = new List<string>();
    AdColony.InterstitialAd m_adcolonyAd;

    void Awake()
    {
        m_instance = this;

        m_strUnityAdsIdnr = "YOUR_UNITY_ADS_GAME_ID";

        m_strVungleIdnr = "YOUR_VUNGLE_APP_ID";
        m_arrVungleplacements.Add("YOUR_VUNGLE_PLACEMENT_ID");

        m_strAdcolonyIdnr = "YOUR_ADCOLONY_APP_ID";
        m_strAdcolonyZone = "YOUR_ADCOLONY_ZONE_ID";

        m_strChartboostAppID = "YOUR_CHARTBOOST_APP_ID";
        m_strChartboostSignature = "YOUR_CHARTBOOST_APP_SIGNATURE";

        DontDestroyOnLoad(gameObject);

        // Seeds the previous-tick time so the first AdsUpdate measures its elapsed time from here
        // and not from zero.
        m_lastTime = Time.realtimeSinceStartup;

        // Chartboost
        Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
        Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
        Chartboost.didCloseRewardedVideo += didCloseRewardedVideoChartboost;
        Chartboost.didFailToLoadInPlay += didFailToLoadInPlayChartboost;
        Chartboost.didDisplayRewardedVideo += didDisplayRewardedVideoChartboost;

        // vungle
        Vungle.onInitializeEvent += onInitializeEventVungle;
        Vungle.onAdFinishedEvent += onAdFinishedEventVungle;
        Vungle.onAdStartedEvent += onAdStartedEventVungle;

        // AdColony
        AdColony.Ads.OnClosed += AdColonyVideoFinished;
        AdColony.Ads.OnRequestInterstitialFailed += AdColonyRequestInterstitialFailed;
        AdColony.Ads.OnRequestInterstitial += AdColonyRequestInterstitialSuccess;

        // AdsUpdate measures its elapsed time from realtimeSinceStartup, so both counters follow
        // wall-clock seconds whatever the tick spacing is.
        InvokeRepeating("AdsUpdate", 0.1f, 0.1f);
    }

    void AdsUpdate()
    {
        float lastTime = m_lastTime;
        m_lastTime = Time.realtimeSinceStartup;
        float elapsedTime = m_lastTime - lastTime;

        // When the accumulator reaches 1 s it resets to 0, not to the remainder, so checks are
        // spaced at least one second apart.
        m_timerStart += elapsedTime;
        if (m_timerStart >= 1f)
        {
            m_timerStart = 0f;
            if (m_startTime > 0)
            {
                System.TimeSpan dt = GameDefine.Define.Instance.DeltaTime(m_startTime, System.DateTime.Now.ToBinary());
                if (dt.TotalSeconds >= 10) // 10초 넘게 걸리면 타임아웃 처리
                {
                    // Clearing the start time before reporting makes the timeout fire only once,
                    // not again on every later check.
                    m_startTime = 0;
                    onFailedVideo();
                }
            }
        }

        if (m_timerRetryConnect > 0)
        {
            // The old value is kept so the code can see when the countdown crosses a whole second.
            // Starting from 5.99 and stepping by about 0.1, the tick from 5.09 to 4.99 changes the
            // integer part from 5 to 4 and triggers a retry.
            float tempTime = m_timerRetryConnect;
            m_timerRetryConnect -= elapsedTime;
            if (m_timerRetryConnect <= 0)
            {
                m_timerRetryConnect = 0;
                // Zero is reached only if no retry ran, because a retry calls ShowAdsVedio, which
                // sets the countdown to 0 once m_isEnable is true.
                onFailedVideo();
            }
            else if ((int)tempTime != (int)m_timerRetryConnect)
            {
                // A retry waits for Vungle's initialise event and reuses the stored index and
                // callbacks.
                if (m_isEnable && m_isBeginVungle)
                {
                    ShowAdsVedio(m_videoIndex, UnityAdsVideoSuccess, UnityAdsVideoFailed);
                }
            }
        }
    }

    void Start()
    {
        InitializeAds();
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    void InitializeAds()
    {
        // With no network the object deactivates itself and m_isEnable stays false. A later
        // ShowAdsVedio then calls InitializeAds again.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            gameObject.SetActive(false);
            return;
        }

        // This is set as soon as the SDK initialise calls are issued. It does not wait for any
        // network to report that it is ready.
        m_isEnable = true;
        bool devel = false;
        if (devel == false)
        {
            // Unity Ads
            UnityEngine.Advertisements.Advertisement.Initialize(m_strUnityAdsIdnr);

            // adcolony
            AdColony.AppOptions appOptions = new AdColony.AppOptions();
            appOptions.UserId = GameDefine.Define.app_bundle_idnr;
            appOptions.AdOrientation = AdColony.AdOrientationType.AdColonyOrientationAll;
            string[] zones = new string[] { m_strAdcolonyZone };
            AdColony.Ads.Configure(m_strAdcolonyIdnr, appOptions, zones);

            // chartboost
            Chartboost.CreateWithAppId(m_strChartboostAppID, m_strChartboostSignature);

            // vungle
            Vungle.init(m_strVungleIdnr, m_arrVungleplacements.ToArray());
        }
    }

    /// <summary>
    /// First deletes locks that are at least six hours old, then appends 15 Unity Ads, 7
    /// Chartboost, 4 Vungle and 4 AdColony entries, skipping locked types. With nothing locked
    /// there are 30 entries, giving odds of 50%, about 23%, about 13% and about 13%. With
    /// Chartboost locked, Unity Ads gets 15 of 23, about 65%.
    /// </summary>
    void CreateVideoAdsList()
    {
        // 차단기능 해제
        {
            int nUnlockSecond = 21600; // 6시간
            string[] arrKey = new string[] { Key_LockUnityAds, Key_LockChartboost, Key_LockVungle, Key_LockAdColony };
            for (int i = 0; i < 4; ++i)
            {
                if (PlayerPrefs.HasKey(arrKey[i]))
                {
                    // A lock stored at 09:00 and read at 15:00 gives 21600 s, so the key is
                    // deleted. A stored value that is not a valid long makes long.Parse throw.
                    System.TimeSpan t = System.DateTime.Now.Subtract(System.DateTime.FromBinary(long.Parse(PlayerPrefs.GetString(arrKey[i]))));
                    if (t.TotalSeconds >= nUnlockSecond)
                    {
                        PlayerPrefs.DeleteKey(arrKey[i]);
                    }
                }
            }
        }

        for (int i = 0; i < 15; ++i)
        {
            if (false == PlayerPrefs.HasKey(Key_LockUnityAds))
            {
                m_arrAds.Add(UnityAdsManager.eType.UnityAds);
            }
        }

        for(int i = 0; i < 7; ++i)
        {
            if (false == PlayerPrefs.HasKey(Key_LockChartboost))
            {
                m_arrAds.Add(UnityAdsManager.eType.Chartboost);
            }
        }
        
        for(int i = 0; i < 4; ++i)
        {
            if (false == PlayerPrefs.HasKey(Key_LockVungle))
            {
                m_arrAds.Add(UnityAdsManager.eType.Vungle);                
            }

            if (false == PlayerPrefs.HasKey(Key_LockAdColony))
            {
                m_arrAds.Add(UnityAdsManager.eType.AdColony);
            }
        }
    }

    /// <summary>
    /// With no network this returns without calling either callback. Otherwise it stores the
    /// callbacks first so that timeouts, retries and event handlers can reach them.
    /// </summary>
    public void ShowAdsVedio(int index, VoidDelegate funcSuccess, VoidDelegate funcFailed)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }

        UnityAdsVideoFailed = funcFailed;
        UnityAdsVideoSuccess = funcSuccess;
        m_videoIndex = index;

        if (!m_isEnable)
        {
            // The SDKs are initialised now. The countdown at 5.99 leaves AdsUpdate about six
            // seconds to retry this request before it reports failure.
            InitializeAds();
            m_timerRetryConnect = 5.99f;
            return;
        }

        // A real attempt starts here, so any pending retry countdown is cancelled.
        m_timerRetryConnect = 0f;

        // 조건에 맞지 않으면 삭제
        if(m_arrAds.Count > 0)
        {
            for(int i = 0; i < m_arrAds.Count; ++i)
            {
                eType adsType = m_arrAds[i];

                if( (PlayerPrefs.HasKey(Key_LockUnityAds) && adsType == eType.UnityAds)
                  || (PlayerPrefs.HasKey(Key_LockChartboost) && adsType == eType.Chartboost)
                  || (PlayerPrefs.HasKey(Key_LockVungle) && adsType == eType.Vungle)
                  || (PlayerPrefs.HasKey(Key_LockAdColony) && adsType == eType.AdColony) )
                {
                    // Networks may have been locked since the pool was built. Decrementing i after
                    // RemoveAt re-examines the element that shifted into the freed slot.
                    m_arrAds.RemoveAt(i--);
                }
            }
        }

        // 비었으면 처음부터 다시 만들기
        if (m_arrAds.Count <= 0)
        {
            // The pool is rebuilt only when it is empty. Across 30 unlocked requests the networks
            // therefore appear exactly in the 15:7:4:4 ratio.
            CreateVideoAdsList();
        }

        // 선택
        if (m_arrAds.Count > 0)
        {
            // The upper bound of the int overload of Random.Range is exclusive, so the index is
            // always valid.
            int selectIndex = Random.Range(0, m_arrAds.Count);
            UnityAdsManager.eType adsType = m_arrAds[selectIndex];
            m_arrAds.RemoveAt(selectIndex);

            switch (adsType)
            {
                case eType.UnityAds: ShowUnityAds(funcSuccess, funcFailed); break;
                case eType.Chartboost: ShowChartboostAds(funcSuccess, funcFailed); break;
                case eType.Vungle: ShowVungleAds(funcSuccess, funcFailed); break;
                case eType.AdColony: ShowAdColonyAds(funcSuccess, funcFailed); break;
            }
        }
        else
        {
            // Every network is locked. The message is shown but neither callback runs, and both
            // stay stored.
            GameLobby.Instance.ShowLoadingBar(false);
            GameLobby.Instance.ShowOneButtonMessagebox(Localization.Get("VideoAdsTomorrow"), null);
        }
    }

    /// <summary>
    /// Returns true only when Unity Ads accepted the show. It returns false even when the not-ready
    /// path has started a retry on another network.
    /// </summary>
    public bool ShowUnityAds(VoidDelegate funcSuccess, VoidDelegate funcFailed)
    {
        // Zeroed first so the not-ready path leaves no running timeout.
        m_startTime = 0;

        UnityAdsVideoFailed = funcFailed;
        UnityAdsVideoSuccess = funcSuccess;

        if (UnityEngine.Advertisements.Advertisement.IsReady())
        {
            m_startTime = System.DateTime.Now.ToBinary();

            // Only a Finished result counts. A skipped or failed show reports failure but, unlike
            // the not-ready case, does not lock Unity Ads.
            UnityEngine.Advertisements.Advertisement.Show("rewardedVideo", new UnityEngine.Advertisements.ShowOptions
            {
                resultCallback = result =>
                {
                    if (result == UnityEngine.Advertisements.ShowResult.Finished)
                    {
                        SuccessResult();
                    }
                    else
                    {
                        onFailedVideo();
                    }
                }
            });
            // Unity Ads has no start event: a ready ad plays as Show is called and a show that cannot
            // play reports Failed through resultCallback, so the timeout stops here.
            m_startTime = 0;

            return true;
        }
        else
        {
            // Locks Unity Ads and retries on the rest of the pool. The retry's purge removes the
            // remaining Unity Ads entries, so each retry step shrinks the pool.
            PlayerPrefs.SetString(Key_LockUnityAds, System.DateTime.Now.ToBinary().ToString());

            if (m_arrAds.Count > 0)
            {
                ShowAdsVedio(m_videoIndex, funcSuccess, funcFailed);
            }
            else
            {
                // The pool is empty, so this fails at once instead of rebuilding the pool and
                // trying again.
                onFailedVideo();
            }
        }

        return false;
    }

    /// <summary>
    /// There is no readiness check. The outcome arrives through the Chartboost events, and the
    /// start time lets AdsUpdate fail the request if no display event comes.
    /// </summary>
    public void ShowChartboostAds(VoidDelegate funcSuccess, VoidDelegate funcFailed)
    {
        m_startTime = System.DateTime.Now.ToBinary();
        UnityAdsVideoFailed = funcFailed;
        UnityAdsVideoSuccess = funcSuccess;

        Chartboost.showRewardedVideo(CBLocation.Default);
    }

    public void ShowVungleAds(VoidDelegate funcSuccess, VoidDelegate funcFailed)
    {
        // Only the first placement is ever checked or played.
        if (Vungle.isAdvertAvailable(m_arrVungleplacements[0]))
        {
            UnityAdsVideoFailed = funcFailed;
            UnityAdsVideoSuccess = funcSuccess;
            m_startTime = System.DateTime.Now.ToBinary();
             
            var options = new Dictionary<string, object>();
            options["incentivized"] = true;
            Vungle.playAd(options, m_arrVungleplacements[0]);
        }
        else
        {
            // Same as the Unity Ads path: lock Vungle, then retry on the rest of the pool or fail.
            PlayerPrefs.SetString(Key_LockVungle, System.DateTime.Now.ToBinary().ToString());

            if (m_arrAds.Count > 0)
            {
                ShowAdsVedio(m_videoIndex, funcSuccess, funcFailed);
            }
            else
            {
                onFailedVideo();
            }
        }
    }

    /// <summary>
    /// Only requests the ad. AdColonyRequestInterstitialSuccess shows it, and
    /// AdColonyRequestInterstitialFailed locks AdColony and retries.
    /// </summary>
    public void ShowAdColonyAds(VoidDelegate funcSuccess, VoidDelegate funcFailed)
    {
        UnityAdsVideoFailed = funcFailed;
        UnityAdsVideoSuccess = funcSuccess;
        m_startTime = System.DateTime.Now.ToBinary();

        AdColony.Ads.RequestInterstitialAd(m_strAdcolonyZone, null);
    }

    void onFailedVideo()
    {
        if (UnityAdsVideoFailed != null)
        {
            UnityAdsVideoFailed();
        }

        // Both callbacks are cleared so that later events from the same network cannot report this
        // request again.
        UnityAdsVideoFailed = null;
        UnityAdsVideoSuccess = null;

        GameLobby.Instance.ShowLoadingBar(false);
    }

    void didDisplayRewardedVideoChartboost(CBLocation location)
    {
        // The ad is now on screen, so the timeout no longer applies.
        m_startTime = 0;
    }

    void didCloseRewardedVideoChartboost(CBLocation location)
    {
        // The result depends on m_isSuccessChartboost, which only didCompleteRewardedVideo sets to
        // true.
        if (m_isSuccessChartboost)
        {
            SuccessResult();
        }
        else
        {
            onFailedVideo();
        }
    }

    /// <summary>
    /// Locks Chartboost and fails directly. Unlike the other networks, it does not retry on the
    /// rest of the pool.
    /// </summary>
    void didFailToLoadRewardedVideo(CBLocation location, CBImpressionError error)
    {
        m_isSuccessChartboost = false;
        PlayerPrefs.SetString(Key_LockChartboost, System.DateTime.Now.ToBinary().ToString());
        onFailedVideo();
    }

    void didFailToLoadInPlayChartboost(CBLocation location, CBImpressionError error)
    {
        m_isSuccessChartboost = false;
        PlayerPrefs.SetString(Key_LockChartboost, System.DateTime.Now.ToBinary().ToString());
        onFailedVideo();
    }

    void didCompleteRewardedVideo(CBLocation location, int code)
    {
        m_isSuccessChartboost = true;
    }

    void onAdStartedEventVungle(string e)
    {
        /**
         * This event is dispatched when an ad started playing.
         */
        m_startTime = 0;
    }

    void onInitializeEventVungle()
    {
        /**
         *	This event is dispatched when the Vungle SDK has been initialized with placements for your Application ID. 
         */
        m_isBeginVungle = true;
    }

    void onAdFinishedEventVungle(string e, AdFinishedEventArgs args)
    {
        /**
        *	This event is dispatched when the ad playback ends.
        *	The parameters passed to the event are the following: 
        *	- The placement ID for which this event is triggered
        *	- An {@link AdFinishedEventArgs} instance containing expanded information on the ad playback
        */
        if (args.IsCompletedView)
        {
            SuccessResult();
        }
        else
        {
            // An incomplete Vungle view locks Vungle for six hours, which a skipped Unity Ads show
            // does not do.
            PlayerPrefs.SetString(Key_LockVungle, System.DateTime.Now.ToBinary().ToString());
            onFailedVideo();
        }
    }

    void AdColonyRequestInterstitialFailed()
    {
        PlayerPrefs.SetString(Key_LockAdColony, System.DateTime.Now.ToBinary().ToString());

        if (m_arrAds.Count > 0)
        {
            // The stored callbacks are passed back in, so the original requester still gets the
            // result of the retry.
            ShowAdsVedio(m_videoIndex, UnityAdsVideoSuccess, UnityAdsVideoFailed);
        }
        else
        {
            onFailedVideo();
        }
    }

    void AdColonyRequestInterstitialSuccess(AdColony.InterstitialAd ad)
    {
        m_adcolonyAd = ad;
        // An ad was delivered, so the timeout stops before the ad is shown.
        m_startTime = 0;

        if (m_adcolonyAd != null)
        {
            AdColony.Ads.ShowAd(m_adcolonyAd);
        }
    }

    void AdColonyExpiring(AdColony.InterstitialAd ad)
    {
        AdColony.Ads.RequestInterstitialAd(ad.ZoneId, null);
    }

    void AdColonyVideoFinished(AdColony.InterstitialAd ad)
    {
        // Every OnClosed event is reported as success. No completion flag is checked here.
        SuccessResult();
    }

    void SuccessResult()
    {
        if (UnityAdsVideoSuccess != null)
        {
            UnityAdsVideoSuccess();
        }

        UnityAdsVideoFailed = null;
        UnityAdsVideoSuccess = null;

        GameLobby.Instance.ShowLoadingBar(false);
    }
}
