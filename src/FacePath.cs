/*
 * Turns an object, or its child named "Rotate" if one exists, to face along a battle path each
 * time the object is enabled. The path lookup searches every battle held by the BattleUpdate,
 * which is found lazily.
 */
using UnityEngine;

public class FacePath : MonoBehaviour {

    Transform rotateTr;
    void Awake()
    {
        GameObject go = XUtility.FindGameObjectInChildrenRecursively(gameObject, "Rotate");
        if (go != null)
        {
            rotateTr = go.transform;
        }
        else
        {
            rotateTr = transform;
        }
    }

	public void OnEnable ()
    {
        FacePos(GetPathPos());
	}

    /// <summary>
    /// Looked up lazily: first on the object named "BattleRoot", then in the parents. If neither
    /// yields one, the lookup is retried on the next access.
    /// </summary>
    BattleUpdate battleUpdate;
    BattleUpdate BattleUpdate
    {
        get
        {
            if (battleUpdate == null)
            {
                GameObject go = GameObject.Find("BattleRoot");
                if (go != null)
                {
                    battleUpdate = go.GetComponent<BattleUpdate>();
                }
            }
            if (battleUpdate == null)
            {
                battleUpdate = GetComponentInParent<BattleUpdate>();
            }
            
            return battleUpdate;
        }
    }

    /// <summary>
    /// Compares the object against path points 1 to ValidEndIndex on the x/z plane and finds the
    /// nearest point. It returns the point just before that one. Example: if point 5 is nearest,
    /// point 4 is returned. Path x and y map to world x and z. With no BattleUpdate, it returns the
    /// origin.
    /// </summary>
    Vector2 GetPathPos()
    {
        if (this.BattleUpdate == null)
        {
            return Vector3.zero;
        }

        float min = float.MaxValue;
        Vector2 self = new Vector2(transform.position.x, transform.position.z);
        Vector2 result = Vector2.zero;
        for (int j = 0; j < this.BattleUpdate.battleList.Count; j++)
        {
            Battle battle = this.BattleUpdate.battleList[j];
            var path = battle.Map.Path;
            for (int i = 1; i <= battle.Map.ValidEndIndex; ++i)
            {
                Vector2 pos = new Vector2(path[i].x, path[i].y);
                float sqrMagnitude = Vector2.SqrMagnitude(self - pos);
                if (min > sqrMagnitude)
                {
                    min = sqrMagnitude;
                    result = new Vector2(path[i - 1].x, path[i - 1].y);
                }
            }
        }
        return result;
    }

    void FacePos(Vector2 pos)
    {
        Vector2 self = new Vector2(transform.position.x, transform.position.z);
        Vector2 path = pos;
        Vector2 dir = path - self;
        // The y rotation is 90 minus the direction angle. Example: a direction of (1, 0) gives an
        // angle of 0 and a y of 90; a direction of (0, 1) gives a y of 0. The x of 270 keeps the
        // fixed tilt.
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        rotateTr.eulerAngles = new Vector3(270, 90 - angle, 0);
    }
}
