/*
 * Raises one of three events that match the player's active control scheme. Start finds the
 * PlayerInput on the NewInputSystem object, subscribes to control changes and fires once for the
 * current scheme. Each later scheme change calls the same handler, and OnDisable unsubscribes.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.DualShock;

public class PrimaryInputDeviceEvent : MonoBehaviour
{
    public UnityEvent OnKeyboard;
    public UnityEvent OnXBox;
    public UnityEvent OnDualSense;

    private PlayerInput playerInput;

    void Start()
    {
        playerInput = FindObjectOfType<NewInputSystem>().GetComponent<PlayerInput>();
        playerInput.onControlsChanged += PlayerInput_onControlsChanged;

        PlayerInput_onControlsChanged(playerInput);
    }

    /// <summary>
    /// On the first enable playerInput is still null, so Start does the first subscription; later
    /// enables subscribe again here.
    /// </summary>
    private void OnEnable()
    {
        if (playerInput)
            playerInput.onControlsChanged += PlayerInput_onControlsChanged;
    }

    private void OnDisable()
    {
        playerInput.onControlsChanged -= PlayerInput_onControlsChanged;
    }

    private void PlayerInput_onControlsChanged(PlayerInput obj)
    {
        string scheme = playerInput.currentControlScheme;

        // Any scheme other than these two names raises no event.
        switch (scheme)
        {
            case "Keyboard&Mouse":
                OnKeyboard?.Invoke();
                break;
            case "Gamepad":
                // Only the first paired device decides; DualShock types, which include DualSense,
                // pick the PlayStation prompts.
                if (obj.devices[0] is DualShockGamepad)
                {
                    OnDualSense?.Invoke();
                }
                else
                {
                    OnXBox?.Invoke();
                }
                break;
        }
    }

}
