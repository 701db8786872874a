/*
 * Runs a UnityEvent and toggles an object when a named action on the scene's PlayerInput is
 * performed. The handler is attached in OnEnable and detached in OnDisable, so it only listens
 * while this component is enabled.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;

public class KeybindEvent : MonoBehaviour
{
    public UnityEvent OnPerformed;
    public GameObject ToggleActive;
    public string KeyBind;
    InputAction inputAction;



    private void OnEnable()
    {
        var input = FindObjectOfType<PlayerInput>();
        inputAction = input.actions[KeyBind];
        inputAction.performed += InputAction_performed;
    }

    private void OnDisable()
    {
        inputAction.performed -= InputAction_performed;
    }

    private void InputAction_performed(InputAction.CallbackContext obj)
    {
        if (isActiveAndEnabled)
        {
            OnPerformed.Invoke();
            if (ToggleActive != null) ToggleActive.SetActive(!ToggleActive.activeSelf);
        }
    }
}
