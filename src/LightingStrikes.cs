using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Playables;

public class LightingStrikes : MonoBehaviour
{
    public PlayableDirector[] LightningPatterns;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator AutoLoop()
    {
        while (true)
        {
            // Fires one to three patterns every 10 seconds; the upper bound of the integer Range
            // is exclusive.
            StartCoroutine(Strike(UnityEngine.Random.Range(1, 4), 0.5f));
            yield return new WaitForSeconds(10);
        }
    }

    public void PlayStrike(int count, float delay)
    {
        StartCoroutine(Strike(count, delay));
    }

    IEnumerator Strike(int count, float delay)
    {
        // Clamps so the loop never indexes past the available patterns.
        if (count > LightningPatterns.Length)
        {
            count = LightningPatterns.Length;
        }
        var playables = new List<PlayableDirector>(LightningPatterns);
        // Shuffles a copy so the serialized array order is kept.
        playables = playables.OrderBy(p => Random.value).ToList();
        for (int i = 0; i < count; i++)
        {
            playables[i].Play();
            yield return new WaitForSeconds(delay);
        }
    }
}
