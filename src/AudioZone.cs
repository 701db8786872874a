using UnityEngine;

/// <summary>
/// A surface on the "Audio" layer; footsteps on it play its step sound at its volume.
/// </summary>
public class AudioZone : MonoBehaviour
{
    public AudioClip StepSound;
    public float Volume = 1;
}
