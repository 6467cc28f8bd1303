// A plain stand-in for the Unity Ads service (UnityEngine.Advertisements): no ad network is reached.
// After Initialize every placement asked about is ready, and Show plays a rewarded ad to its end at once.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public interface IUnityAdsListener
    {
        void OnUnityAdsReady(string placementId);
        void OnUnityAdsDidError(string message);
        void OnUnityAdsDidStart(string placementId);
        void OnUnityAdsDidFinish(string placementId, ShowResult showResult);
    }

    public static class Advertisement
    {
        static readonly List<IUnityAdsListener> listeners = new List<IUnityAdsListener>();
        static readonly HashSet<string> placements = new HashSet<string>();
        static bool initialized;

        public static void Initialize(string gameId, bool testMode)
        {
            initialized = true;
            // Only placements already passed to IsReady are announced, all at once; the real
            // service reports each one as its ads load.
            foreach (string placementId in placements.ToList())
            {
                foreach (IUnityAdsListener listener in listeners.ToList()) listener.OnUnityAdsReady(placementId);
            }
        }

        public static void AddListener(IUnityAdsListener listener) { listeners.Add(listener); }

        public static void RemoveListener(IUnityAdsListener listener) { listeners.Remove(listener); }

        public static bool IsReady(string placementId)
        {
            placements.Add(placementId);
            return initialized;
        }

        public static void Show(string placementId)
        {
            foreach (IUnityAdsListener listener in listeners.ToList()) listener.OnUnityAdsDidStart(placementId);
            foreach (IUnityAdsListener listener in listeners.ToList()) listener.OnUnityAdsDidFinish(placementId, ShowResult.Finished);
        }
    }
}
