// Stand-in for the Polymer ads SDK (Polymer.PolyADSDK): no rewarded ad is ever ready, and none is shown.
namespace Polymer
{
    public static class PolyADSDK
    {
        public static bool isRewardReady()
        {
            return false;
        }

        public static void showRewardAd(string placement)
        {
            UnityEngine.Debug.Log("PolyADSDK: no rewarded ad on this platform (" + placement + ")");
        }
    }
}
