/*
 * Moves the player within the scene behind a fade: it slows game speed, disables and halts the
 * player, fades to black, moves and optionally turns them, snaps the camera, then fades back and
 * restores speed. The busy flag ignores new requests until the sequence ends.
 */
using System.Collections;
using UnityEngine;

public class LocalTransition : MonoBehaviour
{
    bool busy = false;
    
    public void StartTransition(Vector2 destination, int direction = 0)
    {
        if (!busy)
        {
            StartCoroutine(Transition(destination, direction));
        }
    }

    IEnumerator Transition(Vector2 destination, int direction = 0)
    {
        busy = true;
        var player = FindObjectOfType<PlatformingController>();
        player.Disable = 0.33f;
        ScreenFreeze.GameSpeed = 0.33f;
        player.HMomentum = 0f;

        var fade = FindObjectOfType<OverlayFader>();
        yield return fade.Fade(Color.black, 0.65f);

        player.transform.position = destination;
        if (direction != 0)
        {
            player.transform.SetForward(direction);
        }
        FindObjectOfType<CameraFollow>().Snap();
        // Realtime waits run at full length regardless of time scale.
        yield return new WaitForSecondsRealtime(0.2f);

        yield return fade.Fade(Color.clear, 0.3f);
        yield return new WaitForSecondsRealtime(0.1f);
        ScreenFreeze.GameSpeed = 1f;
        busy = false;
    }
}
