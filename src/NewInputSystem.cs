/*
 * Translates PlayerInput action callbacks into one InputToken, which Start hands to every
 * IControllable component on this object before subscribing to events. Move input is quantized and
 * remembered, and Update reapplies the remembered direction each frame unless BlockInput is set.
 * The other actions set presses and holds. Gamepad rumble follows ScreenShake, and binding
 * overrides are loaded from and saved to PlayerPrefs under "Bindings".
 */
using UnityEngine.InputSystem;
using UnityEngine;

public class NewInputSystem : MonoBehaviour
{
    public InputToken Token { get; private set;}
    public bool BlockInput { get; set; }

    /// <summary>
    /// When set, pushing up also presses jump, at most once per Token.Buffer seconds of real time.
    /// </summary>
    public static bool UpIsJump = false;

    public static bool DiagonalCrouch = true;


    PlayerInput inputManager;
    float canJumpAgain;
 
    Gamepad gamepad;

    Vector2 inputMemory;

    private void Start() {
        Token = new InputToken();
        foreach (IControllable controllable in GetComponents<IControllable>())
        {
            controllable.InputToken = Token;
        }
        inputManager = GetComponent<PlayerInput>();
        LoadBindings();
        inputManager.onActionTriggered += InputManager_onActionTriggered;
        inputManager.onDeviceRegained += RefreshInputDevice;
        inputManager.onControlsChanged += RefreshInputDevice;
        inputManager.onDeviceLost += InputManager_onDeviceLost;
        
        // Runs once so the cursor and gamepad match the device in use before any change event
        // arrives.
        RefreshInputDevice(inputManager);
    }

    void RefreshInputDevice(PlayerInput obj)
    {

        // Only the player's first device decides between gamepad and pointer mode; haptics on the
        // previous gamepad are paused first.
        var device = obj.devices[0];
        if(gamepad != null)
            gamepad.PauseHaptics();
        if(device is Gamepad g)
        {
            gamepad = g;
            Cursor.visible = false;
        }
        else
        {
            gamepad = null;
            Cursor.visible = true;

        }


    }

    private void InputManager_onDeviceRegained(PlayerInput obj)
    {
        Debug.Log($"regain {obj.devices[0]}");
    }

    private void InputManager_onDeviceLost(PlayerInput obj)
    {
       Debug.Log($"lost {obj.currentControlScheme}");

    }

    private void Update() 
    {
        // The low-frequency motor follows the wobble duration divided by 4, clamped to 0..1, so 2
        // seconds gives 0.5; the high-frequency motor follows trauma.
        if(gamepad != null)
            gamepad.SetMotorSpeeds(Mathf.Clamp01(ScreenShake.Instance.WobbleDuration/4.0f), Mathf.Clamp01(ScreenShake.Instance.Trauma));

        if(UpIsJump && Token.Vertical > 0.5f && Time.realtimeSinceStartup > canJumpAgain)
        {
            Token.PressJump();
            canJumpAgain = Time.realtimeSinceStartup + Token.Buffer;
           
        }
        // BlockInput stops direction updates but leaves rumble and up-jump running. The stick is
        // still remembered, so the held direction applies again once input is unblocked.
        if (BlockInput)
            return;
        Token.SetDirection(inputMemory);
    }

    private void OnDisable() {
        if(gamepad != null)
            gamepad.PauseHaptics();
    }
    void InputManager_onActionTriggered(InputAction.CallbackContext e)
    {
        // While dialogue runs, every action is ignored and the remembered direction is cleared, so
        // a stick held afterwards gives no movement until it moves again.
        if(DialogueUI.Running)
        {
            Token.SetDirection(Vector2.zero);
            inputMemory = Vector2.zero;
            return;
        }
        switch (e.action.name)
        {
            // Move is not gated by BlockInput, so the direction is still remembered while input is
            // blocked.
            case "Move":
                HandleAxisInput(e.ReadValue<Vector2>());
                break;
            case "Attack":
                if (BlockInput)
                    break;
                if (e.started)
                {
                    Token.PressAttack();
                }
                break;
            case "Block":
                if (BlockInput)
                    break;
                if (e.started)
                {
                    Token.HoldBlock = true;
                    Token.BlockTime = Time.fixedTime;
                }
                if (e.canceled)
                {

                    Token.HoldBlock = false;
                }
                break;
            case "Jump":
                if (BlockInput)
                    break;
                if (e.started)
                {
                 
                    Token.PressJump();
                }
                break;
            case "Special":
                if (BlockInput)
                    break;
                if (e.started)
                {

                    Token.PressSpecial();
                    Token.HoldSpecial = true;
                }
                if (e.canceled)
                {
                    Token.HoldSpecial = false;
                }
                break;


            default:
                break;
        }
    }




   

    /// <summary>
    /// Snaps the stick to coarse steps: magnitude rounds to the nearest 0.5, and half tilt becomes
    /// 0.15 + 0.4*|x|. For example, (0.45, 0.1) has magnitude 0.46, which rounds to 0.5 and gives
    /// 0.33; since y*2 = 0.2 &lt; 0.45, the result is (0.33, 0). Vertical-leaning input always
    /// becomes (0, ±1), a diagonal keeps full y, and a horizontal tilt up to 0.25 becomes (0, 0).
    /// </summary>
    void HandleAxisInput(Vector2 direction)
    {
        
        var mag = direction.magnitude;
        if (direction == Vector2.zero)
        {
            if (!BlockInput)
                Token.SetDirection(direction);
        }
        else
        {
               var x = Mathf.Abs(direction.x);
               var y = Mathf.Abs(direction.y);
                mag = Mathf.Round(mag * 2) / 2;

                if(mag == 0.5f)
                    mag = 0.15f + Mathf.Abs(direction.x * 0.4f);
                if(x * 2 < y)
                    direction = new Vector2(0, Mathf.Sign(direction.y));
                else if(y*2 < x)
                    direction = new Vector2(Mathf.Sign(direction.x) * mag, 0);
                else
                    direction = new Vector2(Mathf.Sign(direction.x) * mag, Mathf.Sign(direction.y));

          
        }
        Token.diagonalCrouch = DiagonalCrouch;
        inputMemory = direction;
        if (!BlockInput)
            Token.SetDirection(direction);
    }


    private void OnDestroy()
    {
        
        SaveBindings();
  
    }

    public void SaveBindings()
    {
        PlayerPrefs.SetString("Bindings", inputManager.actions.SaveBindingOverridesAsJson());
        PlayerPrefs.Save();
    }

    private void LoadBindings()
    {
        // Skipped on first run, when nothing has been saved yet.
        if (PlayerPrefs.HasKey("Bindings"))
            inputManager.actions.LoadBindingOverridesFromJson(PlayerPrefs.GetString("Bindings"));
    }
}
