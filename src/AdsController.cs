/*
 * Manages every ad shown by the app from one object that persists across scenes: an AdMob banner,
 * two AdMob interstitials (large and mixed), and Unity Ads videos shown through UnityAdsHelper.
 * Awake makes this the single instance and builds the banner and interstitials, and Start
 * configures and initializes Unity Ads. Callers ask for ads through the TryToShow methods, which
 * share the showing flag so only one full-screen ad runs at a time. Close and skip callbacks clear
 * that flag. Failed or closed interstitials are requested again right away, so a loaded one is
 * usually waiting. Setting disable stops all further ad display.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.Advertisements;

public class AdsController : MonoBehaviour 
{
	/// <summary>
	/// The single live controller, set in Awake and read by Instance.
	/// </summary>
	private static AdsController instance;

	// меленький баннер сверху
	public string topBannerUnitIdAndroid;
	private BannerView topBanner;
	
	// Полновкранный на весь экран
	public string largeBannerUnitIdAndroid;
	private InterstitialAd largeBanner;

	public string mixedBannerUnitIdAndroid;
	private InterstitialAd mixedBanner;

    public delegate void OnVideoFinished();
    public OnVideoFinished onVideoFinished;

	/// <summary>
	/// True while a full-screen ad is on screen, which blocks every TryToShow call. Only close,
	/// skip and finish callbacks set it back to false, so a callback that never arrives keeps ads
	/// blocked.
	/// </summary>
	private bool showing = false;
    /// <summary>
    /// Checked before any ad is shown or the banner is built. If it is set in the inspector, Awake
    /// skips the interstitials as well.
    /// </summary>
    public bool disable = false;

    public UnityEngine.UI.Text console = null;

    public bool useUnityAds = true;
    /// <summary>
    /// Percent chance, from 0 to 100, that an interstitial request goes to Unity Ads before AdMob
    /// is tried.
    /// </summary>
    public float unityAdsChance = 50.0f;
    public int unityAdsGameID = 0; // android and ios 
    public string unityAdsDefaultZone = "defaultZone";
    public string unityAdsRewardedZone = "rewardedVideoZone";

    public bool atTop = true;
    public bool useTopBanner = true;
    public bool useLargeBanners = true;
    public bool useMixedBanners = true;

    /// <summary>
    /// Lazily creates a host object when no controller exists. AddComponent runs Awake at once, so
    /// the new component registers itself and builds its ads before this returns.
    /// </summary>
    public static AdsController Instance()
    {
        if (instance == null)
        {
            GameObject go = new GameObject("AdsController");
            instance = go.AddComponent<AdsController>();
        }

        return instance;
    }

    void Awake()
    {
        // A second controller, for example from reloading a scene that contains one, removes
        // itself so the persistent instance stays the only one.
        if (instance != null && instance != this)
        {
            DestroyImmediate(gameObject);
            return;
        }

        instance = this;
        // The object survives scene loads, which is what lets OnLevelWasLoaded run on every level
        // change.
        DontDestroyOnLoad(instance.gameObject);

        if (useTopBanner)
        {
            ShowTopBanner();
        }

        if (useLargeBanners && !disable)
        {
            InitLargeBanner();
        }

        if (useMixedBanners && !disable)
        {
            InitMixedBanner();
        }
        Log("Awake");
    }
	
	public void ShowTopBanner()
	{
        if(disable)
        {
            return;
        }

		// Any previous banner is released before a new one is built, since this method also runs
		// after a failed load or a close.
		if(topBanner != null)
		{
            Log("Destroying top banner");
			topBanner.Destroy();
		}
        AdPosition pos;
        if(atTop)
        {
            pos = AdPosition.Top;
        }
        else
        {
            pos = AdPosition.Bottom;
        }
		topBanner = new BannerView(topBannerUnitIdAndroid, AdSize.Banner, pos);
		AdRequest request = new AdRequest.Builder().Build();
		topBanner.LoadAd(request);

		topBanner.AdLoaded += TopBannerLoaded;
		topBanner.AdOpened += TopBannerOpened;
		topBanner.AdFailedToLoad += TopBannerFailedToLoad;
		topBanner.AdClosed += TopBannerClosed;
	}

	public void TopBannerLoaded(object sender, System.EventArgs args) 
	{
		Log("Banner loaded");
		// The banner is shown only once it has loaded.
		topBanner.Show();
	}

	public void TopBannerOpened(object sender, System.EventArgs args) 
	{
		
	}

	public void TopBannerFailedToLoad(object sender, AdFailedToLoadEventArgs args) 
	{
        // A failed load rebuilds the whole banner and requests again, with no delay or retry
        // limit.
        ShowTopBanner();
	}

	public void TopBannerClosed(object sender, System.EventArgs args) 
	{
		// Closing the banner also rebuilds and reloads it.
		ShowTopBanner();
	}

	// ================================================================================================
	
	public void InitLargeBanner()
	{
		// The handlers are attached before the first request so that a load or failure is not
		// missed.
		largeBanner = new InterstitialAd(largeBannerUnitIdAndroid);
		largeBanner.AdLoaded += LargeBannerLoaded;
		largeBanner.AdOpened += LargeBannerOpened;
		largeBanner.AdFailedToLoad += LargeBannerFailedToLoad;
		largeBanner.AdClosed += LargeBannerClosed;
		
		RequestLargeBanner();
	}

	public void RequestLargeBanner()
	{
		// Returns quietly if InitLargeBanner has not run, for instance when large banners are
		// turned off or disable was set at Awake.
		if(largeBanner == null)
		{
			return;
		}

        Log("Requesting large banner");
		AdRequest request = new AdRequest.Builder().Build();
		largeBanner.LoadAd(request);
	}

	public void TryToShowLargeBanner()
	{
        if(disable)
        {
            return;
        }

        if (largeBanner == null)
        {
            return;
        }

		if(showing)
		{
			return;
		}

        // With unityAdsChance at 50, a Random.Range value of 0 to 100 below 50 picks Unity Ads
        // about half the time, but only if its default zone is ready.
        if (useUnityAds && Random.Range(0f, 100f) < unityAdsChance
            && UnityAdsHelper.IsReady(unityAdsDefaultZone))
        {
            showing = true;

            // Both finish and skip only clear showing, because a plain interstitial video carries
            // no reward.
            UnityAdsHelper.onFinished = BannerClosed;
            UnityAdsHelper.onSkipped = BannerClosed;

            UnityAdsHelper.ShowAd(unityAdsDefaultZone);
            return;
        }
        
        bool admobAds = false;
		// The AdMob interstitial is used only if it has already loaded. LargeBannerClosed later
		// clears showing.
		if(largeBanner.IsLoaded())
		{
			showing = true;

            // мы показываем баннер
			largeBanner.Show();
            admobAds = true;
        }

        // If AdMob had nothing loaded, Unity Ads is tried as a fallback. If neither is ready,
        // nothing shows and showing stays false.
        if (useUnityAds && !admobAds && UnityAdsHelper.IsReady(unityAdsDefaultZone))
        {
            showing = true;

            UnityAdsHelper.onFinished = BannerClosed;
            UnityAdsHelper.onSkipped = BannerClosed;

            UnityAdsHelper.ShowAd(unityAdsDefaultZone);
        }
    }

	public void LargeBannerLoaded(object sender, System.EventArgs args) 
	{
        Log("Large banner loaded");
	}

	public void LargeBannerOpened(object sender, System.EventArgs args) 
	{
		
	}

	public void LargeBannerFailedToLoad(object sender, AdFailedToLoadEventArgs args) 
	{
        RequestLargeBanner();
	}

	public void LargeBannerClosed(object sender, System.EventArgs args) 
	{
		// Clears the block and preloads the next interstitial so it is ready for the next call.
		showing = false;
		RequestLargeBanner();
	}

	// ================================================================================================

	public void TryToShowVideoBanner()
	{
        if(disable)
        {
            return;
        }

		if(showing)
		{
			return;
		}

        // Only the rewarded Unity Ads zone serves this request. With useUnityAds off, or the zone
        // not ready, the call does nothing.
        if (useUnityAds && UnityAdsHelper.IsReady(unityAdsRewardedZone))
        {
            showing = true;

            UnityAdsHelper.onFinished = VideoFinished;
            // A skipped video clears showing but does not call VideoFinished, so onVideoFinished
            // fires only when the video is watched to the end.
            UnityAdsHelper.onSkipped = BannerClosed;

            UnityAdsHelper.ShowAd(unityAdsRewardedZone);
        }
	}

	public void VideoFinished()
	{
        Log("Video finished");
        showing = false;
        // The subscriber is optional. When it is null, finishing a video only clears showing.
        if (onVideoFinished != null)
        {
            onVideoFinished();
        }
	}

	public void BannerClosed()
	{
		showing = false;
	}

	// ================================================================================================
	
	public void InitMixedBanner()
	{
		// Mirrors InitLargeBanner for the second interstitial unit.
		mixedBanner = new InterstitialAd(mixedBannerUnitIdAndroid);
		mixedBanner.AdLoaded += MixedBannerLoaded;
		mixedBanner.AdOpened += MixedBannerOpened;
		mixedBanner.AdFailedToLoad += MixedBannerFailedToLoad;
		mixedBanner.AdClosed += MixedBannerClosed;
		
		RequestMixedBanner();
	}

	public void RequestMixedBanner()
	{
		if(mixedBanner == null)
		{
			return;
		}

        Log("Requesting mixed banner");
		AdRequest request = new AdRequest.Builder().Build();
		mixedBanner.LoadAd(request);
	}

	public void TryToShowMixedBanner()
	{
        if (disable)
        {
            return;
        }

		if(mixedBanner == null)
		{
			return;
		}

		if(showing)
		{
			return;
		}

        // The same choice order as TryToShowLargeBanner: a chance of Unity Ads first, then a
        // loaded AdMob interstitial, then Unity Ads as a fallback.
        if (useUnityAds && Random.Range(0f, 100f) < unityAdsChance 
            && UnityAdsHelper.IsReady(unityAdsDefaultZone))
        {
            showing = true;

            UnityAdsHelper.onFinished = BannerClosed;
            UnityAdsHelper.onSkipped = BannerClosed;

            UnityAdsHelper.ShowAd(unityAdsDefaultZone);
            return;
        }
		
        bool admobAds = false;
		if(mixedBanner.IsLoaded())
		{
			showing = true;

			// мы показываем баннер
			mixedBanner.Show();
            admobAds = true;
        }

        if (useUnityAds && !admobAds && UnityAdsHelper.IsReady(unityAdsDefaultZone))
        {
            showing = true;

            UnityAdsHelper.onFinished = BannerClosed;
            UnityAdsHelper.onSkipped = BannerClosed;

            UnityAdsHelper.ShowAd(unityAdsDefaultZone);
        }
    }

	public void MixedBannerLoaded(object sender, System.EventArgs args) 
	{
        Log("Mixed banner loaded");
	}

	public void MixedBannerOpened(object sender, System.EventArgs args) 
	{
		
	}

	public void MixedBannerFailedToLoad(object sender, AdFailedToLoadEventArgs args) 
	{
        RequestMixedBanner();
	}

	public void MixedBannerClosed(object sender, System.EventArgs args) 
	{
        showing = false;
		RequestMixedBanner();
	}

    void Start()
    {
        Log("Start");

        // The settings asset must be present in a Resources folder. Without it, Unity Ads is never
        // initialized and every IsReady check depends on the uninitialized helper.
        UnityAdsSettings settings = (UnityAdsSettings)Resources.Load("UnityAdsSettings");
        if (settings == null)
        {
            Debug.LogError("Failed to initialize Unity Ads. Settings file not found.");
            return;
        }

        // One game id is written into both platform fields before Initialize reads them.
        settings.androidGameId = unityAdsGameID.ToString();
        settings.iosGameId = unityAdsGameID.ToString();

        UnityAdsHelper.Initialize();
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.Escape))
        {
        }
    }

    void OnDestroy()
    {
        Log("Destroying banner");
        // Releases each AdMob object that was created. Any of them can be null when its feature
        // was off or disabled.
        if (topBanner != null)
        {
            topBanner.Destroy();
        }
        if (largeBanner != null)
        {
            largeBanner.Destroy();
        }
        if (mixedBanner != null)
        {
            mixedBanner.Destroy();
        }
    }

    // при загрузке уровня мы просим показ большого банера
    void OnLevelWasLoaded(int level)
    {
        // Every scene load, including the first scene, asks for a large interstitial. The showing
        // and disable checks still apply.
        TryToShowLargeBanner();
        Log("Level loaded " + level);
    }

    public void Log(string str)
    {
        if(console != null)
        {
            // Each message is appended to the optional on-screen text as well as the Unity log.
            console.text += " " + str + "\n";
        }
        Debug.Log(str);
    }

    public void Disable()
    {
        if (topBanner != null)
        {
            topBanner.Hide();
        }
        // After this, every TryToShow call and ShowTopBanner return early, so the hidden banner is
        // not rebuilt by its close or failure handlers.
        disable = true;
    }
}
