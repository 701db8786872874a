/*
 * Toggles a pause overlay with the Pause button and also opens it when the Steam overlay callback
 * fires. Open shows Background, freezes the screen, sets game speed to 0, raises OnPause and
 * selects the default control; Close hides it and restores speed 1. The Steam callback is created
 * on enable and unregistered on disable.
 */
using Steamworks;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class PauseMenu : MonoBehaviour
{
    public GameObject Background;
    public Selectable DefaultSelection;
    public Button _quitButton;
    Callback<GameOverlayActivated_t> overlayCallback;

    public UnityEvent OnPause;

    // Start is called before the first frame update
    void Start()
    {
        _quitButton.onClick.AddListener(() => QuitToMain()); ;

        _ = SteamManager.Initialized;
    }

    void OnEnable()
    {
        overlayCallback = Callback<GameOverlayActivated_t>.Create(OnGameoverlayActivated);
    }

    void OnGameoverlayActivated(GameOverlayActivated_t param)
    {
        // The parameter is ignored, so every overlay callback opens the menu rather than toggling
        // it.
        Open();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetButtonDown("Pause"))
            OpenClose();
    }

    void OpenClose()
    {
        if (Background.activeSelf)
            Close();
        else
            Open();
    }

    public void Open()
    {

        Background.SetActive(true);
        ScreenFreeze.Freeze(60);
        ScreenFreeze.GameSpeed = 0;
        OnPause?.Invoke();
        DefaultSelection.Select();
    }

    public void Close()
    {
        Background.SetActive(false);
        ScreenFreeze.GameSpeed = 1;
    }

    public void QuitToMain()
    {
        Close();
        // Close runs first so game speed is back at 1 before build index 0 loads.
        SceneManager.LoadScene(0);
    }

    private void OnDisable()
    {
        overlayCallback.Unregister();
    }
}
