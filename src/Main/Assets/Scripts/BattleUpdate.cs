/*
 * Drives every battle in battleList from Unity's Update: optional catch-up, then fixed steps from
 * accumulated frame time, then view interpolation. Init must run first; it puts the own battle at
 * index 0, which CatchUp follows, and clears leftover time.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 战斗驱动：BattleController 把它加在战场根节点上，按固定逻辑帧（BattleDefine.FrameLen）推进 Battle.Update，
/// 每个渲染帧再按余下的时间插值刷新单位位置。InnerUpdate 时（断线重连/续战的追帧）每帧尽快追到 LastFrameID。
/// Battle.GameResult disables it when the battle ends.
/// </summary>
public class BattleUpdate : MonoBehaviour
{
    /// <summary> 追帧：尽快跑到 BattleInfo.LastFrameID </summary>
    public bool InnerUpdate;
    public List<Battle> battleList = new List<Battle>();

    /// <summary> 一个渲染帧里最多跑的逻辑帧数（卡顿后不至于一次跑太多） </summary>
    public int MaxFramesPerUpdate = 8;
    /// <summary> 追帧时一个渲染帧里最多跑的逻辑帧数 </summary>
    public int MaxCatchUpFrames = 60;

    private float accumulator;

    public void Init(Battle battle, Battle opponentBattle)
    {
        battleList.Clear();
        battleList.Add(battle);
        if (opponentBattle != null)
        {
            battleList.Add(opponentBattle);
        }
        accumulator = 0;
    }

    public static float FrameSeconds
    {
        get { return (float)BattleDefine.FrameLen; }
    }

    void Update()
    {
        if (battleList.Count == 0)
        {
            return;
        }
        if (InnerUpdate)
        {
            CatchUp();
        }

        accumulator += Time.deltaTime;
        float frame = FrameSeconds;
        int steps = 0;
        while (accumulator >= frame && steps < MaxFramesPerUpdate)
        {
            accumulator -= frame;
            StepOnce();
            steps++;
            // Stops at once if a step disabled this component.
            if (!enabled)
            {
                break;
            }
        }
        // After a capped run the backlog is cut to one frame: with 0.05 s frames, a 1 s hitch runs
        // 8 steps, leaves 0.6 s, is cut to 0.05, and the view shows full interpolation instead of
        // running more frames later.
        if (steps == MaxFramesPerUpdate && accumulator > frame)
        {
            accumulator = frame;
        }
        float interpolation = Mathf.Clamp01(accumulator / frame);
        for (int i = 0; i < battleList.Count; i++)
        {
            var battle = battleList[i];
            if (battle.Inited && battle.Hero != null && battle.Hero.View != null)
            {
                battle.UpdateView(interpolation);
            }
        }
    }

    /// <summary> 所有战场各推进一个逻辑帧 </summary>
    public void StepOnce()
    {
        for (int i = 0; i < battleList.Count; i++)
        {
            var battle = battleList[i];
            // Battles already over are skipped, so in PvP the other battle keeps stepping.
            if (battle.IsOver)
            {
                continue;
            }
            battle.Update();
        }
    }

    void CatchUp()
    {
        var main = battleList[0];
        int target = main.BattleInfo.LastFrameID;
        int steps = 0;
        while (main.Frame < target && !main.IsOver && steps < MaxCatchUpFrames && enabled)
        {
            int before = main.Frame;
            StepOnce();
            steps++;
            // A paused battle does not advance its frame, so catch-up stops rather than spinning
            // up to the cap.
            if (main.Frame == before && main.Pause)
            {
                break;
            }
        }
    }
}
