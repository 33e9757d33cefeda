// Stand-in for Unity Analytics (UnityEngine.Cloud.Analytics): not rebuilt; StartSDK only prints.
using System;

namespace UnityEngine.Cloud.Analytics
{
    public static class UnityAnalytics
    {
        public static void StartSDK(string appId)
        {
            Console.WriteLine("[UnityAnalytics] StartSDK " + appId);
        }
    }
}
