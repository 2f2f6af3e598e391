using System;
using UnityEngine;

// Rewarded ads: an ads button (AdsButton) leaves here what to grant, the ads SDK's answer grants it once.
// The SDK calls back by message on this object: OnRewardAdCompleted when the ad was watched to the end,
// OnRewardAdFailed when it was closed early or could not be shown.
public class AdsController : MonoBehaviour
{
    private static AdsController mInstance;

    // what the rewarded ad being shown grants
    public Action Action_AdsButton;

    public static AdsController Instance
    {
        get
        {
            if (mInstance == null)
            {
                GameObject go = new GameObject("AdsController");
                DontDestroyOnLoad(go);
                mInstance = go.AddComponent<AdsController>();
            }
            return mInstance;
        }
    }

    void Awake()
    {
        mInstance = this;
    }

    public void OnRewardAdCompleted(string placement)
    {
        Debug.Log("OnRewardAdCompleted : " + placement);
        Action reward = Action_AdsButton;
        Action_AdsButton = null;
        if (reward != null)
        {
            reward();
        }
    }

    public void OnRewardAdFailed(string placement)
    {
        Debug.Log("OnRewardAdFailed : " + placement);
        Action_AdsButton = null;
    }
}
