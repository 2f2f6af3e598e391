/*
 * Shakes the battle camera by swinging RtsCamera.Tilt around its starting value, with swings that
 * shrink in size and last longer each time. After TimeLength seconds it restores the tilt and
 * removes itself. Start records the original tilt. Each Update calls Quake, which starts a new
 * swing once the current one has run Frequency seconds, multiplies Frequency by Damping, and eases
 * the tilt toward the swing's target with SpringFly.
 */
using UnityEngine;

public class XShake : MonoBehaviour {

    public Battle battle;

    public RtsCamera RCamera;

    public float TimeLength = 1.5f; //持续时间

    public float ShakeRange = 2f;   //晃动幅度

    public float Frequency = 0.05f;//每次晃动时间间隔 每次执行后相应增大
    public float Damping = 1.15f;   //晃动频率衰减系数

    private float mOrigin;
    public float mElapse;

    public const float Epsilon = 0.0001f;

    private float mSpringStart;         //摄像机晃动起始位置（倾角）
    private float mSpringTarget;        //摄像机晃动目标位置（倾角）
    private float mSpringTime;          //记录两次晃动开始的时间差

    private float mLastShakeTime = -20f;

    // Use this for initialization
    void Start() {
        transform.position = Vector3.zero;

        RCamera = battle.GameCamera.GetComponent<RtsCamera>();
        mOrigin = RCamera.Tilt;
        mElapse = 0;
    }

    // Update is called once per frame
    void Update() {
        Quake();
    }

    private void Quake() {
        //晃动结束时 相机复原
        if (mElapse >= TimeLength) {

            RCamera.Tilt = mOrigin;
            // Destroy(this) removes only this component, not its GameObject.
            Destroy(this);
            return;
        }
        //两次晃动的时间差达到Frequency 或 尚未开始晃动 即开始下一次晃动
        if (mSpringTime >= Frequency || RealEqual(mSpringTime, 0f)) {
            // Example: swings last 0.05 s, then 0.0575 s, then about 0.066 s.
            Frequency *= Damping;
            mLastShakeTime = Time.time;

            // The amplitude falls along a quarter cosine, from ShakeRange at the start to 0 at
            // TimeLength; halfway it is cos(π/4)·2 ≈ 1.41.
            float ys_temp = Mathf.Cos(mElapse / TimeLength * Mathf.PI / 2) * ShakeRange;        //单次晃动振幅
            // Flipping the sign when the tilt is above the origin makes each swing cross to the
            // other side.
            if (RCamera.Tilt > mOrigin)//根据当前倾角与原倾角朝向 来定义晃动后摄像机朝向
            {
                ys_temp = -ys_temp;
            }

            //定义两次晃动之间的出始位置和目标位置
            mSpringStart = RCamera.Tilt;
            mSpringTarget = mOrigin + ys_temp;

            //重新记录时间差
            mSpringTime = 0f;
        }

        RCamera.Tilt = SpringFly(mSpringStart, mSpringTarget, Frequency, mSpringTime);
        if (transform.position == Vector3.zero) {
            SpringFly(mSpringStart, mSpringTarget, Frequency, mSpringTime);
        }
        mElapse += Time.deltaTime;
        mSpringTime += Time.deltaTime;
    }

    public static bool RealEqual(float a, float b) {
        return (a - b) > -Epsilon && (a - b) < Epsilon;
    }

    public static float RandomChoose(float v1, float v2) {
        // Range on ints excludes the upper bound, so each argument is returned with equal chance.
        int temp = UnityEngine.Random.Range(0, 2);
        if (temp == 0)
            return v1;

        return v2;
    }

    /// <summary>
    /// Eases from start to target over totalTime with t − sin(2πt)/(2π), which has zero slope at
    /// both ends; at t = 0.5 it returns the midpoint.
    /// </summary>
    public static float SpringFly(float startPosition, float targetPosition, float totalTime, float elapsed) {
        if (elapsed <= 0) {
            return startPosition;
        }
        if (elapsed >= totalTime) {
            return targetPosition;
        }

        float t = elapsed / totalTime;
        float temp = t * 2 * Mathf.PI;
        t = t - Mathf.Sin(temp) / 2 / Mathf.PI;
        return (targetPosition - startPosition) * t + startPosition;
    }
}
