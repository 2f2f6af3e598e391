/*
 * Flies a cloned UI icon between the x positions of two RectTransforms, with y fixed at zero. Init
 * picks the start and end points from the fly type and places the clone. It computes a midpoint
 * raised by YPos, plays the effect animation and starts the flight. Each frame Update counts
 * FlyTime down and calls DoFly, which adds SpringFly's per-frame step for the current stage. Once
 * FlyTime reaches zero, Update destroys the clone. FlyTime and both stage times must be set before
 * Init, and the stage windows assume FlyTime starts at 1.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Self types start at PosFrom and Enemy types at PosTo. SelfToSelf and EnemyToEnemy return to
/// their start, while the other two types end at the opposite point.
/// </summary>
public enum EnumFlyType
{
    SelfToSelf,
    SelfToEnemy,
    EnemyToEnemy,
    EnemyToSelf
}

public class FlyObj : MonoBehaviour
{
    public const float Epsilon = 0.0001f;

    public RectTransform PosFrom;
    public RectTransform PosTo;
    private Vector2 Vec_PosFrom;
    private Vector2 Vec_PosTo;
    public GameObject CloneObj;

    /// <summary>
    /// Counts down each frame while flying; the stage windows are measured against the range 1 to
    /// 0.
    /// </summary>
    public float FlyTime;

    private float FactorTime;
    public float FirstStageTime;
    public float SecondStageTime;
    public float YPos;
    public Animation SelfAnimation;

    public bool StartToFly;
    private bool ReachTarget;
    public EnumFlyType FlyType;
    private Vector3 MiddlePos;
    public Image Image_Icon;
    public Battle Battle;

	// Use this for initialization
	void Start ()
    {
    }
	
	// Update is called once per frame
	void Update ()
    {
	    if (StartToFly)
        {
            if (!ReachTarget)
            {
                FlyTime-=Time.deltaTime;
                DoFly(Time.deltaTime);
            }
        }
        if (ReachTarget)
        {
            // Destroys only CloneObj, not this component, and runs on every frame after arrival.
            DestroyObject(CloneObj);
        }
	}

    public void Init(EnumFlyType flyType,int id, Battle battle)
    {
        this.Battle = battle;
        switch (flyType)
        {
            case EnumFlyType.SelfToSelf:
            case EnumFlyType.SelfToEnemy:
                Vec_PosFrom = new Vector2(PosFrom.localPosition.x, 0);
                Vec_PosTo = new Vector2(PosTo.localPosition.x, 0);
                CloneObj.transform.rectTransform().localPosition = new Vector2(PosFrom.localPosition.x, 0);
                break;
            case EnumFlyType.EnemyToEnemy:
            case EnumFlyType.EnemyToSelf:
                // Enemy types swap the endpoints, so Vec_PosFrom holds PosTo's x.
                Vec_PosFrom = new Vector2(PosTo.localPosition.x, 0);
                Vec_PosTo = new Vector2(PosFrom.localPosition.x, 0);
                CloneObj.transform.rectTransform().localPosition = new Vector2(PosTo.localPosition.x, 0);
                break;
            default:
                break;           
        }        
        // Apex of the arc: halfway between the endpoints, lifted by YPos.
        MiddlePos = (Vec_PosFrom + Vec_PosTo) / 2 + new Vector2(0, YPos);        
        CloneObj.gameObject.SetActive(true);
        ReachTarget = false;
        StartToFly = true;
        FlyType = flyType;
        FactorTime = 1f;
        SelfAnimation.wrapMode = WrapMode.Once;
        SelfAnimation.Play("PvpItemEffect");
        Image_Icon.sprite = UIManager.GetSprite(ResManager.Config.GetPropById(id).Icon);
    }

    public void DoFly(float elapsed)
    {
        // Stage one eases from the start to the apex over 1 - FirstStageTime, using 1 - FlyTime as
        // the time elapsed.
        if (FlyTime > FirstStageTime * FactorTime && FlyTime < 1f * FactorTime)
        {
            CloneObj.transform.rectTransform().localPosition = CloneObj.transform.rectTransform().localPosition +
                SpringFly(Vec_PosFrom, MiddlePos, (1f - FirstStageTime) * FactorTime, 1f * FactorTime - FlyTime, elapsed);
        }

        // Between SecondStageTime and FirstStageTime the clone holds still at the apex.
        if (FlyTime > SecondStageTime * FactorTime && FlyTime < FirstStageTime * FactorTime)
        {}

        // Stage two eases from the apex to its end point, with elapsed growing from zero as
        // FlyTime drops below SecondStageTime.
        if (FlyTime < SecondStageTime * FactorTime && FlyTime > 0f)
        {
            switch (FlyType)
            {
                case EnumFlyType.SelfToSelf:
                    CloneObj.transform.rectTransform().localPosition = CloneObj.transform.rectTransform().localPosition +
                        SpringFly(MiddlePos, Vec_PosFrom, SecondStageTime * FactorTime, SecondStageTime * FactorTime - FlyTime, elapsed);
                    break;
                case EnumFlyType.SelfToEnemy:

                    CloneObj.transform.rectTransform().localPosition = CloneObj.transform.rectTransform().localPosition +
                        SpringFly(MiddlePos, Vec_PosTo, SecondStageTime * FactorTime, SecondStageTime * FactorTime - FlyTime, elapsed);
                    break;
                case EnumFlyType.EnemyToEnemy:
                    CloneObj.transform.rectTransform().localPosition = CloneObj.transform.rectTransform().localPosition +
                       SpringFly(MiddlePos, Vec_PosFrom, SecondStageTime * FactorTime, SecondStageTime * FactorTime - FlyTime, elapsed);
                    break;
                case EnumFlyType.EnemyToSelf:
                    CloneObj.transform.rectTransform().localPosition = CloneObj.transform.rectTransform().localPosition +
                        SpringFly(MiddlePos, Vec_PosTo, SecondStageTime * FactorTime, SecondStageTime * FactorTime - FlyTime, elapsed);
                    break;
                default:
                    break;
            }
        }

        if (FlyTime <= 0f)
        {
            ReachTarget = true;
        }
    }

    /// <summary>
    /// Returns a displacement, not a position. The eased progress is f(t) = t - sin(2πt)/(2π),
    /// which rises from 0 to 1 with zero slope at both ends.
    /// </summary>
    public Vector3 SpringFly(Vector3 startPosition,Vector3 targetPosition, float totalTime, float elapsed,float deltaTime)
    {
        float lastAdd = 1;
        float currentTimeAdd = 1;
        float currentTime = 1;
        float lastTime = 1;
        // Outside the stage's time span there is no movement.
        if (elapsed <= 0)
        {
            return Vector3.zero;
        }

        if (elapsed >= totalTime)
        {
            return Vector3.zero;
        }

        currentTimeAdd = elapsed/totalTime;
        currentTime = currentTimeAdd * 2 * Mathf.PI;
        currentTimeAdd = elapsed / totalTime - Mathf.Sin(currentTime) / (2 * Mathf.PI);

        lastTime = (elapsed + deltaTime)/totalTime;
        lastTime = lastTime*2*Mathf.PI;
        lastAdd = (elapsed + deltaTime) / totalTime - Mathf.Sin(lastTime) / (2 * Mathf.PI);
        // This is the distance multiplied by f(t1) - f(t0). For example, with total 1, elapsed 0.5
        // and deltaTime 0.1, f(0.6) ≈ 0.694 and f(0.5) = 0.5, so the clone moves about 0.194 of
        // the span.
        return (targetPosition - startPosition) * (lastAdd - currentTimeAdd);
    }
}
