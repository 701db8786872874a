using UnityEngine;

/// <summary>
/// Offsets its transform, the camera shake root, every frame: Trauma is a random shake and Rumble
/// a vertical quake, both decaying; Drunk is a slow sway that stays until set back to 0;
/// StartWobble swings the view along a direction for WobbleDuration seconds.
/// </summary>
public class Shake : MonoBehaviour
{
    const float TraumaDecay = 1.5f, RumbleDecay = 1f, WobbleTime = 0.4f;

    public float Trauma { get; set; }
    public float Drunk { get; set; }
    public float Rumble { get; set; }
    /// <summary>
    /// Seconds of wobble left, counting down to 0.
    /// </summary>
    public float WobbleDuration { get; private set; }
    Vector2 wobble;
    float time;

    public void StartWobble(Vector2 direction)
    {
        wobble = direction;
        WobbleDuration = WobbleTime;
    }

    void Update()
    {
        // Unscaled, so the view keeps shaking through screen freezes.
        float dt = Time.unscaledDeltaTime;
        time += dt;
        // Trauma is squared, so light hits barely move the view; trauma 1 or more moves up to 0.3.
        float t = Mathf.Clamp01(Trauma);
        Vector2 offset = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * (t * t * 0.3f);
        offset.y += Mathf.Sin(time * 50) * Rumble * 0.15f;
        offset += new Vector2(Mathf.Sin(time * 1.3f), Mathf.Sin(time * 0.9f)) * (Drunk * 0.5f);
        // The wobble kicks along its direction first, then swings to and fro, fading as it counts
        // down.
        if (WobbleDuration > 0)
            offset += wobble * (Mathf.Sin((WobbleTime - WobbleDuration) * 40) * WobbleDuration / WobbleTime);

        Trauma = Mathf.Max(0, Trauma - TraumaDecay * dt);
        Rumble = Mathf.Max(0, Rumble - RumbleDecay * dt);
        WobbleDuration = Mathf.Max(0, WobbleDuration - dt);
        transform.localPosition = offset;
    }
}
