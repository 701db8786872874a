/*
 * Plays this object's timeline when something enters its trigger, only once unless repeat is set.
 * Before playing, it binds every dialogue track to the scene's dialogue text. The dialogue box is
 * shown when playback starts and hidden in Update once playback time reaches the timeline's
 * duration.
 */
using UnityEngine;
using UnityEngine.Timeline;
using UnityEngine.Playables;

public class StartCutscene : MonoBehaviour
{
    public bool repeat;
    int playcount;

    PlayableDirector PlayableDirector;
    private void Start()
    {
        PlayableDirector = GetComponent<PlayableDirector>();
        // The played event shows the box whenever this director starts, including plays started
        // elsewhere.
        PlayableDirector.played += Director_played; ;
    }

    DialogueUI DialogueUI;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (!repeat)
        {
            if (playcount > 0)
            {
                return;
            }
        }

        Debug.Log("Actually do some setup here tho");
        // Reads the director's asset as a TimelineAsset so its output tracks can be walked.
        foreach (var track in (PlayableDirector.playableAsset as TimelineAsset).outputs)
        {
            Debug.Log(track.streamName);
            Debug.Log(track.sourceObject);
            if (track.sourceObject is DialogueTrack)
            {
                // DialogueUI is only looked up here, so with no dialogue track the box is never
                // shown or hidden by this component.
                BindDialogue(PlayableDirector, track.sourceObject);
            }
        }

        // Rewinds so a repeated play starts from the beginning.
        PlayableDirector.time = 0;
        PlayableDirector.Play();
        playcount++;

        DialogueUI?.TextBox.SetActive(true);
    }

    private void Update()
    {
        // Runs only while the box is showing, so hiding it ends these checks until the next play.
        if (DialogueUI && DialogueUI.TextBox.activeSelf)
        {
            if (PlayableDirector.time >= PlayableDirector.duration)
            {
                Debug.Log("End!");
                DialogueUI?.TextBox.SetActive(false);
            }
        }
    }

    private void Director_played(PlayableDirector obj)
    {
        DialogueUI?.TextBox.SetActive(true);
    }

    void BindDialogue(PlayableDirector director, Object track)
    {
        DialogueUI = FindObjectOfType<DialogueUI>();
        // Binds the track to the dialogue UI's Text object, so the track drives that text during
        // playback.
        director.SetGenericBinding(track, DialogueUI.Text);
    }
}
