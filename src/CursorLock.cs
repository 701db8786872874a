using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;

/// <summary>
/// Caches the scene's PlayerInput and UI input module at Start; Update performs no work.
/// </summary>
public class CursorLock : MonoBehaviour
{
    PlayerInput input;
    InputSystemUIInputModule uiInputModule;

    // Start is called before the first frame update
    void Start()
    {
        input = FindObjectOfType<PlayerInput>();
        uiInputModule = FindObjectOfType<InputSystemUIInputModule>();
    }

    // Update is called once per frame
    void Update()
    {
    }
}
