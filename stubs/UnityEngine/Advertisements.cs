// Stand-in for the Unity Ads service: ready once initialised; Show prints what a person would see and reports Advertisement.NextResult at once.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished,
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        // Stand-in setting: the result the next shown ad reports (tests change it).
        public static ShowResult NextResult = ShowResult.Finished;

        static Advertisement()
        {
            Engine.Resetting += () => isInitialized = false;
        }

        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode = false) => isInitialized = true;

        public static bool IsReady(string placementId = null) => isInitialized;

        public static void Show(string placementId = null, ShowOptions showOptions = null)
        {
            var result = isInitialized ? NextResult : ShowResult.Failed;
            Console.WriteLine("[Ads] rewarded ad shown: " + result);
            showOptions?.resultCallback?.Invoke(result);
        }
    }
}
