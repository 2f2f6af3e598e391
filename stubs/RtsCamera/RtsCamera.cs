// Stand-in for the RTS Camera asset (RtsCamera): orbits the camera around LookAt at Distance, Tilt and Rotation, following a target if set.
using System;
using UnityEngine;

public class RtsCamera : MonoBehaviour
{
    public Vector3 LookAt;
    public float Distance = 20;
    public float Rotation = 0;
    public float Tilt = 45;

    public Vector3 MinBounds;
    public Vector3 MaxBounds;
    public float MinDistance = 4;
    public float MaxDistance = 64;
    public float MinTilt = 0;
    public float MaxTilt = 89;
    public float MinRotaion = -180;
    public float MaxRotation = 180;

    public bool Smoothing = true;
    public float MoveDampening = 5;

    public Transform FollowTarget;
    public bool TargetVisbilityViaPosition;

    private Vector3 currentLookAt;
    private bool hasCurrent;

    public void Follow(Transform followTarget, bool snap)
    {
        FollowTarget = followTarget;
        if (followTarget != null && snap)
            JumpTo(followTarget.position, true);
    }

    public void EndFollow()
    {
        FollowTarget = null;
    }

    public void JumpTo(Vector3 toPosition, bool snap)
    {
        LookAt = toPosition;
        if (snap)
        {
            currentLookAt = ClampBounds(toPosition);
            hasCurrent = true;
        }
    }

    void LateUpdate()
    {
        if (FollowTarget != null)
            LookAt = FollowTarget.position;
        LookAt = ClampBounds(LookAt);
        Distance = Clamp(Distance, MinDistance, MaxDistance);
        Tilt = Clamp(Tilt, MinTilt, MaxTilt);

        if (!hasCurrent || !Smoothing)
        {
            currentLookAt = LookAt;
            hasCurrent = true;
        }
        else
        {
            float t = Math.Min(1f, MoveDampening * Time.unscaledDeltaTime);
            currentLookAt = new Vector3(currentLookAt.x + (LookAt.x - currentLookAt.x) * t,
                currentLookAt.y + (LookAt.y - currentLookAt.y) * t,
                currentLookAt.z + (LookAt.z - currentLookAt.z) * t);
        }

        // camera sits Distance back from the look-at point, raised by Tilt, turned by Rotation about the vertical
        double tilt = Tilt * Math.PI / 180;
        double rot = Rotation * Math.PI / 180;
        double horizontal = Distance * Math.Cos(tilt);
        transform.position = new Vector3((float)(currentLookAt.x - horizontal * Math.Sin(rot)),
            (float)(currentLookAt.y + Distance * Math.Sin(tilt)),
            (float)(currentLookAt.z - horizontal * Math.Cos(rot)));
        transform.rotation = Quaternion.Euler(new Vector3(Tilt, Rotation, 0));
    }

    private static float Clamp(float v, float min, float max)
    {
        return v < min ? min : (v > max ? max : v);
    }

    private Vector3 ClampBounds(Vector3 p)
    {
        // bounds left at zero mean unbounded
        if (MinBounds.x == 0 && MinBounds.y == 0 && MinBounds.z == 0 && MaxBounds.x == 0 && MaxBounds.y == 0 && MaxBounds.z == 0)
            return p;
        return new Vector3(Clamp(p.x, MinBounds.x, MaxBounds.x), Clamp(p.y, MinBounds.y, MaxBounds.y), Clamp(p.z, MinBounds.z, MaxBounds.z));
    }
}
