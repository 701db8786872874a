/*
 * Builds a rebinding list for the actions named in buttons and lets the player rebind each one
 * interactively. Start spawns one ListPrefab row per name, shows the action's current binding and
 * wires the row's button to Listen, which starts ListenDelay. After a short real-time pause that
 * coroutine passes the matching action to RebindButton. RebindButton disables every action in
 * inputManager and runs an interactive rebind; on completion it writes the new display string
 * through buttonTexts, which maps each action name to its row label. The actions stay disabled
 * until OnDisable enables them again.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.LowLevel;
using UnityEngine.UI;

public class KeyBindUI : MonoBehaviour
{
    public PlayerInput inputManager;
    public GameObject ListPrefab;
    public Toggle UpIsJump;
    public Toggle DiagonalCrouch;


    public string[] buttons;

    /// <summary>
    /// Keyed by action name and filled in Start; the completion handler reads it by the rebound
    /// action's name.
    /// </summary>
    private Dictionary<string, TextMeshProUGUI> buttonTexts;

    /// <summary>
    /// Holds the UI selection cleared in ListenDelay so the completion and cancel handlers can
    /// restore it.
    /// </summary>
    private GameObject LastSelected;

    // Start is called before the first frame update
    void Start()
    {
        buttonTexts = new Dictionary<string, TextMeshProUGUI>();

        // Set toggles
        UpIsJump.SetIsOnWithoutNotify(NewInputSystem.UpIsJump);
        UpIsJump.onValueChanged.AddListener((bool b) => NewInputSystem.UpIsJump = b);
        DiagonalCrouch.SetIsOnWithoutNotify(NewInputSystem.DiagonalCrouch);
        DiagonalCrouch.onValueChanged.AddListener((bool b) => NewInputSystem.DiagonalCrouch = b);

        foreach (string button in buttons)
        {
            string capture = button;
            var item = Instantiate(ListPrefab, transform);
            var text = item.GetComponentInChildren<TextMeshProUGUI>();
            text.text = button;
            var bind = item.GetComponentInChildren<Button>();
            bind.onClick.AddListener(() => Listen(capture));
            // The row label was set by the first search; this search starts at the bind button, so
            // it finds the button's own text for the binding display.
            text = bind.GetComponentInChildren<TextMeshProUGUI>();
            // An unknown name makes ActionFor return null, and then this call fails.
            text.text = ActionFor(button).GetBindingDisplayString(default);
            buttonTexts[button] = text;
        }
    }

    /// <summary>
    /// Linear search by exact, case-sensitive name over every action in the asset; logs and returns
    /// null when nothing matches.
    /// </summary>
    InputAction ActionFor(string button)
    {
        foreach (var a in inputManager.actions)
            if (a.name == button)
                return a;


        Debug.Log("The button " + button + " does not exist in the input system!");
        return null;
    }

    void Listen(string button)
    {
        StartCoroutine(ListenDelay(button));
    }

    IEnumerator ListenDelay(string button)
    {
        // Selection is cleared so the submit press that opened the rebind is not read as the new
        // binding; it is restored when the rebind completes or is cancelled.
        LastSelected = EventSystem.current.currentSelectedGameObject;
        EventSystem.current.SetSelectedGameObject(null);
        // Real-time wait, so it still elapses when the time scale is zero.
        yield return new WaitForSecondsRealtime(0.125f);
        // Same lookup as ActionFor, but if no action matches it does nothing and logs nothing.
        foreach (var a in inputManager.actions)
            if (a.name == button)
            {
                RebindButton(a);
                break;
            }
    }

    void OnApplyRebind(InputActionRebindingExtensions.RebindingOperation operation, string path)
    {
        Debug.Log(operation);
        Debug.Log(path);
        buttonTexts[operation.action.name].text = operation.action.GetBindingDisplayString();
    }

    void RebindButton(InputAction actionToRebind)
    {
        // Disables the whole action asset so the key pressed during the rebind does not also
        // trigger other actions.
        inputManager.actions.Disable();
        // Mouse controls are never offered as candidates and Escape cancels; both callbacks
        // dispose the operation and restore the selection, but only completion updates the label.
        actionToRebind.PerformInteractiveRebinding()
            .WithControlsExcluding("Mouse")
            .WithCancelingThrough("<Keyboard>/escape")
            .OnComplete(e => {
                buttonTexts[actionToRebind.name].text = e.action.GetBindingDisplayString();
                EventSystem.current.SetSelectedGameObject(LastSelected);
                e.Dispose();
            })
            .OnCancel(e => {
                EventSystem.current.SetSelectedGameObject(LastSelected);
                e.Dispose();
            })
            .Start();

    }

    void OnDisable()
    {
        inputManager.actions.Enable();
    }

    void Bind(string button, KeyCode key)
    {
        buttonTexts[button].text = key.ToString();
        Debug.Log("Pressed " + key.ToString());
    }
}
