/*
 * Marks a scene's starting music: MusicPlayer plays this theme from this clip index on Start.
 */
using UnityEngine;

public class ZoneMusic : MonoBehaviour
{
    public MusicTheme theme;
    public int position;
}
