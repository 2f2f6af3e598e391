/*
 * A state machine keyed by enum values. Create reflects over an enum type, creates one IState per
 * value from the class named after the value plus "State", initialises each with the shared args,
 * and maps values to instances both ways. ChangeState exits the current state, records it as
 * PrevState, enters the new one and raises OnStateChanged. Fire changes state only when the named
 * trigger lists the current state as a source. Update calls the current state's OnUpdate,
 * optionally throttled per state. A state must be entered before Update, CurrentState or Fire is
 * used.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class StateMachine : IDisposable
{
    /// <summary>
    /// Trigger name mapped to its allowed source state values and one destination.
    /// </summary>
    public Dictionary<string, TriggerState> triggerMap;
    Dictionary<int, IState> stateClassMap = new Dictionary<int, IState>();
    /// <summary>
    /// Created lazily by Configure; while it is null, every state updates each frame.
    /// </summary>
    Dictionary<int, UpdateRate> updateRateMap;
    Dictionary<IState, int> classStateMap = new Dictionary<IState, int>();

    public event Action<int> OnStateChanged;

    IState currentState;
    public IState CurrentClassState { get { return currentState; } }
    public int CurrentState
    {
        // Needs a current state; the dictionary lookup cannot take a null key.
        get { return classStateMap[currentState]; }
    }

    public IState GetState(object state)
    {
        return stateClassMap[(int)state];
    }

    public IState PrevState { get; private set; }

    public static StateMachine CreateWithInitState(Type type, object startState, params object[] args)
    {
        var sm = StateMachine.Create(type, args);
        sm.ChangeState(startState);
        return sm;
    }

    public static StateMachine Create(Type type, params object[] args)
	{
        var sm = new StateMachine();
        foreach (object state in Enum.GetValues(type))
        {
            // For example, enum value Stand resolves to the class StandState by name.
            string stateName = state.ToString() + "State";
            var st = Activator.CreateInstance(Type.GetType(stateName)) as IState;

            if (st == null)
            {
                throw new KeyNotFoundException(stateName);
            }
            st.fsm = sm;
            // Every state is initialised once, with the same args, before any state is entered.
            st.OnInit(args);
            sm.stateClassMap.Add((int)state, st);
            sm.classStateMap.Add(st, (int)state);
        }
        return sm;
	}
    
    public void ForceChangeState(object state, params object[] args)
    {
        ChangeState(state, true, args);
    }

    public void ChangeState(object state, params object[] args)
    {
        ChangeState(state, false, args);
    }

    public void ChangeState(object state, bool force = false, params object[] args)
    {
        if (!stateClassMap.ContainsKey((int)state))
        {
            throw new Exception("no state with name " + state.ToString());
        }

        var newState = stateClassMap[(int)state];
        // Re-entering the current state is skipped unless forced; a forced change exits and
        // re-enters the same instance.
        if (newState == currentState && !force)
        {
            return;
        }
        // Under a forced re-entry PrevState equals the current state.
        PrevState = currentState;
        if (currentState != null)
        {
            currentState.OnExit();
        }
        currentState = newState;
        newState.OnEnter(args);

        // The event is raised only after the new state's OnEnter has run.
        DispatchStateChanged((int)state);
    }

    public void Update()
    {
       int state = classStateMap[currentState];


        // nowTime accumulates frame length, and OnUpdate runs once it reaches time, then it
        // resets. For example, time 0.2 with frames of 0.05 runs on every fourth frame. nowTime is
        // kept across state changes.
        if (updateRateMap != null && updateRateMap.ContainsKey(state))
        {
            UpdateRate rate = updateRateMap[state];
            rate.nowTime += BattleDefine.FrameLen;

            if (rate.nowTime < rate.time)
            {
                return;
            }
            else
            {
                rate.nowTime = 0;
            }
        }
        currentState.OnUpdate();
    }

    /// <summary>
    /// Triggers that share a name merge their source states; the destination is the last one given.
    /// </summary>
    public void Configure(Trigger[] triggers)
    {
        if (triggerMap == null)
        {
            triggerMap = new Dictionary<string, TriggerState>();
        }

        foreach (Trigger t in triggers)
        {

            TriggerState v;
            if (!triggerMap.TryGetValue(t.name, out v))
            {
                v = new TriggerState();
                v.fromStates = new List<int>();
                triggerMap.Add(t.name, v);
            }
            if (!v.fromStates.Contains((int)t.from))
            {
                v.fromStates.Add((int)t.from);
            }
            v.toState = (int)t.to;
        }
    }

    /// <summary>
    /// Adding a second rate for a state that already has one throws from Dictionary.Add.
    /// </summary>
    public void Configure(params UpdateRate[] updateRates)
    {
        if (updateRateMap == null)
        {
            updateRateMap = new Dictionary<int, UpdateRate>();
        }

        foreach (UpdateRate r in updateRates)
        {
            updateRateMap.Add(r.state, r);
        }
    }

    /// <summary>
    /// Unknown trigger names, and triggers not valid from the current state, are ignored without
    /// error.
    /// </summary>
    public void Fire(string triggerName, params object[] args)
    {
        if (triggerMap == null || !triggerMap.ContainsKey(triggerName))
        {
            return;
        }
        TriggerState s = triggerMap[triggerName];

        int state = classStateMap[currentState];
        if (!s.fromStates.Contains(state))
        {
            return;
        }

        ChangeState(s.toState, args);
    }

    public void Dispose()
    {    
       // Only the current state is exited; states are not entered again afterwards.
       currentState.OnExit();
    }

    public class Trigger
    {
        public string name;
        public object from;
        public object to;
    }

    public class TriggerState
    {
        public List<int> fromStates;
        public int toState;
    }

    public class UpdateRate
    {
        public int state;
        public Fix64 time;
        public Fix64 nowTime;
    }

    public void DispatchStateChanged(int state)
    {
        if (OnStateChanged != null)
        {
            OnStateChanged(state);
        }
    }

}
