/*
 * Plays one randomly chosen clip on the Animator through a PlayableGraph, then destroys the game
 * object once that clip's length has passed.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Animations;

[RequireComponent(typeof(Animator))]
public class RandomAnimation : MonoBehaviour
{
    public AnimationClip[] clips;

    PlayableGraph playableGraph;

    private void Start()
    {
        playableGraph = PlayableGraph.Create();
        playableGraph.SetTimeUpdateMode(DirectorUpdateMode.GameTime);

        var playableOutput = AnimationPlayableOutput.Create(playableGraph, "Animation", GetComponent<Animator>());

        // The integer Random.Range excludes its upper bound, so every index from 0 to Length - 1
        // can be picked.
        var clip = clips[Random.Range(0, clips.Length)];
        var clipPlayable = AnimationClipPlayable.Create(playableGraph, clip);

        playableOutput.SetSourcePlayable(clipPlayable);

        playableGraph.Play();

        // The destroy delay equals the clip's length in seconds, so a single pass of the clip
        // plays before the object is removed.
        Destroy(gameObject, clip.length);
    }
    
    private void OnDisable()
    {
        playableGraph.Destroy();
    }
}
