/*
 * Starts its clip looping on Start, either from the beginning or at a random time within the
 * clip's length.
 */
using UnityEngine;

public class FXClipLoop : FXClipPlayer
{
    public bool randomStartTime;

    public FXClip Clip;
    private void Start()
    {
        Loop = true;

        if (randomStartTime)
        {
            Play(Clip, null, Clip.Length * Random.value);
        }
        else
        {
            Play(Clip);
        }
    }
}
