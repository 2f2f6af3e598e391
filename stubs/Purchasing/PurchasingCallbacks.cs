// Stand-in for Unity IAP: the store's answers are delivered on the next frame by a hidden component, as the real store answers asynchronously.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class PurchasingCallbacks : MonoBehaviour
    {
        private static readonly List<Action> s_queue = new List<Action>();
        private static PurchasingCallbacks s_instance;

        internal static void Post(Action action)
        {
            if (s_instance == null)
            {
                // the deliverer was destroyed with everything else (the engine was reset): its answers went with it
                if (!ReferenceEquals(s_instance, null))
                    s_queue.Clear();
                GameObject go = new GameObject("[UnityPurchasing]");
                Object.DontDestroyOnLoad(go);
                s_instance = go.AddComponent<PurchasingCallbacks>();
            }
            s_queue.Add(action);
        }

        void Update()
        {
            if (s_queue.Count == 0)
                return;
            Action[] due = s_queue.ToArray();
            s_queue.Clear();
            foreach (Action a in due)
                a();
        }
    }
}
