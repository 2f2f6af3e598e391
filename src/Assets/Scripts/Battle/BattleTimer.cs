/*
 * Schedules callbacks a number of battle frames ahead with a hierarchical timing wheel. Expiries
 * inside the current 256-frame window sit in nearTimerNodes, and later ones go to one of four
 * 64-slot levels chosen by which high bits of the expiry differ from index. Each Update runs the
 * current slot and advances index. Whenever the low 8 bits wrap to zero, it moves one level slot
 * down through AddTimerNode, then runs the new slot. Removal only clears a node's callbacks.
 */
using System.Collections.Generic;

public class TimerNode
{
    public uint ExpireTick;

    public OnTimeOutWithArgs CallbackWithArgs;
    public OnTimeOut Callback;

    public object[] UserData;
}

/// <summary>
/// 战斗定时器
/// </summary>
public class BattleTimer
{
    /// <summary>
    /// Near wheel: 1 &lt;&lt; 8 = 256 slots with index masked by 255; each level below has 64 slots
    /// with mask 63.
    /// </summary>
    public const int TimeNearShift = 8;
    public const int TimeNearNum = 1 << TimeNearShift;
    public const int TimeNearMask = TimeNearNum - 1;

    public const int TimeLevelShift = 6;
    public const int TimeLevelNum = 1 << TimeLevelShift;
    public const int TimeLevelMask = TimeLevelNum - 1;

    private LinkedList<TimerNode>[] nearTimerNodes;
    private uint index = 0;

    private LinkedList<TimerNode>[][] levelTimerNodes = new LinkedList<TimerNode>[4][];

    public BattleTimer()
    {
        nearTimerNodes = new LinkedList<TimerNode>[TimeNearNum];
        for (int i = 0; i < TimeNearNum; ++i)
        {
            nearTimerNodes[i] = new LinkedList<TimerNode>();
        }

        for (int i = 0; i < levelTimerNodes.Length; ++i)
        {
            levelTimerNodes[i] = new LinkedList<TimerNode>[TimeLevelNum];
        }

        for (int i = 0; i < levelTimerNodes.Length; ++i)
        {
            for (int j = 0; j < TimeLevelNum; ++j)
            {
                levelTimerNodes[i][j] = new LinkedList<TimerNode>();
            }
        }
    }

    private TimerNode AddTimer(uint time, OnTimeOutWithArgs callback, params object[] userData)
    {
        // A delay of 0 becomes 1, so the expiry always falls after the current tick.
        if (time == 0)
        {
            time = 1;
        }

        var exp = index + time;
        TimerNode timerNode = new TimerNode() { ExpireTick = exp, CallbackWithArgs = callback, UserData = userData, Callback = null };
        AddTimerNode(timerNode);
        return timerNode;
    }

    private TimerNode AddTimer(uint time, OnTimeOut callback)
    {
        if (time == 0)
        {
            time = 1;
        }

        var exp = index + time;
        TimerNode timerNode = new TimerNode() { ExpireTick = exp, CallbackWithArgs = null, UserData = null, Callback = callback };
        AddTimerNode(timerNode);
        return timerNode;
    }

    /// <summary>
    /// 等待下一帧执行
    /// </summary>
    /// <param name="callback"></param>
    /// <returns></returns>
    public TimerNode NextFrame(OnTimeOut callback)
    {
        return AddTimer(1, callback);
    }

    /// <summary>
    /// 多个定时器给 RemoveTimer 的话可能会不准确 
    /// </summary>
    /// <param name="time"></param>
    /// <param name="callback"></param>
    /// <param name="userData"></param>
    /// <returns></returns>
    public TimerNode TimeOut(Fix64 time, OnTimeOutWithArgs callback, params object[] userData)
    {
        // Converts time to whole frames by dividing by BattleDefine.FrameLen and truncating;
        // anything under one frame becomes 0 and then 1.
        var t = (uint)(time / BattleDefine.FrameLen);//转化为帧数
        return AddTimer(t, callback, userData);
    }

