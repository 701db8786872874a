/*
 * Lets the player rebind one binding slot of an action from the keyboard. OnStartRebind first
 * cancels a rebind running in any other RebindKey through a shared static event. It then disables
 * the action and starts an interactive rebind at index. Completion and cancellation both go
 * through OnEndRebind, which disposes the operation, refreshes the label, enables the action again
 * and swaps the shown objects.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.LowLevel;


public class RebindKey : MonoBehaviour
{
    public InputActionReference inputAction;
    /// <summary>
    /// Binding slot within the action; a slot past the end shows an empty label.
    /// </summary>
    public int index;
    public TextMeshProUGUI previewDisplay;

    InputActionRebindingExtensions.RebindingOperation operation;

    /// <summary>
    /// Static, so every enabled RebindKey listens; raising it cancels whichever instance has a
    /// started operation.
    /// </summary>
    static event Action OnStartOtherBind;
    public GameObject ShowWhenBinding;
    public GameObject ShowWhenNotBinding;


    void Start()
    {
        UpdateUI();
        ShowWhenBinding.SetActive(false);
        ShowWhenNotBinding.SetActive(true);
    }

    void Interrupt()
    {
        if (operation != null && operation.started)
        {
            operation.Cancel();
        }
    }

    void UpdateUI()
    {
        if (index < inputAction.action.bindings.Count)
            previewDisplay.text = inputAction.action.bindings[index].ToDisplayString();
        else
            previewDisplay.text = "";
    }

    public void OnStartRebind()
    {
        if (index >= inputAction.action.bindings.Count)
        {
            // Appends one empty binding, which creates the slot when index equals the current
            // count.
            inputAction.action.AddBinding(new InputBinding());
        }

        OnStartOtherBind?.Invoke();

        // Disabled after the running rebinds are cancelled, since their end enables the action again.
        inputAction.action.Disable();

        // Disposes this component's own operation if it is still marked started, before replacing
        // it.
        if (operation != null && operation.started)
            operation.Dispose();

        operation = inputAction.action.PerformInteractiveRebinding(index)
                .WithControlsExcluding("Mouse")
                .WithControlsExcluding("Gamepad")
                .WithCancelingThrough("Keyboard/Escape")
                .OnComplete(e => OnEndRebind())
                .OnCancel(e => OnEndRebind())
                .Start();
        ShowWhenBinding?.SetActive(true);
        ShowWhenNotBinding?.SetActive(false);
    }

    void OnEndRebind()
    {
        operation.Dispose();
        UpdateUI();
        inputAction.action.Enable();
        ShowWhenBinding?.SetActive(false);
        ShowWhenNotBinding?.SetActive(true);
    }

    void OnEnable()
    {
        OnStartOtherBind += Interrupt;
    }

    void OnDisable()
    {
        Interrupt();
        OnStartOtherBind -= Interrupt;
    }
}
