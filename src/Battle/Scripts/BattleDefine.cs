/*
 * Holds fixed values shared by the battle code: render heights and ray length for scene placement,
 * fixed-point frame lengths, distances, intervals, skill limits and angle conversion factors.
 */
using System;
using UnityEngine;

/// <summary>
/// Battle globla data
/// </summary>
public struct BattleDefine
{
    public const float RayDist = 1000f;

    public const float PathY = 0.01f;

    public const float EffectY = 0.2f;

    public const float RangeY = 0.02f;

    /// <summary>
    /// Number of simulation frames per network frame, truncated and never below 1. If NetFrameLen
    /// were three times FrameLen it would be 3; a ratio under 1 truncates to 0 and becomes 1.
    /// </summary>
    public static int NetFrame { get { return Math.Max((int)(NetFrameLen / FrameLen), 1); } }

    public static Fix64 FrameLen = Fix64.FromRaw(273);
    public static Fix64 NetFrameLen = Fix64.FromRaw(819);
    public static Fix64 HitHeroDist = Fix64.FromRaw(2048);

    public static Fix64 UpdateInputInterval = (Fix64)15;

    public static Fix64 SkillCD = (Fix64)2;

    public static int MaxSkillCount = 10;
    /// <summary>
    /// 角度弧度转换值
    /// </summary>
    public static Fix64 Rad2Deg = Fix64.FromRaw(234683);
    public static Fix64 Deg2Rad = Fix64.FromRaw(71);

}
