/*
 * Collects player inputs per frame and passes them on. Record buffers an input in CurInput, or in
 * online PvP sends it to the server at once. SaveCurInput files the buffer under the current
 * frame, pushes every frame after LastFrameID to the PVE system, then moves LastFrameID up. The
 * public battle field must be set before these calls, because the constructor only stores the
 * BattleInfo.
 */
using System.Collections.Generic;
using SprotoType;

public class BattleRecord
{
    public struct Input
    {
        public InputType type;
        public List<int> args;
    }

    BattleInfo battleInfo = null;

    public Battle battle;

    public List<Input> CurInput;

    public Dictionary<int, List<Input>> Inputs = new Dictionary<int, List<Input>>();

    public BattleRecord(BattleInfo battleInfo)
    {
        this.battleInfo = battleInfo;
    }

    public void Record(InputType type, params int[] arg)
    {
        // Replays and finished battles record nothing.
        if (battle.BattleInfo.IsReplay || battle.IsOver)
        {
            return;
        }

        //pvp战斗需要发送协议记录输入操作记录
        if (battle.BattleInfo.IsPvp && !battle.BattleInfo.IsOffline)
        {
            // Online PvP inputs go straight to the server, tagged with the player's uid, and are
            // not kept in Inputs.
            PvpBattleUpdate.request request = new PvpBattleUpdate.request();
            request.one_input = new rep.PvpOneInput();
            request.one_input.uid = battleInfo.Playerinfo.uid;
            request.one_input.type = (int)type;//类型
            request.one_input.args = new List<long>();
            for (int i = 0; i < arg.Length; i++)
            {
                request.one_input.args.Add(arg[i]);
            }
            NetManager.Instance.SendToServer(request, (int)ProtoIndex.PvpBattleUpdate);
        }
        else
        {
            if (CurInput == null)
            {
                CurInput = new List<Input>();
            }

            var input = new Input();
            input.type = type;
            input.args = new List<int>();
            input.args.AddRange(arg);
            CurInput.Add(input);
        }
    }

    /// <summary>
    /// Returns null for frames with no recorded input.
    /// </summary>
    public List<Input> GetInput(int frameID)
    {
        if (Inputs.ContainsKey(frameID))
        {
            return Inputs[frameID];
        }

        return null;
    }

    public void SaveCurInput()
    {
        if (CurInput == null)
        {
            return;
        }

        // Dictionary.Add throws if this frame already has inputs, so save at most once per frame.
        Inputs.Add(battle.Frame, CurInput);
        CurInput = null;

        UpdateBattleInput();
    }

    private void UpdateBattleInput()
    {
        var frame = battle.Frame;
        var logId = battleInfo.LogID;
        Dictionary<long, rep.Input> input = new Dictionary<long, rep.Input>();

        foreach (var i in Inputs.Keys)
        {
            // Only frames newer than the last pushed one are sent, and int args are widened to
            // long.
            if (i > battleInfo.LastFrameID)
            {
                var ois = new List<rep.OneInput>();
                var iptL = Inputs[i];
                foreach (var ipt in iptL)
                {
                    var io = new rep.OneInput();
                    io.type = (int)ipt.type;
                    io.args = new List<long>();
                    for (int k = 0; k < ipt.args.Count; k++)
                    {
                        io.args.Add(ipt.args[k]);
                    }
                    ois.Add(io);
                }
                input.Add(i, new rep.Input() { frame_id = i, one_input = ois });
            }
        }

        if (BattleSystem.Instance.m_battle_type == BattleType.Pve && BattleSystem.Instance.m_check_point_battle != null)
        {
            if (battle.BattleInfo.IsInvade)
            {
                PveSystem.Instance.CSInvadeBattleUpdate(frame, input);
            }
            else
            {
                PveSystem.Instance.CSPveBattleUpdate(frame, input);
            }
        }
        // After this LastFrameID equals battle.Frame, the value that BattleInfo.IsAutoPlay
        // compares against.
        battleInfo.LastFrameID = battle.Frame;
    }

}