    public TimerNode TimeOut(Fix64 time, OnTimeOut callback)
    {
        var t = (uint)(time / BattleDefine.FrameLen);//转化为帧数
        return AddTimer(t, callback);
    }
    
    private void AddTimerNode(TimerNode node)
    {
        // Removed nodes are not re-inserted, so cascading drops them.
        if (node.Callback == null && node.CallbackWithArgs == null)
        {
            return;
        }

        var exp = node.ExpireTick;

        // Matching bits above the low 8 means the expiry is in the current 256-frame window: index
        // 10 and expiry 15 go to near slot 15.
        if ((exp | TimeNearMask) == (index | TimeNearMask))
        {
            nearTimerNodes[exp & TimeNearMask].AddLast(node);
        }
        else
        {
            var timeShift = TimeNearShift;
            // Level i holds expiries that share the bits above 14 + 6i with index, slotted by the
            // next 6 bits: index 250 and expiry 260 land in level 0, slot 1.
            for (int i = 0; i < 4; ++i)
            {
                var mask = (1 << (timeShift + TimeLevelShift)) - 1;
                if ((int)(exp | mask) == (int)(index | mask))
                {
                    levelTimerNodes[i][(exp >> timeShift) & TimeLevelMask].AddLast(node);
                    break;
                }
                timeShift += TimeLevelShift;
            }
        }
    }

    /// <summary>
    /// 定时器执行回调
    /// </summary>
    private void TimerExecute()
    {
        var cur = index & TimeNearMask;
        LinkedList<TimerNode> timerNodes = nearTimerNodes[cur];
        if (timerNodes.Count == 0)
        {
            return;
        }

        // The slot gets a new list before dispatch, so callbacks that add timers do not change the
        // list being walked.
        nearTimerNodes[cur] = new LinkedList<TimerNode>();//执行完，定时器就清空了，后面重新添加空的链表

        DispatchAll(timerNodes);
    }

    /// <summary>
    /// 定时器推移
    /// </summary>
    private void TimerShift()
    {
        index += 1;//帧数递增

        var time = index;

        var id = time & TimeNearMask; //重新计算当前的cur

        // Higher levels are checked only when the low 8 bits roll over to 0.
        if (id != 0)
        {
            return;
        }

        time = time >> TimeNearShift;
        //这个循环是遍历两个链表的数组里的链表
        for (int i = 0; i < 4; ++i)
        {
            // Cascades the lowest level whose 6-bit digit is non-zero: at index 256 the digit is
            // 1, so level 0 slot 1 is re-added and expiry 260 falls into near slot 4.
            id = time & TimeLevelMask;
            if (id == 0)
            {
                time = time >> TimeLevelShift;
                continue;
            }

            ReAddAll(levelTimerNodes[i], id);
            break;
        }
    }

    /// <summary>
    /// 重新加入timer
    /// </summary>
    /// <param name="nodesArr"></param>
    /// <param name="id"></param>
    private void ReAddAll(LinkedList<TimerNode>[] nodesArr, long id)
    {
        LinkedList<TimerNode> timerNodes = nodesArr[id];
        if (timerNodes.Count == 0)
        {
            return;
        }

        nodesArr[id] = new LinkedList<TimerNode>();

        foreach (var tNode in timerNodes)
        {
            AddTimerNode(tNode);
        }
    }

    public void Update()
    {
        // Run, advance, run: a NextFrame timer added outside Update expires at index + 1 and fires
        // in the second run of the next Update.
        TimerExecute();
        TimerShift();
        TimerExecute();
    }

    private void DispatchAll(IEnumerable<TimerNode> timerNodes)
    {
        foreach (var timerNode in timerNodes)
        {
            if (timerNode.Callback != null)
            {
                timerNode.Callback();
            }
            else if (timerNode.CallbackWithArgs != null)
            {
                timerNode.CallbackWithArgs(timerNode.UserData);
            }
        }
    }

    /// <summary>
    /// Leaves the node in its list with no callback, so dispatch skips it.
    /// </summary>
    public void RemoveTimer(TimerNode timerNode)
    {
        timerNode.Callback = null;
        timerNode.CallbackWithArgs = null;
        timerNode.UserData = null;
    }
}
