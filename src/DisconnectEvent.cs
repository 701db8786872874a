/*
 * Raises a UnityEvent whenever the Input System reports a device disconnect. The handler is
 * attached to the static onDeviceChange in Start and removed in OnDestroy, so it also fires while
 * this component is disabled.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;

public class DisconnectEvent : MonoBehaviour
{
    public UnityEvent OnDisconnect;

    private void Start()
    {
        InputSystem.onDeviceChange += InputSystem_onDeviceChange;
    }

    private void InputSystem_onDeviceChange(InputDevice device, InputDeviceChange change)
    {
        if (change == InputDeviceChange.Disconnected)
        {
            OnDisconnect?.Invoke();
        }
    }

    private void OnDestroy()
    {
        InputSystem.onDeviceChange -= InputSystem_onDeviceChange;
    }
}
