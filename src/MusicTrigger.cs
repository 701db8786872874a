/*
 * Asks the scene's MusicPlayer to play its theme from a given clip index at its pitch. This
 * happens when something enters its trigger or when PlayMusic is called. The theme's audio is
 * preloaded on Start.
 */
using UnityEngine;

public class MusicTrigger : MonoBehaviour
{
    public MusicTheme theme;
    public float pitch = 1;
    public int position;

    private void OnTriggerEnter2D()
    {
        PlayMusic();
    }

    private void Start()
    {
        theme?.PreloadAudio();
    }

    public void PlayMusic()
    {
        var player = FindObjectOfType<MusicPlayer>();
        // Calling again with the theme already playing only updates the clip index and pitch.
        player.PlayTheme(theme, position, pitch);
    }
}
