/*
 * Main-menu button handlers: Start makes the extras button interactable once an "Extras" key
 * exists in PlayerPrefs, and the other methods start a stage, load the "anon" save or quit.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour {

    public Button extraButton;

	// Use this for initialization
	void Start () {
		if (PlayerPrefs.HasKey("Extras"))
        {
            extraButton.interactable = true;
        }
	}

    public void StartGame(string stageName)
    {
        SceneTransitionManager.Instance.StartTransition(stageName, "1");
    }

    public void LoadGame()
    {
        SaveManager.Instance.Load("anon");
    }

    public void Quit()
    {
        Application.Quit();
    }
}
