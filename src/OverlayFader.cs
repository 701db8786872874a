/*
 * Drives a full-screen Image overlay for fades and slide transitions. The Fade coroutines blend
 * the colour in unscaled time. ZipIn slides a black overlay into place from an offset the size of
 * the screen, and ZipOut slides it away and then clears it. Interrupt stops all of these and
 * restores a colour and the anchor position. Set disables the Image when its alpha is zero.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(Image))]
public class OverlayFader : MonoBehaviour
{
    public void StartFade(string color)
    {
        StartCoroutine(Fade(color));
    }
    public void StartFade(Color color)
    {
        StartCoroutine(Fade(color));
    }

    /// <summary>
    /// Rest position, taken in Awake and again at the start of each zip; Interrupt and the end of
    /// each zip snap back to it.
    /// </summary>
    Vector3 anchor;
    void Awake()
    {
        anchor = transform.position;
    }

    public void Set(Color c)
    {
        var i = GetComponent<Image>();
        i.color = c;
        i.enabled = c.a > 0;
    }

    public void Interrupt(Color c)
    {
        StopAllCoroutines();
        Set(c);
        transform.position = anchor;
    }

    public IEnumerator Fade(string color)
    {
        // Any string other than "clear" fades to black.
        if (color == "clear")
            yield return Fade(Color.clear);
        else
            yield return Fade(Color.black);
    }

    public IEnumerator Fade(Color color, float duration = 1.0f)
    {
        var image = GetComponent<Image>();
        image.enabled = true;


        var start = image.color;
        // x grows each frame by that frame's share of duration, in unscaled time so fades still
        // run when game speed is 0; the assignment after the loop lands exactly on the target.
        for (float x = 0; x < 1; x += Time.unscaledDeltaTime / duration)
        {
            image.color = Color.Lerp(start, color, x);
            yield return null;
        }
        image.color = color;
        // Only Color.clear disables the Image here; fading to another zero-alpha colour leaves it
        // enabled.
        if (color == Color.clear)
            image.enabled = false;
    }
    
    public Vector2 Resolution => new Vector2(
        Screen.currentResolution.width, 
        Screen.currentResolution.height
    );

    public IEnumerator ZipIn(Vector2 direction)
    {
        anchor = transform.position;
        // direction scales the monitor resolution in pixels, so (1, 0) starts one full screen
        // width to the right of the anchor.
        Vector3 offset = (Vector3)(direction * Resolution) + anchor;
        
        Set(Color.black);

        // Twice the unscaled delta takes about half a second; squaring x makes the slide start
        // slow and speed up.
        for (float x = 0; x < 1; x += Time.unscaledDeltaTime * 2f)
        {
            transform.position = Vector3.Lerp(offset, anchor, x * x);
            yield return null;
        }
        transform.position = anchor;
    }

    public IEnumerator ZipOut(Vector2 direction)
    {
        anchor = transform.position;
        Vector3 offset = (Vector3)(direction * Resolution) + anchor;

        for (float x = 0; x < 1; x += Time.unscaledDeltaTime * 2f)
        {
            transform.position = Vector3.Lerp(anchor, offset, x * x);
            yield return null;
        }
        transform.position = anchor;
        Set(Color.clear);
    }
}
