using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A screen. The GameStateMachine initializes every screen at its start; SetActive shows or hides
/// it. While active it gets OnUpdate each frame and the players' Rewired UI actions.
/// </summary>
public abstract class GuiState : MonoBehaviour
{
    public const int UIHorizontalAction = 40;
    public const int UIVerticalAction = 41;
    public const int UISubmitAction = 42;
    public const int UICancelAction = 43;
    public const int UIOptionAction = 44;
    public const int UIAlternateOptionAction = 45;

    [SerializeField]
    protected GameObject selectOnControllerInput;

    private bool initialized;

    public bool IsActive { get; private set; }

    public void Initialize()
    {
        if (initialized)
            return;
        initialized = true;
        // Runs with the screen's object active, as the scene holds it, so lookups that skip
        // inactive objects find its parts; then the screen is left as it was.
        bool wasActive = gameObject.activeSelf;
        gameObject.SetActive(true);
        OnInitialize();
        gameObject.SetActive(wasActive);
    }

    public void SetActive(bool active)
    {
        Initialize();
        if (active)
            gameObject.SetActive(true);
        if (active != IsActive)
        {
            IsActive = active;
            if (active)
            {
                OnActivate();
                SelectElementForControllerInput(false);
            }
            else
            {
                OnDeactivate();
            }
        }
        if (!active)
            gameObject.SetActive(false);
    }

    protected void SelectElementForControllerInput(bool force)
    {
        if (selectOnControllerInput != null && (force || DetectInput.ShowSelected))
            EventSystem.current.SetSelectedGameObject(selectOnControllerInput);
    }

    private void Update()
    {
        if (!IsActive)
            return;
        OnUpdate();
        foreach (Player player in ReInput.players.Players)
        {
            if (!IsActive)
                return;
            ReadInput(player);
        }
    }

    private void ReadInput(Player player)
    {
        if (player.GetButtonDown(UISubmitAction))
            OnSubmitInput();
        else if (player.GetButtonDown(UICancelAction))
            OnCancelInput();
        else if (player.GetButtonDown(UIOptionAction))
            OnOptionInput();
        else if (player.GetButtonDown(UIAlternateOptionAction))
            OnAlternateOptionInput();
        else if (player.GetButtonDown(UIHorizontalAction))
            Navigate(player.GetAxis(UIHorizontalAction) < 0f ? MoveDirection.Left : MoveDirection.Right);
        else if (player.GetButtonDown(UIVerticalAction))
            Navigate(player.GetAxis(UIVerticalAction) < 0f ? MoveDirection.Down : MoveDirection.Up);
    }

    protected virtual void OnInitialize()
    {
    }

    protected virtual void OnActivate()
    {
    }

    protected virtual void OnDeactivate()
    {
    }

    protected virtual void OnUpdate()
    {
    }

    protected virtual void OnSubmitInput()
    {
    }

    protected virtual void OnCancelInput()
    {
    }

    protected virtual void OnOptionInput()
    {
    }

    protected virtual void OnAlternateOptionInput()
    {
    }

    protected virtual void OnNavigateInput(MoveDirection direction)
    {
    }

    /// <summary>
    /// The screen's hook, then the controller selection moves along the selected element's
    /// navigation, as Unity's input module does whatever the screen overrides.
    /// </summary>
    private void Navigate(MoveDirection direction)
    {
        OnNavigateInput(direction);
        GameObject selected = EventSystem.current.currentSelectedGameObject;
        Selectable current = selected != null ? selected.GetComponent<Selectable>() : null;
        if (current == null)
            return;
        Selectable next = null;
        switch (direction)
        {
            case MoveDirection.Left: next = current.FindSelectableOnLeft(); break;
            case MoveDirection.Right: next = current.FindSelectableOnRight(); break;
            case MoveDirection.Up: next = current.FindSelectableOnUp(); break;
            case MoveDirection.Down: next = current.FindSelectableOnDown(); break;
        }
        if (next != null)
            next.Select();
    }
}
