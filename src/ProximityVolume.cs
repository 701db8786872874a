/*
 * Fades an audio source by the player's distance: full volume inside innerRadius, silent at
 * outerRadius. Music volume dips by the same amount when SupressMusic is set. Beyond outerRadius,
 * an optional secondary area can keep the sound audible while the low-pass filter closes. The
 * volume eases toward its target each frame, and the source starts playing once it becomes
 * audible.
 */
using UnityEngine;

public class ProximityVolume : MonoBehaviour
{
    public float innerRadius = 3;
    public float outerRadius = 7;
    public bool SupressMusic = true;

    private Transform target;
    private AudioSource audioSource;

    public Transform SecondaryArea;

    float lastVolume;

    private AudioLowPassFilter lowPass;
    private void Start()
    {
        // Expects a PlatformingController in the scene and an AudioSource with a clip on this
        // object.
        target = FindObjectOfType<PlatformingController>().transform;
        audioSource = GetComponent<AudioSource>();

        //load the audio in
        audioSource.clip.LoadAudioData();
        lowPass = GetComponent<AudioLowPassFilter>();

    }

    private void OnDisable()
    {
        if (SupressMusic)
        {
            // Restores full music volume, since Update no longer lowers it once this component is
            // off.
            Volume.SupressMusic = 1;
        }
    }

    private void Update()
    {

        float distance = (transform.position - target.position).magnitude;
        // With radii 3 and 7, a distance of 5 gives 0.5 and volume 0.5. Past 7 the value exceeds 1
        // and Lerp clamps the volume to 0.
        var distValue = (distance - innerRadius) / (outerRadius - innerRadius);
        float volume = distValue < 0 ? 1 : Mathf.Lerp(1, 0, distValue);

        if (distance > outerRadius && SecondaryArea != null)
        {
            // The secondary area uses a fixed 7-unit radius rather than the fields; at 3.5 units
            // the volume is 0.5.
            distance = Vector2.Distance(SecondaryArea.position, target.position);

            if (distance < 7)
            {
                volume = 1 - distance / 7;
                if (lowPass)
                    lowPass.cutoffFrequency = Mathf.MoveTowards(lowPass.cutoffFrequency, 250, 1000);
            }
        }
        else
        {
            if(lowPass)
            lowPass.cutoffFrequency = Mathf.MoveTowards(lowPass.cutoffFrequency, 22000, 1000);
        }

        // Eases at 4 units per second, so a full fade takes a quarter second.
        volume = Mathf.MoveTowards(lastVolume, volume, Time.deltaTime * 4);

        lastVolume = volume;
        if (SupressMusic)
        {
            // Music is lowered by exactly this sound's volume, so at full volume the music goes
            // silent.
            Volume.SupressMusic = 1 - volume;
        }

        // Squaring curves the fade: a volume of 0.5 plays at 0.25.
        audioSource.volume = volume * volume;
        // The source is never stopped here; it keeps playing silently once it has started.
        if (volume > 0 && !audioSource.isPlaying)
        {
            audioSource.Play();
        }
    }
}
