/*
 * Shows interstitial ads from Google Mobile Ads (AdMob) and Unity Ads, plus a bottom banner and a
 * Unity rewarded video on request. Start sets the cooldown and ad unit IDs, then loads an AdMob
 * interstitial and the banner. The AdMob load, close and failure events keep interstitialReady in
 * step and request a new interstitial after each close. ShowInterstitial picks a network to try
 * first and falls back to the other. Each show it makes, and each fully watched rewarded video,
 * pushes nextAd forward so interstitials stay at least AdRate seconds apart.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.Advertisements;

public class AdsController : MonoBehaviour
{
    private InterstitialAd interstitial;
    private bool interstitialReady;
    private string adUnitIdInterstitial;
    private string adUnitIdBanner;
    private string UnityAd = "video";
    private string UnityRewardedAd = "rewardedVideo";
    private float AdRate;
    /// <summary>
    /// Time.time before which ShowInterstitial does nothing; it starts at 0, so the first call is
    /// never blocked.
    /// </summary>
    private float nextAd;

    private static GameObject adsManager;

    private BannerView bannerView;

    /// <summary>
    /// Searches for the GameObject named AdsManager on each call, so it needs an object of that
    /// name carrying this component in the loaded scenes.
    /// </summary>
    public static AdsController GetInstance()
    {
        return GameObject.Find("AdsManager").GetComponent<AdsController>();
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);

        if (adsManager == null)    //if doesn't exist, when awake, assign the game object passed by unity
        {
            adsManager = gameObject;
        }
        else
        {
            DestroyObject(gameObject);     // If already existing, destroy the new object and keep the old
        }
    }


    void Start()
    {
        AdRate = 30;
        adUnitIdInterstitial = "YOUR_INTERSTITIAL_AD_UNIT_ID";

        adUnitIdBanner = "YOUR_BANNER_AD_UNIT_ID";

        PrepareInterstitial();
        PrepareBanner();
        ShowBanner();
    }

    public bool IsRewardedAdReady()
    {
        return Advertisement.IsReady(UnityRewardedAd);
    }

    public void ShowInterstitial()
    {
        // Cooldown gate: after a show at Time.time 100 with AdRate 30, nextAd is 130 and every
        // call before that returns here.
        if (nextAd > Time.time) { return; }

        int random;
        // Reseeds Unity's shared random generator with the current millisecond (0–999), which also
        // affects any other code using UnityEngine.Random.
        UnityEngine.Random.InitState(DateTime.Now.Millisecond);

        // Integer Range excludes the upper bound, so random is 0, 1 or 2: values 1 and 2 try AdMob
        // first, and 0 tries Unity Ads first.
        random = UnityEngine.Random.Range(0, 3);
        UnityEngine.Debug.Log(random);

        if (random > 0) // 2 parts admob, 1 part unity
        {
            if (interstitialReady)
            {
                // The cooldown is set only when an ad is actually shown; if neither network is
                // ready, nothing changes and the next call can try again at once.
                IncreaseNextAd();
                interstitial.Show();
            }
            else if (Advertisement.IsReady(UnityAd))
            {
                IncreaseNextAd();
                ShowUnityAd();
            }
        }
        else
        {
            if (Advertisement.IsReady(UnityAd))
            {
                IncreaseNextAd();
                ShowUnityAd();
            }
            else if (interstitialReady)
            {
                IncreaseNextAd();
                interstitial.Show();
            }
        }
    }

    public void IncreaseNextAd()
    {
        this.nextAd = Time.time + AdRate;
    }

    public void IncreaseNextAd(int seconds)
    {
        this.nextAd = Time.time + seconds;
    }

    public void PrepareInterstitial()
    {
        // A new InterstitialAd is created on each call and the handlers are subscribed to that new
        // object, so the readiness flag follows the latest request.
        this.interstitial = new InterstitialAd(adUnitIdInterstitial);
        AdRequest request = new AdRequest.Builder().Build();

        if (this.interstitial != null)
        {
            this.interstitial.OnAdLoaded += HandleAdLoaded;
            this.interstitial.OnAdClosed += HandleAdClosing;
            this.interstitial.OnAdFailedToLoad += HandleAdFailedToLoad;
            this.interstitial.LoadAd(request);
        }
    }

    private void PrepareBanner()
    {
        this.bannerView = new BannerView(adUnitIdBanner, AdSize.Banner, AdPosition.Bottom);

        AdRequest request = new AdRequest.Builder().Build();

        this.bannerView.LoadAd(request);
    }

    public void ShowBanner()
    {
        bannerView.Show();
    }

    public void HandleAdLoaded(object sender, EventArgs args)
    {
        interstitialReady = true;
    }

    /// <summary>
    /// Marks the used interstitial as spent, destroys it and requests a fresh one right away.
    /// </summary>
    public void HandleAdClosing(object sender, EventArgs args)
    {
        interstitialReady = false;
        this.interstitial.Destroy();

        PrepareInterstitial();
    }

    public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        // The interstitial stays unavailable and no new request is made here, so AdMob is skipped
        // until PrepareInterstitial runs again.
        interstitialReady = false;

        Debug.Log("Interstitial Failed to load: " + args.Message);
    }

    public void ShowUnityAd()
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = HandleShowResult;
        Advertisement.Show(this.UnityAd, options);
    }

    public void ShowRewardedUnityAd()
    {
        if (Advertisement.IsReady(UnityRewardedAd))
        {
            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleShowRewardedResult;
            Advertisement.Show(this.UnityRewardedAd, options);
        }
    }

    private void HandleShowRewardedResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                UnityEngine.Debug.Log("The ad was successfully shown.");
                // A fully watched rewarded video also restarts the AdRate cooldown, so no
                // interstitial follows it for 30 seconds; skipped or failed views leave the
                // cooldown alone.
                IncreaseNextAd();
                break;
            case ShowResult.Skipped:
                UnityEngine.Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                UnityEngine.Debug.LogError("The ad failed to be shown.");
                break;
        }
    }

    // ADS

    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                UnityEngine.Debug.Log("The ad was successfully shown.");
                break;
            case ShowResult.Skipped:
                UnityEngine.Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                UnityEngine.Debug.LogError("The ad failed to be shown.");
                break;
        }
    }
}
