/*
 * Gives this object UI focus when it is enabled under the Gamepad scheme, and takes focus back
 * each frame that nothing is selected; other schemes are left alone.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

public class FocusOnEnable : MonoBehaviour
{
    PlayerInput input;
    private void OnEnable()
    {
        input = FindObjectOfType<PlayerInput>();
        if (input != null && input.currentControlScheme == "Gamepad")
            EventSystem.current.SetSelectedGameObject(gameObject);
    }

    private void Update()
    {
        if (EventSystem.current.currentSelectedGameObject == null && input != null && input.currentControlScheme == "Gamepad")
            EventSystem.current.SetSelectedGameObject(gameObject);
    }
}
