using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// A clip of a DialogueTrack: one line of cutscene text.
/// </summary>
public class DialogueClip : PlayableAsset
{
    public string text;

    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
    {
        var playable = ScriptPlayable<DialogueBehaviour>.Create(graph);
        playable.GetBehaviour().text = text;
        return playable;
    }
}
