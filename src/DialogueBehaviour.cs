using TMPro;
using UnityEngine.Playables;

/// <summary>
/// Writes its clip's line into the text the DialogueTrack is bound to while the clip plays.
/// </summary>
public class DialogueBehaviour : PlayableBehaviour
{
    public string text;

    // The game's own FrameData class hides the Playables one.
    public override void ProcessFrame(Playable playable, UnityEngine.Playables.FrameData info, object playerData)
    {
        if (playerData is TextMeshProUGUI textMesh)
            textMesh.text = text;
    }
}
