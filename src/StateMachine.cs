/*
 * Picks states by type and switches between them: GotoState deactivates the current state, hands
 * over any data, then activates the next, and UpdateCurrentState forwards a tick to the active
 * one. The state list is built once from the child GameObjects in Awake, or on first use if
 * something asks earlier, and each found state is told its owner. Lookup throws when no child
 * state has the asked type.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// A state that owns states: the State components on its direct child GameObjects, in child order.
/// </summary>
public abstract class StateMachine : State
{
    private List<State> states;

    public State CurrentState { get; private set; }

    protected List<State> States
    {
        get
        {
            if (states == null)
            {
                // Covers calls that arrive before Awake has run.
                FindStates();
            }
            return states;
        }
    }

    protected virtual void Awake()
    {
        FindStates();
    }

    private void FindStates()
    {
        states = new List<State>();
        for (int i = 0; i < transform.childCount; i++)
        {
            foreach (State state in transform.GetChild(i).GetComponents<State>())
            {
                state.SetStateMachine(this);
                states.Add(state);
            }
        }
    }

    public void GotoState<T>() where T : State
    {
        GotoState(Find<T>(), null);
    }

    public void GotoState<T, TData>(TData data) where T : State where TData : StateData
    {
        GotoState(Find<T>(), data);
    }

    protected void GotoState(State next, StateData data)
    {
        LeaveCurrentState();
        // Data is passed on only when given, so a state entered again without data keeps what it
        // received last time.
        if (data != null)
        {
            next.SetStateData(data);
        }
        // CurrentState is set before Activate, so the entering state's OnActivate already sees
        // itself as current.
        CurrentState = next;
        next.Activate();
    }

    protected void LeaveCurrentState()
    {
        State previous = CurrentState;
        // Cleared before Deactivate, so the leaving state's OnDeactivate sees no current state.
        CurrentState = null;
        if (previous != null)
        {
            previous.Deactivate();
        }
    }

    protected void UpdateCurrentState()
    {
        if (CurrentState != null)
        {
            CurrentState.ActiveUpdate();
        }
    }

    private State Find<T>() where T : State
    {
        foreach (State state in States)
        {
            // The first child state that is T or derives from it wins, in child order.
            if (state is T)
            {
                return state;
            }
        }
        throw new ArgumentException(typeof(T).Name + " is not a state of " + name);
    }
}
