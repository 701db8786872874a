/*
 * Plays one clip on the attached Animator through a PlayableGraph that is built when enabled and
 * destroyed when disabled, so each enable starts the clip afresh.
 */
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.Playables;

[RequireComponent(typeof(Animator))]
public class PlayAnimationSample : MonoBehaviour
{
    public AnimationClip clip;

    PlayableGraph playableGraph;

    private void OnEnable()
    {
        playableGraph = PlayableGraph.Create();
        // GameTime ties playback to scaled game time, so a time scale of 0 pauses it.
        playableGraph.SetTimeUpdateMode(DirectorUpdateMode.GameTime);

        var playableOutput = AnimationPlayableOutput.Create(playableGraph, "Animation", GetComponent<Animator>());
        var clipPlayable = AnimationClipPlayable.Create(playableGraph, clip);

        playableOutput.SetSourcePlayable(clipPlayable);

        playableGraph.Play();
    }
    
    private void OnDisable()
    {
        playableGraph.Destroy();
    }
}
