using UnityEngine;

/// <summary>
/// 刚体类
/// </summary>
public class Body
{
    /// <summary>
    /// 位置信息
    /// </summary>
    public FixVector3 Pos;
    /// <summary>
    /// Position is fixed-point; rotations are Unity floating-point Quaternion values.
    /// </summary>
    public FixVector3 LastPos;
    public Quaternion LastRotation;
    public Quaternion Roation;
}
