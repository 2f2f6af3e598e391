/*
 * Drives a health bar made of a green fill and a red fill. The green fill jumps to the new ratio
 * at once. The red fill follows only after 0.5 seconds without a new update, so recent damage
 * stays visible for a moment. The bar also hides itself once HiddenTime passes without a call to
 * UpdateBlood. Each call to UpdateBlood restarts both timers.
 */
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;

public class BloodBar : MonoBehaviour
{

	Image mBloodgreen;
	Image mBloodred;
    float mBeforeBlood;
    float mBeforBloodMax;
	private float mRedBloodTimeShow = 0.5f;
	private float mRedBloodTimeLeft;
	private bool mIsCountRed;
    private float mHiddenTime = 3f;
    private float mHiddenTimeLeft;
    private bool mIsShow;
    public float HiddenTime
    {
        get { return mHiddenTime; }
        set { mHiddenTime = value; }
    }

	void Update(){
		if (mRedBloodTimeLeft > 0) {
			mRedBloodTimeLeft -= Time.deltaTime;
		}
		// The red fill catches up to the last ratio only once the delay has run out after the most
		// recent update.
		if (mIsCountRed && mRedBloodTimeLeft <= 0) {
            mBloodred.fillAmount = mBeforeBlood / mBeforBloodMax;
			mIsCountRed = false;
		}
        if (mHiddenTimeLeft > 0)
        {
            mHiddenTimeLeft -= Time.deltaTime;
        }
        // After HiddenTime seconds without an update, the bar deactivates itself, and mIsShow lets
        // the next update show it again.
        if (mIsShow && mHiddenTimeLeft <=0 )
        {
            gameObject.SetActive(false);
            mIsShow = false;
        }
	}

	void Awake(){
		mBloodgreen = transform.FindChild ("green").GetComponent<Image> ();
		mBloodred = transform.FindChild ("red").GetComponent<Image> ();
	}

	public void UpdateBlood(float blood,int bloodMax){
        if (!mIsShow)
        {
            mIsShow = true;
            gameObject.SetActive(true);
        }
        // At zero or less blood, the bar is hidden at once but mIsShow stays true; Init resets the
        // flag.
        if (blood <= 0)
        {
            gameObject.SetActive(false);
        }

        // Example: blood 30 with a bloodMax of 120 sets the green fill to 0.25.
        mBloodgreen.fillAmount = blood / bloodMax;
        mBeforeBlood = blood;
        mBeforBloodMax = bloodMax;
		mRedBloodTimeLeft = mRedBloodTimeShow;
        mHiddenTimeLeft = mHiddenTime;
		mIsCountRed = true;
	}

    public void Init()
    {
        mIsShow = false;
    }

}
