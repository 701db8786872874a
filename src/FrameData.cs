using UnityEngine;

/// <summary>
/// Stores a move's timing as whole-number counts. landCancelInto can point at another FrameData,
/// chaining landing moves through assets.
/// </summary>
[CreateAssetMenu(fileName = "New Framedata", menuName = "AF Animation/Frame Data")]
[System.Serializable]
public class FrameData : ScriptableObject
{
    //name of the animation in Unity
    [SerializeField]
    public string AnimationClip;

    //the total lenth of time until an animation is considered over
    [SerializeField]
    public int duration;

    //when attack can be cancelled into another animation
    //cancelFrame must be < duration or else animations never finish
    [SerializeField]
    public int cancelFrame;

    //if attack can be cancelled by collision with the ground
    [SerializeField]
    public bool landCancel;

    //total time until the animation ends, and the character is able to be cancelled into a move
    [SerializeField]
    public int endLag;

    //when landed on, this FrameData will play
    [SerializeField]
    public FrameData landCancelInto;

    //if the move hits, can certain objects still hit?
    //ex: grabs are not inherently meltable by satellites
    [SerializeField]
    public bool keepHits;

    //effects or collisions attributed to a frame data
    [SerializeField]
    public AnimationComponent[] Components;
}
