using UnityEngine;

/// <summary>
/// Steps the sibling SpriteRenderer through an FXClip, following a parent if one is given. Play
/// starts over from scratch, so pooled players can be reused.
/// </summary>
public class FXClipPlayer : MonoBehaviour
{
    public bool Loop { get; set; }
    public bool IsPlaying { get; private set; }
    FXClip clip;
    float time;
    Transform parent;
    Vector3 offset;
    SpriteRenderer render;

    public void Play(FXClip clip, Transform parent = null, float startTime = 0)
    {
        this.clip = clip;
        this.parent = parent;
        // The offset from the parent at the start is kept while the parent moves.
        if (parent) offset = transform.position - parent.position;
        time = startTime;
        IsPlaying = true;
        render = GetComponent<SpriteRenderer>();
        render.sortingLayerName = clip.sortingLayer;
        render.sortingOrder = clip.sortingOrder;
        render.sprite = clip.SpriteAt(time);
    }

    void Update()
    {
        if (!IsPlaying) return;
        time += clip.realTime ? Time.unscaledDeltaTime : Time.deltaTime;
        if (time >= clip.Length)
        {
            if (Loop)
            {
                time %= clip.Length;
            }
            else
            {
                // A finished clip shows nothing; FXClipPool then takes the object back.
                IsPlaying = false;
                render.sprite = null;
                return;
            }
        }
        render.sprite = clip.SpriteAt(time);
        if (parent) transform.position = parent.position + offset;
    }
}
