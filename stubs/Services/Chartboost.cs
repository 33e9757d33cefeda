// Stand-in for the Chartboost Android plug-in (interstitial ads): not rebuilt; caching makes an ad
// ready at a location, showing prints, uses it up and raises didFinishInterstitialEvent.
using System;
using System.Collections.Generic;

public static class ChartboostAndroid
{
    // Test only: when set, caching leaves no ad ready.
    public static bool noFill;
    public static HashSet<string> cachedLocations = new HashSet<string>();

    public static void init(string appId, string appSignature, bool shouldRequestInterstitialsInFirstSession)
    {
        Console.WriteLine("[ChartboostAndroid] init " + appId);
    }

    public static void cacheInterstitial(string location)
    {
        if (noFill)
            cachedLocations.Remove(location);
        else
            cachedLocations.Add(location);
        Console.WriteLine("[ChartboostAndroid] cache interstitial " + location + (noFill ? ": no fill" : ": ready"));
    }

    public static bool hasCachedInterstitial(string location)
    {
        return cachedLocations.Contains(location);
    }

    public static void showInterstitial(string location)
    {
        if (!cachedLocations.Remove(location))
        {
            Console.WriteLine("[ChartboostAndroid] no interstitial cached at " + location);
            return;
        }
        Console.WriteLine("[ChartboostAndroid] interstitial shown at " + location);
        ChartboostAndroidManager.RaiseDidFinishInterstitial(location, "closed");
    }
}

public static class ChartboostAndroidManager
{
    public static event Action<string, string> didFinishInterstitialEvent;

    internal static void RaiseDidFinishInterstitial(string location, string reason)
    {
        didFinishInterstitialEvent?.Invoke(location, reason);
    }
}
