/*
 * Plays one-shot FX clips on pooled objects. The static Play starts a coroutine on the single
 * registered pool. That coroutine optionally waits, takes an object from the pool, places, scales
 * and faces it, plays the clip, then returns the object to the pool once the clip stops.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;

public class FXClipPool : ObjectPooling.ObjectPool
{
    public static void Play(Vector3 position, FXClip clip, float forward = 1, Transform parent = null, float delay = 0, float scale = 1)
    {
        // Instance is assigned in Awake, so it is null for any call made before a pool has woken.
        Instance.StartCoroutine(Instance.PlayClip(position, clip, forward, parent, delay, scale));
    }

    private IEnumerator PlayClip(Vector3 position, FXClip clip, float forward, Transform parent, float delay, float scale)
    {
        if (delay > 0)
        {
            // The delay uses scaled time, so it stretches when time is slowed and stalls while
            // time is paused.
            yield return new WaitForSeconds(delay);
        }

        var obj = Create();

        var player = obj.GetComponent<FXClipPlayer>();
        obj.transform.position = position;
        obj.transform.localScale = new Vector3(scale, scale, scale);
        UsefulShit.SetForward(obj.transform, forward);

        player.Play(clip, parent);

        // Checked once per frame, so the object goes back to the pool on the first frame after
        // IsPlaying turns false.
        while (player.IsPlaying)
        {
            yield return null;
        }

        Dispose(obj);
    }

    static FXClipPool Instance { get; set; }

    protected void Awake()
    {
        // The instance is registered before the base pool runs its own Awake setup.
        Instance = this;
        base.Awake();
    }
}
