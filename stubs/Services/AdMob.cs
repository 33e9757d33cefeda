// Stand-in for the AdMob plug-in (interstitial ads): not rebuilt; a request makes an ad ready,
// displaying prints, uses it up and raises interstitialDismissingScreenEvent.
using System;

public static class AdMob
{
    // Test only: when set, requesting leaves no ad ready.
    public static bool noFill;
    public static bool interstitialReady;

    public static void requestInterstital(string androidAdUnitId, string iosAdUnitId)
    {
        interstitialReady = !noFill;
        Console.WriteLine("[AdMob] request interstitial " + androidAdUnitId + (noFill ? ": no fill" : ": ready"));
    }

    public static bool isInterstitalReady()
    {
        return interstitialReady;
    }

    public static void displayInterstital()
    {
        if (!interstitialReady)
        {
            Console.WriteLine("[AdMob] no interstitial ready");
            return;
        }
        interstitialReady = false;
        Console.WriteLine("[AdMob] interstitial shown");
        AdMobAndroidManager.RaiseInterstitialDismissingScreen();
    }
}

public static class AdMobAndroidManager
{
    public static event Action interstitialDismissingScreenEvent;

    internal static void RaiseInterstitialDismissingScreen()
    {
        interstitialDismissingScreenEvent?.Invoke();
    }
}
