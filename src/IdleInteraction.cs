/*
 * Plays a timeline with the target enemy's Animator bound to one track, and stops it when the
 * enemy's AI activates or the enemy starts moving sideways.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

public class IdleInteraction : MonoBehaviour
{
    public GameObject Enemy;
    public PlayableDirector PlayableDirector;
    Mobile Mobile;
    BasicAI BasicAI;
    public int EnemyTrackIndex;
    public TimelineAsset TimelineAsset;
    public void Initialize(GameObject target)
    {
       BasicAI =  target.GetComponent<BasicAI>();
       Mobile = target.GetComponent<Mobile>();
        if (BasicAI)
        {
            // Interrupt unsubscribes itself, so the activation stops the timeline only once.
            BasicAI.OnActivate += Interrupt;
        }
        PlayableDirector.SetGenericBinding(TimelineAsset.GetOutputTrack(EnemyTrackIndex), target.GetComponent<Animator>());
        PlayableDirector.Play();
    }


    void Interrupt()
    {
        PlayableDirector.Stop();
        if (BasicAI)
        {
            BasicAI.OnActivate -= Interrupt;
        }
    }

    void Update()
    {
        // Any horizontal momentum stops the timeline.
        if (Mobile && Mobile.HMomentum != 0)
        {
            Interrupt();
        }
    }
}
