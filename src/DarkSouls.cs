/*
 * Watches the player's health and runs a death sequence once it reaches zero: show the game-over
 * panel, fade an overlay to black, reset the level, fade back in, heal and flash the player. The
 * Playing flag keeps Update from starting the sequence twice. While the panel is up and the screen
 * is going dark, the sequence aborts through CancelDeath as soon as the player's KO state clears.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DarkSouls : MonoBehaviour
{
    public Health Player;
    bool Playing;

    public GameObject GameOver;

    public GameObject SpawnGroup;

    public string[] DeathMessages;

    Vector3 spawnPoint;
    // Start is called before the first frame update
    void Start()
    {
        spawnPoint = Player.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        if (Player.HPLeft == 0 && !Playing) StartCoroutine(YOU_DIED());
    }

    IEnumerator YOU_DIED()
    {
        Playing = true;
        yield return new WaitForSeconds(.35f);
        GameOver.SetActive(true);
        float time = 0;
        // For up to three seconds of scaled time the panel stays up, and the sequence is cancelled
        // the moment Player.KO turns false.
        while (time < 3)
        {
            if (!Player.KO)
            {
                CancelDeath();
                yield break;
            }
            yield return null;
            time += Time.deltaTime;
        }
        var fader = FindObjectOfType<OverlayFader>();
        Color color = Color.black;
        var image = fader.GetComponent<Image>();
        image.enabled = true;
        var current = image.color;
        time = 0;
        while (time < 1)
        {
            image.color = Color.Lerp(current, color, time);
            yield return null;
            if (!Player.KO)
            {
                CancelDeath();
                yield break;
            }
            // Unscaled time, so the one-second fade to black runs regardless of the time scale.
            time += Time.unscaledDeltaTime / 1f;
        }
        image.color = color;
        // Invulnerability stays on from here through the fade-in and flash until EndDeath turns it
        // off.
        Player.GetOrAddComponent<InvFrames>().enabled = true;
        FindObjectOfType<ResetManager>().Reset();
        FindObjectOfType<CameraFollow>().CalculateConstraints();
        yield return new WaitForSeconds(2.5f);
        GameOver.SetActive(false);
        yield return fader.Fade(Color.clear, 1f);
        yield return new WaitForSeconds(.5f);
        Player.Heal(Player.MaxHP);
        yield return Player.GetComponent<SpriteRenderer>().Flash(Color.gray, new Color(.4f, .4f, .4f), new Color(.6f, .6f, .6f), 1, 10);
        EndDeath();
    }

    void CancelDeath()
    {
        FindObjectOfType<OverlayFader>().GetComponent<Image>().enabled = false;
        GameOver.SetActive(false);
        EndDeath();
    }

    void EndDeath()
    {
        // Clearing Playing lets Update start a new sequence on the next death.
        Playing = false;
        Player.GetOrAddComponent<InvFrames>().enabled = false;
    }

}
