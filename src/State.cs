/*
 * Base for states run by a StateMachine: the machine calls Activate, ActiveUpdate and Deactivate,
 * which keep IsActive and timeInState up to date before calling the overridable hooks.
 * SetStateMachine must run first so the hooks can use stateMachine.
 */
using UnityEngine;

public abstract class State : MonoBehaviour
{
    protected StateMachine stateMachine;
    protected float timeInState;

    public bool IsActive { get; private set; }

    internal void SetStateMachine(StateMachine owner)
    {
        stateMachine = owner;
    }

    internal virtual void SetStateData(StateData data)
    {
    }

    internal void Activate()
    {
        // Reset on every entry, so timeInState counts from the latest activation.
        timeInState = 0f;
        IsActive = true;
        OnActivate();
    }

    internal void Deactivate()
    {
        IsActive = false;
        OnDeactivate();
    }

    internal void ActiveUpdate()
    {
        timeInState += Time.deltaTime;
        OnActiveUpdate();
    }

    protected virtual void OnActivate()
    {
    }

    protected virtual void OnDeactivate()
    {
    }

    protected virtual void OnActiveUpdate()
    {
    }
}
