/*
 * Shows a full-screen interstitial ad, trying a cached Chartboost ad first and falling back to
 * AdMob, and tells the caller through a one-shot callback whether an ad was shown. Start picks the
 * Chartboost credentials for the build, requests an AdMob ad, initialises Chartboost, caches one
 * ad and subscribes to Chartboost's finish event. ShowInterstitial stores the callback. The finish
 * handlers call it with true and clear it, while the no-ad path calls it with false at once. Both
 * show paths reset the "adPlayCount" pref to 0.
 */
using UnityEngine;

public class AdManager : MonoBehaviour
{
    const string NONE = "None";
    const string REWARD_VIDEO = "Video";
    
    public string androidChartboostAppId;
    public string androidChartboostAppSignature;
    public string androidAdMobId;
    
    public string iosChartboostAppId;
    public string iosChartboostAppSignature;
    public string iosAdMobId;

	public string amazonChartboostAppId;
	public string amazonChartboostAppSignature;

    string currentChartboostAppId;
    string currentChartboostAppSignature;
    
    System.Action<bool> interstitialFinished;

    void Start()
    {
        // Amazon builds use the Amazon Chartboost credentials; every other build uses the Android
        // ones.
        currentChartboostAppId = SMFBuildSettings.amazon ? amazonChartboostAppId : androidChartboostAppId;
        currentChartboostAppSignature = SMFBuildSettings.amazon ? amazonChartboostAppSignature : androidChartboostAppSignature;

        AdMob.requestInterstital(androidAdMobId, iosAdMobId);

        ChartboostAndroid.init(currentChartboostAppId, currentChartboostAppSignature, true);
        // Caching under the NONE location lets hasCachedInterstitial succeed on an early
        // ShowInterstitial call.
        ChartboostAndroid.cacheInterstitial(NONE);

		// Subscribed once for the component's lifetime, while the AdMob handler is added for each
		// display.
		ChartboostAndroidManager.didFinishInterstitialEvent += ChartboostInterstitialFinished;
    }

    public void ShowInterstitial(System.Action<bool> interStitialFinishedCallback)
    {
        // A later call replaces any callback still waiting, so only the latest caller is notified.
        interstitialFinished = interStitialFinishedCallback;

        if (ChartboostAndroid.hasCachedInterstitial(NONE))
        {
            PlayerPrefs.SetInt("adPlayCount", 0);

            ChartboostAndroid.showInterstitial(NONE);
            return;
        }
        
        if (AdMob.isInterstitalReady())
        {
            PlayerPrefs.SetInt("adPlayCount", 0);

            // Refills Chartboost's cache while AdMob is showing, so the next call can use
            // Chartboost.
            ChartboostAndroid.cacheInterstitial(NONE);

            // Added just before display and removed in the handler, so each AdMob showing fires
            // the callback once.
            AdMobAndroidManager.interstitialDismissingScreenEvent += AdMobInterstitialFinished;

            AdMob.displayInterstital();

            return;
        }
        
        // Neither network had an ad ready, so both are asked again in case a later call can show
        // one.
        ChartboostAndroid.cacheInterstitial(NONE);
        AdMob.requestInterstital(androidAdMobId, iosAdMobId);

        // The callback is reported false and cleared, so no later finish event fires it.
        if (interstitialFinished != null)
        {
            interstitialFinished(false);
            interstitialFinished = null;
        }

    }

    void AdMobInterstitialFinished()
    {
        AdMobAndroidManager.interstitialDismissingScreenEvent -= AdMobInterstitialFinished;
        if (interstitialFinished != null)
        {
            interstitialFinished(true);
            interstitialFinished = null;
        }
    }

	void ChartboostInterstitialFinished (string location, string reason)
    {
        if (interstitialFinished != null)
        {
            interstitialFinished(true);
            interstitialFinished = null;
        }
        // Re-caches after each Chartboost display so the next one is ready.
        ChartboostAndroid.cacheInterstitial(NONE);
    }
}
