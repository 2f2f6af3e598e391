// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK.GameAnalytics): analytics calls do nothing.
namespace GameAnalyticsSDK
{
    public class GameAnalytics
    {
        public static void SetCustomId(string customId)
        {
        }
    }
}
