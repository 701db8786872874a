/*
 * Plays a random water drop clip at the main camera's position at random intervals while the
 * component stays enabled, varying each play's volume and pitch around the configured values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AmbientWaterDrops : MonoBehaviour
{
    public float frequency;
    public float volume, volumeVariation;
    public float pitchVariation;

    public AudioClip[] clips;

    AudioClip RandomClip { get { return clips[Random.Range(0, clips.Length)]; } }
    float RandomPitch { get { return 1 + Random.Range(-pitchVariation, pitchVariation); } }
    float RandomVolume { get { return volume + Random.Range(-volumeVariation, volumeVariation); } }

    private void OnEnable()
    {
        StartCoroutine(Routine());
    }

    IEnumerator Routine()
    {
        yield return null;
        var place = Camera.main.transform;
        while(enabled)
        {
            if(frequency <= 0)
                frequency = 0.1f;
            // The mean interval is scaled by a factor from 0.5 to 1.5; with frequency 2 the mean
            // is 0.5 s, so a drop follows after 0.25 to 0.75 s.
            yield return new WaitForSeconds((1f / frequency) * (0.5f + Random.value));
            AudioPool.PlaySound(place.position, RandomClip, RandomVolume, RandomPitch);
        }
    }
}
