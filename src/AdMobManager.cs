/*
 * Manages a Google Mobile Ads banner and interstitial behind a singleton that survives scene
 * loads, with a Chartboost interstitial as an alternative. initializeAdMob creates and loads both
 * ads only when the device is online and the screen meets the minimum size, then hides the banner
 * again if a purchase, the banner setting or the static force-disable flag says so. When an AdMob
 * interstitial is requested but not ready, a 10-second countdown is armed and the ads are
 * reloaded; Update then shows the interstitial as soon as it reports loaded. Static banner
 * wrappers do nothing until Awake has set the instance.
 */
using UnityEngine;
using System;
using GoogleMobileAds.Api;

public class AdMobManager : MonoBehaviour {

    static AdMobManager m_instance;
    BannerView m_bannerView;
    InterstitialAd m_interstitial;

    public string m_strIOSBannerID;
    public string m_strAndroidBannerID;

    //전체화려면 광고
    public string m_strAndroidFullPageID;
    public string m_strIOSFullPageID;

    public static event Action<bool> AdmobAdsVideoCompleted;
    /// <summary>
    /// Starts true, so initializeAdMob hides the banner right after loading it while this flag
    /// stays set.
    /// </summary>
    public static bool _isForceDisableBanner =true;
    /// <summary>
    /// Seconds left to wait for a loaded interstitial; zero or below means no wait is pending.
    /// </summary>
    float m_timerSecond;

    /// <summary>
    /// Minimum screen size in pixels; smaller screens get no ads loaded and have the banner setting
    /// switched off.
    /// </summary>
    public int m_minScreenWidth = 480;
    public int m_minScreenHeight = 800;
    public enum eInterstitialType
    {
        AdMob,
        Chartboost,

    }


	void Awake () {
        m_instance = this;
	}
	void Start () {
        DontDestroyOnLoad(gameObject);
        initializeAdMob();
	}

    public static AdMobManager Instance
    {
        get
        {
            return m_instance;
        }
    }

    public void initializeAdMob()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable && Screen.width >= m_minScreenWidth && Screen.height >= m_minScreenHeight)
        {
            // Reloads when no banner exists yet or the current interstitial has not loaded;
            // otherwise the ads already in place are kept.
            if (m_bannerView == null || !m_interstitial.IsLoaded())
            {
                // Any previous ad is destroyed before its field is overwritten.
                if (m_interstitial != null) m_interstitial.Destroy();
                m_interstitial = new InterstitialAd(m_strAndroidFullPageID);

                if (m_bannerView != null) m_bannerView.Destroy();
                m_bannerView = new BannerView(m_strAndroidBannerID, AdSize.Banner, AdPosition.Top);

                // One request object is shared by both loads.
                AdRequest request = new AdRequest.Builder().Build();
                m_bannerView.LoadAd(request);
                m_interstitial.LoadAd(request);
                // The banner is still loaded but hidden, so a later ShowAdMob can reveal it
                // without a new request.
                if (GameDefine.Define._isPurchase > 0 || !GameDefine.Define._isEnableBanner || _isForceDisableBanner)
                {
                    HideAdMob();
                }
            }
        }
        else
        {
        }
        // Runs whether or not ads were loaded; turning the banner setting off makes ShowAdMob
        // return early from then on.
        if (Screen.width < m_minScreenWidth || Screen.height < m_minScreenHeight || GameDefine.Define._isPurchase>0)
        {
            GameDefine.Define._isEnableBanner = false;
        }

	}


    void Update()
    {
        if (m_timerSecond > 0)
        {
            float timer = m_timerSecond;
            m_timerSecond -= Time.deltaTime;
            
            // Truncating both readings to int detects crossing a whole second, so IsLoaded is
            // polled about once per second; for example 7.02 dropping to 6.99 gives 7 versus 6 and
            // triggers a check.
            if((int)timer != (int)m_timerSecond && m_interstitial != null && m_interstitial.IsLoaded())
            {

                // Zeroing the timer first stops further polling after the show.
                m_timerSecond = 0;
                ShowInterstitial(eInterstitialType.AdMob);
            }
        }
    }

    public void ShowAdMob()
    {
		if (GameDefine.Define._isPurchase > 0)
        {
            return;
        }
        if (!GameDefine.Define._isEnableBanner)
        {
            return;
        }

        if (m_bannerView != null && Application.internetReachability != NetworkReachability.NotReachable)
        {
            m_bannerView.Show();
        }
	}
	/// <summary>
	/// An AdMob interstitial that is missing or still loading leads to the retry below; the
	/// Chartboost type calls its SDK directly with no retry, and while offline nothing is shown and
	/// no retry is armed.
	/// </summary>
	public void ShowInterstitial(eInterstitialType type)
	{
        bool showTest = false;
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            if (type == eInterstitialType.AdMob)
            {
                if (m_interstitial != null)
                {
                    if (m_interstitial.IsLoaded())
                    {
                        m_interstitial.Show();
                    }
                    else
                    {
                        showTest = true;
                    }
                }
                else
                {
                    showTest = true;
                }
            }
            else if (type == eInterstitialType.Chartboost)
            {
                ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.Default);
            }
        }
        if (showTest)
        {
            // The timer is set before reloading so Update can show the new interstitial once it
            // loads within about 10 seconds.
            m_timerSecond = 10;
            initializeAdMob();
        }
        
	}

    /// <summary>
    /// Unlike ShowInterstitial, an existing but unloaded interstitial falls back to Chartboost
    /// here, and the timed retry runs only when no interstitial object exists.
    /// </summary>
    public void ShowFullPageAd()
    {

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }

        if (m_interstitial != null)
        {
            if (m_interstitial.IsLoaded())
            {
                m_interstitial.Show();

                // On close the shown ad is destroyed, AdmobAdsVideoCompleted listeners receive
                // true, and a fresh interstitial is created and loaded for the next call.
                m_interstitial.OnAdClosed += (sender, args) =>
                {
                    m_interstitial.Destroy();
                    m_interstitial = null;
                    if (AdmobAdsVideoCompleted != null)
                    {
                        AdmobAdsVideoCompleted(true);
                    }
                    m_interstitial = new InterstitialAd(m_strAndroidFullPageID);
                    m_interstitial.LoadAd(new AdRequest.Builder().Build());
                };


            }
            else
            {
                ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.Default);
            }


        }
        else
        {
            m_timerSecond = 10;
            initializeAdMob();
        }

    }

    public void HideAdMob()
    {
        if (m_bannerView != null && Application.internetReachability != NetworkReachability.NotReachable)
        {
            m_bannerView.Hide();
        }
    }
    /// <summary>
    /// These static wrappers null-check the instance, so calls before Awake are no-ops.
    /// </summary>
    public static void ShowAdMobBanner()
    {
        if (m_instance != null)
        {
            m_instance.ShowAdMob();
        }
    }
    public static void HideAdMobBanner()
    {
        if (m_instance != null)
        {
            m_instance.HideAdMob();
        }
    }

}
