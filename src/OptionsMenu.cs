/*
 * Binds the options screen's controls to shared settings. Start loads the current volumes, input
 * toggles and fullscreen state without raising change events. It then adds listeners that write
 * each change straight back to Volume, NewInputSystem or the screen mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsMenu : MonoBehaviour
{
    public Slider _music;
    public Slider _steps;
    public Slider _sfx;
    public Toggle UpIsJump;
    public Toggle DiagonalCrouch;
    public Toggle Fullscreen;

    // Start is called before the first frame update
    protected void Start()
    {
        // Setting values without notify keeps any listener already on the control from firing
        // while the stored values are loaded.
        _music.SetValueWithoutNotify(Volume.Music);
        _steps.SetValueWithoutNotify(Volume.Steps);
        _sfx.SetValueWithoutNotify(Volume.Effects);
        _music.onValueChanged.AddListener((float f) => Volume.Music = f);
        _steps.onValueChanged.AddListener((float f) => Volume.Steps = f);
        _sfx.onValueChanged.AddListener((float f) => Volume.Effects = f);

        // Set toggles
        UpIsJump.SetIsOnWithoutNotify(NewInputSystem.UpIsJump);
        UpIsJump.onValueChanged.AddListener((bool b) => NewInputSystem.UpIsJump = b);
        DiagonalCrouch.SetIsOnWithoutNotify(NewInputSystem.DiagonalCrouch);
        DiagonalCrouch.onValueChanged.AddListener((bool b) => NewInputSystem.DiagonalCrouch = b);
        // Only FullScreenWindow counts as on, so exclusive fullscreen shows the toggle off.
        Fullscreen.SetIsOnWithoutNotify(Screen.fullScreenMode == FullScreenMode.FullScreenWindow);
        Fullscreen.onValueChanged.AddListener(SetFullscreen);
    }

    void SetFullscreen(bool fullscreen)
    {
        if (fullscreen)
        {
            Screen.fullScreenMode = FullScreenMode.FullScreenWindow;
            // Turning fullscreen on also applies the monitor's current resolution; turning it off
            // only changes the mode and keeps the size.
            Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
        }
        else
            Screen.fullScreenMode = FullScreenMode.Windowed;
    }
}
