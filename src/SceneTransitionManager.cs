using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneTransitionManager : MonoBehaviour
{
    public static SceneTransitionManager Instance { get; private set; }

    public string activeScene;

    /// <summary>
    /// Raised with (scene, entrance) once the player stands at the entrance, before the fade in.
    /// </summary>
    public event Action<string, string> OnSceneWasLoaded;

    void Awake()
    {
        // The first one persists; copies in later scenes remove themselves.
        if (Instance)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void StartTransition(string scene, string entrance)
    {
        StartCoroutine(Transition(scene, entrance));
    }

    IEnumerator Transition(string scene, string entrance)
    {
        // Out: black zips in from the side the player faces, or fades without a player. A screen
        // already black (EnemySpawner fades first) is left as it is.
        var fader = FindObjectOfType<OverlayFader>();
        var player = FindObjectOfType<PlatformingController>();
        if (fader && fader.GetComponent<Image>().color != Color.black)
            yield return player ? fader.ZipIn(new Vector2(Mathf.Sign(player.transform.right.x), 0)) : fader.Fade(Color.black, 0.5f);

        SceneManager.LoadScene(scene);
        // The load happens at the end of this frame; a frame later the new scene has started.
        yield return null;

        fader = FindObjectOfType<OverlayFader>();
        if (fader) fader.Set(Color.black);
        var target = FindObjectsOfType<Entrance>().FirstOrDefault(e => e.EntranceName == entrance);
        player = FindObjectOfType<PlatformingController>();
        if (target)
        {
            if (player) player.transform.position = target.transform.position;
            var cam = FindObjectOfType<CameraFollow>();
            if (cam) cam.Snap();
            target.Enter();
        }
        else Debug.LogWarning("No entrance " + entrance + " in " + scene);

        activeScene = scene;
        if (SaveFile.current != null)
        {
            SaveFile.current.Data.stage = scene;
            SaveFile.current.Save();
        }
        OnSceneWasLoaded?.Invoke(scene, entrance);

        if (!fader) yield break;
        var type = target ? target.transition : TransitionTypes.Fade;
        if (type == TransitionTypes.none) fader.Set(Color.clear);
        else if (type == TransitionTypes.Fade) yield return fader.Fade(Color.clear, 0.5f);
        else yield return fader.ZipOut(type == TransitionTypes.ZipLeft ? Vector2.left : Vector2.right);
    }
}
