using TMPro;
using UnityEngine.Timeline;

/// <summary>
/// Timeline track for cutscene text; StartCutscene binds it to DialogueUI.Text.
/// </summary>
[TrackBindingType(typeof(TextMeshProUGUI))]
public class DialogueTrack : TrackAsset
{
}
