// Stand-in for Unity IAP: the only way a purchase can succeed here is a test approving it beforehand; game code never calls this.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public static class TestStore
    {
        private static readonly List<string> s_approved = new List<string>();

        // the next purchase of productId is paid, as if the user had paid in the store
        public static void ApproveNextPurchase(string productId)
        {
            s_approved.Add(productId);
        }

        internal static bool TakeApproval(string productId)
        {
            return s_approved.Remove(productId);
        }
    }
}
