/*
 * Plays a sound at this object's position through AudioPool, either when Play is called or when
 * something enters its trigger. With onceOnly set, it disables itself after the first play.
 */
using UnityEngine;

public class PlayClip : MonoBehaviour
{
    public AudioClip clip;

    public float volume = 1;
    public float pitch = 1;

    public float delay;
    public bool onceOnly;

    public void Play()
    {
        // The enabled flag is the once-only latch, and Unity still sends trigger events to
        // disabled components, so this check is what stops repeats.
        if (enabled)
        {
            AudioPool.PlaySoundWithDelay(transform.position, clip, delay, volume, pitch);
            if (onceOnly)
                enabled = false;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        Play();
    }
}
