// Stand-in for Unity IAP (UnityEngine.Purchasing.UnityPurchasing): the store answers on the next frame; it knows the products but bills nothing, so every purchase fails unpaid.
namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            BillingStore store = new BillingStore(listener, builder.Definitions);
            PurchasingCallbacks.Post(store.Initialized);
        }
    }
}
