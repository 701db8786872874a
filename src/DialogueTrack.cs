using TMPro;
using UnityEngine.Timeline;

/// <summary>
/// Timeline track for cutscene text; StartCutscene binds it to DialogueUI.Text.
/// </summary>
[TrackBindingType(typeof(TextMeshProUGUI))]
[TrackClipType(typeof(DialogueClip))]
public class DialogueTrack : TrackAsset
{
}
