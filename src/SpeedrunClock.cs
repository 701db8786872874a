/*
 * Times a speedrun in fixed-update ticks when the save file has the Speedrun flag, and hides the
 * clock otherwise. Entering StartingArea arms the clock to start when the next dialogue ends, and
 * entering Exploraforest starts it directly. KillBoss stops it only in the VsTinker scene, shows
 * the final time in a large label and hides that label four seconds later.
 */
using UnityEngine;
using TMPro;

public class SpeedrunClock : MonoBehaviour
{
    public TextMeshProUGUI text;
    public TextMeshProUGUI bigText;
    int ticks;

    public bool IsRunning;

    /// <summary>
    /// Counts FixedUpdate steps at 50 per second; 3125 ticks read as 1:02 with hundredths-field 50.
    /// </summary>
    int Seconds => ticks / 50;
    string FormatTime => string.Format("{0}:{1:00}", Seconds / 60, Seconds % 60);
    string FormatFullTime => string.Format("{0}:{1:00}<size=3>.{2:00}</size>", Seconds / 60, Seconds % 60, ticks % 50 * 2);

    private void Start()
    {
        if (SaveFile.current.HasFlag("Speedrun"))
        {
            Debug.Log("We Speedrun");
            FindObjectOfType<DialogueUI>().OnEndDialogue += EndDialogueHandler;
            text.text = "";
            SceneTransitionManager.Instance.OnSceneWasLoaded += SceneLoadHandler;
        }
        else
        {
            Debug.Log("We dont Speedrun");
            text.enabled = false;
        }
    }
    bool startOnEndCutscene;
    /// <summary>
    /// Scene names not listed here leave the clock unchanged.
    /// </summary>
    private void SceneLoadHandler(string sceneName, string entrance)
    {
        Debug.Log(sceneName);
        switch (sceneName)
        {
            case "StartingArea":
                startOnEndCutscene = true;
                break;
            case "Exploraforest":
                IsRunning = true;
                break;
        }
    }

    public void KillBoss()
    {
        if (IsRunning && SceneTransitionManager.Instance.activeScene == "VsTinker")
        {
            Debug.Log($"Beat the game in {ticks}");
            IsRunning = false;
            bigText.gameObject.SetActive(true);
            bigText.text = FormatFullTime;
            StartCoroutine(Hide());
        }
    }

    /// <summary>
    /// Clearing the flag means only the first dialogue to end after arming starts the clock.
    /// </summary>
    private void EndDialogueHandler(string node)
    {
        if (startOnEndCutscene)
        {
            IsRunning = true;
            startOnEndCutscene = false;
        }
    }

    private void StartDialogueHandler(string node)
    {
    }

    private void FixedUpdate()
    {
        if (IsRunning)
            ticks++;
    }

    /// <summary>
    /// While running, only minutes and seconds show; once stopped with a nonzero count, the display
    /// switches to the full time with hundredths.
    /// </summary>
    private void Update()
    {
        if (IsRunning)
            text.text = FormatTime;
        else if (ticks > 0)
            text.text = FormatFullTime;

    }

    System.Collections.IEnumerator Hide()
    {
        yield return new WaitForSeconds(4);
        bigText.gameObject.SetActive(false);
    }
}
